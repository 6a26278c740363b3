/*
 * Runs one level of the cannon game. It routes gamepad and touch input through a stack of modal
 * states (quit confirmation, game over, trial purchase prompt, success screen, pause), fires balls
 * from the cannon, steps the shared physics world, and advances to the next level once a hit's
 * particle effect has finished. Update returns 0 to stay on this screen, 1 to leave it and 2 from
 * the trial prompt; each modal block that returns early skips physics and the rest of the frame.
 * Much of the state lives in static helpers, which Init resets, and Load must run before Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework.Content;
using EasyStorage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;

namespace SylaVio
{
    class Play7
    {
        bool m_bAimingCannon;
        bool m_bTargetHit;
        Ball m_objBall;
        /// <summary>
        /// Set from the frame a target is hit until the hit's particle effect has no live
        /// particles. While it is set, no new ball can be fired and the level-advance check runs.
        /// </summary>
        bool m_bTriggered = false;
       
        /// <summary>
        /// Release-detection flags. m_bPressB is shared by every B handler in Update, so a B press
        /// held across a state change is released into whichever handler is active then.
        /// </summary>
        bool m_bPressB = false;
        bool m_bPressA = false;
        

        bool m_bPressStart = false;
        bool m_bPressX = false;
        bool m_bPressY = false;
        bool m_bPressedA = false;
        bool m_bPressedB = false;
        bool m_bPressedY = false;
        bool m_bPressedX = false;
        Texture2D m_objGameOver;
        Texture2D m_objSuccess;
        Texture2D m_objPurchase;
        /// <summary>
        /// Running score across levels; Init(false) leaves it alone, so retrying a level keeps
        /// earlier points.
        /// </summary>
        int m_nScore;
        int m_nStartScore;
        int m_nParticleTime;
        /// <summary>
        /// Score balloons, indexed by the lives left at the hit; index i holds Balloon(i+1)00,
        /// matching the (lives + 1) × 100 points awarded.
        /// </summary>
        Texture2D[] m_objBalloon = new Texture2D[5];
        int m_nBalloonX = -100;
        /// <summary>
        /// Starts off-screen at −100; the balloon is moved and drawn only while its Y is above 0.
        /// </summary>
        int m_nBalloonY = -100;
        int m_nBalloonIndex;
        int m_nBalloonTime;
        /// <summary>
        /// The balloon rises 10 pixels every 20 ms, which is 500 pixels per second.
        /// </summary>
        int m_nBalloonStep = 20;
        int m_nBalloonYDir = -10;
        
        bool m_bBButtonPressed = false;
        Game m_objGame;

        private void KillAllObjects()
        {
        }

        /// <summary>
        /// Starts directly at the given level index, with five lives and a score of zero.
        /// </summary>
        public void Init(int nLevelNumber)
        {

            Timer.Reset();
            m_bTriggered = m_bTargetHit = false;
            m_bPressX = m_bPressB = m_bPressStart = m_bPressA = false;
            LivesIndicator.Lives = 5;
            Pause.Showing = false;
            Cannon.Init();
            m_nScore = 0;
            Scene.SceneIndex = nLevelNumber; 
            Scene.InitScene();
            Globals.Effect.Trigger(new Vector2(1500, 900));
            Music.Play(3);
        }
        /// <summary>
        /// With bFirstTime, the game starts over at level index 0 with a score of 0. Otherwise the
        /// current level is rebuilt for a retry: the old ball is deactivated, the target is shown
        /// with TextTime 10000, and the score is kept.
        /// </summary>
        public void Init(bool bFirstTime)
        {
            Timer.Reset();
            m_bTriggered = false;
            m_bPressX = m_bPressB = m_bPressStart = m_bPressA = false;
            LivesIndicator.Lives = 5;
            Pause.Showing = false;
            Cannon.Init();
            if (true == bFirstTime)
            {
                m_nScore = m_nStartScore = 0;
                Scene.SceneIndex = 0; 
                Scene.InitScene();
                Globals.Effect.Trigger(new Vector2(1500, 900));
                Music.Play(3);
            }
            else
            {
                Scene.InitScene();
                if (null != m_objBall)
                {
                    m_objBall.Active = false;
                    m_objBall.TargetHit = false;
                }
                Scene.TargetDisplayed = true;
                Scene.TextTime = 10000;
            }
        }

        /// <summary>
        /// Any of A, X or Y counts as a fire press. This fires on press, not release, so holding it
        /// fires again as soon as a ball can be launched.
        /// </summary>
        bool IsAButtonPressed()
        {
            GamePadState objGamePadState = GamePad.GetState(Globals.PlayerInd);
            if (objGamePadState.Buttons.A == ButtonState.Pressed) return true;
            
            if (objGamePadState.Buttons.X == ButtonState.Pressed) return true;

            if (objGamePadState.Buttons.Y == ButtonState.Pressed) return true;

            return false;
        }

        public int Update(GameTime gameTime)
        {
            int nRButtonState;

            // While the quit dialog is up, its result decides the frame: 0 (no input, or B)
            // freezes gameplay for this frame, and 1 kills the ball and scene and leaves the
            // screen.
            if (true == ConfirmQuit.Show)
            {
                nRButtonState = ConfirmQuit.Update(gameTime);
                if (0 == nRButtonState) return 0;
                else if (1 == nRButtonState)
                {
                    if (null != m_objBall)
                    {
                        m_objBall.KillMe();
                    }
                    Scene.KillMe();
                    return 1;
                }
            }

            // Game over: a ball has been fired, no lives remain, the last ball has stopped and no
            // hit is pending.
            if (null != m_objBall && 0 == LivesIndicator.Lives && false == m_objBall.Active && false == m_bTriggered)
            {
                int nWidth = m_objGameOver.Width;
                int nHeight = m_objGameOver.Height;
                int nX = (Globals.ScreenWidth - nWidth) / 2;
                int nY = (Globals.ScreenHeight - nHeight) / 2;

                TouchCollection touches = TouchPanel.GetState();

                for (int i = 0; i < touches.Count; i++)
                {
                    if (TouchLocationState.Pressed == touches[i].State)
                    {

                        // Touches are tested against the game-over image. A press 70 to 180 pixels
                        // below its top retries the level, and one 180 to 260 below leaves the
                        // screen; at exactly 180 the retry test comes first.
                        if (touches[i].Position.X >= nX && touches[i].Position.Y >= nY && touches[i].Position.X <= (nX + nWidth)
                            && touches[i].Position.Y <= (nY + nHeight))
                        {
                            if (touches[i].Position.Y >= nY + 70 && touches[i].Position.Y <= nY + 180)
                            {
                                Init(false);
                                continue;
                            }
                            if (touches[i].Position.Y >= nY + 180 && touches[i].Position.Y <= (nY + 260))
                            {
                                return 1;
                            }
                        }
                    }
                }
            }
            
            GamePadState objGamePadState = GamePad.GetState(Globals.PlayerInd);  
           
            // Trial versions stop at level index 10 (the eleventh level), and the purchase prompt
            // blocks everything else. Every path returns 0 except an A release, which kills the
            // ball and returns 2.
            if (Scene.SceneIndex >= 10)
            {
                if (true == Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                {
                    if (objGamePadState.Buttons.B == ButtonState.Pressed)
                    {
                        m_bPressB = true;
                    }
                    else if (true == m_bPressB)
                    {
                        m_bPressB = false; 
                        return 0;
                    }
                    if (objGamePadState.Buttons.A == ButtonState.Pressed)
                    {
                        m_bPressA = true;
                    }
                    else if (true == m_bPressA)
                    {
                        m_bPressA = false;
                        m_objBall.KillMe();
                        return 2;
                    }
                    return 0;
                }
            }
            
            // Level index 25 and beyond is the success screen; releasing B kills any ball and
            // leaves with 1.
            if (Scene.SceneIndex >= 25)
            {
                if (objGamePadState.Buttons.B == ButtonState.Pressed)
                {
                    m_bPressB = true;
                }
                else if (true == m_bPressB)
                {
                    m_bPressB = false;
                    if (null != m_objBall)
                    {
                        m_objBall.KillMe(); 
                    }
                    return 1;
                }
                return 0;
            }

            // Pause results: 4 leaves the screen, 2 retries the level, and 0 keeps the game paused
            // for this frame. Any other value falls through to normal play in the same frame.
            if (true == Pause.Showing)
            {
                int nRetVal = Pause.Update(gameTime);
                if (4 == nRetVal)
                {
                    if (null != m_objBall)
                    {
                        m_objBall.KillMe();
                    }
                    Scene.KillMe();
                    Timer.Reset();
                    // Quitting from pause clears the score unless a hit is pending or
                    // Globals.Score is above 500. Here Globals.Score is assigned in Draw while the
                    // game-over or success overlay is shown.
                    if (Globals.Score <= 500 && !m_bTriggered)
                    {
                        m_nScore = 0;
                        Globals.Score = 0;
                    }
                    return 1;
                }
                else if (2 == nRetVal)
                {
                    Init(false);
                    return 0;
                }
                else if (0 == nRetVal)
                {
                    return 0;
                }
            }

            if (objGamePadState.Buttons.Y == ButtonState.Pressed)
            {
                m_bPressY = true;
            }
            else if (true == m_bPressY)
            {
                m_bPressY = false;

            }

            // Releasing Start skips the rest of this one frame.
            if (objGamePadState.Buttons.Start == ButtonState.Pressed)
            {
                m_bPressStart = true;
            }
            else if (true == m_bPressStart)
            {
                m_bPressStart = false;
                return 0;
            }

            // Gamepad controls on the game-over screen: a B release leaves with 1 and an X release
            // retries. This block runs before the quit-dialog check below, so the B release
            // returns before it can open the dialog.
            if (null != m_objBall && 0 == LivesIndicator.Lives && false == m_objBall.Active && false == m_bTriggered)
            {
                if (objGamePadState.Buttons.B == ButtonState.Pressed)
                {
                    m_bPressB = true;
                }
                else if(true == m_bPressB)
                {
                    m_bPressB = false;
                    return 1;
                }
                if (objGamePadState.Buttons.X == ButtonState.Pressed)
                {
                    m_bPressX = true;
                }
                else if (true == m_bPressX)
                {
                    Init(false);
                    m_bPressX = false;
                }
            }

            // With no ball in flight, releasing B opens the quit dialog, which takes over Update
            // from the next frame.
            if (null == m_objBall || false == m_objBall.Active)
            {
                if (objGamePadState.Buttons.B == ButtonState.Pressed)
                {
                    m_bPressB = true;
                }
                else if (true == m_bPressB)
                {
                    ConfirmQuit.Show = true;
                    m_bPressB = false;
                }
            }

            // With a ball in flight, releasing B abandons the shot: the timer stops, the ball is
            // stopped and the cannon fades back in. The life spent on firing is not returned.
            if (null != m_objBall && true == m_objBall.Active)
            {
                if (objGamePadState.Buttons.B == ButtonState.Pressed)
                {
                    m_bPressB = true;
                }
                else if (true == m_bPressB && null != m_objBall && m_objBall.Active)
                {
                    m_bPressB = false;
                    Timer.TimerOn = false;
                    m_objBall.Active = false;
                    Cannon.FadingIn = true;
                }
            }

            if (null != m_objBall)
            {
                m_objBall.Update(gameTime);
            }

            // The world is stepped by the elapsed time in seconds, so a 16.7 ms frame advances it
            // by 0.0167.
            Globals.world.Step((float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.001f);

            Cannon.Update(gameTime);
            LivesIndicator.Update(gameTime);
            Timer.Update(gameTime);
            // A ball can be fired when none exists or the last one has stopped with no hit
            // pending, and only while lives remain.
            if (m_objBall == null || (false == m_objBall.Active && false == m_bTriggered))
            {
                if (true == IsAButtonPressed() && LivesIndicator.Lives > 0)
                {
                    if (null == m_objBall || (false == m_objBall.Active && false == m_bTriggered))
                    {
                        // The ball starts 100 pixels along the barrel from the cannon pivot (145,
                        // 631) and gets an impulse of Force along (sin, −cos) of the angle, since
                        // screen Y grows downward. Rotation π/4 with Force 2 gives about (1.41,
                        // −1.41), and Rotation 0 fires straight up.
                        float sin = (float)Math.Sin(Cannon.Rotation);
                        float cos = (float)Math.Cos(Cannon.Rotation);
                        m_objBall = new Ball();
                        m_objBall.X = 145 + (int)(sin * 100);
                        m_objBall.Y = 631 - (int)(cos * 100);
                        // BallIndex is taken before the life is spent, so the first of five balls
                        // gets index 4 and the last gets index 0.
                        m_objBall.BallIndex = LivesIndicator.Lives - 1;
                        m_objBall.Init();
                        m_objBall.ApplyLinearImpulse(new Vector2((float)(Cannon.Force * Math.Sin(Cannon.Rotation)), (float)(-Cannon.Force * Math.Cos(Cannon.Rotation))));
                        m_objBall.Active = true;
                        m_objBall.EnableCollision();
                        // The cannon fades out while the ball flies and fades back in when the
                        // shot ends by timeout, by abandonment or after a completed hit.
                        Cannon.FadingOut = true;
                        Timer.TimerOn = true; 
                        LivesIndicator.Lives--;
                        Scene.TextTime = 20000;
                    }
                }
            }

            // Level complete: once the hit effect has no live particles, award (lives + 1) × 100
            // and advance. Lives was already reduced on firing, so a hit with the first ball gives
            // (4 + 1) × 100 = 500 and a hit with the last gives 100.
            if (m_bTriggered)
            {
                if (0 == Globals.Effect.ActiveParticlesCount)
                {
                    m_nScore += (LivesIndicator.Lives + 1) * 100;
                    m_bTriggered = false;
                    Cannon.FadingIn = true;
                    LivesIndicator.Lives = 5;
                    // The highest level reached is tracked as a zero-based index.
                    Scene.SceneIndex ++;
                    Cannon.Rotation = 0;
                    if (Scene.SceneIndex > Globals.HighestLevel) Globals.HighestLevel = Scene.SceneIndex;
                    Scene.InitScene();
                    
                }
            }
            else if (null != m_objBall)
            {
                // A hit is acted on only while the ball is active and before any hit is pending.
                // The ball is then stopped, and m_bTriggered holds off further firing until the
                // effect ends.
                if (true == m_objBall.Active && true == m_objBall.TargetHit)
                {
                    if (false == m_bTriggered)
                    {
                        m_bTargetHit = true;
                        // The balloon starts 100 pixels left of and 150 above the hit, and uses
                        // the lives left as its picture index, matching the points about to be
                        // awarded.
                        m_nBalloonX = m_objBall.CurrentX - 100;
                        m_nBalloonY = m_objBall.CurrentY - 150;
                        m_nBalloonIndex = LivesIndicator.Lives;
                        Globals.Effect.Trigger(new Vector2(m_objBall.CurrentX, m_objBall.CurrentY));
                        Scene.TargetDisplayed = false;
                        Timer.TimerOn = false;
                        m_objBall.Active = false;
                        m_bTriggered = true;
                    }
                }
                else if (Timer.TimerOn && Timer.TimerOut)
                {
                    // The shot has run out of time: stop the ball and let the cannon fade back in
                    // for the next shot.
                    Timer.TimerOn = false;
                    if (null != m_objBall)
                    {
                        m_objBall.Active = false;
                    }
                    Cannon.FadingIn = true;
                }
            }
            else if (Timer.TimerOn && Timer.TimerOut)
            {
                Timer.TimerOn = false;
                if (null != m_objBall)
                {
                    m_objBall.Active = false;
                }
                Cannon.FadingIn = true;
            }
            Scene.Update(gameTime);
            // Keeps the leftover time so the balloon rises at a steady rate whatever the frame
            // length; once Y reaches 0 or less, it stops and is hidden.
            if (m_nBalloonY > 0)
            {
                m_nBalloonTime += gameTime.ElapsedGameTime.Milliseconds;
                while (m_nBalloonTime >= m_nBalloonStep)
                {
                    m_nBalloonTime -= m_nBalloonStep;
                    m_nBalloonY += m_nBalloonYDir;
                }
            }
            return 0;
        }

        /// <summary>
        /// Draw order sets the layering: scene, ball, cannon, HUD, then overlays, with the quit
        /// dialog last so it covers everything.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            Scene.Draw(spriteBatch);
            if (null != m_objBall)
            {
                m_objBall.Draw(spriteBatch);
            }
            // The cannon is hidden once no lives remain.
            if (LivesIndicator.Lives > 0)
            {
                Cannon.Draw(spriteBatch);
            }
            LivesIndicator.Draw(spriteBatch);
            Timer.Draw(spriteBatch);

            if (null != m_objBall && 0 == LivesIndicator.Lives && false == m_objBall.Active && false == m_bTriggered)
            {
                int nWidth = m_objGameOver.Width;
                int nHeight = m_objGameOver.Height;
                int nX = (Globals.ScreenWidth - nWidth) / 2;
                int nY = (Globals.ScreenHeight - nHeight) / 2;

                spriteBatch.Draw(m_objGameOver, new Rectangle(nX, nY, nWidth, nHeight), Color.White);
                // Publishes the run's score through Globals.Score while the game-over overlay is
                // shown.
                Globals.Score = m_nScore;
            }
            Pause.Draw(spriteBatch);

            if (Scene.SceneIndex >= 25)
            {
                int nWidth = m_objSuccess.Width;
                int nHeight = m_objSuccess.Height;
                int nX = (Globals.ScreenWidth - nWidth) / 2;
                int nY = (Globals.ScreenHeight - nHeight) / 2;
                spriteBatch.Draw(m_objSuccess, new Rectangle(nX, nY, nWidth, nHeight), Color.White);
                Globals.Score = m_nScore;
            }

            if (Scene.SceneIndex >= 10)
            {
                if (true == Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                {
                    int nWidth = m_objPurchase.Width;
                    int nHeight = m_objPurchase.Height;
                    int nX = (Globals.ScreenWidth - nWidth) / 2;
                    int nY = (Globals.ScreenHeight - nHeight) / 2;
                    spriteBatch.Draw(m_objPurchase, new Rectangle(nX, nY, nWidth, nHeight), Color.White);
                }
            }

            if (m_nScore > 0)
            {
                // Score and level text appear while Scene.TextTime is at least 5000, and always
                // from level index 4 on; the level is shown one-based.
                if (Scene.TextTime >= 5000 || Scene.SceneIndex > 3)
                {
                    BitmapFont.DrawString(spriteBatch, 300, 72, "Score:" + m_nScore);
                }
            }
            if (Scene.TextTime >= 5000 || Scene.SceneIndex > 3)
            {
                BitmapFont.DrawString(spriteBatch, 700, 72, "Level:" + (Scene.SceneIndex + 1));
            }

            if (m_nBalloonY > 0)
            {
                // m_nBalloonIndex is the lives count at the hit, 0 to 4, which fits the five
                // loaded balloons.
                spriteBatch.Draw(m_objBalloon[m_nBalloonIndex], new Rectangle(m_nBalloonX, m_nBalloonY, m_objBalloon[m_nBalloonIndex].Width, m_objBalloon[m_nBalloonIndex].Height), Color.White);
            }

            ConfirmQuit.Draw(spriteBatch);
        }

        public void Load(ContentManager objContentManager)
        {
            m_objGameOver = objContentManager.Load<Texture2D>("GameOver");
            m_objSuccess = objContentManager.Load<Texture2D>("SuccessScreen");
            m_objPurchase = objContentManager.Load<Texture2D>("Purchase");
            for (int i = 0; i < 5; i++)
            {
                // Builds the names Balloons\Balloon100 through Balloons\Balloon500.
                string s = "Balloons\\Balloon" + (i + 1) + "00";
                m_objBalloon[i] = objContentManager.Load<Texture2D>(s);
            }
        }
    }
}
