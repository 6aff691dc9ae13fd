// Stand-in for the Unity engine's built-in components and assets; nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        public Color backgroundColor;

        // One world unit per screen pixel, seen from the camera's position.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + position;
        }
    }

    public class Mesh : Object
    {
        public Mesh()
        {
            Clear();
        }

        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public int[] triangles { get; set; }
        public Color[] colors { get; set; }
        public Rect bounds { get; private set; }

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
            colors = new Color[0];
        }

        public void SetVertices(List<Vector3> list) { vertices = list.ToArray(); }
        public void SetTriangles(List<int> list, int submesh) { triangles = list.ToArray(); }
        public void SetUVs(int channel, List<Vector2> list) { uv = list.ToArray(); }
        public void SetColors(List<Color> list) { colors = list.ToArray(); }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = new Rect();
                return;
            }
            float minX = vertices.Min(v => v.x), minY = vertices.Min(v => v.y);
            bounds = new Rect(minX, minY, vertices.Max(v => v.x) - minX, vertices.Max(v => v.y) - minY);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Shader : Object
    {
        static readonly string[] BuiltIn = { "Standard", "Sprites/Default", "Unlit/Transparent", "Hidden/Post FX/Bloom", "Hidden/Post FX/Uber Shader" };

        public static Shader Find(string name)
        {
            var shaders = Engine.Shared(() => BuiltIn.ToDictionary(n => n, n => new Shader { name = n }));
            Shader shader;
            shaders.TryGetValue(name, out shader);
            return shader;
        }

        public static int PropertyToID(string name)
        {
            var ids = Engine.Shared(() => new Dictionary<string, int>());
            int id;
            if (!ids.TryGetValue(name, out id))
                ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader.name;
        }

        public Shader shader { get; set; }

        public void SetFloat(int nameID, float value)
        {
            _floats[nameID] = value;
        }

        public float GetFloat(int nameID)
        {
            float value;
            _floats.TryGetValue(nameID, out value);
            return value;
        }
    }

    public class Renderer : Component
    {
        Material _material;

        public Material material
        {
            get { return _material ?? (_material = new Material(Shader.Find("Standard"))); }
        }
    }

    public class Rigidbody : Component
    {
        Vector3 _torque;

        public Rigidbody()
        {
            maxAngularVelocity = 7f;
        }

        public float maxAngularVelocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            _torque += torque;
        }

        // The physics step: the torque of this frame, as an acceleration, speeds up the spin.
        void LateUpdate()
        {
            var velocity = angularVelocity + _torque * Time.deltaTime;
            var speed = Vector3.Distance(velocity, Vector3.zero);
            angularVelocity = speed > maxAngularVelocity ? velocity * (maxAngularVelocity / speed) : velocity;
            _torque = Vector3.zero;
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Debug.Log("ParticleSystem: " + gameObject.name + " plays");
        }
    }

    public class AudioClip : Object
    { }

    public static class Resources
    {
        internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // Loads a file shipped under the output's Resources/, by its path without extension.
        public static T Load<T>(string path) where T : Object, new()
        {
            var folder = Path.Combine(Folder, Path.GetDirectoryName(path));
            if (!Directory.Exists(folder) || !Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Any())
                return null;
            return new T { name = Path.GetFileName(path) };
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Object.All.OfType<T>().ToArray();
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Handheld: vibrate");
        }
    }

    public class SerializeField : Attribute
    { }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type Type;

        public RequireComponent(Type type)
        {
            Type = type;
        }
    }

    public class ExecuteInEditMode : Attribute
    { }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        { }
    }
}

namespace UnityEngine.UI
{
    // The UI module is not used beyond its namespace; a namespace needs a type to be seen.
    internal static class Module
    { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }
    }

    public static class SceneManager
    {
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            go.scene = scene;
        }
    }
}

namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }
    }
}
