// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the console's sign-in and
// marketplace services), which MonoGame does not have. Nobody is ever signed in, the game is
// always in trial mode (not bought) unless a test sets Guide.SimulateTrialMode, and a message box
// is written to standard output and answered at once with its first button.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    public static class Guide
    {
        /// <summary>
        /// True (not bought) until a test sets it.
        /// </summary>
        public static bool SimulateTrialMode = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>
        /// The stand-in shows no overlay, so the Guide is never in the way.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, string[] buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title);
            Console.WriteLine(text);
            MessageBoxResult objResult = new MessageBoxResult(state);
            if (callback != null)
                callback(objResult);
            return objResult;
        }

        /// <summary>
        /// The index of the button chosen: always the first.
        /// </summary>
        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return 0;
        }

        /// <summary>
        /// There is no marketplace to open.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        private class MessageBoxResult : IAsyncResult
        {
            private readonly object m_objState;

            public MessageBoxResult(object objState)
            {
                m_objState = objState;
            }

            public object AsyncState { get { return m_objState; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public class GamerProfile
    {
    }

    public class SignedInGamer
    {
        public string Gamertag { get; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }
    }

    public static class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    /// <summary>
    /// The gamers signed in on each pad: none.
    /// </summary>
    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }
}
