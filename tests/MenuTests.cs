using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using SylaVio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start, the menu, quitting, About and the trial prompt, as a player drives them.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Read straight from Game1's field, whichever screen happens to be running.
        /// </summary>
        private static object Menu(Game1 objGame)
        {
            return GameRun.Get<object>(objGame, "m_objMainMenu");
        }

        [Fact]
        public void StartOnThePadLeavesTheSplashForTheMenu()
        {
            // Read after 10 frames with no input, to show the splash is still up before Start is
            // pressed.
            bool bSplashingBefore = false;
            Game1 objGame = GameRun.Play(
                "wait 10",
                (Action<Game1>)(g => bSplashingBefore = GameRun.Get<bool>(Menu(g), "m_bSplashing")),
                "start", "wait 3");
            Assert.True(bSplashingBefore);
            Assert.False(GameRun.Get<bool>(Menu(objGame), "m_bSplashing"));
            // Selection -1 is the menu itself, with no game entered yet.
            Assert.Equal(-1, GameRun.Get<int>(objGame, "m_nGameSelection"));
        }

        [Fact]
        public void PadMovesOverTheGridSkippingTheCentreAndWrapping()
        {
            List<int> objCells = new List<int>();
            // Each record reads the cell after the line before it has played, so the list follows
            // the cursor move by move.
            Action<Game1> objRecord = g => objCells.Add(GameRun.Get<int>(Menu(g), "m_nSelectedGame"));
            GameRun.Play("start", "wait 3",
                "down", objRecord, "lright", objRecord, "rdown", objRecord, "down", objRecord,
                "right", objRecord, "lup", objRecord, "left", objRecord, "rleft", objRecord);
            // Traced from cell 0: down gives 3, right hops the centre 4 to 5, down gives 8, down
            // wraps to 2, right wraps to 0, up wraps to 6, left wraps to 8, and left gives 7.
            // Lines with and without the l or r prefix all move the cursor.
            Assert.Equal(new[] { 3, 5, 8, 2, 0, 6, 8, 7 }, objCells);
        }

        [Fact]
        public void QuitBoxCancelsWithBAndExitsWithA()
        {
            // bShownAfterCancel starts true, so its assertion fails unless the second B really
            // cleared the box.
            bool bShownAfterB = false, bShownAfterCancel = true, bRanAfterQuit = false;
            GameRun.Play("start", "wait 3",
                "b", (Action<Game1>)(g => bShownAfterB = ConfirmQuit.Show),
                "b", (Action<Game1>)(g => bShownAfterCancel = ConfirmQuit.Show),
                "b", "a", "wait 30",
                (Action<Game1>)(g => bRanAfterQuit = true));
            Assert.True(bShownAfterB);
            Assert.False(bShownAfterCancel);
            // Still false because A in the box closed the game before the script reached its last
            // action.
            Assert.False(bRanAfterQuit);
        }

        [Fact]
        public void AboutQueuesItsSongPlaysItAndScrollsTheCredits()
        {
            float fTextYBefore = 0;
            // Y on the menu opens About, and the first reading is taken right after, as the
            // credits start.
            Game1 objGame = GameRun.Play("start", "wait 3", "y",
                (Action<Game1>)(g => fTextYBefore = TextY(g)),
                "wait 30",
                (Action<Game1>)(g =>
                {
                    Assert.Equal(9, GameRun.Get<int>(g, "m_nGameSelection"));
                    Assert.Equal(MediaState.Playing, MediaPlayer.State);
                    Assert.Equal("Windswept", MediaPlayer.Queue.ActiveSong.Name);
                    // A smaller Y after 30 frames means the credits are moving up the screen.
                    Assert.True(TextY(g) < fTextYBefore);
                }),
                "b", "wait 3");
            // B returns from About to the menu.
            Assert.Equal(-1, GameRun.Get<int>(objGame, "m_nGameSelection"));
        }

        private static float TextY(Game1 objGame)
        {
            // Screen gives the About object here, because the selection is 9 whenever this runs.
            object objCrawl = GameRun.Get<object>(GameRun.Screen(objGame), "m_objStarWarsScrollingText");
            return GameRun.Get<Vector2>(objCrawl, "textPosition").Y;
        }

        [Fact]
        public void IconPulseStepsOncePer200Ms()
        {
            float fFactor = 0;
            GameRun.Play("start", "wait 3", (Action<Game1>)(g =>
            {
                object objMenu = Menu(g);
                GameRun.Set(objMenu, "m_fShrinkFactor", 1f);
                GameRun.Set(objMenu, "m_fShrinkDir", -0.02f);
                GameRun.Set(objMenu, "m_nShrinkTime", 0);
                // Each call reports 100 ms elapsed, so the four calls cover 400 ms.
                GameTime objTime = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100));
                for (int i = 0; i < 4; i++)
                    ((MainMenu)objMenu).Update(objTime);
                fFactor = GameRun.Get<float>(objMenu, "m_fShrinkFactor");
            }));
            // 400 ms holds two 200 ms steps of -0.02 from 1, giving 0.96; one step per call would
            // give 0.92. The check is to three decimals.
            Assert.Equal(0.96f, fFactor, 3);
        }

        /// <summary>
        /// Plays the steps in trial mode and returns what the message box stand-in printed.
        /// </summary>
        private static string PlayTrial(out Game1 objGame, params object[] objSteps)
        {
            TextWriter objOut = Console.Out;
            StringWriter objPrinted = new StringWriter();
            Console.SetOut(objPrinted);
            try
            {
                // Play consumes this flag and resets it, so only this run is in trial mode.
                GameRun.Trial = true;
                objGame = GameRun.Play(objSteps);
            }
            finally
            {
                Console.SetOut(objOut);
            }
            return objPrinted.ToString();
        }

        [Fact]
        public void TrialLockedGameOpensThePromptWhoseAPurchases()
        {
            Game1 objGame;
            bool bPromptShown = false;
            // Down and A pick cell 3, which trial mode keeps locked, so the prompt opens instead
            // of the game; the next A purchases.
            string strPrinted = PlayTrial(out objGame, "start", "wait 3", "down", "a",
                (Action<Game1>)(g => bPromptShown = TrialMode.Show), "a", "wait 3");
            Assert.True(bPromptShown);
            Assert.False(TrialMode.Show);
            // After the purchase the player is left on the menu rather than in the game.
            Assert.Equal(-1, GameRun.Get<int>(objGame, "m_nGameSelection"));
            Assert.Contains("Purchase Game", strPrinted);
        }

        [Fact]
        public void TrialPromptClosesWithBWithoutPurchasing()
        {
            Game1 objGame;
            string strPrinted = PlayTrial(out objGame, "start", "wait 3", "down", "a", "b", "wait 3");
            Assert.False(TrialMode.Show);
            // B closes the same prompt with nothing printed for a purchase.
            Assert.DoesNotContain("Purchase Game", strPrinted);
        }

        [Fact]
        public void XOnTheMenuPurchasesInTrialMode()
        {
            Game1 objGame;
            string strPrinted = PlayTrial(out objGame, "start", "wait 3", "x", "wait 3");
            // X alone on the menu prints the purchase prompt, with no locked game needed.
            Assert.Contains("Purchase Game", strPrinted);
        }
    }
}
