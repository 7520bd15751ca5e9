// A stand-in for the Unity engine (no rendering): objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [NonSerialized] internal readonly int id = ++lastId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object reads as null, as in Unity.
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => id;

        public static void Destroy(Object obj) => EngineHost.Destroy(obj);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => EngineHost.Instantiate(original, position, rotation);
        public static T FindObjectOfType<T>() where T : Object => EngineHost.LiveComponents<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform => (Transform)components[0];

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            var transformType = Array.Find(types, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            Attach(transformType);
            EngineHost.objects.Add(this);
            foreach (var type in types.Where(t => t != transformType)) AddComponent(type);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parentTransform is null || transform.parentTransform.gameObject.activeInHierarchy);

        /// <summary>
        /// Matches the whole name only. Unity's Find also reads a name that contains '/' as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => EngineHost.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);

        public void SetActive(bool value)
        {
            var wasActive = activeInHierarchy;
            activeSelf = value;
            Refresh(wasActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = Attach(type);
            if (activeInHierarchy && component is MonoBehaviour behaviour) EngineHost.Wake(new List<MonoBehaviour> { behaviour });
            return component;
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Wakes (Awake, OnEnable) or puts to sleep (OnDisable) what a change of activity reaches.
        internal void Refresh(bool wasActive)
        {
            if (wasActive == activeInHierarchy) return;
            var behaviours = new List<MonoBehaviour>();
            EngineHost.Collect(transform, behaviours, false);
            if (wasActive) EngineHost.Sleep(behaviours);
            else EngineHost.Wake(behaviours);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();

        /// <summary>
        /// Walks every ancestor whether or not it is active. Unity's overload without
        /// includeInactive returns components only from active game objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parentTransform)
            {
                var found = t.owner.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (owner.activeInHierarchy) EngineHost.Collect(transform, found, false);
            return found.ToArray();
        }
    }

    public class MonoBehaviour : Component
    {
        [NonSerialized] internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => EngineHost.routines.RemoveAll(r => r.routine == routine);
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 up => rotation * new Vector3(0, 1, 0);

        internal Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        Vector3 InverseTransformPoint(Vector3 point) => Vector3.Scale(Quaternion.Inverse(rotation) * (point - position), Vector3.Inverse(lossyScale));

        public void Translate(Vector3 translation) => position += rotation * translation;

        // Setting the parent keeps the world position, rotation and scale.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var wasActive = gameObject.activeInHierarchy;
                var (worldPosition, worldRotation, worldScale) = (position, rotation, lossyScale);
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                rotation = worldRotation;
                position = worldPosition;
                localScale = value is null ? worldScale : Vector3.Scale(worldScale, Vector3.Inverse(value.lossyScale));
                gameObject.Refresh(wasActive);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        internal bool IsAncestorOf(Transform other)
        {
            for (var t = other.parentTransform; t is not null; t = t.parentTransform)
                if (t == this) return true;
            return false;
        }
    }
}
