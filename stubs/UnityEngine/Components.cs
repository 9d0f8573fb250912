// Stand-in for Unity's scene components and assets: Camera, renderers, audio, 2D colliders, sprites, textures, text assets.
using System.Collections.Generic;

namespace UnityEngine
{
    // Orthographic camera: screen pixels of Screen.width x Screen.height, centred on the camera, orthographicSize high.
    public partial class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        private float UnitsToPixels => Screen.height / (2f * orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) * UnitsToPixels + Screen.width / 2f, (p.y - c.y) * UnitsToPixels + Screen.height / 2f, p.z - c.z);
        }
    }

    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public partial class LineRenderer : Renderer
    {
        private readonly List<Vector3> _positions = new List<Vector3>();

        public int positionCount
        {
            get => _positions.Count;
            set { while (_positions.Count < value) _positions.Add(Vector3.zero); if (_positions.Count > value) _positions.RemoveRange(value, _positions.Count - value); }
        }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
    }

    public partial class TrailRenderer : Renderer
    {
        /// <summary>
        /// Does nothing in this stub, unlike Unity, where Clear removes every point of the trail.
        /// </summary>
        public void Clear() { }
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public int timeSamples { get; set; }
        /// <summary>
        /// Only sets a flag, so nothing is heard and isPlaying stays true until Stop, unlike Unity,
        /// where it turns false when a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public partial class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        internal virtual Rect Bounds => new Rect(transform.position.x, transform.position.y, 0, 0);
        internal virtual bool Overlaps(Collider2D other) => false;
    }

    // Overlap of circles (radius scaled by the larger of x/y scale) and boxes (size scaled), as the frame loop checks them.
    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal Vector2 Center => (Vector2)transform.position + offset;
        internal float Radius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));

        internal override bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D c) return (Center - c.Center).magnitude < Radius + c.Radius;
            if (other is BoxCollider2D b)
            {
                var r = b.Box;
                var nearest = new Vector2(Mathf.Clamp(Center.x, r.xMin, r.xMax), Mathf.Clamp(Center.y, r.yMin, r.yMax));
                return (Center - nearest).magnitude < Radius;
            }
            return false;
        }
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        /// <summary>
        /// This box stays axis-aligned and ignores rotation, unlike Unity's BoxCollider2D, which
        /// turns with its transform.
        /// </summary>
        internal Rect Box
        {
            get
            {
                var s = transform.lossyScale;
                var w = size.x * Mathf.Abs(s.x);
                var h = size.y * Mathf.Abs(s.y);
                var c = (Vector2)transform.position + offset;
                return new Rect(c.x - w / 2, c.y - h / 2, w, h);
            }
        }

        internal override bool Overlaps(Collider2D other) => other is BoxCollider2D b ? Box.Overlaps(b.Box) : other.Overlaps(this);
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider) { this.collider = collider; }
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public partial class Sprite : Object { }

    public partial class AudioClip : Object { }

    public partial class Texture2D : Object
    {
        public int width, height;
        public Color32[] pixels = new Color32[0];
        /// <summary>
        /// Reads the array unchecked, so an out-of-range coordinate throws or hits another row,
        /// unlike Unity, which clamps or wraps it by wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { var p = pixels[y * width + x]; return new Color(p.r / 255f, p.g / 255f, p.b / 255f, p.a / 255f); }
        public Color32[] GetPixels32() => pixels;
    }

    public partial class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}
