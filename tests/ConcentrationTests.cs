/*
 * Drives Concentration through GameRun. Each test enters it from the menu with Enter(4), which
 * moves down once to cell 3 and presses A, then plays pad lines and runs actions on the game's
 * thread between them. Private state such as m_nGrid, m_bRolled and the instruction text is read
 * and set by reflection, and Init and Rollit are invoked directly to redeal or to start a flip.
 * Values asserted after Play are read from the game once Run has returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SylaVio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Concentration (Play4) as Game1 creates it: the deal, the match check and the flip.
    /// </summary>
    public class ConcentrationTests
    {
        private static object[] InConcentration(params object[] objSteps)
        {
            // Cast turns the string lines into objects so that steps of any kind can follow them
            // in the one array.
            return GameRun.Enter(4).Cast<object>().Concat(objSteps).ToArray();
        }

        [Fact]
        public void EveryCardCanBeDealt()
        {
            // Filled across all 300 deals on the game's thread, then checked only after the game
            // has closed.
            HashSet<int> objSeen = new HashSet<int>();
            GameRun.Play(InConcentration((Action<Game1>)(objGame =>
            {
                Play4 objPlay = Assert.IsType<Play4>(GameRun.Screen(objGame));
                MethodInfo objInit = typeof(Play4).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic);
                // A card is in 9 of 52 deals, so 300 deals miss one with odds of about 1e-23.
                for (int i = 0; i < 300; i++)
                {
                    objInit.Invoke(objPlay, null);
                    // Cells are read as card id plus one, so subtracting one maps them onto the
                    // ids 0-51 that the final assertion expects.
                    foreach (int nCell in GameRun.Get<int[,]>(objPlay, "m_nGrid"))
                        objSeen.Add(nCell - 1);
                }
            })));
            // Comparing the sorted set with 0-51 also fails if any cell held a value outside that
            // range, such as a 0 giving -1.
            Assert.Equal(Enumerable.Range(0, 52), objSeen.OrderBy(n => n));
        }

        [Fact]
        public void MatchCheckWaitsForAFlipInAnyColumn()
        {
            Play4 objPlay = null;
            GameRun.Play(InConcentration("a",
                (Action<Game1>)(objGame =>
                {
                    // The second card, in column 3, starts to turn as the delay is already over.
                    objPlay = (Play4)GameRun.Screen(objGame);
                    typeof(Play4).GetMethod("Rollit", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(objPlay, new object[] { 0, 3 });
                    // Zeroing the counter leaves the card still turning in column 3 as the only
                    // thing standing between the two picks and the check.
                    GameRun.Set(objPlay, "m_nWaitForCardCheck", 0);
                }),
                "wait 30"));
            // Checked once both showed: both go face down, with the match or no-match text.
            bool[,] bRolled = GameRun.Get<bool[,]>(objPlay, "m_bRolled");
            Assert.False(bRolled[0, 0] || bRolled[0, 3]);
            // Any non-empty text passes, because whether (0,0) and (0,3) match depends on the
            // random deal.
            Assert.NotEqual(string.Empty, GameRun.Get<string>(objPlay, "m_strInstruction2"));
        }

        [Fact]
        public void FlipEndsAtTheDrawnWidth()
        {
            Play4 objPlay = null;
            GameRun.Play(InConcentration("a", "wait 30",
                (Action<Game1>)(objGame => objPlay = (Play4)GameRun.Screen(objGame))));
            Assert.True(GameRun.Get<bool[,]>(objPlay, "m_bRolled")[0, 0]);
            // After 30 frames the flip of (0,0) is over, and the animated width must have stopped
            // exactly at that card's drawn width, neither short of it nor past it.
            Assert.Equal(GameRun.Get<int[,]>(objPlay, "m_nCardW")[0, 0], GameRun.Get<int>(objPlay, "m_nAnimationWidth"));
        }

        [Fact]
        public void StickAndAFlipTheLastPairWhichIsCheckedOnceBothShowThenXDealsAgain()
        {
            Play4 objPlay = null;
            GameRun.Play(InConcentration(
                (Action<Game1>)(objGame =>
                {
                    // A deal down to its last pair, at (0,0) and (1,1).
                    objPlay = (Play4)GameRun.Screen(objGame);
                    // The grid is changed in place, so the game sees a two-card deal without a
                    // redeal; nCard keeps the (0,0) card so that the two cells match.
                    int[,] nGrid = GameRun.Get<int[,]>(objPlay, "m_nGrid");
                    int nCard = nGrid[0, 0];
                    Array.Clear(nGrid);
                    nGrid[0, 0] = nGrid[1, 1] = nCard;
                }),
                "a", "ldown", "lright", "a",
                (Func<Game1, bool>)(g => GameRun.Get<bool[,]>(objPlay, "m_bRolled")[1, 1]),
                (Action<Game1>)(g => Assert.Equal(string.Empty, GameRun.Get<string>(objPlay, "m_strInstruction2"))),
                (Func<Game1, bool>)(g => GameRun.Get<int>(objPlay, "m_nCardsRolled") == 0),
                (Action<Game1>)(g =>
                {
                    // By the time no card is rolled, the single pair has scored 1 and, being the
                    // last, has ended the deal with the win text. The empty text checked while
                    // (1,1) showed proves this came only after both picks had finished turning.
                    Assert.Equal("Very nice, you win!", GameRun.Get<string>(objPlay, "m_strInstruction2"));
                    Assert.Equal(1, GameRun.Get<int>(objPlay, "m_nScore"));
                }),
                "x"));
            // X on the finished deal redeals: the text resets, and every cell is filled again with
            // none left at the cleared 0.
            Assert.Equal("New Game", GameRun.Get<string>(objPlay, "m_strInstruction2"));
            Assert.DoesNotContain(0, GameRun.Get<int[,]>(objPlay, "m_nGrid").Cast<int>());
        }
    }
}
