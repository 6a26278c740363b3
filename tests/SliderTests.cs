using System;
using System.Linq;
using System.Reflection;
using SylaVio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The slider puzzle (Play2) as Game1 runs it: a slide in progress must not corrupt the board.
    /// </summary>
    public class SliderTests
    {
        /// <summary>
        /// Once the slides have ended, the grid holds the blank and each of the eight tiles
        /// exactly once.
        /// </summary>
        private static void AssertEveryTileOnce(Game1 objGame)
        {
            object objPlay2 = GameRun.Screen(objGame);
            Assert.False(GameRun.Get<bool>(objPlay2, "m_bMoving"));
            Assert.Equal(Enumerable.Range(0, 9), GameRun.Get<int[]>(objPlay2, "m_nGrid").OrderBy(n => n));
        }

        [Fact]
        public void ResetDuringASlideLeavesEveryTileOnce()
        {
            // Tile 6 slides down into the blank, which turns the third button to Reset. Then A
            // starts tile 3 down into the square tile 6 left, and X, released in the same frame,
            // resets while tile 3 is moving.
            GameRun.Play(GameRun.Enter(2).Concat(new object[]
            {
                "right", "right", "down", "a", "wait 30",
                "up", "a x", "wait 30",
                (Action<Game1>)AssertEveryTileOnce,
            }).ToArray());
        }

        [Fact]
        public void ADuringASlideLosesNoTile()
        {
            // Tile 6 starts down into the blank; while it moves the selection goes up to tile 3,
            // next to the square tile 6 left, and A is pressed.
            GameRun.Play(GameRun.Enter(2).Concat(new object[]
            {
                (Action<Game1>)(objGame =>
                {
                    object objPlay2 = GameRun.Screen(objGame);
                    objPlay2.GetType().GetMethod("StartMove", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(objPlay2, new object[] { 6 });
                }),
                "up a 1", "wait 30",
                (Action<Game1>)AssertEveryTileOnce,
            }).ToArray());
        }

        [Fact]
        public void StickAndASlideTheLastTileOutAndBackToCompleteThenXChangesThePicture()
        {
            int nPicture = 0;
            Func<Game1, int[]> objGrid = g => GameRun.Get<int[]>(GameRun.Screen(g), "m_nGrid");
            Func<Game1, bool> objStill = g => !GameRun.Get<bool>(GameRun.Screen(g), "m_bMoving");
            // The box goes down from tile 1 to tile 7 and right to tile 8, which A slides right
            // into the blank; the box follows it, and A slides it back.
            Game1 objGame = GameRun.Play(GameRun.Enter(2), "ldown", "ldown", "lright", "a",
                (Func<Game1, bool>)(g => objStill(g) && objGrid(g)[8] == 8), "a",
                (Func<Game1, bool>)(g => objStill(g) && objGrid(g)[7] == 8),
                (Action<Game1>)(g =>
                {
                    Assert.Equal("Complete", GameRun.Get<string>(GameRun.Screen(g), "m_strComplete"));
                    nPicture = GameRun.Get<int>(GameRun.Screen(g), "m_nPuzzlePiece");
                }),
                "x");
            // On a solved board the third button is Change: X loads the next picture.
            Assert.Equal(nPicture % 8 + 1, GameRun.Get<int>(GameRun.Screen(objGame), "m_nPuzzlePiece"));
        }
    }
}
