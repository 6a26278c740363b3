// Stand-in for the Mercury Particle Engine (ProjectMercury), which no registry serves: a small
// particle effect with only the members the game calls. A trigger releases a burst of particles
// that fly out from a point at one speed in random directions and fade out over their lifetime.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectMercury
{
    public class Particle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public float Age;
    }

    public class ParticleEffect
    {
        public string ParticleTextureAssetName;
        /// <summary>
        /// How many particles one trigger releases.
        /// </summary>
        public int ReleaseQuantity;
        /// <summary>
        /// Seconds each particle lives.
        /// </summary>
        public float Lifetime = 1f;
        /// <summary>
        /// Pixels a second.
        /// </summary>
        public float ReleaseSpeed;
        public Texture2D ParticleTexture;
        internal readonly List<Particle> Particles = new List<Particle>();
        private readonly Random m_objRandom = new Random();

        public int ActiveParticlesCount
        {
            get { return Particles.Count; }
        }

        public void LoadContent(ContentManager content)
        {
            ParticleTexture = content.Load<Texture2D>(ParticleTextureAssetName);
        }

        public void Initialise()
        {
            Particles.Clear();
        }

        public void Trigger(Vector2 position)
        {
            for (int i = 0; i < ReleaseQuantity; i++)
            {
                double fAngle = m_objRandom.NextDouble() * MathHelper.TwoPi;
                Particle objParticle = new Particle();
                objParticle.Position = position;
                objParticle.Velocity = new Vector2((float)Math.Cos(fAngle), (float)Math.Sin(fAngle)) * ReleaseSpeed;
                Particles.Add(objParticle);
            }
        }

        /// <summary>
        /// Moves and ages the particles, and drops those past their lifetime.
        /// </summary>
        public void Update(float seconds)
        {
            foreach (Particle objParticle in Particles)
            {
                objParticle.Position += objParticle.Velocity * seconds;
                objParticle.Age += seconds;
            }
            Particles.RemoveAll(objParticle => objParticle.Age >= Lifetime);
        }
    }

    /// <summary>
    /// Reads an effect's settings from its xnb: the particle texture's asset name, the release
    /// quantity, the lifetime in seconds and the release speed in pixels a second.
    /// </summary>
    public class ParticleEffectReader : ContentTypeReader<ParticleEffect>
    {
        protected override ParticleEffect Read(ContentReader input, ParticleEffect existingInstance)
        {
            ParticleEffect objEffect = new ParticleEffect();
            objEffect.ParticleTextureAssetName = input.ReadString();
            objEffect.ReleaseQuantity = input.ReadInt32();
            objEffect.Lifetime = input.ReadSingle();
            objEffect.ReleaseSpeed = input.ReadSingle();
            return objEffect;
        }
    }
}
