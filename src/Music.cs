/*
 * Plays looping background songs after a short delay. Load fills a song table from a fixed list of
 * asset names. Play stops the current song and records a pending index, and Update, called each
 * frame, starts the pending song once 500 ms have passed, if music is enabled. Stop cancels any
 * pending song.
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
    class Music
    {
        static int m_nSongIndex = -1;
        static int m_nMaxSongIndex = -1;
        /// <summary>
        /// Room for 16 songs, but Load fills only as many as there are asset names (four). Play
        /// needs an index below that count.
        /// </summary>
        static Song[] m_objSongList = new Song[16];
        static int m_nSongPending = -1;
        static int m_nSongTime = 0;
        /// <summary>
        /// Delay in milliseconds before a pending song starts.
        /// </summary>
        static int m_nPendingSongWait = 500;
        //---------------------------------------------------------------------------
        static string[] m_strSongAssetName = { "SplashSong", "MainMenuSong", "Windswept", "Faster"};
        //---------------------------------------------------------------------------
        static public void Load(ContentManager objContentManager)
        {
            for( int i = 0; i < m_strSongAssetName.Length; i++ )
            {
                m_objSongList[i] = objContentManager.Load<Song>("Songs\\" + m_strSongAssetName[i]);
            }
        } // Load

        //---------------------------------------------------------------------------
        static public void Stop()
        {
            MediaPlayer.Stop();
            m_nSongPending = -1;
        } // End of Stop

        //---------------------------------------------------------------------------
        static public void Play(int nSongIndex)
        {
            MediaPlayer.Stop();
            m_nSongIndex = nSongIndex;
            // Resetting the timer makes the full wait pass before playing. Example: at about 33 ms
            // per update, the song starts on the 16th update (528 ms).
            m_nSongPending = nSongIndex;
            m_nSongTime = 0;
        } // Play

        //---------------------------------------------------------------------------
        static public void Update(GameTime objGameTime)
        {
            m_nSongTime += objGameTime.ElapsedGameTime.Milliseconds;
            // The timer also wraps every 500 ms while nothing is pending.
            if (m_nSongTime >= m_nPendingSongWait)
            {
                if (m_nSongPending >= 0)
                {
                    // With music off, the pending song is discarded rather than kept for later.
                    if (Globals.MusicOn)
                    {
                        MediaPlayer.Play(m_objSongList[m_nSongPending]);
                        MediaPlayer.IsRepeating = true;
                    }
                    m_nSongPending = -1;
                }
                m_nSongTime = 0;
            } // if
        }
    } // Music
} // SylaVio
