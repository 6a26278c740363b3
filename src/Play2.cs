using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System.Threading;

#if WINDOWS_PHONE
#endif

namespace SylaVio
{
    class Play2
    {
        /// <summary>
        /// The font that is used to draw the instructions.
        /// </summary>
        private SpriteFont myFont;

        /// <summary>
        /// The puzzle is solved so this font is used to display the word complete.
        /// </summary>
        private SpriteFont myFont2;

        /// <summary>
        /// The current index of the puzzle pieces that make up the picture.
        /// </summary>
        private int m_nPuzzlePiece = -1;

        /// <summary>
        /// An array that determines box that png pieces should be placed in.
        /// The values are determined by the arrays m_nPieceX and m_nPieceY.
        /// Originally, the values in this array should be numbers from 1 to 8.
        /// There should be one instance of the numer 0. This identifies the
        /// empty square in the box.
        /// </summary>
        private int[] m_nGrid = new int[9];

        /// <summary>
        /// A record of the previous state of the array m_nGrid.
        /// </summary>
        private int[] m_nGrid2 = new int[9];

        /// <summary>
        /// A record of the previous state of the array m_nGrid2.
        /// </summary>
        private int[] m_nGrid3 = new int[9];

        /// <summary>
        /// A record of the previous state of the array m_nGrid3.
        /// </summary>
        private int[] m_nGrid4 = new int[9];

        /// <summary>
        /// This variable is cleared when a piece starts to move and set
        /// again when the puzzle is put back into its default order.
        /// </summary>
        private bool m_bGridOK = true;

        /// <summary>
        /// When the puzzle is solved (i.e. all the picture pieces are in
        /// the correct positions), this string is set to "Complete" and
        /// the message is drawn.
        /// </summary>
        private string m_strComplete = string.Empty;

        /// <summary>
        /// The number of entries in this is eight as there are eight squares
        /// that hold a picture piece. These squares are in a three by three
        /// array. The array is filled in left to right first and then top
        /// to bottom. The empty square is the last square in the series. So,
        /// the positions are 0 to 7. These are all the squares that hold
        /// tiles that must be moved around to form the picture.
        /// </summary>
        private int[] m_nPieceX = new int[8];
        private int[] m_nPieceY = new int[8];

        /// <summary>
        /// These two arrays define the default positions of the nine boxes that
        /// make up the picture position.
        /// </summary>
        private int[] m_nDefaultPieceX = new int[9];
        private int[] m_nDefaultPieceY = new int[9];

        /// <summary>
        /// There must be eight picture pieces. These eight pieces represent
        /// the square in the position indicated by the array indexes.
        /// </summary>
        private Texture2D[] m_objPuzzlePieces = new Texture2D[8];

        /// <summary>
        /// The images that contail the picture piece that indicates the
        /// selected square.
        /// </summary>
        private Texture2D m_objSliderOutline;

        /// <summary>
        /// The buttons that control the puzzle: the Slide button, the Quit
        /// button, the Reset or Change button and the Scramble button.
        /// </summary>
        private Texture2D[] m_objButtons = new Texture2D[2];

        /// <summary>
        /// The time value that is used to update the puzzle. It is a counter to
        /// slow down the movement of the pieces.
        /// </summary>
        private int m_nUpdateTime;

        /// <summary>
        /// There should only be two buttons that run this puzzle. The first button
        /// is the toggle Move button. This buttom toggles the selected piece in the
        /// picture to try to move it toward the empty post. This button can also be
        /// clicked to move the selected picture tile toward the empty post. The second
        /// button is the Quit button. This button simply quits the current round of the
        /// slider game and displays the end round screens.
        /// </summary>
        private int[] m_nButtonX = new int[4];
        private int[] m_nButtonY = new int[4];
        private int[] m_nButtonW = new int[4];
        private int[] m_nButtonH = new int[4];

        /// <summary>
        /// This is the picture tile index that has the selected indicator
        /// around it.
        /// </summary>
        private int m_nSelectedSquare;

        /// <summary>
        /// This image is used to define the background for the playing
        /// area for this puzzle game.
        /// </summary>
        private Texture2D m_objBackground;

        /// <summary>
        /// Set when the third button shows Reset rather than Change.
        /// </summary>
        private bool m_bButtonSet = false;

