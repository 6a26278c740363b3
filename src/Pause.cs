using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace SylaVio
{
    /// <summary>
    /// A static pause menu. Update returns 1-4 for the chosen option once A is released, and 0
    /// otherwise.
    /// </summary>
    class Pause
    {
        /// <summary>
        /// Remember if the pause dialog has been controlled by A button
        /// being pressed.
        /// </summary>
        private static bool m_bPressed = false;
        /// <summary>
        /// This is set while up or down is held, so one push moves the selection by exactly one
        /// step.
        /// </summary>
        private static bool m_bUpOrDown = false;

        /// <summary>
        /// The pause dialog image and its option images.
        /// </summary>
        private static Texture2D m_objDialog;
        /// <summary>
        /// The four option images. The array length sets how many choices exist and where the
        /// selection wraps.
        /// </summary>
        private static Texture2D[] m_objOption = new Texture2D[4];

        /// <summary>
        /// Determines how fast or slow the selected option rotates.
        /// </summary>
        private static int m_nRotationTime = 0;

        /// <summary>
        /// Allows the program to set an option on the pause
        /// menu.
        /// </summary>
        private static int m_nSelection = 0;
        /// <summary>
        /// This is the current tilt of the selected option in radians. It swings around 0.
        /// </summary>
        private static float m_fSelectionRotation = 0.0f;
        /// <summary>
        /// The tilt step added every 100 ms. Its sign flips at each limit.
        /// </summary>
        private static float m_fRotationDirection = 0.1f;

        /// <summary>
        /// Determines if the pause is showing or not.
        /// </summary>
        private static bool m_bShowing;
        /// <summary>
        /// Setting this also resets the selection to the first option, whether showing or hiding.
        /// </summary>
        public static bool Showing
        {
            // This reads the visibility flag without changing the selection.
            get
            {
                // This returns the raw showing flag.
                return m_bShowing;
            }
            // The selection is cleared before the flag changes, so every opening starts on option
            // 1.
            set
            {
                // the default so that the resume selection will be
                // present
                m_nSelection = 0;
                // Assigning the flag directly, as Update does, skips this reset.
                m_bShowing = value;
            }
        }

        /// <summary>
        /// Releases the pause images so their memory can be freed.
        /// </summary>
        public static void Unload()
        {
            // Dropping the references means Draw must not run until Load is called again.
            m_objDialog = null;
            // This clears every option slot.
            for ( int i = 0; i < m_objOption.Length; i++ )
            {
                // Each option slot is emptied.
                m_objOption[i] = null;
            }
        }

        /// <summary>
        /// Loads the pause dialog and its option images.
        /// </summary>
        /// <param name="objContentManager">The XNA items that knows how to load the objects.</param>
        public static void Load(ContentManager objContentManager)
        {
            // load the pause dialog
            m_objDialog = objContentManager.Load<Texture2D>("UI\\PauseScreen");

            // This loads PauseOption1 to PauseOption4, in the same order as the returned values.
            for (int i = 0; i < m_objOption.Length; i++)
            {
                // The file number is one above the array slot.
                string str = "UI\\PauseOption" + (i + 1);
                // Each image is stored in the slot one below its file number.
                m_objOption[i] = objContentManager.Load<Texture2D>(str);
            }
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public static int Update(GameTime gameTime)
        {
            // Nothing is read or animated while the menu is hidden.
            if (m_bShowing == true)
            {
                // The gamepad is read for the current player only.
                GamePadState gpstate = GamePad.GetState(Globals.PlayerInd);

                // get values of GamePad
                if (gpstate.Buttons.A == ButtonState.Pressed)
                {
                    // A counts as a choice only on release, so a press held from an earlier screen
                    // cannot pick twice.
                    m_bPressed = true;
                }
                else if (m_bPressed == true)
                {
                    // the A button is released
                    m_bPressed = false;

                    // we are no longer showing the pause
                    // pending any confirmations or other dialogs
                    m_bShowing = false;
                                        
                    // The result is shifted by one because 0 means that no choice was made.
                    return m_nSelection + 1;
                }

                // Up is checked first, so if both directions are held, up wins.
                if (GamePadUpAndDown.IsItUp() == true)
                {
                    // This moves only on the first frame of a push.
                    if (m_bUpOrDown == false)
                    {
                        // The next step is blocked until the stick returns to neutral.
                        m_bUpOrDown = true;
                        // The click plays once per step.
                        SoundEffects.PlayClickSound();
                        // This steps to the option above.
                        m_nSelection--;
                        // Moving up from the first option wraps to the last.
                        if (m_nSelection < 0)
                        {
                            // Selection 0 wraps to 3 with four options.
                            m_nSelection = m_objOption.Length - 1;
                        }
                    }
                }
                else if (GamePadUpAndDown.IsItDown() == true)
                {
                    // This moves only on the first frame of a push.
                    if (m_bUpOrDown == false)
                    {
                        // The next step is blocked until the stick returns to neutral.
                        m_bUpOrDown = true;
                        // The click plays once per step.
                        SoundEffects.PlayClickSound();
                        // This steps to the option below.
                        m_nSelection++;
                        // Moving down from the last option wraps to the first.
                        if (m_nSelection >= m_objOption.Length)
                        {
                            // This returns to the first option.
                            m_nSelection = 0;
                        }
                    }
                }
                else
                {
                    // Neutral re-arms the next step.
                    m_bUpOrDown = false;
                }

                // move selector
                m_nRotationTime += gameTime.ElapsedGameTime.Milliseconds;
                // The tilt steps about ten times a second, however fast frames arrive.
                if (m_nRotationTime > 100)
                {
                    // The timer is reset rather than reduced, so leftover milliseconds are
                    // dropped.
                    m_nRotationTime = 0;
                    // This steps the tilt by the current direction.
                    m_fSelectionRotation += m_fRotationDirection;
                    // The limit is PiOver2 / 8, about 0.196. Stepping 0.1, 0.2 crosses it and is
                    // pulled back to 0.1, so the tilt rocks between -0.1 and 0.1.
                    if (m_fSelectionRotation > MathHelper.PiOver2 / 8)
                    {
                        // back up now
                        m_fRotationDirection = -m_fRotationDirection;
                        // Undoing the overshoot keeps the tilt inside the limit.
                        m_fSelectionRotation += m_fRotationDirection;
                    }
                    else if (m_fSelectionRotation < -MathHelper.PiOver2 / 8)
                    {
                        // back up now
                        m_fRotationDirection = -m_fRotationDirection;
                        // This applies the same pull back at the lower limit.
                        m_fSelectionRotation += m_fRotationDirection;
                    }
                }
            }

            // 0 means no option was chosen this frame.
            return 0;
        }

        /// <summary>
        /// This function draws the pause when it is notifed to by other
        /// object in game.
        /// </summary>
        /// <param name="spriteBatch">The drawing mechanism.</param>
        public static void Draw(SpriteBatch spriteBatch)
        {      
            // Nothing is drawn while the menu is hidden.
            if (m_bShowing == true)
            {
                // The dialog is drawn at its native size.
                int w = m_objDialog.Width;
                // This height also sets the option spacing below.
                int h = m_objDialog.Height;             

                // This centres the dialog horizontally.
                int x = (Globals.ScreenWidth - w) / 2;
                // This centres the dialog vertically.
                int y = (Globals.ScreenHeight - h) / 2;

                // Render it in the center of the screen.
                spriteBatch.Draw(m_objDialog,
                                    new Rectangle(x, y, w, h),
                                    Color.White);

                // vertically space the selections under the
                // top of the dialog
                int diff = (h-200) / m_objOption.Length;
                // Options start 200 pixels below the dialog top. For example, a dialog 600 pixels
                // high gives a spacing of (600 - 200) / 4 = 100.
                y += 200;

                // Each option is centred on the screen's middle column.
                x = Globals.ScreenWidth / 2;
                // Options are laid out top to bottom in selection order.
                for (int i = 0; i < m_objOption.Length; i++)
                {
                    // Option images can differ in size.
                    w = m_objOption[i].Width;
                    // The height is needed for the centre origin.
                    h = m_objOption[i].Height;
                    
                    // pos is the option's centre, not its corner, because of the origin below.
                    Vector2 pos = new Vector2(Globals.ScreenWidth / 2, y + (i*diff));
                    // A centre origin makes the tilt pivot around the middle of the image.
                    Vector2 posOrigin = new Vector2((w / 2), (h / 2));
                    // Only the selected option is tilted.
                    float fAngle = 0.0f;

                    // This picks out the current selection.
                    if (i == m_nSelection)
                    {
                        // The selected option takes the shared swing angle.
                        fAngle = m_fSelectionRotation;
                    }

                    // The image is drawn at scale 1 with rotation about its centre.
                    spriteBatch.Draw(m_objOption[i], pos,
                        null, Color.White,
                        fAngle, posOrigin, 1.0f,
                        SpriteEffects.None, 0.0f);
                }
            }
        }
    }
}
