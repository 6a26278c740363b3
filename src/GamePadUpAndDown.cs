/*
 * Reads the gamepad of Globals.PlayerInd and turns its D-pad and thumbsticks into yes/no direction
 * tests for menus and games. There are four families of up, down, left and right tests, and they
 * differ only in which inputs they accept: D-pad plus both sticks (no suffix), D-pad plus left
 * stick (suffix 3), right stick alone (suffix 2), and both sticks without the D-pad (suffix 4). No
 * state is kept, so each test polls the pad afresh and reports only whether the direction is held
 * right now. A caller that wants one step per push must track the previous result itself, as the
 * selector code in Play3 does.
 */
using Microsoft.Xna.Framework.Input;

namespace SylaVio
{
    class GamePadUpAndDown
    {

        /// <summary>
        /// Returns true when the player presses down on the DPad or either thumbstick.
        /// </summary>
        public static bool IsItDown()
        {

            // A stick axis counts only past 0.4 in magnitude, so a reading of exactly -0.4, or a
            // resting stick drifting near zero, is not a press. Thumbstick Y grows upward, hence
            // down is the negative side. The || short-circuits, so later GetState calls run only
            // when earlier tests fail.
            if (GamePad.GetState(Globals.PlayerInd).DPad.Down == ButtonState.Pressed
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Right.Y < -0.4
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Left.Y < -0.4
                )
            {

                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns true when the player presses left on the DPad or either thumbstick.
        /// </summary>
        public static bool IsItLeft()
        {
            // Left is the negative X side. A diagonal push can make this and IsItDown true
            // together, because the tests are independent.
            if (GamePad.GetState(Globals.PlayerInd).DPad.Left == ButtonState.Pressed
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Right.X < -0.4
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Left.X < -0.4)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns true when the player presses right on the DPad or either thumbstick.
        /// </summary>
        public static bool IsItRight()
        {

            if (GamePad.GetState(Globals.PlayerInd).DPad.Right == ButtonState.Pressed
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Right.X > 0.4
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Left.X > 0.4)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns true when the player presses up on the DPad or either thumbstick.
        /// </summary>
        public static bool IsItUp()
        {

            if (GamePad.GetState(Globals.PlayerInd).DPad.Up == ButtonState.Pressed
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Right.Y > 0.4
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Left.Y > 0.4)
            {
                return true;
            }

            return false;
        }



        /// <summary>
        /// Leaves out the right stick, so a caller can give the right stick another job while the
        /// D-pad and left stick still steer.
        /// </summary>
        public static bool IsItDown3()
        {

            if (GamePad.GetState(Globals.PlayerInd).DPad.Down == ButtonState.Pressed
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Left.Y < -0.4
                )
            {

                return true;
            }

            return false;
        }
        public static bool IsItLeft3()
        {
            if (GamePad.GetState(Globals.PlayerInd).DPad.Left == ButtonState.Pressed
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Left.X < -0.4)
            {
                return true;
            }

            return false;
        }
        public static bool IsItRight3()
        {

            if (GamePad.GetState(Globals.PlayerInd).DPad.Right == ButtonState.Pressed
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Left.X > 0.4)
            {
                return true;
            }

            return false;
        }
        public static bool IsItUp3()
        {
            if (GamePad.GetState(Globals.PlayerInd).DPad.Up == ButtonState.Pressed
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Left.Y > 0.4)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Right stick only, with the same strict 0.4 threshold; Play3 uses this family for its
        /// square selector.
        /// </summary>
        public static bool IsItDown2()
        {
            if (GamePad.GetState(Globals.PlayerInd).ThumbSticks.Right.Y < -0.4)
            {
                return true;
            }

            return false;
        }
        public static bool IsItLeft2()
        {
            if (GamePad.GetState(Globals.PlayerInd).ThumbSticks.Right.X < -0.4)
            {
                return true;
            }

            return false;
        }
        public static bool IsItRight2()
        {
            if (GamePad.GetState(Globals.PlayerInd).ThumbSticks.Right.X > 0.4)
            {
                return true;
            }

            return false;
        }       

        /// <summary>
        /// Sticks without the D-pad: either stick past 0.4 upward is enough.
        /// </summary>
        public static bool IsItUp4()
        {
            if (GamePad.GetState(Globals.PlayerInd).ThumbSticks.Right.Y > 0.4
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Left.Y > 0.4)
            {
                return true;
            }

            return false;
        }
        public static bool IsItDown4()
        {
            if (GamePad.GetState(Globals.PlayerInd).ThumbSticks.Right.Y < -0.4
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Left.Y < -0.4)
            {
                return true;
            }

            return false;
        }
        public static bool IsItLeft4()
        {
            if (GamePad.GetState(Globals.PlayerInd).ThumbSticks.Right.X < -0.4
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Left.X < -0.4)
            {
                return true;
            }

            return false;
        }
        public static bool IsItRight4()
        {
            if (GamePad.GetState(Globals.PlayerInd).ThumbSticks.Right.X > 0.4
                || GamePad.GetState(Globals.PlayerInd).ThumbSticks.Left.X > 0.4)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Completes the right-stick-only set with up; it sits apart from the other suffix-2 tests
        /// but works the same way.
        /// </summary>
        public static bool IsItUp2()
        {
            if (GamePad.GetState(Globals.PlayerInd).ThumbSticks.Right.Y > 0.4)
            {
                return true;
            }

            return false;
        }

    }
}
