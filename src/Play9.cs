/*
 * Runs a screen that draws a centered slate with a centered row of button images, reads the
 * gamepad, and hands all input to the shared ConfirmQuit dialog while it is showing. Load must run
 * before Draw, because Draw reads the widths and heights of the loaded textures. Update returns 1
 * only when the quit dialog returns 1, and 0 otherwise. Releasing B opens that dialog.
 * TouchIsInRegion tests a touch against the rectangles held in the four parallel button arrays.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input.Touch;

namespace SylaVio {
    class Play9
    {
        // Play9
        Texture2D m_objSlateTop;
        /// <summary>
        /// Load replaces this with a three-element array, and Draw lays out however many textures
        /// it holds.
        /// </summary>
        Texture2D[] m_objButtons = new Texture2D[2] { null, null };
        /// <summary>
        /// These four arrays are parallel: index n gives one touch rectangle as left, top, width
        /// and height. TouchIsInRegion walks them by the length of this X array.
        /// </summary>
        int [] m_nButtonX = new int[2];
        int [] m_nButtonY = new int[2];
        int[] m_nButtonW = new int[2];
        int[] m_nButtonH = new int[2];

        /// <summary>
        /// Each flag records that its input was held on an earlier Update, so an action can fire on
        /// release instead of on every frame the button stays down.
        /// </summary>
        bool m_bPressedA;
        bool m_bPressedB;
        bool m_bPressedY;
        bool m_bPressedX;
        bool m_bPressedLeft;
        bool m_bPressedRight;
        bool m_bPressedUp;
        bool m_bPressedDown;

        int m_nSelectedSquare;

        public void Load(ContentManager objContentManager) {
            // Play9
            m_objSlateTop = objContentManager.Load<Texture2D>("Concentration\\SlateTop");
            m_objButtons = new Texture2D[3];
            m_objButtons[0] = objContentManager.Load<Texture2D>("Concentration\\SelectButton");
            m_objButtons[1] = objContentManager.Load<Texture2D>("TicTacToe\\TicButtonB");
            m_objButtons[2] = objContentManager.Load<Texture2D>("TicTacToe\\TicButtonX");

        }

        /// <summary>
        /// Returns the 1-based index of the first rectangle that contains the touch, edges
        /// included, or 0 if none does. For example, a touch inside rectangle 0 returns 1.
        /// </summary>
        public int TouchIsInRegion(TouchLocation touch) {
            for (int n = 0; n < m_nButtonX.Length; ++n) {
                if (touch.Position.X >= m_nButtonX[n] && touch.Position.Y >= m_nButtonY[n] && 
                    touch.Position.X <= m_nButtonX[n] + m_nButtonW[n] && touch.Position.Y <= m_nButtonY[n] + m_nButtonH[n]) {
                    return n + 1;
                }
            }

            return 0;
        }

        public int TouchIsOnPuzzleSquare(TouchLocation touch) {
            return 0;
        }

        public int Update(GameTime objGameTime) {
            int n;
            // Is Quit dialog up
            if (ConfirmQuit.Show) {
                n = ConfirmQuit.Update(objGameTime);
                // A result of 1 from the dialog is passed up as 1. Any other result keeps this
                // screen running with 0.
                if (n == 1) return 1;

                return 0;
            }

            GamePadState gamePadState = GamePad.GetState(Globals.PlayerInd);
            if (gamePadState.Buttons.A == ButtonState.Pressed) m_bPressedA = true;
            else if (m_bPressedA == true) {
            }
            if (gamePadState.Buttons.X == ButtonState.Pressed) {
                m_bPressedX = true;
            }
            else {
                if (m_bPressedX == true) {
                }
                m_bPressedX = false;
            }

            // B acts on release: the press sets the flag, and the first Update after it is let go
            // shows the quit dialog and clears the flag, so the dialog opens once.
            if (gamePadState.Buttons.B == ButtonState.Pressed) m_bPressedB = true;
            else if (m_bPressedB == true) {
                ConfirmQuit.Show = true;
                m_bPressedB = false;
            }

            // Each direction flag follows the helper's held check: it is set while held and
            // cleared as soon as the helper reports not held.
            if (GamePadUpAndDown.IsItDown2() == true) {
                if (m_bPressedDown == false) {
                    m_bPressedDown = true;
                }
            } else {
                m_bPressedDown = false;
            }
            if (GamePadUpAndDown.IsItUp2() == true) {
                if (m_bPressedUp == false) {
                    m_bPressedUp = true;
                }
            } else {
                m_bPressedUp = false;
            }

            if (GamePadUpAndDown.IsItLeft2() == true) {
                if (m_bPressedLeft == false) {
                    m_bPressedLeft = true;
                }
            } else {
                m_bPressedLeft = false;
            }
            if (GamePadUpAndDown.IsItRight2() == true) {
                if (m_bPressedRight == false) {
                    m_bPressedRight = true;
                }
            } else {
                m_bPressedRight = false;
            }

            return 0;
        }

        public void Draw(SpriteBatch objSpriteBatch) {
            int nSlateWidth = m_objSlateTop.Width;
            int nSlateHeight = m_objSlateTop.Height;
            int nSlateX = (Globals.ScreenWidth - nSlateWidth) / 2;
            int nSlateY = (Globals.ScreenHeight - nSlateHeight) / 2;
            objSpriteBatch.Draw(m_objSlateTop, new Rectangle(nSlateX, nSlateY, nSlateWidth, nSlateHeight), Color.White);

            int nTextwidth = 0;
            for (int n = 0; n < m_objButtons.Length; ++n)
            {
                nTextwidth += m_objButtons[n].Width;
            }

            // Adds a 20-pixel gap between neighbouring buttons, so there is one fewer gap than
            // buttons.
            nTextwidth += (m_objButtons.Length - 1) * 20;
            int nScreenCenterX = Globals.ScreenWidth / 2;

            // Centers the row. With three 100-pixel buttons the row is 340 wide, so on a 1280-wide
            // screen it starts at 640 - 170 = 470.
            int nStartX = nScreenCenterX - (nTextwidth / 2);

            for (int n = 0; n < m_objButtons.Length; ++n)
            {
                // Each button's bottom edge sits 20 pixels above y = 648, so buttons of different
                // heights share a baseline.
                objSpriteBatch.Draw(m_objButtons[n], new Rectangle(nStartX, 648 - m_objButtons[n].Height - 20, m_objButtons[n].Width, m_objButtons[n].Height), Color.White);
                nStartX += m_objButtons[n].Width + 20;
            }

            // Drawn last so the quit dialog appears over the slate and buttons.
            ConfirmQuit.Draw(objSpriteBatch);
        }
    }
}
