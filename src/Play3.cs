/*
 * Runs a tic-tac-toe screen in which the gamepad player faces the computer on a TicTacToe board.
 * Load has to run before Update or Draw, and Draw has to run before TouchIsInRegion gives
 * meaningful answers, because Draw records the button rectangles it paints. Update is called each
 * frame: while ConfirmQuit is showing it hands over all input, and otherwise it acts on A, X and B
 * when they are released and moves the square selector with the right stick. A release of A goes
 * through MakeHumanMove, which places the human piece, asks TicTacToe for the computer's reply and
 * updates the message line that Draw shows.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace SylaVio
{
    class Play3
    {
        #region "Data"
        /// <summary>
        /// Piece codes written to and read from the board. The human holds one and the computer the
        /// other, chosen by the ?: expressions below.
        /// </summary>
        const int X_PIECE = 88;
        const int O_PIECE = 79;

        Texture2D m_objBlackboard;
        Texture2D m_objPlasterWall;
        Texture2D m_objSelector;
        Texture2D[] m_objButtons = new Texture2D[2];
        SpriteFont myFont;

        /// <summary>
        /// The button rectangles that Draw stores for TouchIsInRegion.
        /// </summary>
        int[] m_nButtonX = new int[3];
        int[] m_nButtonY = new int[3];
        int[] m_nButtonW = new int[3];
        int[] m_nButtonH = new int[3];

        Texture2D[] m_objPieces = new Texture2D[2];
        int m_nHumanPieceType = X_PIECE;
        /// <summary>
        /// The first line is fixed; ResetMe and MakeHumanMove rewrite the second to report the turn
        /// and the result.
        /// </summary>
        string m_strInstruction = "Use right thumb to move square selector.";
        string m_strInstruction2 = "You go first, and your piece is 'X'.";



        TicTacToe m_objTicTacToe = new TicTacToe();

        bool m_bGameOver = false;

        /// <summary>
        /// Index 0 to 8 in row-major order: row is n / 3 and column is n % 3, so 5 is row 1, column
        /// 2.
        /// </summary>
        int m_nSelectedSquare = 0;
        /// <summary>
        /// Each flag remembers that its button or stick direction was held on the previous frame,
        /// so an action fires once per press rather than on every frame it is held.
        /// </summary>
        bool m_bPressedA = false;
        bool m_bPressedB = false;
        bool m_bPressedY = false;
        bool m_bPressedX = false;
        bool m_bPressedLeft = false;
        bool m_bPressedRight = false;
        bool m_bPressedUp = false;
        bool m_bPressedDown = false;
        int m_nWhoseTurn = 0;
        #endregion

        /// <summary>
        /// Puts the selector back on the top-left square.
        /// </summary>
        void Init()
        {
            m_nSelectedSquare = 0;
        }

        public void Load(ContentManager objContentManager)
        {
            m_objSelector = objContentManager.Load<Texture2D>("TicTacToe\\TicTacToeSelector");
            m_objBlackboard = objContentManager.Load<Texture2D>("TicTacToe\\TicTacToeBlackboard");
            m_objPlasterWall = objContentManager.Load<Texture2D>("TicTacToe\\PlasterWall");
            myFont = objContentManager.Load<SpriteFont>("SpriteFont2");

            m_objButtons = new Texture2D[3];
            m_objButtons[0] = objContentManager.Load<Texture2D>("TicTacToe\\TicButtonA");
            m_objButtons[1] = objContentManager.Load<Texture2D>("TicTacToe\\TicButtonB");
            m_objButtons[2] = objContentManager.Load<Texture2D>("TicTacToe\\TicButtonX");

            m_objPieces[0] = objContentManager.Load<Texture2D>("TicTacToe\\XPiece");
            m_objPieces[1] = objContentManager.Load<Texture2D>("TicTacToe\\OPiece");
        }

        

        /// <summary>
        /// Tests the touch against each stored rectangle in order, edges inclusive, and returns the
        /// index of the first match plus one. Before Draw has filled them, every rectangle is
        /// zero-sized at the origin.
        /// </summary>
        public int TouchIsInRegion(TouchLocation touch)
        {
            // returns 0 for no region
            // 1 for button a
            // 2 for button b

            for (int n = 0; n < m_nButtonX.Length; n++)
            {
                if (touch.Position.X >= m_nButtonX[n] && touch.Position.Y >= m_nButtonY[n] &&
                    touch.Position.X <= m_nButtonX[n] + m_nButtonW[n] && touch.Position.Y <= m_nButtonY[n] + m_nButtonH[n])
                    return n + 1;
            }

            return 0;
        }

        /// <summary>
        /// Clears the board and picks sides with two independent coin flips from one Random: the
        /// low bit of the first draw chooses the human's piece, and the low bit of the second
        /// chooses who moves first.
        /// </summary>
        private void ResetMe()
        {
            SoundEffects.PlayBallStart();

            m_objTicTacToe.Reset();

            m_nWhoseTurn = 0;
            m_bGameOver = false;

            // Decide which player plays first.

            string strPiece = "X";
            Random r = new Random();

            if ((r.Next() & 1) == 0)
                m_nHumanPieceType = X_PIECE;
            else
            {
                strPiece = "O";
                m_nHumanPieceType = O_PIECE;
            }

            // If the computer opens, it moves right here, so the board is already waiting for the
            // human when Update next runs.
            if ((r.Next() & 1) == 0)
            {
                m_strInstruction2 = string.Format("You go first, your piece is {0}.", strPiece);
            }
            else
            {
                m_strInstruction2 = string.Format("You go second, your piece is {0}.", strPiece);

                // The Computer goes first.
                int row = 0;
                int col = 0;
                m_objTicTacToe.GetMove(ref row, ref col, m_objTicTacToe.Data, m_nHumanPieceType == X_PIECE ? O_PIECE : X_PIECE);
                m_objTicTacToe.PlacePiece(row, col, m_nHumanPieceType == X_PIECE ? O_PIECE : X_PIECE);
            }
        }

        /// <summary>
        /// Mirrors the cell layout Draw uses: cells start 35 pixels inside the centered board, and
        /// each is 120 wide and 76 tall. For n = 5 (row 1, column 2) the cell spans 275 to 395 to
        /// the right of the board's corner and 111 to 187 below it. Returns n + 1 for an open cell
        /// under the touch, or 0 when none matches or the cell is taken. Because edges are
        /// inclusive, a point on a shared border goes to the lower index.
        /// </summary>
        public int TouchIsOnPuzzleSquare(TouchLocation touch)
        {
            const int MAX_PUZZLES = 9;

            int nW = m_objBlackboard.Width;
            int nH = m_objBlackboard.Height;

            for (int n = 0; n < MAX_PUZZLES; n++)
            {
                int nWhichRow = n / 3;
                int nWhichColumn = n % 3;

                int nX = (Globals.ScreenWidth - nW)/2;
                nX += 35;
                nX += nWhichColumn * 120;

                int nY = (Globals.ScreenHeight - nH)/2;
                nY += 35;
                nY += nWhichRow * 76;

                int nOffsetX = 120;
                int nOffsetY = 76;

                if (touch.Position.X >= nX && touch.Position.Y >= nY &&
                    touch.Position.X <= nX + nOffsetX && touch.Position.Y <= nY + nOffsetY &&
                    m_objTicTacToe.IsSquareOpen(nWhichRow, nWhichColumn))
                    return n + 1;
            }

            return 0;
        }

        /// <summary>
        /// Ignores the move when the board is already a cats game or either side has three in a
        /// row, so input after a finish, including a computer win, changes nothing. A move onto an
        /// occupied square is also ignored, and no sound plays.
        /// </summary>
        private void MakeHumanMove(int row, int col)
        {
            // Is Game over?

            if (m_objTicTacToe.IsACatsGame())
                return;

            if (m_objTicTacToe.DidASideWin(m_nHumanPieceType))
                return;

            if (m_objTicTacToe.DidASideWin(m_nHumanPieceType == X_PIECE ? O_PIECE : X_PIECE))
            {
                return;
            }

            if (m_objTicTacToe.IsSquareOpen(row, col))
            {
                SoundEffects.PlayClickSound();
                m_objTicTacToe.PlacePiece(row, col, m_nHumanPieceType);

                // A move that both fills the board and wins reports the win, not a cats game.
                if (m_objTicTacToe.IsACatsGame() && !m_objTicTacToe.DidASideWin(m_nHumanPieceType))
                {
                    m_bGameOver = true;
                    m_strInstruction2 = "That was a cats game.";
                }
                else if (m_objTicTacToe.DidASideWin(m_nHumanPieceType))
                {
                    m_bGameOver = true;
                    m_strInstruction2 = "You won.";
                    SoundEffects.PlayApplause();
                }

                // The computer replies only when the human move did not end the game, and its
                // result is reported through the message line alone.
                if (!m_bGameOver)
                {

                    // row and col are reused as GetMove's ref slots and are zeroed first.
                    row = col = 0;

                    // Make computers move.
                    m_objTicTacToe.GetMove(ref row, ref col, m_objTicTacToe.Data, m_nHumanPieceType == X_PIECE ? O_PIECE : X_PIECE);
                    m_objTicTacToe.PlacePiece(row, col, m_nHumanPieceType == X_PIECE ? O_PIECE : X_PIECE);

                    if (m_objTicTacToe.IsACatsGame() && !m_objTicTacToe.DidASideWin(m_nHumanPieceType == X_PIECE ? O_PIECE : X_PIECE))
                    {
                        m_strInstruction2 = "That was a cats game.";
                    }
                    else if (m_objTicTacToe.DidASideWin(m_nHumanPieceType == X_PIECE ? O_PIECE : X_PIECE))
                    {
                        m_strInstruction2 = "Your opponent won.";
                        SoundEffects.PlayUuhSound();
                    }
                    else
                        m_strInstruction2 = "It is now your turn.";
                }
            }
        }

        /// <summary>
        /// Returns 1 only when the quit dialog confirms, which the caller takes as leaving this
        /// screen; every other path returns 0.
        /// </summary>
        public int Update(GameTime objGameTime)
        {
            // While the dialog is up, the board ignores all input.
            if (ConfirmQuit.Show)
            {
                int nRet = ConfirmQuit.Update(objGameTime);

                if (nRet == 1)
                    return 1;

                return 0;
            }


            GamePadState objGamePadState = GamePad.GetState(Globals.PlayerInd);

            // A counts on release: holding it sets the flag, and the frame it goes up places a
            // piece on the selected square.
            if (objGamePadState.Buttons.A == ButtonState.Pressed)
                m_bPressedA = true;
            else if (m_bPressedA)
            {
                int nRow = m_nSelectedSquare / 3;
                int nCol = m_nSelectedSquare % 3;

                MakeHumanMove(nRow, nCol);

                m_bPressedA = false;
            }

            // X on release starts a new game through ResetMe; B on release opens the quit dialog.
            if (objGamePadState.Buttons.X == ButtonState.Pressed)
                m_bPressedX = true;
            else
            {
                if (m_bPressedX)
                {
                    ResetMe();
                }

                m_bPressedX = false;
            }

            if (objGamePadState.Buttons.B == ButtonState.Pressed )
                m_bPressedB = true;
            else
            {
                if (m_bPressedB)
                    ConfirmQuit.Show = true;
                m_bPressedB = false;
            }

            // See if there is any movement of the right thumbstick.

            {
                // Row and column come from the selection at the start of the frame. Each direction
                // moves one square per push, and only when the selector is not already at that
                // edge. Moves add up within one frame, so a down-right push from 0 lands on 4,
                // while right from 2 is ignored and down from 2 gives 5.
                int nTempSelected = m_nSelectedSquare;

                int nRow = nTempSelected / 3;
                int nCol = nTempSelected % 3;

                if (GamePadUpAndDown.IsItDown2())
                {  
                    if (!m_bPressedDown && nRow < 2)
                    {
                        nTempSelected += 3;
                    }
                
                    m_bPressedDown = true;
                }
                else
                {
                    m_bPressedDown = false;
                }

                if (GamePadUpAndDown.IsItUp2())
                {
                    if (!m_bPressedUp && nRow > 0)
                    {
                        nTempSelected -= 3;
                    }
                    m_bPressedUp = true;
                }
                else
                {
                    m_bPressedUp = false;
                }

                if (GamePadUpAndDown.IsItLeft2())
                {
                    if (!m_bPressedLeft && nCol > 0)
                    {
                        nTempSelected -= 1;
                    }

                    m_bPressedLeft = true;
                }
                else
                {
                    m_bPressedLeft = false;
                }

                if (GamePadUpAndDown.IsItRight2())
                {
                    if (!m_bPressedRight && nCol < 2)
                    {
                        nTempSelected += 1;
                    }

                    m_bPressedRight = true;
                }
                else
                {
                    m_bPressedRight = false;
                }

                m_nSelectedSquare = nTempSelected;
            }

            return 0;
        }

        /// <summary>
        /// Paints back to front: wall, board, pieces, selector, buttons, text, and then the quit
        /// dialog on top.
        /// </summary>
        public void Draw(SpriteBatch objSpriteBatch)
        {
            // Draw backdrop to our virtual screen.

            objSpriteBatch.Draw(m_objPlasterWall,
                            new Rectangle(0, 0, Globals.ScreenWidth, Globals.ScreenHeight),
                            Color.White);


            int w = m_objBlackboard.Width;
            int h = m_objBlackboard.Height;
            int x = (Globals.ScreenWidth - w) / 2;
            int y = (Globals.ScreenHeight - h)/2;

            objSpriteBatch.Draw(m_objBlackboard, new Rectangle(x, y, w, h), Color.White);

            // Both pieces are drawn at the X texture's size.
            int nSquareW = m_objPieces[0].Width;
            int nSquareH = m_objPieces[0].Height;


            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    int nSquareContents = m_objTicTacToe.GetSquareContents(row, col);
                    if (nSquareContents != m_objTicTacToe.BLANK)
                    {
                        int selectorw = m_objSelector.Width;
                        int selectorh = m_objSelector.Height;
                        // Each piece is centered on the cell the selector would occupy, using the
                        // same 35-pixel inset and 120 by 76 step as TouchIsOnPuzzleSquare.
                        int selectorx = x + 35 + (col * 120);
                        int selectory = y + 35 + (row * 76);

                        int cX = selectorx + (selectorw / 2);
                        int cY = selectory + (selectorh / 2);

                        int nX = cX - (nSquareW / 2);
                        int nY = cY - (nSquareH / 2);

                        
                        // Any square content other than X is drawn with the O texture.
                        objSpriteBatch.Draw(m_objPieces[nSquareContents == X_PIECE ? 0 : 1], new Rectangle(nX, nY, nSquareW, nSquareH), Color.White);
                    }
                }
            }

            int nRow = m_nSelectedSquare / 3;
            int nCol = m_nSelectedSquare % 3;

            int selectorw1 = m_objSelector.Width;
            int selectorh1 = m_objSelector.Height;
            int selectorx1 = x + 35 + (nCol * 120);
            int selectory1 = y + 35 + (nRow * 76);

            // The selector is drawn after the pieces, so it frames whichever piece sits in the
            // chosen square.
            objSpriteBatch.Draw(m_objSelector, new Rectangle(selectorx1, selectory1, selectorw1, selectorh1), Color.White);

            // Draw Buttons to our virtual screen.

            int nTotalWidthOfButtons = 0;
            int nB1;
            nTotalWidthOfButtons = 0;
            for (nB1 = 0; nB1 < m_objButtons.Length; nB1++)
            {
                nTotalWidthOfButtons += m_objButtons[nB1].Width;
            }
            // The row of buttons is centered with 20-pixel gaps: three 100-wide buttons give 340
            // in all, starting 170 left of the middle. Their bottoms sit 20 pixels above y = 648.
            nTotalWidthOfButtons += (m_objButtons.Length - 1) * 20;
            int nMiddle = Globals.ScreenWidth / 2;

            x = nMiddle - (nTotalWidthOfButtons / 2);

            for (nB1 = 0; nB1 < m_objButtons.Length; nB1++)
            {
                objSpriteBatch.Draw(m_objButtons[nB1],
                                new Rectangle(x, 648 - m_objButtons[nB1].Height - 20,
                                m_objButtons[nB1].Width, m_objButtons[nB1].Height),
                                Color.White);
                // TouchIsInRegion tests the rectangles drawn here.
                m_nButtonX[nB1] = x;
                m_nButtonY[nB1] = 648 - m_objButtons[nB1].Height - 20;
                m_nButtonW[nB1] = m_objButtons[nB1].Width;
                m_nButtonH[nB1] = m_objButtons[nB1].Height;

                x += m_objButtons[nB1].Width + 20;
            }

            // Draw Text to our virtual screen.

            int nInstructionY = 70;
            Vector2 objVectorSize;

            objVectorSize = myFont.MeasureString(m_strInstruction);
            objSpriteBatch.DrawString(myFont, m_strInstruction,
                            new Vector2((Globals.ScreenWidth - (int)objVectorSize.X) / 2, nInstructionY),
                            Color.Black);

            // The second line starts right below the first, offset by the first line's measured
            // height; both lines are centered horizontally.
            nInstructionY += (int)objVectorSize.Y;
            objVectorSize = myFont.MeasureString(m_strInstruction2);
            objSpriteBatch.DrawString(myFont, m_strInstruction2,
                            new Vector2((Globals.ScreenWidth - (int)objVectorSize.X) / 2, nInstructionY),
                            Color.Black);

            ConfirmQuit.Draw(objSpriteBatch);
        }
    }
}
