/*
 * Holds a 3×3 tic-tac-toe board and a rule-based computer player. Cells store character codes:
 * space for empty, 'X' or 'O'. Callers place pieces, test for a win or a full board, and call
 * GetMove for a move. GetMove completes its own line first, then blocks the other side's, then
 * follows rules for the centre, corners and some three-piece layouts, and finally picks a random
 * empty cell. GetMove and its helpers read the board passed in as an argument, which shadows the
 * Data field.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SylaVio
{
    class TicTacToe
    {
        // These constants are change from C++ to C# because the Enums
        // from.Net don't have implicit character values.
        public int BLANK = (int)' ';
        public int XPIECE = (int)'X';
        public int OPIECE = (int)'O';
        public int YES = 1;
        public int NO = 0;
        public int HUMAN = 1;
        public int COMPUTER = 0;
        /// <summary>
        /// Indexed [row, column], each 0–2.
        /// </summary>
        public int[,] Data = new int[3, 3];
        //---------------------------------------------------------------------------
        public TicTacToe()
        {
            Initialize();
        }
        //---------------------------------------------------------------------------
        public void Reset()
        {
            Initialize();
        }
        //---------------------------------------------------------------------------
        private void Initialize()
        {
            int Row, Col;

            // Sets all nine cells to BLANK; used by both the constructor and Reset.
            for (Row = 0; Row <= 2; ++Row)
            {
                for (Col = 0; Col <= 2; ++Col)
                    Data[Row, Col] = BLANK;
            } // for (Row)
        } // Initialise
        //---------------------------------------------------------------------------
        public bool IsSquareOpen(int row, int col)
        {
            // No bounds check is done; indices outside 0–2 throw IndexOutOfRangeException.
            if (Data[row, col] == BLANK)
                return true;
            else
                return false;
        } // IsSquareOpen
        //---------------------------------------------------------------------------
        public int GetSquareContents(int row, int col)
        {
            return Data[row, col];
        } // GetSquareContents
        //---------------------------------------------------------------------------
        public void PlacePiece(int Row, int Col, int PieceType)
        {
            // Writes without checking, so an occupied cell is overwritten; IsSquareOpen tells
            // whether a cell is free.
            Data[Row, Col] = PieceType;
        } // PlacePiece
        //---------------------------------------------------------------------------
        public bool IsACatsGame()
        {
            int Row, Col;
            int n = 0;
            for (Row = 0; Row <= 2; ++Row)
            {
                for (Col = 0; Col <= 2; ++Col)
                {
                    if (Data[Row, Col] != BLANK)
                        ++n;
                } // for (Row)
            } // for (Col)

            // A full board returns true even when the last move also won, so check DidASideWin
            // first to tell the two apart.
            if (n == 9)
                return true;

            return false;
        } // bool IsACatsGame()
        //---------------------------------------------------------------------------
        public bool DidASideWin(int PieceType)
        {
            int Row, Col;
            for (Row = 0; Row <= 2; ++Row)
            {
                // Checks three rows, three columns and both diagonals, returning on the first full
                // line of PieceType.
                if (Data[Row, 0] == PieceType && Data[Row, 1] == PieceType && Data[Row, 2] == PieceType)
                    return true;
            } // for (Row)
            for (Col = 0; Col <= 2; ++Col)
            {
                if (Data[0, Col] == PieceType && Data[1, Col] == PieceType && Data[2, Col] == PieceType)
                    return true;
            } // for (Col)

            if (Data[0, 0] == PieceType)
            {
                if (Data[1, 1] == PieceType)
                {
                    if (Data[2, 2] == PieceType)
                        return true;
                }
            }
            // Anti-diagonal: (2,0), (1,1), (0,2).
            if (Data[2, 0] == PieceType)
            {
                if (Data[1, 1] == PieceType)
                {
                    if (Data[0, 2] == PieceType)
                        return true;
                } // if (Data[1][1] == PieceType)
            } // if (Data[2][0] == PieceType )

            return false;
        } // End of DidASideWin
        //---------------------------------------------------------------------------
        private int LookForRowWin(ref int Row, ref int Col, int[,] Data, int PieceType)
        {
            int i;
            for (i = 0; i < 3; ++i)
            {
                // Checks each row, from the top, for two PieceType cells and one blank. The first
                // match writes the blank's position and returns YES; on NO, Row and Col are left
                // untouched.
                if (Data[i, 0] == PieceType && Data[i, 1] == PieceType && Data[i, 2] == BLANK)
                {
                    Row = i;
                    Col = 2;
                    return YES;
                }
                if (Data[i, 0] == PieceType && Data[i, 1] == BLANK && Data[i, 2] == PieceType)
                {
                    Row = i;
                    Col = 1;
                    return YES;
                }
                if (Data[i, 0] == BLANK && Data[i, 1] == PieceType && Data[i, 2] == PieceType)
                {
                    Row = i;
                    Col = 0;
                    return YES;
                }
            } // for (i = 0; i < 3; ++i )
            return NO;
        } // LookForRowWin
        //---------------------------------------------------------------------------
        private int LookForColWin(ref int Row, ref int Col, int[,] Data, int PieceType)
        {
            int i;
            for (i = 0; i < 3; ++i)
            {
                // Same as the row search, but for columns from left to right.
                if (Data[0, i] == PieceType && Data[1, i] == PieceType && Data[2, i] == BLANK)
                {
                    Row = 2;
                    Col = i;
                    return YES;
                }
                if (Data[0, i] == PieceType && Data[1, i] == BLANK && Data[2, i] == PieceType)
                {
                    Row = 1;
                    Col = i;
                    return YES;
                }
                if (Data[0, i] == BLANK && Data[1, i] == PieceType && Data[2, i] == PieceType)
                {
                    Row = 0;
                    Col = i;
                    return YES;
                }
            } // for (i = 0; i < 3; ++i )
            return NO;
        } // LookForColWin
        //---------------------------------------------------------------------------
        private int LookForDiagWin(ref int Row, ref int Col, int[,] Data, int PieceType)
        {
            // The main diagonal's three gap positions are checked before the anti-diagonal's. Both
            // end with the centre at (1,1) when it is the gap.
            if (Data[0, 0] == BLANK && Data[1, 1] == PieceType && Data[2, 2] == PieceType)
            {
                Row = 0;
                Col = 0;
                return YES;
            }
            if (Data[0, 0] == PieceType && Data[1, 1] == BLANK && Data[2, 2] == PieceType)
            {
                Row = 1;
                Col = 1;
                return YES;
            }
            if (Data[0, 0] == PieceType && Data[1, 1] == PieceType && Data[2, 2] == BLANK)
            {
                Row = 2;
                Col = 2;
                return YES;
            }
            if (Data[0, 2] == BLANK && Data[1, 1] == PieceType && Data[2, 0] == PieceType)
            {
                Row = 0;
                Col = 2;
                return YES;
            }
            if (Data[0, 2] == PieceType && Data[1, 1] == BLANK && Data[2, 0] == PieceType)
            {
                Row = 1;
                Col = 1;
                return YES;
            }
            if (Data[0, 2] == PieceType && Data[1, 1] == PieceType && Data[2, 0] == BLANK)
            {
                Row = 2;
                Col = 0;
                return YES;
            }
            return NO;
        } // LookForDiagWin
        //---------------------------------------------------------------------------
        public void GetMove(ref int Row, ref int Col, int[,] Data, int PieceType)
        {
            int TheirType;

            // Priority one: complete a line of our own, checking rows, then columns, then
            // diagonals.
            if (LookForRowWin(ref Row, ref Col, Data, PieceType) == YES)
                return;
            if (LookForColWin(ref Row, ref Col, Data, PieceType) == YES)
                return;
            if (LookForDiagWin(ref Row, ref Col, Data, PieceType) == YES)
                return;
            // check for saving

            if (PieceType == XPIECE)
                TheirType = OPIECE;
            else
                TheirType = XPIECE;
            // Priority two: block the opponent's two-in-a-line with the same searches.
            if (LookForRowWin(ref Row, ref Col, Data, TheirType) == YES)
                return;
            if (LookForColWin(ref Row, ref Col, Data, TheirType) == YES)
                return;
            if (LookForDiagWin(ref Row, ref Col, Data, TheirType) == YES)
                return;

            // Check for middle if avail
            // check for corners
            int NumPlaced = 0;
            int x, y;
            // The count of occupied cells selects among the opening rules below.
            for (x = 0; x < 3; ++x)
            {
                for (y = 0; y < 3; ++y)
                {
                    if (Data[x, y] != BLANK)
                        ++NumPlaced;
                }
            }
            Random objRandom = new Random();
            // Take the centre whenever it is free.
            if (Data[1, 1] == BLANK)
            {
                Row = Col = 1;
                return;
            }
            if (NumPlaced == 1)
            {
                // Reached with one piece only when it holds the centre. & 0x02 gives 0 or 2 per
                // coordinate, so a random corner is chosen. Example: Next() values 5 and 6 give
                // row 0, column 2.
                Row = objRandom.Next() & 0x02;
                Col = objRandom.Next() & 0x02;
                return;
            }
            // With the centre ours and the opponent on an edge, all corners are empty, so a random
            // corner is taken.
            if (Data[1, 1] == PieceType && NumPlaced == 2)
            {
                if (Data[1, 0] == TheirType || Data[0, 1] == TheirType ||
                    Data[1, 2] == TheirType || Data[2, 1] == TheirType)
                {
                    Row = objRandom.Next() & 0x02;
                    Col = objRandom.Next() & 0x02;
                    return;
                }
            } // if (NumPlaced == 2)
            // With the centre ours and the opponent on a corner, the opposite corner is taken.
            // Example: opponent at (0,2) gives (2,0).
            if (Data[1, 1] == PieceType && NumPlaced == 2)
            {
                if (Data[0, 0] == TheirType || Data[0, 2] == TheirType ||
                    Data[2, 0] == TheirType || Data[2, 2] == TheirType)
                {
                    if (Data[0, 0] == TheirType)
                    {
                        Row = Col = 2;
                        return;
                    }
                    else if (Data[0, 2] == TheirType)
                    {
                        Row = 2; Col = 0;
                        return;
                    }
                    else if (Data[2, 0] == TheirType)
                    {
                        Row = 0; Col = 2;
                        return;
                    }
                    else if (Data[2, 2] == TheirType)
                    {
                        Row = 0; Col = 0;
                        return;
                    }
                }
            }
            // We hold the centre and the opponent holds two cells. When those are a corner and an
            // edge, the reply corner is fixed per case. Example: opponent at (0,0) and (2,1) gives
            // (2,0).
            if (NumPlaced == 3 && Data[1, 1] == PieceType)
            {
                if (Data[0, 0] == TheirType)
                {
                    if (Data[2, 1] == TheirType)
                    {
                        Row = 2; Col = 0;
                        return;
                    }
                    if (Data[1, 2] == TheirType)
                    {
                        Row = 0; Col = 2;
                        return;
                    }
                }
                else if (Data[2, 2] == TheirType)
                {
                    if (Data[0, 1] == TheirType)
                    {
                        Row = 0; Col = 2;
                        return;
                    }
                    if (Data[1, 0] == TheirType)
                    {
                        Row = 2; Col = 0;
                        return;
                    }
                }
                else if (Data[2, 0] == TheirType)
                {
                    if (Data[0, 1] == TheirType)
                    {
                        Row = 0; Col = 0;
                        return;
                    }
                    if (Data[1, 2] == TheirType)
                    {
                        Row = 2; Col = 2;
                        return;
                    }
                }
                else if (Data[0, 2] == TheirType)
                {
                    if (Data[1, 0] == TheirType)
                    {
                        Row = 0; Col = 0;
                        return;
                    }
                    if (Data[2, 1] == TheirType)
                    {
                        Row = 2; Col = 2;
                        return;
                    }
                }
            }
            // The opponent holds the centre plus one cell. The scan records the position of our
            // piece, keeping the last one found.
            if (NumPlaced == 3 && Data[1, 1] == TheirType)
            {
                int our_row = 0, our_col = 0;
                int i, j;
                for (i = 0; i < 3; ++i)
                {
                    for (j = 0; j < 3; ++j)
                    {
                        if (Data[i, j] == PieceType)
                        {
                            our_row = i;
                            our_col = j;
                        }
                    }
                }
                if (our_row == 0 && our_col == 0)
                {
                    if (Data[2, 2] == TheirType)
                    {
                        // Ours at (0,0) and theirs at (2,2), so take one of the other corners: Row
                        // is 0 or 2, and XOR with 2 gives Col 2 or 0.
                        Row = objRandom.Next() & 0x02;
                        Col = Row ^ 0x02;
                        return;
                    }
                }
                else if (our_row == 0 && our_col == 2)
                {
                    if (Data[2, 0] == TheirType)
                    {
                        // Ours at (0,2) and theirs at (2,0), so Col = Row gives (0,0) or (2,2).
                        Row = objRandom.Next() & 0x02;
                        Col = Row;
                        return;
                    }
                }
                else if (our_row == 2 && our_col == 0)
                {
                    if (Data[0, 2] == TheirType)
                    {
                        Row = objRandom.Next() & 0x02;
                        Col = Row;
                        return;
                    }
                }
                else if (our_row == 2 && our_col == 2)
                {
                    if (Data[0, 0] == TheirType)
                    {
                        Row = objRandom.Next() & 0x02;
                        Col = Row ^ 0x02;
                        return;
                    }
                }
            }
            // Fallback: pick a random empty cell. Masking with 3 gives 0–3, and 3 is rejected for
            // both row and column. This loops until it finds a blank, so the board must have an
            // empty cell.
            while (true)
            {
                Row = objRandom.Next() & 0x03;
                if (Row <= 2)
                {
                    do
                    {
                        Col = objRandom.Next() & 0x03;
                    } while (Col > 2);
                    if (Data[Row, Col] == BLANK)
                        break;
                }
            } // while

        } // End of GetMove
    } // End of TicTacToe
} // End of namespace SylaVio
