/*
 * Runs a dodge-and-hit arcade screen on a shared Farseer world. The player steers a reticle body
 * with the stick. Touching the target ball in slot 0 scores and spawns a hazard ball, and touching
 * any hazard ends the round. Load must run first, because it fills the textures that Init uses to
 * size bodies. Each frame the caller runs Update, which steps physics, checks overlaps and reads
 * the pad, and then Draw, which also records the button rectangles and reticle bounds that Update,
 * FindOpenSpace and TouchIsInRegion read back.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;

namespace SylaVio
{
    class Play7a
    {
        private Texture2D m_objSlateTop;

        private SpriteFont myFont;

        private String m_strGameOver = String.Empty;

        /// <summary>
        /// Shared source for spawn points, ball kinds and the random ±15 impulses. Next() is
        /// non-negative, so the modulo results below never go negative.
        /// </summary>
        System.Random rnd = new Random();
        /// <summary>
        /// Slot 0 is the target sprite. Slots 1 to 10 hold image pairs for five ball kinds, and
        /// slots 11 and 12 are also filled in Load.
        /// </summary>
        Texture2D[] m_objBallImages = new Texture2D[13];
        String m_strInstructions1 = "Use your ball to hit";
        String m_strInstructions2 = "red target ball. Move";
        String m_strInstructions3 = "with left or right stick.";
        String m_strInstructions4 = "Spawned balls kill you.";
        String m_strInstructions5 = "Balls may change";
        String m_strInstructions6 = "speed unexpectedly.";

        /// <summary>
        /// Four static walls made in CreateBorders, with their positions kept in meters.
        /// </summary>
        Body[] m_objBorderBody = new Body[4];
        Vector2[] m_objBorderPos = new Vector2[4];
        /// <summary>
        /// Slot 0 holds the target ball, and slots 1 to m_nBallCount-1 hold hazards. Spawn stops
        /// adding hazards once all 30 slots are used.
        /// </summary>
        Body[] m_objBalls = new Body[30];
        /// <summary>
        /// Milliseconds each ball has spent slow enough to count as stuck. Update starts pushing
        /// the ball once this passes 1500.
        /// </summary>
        int[] m_nStillTime = new int[30];
        /// <summary>
        /// The field initializer makes a bare body in the shared world. Init disposes it and builds
        /// the reticle body that is actually used.
        /// </summary>
        Body m_objReticleBall = new Body(Globals.world);
        /// <summary>
        /// Per-hazard sprite value from 0 to 9. Its low bit flips between a 300 ms phase and a 1000
        /// ms phase, and Draw shows image m_nIndex+1.
        /// </summary>
        int[] m_nIndex = new int[100];
        /// <summary>
        /// Milliseconds since the hazard's low bit last flipped.
        /// </summary>
        int[] m_nBallTime = new int[100];

        private static int[] m_nBallFrames = new int[5] {2, 2, 2, 2, 4} ;
        /// <summary>
        /// Pixel centre of the hazard that ended the round, used by EndGame to place the effect.
        /// </summary>
        int m_nEventX; int m_nEventY;

        int m_nBallCounter;
        int m_nBounceCount;
        /// <summary>
        /// Number of used slots in m_objBalls, target included. Init sets it to 1 and Spawn raises
        /// it.
        /// </summary>
        int m_nBallCount;
        /// <summary>
        /// Milliseconds since the last bounce sound. Update advances it and MakeBounceSound clears
        /// it.
        /// </summary>
        int m_nBounceTime;
        int m_nScore;
        /// <summary>
        /// Kept across rounds: EndGame raises it, and neither Init nor ResetMe clears it.
        /// </summary>
        int m_nHighScore;

        Texture2D m_objReticle;

        /// <summary>
        /// Index 0 is the B button image. Index 1 switches between the start image and the X image
        /// as rounds start and end.
        /// </summary>
        Texture2D[] m_objButtons = new Texture2D[2];
        int[] m_nButtonX = new int[2];
        int[] m_nButtonY = new int[2];
        int[] m_nButtonW = new int[2];
        int[] m_nButtonH = new int[2];

        /// <summary>
        /// Held-state flags that let an action fire on a button's release, so one press acts once.
        /// </summary>
        bool m_bPressedA = false; bool m_bPressedB = false; bool m_bPressedY = false; bool m_bPressedX = false;
        bool m_bPressedLeft = false; bool m_bPressedRight = false; bool m_bPressedUp = false; bool m_bPressedDown = false;
        bool m_bPressedLeftStick = false; bool m_bPressedRightStick = false;

        /// <summary>
        /// Init overwrites these with 304 and 126 before the target is built.
        /// </summary>
        int m_nTargetX = 334; int m_nTargetY = 156;
        /// <summary>
        /// Reticle position in pixels. The stick moves it 15 px per frame, and Update copies it
        /// into the body in meters.
        /// </summary>
        int m_nRetX = 0; int m_nRetY = 0;
        /// <summary>
        /// Limits for the reticle and for spawn points, recomputed by Draw every frame from the
        /// felt and reticle texture sizes.
        /// </summary>
        int m_nRetBoundsLeft = 0; int m_nRetBoundsRight = 0;
        int m_nRetBoundsTop = 0; int m_nRetBoundsBottom = 0;

        /// <summary>
        /// False before the first X release and again after EndGame. While false, no physics step,
        /// overlap check or stuck push runs.
        /// </summary>
        bool m_bGameStarted = false;

        public void EnableCollision()
        {
        }

        /// <summary>
        /// Attached to every ball and to the reticle. A bounce within 150 ms of the last sound
        /// stays silent, and returning true tells Farseer to keep the contact.
        /// </summary>
        public bool MakeBounceSound(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            if (m_nBounceTime >= 150)
            {
                SoundEffects.PlayBounceSound(0);
                m_nBounceTime = 0;
            }
            return true;
        }

        /// <summary>
        /// Draws random points until one lies at least 45 px from every ball centre and from the
        /// reticle centre. The point must also sit 49 px inside the left and right bounds and 39 px
        /// inside the top and bottom. The bounds come from Draw, so Draw must already have run with
        /// right above left and bottom above top.
        /// </summary>
        private void FindOpenSpace(ref int x, ref int y)
        {
            int nClosest = 1000000;
            do
            {
                nClosest = 1000000;
                // The range is [left, right). For example, with bounds 279 and 941, Next()%662
                // gives 0..661, so x lands in 279..940.
                x = rnd.Next() % (m_nRetBoundsRight - m_nRetBoundsLeft);
                x += m_nRetBoundsLeft;
                y = rnd.Next() % (m_nRetBoundsBottom - m_nRetBoundsTop);
                y += m_nRetBoundsTop;
                Vector2 pos2;
                int a = 0; int b = 0; int c = 0;
                // Distances are whole pixels after truncation, so a true distance of 44.9 counts
                // as 44 and is rejected.
                for (int i = 0; i < m_nBallCount; i++)
                {
                    pos2 = m_objBalls[i].Position * Globals.MeterInPixels;
                    a = (int)pos2.X - x; b = (int)pos2.Y - y;
                    c = (int)System.Math.Sqrt(a * a + b * b);
                    if (c < nClosest)
                        nClosest = c;
                }
                // The reticle counts too, so a new ball appears at least 45 px from the player's
                // centre.
                pos2 = m_objReticleBall.Position * Globals.MeterInPixels;
                a = (int)pos2.X - x; b = (int)pos2.Y - y;
                c = (int)System.Math.Sqrt(a * a + b * b);
                if (c < nClosest)
                    nClosest = c;
            } while (nClosest < 45 || x < m_nRetBoundsLeft + 49 || y < m_nRetBoundsTop + 39 || x > m_nRetBoundsRight - 49 || y > m_nRetBoundsBottom - 39);
        }

        /// <summary>
        /// Called on each target hit. It plays a sound, moves the target to a free spot, then adds
        /// one hazard with a random kind and a random diagonal push.
        /// </summary>
        private void Spawn()
        {
            SoundEffects.PlayBoingSound();

            int x = 0; int y = 0;
            // The target moves first, so the second FindOpenSpace call below keeps the new hazard
            // clear of the target's new spot.
            FindOpenSpace(ref x, ref y);
            Vector2 pos = new Vector2(x / Globals.MeterInPixels, y / Globals.MeterInPixels);
            m_objBalls[0].Position = pos;
            // With every ball slot taken the target only moves; no new ball is added.
            if (m_nBallCount == m_objBalls.Length)
                return;
            FindOpenSpace(ref x, ref y);

            // % and * bind left to right, so this is 1 + (n % 5) * 2. The result is always odd (1,
            // 3, 5, 7 or 9), which puts the hazard in the phase that Update ends after 300 ms.
            int nBall = 1 + rnd.Next() % 5 * 2;
            m_nIndex[m_nBallCount] = nBall;

            pos = new Vector2(x / Globals.MeterInPixels, y / Globals.MeterInPixels);
            // The radius comes from the target texture, so hazards get the target's physical size.
            // CheckForCollisions uses image 1's width for them instead.
            m_objBalls[m_nBallCount] = BodyFactory.CreateCircle(Globals.world, (float)m_objBallImages[0].Width / 2 / Globals.MeterInPixels, 1.0f, pos);
            m_objBalls[m_nBallCount].BodyType = BodyType.Dynamic;
            m_objBalls[m_nBallCount].Mass = 10f; // A magic number - enough to keep the ball relatively round.
            m_objBalls[m_nBallCount].Restitution = 1.0f;
            m_objBalls[m_nBallCount].Friction = 0.0f;
            // Each body kind has its own category: walls Cat1, hazards Cat2, target Cat3, reticle
            // Cat4.
            m_objBalls[m_nBallCount].CollisionCategories = Category.Cat2;
            m_objBalls[m_nBallCount].IgnoreGravity = true;
            m_objBalls[m_nBallCount].OnCollision += new OnCollisionEventHandler(MakeBounceSound);
            m_nStillTime[m_nBallCount] = 0;

            // A coin flip sets each axis to +15 or -15, so the start direction is one of four
            // diagonals.
            float xPush2 = 15.0f;
            float yPush2 = 15.0f;
            if (((rnd.Next() & 1) == 1))
            {
                xPush2 = -xPush2;
            }
            if (((rnd.Next() & 1) == 1))
            {
                yPush2 = -yPush2;
            }
            m_objBalls[m_nBallCount].ApplyLinearImpulse(new Vector2(xPush2, yPush2));
            // The count is raised last, so the new slot is fully set up before Update, Draw and
            // CheckForCollisions iterate over it.
            m_nBallCount++;
        }

        private void MoveReticle()
        {
        }

        /// <summary>
        /// Starts or restarts a round when X is released. It rebuilds the target and reticle,
        /// clears the score and instructions, launches the target with a fixed (15, 15) impulse and
        /// swaps the second button image.
        /// </summary>
        private void ResetMe()
        {
            Init();
            m_strInstructions1 = String.Empty;
            m_strInstructions2 = String.Empty;
            m_strInstructions3 = String.Empty;
            m_nScore = 0;
            m_objBalls[0].ApplyLinearImpulse(new Vector2(15, 15));
            m_objButtons[1] = Game1.m_objGame.Content.Load<Texture2D>("TicTacToe\\TicButtonX");
            m_bGameStarted = true;
            m_strGameOver = String.Empty;
            SoundEffects.PlayBallStart();
        }

        /// <summary>
        /// Disposes every ball body and the reticle and nulls their slots, so Init's null checks
        /// skip them afterwards.
        /// </summary>
        private void KillBall()
        {
            for (int i = 0; i < m_objBalls.Length; i++)
            {
                if (m_objBalls[i] != null)
                {
                    m_objBalls[i].Dispose();
                    m_objBalls[i] = null;
                } 
            }
            if (m_objReticleBall != null)
            {
                m_objReticleBall.Dispose();
                m_objReticleBall = null;
            }
        }

        /// <summary>
        /// Runs when the reticle touches a hazard. It shows the message and effect, keeps the
        /// higher score, removes all bodies and rebuilds the idle board.
        /// </summary>
        private void EndGame()
        {
            m_strGameOver = "Game Over";
            Globals.Effect.Trigger(new Vector2(m_nEventX, m_nEventY));
            SoundEffects.PlayCannonSound();
            if (m_nScore > m_nHighScore)
            {
                m_nHighScore = m_nScore;
            }
            KillBall();
            m_objButtons[1] = Game1.m_objGame.Content.Load<Texture2D>("Reaction\\StartButton");
            m_bGameStarted = false;
            // Init resets m_nBallCount to 1 and recreates the target and reticle, so Draw and
            // Update still have bodies after the round ends.
            Init();
        }

        /// <summary>
        /// Init sizes bodies from m_objBallImages[0] and m_objReticle, so these textures must be
        /// loaded before the Init call at the end.
        /// </summary>
        public void Load(ContentManager objContentManager)
        {
            for (int i = 0; i < 5; i++)
            {
                // Kind k uses slot 2k+1 for image Ball(k+1)1 and slot 2k+2 for Ball(k+1)2. For
                // example, i=2 fills slots 5 and 6.
                m_objBallImages[i * 2 + 1] = objContentManager.Load<Texture2D>("Balls\\Ball" + (i + 1) + "1");
                m_objBallImages[i * 2 + 2] = objContentManager.Load<Texture2D>("Balls\\Ball" + (i + 1) + "2");
                
            }
            m_objBallImages[11] = objContentManager.Load<Texture2D>("Balls\\Ball53");
            m_objBallImages[12] = objContentManager.Load<Texture2D>("Balls\\Ball54");
            m_objSlateTop = objContentManager.Load<Texture2D>("DodgeGame\\RedFelt");
            m_objReticle = objContentManager.Load<Texture2D>("DodgeGame\\DodgeBall");
            m_objBallImages[0] = objContentManager.Load<Texture2D>("DodgeGame\\DodgeTarget");
            myFont = objContentManager.Load<SpriteFont>("SpriteFont5");
            m_objButtons = new Texture2D[2];
            m_objButtons[0] = objContentManager.Load<Texture2D>("TicTacToe\\TicButtonB");
            m_objButtons[1] = objContentManager.Load<Texture2D>("Reaction\\StartButton");
            CreateBorders();
            Init();

        }

        /// <summary>
        /// Returns 1 for a touch on button 0, 2 for button 1 and 0 for neither. Edges count as
        /// inside, and the rectangles are the ones Draw stored last.
        /// </summary>
        public int TouchIsInRegion(TouchLocation touch)
        {
            for (int i = 0; i < m_nButtonX.Length; i++)
            {
                if (touch.Position.X >= (double)m_nButtonX[i] && touch.Position.Y >= (double)m_nButtonY[i] &&
                    touch.Position.X <= (double)(m_nButtonX[i] + m_nButtonW[i]) && touch.Position.Y <= (double)(m_nButtonY[i] + m_nButtonH[i]))
                {
                    return i + 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 for every touch.
        /// </summary>
        public int TouchIsOnPuzzleSquare(TouchLocation touch)
        {           
            return 0;
        }

        /// <summary>
        /// Returns 1 only when the quit dialog confirms, and 0 otherwise. While that dialog is
        /// open, nothing else in the screen updates.
        /// </summary>
        public int Update(GameTime objGameTime)
        {
            if (ConfirmQuit.Show)
            {
                int nRet = ConfirmQuit.Update(objGameTime);
                if (nRet == 1)
                    return (1);
                else
                    return (0);
            }

            
            // Counts up even between rounds, feeding the 150 ms gap in MakeBounceSound.
            m_nBounceTime += objGameTime.ElapsedGameTime.Milliseconds;
            if (m_bGameStarted)
            {
                // Farseer steps in seconds, so a 16 ms frame gives 0.016.
                Globals.world.Step((float)(objGameTime.ElapsedGameTime.TotalMilliseconds) * 0.001f);
                // Runs right after the step, so overlaps are judged on the new positions. It may
                // call Spawn or EndGame, which change m_nBallCount and the arrays before the loops
                // below read them.
                CheckForCollisions();
            }
            if (m_objReticleBall != null && m_bGameStarted)
            {
                // Zeroing the velocity each frame stops collisions from drifting the reticle. Only
                // the stick moves it, through Position.
                m_objReticleBall.LinearVelocity = new Vector2(0, 0);
            }
            if (m_objBalls[0] != null && m_bGameStarted)
            {
                bool bApplyPush = false;
                Vector2 LinearVel = m_objBalls[0].LinearVelocity;
                LinearVel.X = System.Math.Abs(LinearVel.X);
                LinearVel.Y = System.Math.Abs(LinearVel.Y);
                // A ball counts as stuck when both speeds are below 0.5 or either is below 0.2.
                // For example, velocity (3, 0.1) counts because Y is under 0.2, which catches a
                // ball bouncing back and forth along one line.
                if (LinearVel.X < 0.5 && LinearVel.Y < 0.5) bApplyPush = true;
                else if (LinearVel.X < 0.2 || LinearVel.Y < 0.2) bApplyPush = true;
                if (bApplyPush)
                { // Stuck in a vertical or horizontal - or a stopping point
                    m_nStillTime[0] += objGameTime.ElapsedGameTime.Milliseconds;
                    // The timer is not cleared after a push, so the push repeats every frame until
                    // the speed clears the thresholds and the else branch resets it.
                    if (m_nStillTime[0] > 1500)
                    {
                        float xPush2 = 15.0f;
                        float yPush2 = 15.0f;
                        if (((rnd.Next() & 1) == 0))
                        {
                            xPush2 = -xPush2;
                        }
                        if (((rnd.Next() & 1) == 0))
                        {
                            yPush2 = -yPush2;
                        }
                        m_objBalls[0].ApplyLinearImpulse(new Vector2(xPush2, yPush2));
                    }
                }
                else
                    m_nStillTime[0] = 0;
            }
            // Hazards start at slot 1, since slot 0 is handled above.
            for (int i = 1; i < m_nBallCount; i++)
            {
                m_nBallTime[i] += objGameTime.ElapsedGameTime.Milliseconds;
                int nOne = m_nIndex[i];
                // An even value lasts 1000 ms and an odd value 300 ms. For example, 3 shows image
                // 4 for 300 ms, then becomes 2 and shows image 3 for 1000 ms, then returns to 3.
                if (((nOne & 1) == 0) && m_nBallTime[i] > 1000)
                {
                    m_nBallTime[i] = 0;
                    m_nIndex[i] |= 1;
                }
                else if ((nOne & 1) == 1 && m_nBallTime[i] > 300)
                {
                    m_nBallTime[i] = 0;
                    // Clears only bit 0, so the kind is kept and the value stays within 0..9.
                    m_nIndex[i] &= 0xfffe;
                }
                if (m_bGameStarted)
                {
                    bool bApplyPush = false;
                    Vector2 LinearVel = m_objBalls[i].LinearVelocity;
                    LinearVel.X = System.Math.Abs(LinearVel.X);
                    LinearVel.Y = System.Math.Abs(LinearVel.Y);
                    if (LinearVel.X < 0.5 && LinearVel.Y < 0.5) bApplyPush = true;
                    else if (LinearVel.X < 0.2 || LinearVel.Y < 0.2) bApplyPush = true;
                    if (bApplyPush)
                    { // Stuck in a vertical or horizontal - or a stopping point
                        m_nStillTime[i] += objGameTime.ElapsedGameTime.Milliseconds;
                        if (m_nStillTime[i] > 1500)
                        {
                            float xPush2 = 15.0f;
                            float yPush2 = 15.0f;
                            if (((rnd.Next() & 1) == 0))
                            {
                                xPush2 = -xPush2;
                            }
                            if (((rnd.Next() & 1) == 0))
                            {
                                yPush2 = -yPush2;
                            }
                            m_objBalls[i].ApplyLinearImpulse(new Vector2(xPush2, yPush2));
                        }
                    }
                    else
                        m_nStillTime[i] = 0;
                }
            }

            GamePadState gamePadState = GamePad.GetState(Globals.PlayerInd);
            if (gamePadState.Buttons.A == ButtonState.Pressed)
            {
                if (!m_bPressedA)
                    m_bPressedA = true;
            }
            else
                m_bPressedA = false;
            // X and B act on release: the flag is set while the button is held, and the action
            // fires on the first frame the button is up.
            if (gamePadState.Buttons.X == ButtonState.Pressed)
            {
                m_bPressedX = true;
            }
            else
            {
                if (m_bPressedX)
                {
                    ResetMe();
                }
                m_bPressedX = false;
            }
            if (gamePadState.Buttons.B == ButtonState.Pressed)
            {
                m_bPressedB = true;
            }
            else
            {
                if (m_bPressedB)
                {
                    ConfirmQuit.Show = true;
                }
                m_bPressedB = false;
            }

            // Position before stick input, so the body is moved only when the stick changed it.
            int nOrigX = m_nRetX; int nOrigY = m_nRetY;
            if (GamePadUpAndDown.IsItDown4())
            {
                m_nRetY += 15;
                // The bottom and right limits clamp 15 and 30 px past the bounds, while the top
                // and left limits clamp right at them.
                if (m_nRetY > m_nRetBoundsBottom + 15)
                    m_nRetY = m_nRetBoundsBottom + 15;
            }
            if (GamePadUpAndDown.IsItUp4())
            {
                m_nRetY -= 15;
                if (m_nRetY < m_nRetBoundsTop)
                    m_nRetY = m_nRetBoundsTop;
            }
            if (GamePadUpAndDown.IsItLeft4())
            {
                m_nRetX -= 15;
                if (m_nRetX < m_nRetBoundsLeft)
                    m_nRetX = m_nRetBoundsLeft;
            }
            if (GamePadUpAndDown.IsItRight4())
            {
                m_nRetX += 15;
                if (m_nRetX > m_nRetBoundsRight + 30)
                    m_nRetX = m_nRetBoundsRight + 30;
            }
            if (nOrigX != m_nRetX || nOrigY != m_nRetY)
            {
                // Converts pixels to meters by dividing by MeterInPixels.
                m_objReticleBall.Position = new Vector2(m_nRetX / Globals.MeterInPixels, m_nRetY / Globals.MeterInPixels);
            }
            return (0);
        }

        /// <summary>
        /// Disposes any live balls and reticle, then builds a fresh target at (304, 126) px and a
        /// reticle at screen centre, and sets m_nBallCount to 1. Calling it twice in a row is
        /// harmless because of the null checks.
        /// </summary>
        public void Init()
        {
            m_nRetX = Globals.ScreenWidth / 2; m_nRetY = Globals.ScreenHeight / 2;
            for (int i = 0; i < m_objBalls.Length; i++)
            {
                if (m_objBalls[i] != null)
                {
                    m_objBalls[i].Dispose();
                    m_objBalls[i] = null;
                }
            }
            if (m_objReticleBall != null)
            {
                m_objReticleBall.Dispose();
                m_objReticleBall = null;
            }

            m_nTargetX = 304; m_nTargetY = 126;
            Vector2 pos = new Vector2(m_nTargetX / Globals.MeterInPixels, m_nTargetY / Globals.MeterInPixels);
            // The radius is half the target texture width, converted to meters.
            m_objBalls[0] = BodyFactory.CreateCircle(Globals.world, (float)m_objBallImages[0].Width / 2 / Globals.MeterInPixels, 1.0f, pos);
            m_objBalls[0].BodyType = BodyType.Dynamic;
            m_objBalls[0].Restitution = 1.0f;
            m_objBalls[0].Friction = 0.0f;
            m_objBalls[0].CollisionCategories = Category.Cat3;
            m_objBalls[0].Mass = 10f; // A magic number - enough to keep the ball relatively round.
            m_nStillTime[0] = 0;
            m_objBalls[0].IgnoreGravity = true; m_nBallCount = 1;
            m_objBalls[0].OnCollision += new OnCollisionEventHandler(MakeBounceSound);

            pos = new Vector2(m_nRetX / Globals.MeterInPixels, m_nRetY / Globals.MeterInPixels);
            m_objReticleBall = BodyFactory.CreateCircle(Globals.world, (float)m_objReticle.Width / 2 / Globals.MeterInPixels, 1.0f, pos);
            m_objReticleBall.BodyType = BodyType.Dynamic;
            m_objReticleBall.Restitution = 1.0f;
            m_objReticleBall.Friction = 0.0f;
            m_objReticleBall.Mass = 10f; // A magic number - enough to keep the ball relatively round.
            m_objReticleBall.CollisionCategories = Category.Cat4;
            m_objReticleBall.IgnoreGravity = true;
            m_objReticleBall.OnCollision += new OnCollisionEventHandler(MakeBounceSound);

        }

        /// <summary>
        /// Builds four static rectangles. Each rectangle is centred on the given position, and the
        /// pixel sizes are converted to meters.
        /// </summary>
        private void CreateBorders()
        {
            m_objBorderPos[0] = new Vector2(259f / Globals.MeterInPixels, 80f / Globals.MeterInPixels);
            m_objBorderBody[0] = BodyFactory.CreateRectangle(Globals.world, 1600 / Globals.MeterInPixels, 48 / Globals.MeterInPixels, 1f, m_objBorderPos[0]);
            m_objBorderPos[1] = new Vector2(1022f / Globals.MeterInPixels, 80f / Globals.MeterInPixels);
            m_objBorderBody[1] = BodyFactory.CreateRectangle(Globals.world, 48 / Globals.MeterInPixels, 1440 / Globals.MeterInPixels, 1f, m_objBorderPos[1]);
            m_objBorderPos[2] = new Vector2(259f / Globals.MeterInPixels, 550f / Globals.MeterInPixels);
            m_objBorderBody[2] = BodyFactory.CreateRectangle(Globals.world, 1600 / Globals.MeterInPixels, 48 / Globals.MeterInPixels, 1f, m_objBorderPos[2]);
            m_objBorderPos[3] = new Vector2(259f / Globals.MeterInPixels, 80f / Globals.MeterInPixels);
            m_objBorderBody[3] = BodyFactory.CreateRectangle(Globals.world, 48 / Globals.MeterInPixels, 1440 / Globals.MeterInPixels, 1f, m_objBorderPos[3]);
            for (int i = 0; i < m_objBorderBody.Length; i++)
            {
                m_objBorderBody[i].IsStatic = true;
                m_objBorderBody[i].Restitution = 0f;
                m_objBorderBody[i].Friction = 0.5f;
                m_objBorderBody[i].CollisionCategories = Category.Cat1;
            }
        }

        /// <summary>
        /// Draws the buttons, felt, reticle and balls. Along the way it records the button
        /// rectangles and the reticle bounds that the rest of the class reads.
        /// </summary>
        public void Draw(SpriteBatch objSpriteBatch)
        {
            int nButtonWidths = 0; int i;
            for (i = 0; i < m_objButtons.Length; i++)
                nButtonWidths += m_objButtons[i].Width;
            // Buttons are separated by 20 px gaps. Two buttons 100 px wide give 220 px, so the row
            // starts 110 px left of centre.
            nButtonWidths += (m_objButtons.Length - 1) * 20;
            int x = Globals.ScreenWidth / 2;
            int nLeft = x - nButtonWidths / 2;
            // The felt ends 10 px above the top of button 0, whose bottom sits 20 px above y =
            // 648.
            int yEdge = 648 - m_objButtons[0].Height - 20 - 10;
            for (i = 0; i < m_objButtons.Length; i++)
            {
                objSpriteBatch.Draw(m_objButtons[i], new Rectangle(nLeft, 648 - m_objButtons[i].Height - 20, m_objButtons[i].Width, m_objButtons[i].Height), Color.White);
                // TouchIsInRegion tests the rectangles drawn here.
                m_nButtonX[i] = nLeft;
                m_nButtonY[i] = 648 - m_objButtons[i].Height - 20;
                m_nButtonW[i] = m_objButtons[i].Width;
                m_nButtonH[i] = m_objButtons[i].Height;
                nLeft += m_objButtons[i].Width + 20;
            }
            objSpriteBatch.Draw(m_objSlateTop, new Rectangle((Globals.ScreenWidth - m_objSlateTop.Width) / 2, 72, m_objSlateTop.Width, yEdge - 72), Color.White);
            // The bounds shrink by the reticle size plus a further 39 px sideways and 29 px
            // vertically. For example, felt 800 px wide starting at 240 with a 60 px reticle gives
            // left 279 and right 941.
            m_nRetBoundsLeft = (Globals.ScreenWidth - m_objSlateTop.Width) / 2; m_nRetBoundsTop = 72;
            m_nRetBoundsRight = m_nRetBoundsLeft + m_objSlateTop.Width - m_objReticle.Width;
            m_nRetBoundsBottom = yEdge - m_objReticle.Height;
            m_nRetBoundsLeft += 39; m_nRetBoundsRight -= 39;
            m_nRetBoundsTop += 29; m_nRetBoundsBottom -= 29;
            Vector2 pos = m_objReticleBall.Position * Globals.MeterInPixels;
            Vector2 origin = new Vector2((float)m_objReticle.Width / 2, (float)m_objReticle.Height / 2);
            // Setting the origin at the texture centre puts the sprite's centre on the body
            // position.
            objSpriteBatch.Draw(m_objReticle, pos, null, Color.White, m_objReticleBall.Rotation, origin, 1f,
                    SpriteEffects.None, (float)0);

            for (int j = 0; j < m_nBallCount; j++)
            {
                // Slot 0 always uses the target image.
                if (j == 0)
                {
                    pos = m_objBalls[j].Position * Globals.MeterInPixels;
                    origin = new Vector2((float)m_objBallImages[0].Width / 2, (float)m_objBallImages[0].Height / 2);
                    objSpriteBatch.Draw(m_objBallImages[0], pos, null, Color.White, m_objBalls[j].Rotation, origin, 1f,
                            SpriteEffects.None, (float)0);
                    continue;
                }
                // Hazard value v shows image v+1: even values show the first image of a kind's
                // pair and odd values the second.
                int nIndex = m_nIndex[j] + 1;
                pos = m_objBalls[j].Position * Globals.MeterInPixels;
                origin = new Vector2((float)m_objBallImages[nIndex].Width / 2, (float)m_objBallImages[nIndex].Height / 2);
                objSpriteBatch.Draw(m_objBallImages[nIndex], pos, null, Color.White, m_objBalls[j].Rotation, origin, 1f,
                        SpriteEffects.None, (float)0);
            }
            DrawScores(objSpriteBatch);
            ConfirmQuit.Draw(objSpriteBatch);
        }

        /// <summary>
        /// Uses pixel distances between centres rather than Farseer contacts. A ball counts as
        /// touched when the distance is at most the reticle radius plus the ball radius.
        /// </summary>
        private void CheckForCollisions()
        {
            int ReticleSize = m_objReticle.Width / 2;
            Vector2 VectorBall2 = m_objReticleBall.Position * Globals.MeterInPixels;
            for (int i = 0; i < m_nBallCount; i++)
            {
                int ballSizeW = m_objBallImages[0].Width / 2;
                if (i > 0)
                {
                    // Hazards use image 1's half width plus 5 px, so they count as touched
                    // slightly before the sprites meet.
                    ballSizeW = m_objBallImages[1].Width / 2;
                    ballSizeW += 5;
                }
                Vector2 VectorBall1 = m_objBalls[i].Position * Globals.MeterInPixels;
                int DeltaX = (int)VectorBall2.X - (int)VectorBall1.X;
                int DeltaY = (int)VectorBall2.Y - (int)VectorBall1.Y;
                int AbsDelta = (int)System.Math.Sqrt(DeltaX * DeltaX + DeltaY * DeltaY);
                if (AbsDelta <= (ReticleSize + ballSizeW))
                {
                    if (i == 0) // Hit the target ball
                    {
                        // Spawn runs before scoring, so m_nBallCount already includes the new
                        // hazard. The first hit, going from 1 ball to 2, scores 40 + 10 = 50.
                        Spawn();
                        MoveReticle();
                        m_nScore += 40 + m_nBallCount * 5;
                    }
                    else
                    {
                        // The hazard's centre in pixels marks where EndGame triggers the effect.
                        m_nEventX = (int)VectorBall1.X; m_nEventY = (int)VectorBall1.Y;
                        // EndGame drops m_nBallCount to 1, so the loop stops at its next check.
                        EndGame();
                    }
                }
            }
        }

        /// <summary>
        /// Instructions show only while the first line is non-empty. The high score appears only
        /// once it is above zero.
        /// </summary>
        private void DrawScores(SpriteBatch objSpriteBatch)
        {
            if (m_strInstructions1.Length > 0)
            {
                BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 140, m_strInstructions1);
                BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 200, m_strInstructions2);
                BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 260, m_strInstructions3);
                BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 320, m_strInstructions4);
                BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 380, m_strInstructions5);
                BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 440, m_strInstructions6);
            }

            int width = m_objSlateTop.Width;
            int height = m_objSlateTop.Height;
            if (m_nHighScore > 0)
            {
                // The offsets cancel out, so y is (ScreenHeight - felt texture height) / 2.
                BitmapFont.DrawString(objSpriteBatch, 250, (Globals.ScreenHeight - height) / 2 - 14 - 6 + 20,
                    String.Format("Score:{0} Highest:{1}", m_nScore, m_nHighScore));
            }
            else
            {
                BitmapFont.DrawString(objSpriteBatch, 250, (Globals.ScreenHeight - height) / 2 - 14 - 6 + 20,
                    String.Format("Score:{0}", m_nScore));
            }
            // Shows the text EndGame set, until ResetMe clears it.
            BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 512, m_strGameOver);
        }
    }
}
