/*
 * Simulates one flying clay target. start picks a random launch angle, a sideways speed for the
 * level, and a launch x in the middle half of the given span. update advances one frame under
 * gravity, moving whole pixels and carrying fractions in accumulators. Draw renders from a static
 * texture table and records the on-screen position, and checkHit tests a point against that last
 * drawn position. The static Load must run before any instance draws.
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
    class ClayPigeon
    {
        /// <summary>
        /// INACTIVE is skipped by update and Draw, ACTIVE flies and can be hit, and HIT plays the
        /// blast frames.
        /// </summary>
        public static int INACTIVE = 0;
        public static int ACTIVE = 1;
        public static int HIT = 2;

        int nState = INACTIVE;
        int nX, nY, nZ;
        int nCount;
        int nBlastCount;
        int nStartX, nStartY;
        int nEndCount;
        float zf, yf, fycollector;
        float xf, fxcollector;
        float gravity;
        float scale;
        float xinc, xcatch;
        /// <summary>
        /// Indices 0–3 hold flight frames and 4–7 hold blast frames. Draw indexes with m_nFrame
        /// plus an offset of 0 or 4.
        /// </summary>
        static Texture2D[] m_objClay = new Texture2D[8];
        static public void Load(ContentManager objContentManager)
        {
            for (int i = 0; i < 4; i++)
            {
                m_objClay[i] = objContentManager.Load<Texture2D>(String.Format("Skeet\\St2clay{0}", i + 1));
                m_objClay[i + 4] = objContentManager.Load<Texture2D>(String.Format("Skeet\\St2clayBlast{0}", i + 1));
            }
        }

        public int getState()
        {
            return nState;
        }

        public void start(int level, int leftx, int rightx, int midscreenx)
        {
            Random rand = new Random();

            // A target already in flight is not restarted.
            if (nState == ACTIVE)
                return;

            m_nFrame = 0;
            m_nExploded = 0;

            // setup the trajectory
            int angle;
            do
            {
                // Masking with 0x1F gives 0–31, so angle is 20–51; the loop retries until it lands
                // in 20–42 degrees.
                angle = (rand.Next() & 0x1F) + 20;
            } while (angle < 20 || angle > 42);

            // Degrees to radians with pi taken as 3.14. Example: 30 degrees gives about 0.523 rad,
            // so with v = 10, zf is about 5.0 and yf about 8.66.
            float r = angle * 3.14f / 180f;
            float v = 10.0f;
            zf = (float)Math.Sin((double)r) * v;    // straight out of the screen. no zooming.
            yf = (float)Math.Cos((double)r) * v;
            nY = nStartY = 32;
            nZ = 0;
            nCount = 0;
            nBlastCount = 0;

            // Sideways speed depends on level. Level 0 is fixed at cos(10°)·2, about 1.97 pixels
            // per frame.
            if (level == 0)
                xf = (float)Math.Cos(10f * 3.14f / 180f) * (v / 5f);
            else if (level == 1)
            {
                int nSpeedDivisor;
                do
                {
                    // (rand & 3)+4 gives 4–7, and the loop keeps only 4 or 5, so level 1 speed is
                    // cos(25°)·10/4 ≈ 2.27 or /5 ≈ 1.81.
                    nSpeedDivisor = (rand.Next() & 3) + 4;
                } while (nSpeedDivisor < 3 || nSpeedDivisor > 5);
                xf = (float)Math.Cos(25 * 3.14 / 180.0) * (v / nSpeedDivisor);
            }
            else
            {
                // The divisor is 3–6 with no retry, so level 2 and above range from about 1.37 to
                // 2.73 pixels per frame.
                int nSpeedDivisor = (rand.Next() & 3) + 3;
                xf = (float)Math.Cos(35 * 3.14 / 180.0) * (v / nSpeedDivisor);
            }

            // Targets launched right of midscreen fly leftwards.
            if (leftx > midscreenx)
                xf = -xf;

            // A quarter of the span is trimmed from each side. Example: leftx 100 and rightx 500
            // give a face region of 100 and an ideal region of 200, so nX is 200–399. The span
            // must be at least 2, or the modulo divides by zero.
            int nAreaBetween = rightx - leftx;
            int nFaceRegion = nAreaBetween / 4;
            int nIdealRegion = nAreaBetween - nFaceRegion - nFaceRegion;
            int nOffsetWithin;
            do
            {
                nOffsetWithin = rand.Next() % nIdealRegion;
            } while (nOffsetWithin > nIdealRegion);
            nX = leftx + nFaceRegion + nOffsetWithin;

            // Flight lasts 70 frames, while scale shrinks from 0.5 toward 0.2.
            nEndCount = 70;
            gravity = 0.2f;
            fycollector = 0;
            fxcollector = 0;
            scale = 0.5f;

            nState = ACTIVE;
        } // start

        int m_nFrame = 0;
        int m_nExploded = 0;

        int nCurrentX;
        int nCurrentY;

        public void update()
        {
            if (nState == INACTIVE)
                return;
            nCount++;
            // Animation frame cycles 0, 1, 2, 3.
            m_nFrame = (m_nFrame + 1) & 0x03;
            // checkHit resets m_nFrame to 0, so a hit target shows one pass of blast frames and
            // goes inactive when the counter wraps back to 0.
            if ((nState == HIT) && (m_nFrame == 0))
            {
                nState = INACTIVE;
                return;
            }

            // Example: at nCount 35, scale is 0.5 − 0.3·35/70 = 0.35.
            scale = 0.5f - 0.30f * nCount / nEndCount;

            // yf starts positive and drops 0.2 per frame, so height rises and then falls. Whole
            // pixels move into nY and the fraction carries over.
            fycollector += yf;
            yf -= gravity;
            while (fycollector >= 1)
            {
                fycollector--;
                nY = nY + 1;
            }
            while (fycollector <= -1)
            {
                fycollector++;
                nY = nY - 1;
            }

            fxcollector += xf;
            while (fxcollector >= 1)
            {
                fxcollector--;
                nX = nX + 1;
            }
            while (fxcollector <= -1)
            {
                fxcollector++;
                nX = nX - 1;
            }

            // After 70 frames the target is moved to x 1100 and deactivated.
            if (nCount > nEndCount) // animation ended, remove
            {
                nX = 1100;
                nState = INACTIVE;
            }
            else if ((nState == HIT) && (nBlastCount >= 10))
            {
                int naux = 10 - nBlastCount + 1;
                if (naux > 10)
                    naux = 10;

                if (nBlastCount >= 10+8)
                {
                    nX = 1100;
                    nState = INACTIVE;
                }
            }
            else if (nCount > nEndCount - 10) // very close to ending
            {
                int lasthit = nState;
                lasthit = ACTIVE;
            }

            // Selects flight frames while active and blast frames otherwise.
            if (nState == ACTIVE)
            {
                m_nExploded = 0;
            }
            else
            {
                m_nExploded = 4;
            }
        } // update

        public int checkHit(int x, int y, int nAccuracy)
        {
            if (nState != ACTIVE)
                return 0;

            // The target centre uses scale from the latest update and position from the last Draw.
            int xwid = (int)(scale * m_objClay[0].Width);
            int yht = (int)(scale * m_objClay[0].Height);
            int cx = nCurrentX + xwid / 2;
            int cy = nCurrentY + yht / 2;
            int xd = x - cx;
            int yd = y - cy;
            // Example: a point 10 px right of and 5 px below centre gives d = 125 and dist ≈ 11.2,
            // which is a hit only if nAccuracy is 12 or more.
            int d = xd * xd + yd * yd;
            float dist = (float)Math.Sqrt((double)d);
            if (dist < nAccuracy)
            {
                // Only an active target can be hit, and only once; the frame reset starts the
                // blast sequence.
                nState = HIT;
                m_nFrame = 0;
                return 1;
            }
            return 0;
        } // checkHit

        public void Draw(SpriteBatch objSpriteBatch, int yo)
        {
            if (true == (nState != INACTIVE))
            {
                nCurrentX = nX;
                // nY grows upward, so screen y is yo minus the height, lifted a further 50 px.
                // This position is stored for checkHit.
                nCurrentY = yo - nY - 50;
                objSpriteBatch.Draw(m_objClay[m_nFrame + m_nExploded],
                    new Rectangle( nX, yo - nY - 50,
                    (int)(m_objClay[m_nFrame + m_nExploded].Width * scale),
                    (int)(m_objClay[m_nFrame + m_nExploded].Height * scale)),
                     Color.White);
            }
        } // Draw

    } // ClayPigeon
} // SylaVio
