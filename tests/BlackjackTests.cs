using System;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SylaVio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Blackjack (Play1) as Game1 runs it. Card ids run 0-51 with id % 13 the rank: 0-8 are the 2
    /// through the 10, 9-11 the faces, 12 the ace. Each round bets one $5 chip (the chip selected at
    /// the start, unless the round gives its own bet lines) from the stacks {1: 5, 5: 5, 25: 5,
    /// 100: 3}, then deals from a rigged deck: player, dealer's hole card, player, dealer's up card,
    /// then the rest in order.
    /// </summary>
    public class BlackjackTests
    {
        private static readonly int[] StartChips = { 5, 5, 5, 3 };

        /// <summary>
        /// Into Blackjack, X opens betting, A bets $5, the deck is rigged to start with nFirst, X
        /// deals, and once the four cards are down and drawn, objSteps.
        /// </summary>
        private static object[] Round(int[] nFirst, params object[] objSteps)
        {
            return Round(new[] { "a" }, nFirst, objSteps);
        }

        /// <summary>
        /// As Round, with strBet played between X and the deal to place the bet.
        /// </summary>
        private static object[] Round(string[] strBet, int[] nFirst, params object[] objSteps)
        {
            Action<Game1> objRig = objGame =>
            {
                int[] nDeck = nFirst.Concat(Enumerable.Range(0, 52).Except(nFirst)).ToArray();
                GameRun.Set(GameRun.Screen(objGame), "m_nDeck", nDeck);
            };
            Func<Game1, bool> objDealt = objGame => !Get<bool>(objGame, "m_bDealingCards");
            return GameRun.Enter(1).Concat(new object[] { "x" }).Concat(strBet)
                .Concat(new object[] { objRig, "x", objDealt, "wait 2" }).Concat(objSteps).ToArray();
        }

        private static T Get<T>(Game1 objGame, string strField)
        {
            return GameRun.Get<T>(GameRun.Screen(objGame), strField);
        }

        [Fact]
        public void HoleCardShowsTheChosenBack()
        {
            // Player 10 and 7, dealer 9 (hole) and 8: no insurance box over the table.
            GameRun.Play(Round(new[] { 8, 7, 18, 32 }, (Action<Game1>)(objGame =>
            {
                Play1 objPlay = (Play1)GameRun.Screen(objGame);
                GraphicsDevice objDevice = objGame.GraphicsDevice;
                // Each back becomes a flat colour of its own, the same size as before.
                Texture2D[] objBacks = GameRun.Get<Texture2D[]>(objPlay, "m_objBacks");
                Color[] objColours = new Color[8];
                for (int i = 0; i < 8; i++)
                {
                    objColours[i] = new Color(30 * i, 255 - 30 * i, 77);
                    Texture2D objBack = new Texture2D(objDevice, objBacks[i].Width, objBacks[i].Height);
                    objBack.SetData(Enumerable.Repeat(objColours[i], objBack.Width * objBack.Height).ToArray());
                    objBacks[i] = objBack;
                }
                GameRun.Set(objPlay, "m_nCardBack", 5);
                Color[] objPixels = new Color[Globals.ScreenWidth * Globals.ScreenHeight];
                using (RenderTarget2D objTarget = new RenderTarget2D(objDevice, Globals.ScreenWidth, Globals.ScreenHeight))
                using (SpriteBatch objBatch = new SpriteBatch(objDevice))
                {
                    objDevice.SetRenderTarget(objTarget);
                    objBatch.Begin();
                    objPlay.Draw(objBatch);
                    objBatch.End();
                    objDevice.SetRenderTarget(null);
                    objTarget.GetData(objPixels);
                }
                // The hole card's uncovered strip, left of the up card (see DrawCards).
                int nX = Globals.ScreenWidth / 2 - GameRun.Get<Texture2D[]>(objPlay, "m_objCards")[0].Width * 2 - 50
                    + objBacks[5].Width * 3 / 8;
                int nY = 128 + objBacks[5].Height * 3 / 4;
                Assert.Equal(objColours[5], objPixels[nY * Globals.ScreenWidth + nX]);
            })));
        }

        [Theory]
        // Player's pair of 8s. Dealer's ace in the hole: a ten-value card of each suit is passed
        // over for the up card, a 6 (id 4).
        [InlineData(12, new[] { 21, 35, 49, 11 })]
        // Dealer's 10 in the hole: the aces of every suit are passed over.
        [InlineData(8, new[] { 25, 38, 51, 12 })]
        public void DealerCannotDrawBlackjackAgainstAPairOnAnySuit(int nHole, int[] nSkipped)
        {
            int[] nFirst = new[] { 6, nHole, 19 }.Concat(nSkipped).Concat(new[] { 4 }).ToArray();
            GameRun.Play(Round(nFirst, (Action<Game1>)(objGame =>
            {
                Assert.Equal(2, Get<int>(objGame, "m_nDealerCards"));
                Assert.Equal(4, Get<int[]>(objGame, "m_nDealerHand")[1]);
            })));
        }

        [Fact]
        public void InsuranceTheChipsCannotMakeReturns()
        {
            // Dealer shows an ace; the $5 bet asks $2 of insurance and no $1 chip is left. Should
            // the game hang, a watchdog hands it $1 chips so it ends, and the test fails.
            int nState = 0; // 0 waiting, 1 returned, 2 hung
            int[] nChips = null;
            System.Threading.Timer objWatchdog = null;
            GameRun.Play(Round(new[] { 8, 7, 18, 38 },
                (Action<Game1>)(objGame =>
                {
                    Assert.True(GameRun.Get<bool>(typeof(Insurance), "Show"));
                    nChips = Get<int[]>(objGame, "m_nChipCount");
                    nChips[0] = 0;
                    objWatchdog = new System.Threading.Timer(_ =>
                    {
                        if (Interlocked.CompareExchange(ref nState, 2, 0) == 0)
                            nChips[0] = 10;
                    }, null, 10000, Timeout.Infinite);
                }),
                "a",
                (Action<Game1>)(objGame => Interlocked.CompareExchange(ref nState, 1, 0))));
            objWatchdog.Dispose();
            Assert.Equal(1, nState);
            Assert.Equal(new[] { 0, 4, 5, 3 }, nChips);
        }

        [Fact]
        public void AfterStandADealsNoCard()
        {
            // Player 10 and 7 stands; left to Hit and A in the pause before the dealer plays. The
            // pause is stretched so that a slow machine's frames cannot outrun it.
            GameRun.Play(Round(new[] { 8, 7, 18, 32 }, "right", "a",
                (Action<Game1>)(objGame => GameRun.Set(GameRun.Screen(objGame), "m_nAfterPlayerPlaysTime", 60000)),
                "left", "a", (Action<Game1>)(objGame =>
            {
                Assert.True(Get<bool>(objGame, "m_bPlayerPlayingHand"));
                Assert.Equal(2, Get<int>(objGame, "m_nPlayerCards1"));
            })));
        }

        [Fact]
        public void PlainRoundWonIsPaidIntoTheStacks()
        {
            // Stick left to the $25 chip and A, right to the $5 chip and A: a $30 bet. Player 5 and 6
            // hits a 7 and stands on 18; dealer 10 and 3 draws two 2s and stands on 17.
            GameRun.Play(Round(new[] { "lleft", "a", "lright", "a" }, new[] { 3, 8, 4, 1, 5, 0, 13 },
                (Action<Game1>)(objGame =>
                {
                    Assert.Equal(30, Get<int>(objGame, "m_nCurrentBet"));
                    Assert.Equal(new[] { 5, 4, 4, 3 }, Get<int[]>(objGame, "m_nChipCount"));
                    Assert.Equal(new[] { 0, 1, 1, 0 }, Get<int[]>(objGame, "m_nBetChipCount"));
                }),
                "a", "right", "a",
                (Func<Game1, bool>)(objGame => !Get<bool>(objGame, "m_bPlayerPlayingHand") && !Get<bool>(objGame, "m_bDealerPlayingHand")),
                (Action<Game1>)(objGame =>
                {
                    Assert.Equal(3, Get<int>(objGame, "m_nPlayerCards1"));
                    Assert.Equal(4, Get<int>(objGame, "m_nDealerCards"));
                    // The $30 comes back twice over in the chips it was bet with.
                    Assert.Equal(new[] { 5, 6, 6, 3 }, Get<int[]>(objGame, "m_nChipCount"));
                    Assert.Equal(new[] { 0, 0, 0, 0 }, Get<int[]>(objGame, "m_nBetChipCount"));
                })));
        }

        [Fact]
        public void DoubleTakesOnlyChipsTheStacksHold()
        {
            // Two $5 chips bet $10; player 5 and 6 against the dealer's 3 up. Before Double the
            // stacks hold {1: 0, 5: 1, 25: 5, 100: 3}: the second $5 comes from a $25 changed.
            GameRun.Play(Round(new[] { "a", "a" }, new[] { 3, 8, 4, 1, 5 },
                (Action<Game1>)(objGame => GameRun.Set(GameRun.Screen(objGame), "m_nChipCount", new[] { 0, 1, 5, 3 })),
                "down", "a", (Action<Game1>)(objGame =>
                {
                    int[] nChips = Get<int[]>(objGame, "m_nChipCount");
                    Assert.Equal(20, Get<int>(objGame, "m_nCurrentBet"));
                    Assert.All(nChips, n => Assert.True(n >= 0));
                    Assert.Equal(420, nChips[0] + 5 * nChips[1] + 25 * nChips[2] + 100 * nChips[3]);
                })));
        }

        [Theory]
        // Player 10 and 7 against the dealer's 10 in the hole and ace up: A insures $2 of the $5
        // bet, then Stand. The bet is lost, and the $2 comes back with $4 won.
        [InlineData(5, 454)]
        // With no $1 chip the $2 cannot be made of $5 chips: nothing is insured, nothing paid.
        [InlineData(0, 445)]
        public void InsuranceOnTheDealersBlackjackPaysTwoToOne(int nOnes, int nTotal)
        {
            GameRun.Play(Round(new[] { 21, 8, 5, 38 },
                (Action<Game1>)(objGame => Get<int[]>(objGame, "m_nChipCount")[0] = nOnes), "a", "right", "a",
                (Func<Game1, bool>)(objGame => !Get<bool>(objGame, "m_bPlayerPlayingHand") && !Get<bool>(objGame, "m_bDealerPlayingHand")),
                (Action<Game1>)(objGame =>
                {
                    int[] nChips = Get<int[]>(objGame, "m_nChipCount");
                    Assert.Equal(nTotal, nChips[0] + 5 * nChips[1] + 25 * nChips[2] + 100 * nChips[3]);
                })));
        }

        [Fact]
        public void SplitNeedsTheBankrollToMatchTheBet()
        {
            // A pair of 8s with $4 left against the $5 bet: right and down would reach Split, so
            // the selection stays on Stand and A stands.
            GameRun.Play(Round(new[] { 6, 8, 19, 31 },
                (Action<Game1>)(objGame => GameRun.Set(GameRun.Screen(objGame), "m_nChipCount", new[] { 4, 0, 0, 0 })),
                "right", "down", "a",
                (Action<Game1>)(objGame => Assert.Equal(0, Get<int>(objGame, "m_nPlayerCards2")))));
        }

        [Theory]
        // Each split hand settles on its own $5: one lost and one won, or both pushed, leave the
        // stacks as they were before the bet. Pair of 8s, dealer 10 in the hole; the split deals
        // the next card to each hand.
        // Hand 1 (8, 5) hits a 10 and busts; hand 2 (8, K) stands on 18; dealer stands on 17.
        [InlineData(new[] { 6, 8, 19, 31, 3, 11, 21 }, new[] { "a", "right", "a" })]
        // Hand 1 (8, K) stands on 18; hand 2 (8, 5) hits a 10 and busts; dealer stands on 17.
        [InlineData(new[] { 6, 8, 19, 31, 11, 3, 21 }, new[] { "right", "a", "left", "a" })]
        // Hand 1 busts as in the first case; dealer 16 draws a 10 and busts.
        [InlineData(new[] { 6, 8, 19, 30, 3, 11, 21, 34 }, new[] { "a", "right", "a" })]
        // Both hands (8, 9) stand on 17 against the dealer's 17.
        [InlineData(new[] { 6, 8, 19, 31, 7, 20 }, new[] { "right", "a", "a" })]
        public void SplitHandsSettleOnTheirOwnHalf(int[] nFirst, string[] strPlay)
        {
            // Down and right reach Split; after it the selection is back on Hit.
            object[] objSteps = new object[] { "down", "right", "a" }.Concat(strPlay).Concat(new object[]
            {
                (Func<Game1, bool>)(objGame => !Get<bool>(objGame, "m_bPlayerPlayingHand") && !Get<bool>(objGame, "m_bDealerPlayingHand")),
                (Action<Game1>)(objGame =>
                {
                    Assert.True(Get<int>(objGame, "m_nPlayerCards2") >= 2);
                    Assert.Equal(StartChips, Get<int[]>(objGame, "m_nChipCount"));
                })
            }).ToArray();
            GameRun.Play(Round(nFirst, objSteps));
        }
    }
}
