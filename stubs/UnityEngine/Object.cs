// Stand-in for the Unity engine: objects, components, the transform and the messages sent to scripts.
// Written from what the scripts in src/ call; not Unity's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // A destroyed object compares equal to null and tests false, as in Unity.
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => a is null ? Dead(b) : b is null ? Dead(a) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static GameObject Instantiate(GameObject original) => Instantiate(original, original.transform.position, Quaternion.identity);

        // Clones the object into the running scene: each component's public fields copied, then the clone's Awake at once.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
            SceneManager.objects.Add(clone);
            clone.transform.position = position;
            foreach (var component in original.components.Skip(1))
            {
                var copy = clone.Add((Component)Activator.CreateInstance(component.GetType()));
                foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    field.SetValue(copy, field.GetValue(component));
            }
            foreach (var behaviour in clone.components.OfType<MonoBehaviour>().ToList())
                if (!clone.destroyed)
                    Send(behaviour, "Awake");
            return clone;
        }

        // At the end of the frame, or once the delay has passed.
        public static void Destroy(Object obj, float t = 0f) => SceneManager.destroys.Add((obj, Time.time + t));

        public static void DestroyImmediate(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToList())
                    DestroyImmediate(child.gameObject);
                foreach (var component in gameObject.components)
                    component.destroyed = true;
                SceneManager.objects.Remove(gameObject);
            }
        }

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        // The components of the active objects of the running scene.
        public static T[] FindObjectsOfType<T>() => GameObject.Active().SelectMany(o => o.components.OfType<T>()).ToArray();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Calls the script's method of that name, public or private, if it has one.
        internal static void Send(Component target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        // An object made while a scene is being built belongs to it; one made at any other time is a prefab,
        // in no scene: never updated or found, and kept through loads.
        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (SceneManager.building)
                SceneManager.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal static IEnumerable<GameObject> Active() => SceneManager.objects.Where(o => o.activeInHierarchy);

        public static GameObject Find(string name) => Active().FirstOrDefault(o => o.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Active().FirstOrDefault(o => o.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active().Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs to the first yield at once, then resumes once a frame after Update.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                SceneManager.coroutines.Add((this, routine));
        }
    }

    // World position and z rotation; a child keeps its place relative to its parent, turning with it.
    public class Transform : Component
    {
        Vector3 localPosition;
        float localAngle;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + Turn(localPosition, parent.angle);
            set => localPosition = parent is null ? value : Turn(value - parent.position, -parent.angle);
        }

        // Degrees about z, never wrapped.
        internal float angle
        {
            get => (parent is null ? 0f : parent.angle) + localAngle;
            set => localAngle = value - (parent is null ? 0f : parent.angle);
        }

        public Vector3 eulerAngles
        {
            set => angle = value.z;
        }

        public void SetParent(Transform newParent)
        {
            Vector3 keptPosition = position;
            float keptAngle = angle;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = keptPosition;
            angle = keptAngle;
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            float radians = degrees * MathF.PI / 180f, cos = MathF.Cos(radians), sin = MathF.Sin(radians);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }
}
