/*
 * Hosts the game loop and switches between a main menu, several minigames and a credits screen,
 * using m_nGameSelection as the active-screen index. The constructor sets the back buffer size, a
 * fixed time step, and shared globals for the particle renderer, the effect and a physics world.
 * LoadContent loads shared assets. Update advances particles and music, then updates only the
 * active screen: a menu return code builds and loads a screen, and a screen returning 1 is dropped
 * back to the menu. Draw mirrors the switch inside one sprite batch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using ProjectMercury;
using ProjectMercury.Renderers;
using FarseerPhysics.Dynamics;

namespace SylaVio
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// -1 is the menu, 0–8 are minigame screens, and 9 is credits. Menu codes are one higher
        /// than the index they select, so code 1 selects 0.
        /// </summary>
        int m_nGameSelection = -1;
        /// <summary>
        /// Created at field initialisation and loaded in LoadContent.
        /// </summary>
        MainMenu m_objMainMenu = new MainMenu();
        Play1 m_objPlay1;
        Play2 m_objPlay2;
        Play3 m_objPlay3;
        Play4 m_objPlay4;
        Play5 m_objPlay5;
        Play6 m_objPlay6;
        Play7 m_objPlay7;
        Play7a m_objPlay7a;
        Play8 m_objPlay8;
        Play9 m_objPlay9;
        About m_objAbout;
        /// <summary>
        /// Static reference to the running game, set in the constructor.
        /// </summary>
        public static Microsoft.Xna.Framework.Game m_objGame;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = Globals.ScreenWidth;
            graphics.PreferredBackBufferHeight = Globals.ScreenHeight;
            Content.RootDirectory = "Content";
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this)); // required even if you don't use it in 3.1

            m_objGame = this;
            SpriteBatchRenderer objRenderer = new SpriteBatchRenderer();
            objRenderer.GraphicsDeviceService = graphics;
            // Renderer and effect are shared through Globals; this effect is replaced by a loaded
            // one in LoadContent.
            Globals.Renderer = objRenderer;
            Globals.Effect = new ParticleEffect();

            // Physics world with gravity of 20 along positive y, which is downward on screen.
            Globals.world = new World(new Vector2(0, 20));

            // 333,333 ticks of 100 ns is about 33.3 ms, a fixed step of roughly 30 updates per
            // second.
            this.TargetElapsedTime = TimeSpan.FromTicks(333333);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // The effect is loaded, given its content, then initialised, all before Update calls
            // Effect.Update each frame.
            Globals.Effect = Content.Load<ParticleEffect>("EffectLibrary\\BasicExplosion");
            Globals.Effect.LoadContent(Content);
            Globals.Effect.Initialise();
            Globals.Renderer.LoadContent(Content);
            TrialMode.Load(Content);
            ConfirmQuit.Load(Content);
            Insurance.Load(Content);
            m_objMainMenu.Load(Content);
            SoundEffects.Load(Content);
            Music.Load(Content);
            // ClayPigeon textures are static, so this single load serves every target.
            ClayPigeon.Load(Content);
            BitmapFont.LoadFontBitmaps(Content);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            int nContinue;
            // At the fixed step this is about 0.033 seconds.
            float fElapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Globals.Effect.Update(fElapsedSeconds);
            Music.Update(gameTime);

            // Only the active screen updates. A screen chosen this frame first updates on the next
            // frame.
            switch (m_nGameSelection)
            {
                case -1:
                    if (m_objMainMenu == null)
                    {
                        m_objMainMenu = new MainMenu(false, 7);
                        m_objMainMenu.Load(Content);
                    }
                    nContinue = m_objMainMenu.Update(gameTime);
                    // 100 quits, 200 opens the credits, and 1–8 start a screen.
                    if (nContinue == 100)
                    {
                        Exit();
                    }
                    else if (nContinue == 200)
                    {
                        // The credits screen is rebuilt on each visit: created, loaded, then its
                        // music is queued.
                        m_objAbout = new About(graphics);
                        m_objAbout.Load(Content);
                        m_objAbout.PrepareToUse();
                        m_nGameSelection = 9;
                    }
                    else if (nContinue == 1)
                    {
                        // Codes 1 and 3 load the shared Cards assets before building their screen;
                        // leaving those screens calls Cards.Unload.
                        Cards.Load(Content);
                        m_objPlay1 = new Play1();
                        m_objPlay1.Load(Content);
                        m_nGameSelection = 0;
                    }
                    else if (nContinue == 2)
                    {
                        m_objPlay2 = new Play2();
                        m_objPlay2.Load(Content);
                        m_nGameSelection = 1;
                    }
                    else if (nContinue == 3)
                    {
                        Cards.Load(Content);
                        m_objPlay3 = new Play3();
                        m_objPlay3.Load(Content);
                        m_nGameSelection = 2;
                    }
                    else if (nContinue == 4)
                    {
                        m_objPlay4 = new Play4();
                        m_objPlay4.Load(Content);
                        m_nGameSelection = 3;
                    }
                    else if (nContinue == 5)
                    {
                        m_objPlay5 = new Play5();
                        m_objPlay5.Load(Content);
                        m_nGameSelection = 4;
                    }
                    else if (nContinue == 6)
                    {
                        // Codes 6–8 replace the shared physics world before building their screen,
                        // so each starts with a new empty world.
                        Globals.world = new World(new Vector2(0, 20));
                        m_objPlay6 = new Play6();
                        m_objPlay6.Load(Content);
                        m_nGameSelection = 5;
                    }
                    else if (nContinue == 7)
                    {
                        Globals.world = new World(new Vector2(0, 20));
                        m_objPlay7a = new Play7a();
                        m_objPlay7a.Load(Content);
                        m_nGameSelection = 6;
                    }
                    else if (nContinue == 8)
                    {
                        Globals.world = new World(new Vector2(0, 20));
                        m_objPlay8 = new Play8();
                        m_objPlay8.Load(Content);
                        m_nGameSelection = 7;
                    }
                    break;
                case 0:
                    // A return of 1 means the screen is finished.
                    nContinue = m_objPlay1.Update(gameTime);
                    if (nContinue == 1)
                    {
                        // Releases the card assets loaded when this screen started.
                        Cards.Unload();
                        // Clearing the reference and setting -1 sends the next frame to the menu.
                        m_objPlay1 = null;
                        m_nGameSelection = -1;
                    }
                    break;
                case 1:
                    nContinue = m_objPlay2.Update(gameTime);
                    if (nContinue == 1)
                    {
                        m_objPlay2 = null;
                        m_nGameSelection = -1;
                    }
                    break;
                case 2:
                    nContinue = m_objPlay3.Update(gameTime);
                    if (nContinue == 1)
                    {
                        Cards.Unload();
                        m_objPlay3 = null;
                        m_nGameSelection = -1;
                    }
                    break;
                case 3:
                    nContinue = m_objPlay4.Update(gameTime);
                    if (nContinue == 1)
                    {
                        m_objPlay4 = null;
                        m_nGameSelection = -1;
                    }
                    break;
                case 4:
                    nContinue = m_objPlay5.Update(gameTime);
                    if (nContinue == 1)
                    {
                        m_objPlay5 = null;
                        m_nGameSelection = -1;
                    }
                    break;
                case 5:
                    nContinue = m_objPlay6.Update(gameTime);
                    if (nContinue == 1)
                    {
                        m_objPlay6 = null;
                        m_nGameSelection = -1;
                    }
                    break;
                case 6:
                    nContinue = m_objPlay7a.Update(gameTime);
                    if (nContinue == 1)
                    {
                        m_objPlay7a = null;
                        m_nGameSelection = -1;
                    }
                    break;
                case 7:
                    nContinue = m_objPlay8.Update(gameTime);
                    if (nContinue == 1)
                    {
                        m_objPlay8 = null;
                        m_nGameSelection = -1;
                    }
                    break;
                case 8:
                    nContinue = m_objPlay9.Update(gameTime);
                    if (nContinue == 1)
                    {
                        m_objPlay9 = null;
                        m_nGameSelection = -1;
                    }
                    break;
                // About returns 1 after A or B is released.
                case 9:
                    nContinue = m_objAbout.Update(gameTime);
                    if (nContinue == 1)
                    {
                        m_objAbout = null;
                        m_nGameSelection = -1;
                    }
                    break;
            }

            // Lets registered components, such as the gamer services component, update.
            base.Update(gameTime);
        } // Update

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            // One batch is begun here and ended in each case after the active screen draws.
            spriteBatch.Begin();
            switch (m_nGameSelection)
            {
                case -1:
                    // The menu is drawn only when the reference is set.
                    if (m_objMainMenu != null)
                        m_objMainMenu.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case 0:
                    m_objPlay1.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case 1:
                    m_objPlay2.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case 2:
                    m_objPlay3.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case 3:
                    m_objPlay4.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case 4:
                    m_objPlay5.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case 5:
                    m_objPlay6.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case 6:
                    m_objPlay7a.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case 7:
                    m_objPlay8.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case 8:
                    m_objPlay9.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case 9:
                    // The batch is ended before the credits screen is handed it, so the scroller
                    // draws outside this Begin/End pair.
                    spriteBatch.End();
                    m_objAbout.Draw(spriteBatch);
                    break;
            }

            // Particles render after the screens, so they appear on top.
            Globals.Renderer.RenderEffect(Globals.Effect);
            base.Draw(gameTime);
        }
    }
}
