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
    }
}
