using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using SylaVio;
using SylaVio.VirtualPad;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs the real game from its splash, driven by the virtual pad, one game at a time.
    /// </summary>
    internal static class GameRun
    {
        /// <summary>
        /// The trial stand-in's answer for the next Play; only the trial job keeps it true.
        /// </summary>
        public static bool Trial = false;

        /// <summary>
        /// Each step is a pad script line (or an array of them, such as Enter gives), an Action run
        /// on the game's thread when the pad reaches it, a Func giving the line to play from the
        /// game's state at that point, or a Func&lt;Game1, bool&gt; that holds the script until it
        /// is true. The game closes after the last step.
        /// </summary>
        public static Game1 Play(params object[] objSteps)
        {
            Guide.SimulateTrialMode = Trial;
            Trial = false;
            try
            {
                using (Game1 objGame = new Game1())
                {
                    objGame.Components.Add(new PadScript(objGame, new Steps(objGame, objSteps)));
                    objGame.Run();
                    return objGame;
                }
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        /// <summary>
        /// From the splash into game nGame (the menu's number, 1..8), with its first frames run.
        /// </summary>
        public static string[] Enter(int nGame)
        {
            int nCell = nGame > 4 ? nGame : nGame - 1;
            List<string> objSteps = new List<string> { "start", "wait 5" };
            objSteps.AddRange(Enumerable.Repeat("down", nCell / 3));
            // From cell 3 one step right hops the centre to cell 5.
            objSteps.AddRange(Enumerable.Repeat("right", nCell == 5 ? 1 : nCell % 3));
            objSteps.AddRange(new[] { "a", "wait 5" });
            return objSteps.ToArray();
        }

        /// <summary>
        /// The screen Game1 is running: the menu, a game or About.
        /// </summary>
        public static object Screen(Game1 objGame)
        {
            int nSelection = Get<int>(objGame, "m_nGameSelection");
            string strField = nSelection == -1 ? "m_objMainMenu" : nSelection == 9 ? "m_objAbout"
                : nSelection == 6 ? "m_objPlay7a" : "m_objPlay" + (nSelection + 1);
            return Get<object>(objGame, strField);
        }

        public static T Get<T>(object obj, string strField)
        {
            return (T)Field(obj, strField).GetValue(obj);
        }

        public static void Set(object obj, string strField, object value)
        {
            Field(obj, strField).SetValue(obj, value);
        }

        /// <summary>
        /// An instance or static field of the object's class, or of a class when obj is a Type.
        /// </summary>
        private static FieldInfo Field(object obj, string strField)
        {
            Type objType = obj as Type ?? obj.GetType();
            FieldInfo objField = objType.GetField(strField, BindingFlags.Instance | BindingFlags.Static
                | BindingFlags.Public | BindingFlags.NonPublic);
            if (objField == null)
                throw new MissingFieldException(objType.Name, strField);
            return objField;
        }

        /// <summary>
        /// The pad's input: hands out the script lines and runs the actions between them.
        /// </summary>
        private class Steps : TextReader
        {
            private readonly Game1 m_objGame;
            private readonly Queue<object> m_objSteps;
            private int m_nWaited;

            public Steps(Game1 objGame, object[] objSteps)
            {
                m_objGame = objGame;
                m_objSteps = new Queue<object>();
                foreach (object objStep in objSteps)
                {
                    string[] strLines = objStep as string[];
                    foreach (object objLine in strLines ?? new[] { objStep })
                        m_objSteps.Enqueue(objLine);
                }
            }

            public override string ReadLine()
            {
                while (m_objSteps.Count > 0 && m_objSteps.Peek() is Action<Game1>)
                    ((Action<Game1>)m_objSteps.Dequeue())(m_objGame);
                if (m_objSteps.Count == 0)
                    return null;
                Func<Game1, bool> objUntil = m_objSteps.Peek() as Func<Game1, bool>;
                if (objUntil != null)
                {
                    if (!objUntil(m_objGame))
                    {
                        if (++m_nWaited > 1800)
                            throw new TimeoutException("The game never reached the state waited for.");
                        return "wait 1";
                    }
                    m_nWaited = 0;
                    m_objSteps.Dequeue();
                    return ReadLine();
                }
                object objStep = m_objSteps.Dequeue();
                Func<Game1, string> objLine = objStep as Func<Game1, string>;
                return objLine != null ? objLine(m_objGame) : (string)objStep;
            }
        }
    }
}
