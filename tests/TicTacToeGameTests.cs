using System;
using System.Linq;
using SylaVio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tic Tac Toe (Play3) as Game1 runs it: how the end of a round is reported.
    /// </summary>
    public class TicTacToeGameTests
    {
        [Theory]
        // The player (X) fills the last square, 8, completing the 0-4-8 diagonal.
        [InlineData('X', "XOXOXOOX.", "You won.")]
        // The player (O) takes square 8; the computer (X) answers on the last square, 6,
        // completing the 2-4-6 diagonal.
        [InlineData('O', "XOXOXO.X.", "Your opponent won.")]
        public void NinthSquareWinIsThatSidesWin(char cHuman, string strRows, string strReport)
        {
            GameRun.Play(GameRun.Enter(3).Concat(new object[]
            {
                (Action<Game1>)(objGame =>
                {
                    object objPlay3 = GameRun.Screen(objGame);
                    GameRun.Set(objPlay3, "m_nHumanPieceType", (int)cHuman);
                    TicTacToe objBoard = GameRun.Get<TicTacToe>(objPlay3, "m_objTicTacToe");
                    for (int i = 0; i < 9; i++)
                        objBoard.PlacePiece(i / 3, i % 3, strRows[i] == '.' ? objBoard.BLANK : strRows[i]);
                }),
                "rdown rright", "rdown rright", "a",
                (Action<Game1>)(objGame =>
                    Assert.Equal(strReport, GameRun.Get<string>(GameRun.Screen(objGame), "m_strInstruction2"))),
            }).ToArray());
        }

        [Fact]
        public void RightStickAndAPlaceTheComputerAnswersAndXStartsANewRound()
        {
            TicTacToe objBoard = null;
            Func<char, int> objCount = c => objBoard.Data.Cast<int>().Count(n => n == c);
            string strNewRound = null;
            GameRun.Play(GameRun.Enter(3), "rdown", "rright", "a",
                (Action<Game1>)(g =>
                {
                    // The first round: the player is X and goes first, into the centre.
                    object objPlay3 = GameRun.Screen(g);
                    objBoard = GameRun.Get<TicTacToe>(objPlay3, "m_objTicTacToe");
                    Assert.Equal('X', objBoard.Data[1, 1]);
                    Assert.Equal(1, objCount('O'));
                    Assert.Equal("It is now your turn.", GameRun.Get<string>(objPlay3, "m_strInstruction2"));
                }),
                "x",
                (Action<Game1>)(g => strNewRound = GameRun.Get<string>(GameRun.Screen(g), "m_strInstruction2")));
            // A cleared board, holding only the computer's first piece when it goes first.
            Assert.StartsWith("You go", strNewRound);
            Assert.Equal(strNewRound.Contains("second") ? 1 : 0, objCount('X') + objCount('O'));
        }
    }
}
