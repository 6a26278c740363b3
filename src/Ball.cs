/*
 * Wraps one Farseer circle body as a game ball, tracking its animation frame and playing sounds
 * when it collides. The textures are static and shared by every instance, so Load must run before
 * any Draw. Init creates the body at the pixel position given by X and Y, and EnableCollision
 * hooks MakeBounceSound to its contacts. Update advances two millisecond timers, one for frame
 * changes and one for spacing bounce sounds, and Draw converts the body's meter position back to
 * pixels. Setting Active to false disposes the body, so Init is needed again before the ball is
 * reused.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;



namespace SylaVio
{
    /// <summary>
    /// The bouncing ball
    /// </summary>
    class Ball
    {

        #region Private Fields

        /// <summary>
        /// Milliseconds since the last bounce sound, added to in Update and reset when a bounce
        /// sound plays; starting at 0 keeps bounces in the first 150 ms silent.
        /// </summary>
        private int m_nBounceTime = 0;

        /// <summary>
        /// Twelve textures shared by all balls: types 0 to 3 use slots type*2 and type*2+1, and
        /// type 4 uses slots 8 to 11 for its four frames.
        /// </summary>
        private static Texture2D[] m_objBalls = new Texture2D[12];
        /// <summary>
        /// Frame count per ball type, indexed by the type passed to BallIndex, so types run from 0
        /// to 4.
        /// </summary>
        private static int[] m_nBallFrames = { 2, 2, 2, 2, 4 };

        private Body m_objBall;

        /// <summary>
        /// Start position in pixels, read only by Init; the live position comes from CurrentX and
        /// CurrentY.
        /// </summary>
        int m_nX;
        int m_nY;

        private int m_nCollisionCounter = 0;
        
        private bool m_bTargetHit ;
        private bool m_bActive = false;
        private int m_nBallIndex;
        private int m_nInitialBallIndex;
        /// <summary>
        /// Milliseconds the current animation frame has been shown, reset on each frame change.
        /// </summary>
        private int m_nBallTime = 0;

        #endregion

        #region Properties

        public bool TargetHit
        {
            get
            {
                return m_bTargetHit;
            }
            set
            {
                m_bTargetHit = value;
            }
        }

        public int X
        {
            get
            {
                return this.m_nX;
            }
            set
            {
                this.m_nX = value;
            }
        }
        public int Y
        {
            get
            {
                return this.m_nY;
            }
            set
            {
                this.m_nY = value;
            }
        }
        public int CurrentX
        {
            get
            {
                // Body positions are in meters, so multiplying by MeterInPixels gives screen
                // pixels; this needs a live body from Init.
                return (int)(this.m_objBall.Position.X * Globals.MeterInPixels);
            }
        }
        public int CurrentY
        {
            get
            {
                return (int)(this.m_objBall.Position.Y * Globals.MeterInPixels);
            }
        }
        public bool Active
        {
            get
            {
                return m_bActive;
            }
            set
            {
                m_bActive = value;
                // Deactivating releases the physics body and clears the reference, so Update and
                // Draw return early and Init must recreate the body before reuse.
                if (!m_bActive)
                {
                    if (m_objBall != null)
                    {
                        m_objBall.Dispose();
                    }
                    m_objBall = null;
                }
            }
        }

        public void KillMe()
        {
            // Disposes the body as deactivation does, but leaves the reference and the Active flag
            // unchanged.
            if (m_objBall != null)
            {
                m_objBall.Dispose();
            }


        }

        /// <summary>
        /// The ball index to use for the ball animation
        /// </summary>
        public int BallIndex
        {
            get
            {
                return m_nBallIndex;
            }
            set
            {
                m_nInitialBallIndex = value;
                // Types use consecutive pairs of texture slots, so type 2 starts at slot 4; the
                // type itself is kept for wrapping frames later.
                m_nBallIndex = value * 2;
            }
        }

        /// <summary>
        /// Shift the base anim index
        /// </summary>
        public void NextBallInSequence()
        {
            ++m_nBallIndex;
            // The type's textures start at type * 2 and run for its frame count, then wrap to
            // its first.
            if (m_nBallIndex >= m_nInitialBallIndex * 2 + m_nBallFrames[m_nInitialBallIndex])
            {
                m_nBallIndex = m_nInitialBallIndex * 2;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Apply an impulse
        /// </summary>
        /// <param name="imp"></param>
        public void ApplyLinearImpulse(Vector2 imp)
        {
            // Needs the body created by Init.
            this.m_objBall.ApplyLinearImpulse(imp);
        }

        /// <summary>
        /// Initialize the ball
        /// </summary>
        public void Init()
        {
            m_nCollisionCounter = 0;

            // Farseer works in meters, so the pixel start is scaled down; the 15f radius is
            // likewise 15 pixels, with a density of 1.
            Vector2 vStart = new Vector2(m_nX / Globals.MeterInPixels, m_nY / Globals.MeterInPixels);
            m_objBall = BodyFactory.CreateCircle(Globals.world, 15f / Globals.MeterInPixels, 1f, vStart);
            m_objBall.BodyType = BodyType.Dynamic;
            // A restitution of 1 keeps the full speed on each bounce.
            m_objBall.Restitution = 1f;
            m_objBall.Friction = 0.1f;
            
            
        }

        public void EnableCollision()
        {
            // Each call adds one more subscription to the current body's collision handlers.
            m_objBall.OnCollision += new OnCollisionEventHandler(MakeBounceSound);
        }

        /// <summary>
        /// Handles every contact on the ball's body; returning true lets Farseer keep the contact.
        /// </summary>
        public bool MakeBounceSound(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // Category 3 fixtures are targets, on either side of the contact.
            if (contact.FixtureA.CollisionCategories == Category.Cat3 || contact.FixtureB.CollisionCategories == Category.Cat3)
            {
                // The explosion plays only for the first target contact; later ones find TargetHit
                // already true until it is cleared through the property.
                if (!m_bTargetHit) SoundEffects.PlayExplosionForSplash();
                this.m_bTargetHit = true;
            }
            else
            {
                // Other contacts play at most one bounce sound per 150 ms of Update time, and the
                // sound receives the current lives count.
                if (m_nBounceTime >= 150)
                {
                    SoundEffects.PlayBounceSound(LivesIndicator.Lives);
                    m_nBounceTime = 0;
                }
            }
            ++m_nCollisionCounter;
            return true;
        }

        /// <summary>
        /// Unload Ball Data
        /// </summary>
        public static void Unload()
        {
            // Only drops the references; the textures stay owned by the content manager that
            // loaded them.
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
        /// <param name="contentManager"></param>
        public static void Load(ContentManager contentManager)
        {
            //Load the ball textures
            for (int i = 0; i < 5; ++i)
            {
                // Type i gets slots i*2 and i*2+1; for i = 4 that fills 8 and 9, and slots 10 and
                // 11 below complete that type's four frames.
                m_objBalls[i * 2] = contentManager.Load<Texture2D>("Balls\\Ball" + (i + 1) + "1");
                m_objBalls[i * 2 + 1] = contentManager.Load<Texture2D>("Balls\\Ball" + (i + 1) + "2");

            }
            m_objBalls[10] = contentManager.Load<Texture2D>("Balls\\Ball53");
            m_objBalls[11] = contentManager.Load<Texture2D>("Balls\\Ball54");

        }

        /// <summary>
        /// Run Ball Physics
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            if (!m_bActive) return;
            m_nBallTime += gameTime.ElapsedGameTime.Milliseconds;
            m_nBounceTime += gameTime.ElapsedGameTime.Milliseconds;
            // Type 4, the four-frame cloud, steps through its frames.
            if (m_nInitialBallIndex == 4)
            {
                if (m_nBallTime >= 500)
                {
                    m_nBallTime = 0;
                    //Cloud

                    int temp = m_nBallIndex - m_nInitialBallIndex * 2;
                    ++temp;
                    // Masking with 3 wraps the frame 0, 1, 2, 3, 0 over the type's four textures.
                    temp &= 3;

                    // Slots 8 to 11 give offsets 0 to 3; slot 11 gives 3, which masks to 0, so the
                    // frame returns to slot 8.
                    m_nBallIndex = m_nInitialBallIndex * 2 + temp;
                }
            }
            else
            {
                // Two-frame types hold the even first frame for over 1000 ms and the odd second
                // frame for over 300 ms, so the second frame shows as a short blink.
                if ((m_nBallIndex & 1) == 0)
                {
                    if (m_nBallTime > 1000)
                    {
                        m_nBallTime = 0;
                        // Setting bit 0 moves from slot type*2 to type*2+1; clearing it with the
                        // mask below moves back.
                        m_nBallIndex |= 1;
                    }
                }
                else
                {
                    if (m_nBallTime > 300)
                    {
                        m_nBallTime = 0;
                        m_nBallIndex &= 0xFFFE;
                    }
                }
            }


        }

        public void Draw(SpriteBatch spriteBatch)
        {
            //Draw ball at its position on the display
            if (!m_bActive) return;
            Vector2 ballVec = this.m_objBall.Position * Globals.MeterInPixels;

            float ballRot = m_objBall.Rotation;

            // The rotation origin is the centre of slot 0's texture, so every frame spins about
            // that same point.
            Vector2 origin = new Vector2(m_objBalls[0].Width / 2f, m_objBalls[0].Height / 2f);

            spriteBatch.Draw(m_objBalls[m_nBallIndex], ballVec, null, Color.White, ballRot, origin, 1f,
                SpriteEffects.None, 0f);

        }
        #endregion
    }
}
