/*
 * Scrolls a string upward and shows it on a quad tilted about the X axis, drawn in 3D over a
 * full-screen background image. Load must run before Update and Draw; it loads the font and
 * background and builds the camera, projection, text render target and effect. Update moves the
 * text position in steps and keeps the tilt in the world matrix. Draw renders the text into the
 * off-screen texture, then draws the quad through BasicEffect with that texture applied.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace SylaVio
{
    public class StarWarsScrollingText
    {
        int totalTime = 0;
        GraphicsDeviceManager graphics;
        GraphicsDevice device;
        Quad quad, quadBack;
        RenderTarget2D rtSprite, rtBackground;
        Matrix view, projection, world;
        BasicEffect effect;
        Texture2D background;
        SpriteFont myFont;
        public string TextToDisplay = "This is a test!";
        public int ScreenWidth = Globals.ScreenWidth;
        public int ScreenHeight = Globals.ScreenHeight;
        public int UpdateDelay = 8;
        public float UpdateIncrement = 0.8f;
        public string BackgroundImageAssetName = "Backgrounds\\StarField";
        public string SpriteFontAssetName = "ArialFont";
        /// <summary>
        /// The camera sits at 0.9 on the Z axis and looks straight down it toward the plane z = 0,
        /// offset to (cameraOffset, -0.5).
        /// </summary>
        public float cameraOffset = -0.51f;

        /// <summary>
        /// Tilt about the X axis in radians, about 36 degrees, applied as an inverse rotation in
        /// Update.
        /// </summary>
        float radians = System.Convert.ToSingle(0.6283185307179586);
        /// <summary>
        /// The text starts at the bottom edge of the screen, below the visible area, and rises into
        /// view.
        /// </summary>
        Vector2 textPosition = new Vector2(0, Globals.ScreenHeight);
        public Color textColor = Color.Yellow;

        public StarWarsScrollingText(GraphicsDeviceManager graphics)
        {
            this.graphics = graphics;
            this.device = graphics.GraphicsDevice;
        }

        public void Load(ContentManager objContentManager)
        {
            myFont = objContentManager.Load<SpriteFont>(SpriteFontAssetName);
            background = objContentManager.Load<Texture2D>(BackgroundImageAssetName);

            float aspectRatio = (float)ScreenWidth / ScreenHeight;
            view = Matrix.CreateLookAt(new Vector3(cameraOffset, -0.5f, 0.9f), new Vector3(cameraOffset, -0.5f, 0), Vector3.Up);
            // Field of view is pi/3 radians (60 degrees), with the near plane at 1 and the far
            // plane at 500.
            projection = Matrix.CreatePerspectiveFieldOfView(System.Convert.ToSingle(1.0471975511965976), aspectRatio, 1f, 500);
            world = Matrix.Identity;
            // The text target matches the back-buffer size, so text coordinates map one to one
            // onto the texture.
            rtSprite = new RenderTarget2D(this.device, graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);
            quad = new Quad(Vector3.Forward, Vector3.Backward, Vector3.Up, 2.5f, 2f);

            this.effect = new BasicEffect(device);
            this.effect.EnableDefaultLighting();
            this.effect.TextureEnabled = true;
            this.effect.View = view;
            this.effect.Projection = projection;
            this.effect.World = world;
        }

        public void Update(GameTime gameTime)
        {
            // Movement is stepped, not scaled by time. Each Update whose accumulated time reaches
            // UpdateDelay moves the text once and drops the remainder, so at about 16 ms per frame
            // the text rises 0.8 pixels per frame.
            totalTime += gameTime.ElapsedGameTime.Milliseconds;
            if (totalTime >= UpdateDelay)
            {
                this.textPosition += new Vector2(0, -UpdateIncrement);
                this.effect.World = Matrix.Identity;
                // The inverse of a rotation by radians is a rotation by -radians. It is rebuilt
                // from the identity at each step, so it never accumulates.
                this.effect.World *= Matrix.Invert(Matrix.CreateRotationX(radians));
                totalTime = 0;
            }
        }

        /// <summary>
        /// Begins and ends its own SpriteBatch passes, so it must be called while the batch is not
        /// already begun.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(background, new Rectangle(0, 0, ScreenWidth, ScreenHeight), Color.White);
            spriteBatch.End();

            // The text is drawn into an off-screen texture cleared to transparent, so only the
            // glyphs show on the quad.
            device.SetRenderTarget(rtSprite);
            device.Clear(Color.Transparent);

            spriteBatch.Begin();
            spriteBatch.DrawString(myFont, TextToDisplay, textPosition, textColor);
            spriteBatch.End();

            device.SetRenderTarget(rtBackground);
            device.Clear(Color.Transparent);

            spriteBatch.Begin();
            spriteBatch.Draw(background, new Rectangle(0, 0, ScreenWidth, ScreenHeight), Color.White);
            spriteBatch.End();

            device.SetRenderTarget(null);

            effect.Texture = rtSprite;

            foreach (EffectPass pass in this.effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                this.effect.Texture = rtSprite;
                // The quad's indices are copied into a short array for DrawUserIndexedPrimitives,
                // which then draws 4 vertices as 2 triangles.
                short[] indexes = new short[quad.Indexes.Length];
                for (int i = 0; i < quad.Indexes.Length; i++)
                {
                    indexes[i] = (short)quad.Indexes[i];
                }
                device.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(
                    PrimitiveType.TriangleList, quad.Vertices, 0, 4, indexes, 0, 2, VertexPositionNormalTexture.VertexDeclaration);
            }
        }
    }
}
