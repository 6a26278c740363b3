using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SylaVio
{
    /// <summary>
    /// A flat textured rectangle in 3D, centred on its origin and facing along its normal, for the
    /// About screen's tilted text plane.
    /// </summary>
    public class Quad
    {
        /// <summary>
        /// Upper left, upper right, lower left and lower right, with the texture spanning 0..1.
        /// </summary>
        public VertexPositionNormalTexture[] Vertices = new VertexPositionNormalTexture[4];
        /// <summary>
        /// Two triangles, clockwise seen from the side the normal points to, so they survive the
        /// counter-clockwise culling that SpriteBatch leaves set.
        /// </summary>
        public int[] Indexes = new int[] { 0, 1, 2, 2, 1, 3 };

        public Quad(Vector3 origin, Vector3 normal, Vector3 up, float width, float height)
        {
            Vector3 left = Vector3.Cross(normal, up) * width / 2;
            Vector3 top = up * height / 2;
            Vertices[0] = new VertexPositionNormalTexture(origin + left + top, normal, new Vector2(0, 0));
            Vertices[1] = new VertexPositionNormalTexture(origin - left + top, normal, new Vector2(1, 0));
            Vertices[2] = new VertexPositionNormalTexture(origin + left - top, normal, new Vector2(0, 1));
            Vertices[3] = new VertexPositionNormalTexture(origin - left - top, normal, new Vector2(1, 1));
        }
    }
}
