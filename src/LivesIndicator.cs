/*
 * Draws the remaining lives as a row of ball sprites, with all state in static fields so one
 * shared indicator serves the game. Load fills the same twelve texture slots that Ball uses.
 * Update flips random balls between their two frames every half second and steps the fifth ball
 * through its four cloud frames, and Draw shows one ball per life. Ball reads Lives when choosing
 * its bounce sound.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SylaVio
{
    class LivesIndicator
    {

        private static Texture2D[] m_objBalls = new Texture2D[12];
        /// <summary>
        /// Frame offset added to each life's base slot i*2: 0 or 1 for the first four, 0 to 3 for
        /// the fifth, whose slots run from 8 to 11.
        /// </summary>
        private static int[] m_nBallBlinkExtra = new int[5];
        
        public static int Lives
        {
            get
            {
                return LivesIndicator.m_nLives;
            }
            set
            {
                LivesIndicator.m_nLives = value;
            }
        }
        /// <summary>
        /// Unload Ball Data
        /// </summary>
        public static void Unload()
        {
            for (int i = 0; i < 5; ++i)
            {
                m_objBalls[i * 2] = null;
                m_objBalls[i * 2 + 1] = null;

            }
            m_objBalls[10] = null;
            m_objBalls[11] = null;
        }

        /// <summary>
        /// Load the ball data
        /// </summary>
        /// <param name="objContentManager"></param>
        public static void Load(ContentManager objContentManager)
        {
            //Load the ball textures
            for (int i = 0; i < 5; ++i)
            {
                m_objBalls[i * 2] = objContentManager.Load<Texture2D>("Balls\\Ball" + (i + 1) + "1");
                m_objBalls[i * 2 + 1] = objContentManager.Load<Texture2D>("Balls\\Ball" + (i + 1) + "2");

            }
            m_objBalls[10] = objContentManager.Load<Texture2D>("Balls\\Ball53");
            m_objBalls[11] = objContentManager.Load<Texture2D>("Balls\\Ball54");
        }
        
        private static int m_nBlinkTime = 0 ;
        /// <summary>
        /// Starts at five; Draw reads one blink offset per life, so the five offsets cap how many
        /// lives can be shown.
        /// </summary>
        private static int m_nLives = 5;

        public static void Draw(SpriteBatch spriteBatch)
        {
            //Draw balls
            int nW = m_objBalls[0].Width;
            int nH = m_objBalls[0].Height;

            for (int i = 0; i < m_nLives ; ++i)
            {
                // Balls are centred at y 72 and start at x 128, each texture width plus 10 pixels
                // apart; with 30-pixel textures the centres fall at 128, 168, 208 and so on.
                spriteBatch.Draw(m_objBalls[i * 2 + m_nBallBlinkExtra[i]],
                                                        new Rectangle(128 + i * (nW + 10) - nW / 2,
                                                        72 - nH / 2, nW, nH),
                                                        Color.White);

            }
        }
        
        public static void Update(GameTime gameTime)
        {
            m_nBlinkTime += gameTime.ElapsedGameTime.Milliseconds;
            // Fires after more than 500 ms of accumulated game time.
            if (m_nBlinkTime > 500)
            {
                m_nBlinkTime = 0;
                Random rand = new Random();

                //Invert a ball
                int nIndex = 0;
                do
                {
                    // Next(0, 7) yields 0 to 6, and values above 3 are drawn again, so only the
                    // first four two-frame balls blink.
                    nIndex = rand.Next(0, 7);
                } while (nIndex > 3);

                // XOR flips the chosen ball between its first and second frame.
                LivesIndicator.m_nBallBlinkExtra[nIndex] ^= 1;

                //Update Cloud too
                LivesIndicator.m_nBallBlinkExtra[4] = (LivesIndicator.m_nBallBlinkExtra[4] + 1) & 3;


            }

        }
    }
}
