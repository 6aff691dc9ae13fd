// Stand-in for the Unity engine's object model: objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        // Every live object, in creation order; the player loop and the searches walk it.
        internal static readonly List<Object> All = new List<Object>();

        bool _destroyed;

        public string name;
        public HideFlags hideFlags;

        public Object()
        {
            All.Add(this);
        }

        public static void Destroy(Object obj)
        {
            if (obj)
                obj.OnDestroyed();
        }

        internal virtual void OnDestroyed()
        {
            _destroyed = true;
            All.Remove(this);
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj._destroyed;
        }

        // As in the engine, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        Scene _scene;

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            AddComponent(typeof(Transform));
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; }

        internal bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Scene scene
        {
            get { return transform.parent == null ? _scene : transform.parent.gameObject.scene; }
            internal set { _scene = value; }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.Type) == null)
                    AddComponent(required.Type);

            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            var newTransform = component as Transform;
            if (newTransform != null)
            {
                // A RectTransform takes the place of the plain Transform, as in the engine.
                if (transform != null)
                {
                    newTransform.SetParent(transform.parent);
                    Components.Remove(transform);
                    Object.Destroy(transform);
                }
                transform = newTransform;
            }
            Components.Add(component);
            Engine.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            foreach (var component in Components)
                if (component && type.IsInstanceOfType(component))
                    return component;
            return null;
        }

        internal override void OnDestroyed()
        {
            base.OnDestroyed();
            foreach (var child in transform.Children.ToArray())
                Destroy(child.gameObject);
            foreach (var component in Components.ToArray())
                Destroy(component);
        }
    }

    public class Component : Object
    {
        internal bool Started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal override void OnDestroyed()
        {
            base.OnDestroyed();
            Engine.Send(this, "OnDestroy");
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();

        public Transform()
        {
            localScale = Vector3.one;
        }

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; }
        public Vector3 localEulerAngles { get; set; }

        Vector3 lossyScale
        {
            get
            {
                var scale = parent == null ? Vector3.one : parent.lossyScale;
                return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.ToWorld(localPosition); }
            set { localPosition = parent == null ? value : parent.worldToLocalMatrix.MultiplyVector(value - parent.position); }
        }

        Vector3 ToWorld(Vector3 v)
        {
            var scale = lossyScale;
            return new Vector3(v.x * scale.x, v.y * scale.y, v.z * scale.z);
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                var scale = lossyScale;
                return new Matrix4x4 { scale = new Vector3(1f / scale.x, 1f / scale.y, 1f / scale.z) };
            }
        }

        public void SetParent(Transform newParent)
        {
            if (parent != null)
                parent.Children.Remove(this);
            parent = newParent;
            if (parent != null)
                parent.Children.Add(this);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localEulerAngles += new Vector3(xAngle, yAngle, zAngle);
        }

        public void Translate(float x, float y, float z)
        {
            localPosition += new Vector3(x, y, z);
        }
    }

    public class RectTransform : Transform
    {
        // The stand-in keeps the rect as set; it does not lay out anchors.
        public Rect rect { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
    }
}
