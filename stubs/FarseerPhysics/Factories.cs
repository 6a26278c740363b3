// Stand-in for Farseer Physics' body factory (FarseerPhysics.Factories): builds static bodies
// through Aether.Physics2D, wrapped in the Farseer-shaped facade.
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        public static Body CreateRectangle(World world, float width, float height, float density, Vector2 position)
        {
            return new Body(world.Inner.CreateRectangle(width, height, density, position));
        }

        public static Body CreateCircle(World world, float radius, float density, Vector2 position)
        {
            return new Body(world.Inner.CreateCircle(radius, density, position));
        }
    }
}
