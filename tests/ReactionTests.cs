/*
 * Drives the reaction game entered by GameRun.Enter(5), reading and setting its private fields by
 * name through GameRun. Aim builds a step that reads the square's and reticle's positions whenever
 * it runs and returns a stick line along one axis. The tests chain such steps after lengthening
 * show times or moving counters, so that a restart, a hit and the game's end all happen within one
 * short run.
 */
using System;
using SylaVio;
using Xunit;

namespace Tests
{
    public class ReactionTests
    {
        /// <summary>
        /// The stick line that brings the reticle's centre over the square's, 15 px a frame.
        /// </summary>
        private static Func<Game1, string> Aim(string strAxis, string strLess, string strMore)
        {
            return g =>
            {
                object objPlay = GameRun.Screen(g);
                int nSquare = GameRun.Get<int>(objPlay, "m_nEvent" + strAxis) + GameRun.Get<int>(objPlay, strAxis == "X" ? "m_nSquareDrawWidth" : "m_nSquareDrawHeight") / 2;
                int nReticle = GameRun.Get<int>(objPlay, "m_nRet" + strAxis) + 32;
                // Integer division leaves a gap of up to 14 px. For example, a square centre of
                // 300 and a reticle centre of 245 give 55 / 15 = 3 frames, and 10 px stay
                // uncovered.
                int nFrames = Math.Abs(nSquare - nReticle) / 15;
                // Under 15 px there is nothing to move, so the step only waits one frame.
                // Otherwise it pushes toward the smaller coordinate with strLess.
                return nFrames == 0 ? "wait 1" : (nSquare < nReticle ? strLess : strMore) + " " + nFrames;
            };
        }

        [Fact]
        public void XStartsEachRoundOnANewSquare()
        {
            // The first square shows inside the board, counted as the first; X in the middle of a
            // square's long showing starts over on a new first square.
            GameRun.Play(GameRun.Enter(5), "x",
                (Func<Game1, bool>)(g => GameRun.Get<bool>(GameRun.Screen(g), "m_bShowEventSquare")),
                (Action<Game1>)(g =>
                {
                    object objPlay = GameRun.Screen(g);
                    Assert.Equal(1, GameRun.Get<int>(objPlay, "m_nEventCounter"));
                    Assert.True(GameRun.Get<int>(objPlay, "m_nEventX") >= GameRun.Get<int>(objPlay, "m_nRetBoundsLeft"));
                    // Counter 5 and a long show time put X in the middle of a later square's
                    // showing. The final assert proves the count went back to 1.
                    GameRun.Set(objPlay, "m_nEventCounter", 5);
                    GameRun.Set(objPlay, "m_nEventTimeShowTime", 100000);
                }),
                "x",
                (Action<Game1>)(g => Assert.Equal(1, GameRun.Get<int>(GameRun.Screen(g), "m_nEventCounter"))));
        }

        [Fact]
        public void XStartsAndAShotOnTheSquareScoresWithABurstUntilGameOver()
        {
            int nParticles = 0;
            // The second X and Y pair re-reads the positions and closes any distance the first
            // pair left.
            Game1 objGame = GameRun.Play(GameRun.Enter(5), "x",
                (Func<Game1, bool>)(g => GameRun.Get<int>(GameRun.Screen(g), "m_nEventCounter") == 1),
                (Action<Game1>)(g =>
                {
                    object objPlay = GameRun.Screen(g);
                    Assert.True(GameRun.Get<bool>(objPlay, "m_bEventsInProgress"));
                    // Keeps the square up and blue while the reticle travels to it.
                    GameRun.Set(objPlay, "m_nEventTimeShowTime", 100000);
                    GameRun.Set(objPlay, "m_nEventColorIndex", 0);
                    // The burst outlives however many updates a slow machine runs a frame.
                    Globals.Effect.Lifetime = 1000f;
                }),
                Aim("X", "lleft", "lright"), Aim("Y", "lup", "ldown"),
                Aim("X", "lleft", "lright"), Aim("Y", "lup", "ldown"),
                (Func<Game1, bool>)(g => GameRun.Get<bool>(GameRun.Screen(g), "m_bShowEventSquare")), "a",
                (Action<Game1>)(g =>
                {
                    nParticles = Globals.Effect.ActiveParticlesCount;
                    // Counter 20 with a zero show time ends the current square at once, so the
                    // five waited frames reach Game Over.
                    GameRun.Set(GameRun.Screen(g), "m_nEventCounter", 20);
                    GameRun.Set(GameRun.Screen(g), "m_nEventTimeShowTime", 0);
                }),
                "wait 5");
            object objReaction = GameRun.Screen(objGame);
            int nScore = GameRun.Get<int>(objReaction, "m_nScore");
            Assert.True(nScore > 0);
            Assert.True(nParticles > 0);
            Assert.Equal("-Game Over", GameRun.Get<string>(objReaction, "m_strGameOver"));
            // The score of this single round must become the high score.
            Assert.Equal(nScore, GameRun.Get<int>(objReaction, "m_nHighScore"));
        }
    }
}
