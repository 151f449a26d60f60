// Stands in for the Unity engine: physics, rendering, audio and camera components, plain:
// bodies move by velocity, colliders report contacts, renderers draw nothing, speakers write a line.
namespace UnityEngine
{
    public enum RigidbodyConstraints2D { None, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector2 HalfSize => Vector2.zero;
        internal virtual float Radius => 0;

        internal bool Touches(Collider2D other)
        {
            var distance = transform.position - other.transform.position;
            var halfSize = (Vector3)HalfSize + other.HalfSize;
            var gap = new Vector3(MathF.Max(MathF.Abs(distance.x) - halfSize.x, 0), MathF.Max(MathF.Abs(distance.y) - halfSize.y, 0), 0);
            return gap.magnitude <= Radius + other.Radius;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius;
        internal override float Radius => radius;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
        internal override Vector2 HalfSize => new(size.x / 2, size.y / 2);
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public static class Physics2D
    {
        private static readonly HashSet<(int, int)> _ignored = new();
        private static HashSet<(Collider2D, Collider2D)> _contacts = new();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            _ignored.Add((layer1, layer2));
            _ignored.Add((layer2, layer1));
        }

        internal static void Step(float deltaTime)
        {
            // Bodies just move by their velocity; there is no gravity, mass or drag, unlike Unity,
            // where a dynamic body falls under gravity by default.
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.constraints != RigidbodyConstraints2D.FreezeAll))
            {
                body.transform.position += (Vector3)body.velocity * deltaTime;
            }
            var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            var bodies = colliders.Select(c => c.GetComponent<Rigidbody2D>() != null).ToArray();
            var contacts = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((bodies[i] || bodies[j]) && a.Touches(b) && a.gameObject != b.gameObject
                        && !_ignored.Contains((a.gameObject.layer, b.gameObject.layer)))
                    {
                        contacts.Add((a, b));
                    }
                }
            }
            // Only Enter messages are sent, and touching bodies are never pushed apart; Unity also
            // sends Stay and Exit messages and resolves overlaps.
            foreach (var (a, b) in contacts.Except(_contacts).ToArray())
            {
                var trigger = a.isTrigger || b.isTrigger;
                Engine.Send(a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D { gameObject = b.gameObject });
                Engine.Send(b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : new Collision2D { gameObject = a.gameObject });
            }
            _contacts = contacts;
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new(1, 1, 1);
    }

    public class Material : Object
    {
        public void SetColor(string name, Color value) { }
    }

    public class TrailRenderer : Component
    {
        private Material[] _materials;
        public Material[] materials => _materials ??= new[] { new Material() };
    }

    public class Animator : Behaviour { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private float _end;

        public bool isPlaying => Time.timeSinceLevelLoad < _end;

        public void Play()
        {
            PlayClipAtPoint(clip, transform.position, 1);
            _end = Time.timeSinceLevelLoad + clip.length;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Console.WriteLine("sound: " + clip.name);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize;
        /// <summary>
        /// Returns the first camera on an active object, with no check of the MainCamera tag that
        /// Unity requires.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();
    }
}
