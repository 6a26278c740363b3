/*
 * Runs the game-selection menu: a splash image until any pad presses Start, then a 3x3 grid of
 * game icons with an empty center cell, moved through and chosen with the gamepad. Update is
 * polled once per frame and returns a code the caller acts on: 0 to stay, 1..8 for the chosen
 * game, 100 when quitting is confirmed and 200 for credits. While the guide or one of the static
 * ConfirmQuit and TrialMode prompts is up, Update passes input to it instead of the menu. Draw
 * pulses the selected icon and lays out the button row; trial mode adds a purchase button and lock
 * badges.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace SylaVio
{
    class MainMenu
    {
        /// <summary>
        /// Indexed by game number, which is the grid cell with the empty center removed, so cells
        /// 5..8 are games 4..7. A true entry blocks that game and draws a lock over it while
        /// Guide.IsTrialMode holds. Update and Draw only read the first eight entries.
        /// </summary>
        private static bool[] m_bLocked = new bool[] { false, false, false, true, false, true, true, false, false, false, false };
        /// <summary>
        /// Names drawn above the grid for the selected game, looked up by the same game number as
        /// m_bLocked.
        /// </summary>
        private static String[] m_strGameName = new String[] { "Blackjack", "Slider Puzzle", "Tic Tac Toe", "Concentration", "Reaction", "Skeet", "Dodger", "Pong", "Dodger" };
        private Texture2D m_objMainMenuImage, m_objGameRectangle, m_objMainMenuTitle, m_objSplash, m_objLockIcon;
        /// <summary>
        /// Icon slots are filled by Load. Draw reads slots 0..7 through its running count of drawn
        /// cells.
        /// </summary>
        private Texture2D[] m_objButtons = new Texture2D[3], m_objGameIcons = new Texture2D[9];
        SpriteFont m_objFont;
        private int m_nSelectedGame;
        /// <summary>
        /// Scale applied only to the selected icon. Update walks it between roughly 0.9 and 1.1 to
        /// make it pulse.
        /// </summary>
        private float m_fShrinkFactor = 1;
        private float m_fShrinkDir = -0.02f;
        private int m_nShrinkTime = 0;
        private int m_nTouchOnGame = -1;
        /// <summary>
        /// Hit rectangles for TouchIsInRegion, one per slot, with width and height measured from
        /// the X/Y corner.
        /// </summary>
        private int[] m_nObjectX = new int[11], m_nObjectY = new int[11], m_nObjectW = new int[11], m_nObjectH = new int[11];
        /// <summary>
        /// Latch flags. A press sets the flag, and the action fires on the first frame the button
        /// is seen released, so one press fires once.
        /// </summary>
        private bool m_bPressedA = false;
        private bool m_bPressedB = false;
        private bool m_bPressedY = false;
        private bool m_bPressedX = false;
        private bool m_bPressedLeft = false;
        private bool m_bPressedRight = false;
        private bool m_bPressedUp = false;
        private bool m_bPressedDown = false;
        /// <summary>
        /// While true, Update only waits for Start, and Draw covers the menu with the splash image.
        /// </summary>
        private bool m_bSplashing = true;

        //Starting menu
        public MainMenu()
        {

        }

        //Not starting menu
        public MainMenu(bool bSplashing, int nSelectedGame)
        {
            // The value is a grid cell 0..8 read row by row, where 4 is the empty center that Draw
            // never highlights.
            m_nSelectedGame = nSelectedGame;
            m_bSplashing = bSplashing;
        }

        public void Init()
        {
            // Clears the latches so a flag left set from an earlier visit cannot fire an action on
            // the first release seen here. It also hides the quit prompt.
            m_nTouchOnGame = -1;
            ConfirmQuit.Show = false;
            m_bPressedA = m_bPressedB = m_bPressedY = m_bPressedX = false;
            m_bPressedLeft = m_bPressedRight = m_bPressedUp = m_bPressedDown = false;
        }

        public void Load(ContentManager objContentManager)
        {
            m_objLockIcon = objContentManager.Load<Texture2D>("MainMenuObjects\\LockIcon");
            m_objFont = objContentManager.Load<SpriteFont>("SpriteFont2");
            m_objSplash = objContentManager.Load<Texture2D>("SylaVioSlash");
            m_objMainMenuImage = objContentManager.Load<Texture2D>("Backgrounds\\MainMenu");
            m_objGameRectangle = objContentManager.Load<Texture2D>("MainMenuObjects\\MainMenuGameRectangle");
            m_objMainMenuTitle = objContentManager.Load<Texture2D>("MainMenuObjects\\MainMenuTitle");

            // Trial mode needs a fourth slot for the purchase button, so the array is replaced
            // before any slot is loaded. Replacing it after loading would lose the first three
            // textures.
            if (Guide.IsTrialMode)
            {
                m_objButtons = new Texture2D[4];
            }

            m_objButtons[0] = objContentManager.Load<Texture2D>("MainMenuObjects\\MainMenuPlayA");
            m_objButtons[1] = objContentManager.Load<Texture2D>("MainMenuObjects\\MainMenuQuitB");
            m_objButtons[2] = objContentManager.Load<Texture2D>("MainMenuObjects\\MainMenuAboutY");
            if (Guide.IsTrialMode)
            {
                m_objButtons[3] = objContentManager.Load<Texture2D>("MainMenuObjects\\PurchaseButton");
            }

            // Slot i gets GameIcon(i+1) for i from 1 to 7. Slots 0 and 8 both fall to the else
            // branch and load GameIcon1.
            for (int i = 0; i < 9; i++)
            {
                if (i == 1) m_objGameIcons[i] = objContentManager.Load<Texture2D>("MainMenuObjects\\GameIcon2");
                else if (i == 2) m_objGameIcons[i] = objContentManager.Load<Texture2D>("MainMenuObjects\\GameIcon3");
                else if (i == 3) m_objGameIcons[i] = objContentManager.Load<Texture2D>("MainMenuObjects\\GameIcon4");
                else if (i == 4) m_objGameIcons[i] = objContentManager.Load<Texture2D>("MainMenuObjects\\GameIcon5");
                else if (i == 5) m_objGameIcons[i] = objContentManager.Load<Texture2D>("MainMenuObjects\\GameIcon6");
                else if (i == 6) m_objGameIcons[i] = objContentManager.Load<Texture2D>("MainMenuObjects\\GameIcon7");
                else if (i == 7) m_objGameIcons[i] = objContentManager.Load<Texture2D>("MainMenuObjects\\GameIcon8");
                else m_objGameIcons[i] = objContentManager.Load<Texture2D>("MainMenuObjects\\GameIcon1");
            }
        }

        /// <summary>
        /// Returns the 1-based slot of the first rectangle containing the touch, edges included, or
        /// 0 when none does. Where rectangles overlap, the lower slot wins.
        /// </summary>
        public int TouchIsInRegion(TouchLocation touch)
        {
            //check button array
            for (int i = 0; i < m_nObjectX.Length; i++)
            {
                if (touch.Position.X >= m_nObjectX[i] && touch.Position.Y >= m_nObjectY[i]
                    && touch.Position.X <= m_nObjectX[i] + m_nObjectW[i] && touch.Position.Y <= m_nObjectY[i] + m_nObjectH[i])
                {
                    return i + 1;
                }
            }

            return 0;
        }

        public int Update(GameTime objGameTime)
        {
            if (m_bSplashing)
            {
                // Any of the four pads pressing Start claims the session: that pad becomes the
                // active player, and its signed-in gamer, if any, supplies the name and profile.
                // If several pads press Start in the same frame, the loop leaves the
                // highest-numbered one active.
                for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; pi++)
                {
                    GamePadState mPadState = GamePad.GetState(pi);
                    GamePadButtons objButtons = mPadState.Buttons;
                    if (objButtons.Start == ButtonState.Pressed)
                    {
                        Globals.PlayerInd = pi;
                        Globals.gamer = Gamer.SignedInGamers[(pi)];

                        // With nobody signed in on that pad, PlayerName and profile keep their
                        // previous values.
                        if (Globals.gamer != null)
                        {
                            Globals.PlayerName = Globals.gamer.Gamertag;
                            Globals.profile = Globals.gamer.GetProfile();
                        }

                        m_bSplashing = false;
                    }
                }

                // The frame that ends the splash still returns 0, so menu input starts on the next
                // Update.
                return 0;
            }

            // The pulse runs before the overlay checks, so the selected icon keeps pulsing behind
            // the guide and the prompts. Every 200 ms of accumulated time the factor moves by
            // 0.02, and leftover milliseconds are dropped on reset.
            m_nShrinkTime += objGameTime.ElapsedGameTime.Milliseconds;
            if (m_nShrinkTime >= 200)
            {
                m_nShrinkTime = 0;
                m_fShrinkFactor += m_fShrinkDir;
                // Bounce: a step that leaves the 0.9..1.1 band flips the direction and is undone.
                // For example, 0.90 - 0.02 = 0.88 goes back to 0.90, and the next steps climb.
                if (m_fShrinkFactor < 0.9f || m_fShrinkFactor > 1.1f)
                {
                    m_fShrinkDir = -m_fShrinkDir;
                    m_fShrinkFactor += m_fShrinkDir;
                }
            }

            // Input is ignored while the system guide is open, so a button pressed there is not
            // read as a menu action.
            if (Guide.IsVisible)
            {
                return 0;
            }

            // The modal prompts take all input while shown. ConfirmQuit returning 1 becomes the
            // quit code 100.
            if (ConfirmQuit.Show)
            {
                if (ConfirmQuit.Update(objGameTime) == 1) return 100;
                return 0;
            }

            if (TrialMode.Show)
            {
                // A result of 1 from the trial prompt goes straight to the purchase flow.
                if (TrialMode.Update(objGameTime) == 1)
                    Purchase(GamePad.GetState(Globals.PlayerInd));
                return 0;
            }

            GamePadState mPadState1 = GamePad.GetState(Globals.PlayerInd);
            {
                {
                    GamePadButtons objButtons = mPadState1.Buttons;
                    if (objButtons.A == ButtonState.Pressed)
                    {
                        m_bPressedA = true;
                    }
                    else if (m_bPressedA)
                    {
                        // An A release always returns from Update, so B, Y, X and the directions
                        // are not read on that frame.
                        m_bPressedA = false;

                        // Converts the grid cell to a game number by closing the gap left by the
                        // center: cells 0..3 stay the same, and cells 5..8 become 4..7. Returning
                        // nSelectedInd + 1 gives the caller 1..8, because 0 means stay in the
                        // menu.
                        int nSelectedInd = m_nSelectedGame;
                        if (nSelectedInd > 3) nSelectedInd--;

                        // In trial mode, a locked game opens the trial prompt instead of starting.
                        if (Guide.IsTrialMode && m_bLocked[nSelectedInd])
                        {
                            TrialMode.Show = true;
                            return 0;
                        }
                        else return nSelectedInd + 1;
                    }
                }
                if (mPadState1.Buttons.B == ButtonState.Pressed)
                {
                    m_bPressedB = true;
                }
                else if (m_bPressedB)
                {
                    m_bPressedB = false;
                    // A B release only opens the quit prompt; quitting waits for its confirmation.
                    ConfirmQuit.Show = true;
                }

                {
                    GamePadButtons objButtons = mPadState1.Buttons;
                    if (objButtons.Y == ButtonState.Pressed)
                    {
                        m_bPressedY = true;
                    }
                    else if (m_bPressedY)
                    {
                        m_bPressedY = false;
                        return 200; //credits
                    }
                }
                if (mPadState1.Buttons.X == ButtonState.Pressed)
                {
                    m_bPressedX = true;
                }
                else if (m_bPressedX)
                {
                    m_bPressedX = false;
                    // X only opens the purchase flow in trial mode. In a full game the release is
                    // consumed with no effect.
                    if (!Guide.IsVisible && Guide.IsTrialMode)
                    {
                        Purchase(GamePad.GetState(Globals.PlayerInd));
                    }
                }
                // Each direction moves once per press: the move runs only on the first frame the
                // direction is seen, and the flag holds it until release. Down adds a row and
                // wraps from the bottom row to the top, jumping over the center: 1 + 3 = 4 becomes
                // 7, and 7 + 3 = 10 wraps to 1.
                if (GamePadUpAndDown.IsItDown())
                {
                    if (!m_bPressedDown)
                    {
                        m_nSelectedGame += 3;
                        if (m_nSelectedGame == 4) m_nSelectedGame += 3;
                        if (m_nSelectedGame > 8) m_nSelectedGame -= 9;
                        SoundEffects.PlayClickSound();
                    }
                    m_bPressedDown = true;
                }
                else
                {
                    m_bPressedDown = false;
                }
                // Up mirrors down: 7 - 3 = 4 becomes 1, and 2 - 3 = -1 wraps to 8.
                if (GamePadUpAndDown.IsItUp())
                {
                    if (!m_bPressedUp)
                    {
                        m_nSelectedGame -= 3;
                        if (m_nSelectedGame == 4) m_nSelectedGame -= 3;
                        if (m_nSelectedGame < 0) m_nSelectedGame += 9;
                        SoundEffects.PlayClickSound();
                    }
                    m_bPressedUp = true;
                }
                else
                {
                    m_bPressedUp = false;
                }
                // Left steps one column and wraps within the row. Column 0 jumps to column 2 (3
                // becomes 5), and 5 - 1 = 4 skips the center to 3.
                if (GamePadUpAndDown.IsItLeft())
                {
                    if (!m_bPressedLeft)
                    {
                        int nVal = m_nSelectedGame % 3;
                        if (nVal == 0) m_nSelectedGame += 2;
                        else m_nSelectedGame--;
                        if (m_nSelectedGame == 4) m_nSelectedGame--;
                        SoundEffects.PlayClickSound();
                    }
                    m_bPressedLeft = true;
                }
                else
                {
                    m_bPressedLeft = false;
                }
                // Right wraps column 2 back to column 0 (5 becomes 3, and 8 becomes 6), and 3 + 1
                // = 4 skips the center to 5.
                if (GamePadUpAndDown.IsItRight())
                {
                    if (!m_bPressedRight)
                    {
                        int nVal = m_nSelectedGame % 3;
                        if (nVal == 2) m_nSelectedGame -= 2;
                        else m_nSelectedGame++;
                        if (m_nSelectedGame == 4) m_nSelectedGame++;
                        SoundEffects.PlayClickSound();
                    }
                    m_bPressedRight = true;
                }
                else
                {
                    m_bPressedRight = false;
                }

            }

            return 0;
        }

        /// <summary>
        /// Callback for the message box in Purchase. It ends the asynchronous call and discards
        /// whichever button the player chose.
        /// </summary>
        public static void PurchaseWarning(IAsyncResult Result)
        {
            Guide.EndShowMessageBox(Result);
        }

        /// <summary>
        /// Re-reads the signed-in gamer for the active pad on each call, so a sign-in made after
        /// the splash is seen. The marketplace opens only in trial mode for a signed-in gamer with
        /// purchase privilege; every other case shows an alert instead. Both branches do nothing
        /// while the guide is already visible.
        /// </summary>
        public static void Purchase(GamePadState mPadState)
        {
            Globals.gamer = Gamer.SignedInGamers[(Globals.PlayerInd)];

            if (Guide.IsTrialMode && Globals.gamer != null && Globals.gamer.Privileges.AllowPurchaseContent)
            {
                if (!Guide.IsVisible)
                {
                    Guide.ShowMarketplace(Globals.PlayerInd);
                }
            }
            else
            {
                if (!Guide.IsVisible)
                {
                    Guide.BeginShowMessageBox(Globals.PlayerInd,
                        "Purchase Game",
                        "You Must Be Logged Into an Xbox Account with Marketplace Purchase Priveleges and Online Access To Purchase This Game. \n\n Please Try Again", new string[] { "Ok" }, 0, MessageBoxIcon.Alert, PurchaseWarning, null);
                }
            }
        }

        public void Draw(SpriteBatch objSpriteBatch)
        {
            objSpriteBatch.Draw(m_objMainMenuImage, new Rectangle(0, 0, m_objMainMenuImage.Width,
                m_objMainMenuImage.Height), Color.White);

            // Cells take the size of the rectangle texture and are separated by nGap. The whole
            // 3x3 block, three widths plus two gaps, is centered on a point 30 pixels above the
            // screen center.
            int nGap = 20;
            int nX = Globals.ScreenWidth / 2;
            int nY = Globals.ScreenHeight / 2;
            nY -= 30;
            int nWidth = m_objGameRectangle.Width;
            int nHeight = m_objGameRectangle.Height;
            int curInd = 0;
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // Example: with 200-wide cells and nX at 640, the left edge is 640 - 300 - 20
                    // = 320, so the columns start at 320, 540 and 760.
                    int newX = nX - ((nWidth * 3) / 2) - nGap + (j * (nWidth));
                    if (j == 1) newX += nGap; else if (j == 2) newX += nGap * 2;
                    int newY = nY - ((nHeight * 3) / 2) - nGap + (i * (nHeight));
                    if (i == 1) newY += nGap; else if (i == 2) newY += nGap * 2;

                    // The center cell is skipped, so curInd counts only drawn cells and matches
                    // the game number that Update derives from the cell.
                    if (i != 1 || j != 1)
                    {
                        objSpriteBatch.Draw(m_objGameRectangle, new Rectangle(newX, newY, nWidth, nHeight), Color.Gray);
                        int newiX = newX + nWidth / 2;
                        int newiY = newY + nHeight / 2;

                        if (i * 3 + j == m_nSelectedGame)
                        {
                            // The selected icon is scaled around its cell center, and its name is
                            // centered horizontally at y = 72.
                            int nIWidth = (int)(m_objGameIcons[curInd].Width * m_fShrinkFactor);
                            int nIHeight = (int)(m_objGameIcons[curInd].Height * m_fShrinkFactor);
                            objSpriteBatch.Draw(m_objGameIcons[curInd], new Rectangle(newiX - nIWidth / 2, newiY - nIHeight / 2, nIWidth, nIHeight), Color.White);
                            Vector2 objSize = m_objFont.MeasureString(m_strGameName[curInd]);
                            objSpriteBatch.DrawString(m_objFont, m_strGameName[curInd], new Vector2((Globals.ScreenWidth - (int)objSize.X) / 2, 72), Color.Black);
                        }
                        else
                        {
                            objSpriteBatch.Draw(m_objGameIcons[curInd], new Rectangle(newiX - m_objGameIcons[curInd].Width / 2, newiY - m_objGameIcons[curInd].Height / 2, m_objGameIcons[curInd].Width, m_objGameIcons[curInd].Height), Color.White);
                        }

                        // The lock badge sits 10 pixels inside the cell's top-left corner.
                        if (Guide.IsTrialMode && m_bLocked[curInd])
                        {
                            objSpriteBatch.Draw(m_objLockIcon, new Rectangle(newX + 10, newY + 10, m_objLockIcon.Width, m_objLockIcon.Height), Color.Gray);
                        }

                        curInd++;
                    }
                }
            }

            objSpriteBatch.Draw(m_objMainMenuTitle, new Rectangle(128, 72, m_objMainMenuTitle.Width,
                m_objMainMenuTitle.Height), Color.White);

            // All buttons take the size of the first texture. Example with three buttons 100 wide:
            // x = nX - 195 + i * 115, giving nX - 195, nX - 80 and nX + 35.
            nWidth = m_objButtons[0].Width;
            nHeight = m_objButtons[0].Height;
            // The button row sits 20 pixels above a 72-pixel bottom margin.
            int y = Globals.ScreenHeight - 72 - nHeight - 20;
            int objCount = 3;
            if (Guide.IsTrialMode) objCount = 4;
            for (int i = 0; i < objCount; i++)
            {
                int x = nX - ((((nWidth * objCount) / 2) + 45) - (i * (nWidth + 15)));
                objSpriteBatch.Draw(m_objButtons[i], new Rectangle(x, y, nWidth, nHeight), Color.White);
            }

            // The prompts are drawn after the menu so they appear on top. The splash is drawn last
            // so it covers everything, prompts included.
            ConfirmQuit.Draw(objSpriteBatch);
            TrialMode.Draw(objSpriteBatch);

            if (m_bSplashing)
            {
                int nWidth2 = m_objSplash.Width;
                int nHeight2 = m_objSplash.Height;
                int nX2 = (Globals.ScreenWidth - nWidth2) / 2;
                int nY2 = (Globals.ScreenHeight - nHeight2) / 2;
                objSpriteBatch.Draw(m_objSplash, new Rectangle(nX2, nY2, nWidth2, nHeight2), Color.White);
            }
        }
    }
}
