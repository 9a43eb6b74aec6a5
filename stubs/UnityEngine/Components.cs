// A plain stand-in for the Unity engine (not the engine): the built-in components, camera, physics and UI.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public int sortingOrder { get; set; }

        /// <summary>The sprite's 1x1 units times the scale.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                // These bounds hold only a size and ignore the sprite, unlike Unity, whose bounds
                // follow the sprite's own size and carry a world centre.
                return new Bounds(new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), 0));
            }
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played.</summary>
        public string state { get; private set; }

        public void Play(string stateName)
        {
            // Only the name is recorded; no clip plays and no animation event fires, unlike Unity.
            state = stateName;
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            // Writes the clip's name to standard error instead of playing any sound.
            Console.Error.WriteLine("sound " + clip.name);
        }
    }

    public class Canvas : Behaviour { }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        [NonSerialized] float fallSpeed;

        internal void Step()
        {
            fallSpeed = useGravity ? fallSpeed + 9.81f * Time.deltaTime : 0;
            transform.position += Vector3.down * fallSpeed * Time.deltaTime;
        }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct Ray
    {
        public Vector3 origin { get; }
        public Vector3 direction { get; }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The nearest box of an active object that the ray meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = default;
            float nearest = maxDistance;
            // Only box colliders are tested and their rotation is ignored; a ray starting inside a
            // box hits it at distance 0, whereas Unity does not report colliders that contain the
            // ray's origin.
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                Vector3 scale = box.transform.lossyScale;
                Vector3 middle = box.transform.position + Vector3.Scale(box.center, scale);
                Vector3 half = Vector3.Scale(box.size, scale) / 2;
                float enter = 0, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float o = Axis(ray.origin, axis) - Axis(middle, axis), d = Axis(ray.direction, axis), h = Math.Abs(Axis(half, axis));
                    if (d == 0)
                    {
                        if (Math.Abs(o) > h)
                            exit = -1;
                        continue;
                    }
                    float t1 = (-h - o) / d, t2 = (h - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, collider = box };
                }
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }
    }

    /// <summary>An orthographic camera looking along +z, over a screen of Screen.width x Screen.height pixels.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        public static Camera main
        {
            get
            {
                foreach (var camera in Object.FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.tag == "MainCamera")
                        return camera;
                return null;
            }
        }

        Vector3 ViewSize
        {
            get { return new Vector3(2 * orthographicSize * Screen.width / Screen.height, 2 * orthographicSize, 1); }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position, size = ViewSize;
            return new Vector3(offset.x / size.x + 0.5f, offset.y / size.y + 0.5f, offset.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 size = ViewSize;
            return transform.position + new Vector3((position.x / Screen.width - 0.5f) * size.x, (position.y / Screen.height - 0.5f) * size.y, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), Vector3.forward);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }
}
