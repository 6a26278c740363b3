/*
 * Loads 52 card-face textures and one wood texture into a static array shared by all callers, and
 * draws any of them at a percentage of its size. Load must run before Draw, and Unload drops the
 * references.
 */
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
    internal class Cards
    {


        /// <summary>
        /// Indexes 0 to 51 hold the card faces, and index 52 holds the wood texture, so the array
        /// has 53 slots.
        /// </summary>
        private static Texture2D[] m_objCards = new Texture2D[53];

      

        public static void Load(ContentManager objContentManager)
        {
            for (int nCard = 0; nCard < 52; nCard++)
            {
                m_objCards[nCard] = objContentManager.Load<Texture2D>(string.Format("Cards\\Standard{0}", nCard));
            }
            m_objCards[52] = objContentManager.Load<Texture2D>("Cards\\Wood");

          
        }


        public static void Unload()
        {
            for (int nCard = 0; nCard < 52; nCard++)
            {
                m_objCards[nCard]=null;
            }
            m_objCards[52]=null;
        }

        public static void Draw( SpriteBatch objSpriteBatch, int nCard, int x, int y, int nScalePercentage)
        {
            // The size is scaled with integer math, which truncates: a 150 pixel wide card at 75
            // percent gives 11250 / 100 = 112 pixels.
            objSpriteBatch.Draw(m_objCards[nCard], new Rectangle(x, y, (m_objCards[nCard].Width * nScalePercentage) / 100,
                    (m_objCards[nCard].Height *nScalePercentage) / 100 ), Color.White);
        }


    }
}
