// A plain stand-in for the Unity engine (not the engine): objects, components, behaviours and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return o is not null && !o.destroyed;
        }

        /// <summary>Deferred to the end of the frame, as the engine does.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is not null)
                PlayerLoop.destroyQueue.Add(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject can be copied; a component passed in fails this cast, whereas
            // Unity copies the component's object and returns the copied component.
            var copy = CopyTree((GameObject)(Object)original, map);
            foreach (var pair in map)
                if (pair.Key is Component source)
                    CopyFields(source, pair.Value, map);
            copy.name = original.name + "(Clone)";
            return (T)(Object)copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Instantiate(original);
            var transform = ((GameObject)(Object)copy).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return PlayerLoop.Active().SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Skip(1))
                map[component] = copy.AddComponent(component.GetType());
            foreach (Transform child in original.transform)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>Copies every field but the engine's own bookkeeping; references into the copied tree
        /// point at the copies.</summary>
        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            // Private fields are copied even without SerializeField, and lists and other
            // collections are shared rather than copied, so references inside them are not
            // remapped; Unity copies only serialized fields and gives the clone its own lists.
            for (var type = source.GetType(); type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsDefined(typeof(NonSerializedAttribute)))
                        field.SetValue(target, Remap(field.GetValue(source), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is not Array array)
                return value;
            array = (Array)array.Clone();
            for (int i = 0; i < array.Length; i++)
                if (array.GetValue(i) is Object element)
                    array.SetValue(Remap(element, map), i);
            return array;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// Any string is accepted as a tag, whereas Unity rejects a tag not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        internal bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            PlayerLoop.roots.Add(this);
            foreach (var type in components)
                if (type != typeof(RectTransform))
                    AddComponent(type);
        }

        void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity also calls OnEnable or OnDisable on the object's
            // scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            // Only a whole name matches; Unity also accepts a path with slashes.
            return PlayerLoop.Active().FirstOrDefault(go => go.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return PlayerLoop.Active().Where(go => go.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return Owner; } }
        public Transform transform { get { return Owner.transform; } }
        public string tag { get { return Owner.tag; } }

        public T GetComponent<T>() where T : Component
        {
            return Owner.GetComponent<T>();
        }

        /// <summary>As the engine: a destroyed component no longer reaches its object.</summary>
        GameObject Owner
        {
            get
            {
                if (destroyed)
                    throw new InvalidOperationException("The " + GetType().Name + " has been destroyed but is still accessed.");
                return owner;
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.Resume(new PlayerLoop.Routine { owner = this, body = routine });
        }

        /// <summary>Calls the method, private ones too, after time seconds and then every repeatRate
        /// seconds of scaled time.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.invokes.Add(new PlayerLoop.Repeat { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public static void print(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
