/*
 * Shows a modal trial-mode prompt as a centered texture and reports the player's answer from the
 * active gamepad. Its state is static and shared: MainMenu sets Show to open it. While Show is
 * set, Update returns 1 on the frame A is released and 0 otherwise, hiding the prompt when A or B
 * is released. Load must run before Draw is called with Show set.
 */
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
    class TrialMode
    {
        private static Texture2D m_objConfirmQuit;
        public static bool Show = false;
        /// <summary>
        /// Latches, so each choice fires once, on release rather than on press.
        /// </summary>
        private static bool m_bPressedA = false;
        private static bool m_bPressedB = false;
        

        public static void Load(ContentManager objContentManager)
        {
            m_objConfirmQuit = objContentManager.Load<Texture2D>("MainMenuObjects\\TrialMode");
        }
        public static void Draw(SpriteBatch objSpriteBatch)
        {
            if (Show)
            {
                int nWidth = m_objConfirmQuit.Width;
                int nHeight = m_objConfirmQuit.Height;
                int nX = (Globals.ScreenWidth - nWidth) / 2;
                int nY = (Globals.ScreenHeight - nHeight) / 2;
                objSpriteBatch.Draw(m_objConfirmQuit, new Rectangle(nX, nY, nWidth, nHeight), Color.White);
            }
        }

        public static int Update(GameTime objGameTime)
        {
            if (Show)
            {
                GamePadState mPadState = GamePad.GetState(Globals.PlayerInd);
                GamePadButtons objButtons = mPadState.Buttons;
                // A is checked first, so if both buttons are released on the same frame, A wins
                // and B stays latched.
                if (objButtons.A == ButtonState.Pressed)
                {
                    m_bPressedA = true;
                }
                else if (m_bPressedA)
                {
                    m_bPressedA = false;
                    if (Show)
                    {
                        Show = false;
                        return 1;
                    }
                }
                if (mPadState.Buttons.B == ButtonState.Pressed)
                {
                    m_bPressedB = true;
                }
                else if (m_bPressedB)
                {
                    // B dismisses with 0, which the caller cannot tell apart from no answer yet;
                    // only Show turning false reveals that the prompt closed.
                    m_bPressedB = false;
                    if (Show)
                    {
                        Show = false;
                        return 0;
                    }
                }
            }
            return 0;
        }
    }
}
