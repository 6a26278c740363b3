/*
 * Shows a centered overlay image while Show is true and turns gamepad button releases into a
 * one-shot answer. Update acts on a release that follows a press, so holding a button does nothing
 * until it is let go. Releasing A hides the overlay and returns 1; releasing B hides it and
 * returns 0. Load must run before Draw, since Draw reads the texture's size.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion


namespace SylaVio
{
    class Insurance
    {
        public static bool Show = false;
        static Texture2D m_objInsurance;
        public static void Load(ContentManager objContentManager)
        {
            m_objInsurance = objContentManager.Load<Texture2D>("Blackjack\\Insurance");
        }

        static bool m_bPressedA = false;
        static bool m_bPressedB = false;

        public static void Draw(SpriteBatch objSpriteBatch)
        {
            if (!Show)
                return;
            int nWidth = m_objInsurance.Width;
            int nHeight = m_objInsurance.Height;
            // Centers the image; a 400-pixel-wide texture on the 1280-pixel screen starts at x
            // 440.
            int nX = (Globals.ScreenWidth - nWidth) / 2;
            int nY = (Globals.ScreenHeight - nHeight) / 2;
            objSpriteBatch.Draw(m_objInsurance, new Rectangle(nX, nY, nWidth, nHeight), Color.White);
        }
        public static int Update(GameTime objGameTime)
        {
            if (!Show)
                return 0;
            GamePadState g;
            g = GamePad.GetState(Globals.PlayerInd);
            if (g.Buttons.A == ButtonState.Pressed)
                m_bPressedA = true;
            else if (m_bPressedA)
            {
                m_bPressedA = false;
                if (Show)
                {
                    Show = false;
                    return 1;
                }
            }
            if (g.Buttons.B == ButtonState.Pressed)
                m_bPressedB = true;
            else if (m_bPressedB)
            {
                m_bPressedB = false;
                if (Show)
                {
                    Show = false;
                    return 0;
                }
            }
            return 0;
        }
    }
}