        /// <summary>
        /// Switches the third button between the Reset image and the
        /// Change image.
        /// </summary>
        /// <param name="bIsReset">True to show the Reset button.</param>
        private void SetResetButton(bool bIsReset)
        {
            this.m_bButtonSet = bIsReset;
            if (bIsReset == true)
            {
                this.m_objButtons[2] = Game1.m_objGame.Content.Load<Texture2D>
                     ("Puzzles\\ResetButton");
            }
            else
            {
                this.m_objButtons[2] = Game1.m_objGame.Content.Load<Texture2D>
                     ("Puzzles\\ChangeButton");
            }
        }

        /// <summary>
        /// This function moves the tile that is sliding toward the empty
        /// square, or makes the next scramble move.
        /// </summary>
        private void MaintainPuzzle()
        {
            // if it is time to update the positions of the pictures
            // then do it here. find the selected piece and move it
            // toward the empty square if it has moved far enough in 
            // the indicated direction make the move permanent by setting
            // the values into this.m_nGrid
            if (m_bMoving == true)
            {
                bool bDestFound = false;

                this.m_nX += this.m_nXDir;
                this.m_nY += this.m_nYDir;

                if (this.m_nXDir > 0)
                {
                    // moving to the right
                    if (this.m_nX >= this.m_nDestX)
                    {
                        // we have moved far enough
                        this.m_nX = this.m_nDestX;
                        bDestFound = true;
                    }
                }
                else if (this.m_nXDir < 0)
                {
                    // moving to the left
                    if (this.m_nX <= this.m_nDestX)
                    {
                        // we have moved far enough
                        this.m_nX = this.m_nDestX;
                        bDestFound = true;
                    }
                }
                else if (this.m_nYDir > 0)
                {
                    // we are moving down
                    if (this.m_nY >= this.m_nDestY)
                    {
                        // we have moved far enough
                        this.m_nY = this.m_nDestY;
                        bDestFound = true;
                    }
                }
                else if (this.m_nYDir < 0)
                {
                    // we are moving up
                    if (this.m_nY <= this.m_nDestY)
                    {
                        // we have moved far enough
                        this.m_nY = this.m_nDestY;
                        bDestFound = true;
                    }
                }

                // save the position
                this.m_nPieceX[this.m_nDestIndex - 1] = this.m_nX;
                this.m_nPieceY[this.m_nDestIndex - 1] = this.m_nY;

                if (bDestFound == true)
                {
                    // we are finished with the move

                    // notify everyone that we have found the space
                    // the piece is to move into
                    this.m_bMoving = false;

                    // place the piece into the square it moved into
                    this.m_nGrid[this.m_nDestSquare] = this.m_nDestIndex;

                    // copy the current grid arrangement so that
                    // earlier states can be compared against
                    RecordGrids();

                    if (GridInOrder() == true)
                    {
                        // the pictures are all in the right place
                        if (this.m_bScrambling == false)
                        {
                            m_strComplete = "Complete";
                            SoundEffects.PlayMagicWand();

                            SetResetButton(false);
                        }
                    }
                    else
                    {
                        // it is not in the right order yet so change
                        // the icon to reset
                        SetResetButton(true);
                    }
                }
            }
            else if (m_bScrambling == true)
            {
                // if we are not moving then scramble the image
                // only scramble 25 times
                if(m_nScrambleCount >= 25)
                {
                    // we are finished scrambling. Now, we are ready
                    // to play in earnest.
                    this.m_bScrambling = false;

                    // enable the player to play the game
                    this.m_bPlaying = true;
                }
                else
                {
                    // scramble away.
                    Random rnd = new Random();
                    int nNumber;
                    do
                    {
                        nNumber = (rnd.Next() & 0x7) + 1;

                    } while (DoIHaveAdjacentBlanks(nNumber) == false || OkToMove(nNumber) == false);
                    StartMove(nNumber);
                    m_nScrambleCount++;
                }
            }            
        }

