// Stand-in for Unity's engine (UnityEngine): Object, GameObject, Component, Behaviour and
// MonoBehaviour, with the members the scripts call and the host surface that Unity's scene
// would be (new GameObject, AddComponent, SendMessage).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object is false and equal to null, as in Unity.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be passed here, because any other Object fails the cast;
            // Unity's Instantiate also accepts a component and returns the matching component of
            // the copy.
            return (T)(Object)Engine.Clone((GameObject)(Object)original, position, rotation);
        }

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        public bool isStatic;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;

        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (!value)
            {
                Engine.StopInactiveCoroutines();
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        // Delivers a message, such as OnTriggerEnter with the other object's Collider, to each
        // behaviour of this object that has the method.
        public void SendMessage(string methodName, object value)
        {
            // A message that no behaviour has is dropped silently here; Unity's SendMessage logs
            // an error by default when nothing receives it.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }

        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.Invoke(this, methodName, time, repeatRate);

        public void CancelInvoke(string methodName) =>
            Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public static void print(object message) => System.Console.WriteLine(message);
    }
}
