// Stand-in for the Unity engine (UnityEngine), not Unity's code: values, attributes and the plain
// components the game uses. There is no renderer, physics engine or audio here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color black => new Color { a = 1 };
        public static Color blue => new Color { b = 1, a = 1 };
        public static Color red => new Color { r = 1, a = 1 };
    }

    /// <summary>
    /// Only the translation is kept, which is all that CombineMeshes needs here.
    /// </summary>
    public struct Matrix4x4
    {
        public float m03, m13, m23;
        public Vector3 MultiplyPoint3x4(Vector3 point) => point + new Vector3(m03, m13, m23);
    }

    public struct LayerMask
    {
        int mask;
        public static implicit operator int(LayerMask layerMask) => layerMask.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };
    }

    public struct Ray
    {
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => source.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Each active collider is the plane through its position facing its up; the nearest one
        /// ahead within maxDistance, on a layer in the mask, is hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                Vector3 normal = c.transform.up;
                float facing = Vector3.Dot(direction, normal);
                float distance = Vector3.Dot(c.transform.position - origin, normal) / facing;
                if ((layerMask & 1 << c.gameObject.layer) == 0 || facing == 0 || distance < 0 || distance > maxDistance)
                    continue;
                maxDistance = distance;
                found = true;
                hitInfo = new RaycastHit { point = origin + direction * distance, normal = normal };
            }
            return found;
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
        public Texture texture;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Texture mainTexture;
        public float GetFloat(string name) => floats[name];
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        /// <summary>
        /// Every instance's vertices moved by its matrix, and its triangles shifted, in one mesh.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            var allVertices = new List<Vector3>();
            var allTriangles = new List<int>();
            foreach (CombineInstance c in combine)
            {
                allTriangles.AddRange(c.mesh.triangles.Select(i => i + allVertices.Count));
                allVertices.AddRange(c.mesh.vertices.Select(c.transform.MultiplyPoint3x4));
            }
            vertices = allVertices.ToArray();
            triangles = allTriangles.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        /// <summary>
        /// Here mesh and sharedMesh are one field, unlike Unity, where reading mesh gives a copy of
        /// the shared mesh.
        /// </summary>
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Only logs the object name, parameter and value here, unlike Unity, which sets the
        /// animator parameter; the tests read this log.
        /// </summary>
        public void SetBool(string name, bool value) => Debug.Log($"{gameObject.name} Animator {name} = {value}");
    }

    public class Collider : Component
    {
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;
        /// <summary>
        /// Only logs the clip name here, unlike Unity, which plays the clip.
        /// </summary>
        public void Play() => Debug.Log($"{gameObject.name} plays {clip.name}");
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.UI
{
    internal class Namespace
    {
    }
}
