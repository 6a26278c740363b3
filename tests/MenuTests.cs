using System;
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
        [Fact]
        public void StartOnThePadLeavesTheSplashForTheMenu()
        {
            bool bSplashingBefore = false;
            Game1 objGame = GameRun.Play(
                "wait 10",
                (Action<Game1>)(g => bSplashingBefore = GameRun.Get<bool>(GameRun.Screen(g), "m_bSplashing")),
                "start", "wait 3");
            Assert.True(bSplashingBefore);
            Assert.False(GameRun.Get<bool>(GameRun.Screen(objGame), "m_bSplashing"));
            Assert.Equal(-1, GameRun.Get<int>(objGame, "m_nGameSelection"));
        }
    }
}
