/*
 * Runs the credits screen. The constructor gives a scrolling-text object the credit text, Load
 * loads that object's content, and PrepareToUse queues song 2 through Music. Each frame, Update
 * advances the scroll and returns 1 once A or B has been pressed and then released, which tells
 * the caller to leave the screen. Draw forwards straight to the scroller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SylaVio
{
    class About
    {
        /// <summary>
        /// Set while A is held, so a press only counts when the button is released on a later
        /// frame.
        /// </summary>
        private bool m_bAButtonDown;
        private bool m_bBButtonDown;
        /// <summary>
        /// Running total of elapsed milliseconds, added to on each Update.
        /// </summary>
        private int m_nElapsed;
        private StarWarsScrollingText m_objStarWarsScrollingText;
        private bool m_bPressedA = false;
        private bool m_bPressedB = false;
        private bool m_bPressedY = false;
        private bool m_bPressedX = false;

        //---------------------------------------------------------------------------
        public About(GraphicsDeviceManager objGraphicsDeviceManager)
        {
            m_objStarWarsScrollingText = new StarWarsScrollingText(objGraphicsDeviceManager);
            // One string with newline breaks, with each line padded by hand using leading spaces.
            m_objStarWarsScrollingText.TextToDisplay = " A long time ago in a galaxy far\n" +
                "  away, there was an idea... an\n" +
                "idea for a cool set of minigames.\n" +
                "   Thus was born SylaVio.\n\n" +
                "        Software development\n" +
                "           by Alex Morgan.\n\n" +
                "Graphic Design and Game Design\n" +
                "      by Alex Morgan with the\n" +
                "     help of BigStockPhoto.com.\n\n" +
                "        Testing by Sam Porter.\n\n" +
                "       May the game playing\n" +
                "          skills be with you.\n";
        } // End of Constructor

        //---------------------------------------------------------------------------
        public void PrepareToUse()
        {
            // This only queues the song; Music.Update starts it after its wait interval.
            Music.Play(2);
        } // End of PrepareToUse

        //---------------------------------------------------------------------------
        public void Load(ContentManager objContentManager)
        {
            m_objStarWarsScrollingText.Load(objContentManager);
        } // End of Load

        //---------------------------------------------------------------------------
        public int Update(GameTime objGameTime)
        {
            GamePadState objGamePadState = GamePad.GetState(Globals.PlayerInd);
            GamePadButtons objGamePadButtons = objGamePadState.Buttons;

            // Example: if A is held on frames 1–3, the flag is set; on frame 4 A reads released,
            // and Update returns 1 before the scroller advances.
            if (objGamePadButtons.A == ButtonState.Pressed)
            {
                m_bAButtonDown = true;
            }
            else if (m_bAButtonDown == true)
                return 1;

            // This reads the pad state again instead of reusing objGamePadState, and follows the
            // same press-then-release rule as A.
            if (GamePad.GetState(Globals.PlayerInd).Buttons.B == ButtonState.Pressed)
            {
                m_bBButtonDown = true;
            }
            else if (m_bBButtonDown == true)
                return 1;

            m_objStarWarsScrollingText.Update(objGameTime);
            m_nElapsed +=objGameTime.ElapsedGameTime.Milliseconds;

            // 0 means stay on this screen.
            return 0;
        } // End of Update

        //---------------------------------------------------------------------------
        public void Draw(SpriteBatch objSpriteBatch)
        {
            m_objStarWarsScrollingText.Draw(objSpriteBatch);
        } // End of Draw
        
    } // End of class
} // End of namespace
