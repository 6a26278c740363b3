using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SylaVio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Pong (Play8) as Game1 runs it.
    /// </summary>
    public class PongTests
    {
        /// <summary>
        /// Looks at the ball after each of the game's updates: notes when a new ball appears (the
        /// miss, then the restart), the restarted ball's launch speed, and its speed two updates
        /// after the 1.5 s relaunch wait begun by the miss would have run out (46 updates). It counts
        /// the game's updates, as the wait does; a pad frame may hold several.
        /// </summary>
        private class BallWatch : GameComponent
        {
            public int m_nUpdates, m_nMissAt, m_nRestartAt;
            public float m_fLaunchSpeed, m_fSpeed = -1;
            private Body m_objBall;

            public BallWatch(Game1 objGame) : base(objGame)
            {
                m_objBall = GameRun.Get<Body>(GameRun.Screen(objGame), "m_objBall");
            }

            public override void Update(GameTime gameTime)
            {
                Body objBall = GameRun.Get<Body>(GameRun.Screen((Game1)Game), "m_objBall");
                m_nUpdates++;
                if (objBall != m_objBall)
                {
                    if (m_nMissAt == 0)
                        m_nMissAt = m_nUpdates;
                    else if (m_nRestartAt == 0)
                    {
                        m_nRestartAt = m_nUpdates;
                        m_fLaunchSpeed = objBall.LinearVelocity.Length();
                    }
                }
                m_objBall = objBall;
                if (m_nMissAt > 0 && m_nUpdates == m_nMissAt + 48)
                    m_fSpeed = objBall.LinearVelocity.Length();
            }
        }

        [Fact]
        public void RestartDuringTheRelaunchWaitKeepsTheLaunchSpeed()
        {
            BallWatch objWatch = null;
            // The ball is put past the human's paddle, so the computer scores and the next ball
            // waits to be launched; X restarts within that wait.
            Action<Game1> objMiss = g =>
            {
                GameRun.Get<Body>(GameRun.Screen(g), "m_objBall").Position =
                    new Vector2(100, Globals.ScreenHeight / 2) / Globals.MeterInPixels;
                g.Components.Add(objWatch = new BallWatch(g));
            };
            GameRun.Play(GameRun.Enter(8), "x", "wait 5", objMiss, "x 1", "wait 50");
            Assert.InRange(objWatch.m_nRestartAt - objWatch.m_nMissAt, 1, 45); // within the wait
            Assert.InRange(objWatch.m_fSpeed, objWatch.m_fLaunchSpeed * 0.9f, objWatch.m_fLaunchSpeed * 1.1f);
        }

        /// <summary>
        /// The D-pad line that keeps the human's paddle at the end of the field away from the
        /// ball's half, so the ball gets past it; nothing once bDone holds.
        /// </summary>
        private static Func<Game1, string> Dodge(Func<object, bool> bDone)
        {
            return g =>
            {
                object objPong = GameRun.Screen(g);
                if (bDone(objPong))
                    return String.Empty;
                Body objBall = GameRun.Get<Body>(objPong, "m_objBall");
                int nTop = GameRun.Get<int[]>(objPong, "m_nPaddleY")[0];
                int nBottom = nTop + GameRun.Get<Texture2D>(objPong, "m_objPaddle").Height;
                if (objBall.Position.Y * Globals.MeterInPixels >= Globals.ScreenHeight / 2)
                    return nTop > GameRun.Get<int>(objPong, "m_nPlayFieldUpperBound") ? "up 10" : "wait 5";
                return nBottom < GameRun.Get<int>(objPong, "m_nPlayFieldLowerBound") ? "down 10" : "wait 5";
            };
        }

        [Fact]
        public void AMissScoresAndTheTwentyFirstBallEndsTheGame()
        {
            int[] nScoreAfterMiss = null;
            bool bOnAfterMiss = false;
            Func<object, bool> bMissed = p => GameRun.Get<int>(p, "m_nBallCounter") == 20;
            Func<object, bool> bOver = p => !GameRun.Get<bool>(p, "m_bGameStarted");
            List<object> objSteps = new List<object> { GameRun.Enter(8), "x" };
            objSteps.Add((Func<Game1, bool>)(g => !bOver(GameRun.Screen(g))));
            // Two balls before the end: the 20th and the 21st.
            objSteps.Add((Action<Game1>)(g => GameRun.Set(GameRun.Screen(g), "m_nBallCounter", 19)));
            objSteps.AddRange(Enumerable.Repeat<object>(Dodge(bMissed), 300));
            objSteps.Add((Func<Game1, bool>)(g => bMissed(GameRun.Screen(g))));
            objSteps.Add((Action<Game1>)(g =>
            {
                nScoreAfterMiss = (int[])GameRun.Get<int[]>(GameRun.Screen(g), "m_nScore").Clone();
                bOnAfterMiss = !bOver(GameRun.Screen(g));
            }));
            objSteps.AddRange(Enumerable.Repeat<object>(Dodge(bOver), 300));
            objSteps.Add((Func<Game1, bool>)(g => bOver(GameRun.Screen(g))));
            object objPong = GameRun.Screen(GameRun.Play(objSteps.ToArray()));
            // Either side may miss: each miss scores one point for the other (Human, Computer).
            Assert.Equal(1, nScoreAfterMiss.Sum());
            Assert.True(bOnAfterMiss);
            Assert.Equal(2, GameRun.Get<int[]>(objPong, "m_nScore").Sum());
            Assert.Null(GameRun.Get<Body>(objPong, "m_objBall"));
        }
    }
}
