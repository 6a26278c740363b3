/*
 * Runs a one-player Pong screen on a Farseer physics world, with the human paddle on the left, a
 * computer paddle on the right, two static walls and a dynamic ball. Update steps the world, moves
 * the computer paddle toward the ball, reads the gamepad, scores a point whenever the ball passes
 * either paddle and ends the game after 21 balls. Draw renders the table and also writes state
 * that the rest of the class reads: the play-field bounds used by MovePaddle, the button
 * rectangles used by TouchIsInRegion, and the last three ball positions that MakeBounceSound uses
 * to nudge a ball stuck on a flat path. Load must run first, because the paddle and ball bodies
 * take their sizes from the loaded textures.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;

namespace SylaVio
{
    /// <summary>
    /// Keeps all game state in instance fields that are shared by Update, Draw and the physics
    /// collision callback.
    /// </summary>
    class Play8
    {
        /// <summary>
        /// Six lines of help text. Draw shows them while the first one is non-empty, and Init
        /// empties it to hide the whole block.
        /// </summary>
        string m_strInstructions1 = "Hit the ball with your",
            m_strInstructions2 = "paddle. If you miss,",
            m_strInstructions3 = "opponent gets a point.",
            m_strInstructions4 = "You can change the ball",
            m_strInstructions5 = "path angle by hitting",
            m_strInstructions6 = "ball at end of paddle.";

        static int[] m_nBallFrames = { 2, 2, 2, 2, 4 };
        Texture2D m_objSlateTop;

        /// <summary>
        /// Holds two frames per ball style. Load puts frame 1 of style n at index 2n and frame 2 at
        /// 2n+1, with two more frames at indices 10 and 11.
        /// </summary>
        Texture2D[] m_objBalls = new Texture2D[12];

        /// <summary>
        /// Milliseconds since the ball animation frame last changed, added to in Update.
        /// </summary>
        int m_nBallTime;
        /// <summary>
        /// Milliseconds since the last handled bounce. MakeBounceSound acts only once this reaches
        /// 150, and then resets it.
        /// </summary>
        int m_nBounceTime;

        /// <summary>
        /// Index into m_objBalls of the frame drawn now.
        /// </summary>
        int m_nBallIndex;
        /// <summary>
        /// Ball style chosen by InitBall, from 0 to 3. It also picks the bounce sound.
        /// </summary>
        int m_nInitialBallIndex;
        /// <summary>
        /// While false, Update neither steps the world nor scores.
        /// </summary>
        bool m_bGameStarted;
        int[] m_nScore = new int[2];
        /// <summary>
        /// Ball pixel positions from the last three Draw calls, newest in x1 and y1. The y values
        /// start as -1, -2 and -3 so that they cannot all compare equal before three real frames
        /// exist.
        /// </summary>
        int y1, y2, y3, x1, x2, x3;

        int pcy;
        int bcy;
        /// <summary>
        /// Balls played this game. It raises the launch speed in FireBall and ends the game once it
        /// passes 20.
        /// </summary>
        int m_nBallCounter;

        /// <summary>
        /// Handled bounces since the launch or since the last sideways push in MakeBounceSound.
        /// </summary>
        int m_nBounceCount;

        int m_nControllerTime; // How long between reads of control settings
        int m_nComputerControllerTime; // How long between reads of computer settings
        int m_nWaitToLaunchBall; // How long until we launch the ball
        Texture2D m_objBlueFelt;
        Texture2D[] m_objButtons = new Texture2D[2];
        /// <summary>
        /// Button hit rectangles in screen pixels. Draw fills entries 1 and 2, and TouchIsInRegion
        /// reads them.
        /// </summary>
        int[] m_nButtonX = new int[3];
        int[] m_nButtonY = new int[3];
        int[] m_nButtonW = new int[3];
        int[] m_nButtonH = new int[3];
        /// <summary>
        /// Top-left pixel corner of each paddle, where index 0 is the human paddle and 1 the
        /// computer. These are kept in step with the paddle bodies, whose positions are centers in
        /// meters.
        /// </summary>
        int[] m_nPaddleX = new int[2];
        int[] m_nPaddleY = new int[2];


        /// <summary>
        /// Pixel limits for the paddle edges, set by Draw from the slate texture. Both are 0 until
        /// the first Draw.
        /// </summary>
        int m_nPlayFieldLowerBound, m_nPlayFieldUpperBound;
        Texture2D m_objPaddle;

        /// <summary>
        /// Ball pixel position. InitBall sets it to the screen center, and Draw refreshes m_nBallY
        /// each frame for the computer paddle to follow.
        /// </summary>
        int m_nBallX;
        int m_nBallY;

        /// <summary>
        /// Static top and bottom walls, in collision category Cat2.
        /// </summary>
        Body[] m_objBorderBody = new Body[2];
        Vector2[] m_objBorderPos = new Vector2[2];

        /// <summary>
        /// Static paddle bodies in category Cat3, which is the category MakeBounceSound tests for.
        /// </summary>
        Body[] m_objPaddleBody = new Body[2];

        Body m_objBall;


        /// <summary>
        /// These flags record whether a button was down on the previous Update, so X and B act once
        /// on release rather than on every frame they are held.
        /// </summary>
        bool m_bPressedA;
        bool m_bPressedB;
        bool m_bPressedY;
        bool m_bPressedX;
        bool m_bPressedLeft;
        bool m_bPressedRight;
        bool m_bPressedUp;
        bool m_bPressedDown;
        int m_nSelectedSquare;

        /// <summary>
        /// Hooks the bounce handler to the current ball body. InitBall calls this after each new
        /// body is created, because each new body needs its own subscription.
        /// </summary>
        public void EnableCollision()
        {
            m_objBall.OnCollision += MakeBounceSound;
        }

        /// <summary>
        /// Ball bounces off wall or paddle.
        /// </summary>
        /// <param name="fixtureA"></param>
        /// <param name="fixtureB"></param>
        /// <param name="contact"></param>
        /// <returns></returns>
        public bool MakeBounceSound(Fixture fixtureA,
            Fixture fixtureB, Contact contact)
        {
            // Contacts within 150 ms of the last handled one are ignored. A ball touching a
            // surface over several physics steps therefore makes one sound and gets at most one
            // set of nudges.
            if (m_nBounceTime >= 150)
            {
                SoundEffects.PlayBounceSound(m_nInitialBallIndex);

                m_nBounceCount++;
                // When the last three x positions lie within 6 px of each other, the ball is
                // moving almost straight up and down. A 0.5 push then carries it on in the way it
                // last drifted. For example, x1=400, x2=403 and x3=405 give x1<x2, so the ball is
                // pushed left.
                if (Math.Abs(x1 - x2) < 6 &&
                    Math.Abs(x2 - x3) < 6)
                {
                    if (x1 < x2)
                    {
                        m_objBall.ApplyLinearImpulse(new Vector2(-.5f, 0f));
                    }
                    else
                    {
                        m_objBall.ApplyLinearImpulse(new Vector2(.5f, 0f));
                    }
                }
                // Three equal y values mean the ball is moving flat, so a small vertical push
                // toward the screen's middle breaks the straight path. Resetting the history
                // afterwards keeps this test from firing again until three new frames are
                // recorded.
                if (y1 == y2 && y2 == y3)
                {
                    if (y1 < Globals.ScreenHeight / 2)
                    {
                        m_objBall.ApplyLinearImpulse(new Vector2(0f, .2f));
                    }
                    else
                    {
                        m_objBall.ApplyLinearImpulse(new Vector2(0f, -.2f));
                    }
                    y1 = -1;
                    y2 = -2;
                    y3 = -3;

                }
                // On the sixth handled bounce since the last reset, the ball is pushed 0.2 away
                // from the center line toward the side it is on.
                if (m_nBounceCount > 5)
                {
                    if ((int)(m_objBall.Position * Globals.MeterInPixels).X
                        > Globals.ScreenWidth / 2)
                    {
                        m_objBall.ApplyLinearImpulse(new Vector2(.2f, 0f));
                    }
                    else
                    {
                        m_objBall.ApplyLinearImpulse(new Vector2(-.2f, 0f));
                    }
                    m_nBounceCount = 0;
                }

                // Only paddles carry Cat3. Of those, only a contact on the left half, which is the
                // human paddle, gets the edge effect below.
                if (contact.FixtureA.CollisionCategories ==
                        Category.Cat3 ||
                    contact.FixtureB.CollisionCategories ==
                        Category.Cat3)
                {
                    // This is the only one you can hit
                    Vector2 v = m_objBall.Position * Globals.MeterInPixels;
                    if ((int)v.X < Globals.ScreenWidth / 2)
                    {
                        Vector2 x = m_objPaddleBody[0].Position * Globals.MeterInPixels;
                        // A ball center inside the top 20 px of the paddle gets an upward push,
                        // and one inside the bottom 20 px gets a downward push, so hitting near an
                        // end steers the ball. For a paddle 120 px tall centered at y 360, the
                        // zones are 300 to 320 and 400 to 420.
                        int nTopBound = (int)x.Y - m_objPaddle.Height / 2;
                        int nBottomBound = (int)x.Y + m_objPaddle.Height / 2;
                        if ((int)v.Y > nTopBound &&
                            (int)v.Y < nTopBound + 20)
                        {
                            m_objBall.ApplyLinearImpulse(new Vector2(0f, -.3f));
                        }
                        else if ((int)v.Y < nBottomBound &&
                            (int)v.Y > nBottomBound - 20)
                        {
                            m_objBall.ApplyLinearImpulse(new Vector2(0f, .3f));
                        }
                    }

                }

                // Restarts the 150 ms quiet period.
                m_nBounceTime = 0;
            }
            // Returning true lets the physics world go on to resolve the collision.
            return true;
        }


        /// <summary>
        /// Resets state for a new game. It hides the help text, clears the position history, the
        /// ball count, the launch delay and the scores, and rebuilds the paddles and ball. The ball
        /// is left motionless, so callers follow this with FireBall.
        /// </summary>
        private void Init()
        {
            m_strInstructions1 = string.Empty;
            y1 = -1;
            y2 = -2;
            y3 = -3;
            m_nBallCounter = 0;
            m_nWaitToLaunchBall = 0;
            ResetPaddles();
            InitBall();
            m_nScore[0] = m_nScore[1] = 0;
        }

        /// <summary>
        /// Removes the ball and stops play. Draw then skips the ball because it is null, and the
        /// start button image comes back.
        /// </summary>
        private void EndGame()
        {
            KillBall();
            m_objButtons[2] = Game1.m_objGame.Content.Load<Texture2D>("Reaction\\StartButton");
            m_bGameStarted = false;
        }

        private void FireBall()
        {
            // Resets the bounce count so that the sixth-bounce push counts from the launch.
            m_nBounceCount = 0;
            Random r = new Random();
            float fX = 0f;
            float fY = 0f;
            // Launch speed rises with the number of balls played. Balls 0-4 use (1, 0.25), 5-9 use
            // (1.25, 0.3), 10-14 use (1.5, 0.35), and 15 or more use (1.75, 0.4).
            if (m_nBallCounter < 5)
            {
                fX = 1f;
                fY = 0.25f;
            }
            else if (m_nBallCounter < 10)
            {
                fX = 1.25f;
                fY = 0.3f;
            }
            else if (m_nBallCounter < 15)
            {
                fX = 1.5f;
                fY = 0.35f;
            }
            else
            {
                fX = 1.75f;
                fY = 0.40f;
            }
            // The low bit of each random draw picks the sign of one axis, so the ball can start
            // toward either player and either up or down.
            if ((r.Next() & 0x1) == 0)
            {
                fX = -fX;
            }
            if ((r.Next() & 0x1) == 0)
            {
                fY = -fY;
            }
            // InitBall leaves the ball still, so this impulse sets the launch velocity.
            m_objBall.ApplyLinearImpulse(new Vector2(fX, fY));
            SoundEffects.PlayBallStart();
        }

        /// <summary>
        /// X restarts the game whether or not one is running. The first time, it also swaps the
        /// third button image and sets the started flag.
        /// </summary>
        private void HandleXButton()
        {
            if (!m_bGameStarted)
            {
                m_objButtons[2] = Game1.m_objGame.Content.Load<Texture2D>("TicTacToe\\TicButtonX");
                Init();
                m_bGameStarted = true;
                FireBall();
            }
            else
            {
                Init();
                FireBall();
            }
        }

        /// <summary>
        /// Disposes any old paddle bodies and rebuilds both at their starting places: the human
        /// paddle's left edge at x 250 and the computer paddle's right edge at 1030, both centered
        /// on y 360. This needs m_objPaddle to be loaded.
        /// </summary>
        private void ResetPaddles()
        {
            for (int i = 0; i < 2; i++)
            {
                if (m_objPaddleBody[i] != null)
                {
                    m_objPaddleBody[i].Dispose();
                }
            }
            m_nPaddleX[0] = 250;
            m_nPaddleX[1] = 1030 - m_objPaddle.Width;
            m_nPaddleY[0] = m_nPaddleY[1] = 360 - m_objPaddle.Height / 2;

            int w = m_objPaddle.Width;
            int h = m_objPaddle.Height;
            for (int i = 0; i < 2; i++)
            {
                // Farseer places a body by its center in meters. The top-left pixel corner is
                // therefore shifted by half the texture size and divided by the pixels-per-meter
                // factor.
                m_objPaddleBody[i] = BodyFactory.CreateRectangle(Globals.world, w / Globals.MeterInPixels,
                   h / Globals.MeterInPixels, 1f,
                   new Vector2((m_nPaddleX[i] + w / 2) / Globals.MeterInPixels,
                   (m_nPaddleY[i] + h / 2) / Globals.MeterInPixels));
                m_objPaddleBody[i].IsStatic = true;
                m_objPaddleBody[i].Restitution = 0.4f;
                m_objPaddleBody[i].Friction = .2f;
                // Cat3 marks a paddle for MakeBounceSound.
                m_objPaddleBody[i].CollisionCategories = Category.Cat3;
            }
        }

        /// <summary>
        /// Replaces the ball with a new body at the screen center and picks a random style from 0
        /// to 3, starting on its even (first) frame. The body has no velocity until FireBall runs.
        /// </summary>
        private void InitBall()
        {
            if (m_objBall != null)
            {
                m_objBall.Dispose();
            }
            Random r = new Random();
            m_nInitialBallIndex = r.Next() & 0x3;
            m_nBallIndex = m_nInitialBallIndex * 2;
            m_nBallX = Globals.ScreenWidth / 2;
            m_nBallY = Globals.ScreenHeight / 2;
            Vector2 vWhere = new Vector2(
                m_nBallX / Globals.MeterInPixels,
                m_nBallY / Globals.MeterInPixels);
            // The radius is half the first ball texture's width. Gravity is ignored, so the ball
            // travels in straight lines between contacts.
            m_objBall = BodyFactory.CreateCircle(Globals.world, (m_objBalls[0].Width / 2) / Globals.MeterInPixels, 1f, vWhere);
            m_objBall.BodyType = BodyType.Dynamic;
            m_objBall.Restitution = 1.0f;
            m_objBall.Friction = 0.0f;
            m_objBall.IgnoreGravity = true;
            // Each new body needs the collision handler attached again.
            EnableCollision();
        }

        /// <summary>
        /// Disposes the ball and clears the field, so Draw sees no ball.
        /// </summary>
        private void KillBall()
        {
            if (m_objBall != null)
            {
                m_objBall.Dispose();
            }
            m_objBall = null;
        }

        /// <summary>
        /// Disposes every physics body this screen created, before Update reports a return to the
        /// menu.
        /// </summary>
        private void KillMe()
        {
            if (m_objBall != null)
            {
                m_objBall.Dispose();
            }
            for (int i = 0; i < 2; i++)
            {
                if (m_objBorderBody[i] != null)
                {
                    m_objBorderBody[i].Dispose();
                }
            }
            for (int i = 0; i < 2; i++)
            {
                if (m_objPaddleBody[i] != null)
                {
                    m_objPaddleBody[i].Dispose();
                }
            }
        }
        /// <summary>
        /// Builds two static walls, 1600 px wide and 48 px thick, centered at y 120 and 596, so
        /// their inner faces lie at y 144 and 572. Old walls are disposed first so that repeated
        /// calls do not leave extra bodies.
        /// </summary>
        private void CreateBorders()
        {
            m_objBorderPos[0] = new Vector2(240f / Globals.MeterInPixels, 120f / Globals.MeterInPixels);
            m_objBorderPos[1] = new Vector2(240f / Globals.MeterInPixels, 596f / Globals.MeterInPixels);
            for (int i = 0; i < 2; i++)
            {
                if (m_objBorderBody[i] != null)
                {
                    m_objBorderBody[i].Dispose();
                }
            }
            m_objBorderBody[0] = BodyFactory.CreateRectangle(Globals.world, 1600f / Globals.MeterInPixels,
               48f / Globals.MeterInPixels, 1f, m_objBorderPos[0]);
            m_objBorderBody[1] = BodyFactory.CreateRectangle(Globals.world, 1600f / Globals.MeterInPixels,
                48f / Globals.MeterInPixels, 1f, m_objBorderPos[1]);
            for (int i = 0; i < m_objBorderBody.Length; i++)
            {
                m_objBorderBody[i].IsStatic = true;
                m_objBorderBody[i].Restitution = 0f;
                m_objBorderBody[i].Friction = .5f;
                // Cat2 marks the walls. Unlike paddles, they get no edge effect in
                // MakeBounceSound.
                m_objBorderBody[i].CollisionCategories = Category.Cat2;
            }
        }
        /// <summary>
        /// Loads the textures, then builds the walls, paddles and ball. The body builders read
        /// texture sizes, so the loads must come first.
        /// </summary>
        public void Load(ContentManager objContentManager)
        {
            m_objPaddle = objContentManager.Load<Texture2D>("Pong\\Wood1v");

            for (int i = 0; i < 5; i++)
            {
                // Builds each name from the style number and the frame number. Style 1 gives
                // Ball11 and Ball12, at indices 0 and 1.
                m_objBalls[i * 2] = objContentManager.Load<Texture2D>("Balls\\Ball" + (i + 1) + "1");
                m_objBalls[i * 2 + 1] = objContentManager.Load<Texture2D>("Balls\\Ball" + (i + 1) + "2");
            }
            // add neutral ball
            m_objBalls[10] = objContentManager.Load<Texture2D>("Balls\\Ball53");
            m_objBalls[11] = objContentManager.Load<Texture2D>("Balls\\Ball54");
            m_objBlueFelt = objContentManager.Load<Texture2D>("Pong\\BlueFelt");
            m_objSlateTop = objContentManager.Load<Texture2D>("Pong\\PongBackground");
            // Replaces the two-slot button array with three slots: select, B and start.
            m_objButtons = new Texture2D[3];
            m_objButtons[0] = objContentManager.Load<Texture2D>("Concentration\\SelectButton");
            m_objButtons[1] = objContentManager.Load<Texture2D>("TicTacToe\\TicButtonB");
            m_objButtons[2] = objContentManager.Load<Texture2D>("Reaction\\StartButton");

            CreateBorders();

            ResetPaddles();
            InitBall();
        }

        /// <summary>
        /// Returns the 1-based index of the first button rectangle that contains the touch, edges
        /// included, or 0 if none does.
        /// </summary>
        public int TouchIsInRegion(TouchLocation touch)
        {
            for (int i = 0; i < m_nButtonX.Length; i++)
            {
                if (touch.Position.X >= m_nButtonX[i] &&
                    touch.Position.Y >= m_nButtonY[i] &&
                    touch.Position.X <= (m_nButtonX[i] + m_nButtonW[i]) &&
                    touch.Position.Y <= (m_nButtonY[i] + m_nButtonH[i]))
                {
                    return i + 1;
                }
            }
            return 0;
        }

        public int TouchIsOnPuzzleSquare(TouchLocation touch)
        {
            // Returns 0 for every touch.
            return 0;
        }

        /// <summary>
        /// Moves the human paddle 8 px toward the touch's y. It acts only when the touch x lies
        /// between 100 px left of the paddle and 130 px past its right edge, and only when the
        /// touch is more than 6 px from the paddle center, which keeps the paddle from jittering.
        /// </summary>
        private void MoveTouchPaddle(int x, int y)
        {
            if (x > (m_nPaddleX[0] - 100) && x < (m_nPaddleX[0] + m_objPaddle.Width + 130))
            {
                int paddleCenter = m_nPaddleY[0] + m_objPaddle.Height / 2;
                if (Math.Abs(y - paddleCenter) > 6)
                {
                    if (y < paddleCenter)
                    {
                        MovePaddle(0, -8);
                    }
                    else
                    {
                        MovePaddle(0, 8);
                    }
                }
            }
        }

        // returns 1 if we should return back to the main menu screen
        public int Update(GameTime objGameTime) 
        {
            // While the quit dialog is up, it takes all input and the game is paused. An answer of
            // 1 frees the physics bodies before reporting a return to the menu.
            if (ConfirmQuit.Show)
            {
                int nAnswer = ConfirmQuit.Update(objGameTime);
                if (nAnswer == 1)
                {
                    KillMe();
                    return 1;
                }
                return 0;
            }
            m_nBounceTime += objGameTime.ElapsedGameTime.Milliseconds;
            m_nBallTime += objGameTime.ElapsedGameTime.Milliseconds;

            if (m_nInitialBallIndex == 4)
            {
                if (m_nBallTime >= 500)
                {
                    m_nBallTime = 0;
                    int nrel = m_nBallIndex - m_nInitialBallIndex * 2;
                    nrel = (nrel + 1) & 0x3;
                    m_nBallIndex = (m_nInitialBallIndex * 2) + nrel;
                }
            }
            else if ((m_nBallIndex & 1) == 0 && m_nBallTime > 1000)
            {
                // This makes a blinking ball: the even frame shows for over 1000 ms and the odd
                // frame for over 300 ms. Setting and clearing the low bit flips between them, for
                // example from 4 to 5 and back.
                m_nBallTime = 0;
                m_nBallIndex |= 0x1;
            }
            else if ((m_nBallIndex & 1) == 1 && m_nBallTime > 300)
            {
                m_nBallTime = 0;
                m_nBallIndex &= 0xfffe;
            }

            // After a point, the new ball waits here 1500 ms before FireBall launches it.
            if (m_nWaitToLaunchBall > 0)
            {
                m_nWaitToLaunchBall -= objGameTime.ElapsedGameTime.Milliseconds;
                if (m_nWaitToLaunchBall <= 0)
                {
                    FireBall();
                }
            }

            if (m_bGameStarted)
            {
                // The world advances by the real frame time in seconds, and only while a game
                // runs.
                Globals.world.Step((float)objGameTime.ElapsedGameTime.TotalMilliseconds * 0.001f);
                m_nComputerControllerTime += objGameTime.ElapsedGameTime.Milliseconds;
                // About every 30 ms, the computer paddle moves 5 px toward the ball's center,
                // using the y that Draw last stored. It holds still when it is within 6 px.
                if (m_nComputerControllerTime > 30)
                {
                    m_nComputerControllerTime = 0;
                    int nComputerCenter = m_nPaddleY[1] + m_objPaddle.Height / 2;
                    int nBallCenter = m_nBallY + m_objBalls[0].Height / 2;
                    if (Math.Abs(nComputerCenter - nBallCenter) > 6)
                    {
                        if (nBallCenter < nComputerCenter)
                        {
                            MovePaddle(1, -5);
                        }
                        else
                        {
                            MovePaddle(1, 5);
                        }
                    }
                }
                Vector2 v = m_objBall.Position * Globals.MeterInPixels;
                // Here the ball has passed behind the human paddle by more than its own width, so
                // the computer scores. The 21st ball ends the game: a count of 20 becomes 21,
                // which is above 20. Otherwise, a new ball waits 1500 ms.
                if (v.X + m_objBalls[0].Width < m_nPaddleX[0])
                {
                    SoundEffects.PlayEndingSound();
                    m_nScore[1]++;
                    m_nBallCounter++;
                    if (m_nBallCounter > 20)
                    {
                        EndGame();
                        // Plays applause when the human leads at the end, and a groan otherwise.
                        if (m_nScore[0] > m_nScore[1])
                        {
                            SoundEffects.PlayApplause();
                        }
                        else
                        {
                            SoundEffects.PlayUuhSound();
                        }
                    }
                    else
                    {
                        InitBall();
                        m_nWaitToLaunchBall = 1500;
                    }
                }
                // This is the mirror test past the computer paddle's right edge, where the human
                // scores. In this branch, only a human lead plays a sound.
                if (v.X - m_objBalls[0].Width > m_nPaddleX[1] + m_objPaddle.Width)
                {
                    SoundEffects.PlayEndingSound();
                    m_nScore[0]++;
                    m_nBallCounter++;
                    if (m_nBallCounter > 20)
                    {
                        if (m_nScore[0] > m_nScore[1])
                        {
                            SoundEffects.PlayApplause();
                        }
                        EndGame();
                    }
                    else
                    {
                        InitBall();
                        m_nWaitToLaunchBall = 1500;
                    }
                }

            }


            // Buttons act on release. The flag records that the button was down, and the next call
            // without it down triggers X (restart) or B (quit dialog).
            GamePadState newState = GamePad.GetState(Globals.PlayerInd);
            {
                if (newState.Buttons.A == ButtonState.Pressed)
                {
                    m_bPressedA = true;
                }
                if (newState.Buttons.X == ButtonState.Pressed)
                {
                    m_bPressedX = true;
                }
                else
                {
                    if (m_bPressedX)
                    {
                        HandleXButton();
                    }
                    m_bPressedX = false;
                }
                if (newState.Buttons.B == ButtonState.Pressed)
                {
                    m_bPressedB = true;
                }
                else
                {
                    if (m_bPressedB)
                    {
                        // Go back to try again or get out.
                        ConfirmQuit.Show = true;
                    }
                    m_bPressedB = false;
                }
                // Down moves are limited to one 8 px step per 20 ms. The up check below is not
                // behind this timer and moves on every call.
                m_nControllerTime += objGameTime.ElapsedGameTime.Milliseconds;
                if (m_nControllerTime > 20)
                {
                    m_nControllerTime = 0;
                    if (GamePadUpAndDown.IsItDown())
                    {
                        MovePaddle(0, 8);
                        m_bPressedDown = true;
                    }
                    else
                    {
                        m_bPressedDown = false;
                    }
                }
                if (GamePadUpAndDown.IsItUp())
                {
                    MovePaddle(0, -8);
                    m_bPressedUp = true;
                }
                else
                {
                    m_bPressedUp = false;
                }
                if (GamePadUpAndDown.IsItLeft2())
                {
                    m_bPressedLeft = true;
                }
                else
                {
                    m_bPressedLeft = false;
                }
                if (GamePadUpAndDown.IsItRight2())
                {
                    m_bPressedRight = true;
                }
                else
                {
                    m_bPressedRight = false;
                }

            }
            return 0;
        }

        /// <summary>
        /// Moves a paddle.
        /// </summary>
        /// <param name="nWhich">Which paddle.</param>
        /// <param name="nDir">Direction.</param>
        private void MovePaddle(int nWhich, int nDir)
        {
            // The sign of nDir gives the direction, and its size gives the distance in pixels.
            int ny = Math.Abs(nDir); // Distance to move

            if (nDir < 0)
            {
                // A move is taken only if the paddle is not already at the bound, and it is
                // clipped to that bound. With an upper bound of 100, y 104 moved by -8 gives 96,
                // which is clipped to 100, so the body moves up 4 px. Until Draw sets the bounds,
                // both are 0, which blocks downward moves.
                if (m_nPaddleY[nWhich] > m_nPlayFieldUpperBound)
                {
                    int nOldy = m_nPaddleY[nWhich];
                    m_nPaddleY[nWhich] -= ny;
                    if (m_nPaddleY[nWhich] < m_nPlayFieldUpperBound)
                    {
                        m_nPaddleY[nWhich] = m_nPlayFieldUpperBound;
                    }
                    Vector2 v;
                    // The body is shifted by the same pixel change, converted back to meters,
                    // which keeps the body and m_nPaddleY in step.
                    v = m_objPaddleBody[nWhich].Position * Globals.MeterInPixels;
                    v = v + new Vector2(0f, (float)(m_nPaddleY[nWhich] - nOldy));
                    v /= Globals.MeterInPixels;
                    m_objPaddleBody[nWhich].Position = v;
                }

            }
            else if (nDir > 0)
            {
                if (m_nPaddleY[nWhich] + m_objPaddle.Height < m_nPlayFieldLowerBound)
                {
                    int nOldy = m_nPaddleY[nWhich];
                    m_nPaddleY[nWhich] += ny;
                    if (m_nPaddleY[nWhich] + m_objPaddle.Height >
                        m_nPlayFieldLowerBound)
                    {
                        m_nPaddleY[nWhich] = m_nPlayFieldLowerBound - m_objPaddle.Height;
                    }
                    Vector2 v;
                    v = m_objPaddleBody[nWhich].Position * Globals.MeterInPixels;
                    v = v + new Vector2(0f, (float)(m_nPaddleY[nWhich] - nOldy));
                    v /= Globals.MeterInPixels;
                    m_objPaddleBody[nWhich].Position = v;

                }
            }
        }

        /// <summary>
        /// Draws each paddle at its body center. The origin at the texture center matches Farseer's
        /// center-based positions.
        /// </summary>
        private void DrawPaddles(SpriteBatch objSpriteBatch)
        {
            for (int i = 0; i < 2; i++)
            {
                Vector2 v;
                v = m_objPaddleBody[i].Position * Globals.MeterInPixels;
                int w = m_objPaddle.Width;
                int h = m_objPaddle.Height;

                Vector2 vOrigin = new Vector2(w / 2f, h / 2f);
                objSpriteBatch.Draw(m_objPaddle, v, null, Color.White,
                    0f, vOrigin, 1f, SpriteEffects.None, 0);
            }
        }
        /// <summary>
        /// Besides drawing, this sets the play-field bounds, the ball history and the button
        /// rectangles, which MovePaddle, MakeBounceSound, Update and TouchIsInRegion read.
        /// </summary>
        public void Draw(SpriteBatch objSpriteBatch)
        {
            objSpriteBatch.Draw(m_objBlueFelt, new Rectangle(0, 0, Globals.ScreenWidth, Globals.ScreenHeight), Color.White);
            int nWidth = m_objSlateTop.Width;
            int nHeight = m_objSlateTop.Height;
            int nx = (Globals.ScreenWidth - nWidth) / 2;
            int ny = (Globals.ScreenHeight - nHeight) / 2;
            objSpriteBatch.Draw(m_objSlateTop, new Rectangle(nx, ny, nWidth, nHeight), Color.White);
            // Paddles stay 24 px inside the slate's top and bottom edges.
            m_nPlayFieldLowerBound = ny + nHeight - 24;
            m_nPlayFieldUpperBound = ny + 24;

            DrawPaddles(objSpriteBatch);

            if (m_objBall != null)
            {
                Vector2 v;
                v = (m_objBall.Position * Globals.MeterInPixels);
                m_nBallY = (int)(v.Y);
                // Shifts the history so that x1 and y1 hold this frame, and x3 and y3 hold the
                // frame two before.
                y3 = y2;
                y2 = y1;
                y1 = m_nBallY;
                x3 = x2;
                x2 = x1;
                x1 = (int)v.X;
                float fAngle = m_objBall.Rotation;
                Vector2 vOrigin = new Vector2(m_objBalls[0].Width / 2f, m_objBalls[0].Height / 2f);
                objSpriteBatch.Draw(m_objBalls[m_nBallIndex], v, null, Color.White,
                    fAngle, vOrigin, 1f, SpriteEffects.None, 0);
            }
            // Button 0 is not drawn. The row width adds 20 px for each slot beyond the first, and
            // the row is centered. Two 100 px buttons in the three slots give 240 px, starting 120
            // px left of center.
            int nTotWidth = 0;
            for (int i = 1; i < m_objButtons.Length; i++)
            {
                nTotWidth = nTotWidth + m_objButtons[i].Width;
            }
            nTotWidth = nTotWidth + (m_objButtons.Length - 1) * 20;
            int nMiddle = Globals.ScreenWidth / 2;
            int nWhere = nMiddle - nTotWidth / 2;
            for (int i = 1; i < m_objButtons.Length; i++)
            {
                // Buttons sit 20 px above y 648.
                objSpriteBatch.Draw(m_objButtons[i],
                    new Rectangle(nWhere, (648 - m_objButtons[i].Height - 20),
                    m_objButtons[i].Width, m_objButtons[i].Height), Color.White);
                // TouchIsInRegion tests the rectangles drawn here.
                m_nButtonX[i] = nWhere;
                m_nButtonY[i] = 648 - m_objButtons[i].Height - 20;
                m_nButtonW[i] = m_objButtons[i].Width;
                m_nButtonH[i] = m_objButtons[i].Height;
                nWhere = nWhere + m_objButtons[i].Width + 20;
            }
            DrawScores(objSpriteBatch);
            // The help text stays until Init clears the first line.
            if (m_strInstructions1.Length > 0)
            {
                BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 170, m_strInstructions1);
                BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 230, m_strInstructions2);
                BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 290, m_strInstructions3);
                BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 350, m_strInstructions4);
                BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 410, m_strInstructions5);
                BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 470, m_strInstructions6);
            }

            // Drawn last so that, when shown, the dialog lies over everything else.
            ConfirmQuit.Draw(objSpriteBatch);

        }
        /// <summary>
        /// Scores sit 20 px above the slate: the human's left-aligned at x 250 and the computer's
        /// right-aligned at 1030. These are the outer edges where ResetPaddles places the paddles.
        /// </summary>
        private void DrawScores(SpriteBatch objSpriteBatch)
        {
            int nWidth = m_objSlateTop.Width;
            int nHeight = m_objSlateTop.Height;
            int ny = (Globals.ScreenHeight - nHeight) / 2;
            BitmapFont.DrawString(objSpriteBatch, 250, ny - 20, string.Format("Human:{0}", m_nScore[0]));
            BitmapFont.DrawRightAlignedString(objSpriteBatch, 1030, ny - 20, string.Format("Computer:{0}", m_nScore[1]));
        }


    }
}
