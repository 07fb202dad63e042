// Stand-in for the Unity engine, not Unity's code: plain values, camera, sprites and their loading,
// colliders, rigidbodies and UI text. Nothing here renders or simulates physics.
using System;
using System.Buffers.Binary;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y) : this(x, y, 0)
        {
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    /// <summary>
    /// A rotation, held as its Euler angles in degrees.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public static class Mathf
    {
        public static float Log(float f) => (float)Math.Log(f);

        public static float Pow(float f, float p) => (float)Math.Pow(f, p);

        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        /// <returns>An int from min up to, not including, max.</returns>
        public static int Range(int min, int max) => _random.Next(min, max);

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }
    }

    /// <summary>
    /// An orthographic camera.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9;

        /// <summary>
        /// The active scene's camera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (2 * position.x - 1) * orthographicSize * aspect,
                centre.y + (2 * position.y - 1) * orthographicSize, centre.z + position.z);
        }
    }

    public class Sprite : Object
    {
        internal Vector2 _size; // in world units, 100 pixels a unit
    }

    public static class Resources
    {
        /// <returns>The sprite in Resources/path.png beside the running program, or null without one.</returns>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file))
            {
                return null;
            }
            byte[] png = File.ReadAllBytes(file);
            Vector2 size = new Vector2(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)) / 100f,
                BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)) / 100f);
            return new Sprite { name = Path.GetFileName(path), _size = size } as T;
        }
    }

    public abstract class Renderer : Component
    {
        /// <summary>
        /// The drawn size times the absolute world scale.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = Size();
                Vector3 scale = transform.lossyScale;
                return new Bounds { size = new Vector3(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y), 0) };
            }
        }

        internal abstract Vector2 Size();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        internal override Vector2 Size() => sprite ? sprite._size : new Vector2(0, 0);
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size;
        public Vector2 offset;
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
