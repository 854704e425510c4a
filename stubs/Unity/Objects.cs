// Stand-in for UnityEngine's object model: GameObjects, components, behaviours and the transform tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, == is not overloaded, so a destroyed object still differs from null;
    /// TweenRunner.Play checks scene membership instead.
    /// </summary>
    public class Object
    {
        private string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            var prefab = original as GameObject ?? (original as Component)?.gameObject;
            // Unity clones the original as it is now; this rebuilds it from prefabSpec, losing any
            // changes made since loading.
            var copy = Resources.Build(prefab.name, prefab.prefabSpec, false);
            return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
        }

        public static Object[] FindObjectsOfType(Type type) =>
            GameObject.scene.SelectMany(go => go.components).Where(type.IsInstanceOfType).ToArray();

        /// <summary>
        /// Removal is immediate and no OnDestroy runs, where Unity destroys at the end of the frame
        /// and calls it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                go.MarkDestroyed();
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                EngineLoop.behaviours.Remove(component as MonoBehaviour);
            }
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isAsset;
        internal JObject prefabSpec;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            isAsset = Resources.loadingAsset;
            transform = new RectTransform();
            Attach(transform);
            if (!isAsset)
            {
                scene.Add(this);
            }
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            Attach(component);
            if (component is MonoBehaviour behaviour && !isAsset)
            {
                EngineLoop.behaviours.Add(behaviour);
                // Awake runs here even on an inactive object; Unity defers it until the object is
                // first activated.
                EngineLoop.Call(behaviour, "Awake");
            }

            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public IEnumerable<Component> GetComponents() => components;

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal void MarkDestroyed()
        {
            scene.Remove(this);
            foreach (var behaviour in components.OfType<MonoBehaviour>())
            {
                EngineLoop.behaviours.Remove(behaviour);
            }

            foreach (var child in transform.children.ToList())
            {
                child.gameObject.MarkDestroyed();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Coroutine
    {
        internal readonly IEnumerator routine;
        internal float wait;
        internal Coroutine(IEnumerator routine) { this.routine = routine; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<(string method, float time)> invokes = new List<(string, float)>();
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public void Invoke(string methodName, float time) => invokes.Add((methodName, time));

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            if (EngineLoop.Resume(coroutine))
            {
                coroutines.Add(coroutine);
            }

            return coroutine;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localPosition { get; set; }
        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            // Local values are kept as they are; Unity's SetParent(Transform) keeps the world
            // pose, changing localPosition and localScale.
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];

        public void SetAsFirstSibling()
        {
            parent.children.Remove(this);
            parent.children.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            parent.children.Remove(this);
            parent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    /// <summary>
    /// The frame loop of this stand-in: Step runs one frame of the given length.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        public static void Clear()
        {
            behaviours.Clear();
            GameObject.scene.Clear();
            DG.Tweening.TweenRunner.running.Clear();
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (var behaviour in behaviours.ToList())
            {
                if (!behaviours.Contains(behaviour))
                {
                    continue;
                }

                RunInvokes(behaviour, deltaTime);
                if (!behaviour.enabled || !behaviour.gameObject.activeInHierarchy)
                {
                    // Coroutines are cleared when enabled is false too; Unity stops them only when
                    // the object is deactivated or the behaviour destroyed.
                    behaviour.coroutines.Clear();
                    continue;
                }

                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }

                Call(behaviour, "Update");
                // The list is taken after Update, so a coroutine started in Start or Update passes
                // its first yield null in that same frame, a frame before Unity would resume it.
                foreach (var coroutine in behaviour.coroutines.ToList())
                {
                    coroutine.wait -= deltaTime;
                    if (coroutine.wait <= 0 && !Resume(coroutine))
                    {
                        behaviour.coroutines.Remove(coroutine);
                    }
                }
            }
        }

        private static void RunInvokes(MonoBehaviour behaviour, float deltaTime)
        {
            for (int i = 0; i < behaviour.invokes.Count; i++)
            {
                var (method, time) = behaviour.invokes[i];
                behaviour.invokes[i] = (method, time - deltaTime);
            }

            foreach (var due in behaviour.invokes.Where(invoke => invoke.time <= 0).ToList())
            {
                behaviour.invokes.Remove(due);
                Call(behaviour, due.method);
            }
        }

        internal static bool Resume(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                return false;
            }

            coroutine.wait = coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0;
            return true;
        }

        internal static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType()
                .GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(behaviour, null);
        }
    }
}
