using System;
using SylaVio;
using Xunit;

namespace Tests
{
    public class SkeetTests
    {
        [Fact]
        public void XStartsAPulledClayIsHitWithTheFirstShellAndTheMatchEnds()
        {
            Game1 objGame = GameRun.Play(GameRun.Enter(6), "x",
                // The twentieth launch comes next, so the match ends when its clay is down.
                (Action<Game1>)(g => GameRun.Set(GameRun.Screen(g), "m_nMatchCounter", 19)),
                (Func<Game1, bool>)(g => GameRun.Get<int>(GameRun.Screen(g), "m_nClaysLaunched") > 0),
                (Action<Game1>)(g =>
                {
                    object objPlay = GameRun.Screen(g);
                    Assert.Equal(20, GameRun.Get<int>(objPlay, "m_nMatchCounter"));
                    // A wide aim, so the moving clay is hit wherever it is.
                    GameRun.Set(objPlay, "m_nAccuracy", 10000);
                }),
                "a",
                (Action<Game1>)(g =>
                {
                    Assert.Equal(50, GameRun.Get<int>(GameRun.Screen(g), "m_nScore"));
                }),
                (Func<Game1, bool>)(g => GameRun.Get<int>(GameRun.Screen(g), "m_nClaysLaunched") == 0));
            object objSkeet = GameRun.Screen(objGame);
            Assert.Equal("-Match Over", GameRun.Get<string>(objSkeet, "m_strGameOver"));
            Assert.Equal(50, GameRun.Get<int>(objSkeet, "m_nHighScore"));
        }
    }
}
