/*
 * Keeps one shared timer that, while on, advances a counter every 300 ms of game time and draws
 * the matching one of 19 loaded frames at a fixed spot. Load must run before Draw. TimerOut turns
 * true after 19 ticks, at least 19 × 300 = 5700 ms after it is switched on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input.Touch;

namespace SylaVio {
    class Timer {
        static Texture2D[] m_objTimer = new Texture2D[20];

        static int m_nTimerValue;
        static int m_nTimerTime;
        static int m_nTimePerTick = 300;

        static bool m_bTimerOn = false;
        static public bool TimerOn {
            get {
                return m_bTimerOn;
            }
            set {
                // Any assignment, on or off, restarts the counter and the partial tick from zero.
                m_nTimerTime = m_nTimerValue = 0;
                m_bTimerOn = value;
            }
        }

        static public void Reset() {
            m_nTimerValue = m_nTimerTime = 0;
            m_bTimerOn = false;
        }
        static public bool TimerOut
        {
            get {
                return m_nTimerValue >= 19;
            }
        }

        static public void Unload() {
            for (int n = 0; n < 19; ++n) {
                m_objTimer[n] = null;
            }
        }

        static public void Load(ContentManager objContentManager) {
            for (int n = 0; n < 19; ++n) {
                m_objTimer[n] = objContentManager.Load<Texture2D>("Timer\\Timer" + (n+1));
            }
        }
        static public void Update(GameTime gameTime) {
            if (m_bTimerOn == true) {
                m_nTimerTime += gameTime.ElapsedGameTime.Milliseconds;
                // The carry-over is dropped when a tick fires. With 17 ms frames, a tick fires at
                // 306 ms and the extra 6 ms are lost.
                if (m_nTimerTime >= m_nTimePerTick) {
                    m_nTimerTime = 0;
                    ++m_nTimerValue;
                }
            }
        }

        static public void Draw(SpriteBatch spriteBatch) {
            if (m_bTimerOn == true) {
                int val = m_nTimerValue;
                // Clamps to 0..18 because only slots 0 to 18 are loaded, while the counter keeps
                // rising past 18.
                if (val < 0) val = 0;
                else if (val > 18) val = 18;

                spriteBatch.Draw(m_objTimer[val], new Rectangle(128, 95, m_objTimer[0].Width, m_objTimer[0].Height), Color.White);
            }
        }
    }
}
