/*
 * Holds game-wide static state and stores settings and the high-score table through the
 * EasyStorage save device. ReadSavedFile first resets the eight names to empty and the eight
 * values to "0". If the file exists, it then reads lines back in the exact order WriteSavedFile
 * writes them: difficulty, music flag, sound-effects flag, highest level, eight names, eight
 * values. High scores are kept as strings in two parallel eight-slot arrays, and InsertHighScore
 * shifts both arrays together before saving. SaveDevice must be assigned before either file method
 * is called.
 */
using System;
using System.IO;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
#region Using Statements
using ProjectMercury;
using ProjectMercury.Renderers;
using EasyStorage;
#endregion

namespace SylaVio
{
    class Globals
    {
        static public int m_nBlowUpX;
        static public int m_nBlowUpY;
        static public FarseerPhysics.Dynamics.World world;
        static public Renderer Renderer;
        static public ParticleEffect Effect;
        public static bool DataWritten = false;
        public static int Score = 0;
        static public bool ExplosionTriggered = false;
        static public float MeterInPixels = 64f;
        static public int ScreenWidth = 1280;
        static public int ScreenHeight = 720;
        static public string fileName_options = "SylaVioOptions";
        static public string containerName = "SylaVioGame";
        static public IAsyncSaveDevice SaveDevice;
        public static bool MusicOn = true;
        public static bool SoundEffectsOn = true;
        /// <summary>
        /// Returns true as soon as nScore is strictly greater than any stored value, so a score
        /// that only ties every entry does not qualify. A null entry converts to 0 through
        /// Convert.ToInt32.
        /// </summary>
        public static bool DoIQualifyForHighScore(int nScore)
        {
            for (int c = 0; c < HighScoreValues.Length; c++)
            {
                int nValue = Convert.ToInt32(HighScoreValues[c]);
                if (nScore > nValue)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Finds the first slot whose value nScore strictly exceeds, shifts that slot and every
        /// later one down by one in both arrays, and writes the new name and score there; the last
        /// entry drops off. For values 500, 300, 100, a score of 400 stops at slot 1 and gives 500,
        /// 400, 300, 100. The file is saved whether or not a slot was found.
        /// </summary>
        public static void InsertHighScore(string strName, int nScore)
        {
            for (int c = 0; c < HighScoreValues.Length; c++)
            {
                int nValue = Convert.ToInt32(HighScoreValues[c]);
                if (nScore > nValue)
                {
                    for (int c1 = HighScoreValues.Length - 1; c1 > c; c1--)
                    {
                        HighScoreValues[c1] = HighScoreValues[c1 - 1];
                        HighScoreNames[c1] = HighScoreNames[c1 - 1];
                    }
                    HighScoreNames[c] = strName;
                    HighScoreValues[c] = string.Format("{0}", nScore);
                    break;
                }
            }
            WriteSavedFile();
        }
        /// <summary>
        /// Gamepad index read by the screens' input polling; 0 is PlayerIndex.One.
        /// </summary>
        public static PlayerIndex PlayerInd = (PlayerIndex)0;
        public static Microsoft.Xna.Framework.GamerServices.SignedInGamer gamer;
        public static Microsoft.Xna.Framework.GamerServices.GamerProfile profile;
        public static string PlayerName = null;
        public static string[] HighScoreNames = new string[8];
        public static string[] HighScoreValues = new string[8];
        public static int Difficulty = 1;
        public static bool Sound = true;
        public static bool SoundEffects = true;
        public static int HighestLevel = 0;
        public static int WhichThread = 0;

        public static void ReadSavedFile()
        {
            for (int c = 0; c < HighScoreValues.Length; c++)
                HighScoreValues[c] = "0";
            for (int c = 0; c < HighScoreNames.Length; c++)
                HighScoreNames[c] = string.Empty;
            // With no save file, the defaults set just above stay in place.
            if (SaveDevice.FileExists(containerName, fileName_options))
            {
                SaveDevice.Load(containerName, fileName_options, (Stream stream) =>
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        Difficulty = int.Parse(reader.ReadLine());
                        MusicOn = bool.Parse(reader.ReadLine());
                        // Music is stopped here so a saved off setting takes effect as soon as the
                        // file loads.
                        if (MusicOn == false)
                            SylaVio.Music.Stop();
                        SoundEffectsOn = bool.Parse(reader.ReadLine());
                        HighestLevel = int.Parse(reader.ReadLine());
                        for (int c = 0; c < HighScoreNames.Length; c++)
                        {
                            try
                            {
                                HighScoreNames[c] = reader.ReadLine();
                            }
                            catch
                            {
                                HighScoreNames[c] = string.Empty;
                            }
                        }
                        for (int c = 0; c < HighScoreValues.Length; c++)
                        {
                            try
                            {
                                HighScoreValues[c] = reader.ReadLine();
                            }
                            catch
                            {
                                HighScoreValues[c] = "0";
                            }
                        }
                    }
                });
            }
        }
        public static void WriteSavedFile()
        {
            // Nothing is saved when the device is not ready. DataWritten is set only inside the
            // asynchronous callback, after the fields have been written.
            if (SaveDevice.IsReady)
                SaveDevice.SaveAsync(containerName, fileName_options, (Stream stream) =>
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        // This line order must match ReadSavedFile, which parses the first four
                        // lines with int.Parse and bool.Parse.
                        writer.WriteLine(Difficulty);
                        writer.WriteLine(MusicOn);
                        writer.WriteLine(SoundEffectsOn);
                        writer.WriteLine(HighestLevel);
                        for (int c = 0; c < HighScoreNames.Length; c++)
                            writer.WriteLine(HighScoreNames[c]);
                        for (int c = 0; c < HighScoreValues.Length; c++)
                            writer.WriteLine(HighScoreValues[c]);
                        DataWritten = true;
                    }
                });
        }

    }
}
