// Stand-in for the Farseer Physics Engine (FarseerPhysics.Dynamics), which no registry serves:
// a Farseer-shaped facade with only the members the game calls, handing the work on to
// Aether.Physics2D (the continuation of Farseer 3).
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics.Contacts;
using Aether = nkast.Aether.Physics2D.Dynamics;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static = Aether.BodyType.Static,
        Kinematic = Aether.BodyType.Kinematic,
        Dynamic = Aether.BodyType.Dynamic
    }

    [System.Flags]
    public enum Category
    {
        None = 0,
        Cat1 = 1,
        Cat2 = 2,
        Cat3 = 4,
        Cat4 = 8,
        All = int.MaxValue
    }

    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    /// <summary>
    /// The physics world. Gravity is in metres per second squared.
    /// </summary>
    public class World
    {
        internal readonly Aether.World Inner;

        public World(Vector2 gravity)
        {
            Inner = new Aether.World(gravity);
        }

        public void Step(float dt)
        {
            Inner.Step(dt);
        }
    }

    /// <summary>
    /// One shape's collision settings on a body.
    /// </summary>
    public class Fixture
    {
        internal readonly Aether.Fixture Inner;

        internal Fixture(Aether.Fixture objInner)
        {
            Inner = objInner;
        }

        public Category CollisionCategories
        {
            get { return (Category)Inner.CollisionCategories; }
        }
    }

    /// <summary>
    /// A rigid body. The material and collision settings apply to all of its fixtures.
    /// </summary>
    public class Body
    {
        internal readonly Aether.Body Inner;
        private OnCollisionEventHandler m_objOnCollision;

        /// <summary>
        /// An empty static body added to the world.
        /// </summary>
        public Body(World world) : this(new Aether.Body())
        {
            world.Inner.Add(Inner);
        }

        internal Body(Aether.Body objInner)
        {
            Inner = objInner;
        }

        public BodyType BodyType
        {
            set { Inner.BodyType = (Aether.BodyType)value; }
        }

        public bool IsStatic
        {
            set { Inner.BodyType = value ? Aether.BodyType.Static : Aether.BodyType.Dynamic; }
        }

        public float Restitution
        {
            set
            {
                foreach (Aether.Fixture objFixture in Inner.FixtureList)
                    objFixture.Restitution = value;
            }
        }

        public float Friction
        {
            set
            {
                foreach (Aether.Fixture objFixture in Inner.FixtureList)
                    objFixture.Friction = value;
            }
        }

        public Category CollisionCategories
        {
            set
            {
                foreach (Aether.Fixture objFixture in Inner.FixtureList)
                    objFixture.CollisionCategories = (Aether.Category)value;
            }
        }

        public float Mass
        {
            set { Inner.Mass = value; }
        }

        public bool IgnoreGravity
        {
            set { Inner.IgnoreGravity = value; }
        }

        public Vector2 Position
        {
            get { return Inner.Position; }
            set { Inner.Position = value; }
        }

        public float Rotation
        {
            get { return Inner.Rotation; }
        }

        public Vector2 LinearVelocity
        {
            get { return Inner.LinearVelocity; }
            set { Inner.LinearVelocity = value; }
        }

        public void ApplyLinearImpulse(Vector2 impulse)
        {
            Inner.ApplyLinearImpulse(impulse);
        }

        /// <summary>
        /// Raised when one of the body's fixtures starts touching another; the first fixture is
        /// the body's own. Returning false cancels the contact.
        /// </summary>
        public event OnCollisionEventHandler OnCollision
        {
            add
            {
                if (m_objOnCollision == null)
                    Inner.OnCollision += RaiseOnCollision;
                m_objOnCollision += value;
            }
            remove
            {
                m_objOnCollision -= value;
                if (m_objOnCollision == null)
                    Inner.OnCollision -= RaiseOnCollision;
            }
        }

        private bool RaiseOnCollision(Aether.Fixture sender, Aether.Fixture other, Aether.Contacts.Contact contact)
        {
            return m_objOnCollision(Contact.Wrap(sender), Contact.Wrap(other), new Contact(contact));
        }

        /// <summary>
        /// Takes the body out of its world.
        /// </summary>
        public void Dispose()
        {
            if (Inner.World != null)
                Inner.World.Remove(Inner);
        }
    }
}

namespace FarseerPhysics.Dynamics.Contacts
{
    /// <summary>
    /// A contact between two fixtures.
    /// </summary>
    public class Contact
    {
        private readonly Aether.Contacts.Contact m_objInner;

        internal Contact(Aether.Contacts.Contact objInner)
        {
            m_objInner = objInner;
        }

        public Fixture FixtureA
        {
            get { return Wrap(m_objInner.FixtureA); }
        }

        public Fixture FixtureB
        {
            get { return Wrap(m_objInner.FixtureB); }
        }

        internal static Fixture Wrap(Aether.Fixture objFixture)
        {
            if (objFixture.Tag == null)
                objFixture.Tag = new Fixture(objFixture);
            return (Fixture)objFixture.Tag;
        }
    }
}
