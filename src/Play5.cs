/*
 * Runs a reaction game in which a colored rectangle appears at a random spot after a random delay
 * and stays for a random time, while the player moves a reticle with the gamepad and presses A to
 * hit it. Update reads the buttons and moves each event through three timed phases; Init resets a
 * round when X is released, and game over comes after 20 events. Draw renders each frame and also
 * works out the reticle bounds and button rectangles that Update, CreateNextEvent and
 * TouchIsInRegion read later. Load must run before the first Draw, because Draw reads texture
 * sizes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.IO.IsolatedStorage;

using System.IO;   // for StreamReader  -- on Xbox360

namespace SylaVio
{
    class Play5
    {
        /// <summary>
        /// This stays empty until the 20th event ends and is then appended to the score line; its
        /// emptiness lets the end sound play once.
        /// </summary>
        string m_strGameOver = string.Empty;   

        /// <summary>
        /// This indexes m_objSquares, and index 3, the red rectangle, costs points when hit.
        /// </summary>
        int m_nEventColorIndex;
        int m_nEventTime;     
        /// <summary>
        /// These two are countdowns in milliseconds, each set to 1000 to 1999 for every event.
        /// </summary>
        int m_nEventTimeWaitToShow;
        int m_nEventTimeShowTime;
        /// <summary>
        /// This counts the events created this round, and a round ends once it reaches 20.
        /// </summary>
        int m_nEventCounter;
        /// <summary>
        /// Phase 0 waits to show the square, 1 shows it, and 2 moves on to the next event or ends
        /// the game.
        /// </summary>
        int m_nEventPhase;
        /// <summary>
        /// This holds the milliseconds the current square has been visible, and RegisterKill turns
        /// it into points.
        /// </summary>
        int m_nReactionTime;
        bool m_bEventsInProgress;


        /// <summary>
        /// While this is true, the square is drawn and an A press is tested against it.
        /// </summary>
        bool m_bShowEventSquare;

        /// <summary>
        /// These are the square's top-left corner in screen coordinates.
        /// </summary>
        int m_nEventX;
        int m_nEventY;
        /// <summary>
        /// The square is drawn at half its texture size, which Load sets.
        /// </summary>
        int m_nSquareDrawWidth;
        int m_nSquareDrawHeight;

        int m_nScore;  // bigger this is the better
        int m_nHighScore;

        SpriteFont myFont;

        Texture2D[] m_objSquares = new Texture2D[4]; 

        Texture2D m_objSlateTop;
        Texture2D m_objGraySquare;
        Texture2D m_objReticle;
        /// <summary>
        /// Load replaces this with a three-element array, so the three button entries exist.
        /// </summary>
        Texture2D[] m_objButtons = new Texture2D[2];

        /// <summary>
        /// Draw fills these three button rectangles every frame.
        /// </summary>
        int [] m_nButtonX = new int[3];
        int [] m_nButtonY = new int[3];
        int [] m_nButtonW = new int[3];
        int [] m_nButtonH = new int[3];

        /// <summary>
        /// This is true until the first Init; while it is true, Draw shows the gray panel and help
        /// text instead of the board.
        /// </summary>
        bool m_bShowingHelp = true;


        private void CreateNextEvent()
        {
            // The ranges come from the bounds Draw computed, and the height leaves 20 pixels for
            // the score text.
            int nBoundsWidth = m_nRetBoundsRight - m_nRetBoundsLeft;
            int nBoundsHeight = m_nRetBoundsBottom - m_nRetBoundsTop - 20;  // 20 accounts for where the reticle goes and random calls and more importantly acount for text at top.
                                                                     
            m_bShowEventSquare = false;

            m_nReactionTime = 0;
            Random myNewRand = new Random();
            // This redraws until the square fits: with a width of 600 and a square 100 wide, only
            // X values from 0 to 500 are kept.
            do
            {
                m_nEventX = myNewRand.Next() % nBoundsWidth;
            } while (m_nEventX > (nBoundsWidth - m_nSquareDrawWidth));

            do
            {
                m_nEventY = myNewRand.Next() % nBoundsHeight;
            } while (m_nEventY > (nBoundsHeight - m_nSquareDrawHeight));

            // This shifts into screen coordinates, and the added 20 matches the 20 taken off the
            // height above.
            m_nEventX += m_nRetBoundsLeft; 
            m_nEventY += (m_nRetBoundsTop + 20);

            m_nEventColorIndex = myNewRand.Next() % 4;

            m_nEventTime = 0;
            // The wait before showing and the time shown each fall between 1000 and 1999
            // milliseconds.
            m_nEventTimeWaitToShow = (myNewRand.Next() % 1000) + 1000;
            m_nEventTimeShowTime = (myNewRand.Next() % 1000) + 1000;
            m_nEventPhase = 0;
            m_nEventCounter++;

        }

        /// <summary>
        /// Called when X is released, this starts a round with score 0, no game over text, and the
        /// first event in phase 0.
        /// </summary>
        private void Init()
        {
            m_strGameOver = string.Empty;
            m_nScore = 0;

            m_bEventsInProgress = false;
            m_nEventCounter = 0;
            m_bShowEventSquare = false;
            // The first square of the round, with its own timers and phase 0.
            CreateNextEvent();

            // On the first start only, the third button image is swapped before the help flag is
            // cleared.
            if (m_bShowingHelp)
            {
                m_objButtons[2] = Game1.m_objGame.Content.Load<Texture2D>("TicTacToe\\TicButtonX");
            }

            m_bShowingHelp = false;

            // This is set last, so Update runs the phase logic only once the first event is ready.
            m_bEventsInProgress = true;
        }
      
        public void Load(ContentManager objContentManager)
        {          
            m_objSlateTop = objContentManager.Load<Texture2D>("Reaction\\CircuitBoard");

            myFont = objContentManager.Load<SpriteFont>("SpriteFont2");

            m_objButtons = new Texture2D[3];
            m_objButtons[0] = objContentManager.Load<Texture2D>("Concentration\\SelectButton");
            m_objButtons[1] = objContentManager.Load<Texture2D>("TicTacToe\\TicButtonB");
            m_objButtons[2] = objContentManager.Load<Texture2D>("Reaction\\StartButton");
            m_objGraySquare = objContentManager.Load<Texture2D>("Reaction\\GraySquare");
            m_objReticle = objContentManager.Load<Texture2D>("Reaction\\Reticle");


            m_objSquares[0] = objContentManager.Load<Texture2D>("Reaction\\RectangleBlue");
            m_objSquares[1] = objContentManager.Load<Texture2D>("Reaction\\RectangleGreen7");
            m_objSquares[2] = objContentManager.Load<Texture2D>("Reaction\\RectangleGray");
            m_objSquares[3] = objContentManager.Load<Texture2D>("Reaction\\RectangleRed");

            // The drawn size drives both random placement and the hit test in Update.
            m_nSquareDrawWidth = m_objSquares[0].Width / 2;
            m_nSquareDrawHeight = m_objSquares[0].Height / 2;

            // The reticle starts at the screen center.
            m_nRetX = Globals.ScreenWidth / 2;
            m_nRetY = Globals.ScreenHeight / 2;

            m_bShowEventSquare = false;


        }


        /// <returns>0 none, otherwise the button number plus one</returns>
        public int TouchIsInRegion(TouchLocation touch)
        {
            // Each rectangle includes its edges, and the first match wins, so the second button
            // returns 2.
            for (int nButton = 0; nButton < m_nButtonX.Length; nButton++)
            {
                if ((touch.Position.X >= m_nButtonX[nButton]) && (touch.Position.Y >= m_nButtonY[nButton]) &&
                    (touch.Position.X <= m_nButtonX[nButton] + m_nButtonW[nButton]) && (touch.Position.Y <= m_nButtonY[nButton] + m_nButtonH[nButton]))
                {
                    return nButton+1;
                }
            }
            return 0;
        }


        public int TouchIsOnPuzzleSquare(TouchLocation touch)
        {
            return 0;  // no buttons to warrant progress
        }

   



        /// <summary>
        /// Hiding the square first stops a second press from scoring the same event, which still
        /// waits out its show time in phase 1.
        /// </summary>
        private void RegisterKill()
        {
            m_bShowEventSquare = false;
            if (m_nEventColorIndex == 3)
            {
                SoundEffects.PlayBoingSound();
                // Hitting red costs 100 points.
                m_nScore -= 100;   // KILLING BAD THINGS ARE BAD THINGS TO DO
                SoundEffects.PlayUuhSound();
            }
            else
            {
                
                SoundEffects.PlayExplosionForSplash();
                // Any other color scores (3000 - reaction) / 100 + 15: a 450 ms reaction gives
                // 2550 / 100 = 25, plus 15, for 40 points.
                int nPoints = ((3000 - m_nReactionTime) / 100);
                m_nScore += nPoints + 15;  //otherwise just about impossible to score above 0
            }
            // The effect is triggered at the square's center.
            Globals.Effect.Trigger(new Vector2(m_nEventX + m_nSquareDrawWidth / 2, m_nEventY + m_nSquareDrawHeight / 2));                   
        }


        public int Update(GameTime objGameTime)
        {
            // While the quit dialog is open, it takes all input, and a result of 1 tells the
            // caller to leave.
            if (ConfirmQuit.Show)
            {
                int nRet2 = ConfirmQuit.Update(objGameTime);
                if (nRet2 == 1)
                {
                    return 1;  // ESCAPE
                }
                else
                {
                    return 0;
                }
            }



            GamePadState controllerState = GamePad.GetState(Globals.PlayerInd);
            


            int nX;
            int nY;


            #region stickmovement
            // A acts only on the frame it goes down, because m_bPressedA remembers the last frame,
            // so holding it does not repeat.
            if (controllerState.Buttons.A == ButtonState.Pressed)
            {
                if (!m_bPressedA)
                {
                    // The hit test uses the reticle center; a press that misses a shown square
                    // costs 5, while a press with no square costs nothing.
                    nX = m_nRetX + m_objReticle.Width / 2;
                    nY = m_nRetY + m_objReticle.Height / 2;

                    if (m_bShowEventSquare)
                    {
                        if (nX >= m_nEventX && nY >= m_nEventY && nX <= m_nEventX + m_nSquareDrawWidth && nY <= m_nEventY + m_nSquareDrawHeight)
                        {
                            RegisterKill();                        
                        }
                        else
                        {
                            SoundEffects.PlayClickSound();
                            m_nScore -= 5;
                        }
                    }
                }
                m_bPressedA = true;
            }
            else
            {
                m_bPressedA = false;
            }


            // X restarts the round and B opens the quit dialog, each on release rather than on
            // press.
            if (controllerState.Buttons.X == ButtonState.Pressed)
            {
                m_bPressedX = true;
            }
            else
            {
                if (m_bPressedX)
                {
                    Init();
                }
                m_bPressedX = false;
            }

            if (controllerState.Buttons.B == ButtonState.Pressed)
            {
                m_bPressedB = true;
            }
            else
            {
                if (m_bPressedB)
                {
                    ConfirmQuit.Show = true;
                }
                m_bPressedB = false;
            }

      

            // Each direction moves the reticle 15 pixels and clamps it to the bounds Draw last
            // set.
            if (GamePadUpAndDown.IsItDown4())
            {
                m_nRetY += 15;
                if (m_nRetY > m_nRetBoundsBottom)
                {
                    m_nRetY = m_nRetBoundsBottom;
                }
            }
            if (GamePadUpAndDown.IsItUp4())
            {
                m_nRetY -= 15;
                if (m_nRetY < m_nRetBoundsTop)
                {
                    m_nRetY = m_nRetBoundsTop;
                }
            }

            if (GamePadUpAndDown.IsItLeft4())
            {
                m_nRetX -= 15;
                if (m_nRetX < m_nRetBoundsLeft)
                {
                    m_nRetX = m_nRetBoundsLeft;
                }
            }
            if (GamePadUpAndDown.IsItRight4())
            {
                m_nRetX += 15;
                if (m_nRetX > m_nRetBoundsRight)
                {
                    m_nRetX = m_nRetBoundsRight;
                }
            }
            #endregion

            m_nEventTime += objGameTime.ElapsedGameTime.Milliseconds;

            if (m_bEventsInProgress)
            {
                // When the wait runs out, the square shows and reaction timing starts from zero.
                if (m_nEventPhase == 0)
                {
                    m_nEventTimeWaitToShow -= objGameTime.ElapsedGameTime.Milliseconds;
                    if (m_nEventTimeWaitToShow <= 0)
                    {
                        m_nReactionTime = 0;
                        m_bShowEventSquare = true;
                        m_nEventPhase++;
                    }
                }
                else if (m_nEventPhase == 1)
                {
                    // The show time counts down while reaction time counts up, and the phase ends
                    // when the show time runs out, whether or not the square was hit.
                    m_nEventTimeShowTime -= objGameTime.ElapsedGameTime.Milliseconds;
                    m_nReactionTime += objGameTime.ElapsedGameTime.Milliseconds;

                    if (m_nEventTimeShowTime <= 0)
                    {
                        m_bShowEventSquare = false;
                        m_nEventPhase++;
                    }
                }
                else if (m_nEventPhase == 2)
                {
                    // Phase 2 starts a new event until 20 have been made; after that the phase
                    // stays at 2, so this branch runs every frame while the sound plays only once
                    // and the high score can still rise.
                    if (m_nEventCounter < 20)
                    {
                        CreateNextEvent();
                    }
                    else
                    {
                        if (m_strGameOver.Length == 0)
                        {
                            SoundEffects.PlayBallStart();
                        }
                        m_strGameOver = "-Game Over";
                        if (m_nScore > m_nHighScore)
                        {
                            m_nHighScore = m_nScore;
                        }
                    }
                }
            }


            return 0;
        }



        int m_nRetX;
        int m_nRetY;
        bool m_bPressedA;
        bool m_bPressedB;
        bool m_bPressedY;
        bool m_bPressedX;
        bool m_bPressedLeft;
        bool m_bPressedRight;
        bool m_bPressedUp;
        bool m_bPressedDown;
        int m_nSelectedSquare;

        int m_nRetBoundsLeft;
        int m_nRetBoundsRight;
        int m_nRetBoundsTop;
        int m_nRetBoundsBottom;
   

        /// <summary>
        /// Besides drawing, this recomputes the reticle bounds and button rectangles every frame.
        /// </summary>
        public void Draw(SpriteBatch objSpriteBatch)
        {
           int nImageWidth = m_objSlateTop.Width;    
           int nImageHeight = m_objSlateTop.Height;

              // The board is centered on the screen.
              int nLeft = (Globals.ScreenWidth - nImageWidth) / 2;

              int nTop = (Globals.ScreenHeight - nImageHeight) / 2;
              m_nRetBoundsLeft = nLeft;
              // The right bound takes off the reticle width so the reticle stays on the board.
              m_nRetBoundsRight = nLeft + nImageWidth - m_objReticle.Width;
              m_nRetBoundsTop = nTop;
              m_nRetBoundsBottom = nTop + nImageHeight + m_objReticle.Height;

            if (m_bShowingHelp)
            {
                objSpriteBatch.Draw(m_objGraySquare, new Rectangle(nLeft, nTop, nImageWidth, nImageHeight), Color.White);
            }
            else
            {
                objSpriteBatch.Draw(m_objSlateTop, new Rectangle(nLeft, nTop, nImageWidth, nImageHeight), Color.White);

                // The high score appears only once it is positive.
                if (m_nHighScore > 0)
                {
                    objSpriteBatch.DrawString(myFont, string.Format("Score:{0}, High Score:{1}{2}", m_nScore, m_nHighScore, m_strGameOver), new Vector2(nLeft, nTop - 10), Color.Black);
                    
                }
                else
                {
                    objSpriteBatch.DrawString(myFont, string.Format("Score:{0}{1}", m_nScore, m_strGameOver), new Vector2(nLeft, nTop - 10), Color.Black);
                }
            }

            if (m_bShowEventSquare)
            {
                objSpriteBatch.Draw(m_objSquares[m_nEventColorIndex], new Rectangle(m_nEventX, m_nEventY,
                    m_nSquareDrawWidth, m_nSquareDrawHeight), Color.White);
       
            }

            // This replaces the bottom bound set above, keeping the reticle one reticle height
            // above the row where the buttons start.
            m_nRetBoundsBottom  =  648 - m_objButtons[0].Height - 20 - m_objReticle.Height;

            int nButtonTotalWidth = 0;

            for (int nButton = 0; nButton < m_objButtons.Length; nButton++)
            {
                nButtonTotalWidth += m_objButtons[nButton].Width;
            }
            // Buttons are spaced 20 pixels apart: three 100 pixel buttons give 300 + 40 = 340, so
            // the row starts 170 left of the midpoint.
            nButtonTotalWidth += (m_objButtons.Length - 1) * 20;

            int nScreenMidPoint = Globals.ScreenWidth / 2;
            int nLeftLocation = nScreenMidPoint - (nButtonTotalWidth / 2);

            for (int nButton = 0; nButton < m_objButtons.Length; nButton++)
            {
                objSpriteBatch.Draw(m_objButtons[nButton], new Rectangle(nLeftLocation, 648 - m_objButtons[nButton].Height - 20, m_objButtons[nButton].Width, m_objButtons[nButton].Height), Color.White);
                // TouchIsInRegion tests the rectangles drawn here.
                m_nButtonX[nButton] = nLeftLocation;
                m_nButtonY[nButton] = 648 - m_objButtons[nButton].Height - 20;
                m_nButtonW[nButton] = m_objButtons[nButton].Width;
                m_nButtonH[nButton] = m_objButtons[nButton].Height;
                nLeftLocation += m_objButtons[nButton].Width + 20;
            }


           
            // The reticle is drawn after the square and buttons so it sits on top.
            objSpriteBatch.Draw(m_objReticle, new Rectangle(m_nRetX, m_nRetY, m_objReticle.Width, m_objReticle.Height), Color.White);

 
            // Help lines are centered and stacked downward from y 70 by each line's measured
            // height.
            int nY = 70;
            if (m_bShowingHelp)
            {
                for (int nLine = 0; nLine < m_strHelp.Length; nLine++)
                {
                    Vector2 objDimension = myFont.MeasureString(m_strHelp[nLine]);

                    objSpriteBatch.DrawString(myFont, m_strHelp[nLine], new Vector2((Globals.ScreenWidth - (int)objDimension.X) / 2, nY), Color.White);
                    nY += (int)objDimension.Y;
                }
            }

            // The quit dialog is drawn last so it covers everything else.
            ConfirmQuit.Draw(objSpriteBatch);

        }

        static string[] m_strHelp = new string[]{"Move the reticle over", "rectangles that appear. Press", "the A button to kill them. Do", "not kill red objects that appear.",
                     "Your score depends on your" , "reaction time. You will get", "only 20 objects to kill in a game." };




    }

}
