// VirtualPad stands in for the Xbox 360 pad. It attaches an SDL virtual game controller, which
// MonoGame sees as a connected pad (PlayerIndex.One), and presses its buttons and sticks from a
// script read one line a step: words pressed together ("a b x y start back up down left right",
// the sticks "lup ldown lleft lright rup rdown rleft rright", then an optional number of frames
// to hold them), "wait N", "shot FILE" and, at the end of the input, the game exits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SylaVio.VirtualPad
{
    /// <summary>
    /// A game component that plays a pad script through an SDL virtual game controller. A frame
    /// is one drawn frame: SDL reads the pad once a frame, however many updates the game runs
    /// to catch up. The component's Draw runs after the game has drawn.
    /// </summary>
    public class PadScript : Microsoft.Xna.Framework.DrawableGameComponent
    {
        /// <summary>Frames a line's buttons are held unless the line names a number.</summary>
        public const int HoldFrames = 3;

        /// <summary>Frames everything stays released after a press (the game acts on release).</summary>
        public const int ReleaseFrames = 3;

        /// <summary>Frames to wait for MonoGame to report the pad connected before giving up.</summary>
        const int ConnectFrames = 60;

        const string SdlLibrary = "libSDL2-2.0.so.0";
        const int SdlJoystickTypeGameController = 1;
        const int AxisCount = 6;
        const int ButtonCount = 15;

        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickAttachVirtual(int nType, int nAxes, int nButtons, int nHats);

        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickDetachVirtual(int nDeviceIndex);

        [DllImport(SdlLibrary)]
        static extern IntPtr SDL_JoystickOpen(int nDeviceIndex);

        [DllImport(SdlLibrary)]
        static extern void SDL_JoystickClose(IntPtr objJoystick);

        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickInstanceID(IntPtr objJoystick);

        [DllImport(SdlLibrary)]
        static extern int SDL_NumJoysticks();

        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickGetDeviceInstanceID(int nDeviceIndex);

        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickSetVirtualButton(IntPtr objJoystick, int nButton, byte nValue);

        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickSetVirtualAxis(IntPtr objJoystick, int nAxis, short nValue);

        [DllImport(SdlLibrary)]
        static extern IntPtr SDL_GetError();

        /// <summary>SDL button numbers of the words that name buttons.</summary>
        static readonly Dictionary<string, int> m_objButtons = new Dictionary<string, int>
        {
            { "a", 0 }, { "b", 1 }, { "x", 2 }, { "y", 3 }, { "back", 4 }, { "start", 6 },
            { "up", 11 }, { "down", 12 }, { "left", 13 }, { "right", 14 },
        };

        /// <summary>
        /// SDL axis number and full deflection of the words that name a stick direction. SDL's Y
        /// axes are positive downwards.
        /// </summary>
        static readonly Dictionary<string, int[]> m_objAxes = new Dictionary<string, int[]>
        {
            { "lleft", new int[] { 0, -32768 } }, { "lright", new int[] { 0, 32767 } },
            { "lup", new int[] { 1, -32768 } }, { "ldown", new int[] { 1, 32767 } },
            { "rleft", new int[] { 2, -32768 } }, { "rright", new int[] { 2, 32767 } },
            { "rup", new int[] { 3, -32768 } }, { "rdown", new int[] { 3, 32767 } },
        };

        TextReader m_objInput;
        IntPtr m_objJoystick = IntPtr.Zero;
        bool m_bAttached;
        bool m_bConnected;
        bool m_bFinished;
        bool m_bDrawn;
        int m_nConnectFrames;
        int m_nHoldFrames;
        int m_nWaitFrames;
        string m_strShotFile;

        /// <summary>
        /// Creates the component; add it to the game's Components before Run.
        /// </summary>
        /// <param name="objGame">The game to drive.</param>
        /// <param name="objInput">The script, read one line a step.</param>
        public PadScript(Game objGame, TextReader objInput)
            : base(objGame)
        {
            if (objInput == null)
            {
                throw new ArgumentNullException("objInput");
            }
            m_objInput = objInput;
            objGame.Exiting += OnExiting;
        }

        /// <summary>
        /// The number of the script line last read (1-based, blank lines counted).
        /// </summary>
        public int LineNumber { get; private set; }

        /// <summary>
        /// Watches the graphics device so that its GL context goes before SDL does.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            GraphicsDevice.Disposing += OnGraphicsDeviceDisposing;
        }

        /// <summary>
        /// Attaches the pad on the first frame, then plays the script a step at a time.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Update.</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (!m_bDrawn)
            {
                return;
            }
            m_bDrawn = false;

            if (m_bFinished)
            {
                return;
            }
            if (!m_bAttached)
            {
                Attach();
                return;
            }
            if (!m_bConnected)
            {
                // MonoGame opens the controller when it handles SDL's device-added event.
                m_bConnected = GamePad.GetState(PlayerIndex.One).IsConnected;
                m_nConnectFrames++;
                if (!m_bConnected && m_nConnectFrames > ConnectFrames)
                {
                    throw new InvalidOperationException("The virtual pad never showed as connected.");
                }
                // Let a couple more frames pass before the first line.
                m_nWaitFrames = 2;
                return;
            }
            if (m_nHoldFrames > 0)
            {
                m_nHoldFrames--;
                if (m_nHoldFrames == 0)
                {
                    ReleaseAll();
                    m_nWaitFrames = ReleaseFrames;
                }
                return;
            }
            if (m_nWaitFrames > 0)
            {
                m_nWaitFrames--;
                return;
            }
            if (m_strShotFile != null)
            {
                // Draw has not run since the shot was asked for.
                return;
            }

            Step();
        } // Update

        /// <summary>
        /// Saves the screen the game has just drawn when a shot is pending.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Draw.</param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            m_bDrawn = true;

            if (m_strShotFile == null)
            {
                return;
            }

            int nWidth = GraphicsDevice.PresentationParameters.BackBufferWidth;
            int nHeight = GraphicsDevice.PresentationParameters.BackBufferHeight;
            Color[] objPixels = new Color[nWidth * nHeight];
            GraphicsDevice.GetBackBufferData<Color>(objPixels);

            using (Texture2D objTexture = new Texture2D(GraphicsDevice, nWidth, nHeight))
            using (FileStream objStream = File.Create(m_strShotFile))
            {
                objTexture.SetData<Color>(objPixels);
                objTexture.SaveAsPng(objStream, nWidth, nHeight);
            }
            m_strShotFile = null;
        } // Draw

        /// <summary>
        /// Reads lines until one takes frames: a press, a wait or a shot. The end of the input
        /// exits the game.
        /// </summary>
        void Step()
        {
            string strLine;
            while ((strLine = m_objInput.ReadLine()) != null)
            {
                LineNumber++;
                string[] strWords = strLine.Trim().ToLowerInvariant().Split(
                    new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (strWords.Length == 0)
                {
                    continue;
                }

                if (strWords[0] == "wait")
                {
                    m_nWaitFrames = ParseCount(strWords, strLine);
                    return;
                }
                if (strWords[0] == "shot")
                {
                    // The file name keeps its case: take it from the line as written.
                    string strFile = strLine.Trim().Substring(4).Trim();
                    if (strFile.Length == 0)
                    {
                        throw new ArgumentException("shot needs a file name: \"" + strLine + "\"");
                    }
                    m_strShotFile = strFile;
                    return;
                }

                Press(strWords);
                return;
            }

            m_bFinished = true;
            Game.Exit();
        } // Step

        /// <summary>
        /// Presses every word of a line; a trailing number is how many frames to hold them.
        /// </summary>
        /// <param name="strWords">The line's words, lower case.</param>
        void Press(string[] strWords)
        {
            int nHold = HoldFrames;
            int nLast = strWords.Length;
            int nNumber;
            if (nLast > 1 && int.TryParse(strWords[nLast - 1], out nNumber))
            {
                if (nNumber < 1)
                {
                    throw new ArgumentException("Hold frames must be at least 1: " + nNumber);
                }
                nHold = nNumber;
                nLast--;
            }

            // Check the whole line before pressing anything.
            for (int i = 0; i < nLast; i++)
            {
                if (!m_objButtons.ContainsKey(strWords[i]) && !m_objAxes.ContainsKey(strWords[i]))
                {
                    throw new ArgumentException("Unknown pad word \"" + strWords[i] + "\" on line "
                        + LineNumber);
                }
            }

            for (int i = 0; i < nLast; i++)
            {
                int nButton;
                if (m_objButtons.TryGetValue(strWords[i], out nButton))
                {
                    Check(SDL_JoystickSetVirtualButton(m_objJoystick, nButton, 1));
                }
                else
                {
                    int[] nAxis = m_objAxes[strWords[i]];
                    Check(SDL_JoystickSetVirtualAxis(m_objJoystick, nAxis[0], (short)nAxis[1]));
                }
            }
            m_nHoldFrames = nHold;
        } // Press

        /// <summary>
        /// Parses the frame count of "wait N".
        /// </summary>
        int ParseCount(string[] strWords, string strLine)
        {
            int nCount;
            if (strWords.Length != 2 || !int.TryParse(strWords[1], out nCount) || nCount < 0)
            {
                throw new ArgumentException("Expected \"wait N\": \"" + strLine + "\"");
            }
            return nCount;
        }

        /// <summary>
        /// Lets go of every button and centres every axis.
        /// </summary>
        void ReleaseAll()
        {
            for (int i = 0; i < ButtonCount; i++)
            {
                Check(SDL_JoystickSetVirtualButton(m_objJoystick, i, 0));
            }
            for (int i = 0; i < AxisCount; i++)
            {
                Check(SDL_JoystickSetVirtualAxis(m_objJoystick, i, 0));
            }
        }

        /// <summary>
        /// Attaches and opens the virtual controller. MonoGame has initialised SDL by now.
        /// </summary>
        void Attach()
        {
            int nDeviceIndex = SDL_JoystickAttachVirtual(SdlJoystickTypeGameController,
                AxisCount, ButtonCount, 0);
            if (nDeviceIndex < 0)
            {
                throw new InvalidOperationException("SDL_JoystickAttachVirtual: " + LastError());
            }
            m_objJoystick = SDL_JoystickOpen(nDeviceIndex);
            if (m_objJoystick == IntPtr.Zero)
            {
                SDL_JoystickDetachVirtual(nDeviceIndex);
                throw new InvalidOperationException("SDL_JoystickOpen: " + LastError());
            }
            m_bAttached = true;
        }

        /// <summary>
        /// Closes and detaches the virtual controller while SDL is still up, so that the next
        /// game in the same process attaches a fresh one.
        /// </summary>
        void Detach()
        {
            if (m_objJoystick == IntPtr.Zero)
            {
                return;
            }

            int nInstance = SDL_JoystickInstanceID(m_objJoystick);
            SDL_JoystickClose(m_objJoystick);
            m_objJoystick = IntPtr.Zero;
            int nCount = SDL_NumJoysticks();
            for (int i = 0; i < nCount; i++)
            {
                if (SDL_JoystickGetDeviceInstanceID(i) == nInstance)
                {
                    SDL_JoystickDetachVirtual(i);
                    break;
                }
            }
        }

        void OnExiting(object objSender, EventArgs objArgs)
        {
            Detach();
        }

        /// <summary>
        /// MonoGame 3.8.3 only queues a disposed device's GL context, and deletes the queue in
        /// its run loop. A disposed game never runs that loop again, so the next game in the
        /// process would delete the context after SDL has been shut down and started again,
        /// which crashes inside GLX. Deleting the queue here, after the device has gone but
        /// before the game shuts SDL down, lets games run one after another.
        /// </summary>
        void OnGraphicsDeviceDisposing(object objSender, EventArgs objArgs)
        {
            MethodInfo objMethod = typeof(GraphicsDevice).GetMethod("DisposeContexts",
                BindingFlags.Static | BindingFlags.NonPublic);
            if (objMethod != null)
            {
                objMethod.Invoke(null, null);
            }
        }

        /// <summary>
        /// Detaches the pad when the game disposes its components.
        /// </summary>
        protected override void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                Game.Exiting -= OnExiting;
                Detach();
            }
            base.Dispose(bDisposing);
        }

        static void Check(int nResult)
        {
            if (nResult < 0)
            {
                throw new InvalidOperationException("SDL: " + LastError());
            }
        }

        static string LastError()
        {
            return Marshal.PtrToStringUTF8(SDL_GetError());
        }
    } // PadScript

    /// <summary>
    /// Runs the game with its pad script read from standard input.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point: the game as src/Program.cs starts it, plus the pad.
        /// </summary>
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Components.Add(new PadScript(game, Console.In));
                game.Run();
            }
        }
    }
}
