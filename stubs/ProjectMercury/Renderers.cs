// Stand-in for the Mercury Particle Engine's renderers (ProjectMercury.Renderers), which no
// registry serves: draws an effect's live particles through a SpriteBatch, fading with age.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectMercury.Renderers
{
    public abstract class Renderer
    {
        public IGraphicsDeviceService GraphicsDeviceService;

        public abstract void LoadContent(ContentManager content);

        public abstract void RenderEffect(ParticleEffect effect);
    }

    public class SpriteBatchRenderer : Renderer
    {
        private SpriteBatch m_objSpriteBatch;

        public override void LoadContent(ContentManager content)
        {
            m_objSpriteBatch = new SpriteBatch(GraphicsDeviceService.GraphicsDevice);
        }

        public override void RenderEffect(ParticleEffect effect)
        {
            if (effect.ParticleTexture == null || effect.ActiveParticlesCount == 0)
                return;
            Vector2 objOrigin = new Vector2(effect.ParticleTexture.Width, effect.ParticleTexture.Height) / 2;
            // Always additive, white fading with age, unrotated and unscaled; Mercury's renderer
            // instead uses the emitter's blend mode and each particle's colour, rotation and
            // scale.
            m_objSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            foreach (Particle objParticle in effect.Particles)
            {
                float fFade = 1f - objParticle.Age / effect.Lifetime;
                m_objSpriteBatch.Draw(effect.ParticleTexture, objParticle.Position, null, Color.White * fFade, 0f,
                    objOrigin, 1f, SpriteEffects.None, 0f);
            }
            m_objSpriteBatch.End();
        }
    }
}
