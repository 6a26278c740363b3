using SylaVio;
using Xunit;

namespace Tests
{
    public class TicTacToeTests
    {
        private static TicTacToe Board(string strRows)
        {
            TicTacToe objBoard = new TicTacToe();
            for (int i = 0; i < 9; i++)
                objBoard.PlacePiece(i / 3, i % 3, strRows[i] == '.' ? objBoard.BLANK : strRows[i]);
            return objBoard;
        }

        [Theory]
        // Row, column and both diagonals: the computer (O) completes its own line.
        [InlineData("OO.XX....", 0, 2)]
        [InlineData("O..OX..X.", 2, 0)]
        [InlineData(".X.XO...O", 0, 0)]
        [InlineData("X.O.O..X.", 2, 0)]
        // A win beats a block: X threatens row 0, O can finish column 2.
        [InlineData("XX.X.O..O", 0, 2)]
        // No win of its own: block X's row, column and diagonal.
        [InlineData("XX..O....", 0, 2)]
        [InlineData("X.OXO....", 2, 0)]
        [InlineData("X...X..O.", 2, 2)]
        public void ComputerTakesAWinElseBlocks(string strRows, int nRow, int nCol)
        {
            TicTacToe objBoard = Board(strRows);
            int nGotRow = -1, nGotCol = -1;
            objBoard.GetMove(ref nGotRow, ref nGotCol, objBoard.Data, objBoard.OPIECE);
            Assert.Equal((nRow, nCol), (nGotRow, nGotCol));
        }

        [Fact]
        public void FullBoardWinIsAlsoACatsGame()
        {
            TicTacToe objBoard = Board("XOXOXOOXX");
            Assert.True(objBoard.DidASideWin(objBoard.XPIECE));
            Assert.False(objBoard.DidASideWin(objBoard.OPIECE));
            Assert.True(objBoard.IsACatsGame());
        }
    }
}
