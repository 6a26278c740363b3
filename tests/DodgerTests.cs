using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using SylaVio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Dodger (Play7a) as Game1 runs it: the reticle ball on the stick, and where touching the
    /// target puts the target and the new ball.
    /// </summary>
    public class DodgerTests
    {
        /// <summary>
        /// A Random whose Next() hands out the given values first.
        /// </summary>
        private class Rigged : Random
        {
            private readonly Queue<int> m_objValues;

            public Rigged(params int[] nValues)
            {
                m_objValues = new Queue<int>(nValues);
            }

            public override int Next()
            {
                return m_objValues.Count > 0 ? m_objValues.Dequeue() : base.Next();
            }
        }

        private static Vector2 Pixels(Body objBody)
        {
            return objBody.Position * Globals.MeterInPixels;
        }

        [Fact]
        public void OnePushMovesTheReticleBodyWithTheReticle()
        {
            // The reticle starts at the centre and steps 15 px each frame the stick is held.
            Game1 objGame = GameRun.Play(GameRun.Enter(7), "lright 1");
            object objDodger = GameRun.Screen(objGame);
            int nRetX = GameRun.Get<int>(objDodger, "m_nRetX");
            Assert.True(nRetX > Globals.ScreenWidth / 2);
            Assert.Equal(new Vector2(nRetX, GameRun.Get<int>(objDodger, "m_nRetY")),
                Pixels(GameRun.Get<Body>(objDodger, "m_objReticleBall")));
        }

        [Fact]
        public void TouchingTheTargetPutsNeitherItNorTheNewBallOnTheReticle()
        {
            // The target is put on the reticle. Each of the two searches for an open spot that
            // follow (the target's new spot, then the new ball's) is offered the reticle's own
            // spot twice before a far corner of the slate.
            Action<Game1> objTouch = g =>
            {
                object objDodger = GameRun.Screen(g);
                int nLeft = GameRun.Get<int>(objDodger, "m_nRetBoundsLeft");
                int nTop = GameRun.Get<int>(objDodger, "m_nRetBoundsTop");
                int nRight = GameRun.Get<int>(objDodger, "m_nRetBoundsRight");
                int nBottom = GameRun.Get<int>(objDodger, "m_nRetBoundsBottom");
                Body objReticle = GameRun.Get<Body>(objDodger, "m_objReticleBall");
                int nX = (int)Pixels(objReticle).X - nLeft, nY = (int)Pixels(objReticle).Y - nTop;
                GameRun.Set(objDodger, "rnd", new Rigged(nX, nY, nX, nY, 60, 50,
                    nX, nY, nX, nY, nRight - nLeft - 60, nBottom - nTop - 50));
                GameRun.Get<Body[]>(objDodger, "m_objBalls")[0].Position = objReticle.Position;
            };
            Game1 objGame = GameRun.Play(GameRun.Enter(7), "x", "wait 5", objTouch, "wait 2");
            object objDodger = GameRun.Screen(objGame);
            Assert.Equal(String.Empty, GameRun.Get<string>(objDodger, "m_strGameOver"));
            Assert.Equal(2, GameRun.Get<int>(objDodger, "m_nBallCount"));
            Vector2 vReticle = Pixels(GameRun.Get<Body>(objDodger, "m_objReticleBall"));
            foreach (Body objBall in GameRun.Get<Body[]>(objDodger, "m_objBalls").Take(2))
                Assert.True(Vector2.Distance(Pixels(objBall), vReticle) >= 45);
        }

        [Fact]
        public void TouchingTheTargetWithEverySlotFilledScoresWithoutANewBall()
        {
            // The 29 slots after the target hold balls parked in the slate's top left corner.
            Action<Game1> objFill = g =>
            {
                object objDodger = GameRun.Screen(g);
                Body[] objBalls = GameRun.Get<Body[]>(objDodger, "m_objBalls");
                Vector2 vCorner = new Vector2(GameRun.Get<int>(objDodger, "m_nRetBoundsLeft"),
                    GameRun.Get<int>(objDodger, "m_nRetBoundsTop")) / Globals.MeterInPixels;
                for (int i = 1; i < objBalls.Length; i++)
                    objBalls[i] = BodyFactory.CreateCircle(Globals.world, 0.1f, 1f, vCorner);
                GameRun.Set(objDodger, "m_nBallCount", objBalls.Length);
                objBalls[0].Position = GameRun.Get<Body>(objDodger, "m_objReticleBall").Position;
            };
            Game1 objGame = GameRun.Play(GameRun.Enter(7), "x", "wait 5", objFill, "wait 2");
            object objDodger = GameRun.Screen(objGame);
            Assert.Equal(30, GameRun.Get<int>(objDodger, "m_nBallCount"));
            Assert.True(GameRun.Get<int>(objDodger, "m_nScore") >= 40 + 30 * 5);
            Assert.Equal(String.Empty, GameRun.Get<string>(objDodger, "m_strGameOver"));
        }

        /// <summary>
        /// The stick line that brings the reticle ball toward ball nBall along the axis where it is
        /// farther off, 15 px an update; nothing once bDone holds.
        /// </summary>
        private static Func<Game1, string> Chase(int nBall, Func<object, bool> bDone)
        {
            return g =>
            {
                object objDodger = GameRun.Screen(g);
                if (bDone(objDodger))
                    return String.Empty;
                Vector2 vGap = Pixels(GameRun.Get<Body[]>(objDodger, "m_objBalls")[nBall])
                    - Pixels(GameRun.Get<Body>(objDodger, "m_objReticleBall"));
                bool bX = Math.Abs(vGap.X) > Math.Abs(vGap.Y);
                float fGap = bX ? vGap.X : vGap.Y;
                string strWord = bX ? (fGap < 0 ? "lleft" : "lright") : (fGap < 0 ? "lup" : "ldown");
                return strWord + " " + Math.Max(1, (int)Math.Abs(fGap) / 30);
            };
        }

        /// <summary>
        /// Notes the score and the ball count right after the update that first scores.
        /// </summary>
        private class FirstScore : GameComponent
        {
            public int m_nScore, m_nBallCount;

            public FirstScore(Game1 objGame) : base(objGame)
            {
            }

            public override void Update(GameTime gameTime)
            {
                object objDodger = GameRun.Screen((Game1)Game);
                if (m_nScore == 0)
                {
                    m_nScore = GameRun.Get<int>(objDodger, "m_nScore");
                    m_nBallCount = GameRun.Get<int>(objDodger, "m_nBallCount");
                }
            }
        }

        [Fact]
        public void TheStickScoresOnTheTargetThenTouchingTheNewBallEndsTheGameWithABurst()
        {
            // The stick moves the reticle's physics body onto the bouncing target, then onto the
            // ball that touch spawned; nothing is placed by hand.
            FirstScore objFirst = null;
            Func<object, bool> bScored = d => GameRun.Get<int>(d, "m_nScore") > 0;
            Func<object, bool> bOver = d => GameRun.Get<string>(d, "m_strGameOver").Length > 0;
            List<object> objSteps = new List<object> { GameRun.Enter(7), "x", "wait 5" };
            objSteps.Add((Action<Game1>)(g =>
            {
                g.Components.Add(objFirst = new FirstScore(g));
                // The burst outlives however many updates a slow machine runs a frame.
                Globals.Effect.Lifetime = 1000f;
            }));
            objSteps.AddRange(Enumerable.Repeat<object>(Chase(0, bScored), 15));
            objSteps.AddRange(Enumerable.Repeat<object>(Chase(1, bOver), 15));
            objSteps.Add((Func<Game1, bool>)(g => bOver(GameRun.Screen(g))));
            object objDodger = GameRun.Screen(GameRun.Play(objSteps.ToArray()));
            Assert.Equal(50, objFirst.m_nScore); // the first touch: 40 + 5 a ball, with the new ball
            Assert.Equal(2, objFirst.m_nBallCount);
            Assert.Equal("Game Over", GameRun.Get<string>(objDodger, "m_strGameOver"));
            Assert.True(GameRun.Get<int>(objDodger, "m_nScore") >= 50);
            Assert.Equal(GameRun.Get<int>(objDodger, "m_nScore"), GameRun.Get<int>(objDodger, "m_nHighScore"));
            Assert.True(Globals.Effect.ActiveParticlesCount > 0);
        }
    }
}
