/*
 * Shows a centred quit-confirmation image while the public Show flag is set, and turns gamepad A
 * and B releases into a result for the caller. Each button acts on the first update in which it is
 * up after having been seen down, so a held button does nothing until it is let go. The caller
 * sets Show, and Update clears it when either button is released.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SylaVio
{
    class ConfirmQuit
    {
        #region Data Members
        static Texture2D m_objConfirmQuit;
        /// <summary>
        /// Remember that a button was down in an earlier update, so its release can be detected.
        /// </summary>
        static bool m_bPressedA = false, m_bPressedB = false;
        public static bool Show = false;
        #endregion

        #region Methods
        public static void Load(ContentManager objContentManager)
        {
            m_objConfirmQuit = objContentManager.Load<Texture2D>("MainMenuObjects\\ConfirmQuit");
        }
        public static void Draw(SpriteBatch objSpriteBatch)
        {
            if (Show)
            {
                int nWidth = m_objConfirmQuit.Width;
                int nHeight = m_objConfirmQuit.Height;
                // Centres the image on the screen using integer halves of the leftover width and
                // height.
                int nX = (Globals.ScreenWidth - nWidth) / 2;
                int nY = (Globals.ScreenHeight - nHeight) / 2;

                objSpriteBatch.Draw(m_objConfirmQuit, new Rectangle(nX, nY, nWidth, nHeight), Color.White);

            }
        }

        /// <summary>
        /// Returns 1 when A is released (quit confirmed) and 0 otherwise. Releasing B also hides
        /// the dialog but reports 0, the same as no input. A is checked first, so if both are
        /// released in one update, A's result is returned.
        /// </summary>
        public static int Update(GameTime objGameTime)
        {
            if (Show)
            {
                GamePadState objGamePadState = GamePad.GetState(Globals.PlayerInd);
                if (objGamePadState.Buttons.A == ButtonState.Pressed)
                {
                    m_bPressedA = true;
                }
                else
                {
                    if (true == m_bPressedA)
                    {
                        m_bPressedA = false;
                        if (Show)
                        {
                            Show = false;
                            return 1;
                        }
                    }
                }
                if (objGamePadState.Buttons.B == ButtonState.Pressed)
                {
                    m_bPressedB = true;
                }
                else
                {
                    if (true == m_bPressedB)
                    {
                        m_bPressedB = false;
                        if (Show)
                        {
                            Show = false;
                            return 0;
                        }
                    }
                }
            }
            return 0;
        }
        #endregion
    }
}
