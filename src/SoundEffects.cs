/*
 * Holds every game sound in static fields and plays them on request, so any screen can trigger a
 * sound without owning the audio. Load fills all the fields from the content pipeline and must run
 * before any Play method, because each Play method calls Play on its field directly. Each Play
 * method first checks Globals.SoundEffectsOn and does nothing when sound is switched off.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace SylaVio
{
    class SoundEffects
    {
       #region "Data"
       static SoundEffect m_objCannonSound;
       static SoundEffect m_objUuhSound;
       static SoundEffect m_objBoingSound;
       static SoundEffect m_objBallStartSound;
       static SoundEffect m_objClickSound;
       static SoundEffect m_objEndingSound;
       static SoundEffect m_objIncomingForSplash;
       static SoundEffect m_objExplosionForSplash;
       static SoundEffect m_objLogoSoundForSplash;
       static SoundEffect m_objEndingSoundForSplash;

       /// <summary>
       /// Bounce sounds load in the order of the names below, one asset per name.
       /// </summary>
       static SoundEffect[] m_objBallBounce = new SoundEffect[5];
       static string[] m_strBallBounce = { "Fireball", "Bowlingball", "Baseball", "Tennisball", "Basketball" };

       static SoundEffect m_objMagicWand;
       static SoundEffect m_objApplause;
       static SoundEffect m_objCock;
       static SoundEffect m_objGun;
       static SoundEffect m_objPull;
       /// <summary>
       /// Slots 0 to 155 hold the numbered card sounds and 156 to 165 the named ones, as Load fills
       /// them.
       /// </summary>
       static SoundEffect[] m_objCardGameSound = new SoundEffect[167];

       #endregion
       #region "Method"
       /// <summary>
       /// Indexes the bounce sounds in reverse, so 0 plays the last name and 4 the first. Any value
       /// outside 0 to 4 is silently skipped.
       /// </summary>
       public static void PlayBounceSound(int nWhich)
       {
           // The setting is read at play time, so switching sound off takes effect on the next
           // call.
           if (Globals.SoundEffectsOn)
           {
               if (nWhich >= 0 && nWhich < m_strBallBounce.Length)
               {
                   int nInd = (m_strBallBounce.Length - 1) - nWhich;
                   m_objBallBounce[nInd].Play();
               }
           }
       }

       public static void PlayMagicWand()
       {
           if (Globals.SoundEffectsOn)
               m_objMagicWand.Play();
       }


       public static void PlayCock()
       {
           if (Globals.SoundEffectsOn)
               m_objCock.Play();
       }

       public static void PlayGun()
       {
           if (Globals.SoundEffectsOn)
               m_objGun.Play();
       }

       public static void PlayPull()
       {
           if (Globals.SoundEffectsOn)
               m_objPull.Play();
       }

       /// <summary>
       /// The caller picks the slot directly; Load fills slots 0 to 165.
       /// </summary>
       public static void PlayCardGameSound(int nWhich)
       {
           if (Globals.SoundEffectsOn)
               m_objCardGameSound[nWhich].Play();
       }


       public static void PlayEndingSound()
       {
           if (Globals.SoundEffectsOn)
               m_objEndingSound.Play();
       }

       public static void PlayApplause()
       {
           if (Globals.SoundEffectsOn)
               m_objApplause.Play();
       }

       public static void PlayBallStart()
       {
           if (Globals.SoundEffectsOn)
               m_objBallStartSound.Play();
       }


       public static void PlayUuhSound()
       {
           if (Globals.SoundEffectsOn)
               m_objUuhSound.Play();
       }


       public static void PlayBoingSound()
       {
           if (Globals.SoundEffectsOn)
               m_objBoingSound.Play();
       }


       public static void PlayCannonSound()
       {
           if (Globals.SoundEffectsOn)
               m_objCannonSound.Play();
       }

       /// <summary>
       /// Loads each asset once. Both ending fields load the same EndingSound asset, so the splash
       /// and in-game ending calls play the same sound.
       /// </summary>
       public static void Load(ContentManager objContentManager)
       {

           m_objCannonSound = objContentManager.Load<SoundEffect>("SoundEffects\\Cannon");
           m_objBoingSound = objContentManager.Load<SoundEffect>("SoundEffects\\boing_x");
           m_objUuhSound = objContentManager.Load<SoundEffect>("SoundEffects\\uuh");
           m_objBallStartSound = objContentManager.Load<SoundEffect>("SoundEffects\\BallStart");
           m_objApplause = objContentManager.Load<SoundEffect>("SoundEffects\\applause-2-old1");
           m_objEndingSound = objContentManager.Load<SoundEffect>("SoundEffects\\EndingSound");
           m_objCock = objContentManager.Load<SoundEffect>("SoundEffects\\Cock");
           m_objGun = objContentManager.Load<SoundEffect>("SoundEffects\\Gun");
           m_objPull = objContentManager.Load<SoundEffect>("SoundEffects\\Pull");
           m_objMagicWand = objContentManager.Load<SoundEffect>("SoundEffects\\MagicWant");
           m_objClickSound = objContentManager.Load<SoundEffect>("SoundEffects\\click");

           m_objIncomingForSplash = objContentManager.Load<SoundEffect>("SoundEffects\\Raising");
           m_objExplosionForSplash = objContentManager.Load<SoundEffect>("SoundEffects\\Explosion");
           m_objLogoSoundForSplash = objContentManager.Load<SoundEffect>("SoundEffects\\LogoSound");
           m_objEndingSoundForSplash = objContentManager.Load<SoundEffect>("SoundEffects\\EndingSound");

           for (int n = 0; n < m_objBallBounce.Length; n++)
           {
               // Asset names are the folder plus the array entry, for example
               // SoundEffects\\Fireball for slot 0.
               m_objBallBounce[n] = objContentManager.Load<SoundEffect>("SoundEffects\\" + m_strBallBounce[n]);
           }

           #region "Card Game Sounds"

           // Slot n loads the asset numbered n + 1, so slot 0 reads 1 and slot 153 reads 154. The
           // last two slots jump ahead: slot 154 reads 169 and slot 155 reads 170.
           for (int n = 0; n < 156; n++)
           {
               int nWhich = n;
               if (n == 154)
                   nWhich = 168;
               else if (n == 155)
                   nWhich = 169;

               m_objCardGameSound[n] = objContentManager.Load<SoundEffect>(string.Format("CardGameSounds\\{0}", nWhich+1));
           }

           // The named card-game sounds follow straight after the numbered ones.
           m_objCardGameSound[156] = objContentManager.Load<SoundEffect>("CardGameSounds\\card");
           m_objCardGameSound[157] = objContentManager.Load<SoundEffect>("CardGameSounds\\Chip1");
           m_objCardGameSound[158] = objContentManager.Load<SoundEffect>("CardGameSounds\\deal");
           m_objCardGameSound[159] = objContentManager.Load<SoundEffect>("CardGameSounds\\deck");
           m_objCardGameSound[160] = objContentManager.Load<SoundEffect>("CardGameSounds\\drop");
           m_objCardGameSound[161] = objContentManager.Load<SoundEffect>("CardGameSounds\\fan");
           m_objCardGameSound[162] = objContentManager.Load<SoundEffect>("CardGameSounds\\peg");
           m_objCardGameSound[163] = objContentManager.Load<SoundEffect>("CardGameSounds\\rake1");
           m_objCardGameSound[164] = objContentManager.Load<SoundEffect>("CardGameSounds\\shoe");
           m_objCardGameSound[165] = objContentManager.Load<SoundEffect>("CardGameSounds\\shuffle");

           #endregion
       }
       #endregion

       /// <summary>
       /// Play3 calls this when the human places a piece.
       /// </summary>
       public static void PlayClickSound()
       {
           if (Globals.SoundEffectsOn)
               m_objClickSound.Play();
       }

       public static void PlayIncomingForSplash()
       {
           if (Globals.SoundEffectsOn)
               m_objIncomingForSplash.Play();
       }

       public static void PlayExplosionForSplash()
       {
           if (Globals.SoundEffectsOn)
               m_objExplosionForSplash.Play();
       }

       public static void PlayLogoSoundForSplash()
       {
           if (Globals.SoundEffectsOn)
               m_objLogoSoundForSplash.Play();
       }

       public static void PlayEndingSoundForSplash()
       {
           if (Globals.SoundEffectsOn)
               m_objEndingSoundForSplash.Play();
       }

    }
}
