// Stand-in for Unity's renderers and 2D/3D colliders: they hold their state; nothing is drawn.
// A collider's bounds follow its transform.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get; set; }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public virtual Bounds bounds
        {
            get
            {
                // Unity sizes renderer bounds from the drawn mesh or sprite. In this stub the size
                // is the absolute world scale alone, so a sprite's own size plays no part.
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    /// <summary>A 2D collider: a box of size × the object's scale, centred at its position + offset.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        public bool isTrigger { get; set; }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Unlike Unity, the box ignores rotation and the collider's shape, so a
                // CircleCollider2D is tested here as this same axis-aligned box.
                return new Bounds(transform.TransformPoint(offset), new Vector3(size.x * System.Math.Abs(s.x), size.y * System.Math.Abs(s.y), 0));
            }
        }

        public bool OverlapPoint(Vector2 point) { return bounds.Contains(point); }
    }

    public sealed class BoxCollider2D : Collider2D
    {
    }

    public sealed class CircleCollider2D : Collider2D
    {
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Physics
    {
        /// <summary>No 3D colliders exist here: nothing is hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo); }
    }
}
