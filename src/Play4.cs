/*
 * Runs a card-matching memory game on a three-by-six grid of face-down cards, driven by the
 * gamepad. Init deals nine distinct cards twice each into random slots. The player moves a
 * selector and flips cards with an animation; once two cards are face up and a three-second wait
 * has passed, Update calls CheckForMatch, which removes a matching pair or turns both cards back
 * down. Draw recomputes the layout every frame and stores the card and button rectangles that the
 * touch hit tests read. Load must run first, because Init and Draw read the loaded textures.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using ProjectMercury;
using ProjectMercury.Renderers;
using Microsoft.Xna.Framework.Input.Touch;
using FarseerPhysics;
#endregion

namespace SylaVio
{
    class Play4
    {
        /// <summary>
        /// The first index is the grid row (0..2) and the second is the column (0..5); the selector
        /// numbers squares as row*6+col.
        /// </summary>
        bool[,] m_bRolled = new bool[3, 6];
        /// <summary>
        /// Set while a card is in its flip animation; only one flip is tracked at a time, through
        /// the shared m_nAnimation fields.
        /// </summary>
        bool[,] m_bAnimating = new bool[3, 6];
        /// <summary>
        /// Holds the card number plus one, so 0 marks an empty slot or a removed pair. After Init,
        /// each dealt value appears in exactly two slots.
        /// </summary>
        int[,] m_nGrid = new int[3, 6];

        /// <summary>
        /// Scans all 18 slots for a flip in progress; Update uses it to hold the match check until
        /// both flips have finished.
        /// </summary>
        private bool IsAnyoneAnimated()
        {
            for (int c = 0; c < 3; c++)
            {
                for (int r = 0; r < 6; r++)
                {
                    if (m_bAnimating[c, r] == true)
                        return true;
                }
            }
            return false;
        }
        Texture2D m_objSlateTop;

        Texture2D[] m_objButtons = new Texture2D[2];

        int[] m_nButtonX = new int[3];
        int[] m_nButtonY = new int[3];
        int[] m_nButtonW = new int[3];
        int[] m_nButtonH = new int[3];

        int[,] m_nCardX = new int[3, 6];
        int[,] m_nCardY = new int[3, 6];
        int[,] m_nCardW = new int[3, 6];
        int[,] m_nCardH = new int[3, 6];

        Texture2D[] m_objCards = new Texture2D[52];
        Texture2D[] m_objBacks = new Texture2D[8];

        int m_nSelectedBack;

        string m_strInstruction = "Use thumbs to move square selector.";
        string m_strInstruction2 = "Press the A button to select a card.";

        Texture2D m_objSelector;

        SpriteFont myFont;

        /// <summary>
        /// Shared flip state: the width steps by m_nAnimationDir, which is negative while
        /// shrinking, positive while growing and 0 when idle. The row and column name the card that
        /// is flipping.
        /// </summary>
        int m_nAnimationTime;
        int m_nAnimationDir;
        int m_nAnimationWidth;
        int m_nAnimationRow;
        int m_nAnimationCol;

        /// <summary>
        /// Counts flips since the last match check; at 2, Rollit refuses further flips until Update
        /// resets the count.
        /// </summary>
        int m_nCardsRolled;
        int m_nScore;

        /// <summary>
        /// Milliseconds left before a face-up pair is checked. It is set to 3000 when the second
        /// card flips and counted down on every Update, so it can go negative while idle.
        /// </summary>
        int m_nWaitForCardCheck;

        /// <summary>
        /// Init uses this to stop dealing once no slot holds 0.
        /// </summary>
        private bool GridIsFull()
        {
            for (int c = 0; c < 3; c++)
            {
                for (int r = 0; r < 6; r++)
                {
                    if (m_nGrid[c, r] == 0)
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Resets the score, flags and selector and deals a fresh grid. It reads
        /// m_objBacks[0].Width, so the card backs must already be loaded.
        /// </summary>
        private void Init()
        {
            m_nWaitForCardCheck = 0;
            m_nScore = 0;
            m_nSelectedSquare = 0;
            m_nAnimationWidth = m_objBacks[0].Width;
            m_nAnimationDir = 0;
            m_nAnimationTime = 0;
            m_nCardsRolled = 0;
            for (int c = 0; c < 3; c++)
            {
                for (int r = 0; r < 6; r++)
                {
                    m_nGrid[c, r] = 0;
                    m_bRolled[c, r] = m_bAnimating[c, r] = false;
                }
            }
            bool[] bCards = new bool[52];

            Random rand = new Random();
            // Masking with 7 gives 0..7, an index to one of the eight card backs.
            m_nSelectedBack = rand.Next() & 7;

            while (true)
            {
                // The upper bound is exclusive, so 52 lets values run 0..51 and every card image
                // can be dealt.
                int nNumber = rand.Next(0, 52);
                // Each card number is dealt at most once, into two empty slots, so a full grid
                // holds nine pairs.
                if (bCards[nNumber] == false)
                {
                    int nRow, nCol;
                    bCards[nNumber] = true;
                    while (true)
                    {
                        // Masking with 3 gives 0..3, and 3 is rejected; masking with 7 gives 0..7,
                        // and 6 and 7 are rejected. Each draw is therefore uniform over the 18
                        // slots and is retried until an empty slot comes up.
                        nRow = rand.Next() & 3;
                        if (nRow <= 2)
                        {
                            do
                            {
                                nCol = rand.Next() & 7;
                            } while (nCol > 5);
                            if (m_nGrid[nRow, nCol] == 0)
                                break;
                        }
                    }
                    m_nGrid[nRow, nCol] = nNumber + 1;
                    while (true)
                    {
                        nRow = rand.Next() & 3;
                        if (nRow <= 2)
                        {
                            do
                            {
                                nCol = rand.Next() & 7;
                            } while (nCol > 5);
                            if (m_nGrid[nRow, nCol] == 0)
                                break;
                        }
                    }
                    m_nGrid[nRow, nCol] = nNumber + 1;
                    // The grid is checked only after both copies are placed; with 18 slots the
                    // loop ends after nine cards.
                    if (GridIsFull())
                        break;

                }
            }
        }

        public void Load(ContentManager objContentManager)
        {
            m_objSlateTop = objContentManager.Load<Texture2D>("Concentration\\SlateTop");
            myFont = objContentManager.Load<SpriteFont>("SpriteFont3");
            // Replaces the two-slot array with three buttons, matching the three rectangle slots
            // that Draw fills.
            m_objButtons = new Texture2D[3];
            m_objButtons[0] = objContentManager.Load<Texture2D>("Concentration\\SelectButton");
            m_objButtons[1] = objContentManager.Load<Texture2D>("TicTacToe\\TicButtonB");
            m_objButtons[2] = objContentManager.Load<Texture2D>("TicTacToe\\TicButtonX");

            for (int c = 0; c <= 51; c++)
            {
                m_objCards[c] = objContentManager.Load<Texture2D>(string.Format("Cards\\Standard{0}", c));
            }
            m_objBacks[0] = objContentManager.Load<Texture2D>("Cards\\Aqua");
            m_objBacks[1] = objContentManager.Load<Texture2D>("Cards\\Blanket");
            m_objBacks[2] = objContentManager.Load<Texture2D>("Cards\\Celtic");
            m_objBacks[3] = objContentManager.Load<Texture2D>("Cards\\Default");
            m_objBacks[4] = objContentManager.Load<Texture2D>("Cards\\Green");
            m_objBacks[5] = objContentManager.Load<Texture2D>("Cards\\Interlocking");
            m_objBacks[6] = objContentManager.Load<Texture2D>("Cards\\Maroon");
            m_objBacks[7] = objContentManager.Load<Texture2D>("Cards\\Plaid");
            m_objSelector = objContentManager.Load<Texture2D>("Cards\\CardSelector");
            // Init runs last because it reads a card-back width.
            Init();


        }
        /// <summary>
        /// Returns the button number starting at 1, or 0 for a miss. It tests the button rectangles
        /// that Draw stored.
        /// </summary>
        public int TouchIsInRegion(TouchLocation touch)
        {
            for (int c = 0; c < m_nButtonX.Length; c++)
            {
                if (touch.Position.X >= m_nButtonX[c] && touch.Position.Y >= m_nButtonY[c] && touch.Position.X <= m_nButtonX[c] + m_nButtonW[c] && touch.Position.Y <= m_nButtonY[c] + m_nButtonH[c])
                {
                    return c + 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns row*6+col+1 for the first card rectangle that contains the touch, or 0 for a
        /// miss; a touch on row 1, column 2 returns 9. The right and bottom edges count as inside.
        /// </summary>
        public int TouchIsOnPuzzleSquare(TouchLocation touch)
        {
            for (int c = 0; c < 3; c++)
            {
                for (int r = 0; r < 6; r++)
                {
                    if (touch.Position.X >= m_nCardX[c, r] && touch.Position.Y >= m_nCardY[c, r] && touch.Position.X <= m_nCardX[c, r] + m_nCardW[c, r] && touch.Position.Y <= m_nCardY[c, r] + m_nCardH[c, r])
                    {
                        return c * 6 + r + 1;
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Starts flipping one face-down card. It refuses with a message when two cards are already
        /// up or the slot is empty, and does nothing when the card is already up or flipping.
        /// </summary>
        private void Rollit(int row, int col)
        {
            if (m_nCardsRolled >= 2)
            {
                m_strInstruction2 = "There are already two cards facing up.";
                return;
            }
            if (m_nGrid[row, col] == 0)
            {
                m_strInstruction2 = "That position is empty.";
                return;
            }
            if (m_bRolled[row, col])
                return;
            if (m_bAnimating[row, col])
                return;
            // Only one flip can be animated, so any card still flipping is snapped face up before
            // the new flip takes over the shared animation fields.
            if (IsAnyoneAnimated())
            {
                for (int c = 0; c < 3; c++)
                {
                    for (int r = 0; r < 6; r++)
                    {

                        if (m_bAnimating[c, r])
                        {
                            m_bAnimating[c, r] = false;
                            m_bRolled[c, r] = true;
                        }
                    }
                }
            }
            m_nAnimationTime = 0;
            // The width starts at 132% of the back width, the size the card is drawn at, and
            // shrinks by 8 pixels per step.
            m_nAnimationDir = -8;
            m_nAnimationWidth = m_objBacks[0].Width;
            m_nAnimationWidth = (m_nAnimationWidth * 132) / 100;
            m_nAnimationRow = row;
            m_nAnimationCol = col;
            m_nCardsRolled++;
            // The second flip starts a three-second pause that lets the player see both cards
            // before Update checks them.
            if (m_nCardsRolled >= 2)
                m_nWaitForCardCheck = 3000;
            m_bAnimating[row, col] = true;
            m_strInstruction2 = string.Empty;
        }

        private bool IsAnyoneAnimating()
        {
            for (int c = 0; c < 3; c++)
            {
                for (int r = 0; r < 3; r++)
                {
                    if (m_bAnimating[c, r])
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Compares the first face-up card found in row-major order with the next face-up card.
        /// Equal values clear both slots and add a point; otherwise both cards are turned back
        /// down. Setting c and r to 10000 ends both nested loops at once.
        /// </summary>
        private void CheckForMatch()
        {
            int nRow = 0;
            int nCol = 0;
            int nValue = 0;
            for (int c = 0; c < 3; c++)
            {
                for (int r = 0; r < 6; r++)
                {
                    if (m_nGrid[c, r] != 0 && m_bRolled[c, r])
                    {
                        nRow = c;
                        nCol = r;
                        nValue = m_nGrid[c, r];
                        c = r = 10000;
                    }
                }
            }
            for (int c = 0; c < 3; c++)
            {
                for (int r = 0; r < 6; r++)
                {
                    if (m_nGrid[c, r] != 0 && m_bRolled[c, r])
                    {
                        // Skips the card the first scan found; the next face-up card is its
                        // partner.
                        if (nRow == c && nCol == r)
                            continue;
                        if (m_nGrid[c, r] == nValue)
                        {
                            m_nGrid[c, r] = 0;
                            m_nGrid[nRow, nCol] = 0;
                            m_nScore++;
                            m_strInstruction2 = "Nice match";
                            // After a removal, the win message replaces the match message once no
                            // slot remains.
                            if (IsGridEmpty())
                            {
                                m_strInstruction2 = "Very nice, you win!";
                                SoundEffects.PlayMagicWand();
                            }
                            else
                                SoundEffects.PlayBallStart();
                        }
                        else
                        {
                            m_strInstruction2 = "Nice try, better luck next time.";
                        }
                        // Clearing the flags turns a missed pair face down again and leaves no
                        // flags on a matched pair's emptied slots.
                        m_bRolled[c, r] = false;
                        m_bRolled[nRow, nCol] = false;
                        m_bAnimating[c, r] = false;
                        m_bAnimating[nRow, nCol] = false;
                        c = r = 10000;
                    }
                }
            }
        }
        bool m_bPressedA = false;
        bool m_bPressedB = false;
        bool m_bPressedY = false;
        bool m_bPressedX = false;
        bool m_bPressedLeft = false;
        bool m_bPressedRight = false;
        bool m_bPressedUp = false;
        bool m_bPressedDown = false;
        int m_nSelectedSquare = 0;

        private bool IsGridEmpty()
        {
            for (int c = 0; c < 3; c++)
            {
                for (int r = 0; r < 6; r++)
                {
                    if (m_nGrid[c, r] != 0)
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Advances the flip animation and the pending match check, then handles the quit dialog
        /// and gamepad input. It returns 1 only when ConfirmQuit.Update returns 1, and 0 otherwise.
        /// </summary>
        public int Update(GameTime objGameTime)
        {
            m_nAnimationTime += objGameTime.ElapsedGameTime.Milliseconds;
            // A step runs at most once per frame, after more than 20 ms. The width falls by 8
            // until it reaches 0 or less, then the direction reverses and it grows; once it is
            // back at 132% of the back width, the card is marked face up. For a 100-pixel back the
            // width goes 132, 124, ... 4, then -4 becomes 4, and it grows back to 132.
            if (m_nAnimationTime > 20 && m_nAnimationDir != 0)
            {
                m_nAnimationTime = 0;
                m_nAnimationWidth += m_nAnimationDir;
                if (m_nAnimationWidth <= 0)
                {
                    m_nAnimationDir = -m_nAnimationDir;
                    m_nAnimationWidth += m_nAnimationDir;
                }
                else if (m_nAnimationDir > 0 && m_nAnimationWidth >= (m_objBacks[0].Width * 132) / 100)
                {
                    m_nAnimationDir = 0;
                    m_bAnimating[m_nAnimationRow, m_nAnimationCol] = false;
                    m_bRolled[m_nAnimationRow, m_nAnimationCol] = true;
                }
            }
            m_nWaitForCardCheck -= objGameTime.ElapsedGameTime.Milliseconds;
            // This runs before the dialog check, so a pending pair is still resolved while
            // ConfirmQuit is showing.
            if (m_nCardsRolled >= 2 && m_nWaitForCardCheck <= 0 && !IsAnyoneAnimated())
            {
                CheckForMatch();
                m_nCardsRolled = 0;
            }
            // While the quit dialog is up it takes all input, and this screen's own buttons are
            // not read.
            if (ConfirmQuit.Show)
            {
                int ret = ConfirmQuit.Update(objGameTime);
                if (ret == 1)
                    return 1;
                else
                    return 0;
            }
            GamePadState g;
            g = GamePad.GetState(Globals.PlayerInd);
            // Buttons act on release after a press, so a held button fires only once.
            if (g.Buttons.A == ButtonState.Pressed)
                m_bPressedA = true;
            else if (m_bPressedA)
            {
                // Selected square n maps to row n/6 and column n%6; square 14 is row 2, column 2.
                int nRow = m_nSelectedSquare / 6;
                int nCol = m_nSelectedSquare % 6;
                Rollit(nRow, nCol);
                m_bPressedA = false;
            }
            if (g.Buttons.X == ButtonState.Pressed)
                m_bPressedX = true;
            else
            {
                if (m_bPressedX)
                {
                    Init();
                    m_strInstruction2 = "New Game";
                }
                m_bPressedX = false;
            }
            if (g.Buttons.B == ButtonState.Pressed)
                m_bPressedB = true;
            else
            {
                if (m_bPressedB)
                {
                    ConfirmQuit.Show = true;
                }
                m_bPressedB = false;
            }
            // Moves are computed from the square held at the start of the frame and are blocked at
            // the grid edges, so pressing down and right together from square 7 lands on 14.
            int nNewSquare = m_nSelectedSquare;
            int nOldRow = nNewSquare / 6;
            int nOldCol = nNewSquare % 6;
            if (GamePadUpAndDown.IsItDown())
            {
                if (!m_bPressedDown && nOldRow < 2)
                    nNewSquare += 6;
                m_bPressedDown = true;
            }
            else
                m_bPressedDown = false;
            if (GamePadUpAndDown.IsItUp())
            {
                if (!m_bPressedUp && nOldRow > 0)
                    nNewSquare -= 6;
                m_bPressedUp = true;
            }
            else
                m_bPressedUp = false;
            if (GamePadUpAndDown.IsItLeft())
            {
                if (!m_bPressedLeft && nOldCol > 0)
                    nNewSquare -= 1;
                m_bPressedLeft = true;
            }
            else
                m_bPressedLeft = false;
            if (GamePadUpAndDown.IsItRight())
            {
                if (!m_bPressedRight && nOldCol < 5)
                    nNewSquare += 1;
                m_bPressedRight = true;
            }
            else
                m_bPressedRight = false;
            m_nSelectedSquare = nNewSquare;
            return 0;
        }

        /// <summary>
        /// Centers the slate, lays out the buttons and the card grid, and records their rectangles
        /// for the touch hit tests.
        /// </summary>
        public void Draw(SpriteBatch objSpriteBatch)
        {
            int nWidth = m_objSlateTop.Width;
            int nHeight = m_objSlateTop.Height;
            int nX = (Globals.ScreenWidth - nWidth) / 2;
            int nY = (Globals.ScreenHeight - nHeight) / 2;
            objSpriteBatch.Draw(m_objSlateTop, new Rectangle(nX, nY, nWidth, nHeight), Color.White);

            int nTotalButtonWidth = 0;
            int c;
            for (c = 0; c < m_objButtons.Length; c++)
                nTotalButtonWidth += m_objButtons[c].Width;
            // Buttons sit in one row 20 pixels apart, centered on the screen, with their bottoms
            // 20 pixels above y 648. Three 100-pixel buttons total 340 pixels and start at x 470.
            nTotalButtonWidth += (m_objButtons.Length - 1) * 20;
            int nScreenMidPoint = Globals.ScreenWidth / 2;
            int nButtonLeft = nScreenMidPoint - nTotalButtonWidth / 2;
            for (c = 0; c < m_objButtons.Length; c++)
            {
                objSpriteBatch.Draw(m_objButtons[c], new Rectangle(nButtonLeft, 648 - m_objButtons[c].Height - 20, m_objButtons[c].Width, m_objButtons[c].Height), Color.White);
                // TouchIsInRegion tests the rectangles drawn here.
                m_nButtonX[c] = nButtonLeft;
                m_nButtonY[c] = 648 - m_objButtons[c].Height - 20;
                m_nButtonW[c] = m_objButtons[c].Width;
                m_nButtonH[c] = m_objButtons[c].Height;
                nButtonLeft += m_objButtons[c].Width + 20;
            }
            int nInstructionY = 75;


            int r;
            int nCardWidth = m_objCards[0].Width;
            int nCardHeight = m_objCards[0].Height;
            // Cards are drawn at 132% of the image size, matching the flip animation's full width.
            // For 100-pixel-wide cards a row is 6*132+5*30 = 942 pixels wide and starts at x 169.
            nCardWidth = (nCardWidth * 132) / 100;
            nCardHeight = (nCardHeight * 132) / 100;
            int nCardSepX = 30;
            int nCardSepY = 15;
            int nTotalWidth = nCardWidth * 6 + nCardSepX * 5;
            int nTotalHeight = nCardHeight * 3 + nCardSepY * 2;
            int nOffsetX = (Globals.ScreenWidth - nTotalWidth) / 2;
            int nOffsetY = (Globals.ScreenHeight - nTotalHeight) / 2;
            // The grid is raised 20 pixels above vertical center.
            nOffsetY -= 20;
            for (c = 0; c < 3; c++)
            {
                int nSlotY = nOffsetY + c * (nCardHeight + nCardSepY);
                for (r = 0; r < 6; r++)
                {
                    int nValue = m_nGrid[c, r] - 1;
                    int nSlotX = nOffsetX + r * (nCardWidth + nCardSepX);
                    m_nCardX[c, r] = nSlotX;
                    m_nCardY[c, r] = nSlotY;
                    m_nCardW[c, r] = nCardWidth;
                    m_nCardH[c, r] = nCardHeight;
                    // An empty slot draws only the selector, so the cursor stays visible over
                    // removed pairs.
                    if (nValue < 0)
                    {
                        if (c * 6 + r == m_nSelectedSquare)
                        {
                            objSpriteBatch.Draw(m_objSelector, new Rectangle(nSlotX - 2, nSlotY - 2, nCardWidth + 4, nCardHeight + 4), Color.White);
                        }
                        continue;
                    }
                    if (m_bAnimating[c, r])
                    {
                        // The flipping card stays centered in its slot while its width changes. It
                        // shows the back while shrinking and the face while growing.
                        int nAnimatedX = nSlotX + nCardWidth / 2 - m_nAnimationWidth / 2;
                        if (m_nAnimationDir < 0)
                        {
                            objSpriteBatch.Draw(m_objBacks[m_nSelectedBack], new Rectangle(nAnimatedX, nSlotY, m_nAnimationWidth, nCardHeight), Color.White);
                        }
                        else
                        {
                            objSpriteBatch.Draw(m_objCards[nValue], new Rectangle(nAnimatedX, nSlotY, m_nAnimationWidth, nCardHeight), Color.White);
                        }
                    }
                    else if (m_bRolled[c, r])
                    {
                        objSpriteBatch.Draw(m_objCards[nValue], new Rectangle(nSlotX, nSlotY, nCardWidth, nCardHeight), Color.White);
                    }
                    else
                        objSpriteBatch.Draw(m_objBacks[m_nSelectedBack], new Rectangle(nSlotX, nSlotY, nCardWidth, nCardHeight), Color.White);
                    // The selector is not drawn over a card that is mid-flip.
                    if (c * 6 + r == m_nSelectedSquare && !m_bAnimating[c, r])
                    {
                        objSpriteBatch.Draw(m_objSelector, new Rectangle(nSlotX - 2, nSlotY - 2, nCardWidth + 4, nCardHeight + 4), Color.White);
                    }

                }
            }

            Vector2 vecStringDimensions = myFont.MeasureString(m_strInstruction);
            objSpriteBatch.DrawString(myFont, m_strInstruction, new Vector2((float)((Globals.ScreenWidth - (int)vecStringDimensions.X) / 2), nInstructionY), Color.Black);
            // The second instruction line starts one line height, less 5 pixels, below the first.
            nInstructionY += (int)vecStringDimensions.Y;
            nInstructionY -= 5;
            vecStringDimensions = myFont.MeasureString(m_strInstruction2);
            objSpriteBatch.DrawString(myFont, m_strInstruction2, new Vector2((float)((Globals.ScreenWidth - (int)vecStringDimensions.X) / 2), nInstructionY), Color.Black);
            // The quit dialog is drawn last so it covers the board.
            ConfirmQuit.Draw(objSpriteBatch);
        }

    }
}
