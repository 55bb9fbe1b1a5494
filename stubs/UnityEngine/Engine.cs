// Stand-in for Unity's engine (UnityEngine): the player loop. Not part of Unity's API: the host
// (the example, the tests) runs frames with Engine.Run and empties the scene with Engine.Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // A frame is a fixed 0.02 s.
        const double FrameTime = 0.02;
        const double Epsilon = 1e-6;
        const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(Object target, double at)> destroys = new List<(Object, double)>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> found = new Dictionary<(Type, string, bool), MethodInfo>();
        static double now;
        internal static int frameCount;

        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float rate;
        }

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double at;
            public int frame;
            public bool dead;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Reset()
        {
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
            started.Clear();
            DG.Tweening.Tweens.Clear();
            now = 0;
            frameCount = 0;
            Time.time = 0f;
            Time.timeScale = 1f;
        }

        static void Frame()
        {
            frameCount++;
            double delta = FrameTime * Time.timeScale;
            now += delta;
            Time.time = (float)now;
            Time.deltaTime = (float)delta;

            var behaviours = objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => !started.Contains(b)))
            {
                if (Receives(behaviour))
                {
                    started.Add(behaviour);
                    // Start is the only setup message sent here; Unity also calls Awake and
                    // OnEnable when a behaviour is added or its object is activated.
                    Call(behaviour, "Start", null);
                }
            }
            // FixedUpdate runs exactly once per frame here, even at Time.timeScale 0; Unity runs
            // it once for each fixed step that fits in the scaled time, so not at all while time
            // is stopped.
            foreach (var message in new[] { "FixedUpdate", "Update" })
            {
                foreach (var behaviour in behaviours.Where(started.Contains))
                {
                    if (Receives(behaviour))
                    {
                        Call(behaviour, message, null);
                    }
                }
            }

            foreach (var routine in routines.ToList())
            {
                if (!routine.dead && frameCount >= routine.frame && now >= routine.at - Epsilon)
                {
                    Step(routine);
                }
            }
            routines.RemoveAll(r => r.dead);

            foreach (var invocation in invokes.ToList())
            {
                if (invokes.Contains(invocation) && now >= invocation.at - Epsilon)
                {
                    if (invocation.rate < 0f)
                    {
                        invokes.Remove(invocation);
                    }
                    else
                    {
                        invocation.at += invocation.rate;
                    }
                    if (!Call(invocation.owner, invocation.method, null))
                    {
                        Console.Error.WriteLine($"Trying to Invoke method: {invocation.owner.GetType().Name}.{invocation.method} couldn't be called.");
                    }
                }
            }

            DG.Tweening.Tweens.Update(delta, FrameTime);

            foreach (var due in destroys.Where(d => now >= d.at - Epsilon).ToList())
            {
                destroys.Remove(due);
                Kill(due.target);
            }
        }

        // Only active objects' enabled behaviours get messages.
        static bool Receives(MonoBehaviour behaviour) =>
            behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        // Calls a method of the behaviour by name, with the argument where it takes one.
        internal static bool Call(MonoBehaviour behaviour, string name, object argument)
        {
            var key = (behaviour.GetType(), name, argument != null);
            if (!found.TryGetValue(key, out var method))
            {
                found[key] = method = key.Item1.GetMethods(Methods)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= (key.Item3 ? 1 : 0));
            }
            if (method == null)
            {
                return false;
            }
            var arguments = method.GetParameters().Length == 0 ? null : new[] { argument };
            method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            return true;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds its time.
        static void Step(Routine routine)
        {
            if (!routine.owner || !routine.body.MoveNext())
            {
                routine.dead = true;
                return;
            }
            routine.frame = frameCount + 1;
            routine.at = now + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        // Coroutines stop when their object is deactivated.
        internal static void StopInactiveCoroutines()
        {
            foreach (var routine in routines.Where(r => !r.owner || !r.owner.gameObject.activeInHierarchy))
            {
                routine.dead = true;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = now + time, rate = rate });
        }

        // Destroy takes effect at the end of the frame once the delay is over.
        internal static void Destroy(Object target, float delay)
        {
            if (target)
            {
                destroys.Add((target, now + delay));
            }
        }

        static void Kill(Object target)
        {
            if (!target)
            {
                return;
            }
            if (target is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToList())
                {
                    Kill(child.gameObject);
                }
                foreach (var component in gameObject.components.ToList())
                {
                    Kill(component);
                }
                gameObject.transform.SetParent(null);
                objects.Remove(gameObject);
            }
            else if (target is Component component)
            {
                component.gameObject.components.Remove(component);
                invokes.RemoveAll(i => (object)i.owner == component);
                foreach (var routine in routines.Where(r => (object)r.owner == component))
                {
                    routine.dead = true;
                }
            }
            target.destroyed = true;
        }

        // Instantiate: copies the object, its children and its components' field values; fields
        // that point inside the copied tree point at the copies.
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = CopyTree(original, copies);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    // Every instance field is copied here, private and non-serialized ones too;
                    // Unity's Instantiate carries over only serialized fields.
                    foreach (var field in type.GetFields(Methods | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(pair.Key);
                        field.SetValue(pair.Value, value is Object o && copies.TryGetValue(o, out var mapped) ? mapped : value);
                    }
                }
            }
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag, isStatic = original.isStatic, activeSelf = original.activeSelf };
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                copies[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (var child in original.transform.children)
            {
                CopyTree(child.gameObject, copies).transform.SetParent(copy.transform);
            }
            return copy;
        }
    }
}
