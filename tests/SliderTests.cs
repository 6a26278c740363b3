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
    }
}