        /// <summary>
        /// This function attempts to see if a move by the selected tile
        /// would do any good. Scrabling the tiles is desired but not
        /// undoing what scrambling has been done. This function helps
        /// make more effective scrambling.
        /// </summary>
        /// <param name="nNumber">This references the puzzle tile to move toward
        /// the empty position.</param>
        /// <returns>True if the move does not return the puzzle to an earlier
        /// state.</returns>
        private bool OkToMove(int nNumber)
        {
            int[] nGrid = new int[9];

            FakeMove(nNumber, nGrid);

            bool bSame = true;
            for (int i = 0; i < 9; i++)
            {
                if (nGrid[i] != m_nGrid3[i])
                {
                    bSame = false;
                }
            }

            return !bSame;
        }

        /// <summary>
        /// Computes user input and updates any other variables pertinent to
        /// this class.
        /// </summary>
        /// <param name="objGameTime">Holds values about the game.</param>
        /// <returns>Returns integers 1 if the Slider is quit.</returns>
        public int Update(GameTime objGameTime)
        {
            this.m_nUpdateTime += objGameTime.ElapsedGameTime.Milliseconds;
            if (this.m_nUpdateTime > 25)
            {
                this.m_nUpdateTime = 0;

                // should we update a moving piece
                MaintainPuzzle();
            }

            if (ConfirmQuit.Show == true)
            {
                // the show the confirmation message
                int result = ConfirmQuit.Update(objGameTime);
                if (result == 1)
                {
                    return 1;
                }

                return 0;
            }           

            // otherwise, we are still running the game
            GamePadState gpstate = GamePad.GetState(Globals.PlayerInd);

            // get values of GamePad
            if (gpstate.Buttons.A == ButtonState.Pressed)
            {
                // this is the game move button
                this.m_bPressedA = true;
            }
            else if (this.m_bPressedA == true)
            {
                // the A button was released so
                // process as a click

                // attempt to move the selected square toward the 
                // empty square if it is adjacent
                if(this.m_bScrambling == false && this.m_bMoving == false &&
                    DoIHaveAdjacentBlanks(this.m_nGrid[this.m_nSelectedSquare]) == true)
                {
                    StartMove(this.m_nGrid[this.m_nSelectedSquare]);
                }

                // turn off pressed indicator
                this.m_bPressedA = false;
            }

            // get values of GamePad
            if (gpstate.Buttons.X == ButtonState.Pressed)
            {
                // this is the reset button
                this.m_bPressedX = true;
            }
            else if (this.m_bPressedX == true)
            {
                // one or the other at this point

                // the X button was released
                if (m_bButtonSet == true)
                {
                    // reset the game here.
                    // the X button was released so process as a click
                    this.m_bScrambling = false;
                    this.m_bMoving = false;

                    System.Threading.Thread.Sleep(500);

                    InitPiecePos();
                    Init();

                    System.Threading.Thread.Sleep(500);

                    this.m_bScrambling = false;

                    InitPiecePos();
                    Init();

                    // reset the X button
                    this.m_bPressedX = false;

                    SetResetButton(false);
                }
                else
                {
                    // change to the next picture and turn off pressed indicator
                    LoadPuzzleImages(Game1.m_objGame.Content);
                    this.m_bPressedX = false;
                }                
            }

            // get values of GamePad
            if (gpstate.Buttons.Y == ButtonState.Pressed)
            {
                // this is the scramble button
                this.m_bPressedY = true;
            }
            else if (this.m_bPressedY == true)
            {
                // the Y button was released
                if (this.m_bScrambling == false)
                {
                    // make the slider scramble the pictures
                    this.m_strComplete = string.Empty;
                    this.m_bMoving = false;

                    // reset the puzzle
                    InitPiecePos();
                    Init();

                    this.m_nScrambleCount = 0;
                    this.m_bScrambling = true;
                }

                // turn off pressed indicator
                this.m_bPressedY = false;
            }

            // get values of GamePad
            if (gpstate.Buttons.B == ButtonState.Pressed)
            {
                // this is the exit button
                this.m_bPressedB = true;
            }
            else if (this.m_bPressedB == true)
            {
                // the B button was released so process as a click

                // call up the dialog to confirm it
                ConfirmQuit.Show = true;

                // turn off pressed indicator
                this.m_bPressedB = false;
            }

            if (this.m_bScrambling == false)
            {
                // the selection is only moved when we are not
                // scrambling the puzzle
                int nSquare;

                int nRow, nCol;

                // init for this loop
                nSquare = m_nSelectedSquare;

                nRow = nSquare / 3;
                nCol = nSquare % 3;

                // get values of GamePad
                if (GamePadUpAndDown.IsItDown() == true)
                {
                    if (this.m_bPressedDown == false)
                    {
                        if (nRow < 2)
                        {
                            nSquare += 3;
                            nRow = nSquare / 3;
                            nCol = nSquare % 3;
                            if (nRow < 2 && this.m_nGrid[nSquare] == 0)
                            {
                                nSquare += 3;
                            }
                        }
                    }
                    this.m_bPressedDown = true;
                }
                else
                {
                    this.m_bPressedDown = false;
                }

                // get values of GamePad
                if (GamePadUpAndDown.IsItUp() == true)
                {
                    if (this.m_bPressedUp == false)
                    {
                        if (nRow > 0)
                        {
                            nSquare -= 3;
                            nRow = nSquare / 3;
                            nCol = nSquare % 3;
                            if (nRow > 0 && this.m_nGrid[nSquare] == 0)
                            {
                                nSquare -= 3;
                            }
                        }
                    }
                    this.m_bPressedUp = true;
                }
                else
                {
                    this.m_bPressedUp = false;
                }

                // get values of GamePad
                if (GamePadUpAndDown.IsItLeft() == true)
                {
                    if (this.m_bPressedLeft == false)
                    {
                        if (nCol > 0)
                        {
                            nSquare--;
                            nRow = nSquare / 3;
                            nCol = nSquare % 3;
                            if (nCol > 0 && this.m_nGrid[nSquare] == 0)
                            {
                                nSquare--;
                            }
                        }
                    }
                    this.m_bPressedLeft = true;                    
                }
                else
                {
                    this.m_bPressedLeft = false;
                }

                // get values of GamePad
                if (GamePadUpAndDown.IsItRight() == true)
                {
                    if (this.m_bPressedRight == false)
                    {
                        if (nCol < 2)
                        {
                            nSquare++;
                            nRow = nSquare / 3;
                            nCol = nSquare % 3;
                            if (nCol < 2 && this.m_nGrid[nSquare] == 0)
                            {
                                nSquare++;
                            }
                        }
                    }
                    this.m_bPressedRight = true;
                }
                else
                {
                    this.m_bPressedRight = false;
                }

                if (nSquare != this.m_nSelectedSquare)
                {
                    nRow = nSquare / 3;
                    nCol = nSquare % 3;
                    if (this.m_nGrid[nSquare] != 0)
                    {
                        this.m_nSelectedSquare = nSquare;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Draws all of the elements to screen after loading them.
        /// </summary>
        /// <param name="objSpriteBatch">The spritebatch object initialized with the starting point.</param>
        public void Draw(SpriteBatch objSpriteBatch)
        {
            for ( int y = 0; y < Globals.ScreenHeight; y += m_objBackground.Height )
            {
                for ( int x = 0; x < Globals.ScreenWidth; x += m_objBackground.Width) 
                {
                    objSpriteBatch.Draw(m_objBackground, new Rectangle(x, y, m_objBackground.Width, m_objBackground.Height), Microsoft.Xna.Framework.Color.White);
                }
            }

            // draw the pieces on the screen. the value 15 is a fixup
            // value. the pictures are about 15 pixels off
            for (int i = 0; i < 8; i++)
            {
                // draw each of the eight pieces at its position
                objSpriteBatch.Draw(this.m_objPuzzlePieces[i],
                    new Rectangle(
                        this.m_nPieceX[i],
                        this.m_nPieceY[i] + 15,
                        this.m_objPuzzlePieces[i].Width * 3 / 2,
                        this.m_objPuzzlePieces[i].Height * 3 / 2),
                        Color.White);

                if (i == (this.m_nGrid[this.m_nSelectedSquare] - 1))
                {
                    if (this.m_bScrambling == false)
                    {
                        // only draw the selector when not scrambling
                        // and identify the square that is currently being
                        // controlled by the slider buttons
                        objSpriteBatch.Draw(this.m_objSliderOutline,
                            new Rectangle(
                                this.m_nPieceX[i],
                                this.m_nPieceY[i] + 15,
                                this.m_objSliderOutline.Width * 3 / 2,
                                this.m_objSliderOutline.Height * 3 / 2),
                                Color.White);
                    }
                }
            }

            Vector2 v2 = myFont.MeasureString(m_strInstruction1);
            objSpriteBatch.DrawString(myFont, m_strInstruction1,
                new Vector2((Globals.ScreenWidth - (int)v2.X) / 2, 100), Color.Black);

            int totalWidth = 0;

            // draw the buttons
            for (int i = 0; i < this.m_objButtons.Length; i++)
            {
                totalWidth += this.m_objButtons[i].Width;
            }

            // add in the spaces between the buttons
            totalWidth += (m_objButtons.Length - 1) * 20;

            int mid = Globals.ScreenWidth / 2;
            int pos = mid - totalWidth / 2;
            for (int i = 0; i < this.m_objButtons.Length; i++)
            {
                objSpriteBatch.Draw(this.m_objButtons[i],
                    new Rectangle(
                        pos,
                        648-m_objButtons[i].Height-20,
                        this.m_objButtons[i].Width,
                        this.m_objButtons[i].Height),
                        Color.White);
                // TouchIsInRegion tests the rectangles drawn here.
                m_nButtonX[i] = pos;
                m_nButtonY[i] = 648 - m_objButtons[i].Height - 20;
                m_nButtonW[i] = m_objButtons[i].Width;
                m_nButtonH[i] = m_objButtons[i].Height;

                pos += this.m_objButtons[i].Width + 20;
            }

            objSpriteBatch.DrawString(myFont2, this.m_strComplete,
                new Vector2(m_nDefaultPieceX[8] + 10, m_nDefaultPieceY[8] + 40),
                Color.Salmon);

            ConfirmQuit.Draw(objSpriteBatch);
        }

        /// <summary>
        /// This function loads the puzzle piece images. The first time a
        /// random picture is chosen, after that the next picture in the
        /// list is loaded.
        /// </summary>
        /// <param name="objContentManager">The conent for this particular game.</param>
        public void LoadPuzzleImages(ContentManager objContentManager)
        {
            // initialize the puzzle in order, then scramble it
            if (this.m_nPuzzlePiece < 0)
            {
                // load a random puzzle image first time only
                Random rnd = new Random();
                this.m_nPuzzlePiece = rnd.Next(1, 9);
            }
            else
            {
                // load the next puzzle image in the list
                this.m_nPuzzlePiece++;
                if (this.m_nPuzzlePiece > 8)
                {
                    this.m_nPuzzlePiece = 1;
                }
            }

            for (int i = 1; i <= 8; i++)
            {
                // load all the pieces for a puzzle design at one time
                this.m_objPuzzlePieces[i - 1] = objContentManager.Load<Texture2D>
                    (string.Format("Puzzles\\Puzzle{0}_{1}", m_nPuzzlePiece, i));
            }
        }

        /// <summary>
        /// Loads all of the games images and fonts
        /// </summary>
        /// <param name="objContentManager">The content manager that loads the images.</param>
        public void Load(ContentManager objContentManager)
        {
            // load the background for this puzzle
            this.m_objBackground = objContentManager.Load<Texture2D>
                ("Puzzles\\PuzzleBackground");

            this.m_objButtons = new Texture2D[4];
            this.m_objButtons[0] = objContentManager.Load<Texture2D>
                ("Puzzles\\SlideButton");
            this.m_objButtons[1] = objContentManager.Load<Texture2D>
                ("Puzzles\\QuitButton");
            this.m_objButtons[2] = objContentManager.Load<Texture2D>
                ("Puzzles\\ResetButton");
            this.m_objButtons[3] = objContentManager.Load<Texture2D>
                ("Puzzles\\ScrambleButton");

            myFont = objContentManager.Load<SpriteFont>("SpriteFont3");
            myFont2 = objContentManager.Load<SpriteFont>("ArialFont");

            // load the an outline image to be drawn over the selected square
            this.m_objSliderOutline = objContentManager.Load<Texture2D>
                ("Puzzles\\SliderOutline");

            LoadPuzzleImages(objContentManager);

            // define the squares corresponding to the images array
            InitPiecePos();

            Init();

            SetResetButton(false);
        }

        /// <summary>
        /// This function sizes and positions the eight picture squares
        /// so they can be draw evenly across the screen.
        /// </summary>
        private void InitPiecePos()
        {
            int X = 430;
            int Y = 130;
            int nRow,nCol;
            for (int i = 0; i < 8; i++)
            {
                nRow = i / 3;
                nCol = i % 3;
                m_nPieceX[i] = (nCol * (m_objPuzzlePieces[i].Width * 3/2+2)) + X;
                m_nPieceY[i] = (nRow * (m_objPuzzlePieces[i].Height * 3 / 2+2)) + Y;
            }

            // inialize the squares that identify the default position
            // of the picture squares to indicate were the empty sqaure
            // goes when the picture is completed
            int nWidth = this.m_objPuzzlePieces[0].Width;
            int nHeight = this.m_objPuzzlePieces[0].Height;
            for (int i = 0; i < 9; i++)
            {
                nRow = i / 3;
                nCol = i % 3;
                this.m_nDefaultPieceX[i] = (nCol * (nWidth * 3/2+2)) + X;
                this.m_nDefaultPieceY[i] = (nRow * (nHeight * 3/2+2)) + Y;
            }
        }

        /// <summary>
        /// This function records the previous states of the picture
        /// tiles squares.
        /// </summary>
        private void RecordGrids()
        {
            for (int i = 0; i < 9; i++)
            {
                this.m_nGrid4[i] = this.m_nGrid3[i];
            }

            for (int i = 0; i < 9; i++)
            {
                this.m_nGrid3[i] = this.m_nGrid2[i];
            }

            for (int i = 0; i < 9; i++)
            {
                this.m_nGrid2[i] = this.m_nGrid[i];
            }
        }

        /// <summary>
        /// This function clears the recorded states and puts
        /// the picture tiles into their default positions.
        /// </summary>
        private void Init()
        {
            // clear the stored game positions
            for (int i = 0; i < 9; i++)
            {
                this.m_nGrid2[i] = this.m_nGrid3[i] = this.m_nGrid4[i] = -1;
            }

            // set the first square to the default square so the game can play
            this.m_nSelectedSquare = 0;

            // initialize the puzzle to its default values
            for (int i = 0; i < 9; i++)
            {
                this.m_nGrid[i] = i + 1;
                if (i == 8)
                {
                    this.m_nGrid[i] = 0;
                }
            }

            this.m_bGridOK = true;
        }

        /// <summary>
        /// Tests to see if the image pieces are all in the right position.
        /// The default position has an ordering from 1 to 8. If this ordering
        /// appears then the game is won.
        /// </summary>
        /// <returns>True if the order is as it was when the image pieces were
        /// first drawn.</returns>
        private bool GridInOrder()
        {
            for (int i = 0; i < 8; i++)
            {
                if (m_nGrid[i] != (i + 1))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// This function locates the empty square of the puzzle.
        /// </summary>
        /// <param name="nRow">The row that the blank  square is currently
        /// in.</param>
        /// <param name="nCol">The column that the blank square is currently
        /// in.</param>
        /// <param name="nIndex">The index of the blank square within the grid
        /// array.</param>
        private void DestIndex(ref int nRow, ref int nCol, ref int nIndex)
        {
            for (int i = 0; i < 9; i++)
            {
                if (m_nGrid[i] == 0)
                {
                    nRow = i / 3;
                    nCol = i % 3;
                    nIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// This function locates the position on the puzzle that has a
        /// picture piece that corresponds to the nNumber indicated which
        /// is a value for 1 thru 8.
        /// Note: the id of the pictures are 1 thru 8 with 0 reserved as
        /// the id for the empty square.
        /// </summary>
        /// <param name="nNumber">The desired id of the picture to look for.</param>
        /// <param name="nRow">The row in which the picture is found.</param>
        /// <param name="nCol">The column in which the picture is found.</param>
        /// <param name="nIndex">The actual index within the grid array of the
        /// picture tile.</param>
        private void SourceIndex(int nNumber, ref int nRow, ref int nCol, ref int nIndex)
        {
            for (int i = 0; i < 9; i++)
            {
                if (m_nGrid[i] == nNumber)
                {
                    nRow = i / 3;
                    nCol = i % 3;
                    nIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Determines if the indicated picture tile is next to the empty
        /// square either above, below, right, or left of it.
        /// </summary>
        /// <param name="nNumber">The id of the picture tile.</param>
        /// <returns>True if the tile is next to the empty square.</returns>
        private bool DoIHaveAdjacentBlanks(int nNumber)
        {
            int nSquare = -1;
            int nRow = -1;
            int nCol = -1;

            SourceIndex(nNumber, ref nRow, ref nCol, ref nSquare);

            int nDestRow = -1;
            int nDestCol = -1;

            DestIndex(ref nDestRow, ref nDestCol, ref nSquare);

            int nRowDiff = Math.Abs(nRow - nDestRow);
            int nColDiff = Math.Abs(nCol - nDestCol);

            if ((nColDiff + nRowDiff) == 1)
            {
                // they are connected
                return true;
            }

            return false;
        }

        /// <summary>
        /// This function creates a copy of the picture tile positions but
        /// with the modifications due to a hypothetical move. This is 
        /// used to test to see if the proposed move is valid.
        /// </summary>
        /// <param name="nNumber">The number that is used to identify the
        /// picture tile image.</param>
        /// <param name="nGrid">Receives the picture tile array after the move.</param>
        private void FakeMove(int nNumber, int[] nGrid)
        {
            for (int i = 0; i < 9; i++)
            {
                nGrid[i] = m_nGrid[i];
            }

            int nRow = -1;
            int nCol = -1;
            int nSquare = -1;
            SourceIndex(nNumber, ref nRow, ref nCol, ref nSquare);

            int nIndex = -1;
            int nDestRow = -1;
            int nDestCol = -1;

            DestIndex(ref nDestRow, ref nDestCol, ref nIndex);

            nGrid[nIndex] = nGrid[nSquare];
            nGrid[nSquare] = 0;
        }

        /// <summary>
        /// This function sets variables that will cause the selected tile
        /// to be moved toward the empty square.
        /// </summary>
        /// <param name="nNumber">The number that identifies the picture tile
        /// to move.</param>
        private void StartMove(int nNumber)
        {
            // notify the game that the image is not ordered
            this.m_bGridOK = false;
            this.m_strComplete = string.Empty;

            // find the square to move
            this.m_nDestIndex = nNumber;

            int nSquare = -1;
            int nRow = -1;
            int nCol = -1;

            SourceIndex(nNumber, ref nRow, ref nCol, ref nSquare);

            int nIndex = -1;
            int nDestRow = -1;
            int nDestCol = -1;

            DestIndex(ref nDestRow, ref nDestCol, ref nIndex);

            // this determines which direction we are moving
            this.m_nXDir = this.m_nYDir = 0;
            if (nRow < nDestRow)
            {
                // we are moving down
                this.m_nYDir = 10;
            }
            else if (nRow > nDestRow)
            {
                // we are moving up
                this.m_nYDir = -10;
            }
            else if (nCol < nDestCol)
            {
                // we are moving to the right
                this.m_nXDir = 10;
            }
            else if (nCol > nDestCol)
            {
                // we are moving to the left
                this.m_nXDir = -10;
            }

            // determine where the piece currently is
            this.m_nX = this.m_nPieceX[this.m_nGrid[nSquare] - 1];
            this.m_nY = this.m_nPieceY[this.m_nGrid[nSquare] - 1];

            // determine where we finally need to go to
            this.m_nDestX = this.m_nDefaultPieceX[nIndex];
            this.m_nDestY = this.m_nDefaultPieceY[nIndex];

            // select the square that the piece is moving into
            this.m_nSelectedSquare = this.m_nSourceSquare = nIndex;

            // select the square that needs to receive the selected
            // square
            this.m_nDestSquare = nIndex;

            // remove the square from the grid
            this.m_nGrid[nSquare] = 0;

            // note that we are moving now
            this.m_bMoving = true;
        }

        /// <summary>
        /// The instruction texts for this puzzle.
        /// </summary>
        private static string m_strInstruction1 = "Use right stick to move selected square.";
        private static string m_strInstruction2 = "slide piece, B to quit, X to restore, and Y to scramble.";
        private static string m_strInstruction3 = "Touch a square to slide it.";

        /// <summary>
        /// This is the test to see if a touch is on one of the buttons.
        /// </summary>
        /// <param name="touch">The X and Y location of the (mouse) click</param>
        /// <returns>The number of the button touched, or 0 if none.</returns>
        public int TouchIsInRegion(TouchLocation touch)
        {
            for (int i = 0; i < this.m_nButtonX.Length; i++)
            {
                if (touch.Position.X >= this.m_nButtonX[i] &&
                    touch.Position.Y >= this.m_nButtonY[i] &&
                    touch.Position.X <= this.m_nButtonX[i] + this.m_nButtonW[i] &&
                    touch.Position.Y <= this.m_nButtonY[i] + this.m_nButtonH[i])
                {
                    return i + 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// This function determines if the x and y location of the
        /// touch is on a tile on the puzzle that has an image on it.
        /// </summary>
        /// <param name="touch">The x and y location of the touch.</param>
        /// <returns>The number of the tile that the click is in.</returns>
        public int TouchIsOnPuzzleSquare(TouchLocation touch)
        {
            int nWidth = this.m_objPuzzlePieces[0].Width * 3 / 2;
            int nHeight = this.m_objPuzzlePieces[0].Height * 3 / 2;

            for (int i = 0; i < this.m_nDefaultPieceX.Length; i++)
            {
                if (touch.Position.X >= this.m_nDefaultPieceX[i] &&
                    touch.Position.Y >= this.m_nDefaultPieceY[i] &&
                    touch.Position.X <= this.m_nDefaultPieceX[i] + nWidth &&
                    touch.Position.Y <= this.m_nDefaultPieceY[i] + nHeight &&
                    m_nGrid[i] != 0)
                {
                    // we have found a square that has an image in it
                    // so signal that to the main game loop
                    return i + 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Set once scrambling has finished and the player can play.
        /// </summary>
        private bool m_bPlaying;

        /// <summary>
        /// Notes that button A has been pressed but not released. Controls 
        /// the game move. (Slide the current piece toward the empty square) 
        /// </summary>
        private bool m_bPressedA;

        /// <summary>
        /// Notes that button B has been pressed but not released. Brings
        /// up the quit confirmation.
        /// </summary>
        private bool m_bPressedB;

        /// <summary>
        /// Notes that button Y has been pressed but not released. Controls 
        /// scrambling the puzzle.
        /// </summary>
        private bool m_bPressedY;

        /// <summary>
        /// Notes that button X has been pressed but not released. Resets
        /// the puzzle or changes the picture.
        /// </summary>
        private bool m_bPressedX;

        /// <summary>
        /// Notes that directional button "left has been pressed but not
        /// released. Controls movement of the selected piece.
        /// </summary>
        private bool m_bPressedLeft;

        /// <summary>
        /// Notes that directional button "right" has been pressed but not
        /// released. Controls movement of the selected piece.
        /// </summary>
        private bool m_bPressedRight;

        /// <summary>
        /// Notes that directional button "up" has been pressed but not
        /// relesed. Controls movement of the selected piece.
        /// </summary>
        private bool m_bPressedUp;

        /// <summary>
        /// Notes that directional button "down" has been pressed but not
        /// released. Controls movement of the selected piece.
        /// </summary>
        private bool m_bPressedDown;

        /// <summary>
        /// Notes that the puzzle is being scrambled and how many scramble
        /// moves have been made so far.
        /// </summary>
        private bool m_bScrambling;
        private int m_nScrambleCount;

        /// <summary>
        /// These variables control the movement of the puzzle pieces. The m_nX
        /// variable holds the x value of the moving piece and m_nXDir is the
        /// increment to it: 10 moves right, -10 moves left and 0 means no
        /// horizontal movement. The m_nY and m_nYDir do the same vertically.
        /// 
        /// m_nDestX and m_nDestY define the ending x and y coordinates for the
        /// moving piece. m_nDestIndex is the id of the piece being moved and
        /// m_nSourceSquare and m_nDestSquare are tile positions in the grid.
        /// </summary>
        private bool m_bMoving = false;
        private int m_nXDir;
        private int m_nYDir;
        private int m_nX;
        private int m_nY;
        private int m_nDestX;
        private int m_nDestY;
        private int m_nSourceSquare;
        private int m_nDestSquare;
        private int m_nDestIndex;
    }
}
