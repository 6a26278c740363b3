/*
 * Holds the player's cannon as shared static state: an aim angle clamped between 0 and a quarter
 * turn, a launch force that sweeps back and forth between 1 and 4, and a fade level for the
 * sprite. Update steps the force sweep, reads the gamepad to turn the barrel and advances any fade
 * on a 100 ms clock. Draw also advances the fade each frame, then renders the barrel and a force
 * bar whose height follows the force. Load must run before Draw, and Init resets every value
 * except the textures.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SylaVio
{
    class Cannon
    {
        #region Data Members
        /// <summary>
        /// Aim angle in radians, kept within 0 to π/2 by the Rotation setter; Play7 launches along
        /// (sin, −cos) of it, so 0 fires straight up and π/2 fires to the right.
        /// </summary>
        private static float m_fRotation = 0;
        /// <summary>
        /// Launch force, kept in 1 to 4 by the Force setter; Draw turns it into a bar 100 to 400
        /// pixels tall.
        /// </summary>
        private static float m_fForce = 1;
        /// <summary>
        /// Per-step change of Force; Update flips its sign when Force reaches either bound.
        /// </summary>
        private static float m_fForceDir = 0.04f;
        /// <summary>
        /// Milliseconds gathered since the last force step.
        /// </summary>
        private static int m_nForceTime = 0;
        private static Texture2D m_objCannon;
        private static Texture2D m_objGreenBar;
        private static bool m_bTouchDown = false;
        /// <summary>
        /// Draw and Update test m_bFadeIn before m_bFadeOut, so if both flags are set the sprite
        /// fades in.
        /// </summary>
        private static bool m_bFadeOut = false;
        private static bool m_bFadeIn = false;
        /// <summary>
        /// Fade level from 0 to 255, used for all four colour channels; 255 is fully shown.
        /// </summary>
        private static int m_nFadeValue = 0;
        /// <summary>
        /// Milliseconds gathered toward the next 100 ms fade step in Update.
        /// </summary>
        private static int m_nFadeTime;
        #endregion

        #region Methods

        public static void Init()
        {
            m_bTouchDown = false;
            m_fRotation = 0;
            m_fForce = 1;
            m_fForceDir = 0.04f;
            m_nForceTime = 0;
            m_nFadeTime = 0;
            m_bFadeOut = m_bFadeIn = false;
            m_nFadeValue = 0;
        }
        public static bool FadingIn
        {
            // Starting a fade-in cancels any fade-out and restarts from 0, so the sprite goes from
            // invisible to full in eleven steps of 25 (0, 25 … 250, then 275 clamped to 255).
            set
            {
                m_bFadeOut = false;
                m_nFadeValue = 0;
                m_nFadeTime = 0;
                m_bFadeIn = value;
            }
            get
            {
                return m_bFadeIn;
            }
        }

        public static bool FadingOut
        {
            // Starting a fade-out jumps to full 255 without clearing m_bFadeIn. The fade-out flag
            // stays set when the level reaches 0, so the cannon stays invisible until FadingIn is
            // set.
            set
            {
                m_nFadeValue = 255;
                m_nFadeTime = 0;
                m_bFadeOut = value;
            }
            get
            {
                return m_bFadeOut;
            }
        }

        public static float Force
        {
            get
            {
                return m_fForce;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected; Update relies on the clamp
                // landing exactly on 1 or 4 to know when to reverse.
                m_fForce = value;
                if (m_fForce < 1.0f) m_fForce = 1.0f;
                else if (m_fForce > 4.0f) m_fForce = 4.0f;
            }
        }
    
        public static float Rotation
        {
            get
            {
                return m_fRotation;
            }
            set
            {
                // Clamped to 0 to π/2; Math.PI is a double, so the bound is cast back to float.
                m_fRotation = value;
                if (m_fRotation > Math.PI * 0.5f) m_fRotation = (float)(Math.PI * 0.5f);
                else if (m_fRotation < 0) m_fRotation = 0f;
            }
        }

        public static void Unload()
        {
            m_objCannon = null;
            m_objGreenBar = null;
        }

        public static void Load(ContentManager contentManager)
        {
            m_objCannon = contentManager.Load<Texture2D>("Cannon");
            m_objGreenBar = contentManager.Load<Texture2D>("GreenBar");
        }

        public static void Draw(SpriteBatch spriteBatch)
        {
            // The fade is stepped here once per drawn frame, as well as every 100 ms in Update, so
            // its speed also depends on frame rate.
            Color color = Color.White;
            if (true == m_bFadeIn)
            {
                m_nFadeValue += 25;
                if (m_nFadeValue >= 255)
                {
                    m_nFadeValue = 255;
                    m_bFadeIn = false;
                }
                // A Color with all four channels at the fade level scales the whole sprite; for
                // example, 125 gives about half strength.
                color = new Color(m_nFadeValue, m_nFadeValue, m_nFadeValue, m_nFadeValue);
            }
            else if (true == m_bFadeOut)
            {
                m_nFadeValue -= 25;
                if (m_nFadeValue <= 0)
                {
                    m_nFadeValue = 0;
                }
                color = new Color(m_nFadeValue, m_nFadeValue, m_nFadeValue, m_nFadeValue);
            }
            // Draws the barrel at the pivot (145, 631), rotating about texture point (44, 94);
            // Play7 places new balls 100 pixels from the same pivot.
            spriteBatch.Draw(m_objCannon, new Vector2(145, 631), null, color, m_fRotation, new Vector2(44, 94), 1.0f, SpriteEffects.None, 0);
            int nWidth = m_objGreenBar.Width;
            // Bar height is Force × 100, so Force 2.5 gives 250 pixels. The bar grows upward
            // because nY subtracts the height from a fixed base above the cannon.
            int nHeight = ((int)(m_fForce * 100));
            int nX = 128 + nWidth / 2;
            int nY = 641 - m_objCannon.Height - nHeight;
            spriteBatch.Draw(m_objGreenBar, new Rectangle(nX, nY, nWidth, nHeight), color);
        }

        /// <summary>
        /// Sets Rotation from a screen point measured against the bottom-left corner (0,
        /// ScreenHeight). Atan(dy/dx) is the elevation above horizontal, and the result is π/2
        /// minus it, so (100, ScreenHeight − 100) gives atan(1) = π/4 and Rotation π/4. A dx of 0
        /// with dy above 0 divides to +infinity, giving Rotation 0. A point where exactly one of dx
        /// and dy is negative yields a negative angle, which is clamped to 0 elevation, giving
        /// Rotation π/2.
        /// </summary>
        public static void CalcCannonRotation(int x, int y)
        {
            double dy = (double)(Globals.ScreenHeight - y);
            int dx = (int)(1.0f * x);
            double rotation = Math.Atan(dy / (double)dx);
            double max = MathHelper.PiOver2;
            if (rotation < 0) rotation = 0;
            else if (rotation > max) rotation = max;
            Rotation = (float)(max - rotation);
        }

        /// <summary>
        /// True when the point lies within 200 pixels of the bottom-left corner. The distance is
        /// truncated to int before comparing, so (120, ScreenHeight − 160) is exactly 200 and
        /// returns false.
        /// </summary>
        public static bool InCannonArea(int x, int y)
        {
            int dx = x;
            int dy = Globals.ScreenHeight - y;
            int dist = (int)Math.Sqrt(dx * dx + dy * dy);
            if (dist < 200)
            {
                return true;
            }
            return false;
        }

        public static void Update(GameTime gameTime)
        {
            // Force advances one step once more than 10 ms have gathered. The counter is then
            // zeroed, so any surplus is dropped and a long frame still moves Force by only one
            // step.
            m_nForceTime += gameTime.ElapsedGameTime.Milliseconds;
            if (m_nForceTime > 10)
            {
                m_nForceTime = 0;
                // The setter clamps, so 3.98 + 0.04 lands on 4.0 and the direction turns to −0.04
                // in the same step.
                Force += m_fForceDir;
                if (m_fForce <= 1.0f || m_fForce >= 4.0f)
                {
                    m_fForceDir = -m_fForceDir;
                }
            }

            GamePadState objGamePadState = GamePad.GetState(Globals.PlayerInd); 
            // Right-hand input is tested first, so it wins if both directions are held. Past 0.7
            // (or with the D-pad) the barrel turns 0.02 rad per update, between 0.2 and 0.7 it
            // turns 0.01 rad, and the Rotation setter clamps the result.
            if (objGamePadState.ThumbSticks.Right.X > 0.7f || objGamePadState.ThumbSticks.Left.X > 0.7f ||
                objGamePadState.DPad.Right == ButtonState.Pressed)
            {
                Rotation += 0.02f;
            }
            else if (objGamePadState.ThumbSticks.Right.X > 0.2f || objGamePadState.ThumbSticks.Left.X > 0.2f)
            {
                Rotation += 0.01f;
            }
            else if (objGamePadState.ThumbSticks.Right.X < -0.7f || objGamePadState.ThumbSticks.Left.X < -0.7f
                || objGamePadState.DPad.Left == ButtonState.Pressed)
            {
                Rotation -= 0.02f;
            }
            else if (objGamePadState.ThumbSticks.Right.X < -0.2f || objGamePadState.ThumbSticks.Left.X < -0.2f)
            {
                Rotation -= 0.01f;
            }

            m_nFadeTime += gameTime.ElapsedGameTime.Milliseconds;
            // Unlike the force step, this loop keeps the remainder and can apply several 100 ms
            // fade steps in one long update.
            while (m_nFadeTime > 100)
            {
                m_nFadeTime -= 100;
                if (m_bFadeIn)
                {
                    m_nFadeValue += 25;
                    if (m_nFadeValue >= 255) 
                    {
                        m_nFadeValue = 255;
                        m_bFadeIn = false;
                    }
                }
                else if (m_bFadeOut)
                {
                    m_nFadeValue -= 25;
                    if (m_nFadeValue <= 0)
                    {
                        m_nFadeValue = 0;
                    }
                }
            }
        }
        #endregion
    }
}
