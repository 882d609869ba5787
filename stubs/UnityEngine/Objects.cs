// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Transform, MonoBehaviour).
// The scene file is not shipped: an object asked for by name, path or child index is created when missing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed;
            bool yNull = ReferenceEquals(y, null) || y.destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name;

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject can be cloned here. Clone copies just the name, tag, active flag,
            // local position, local scale and children; Unity's Instantiate also copies components
            // and rotation.
            GameObject copy = Clone((GameObject)(Object)original);
            copy.name = original.name + "(Clone)";
            copy.transform.parent = parent;
            return (T)(Object)copy;
        }

        static GameObject Clone(GameObject original)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (Transform child in original.transform.children)
                Clone(child.gameObject).transform.parent = copy.transform;
            return copy;
        }

        /// <summary>
        /// Destruction happens at once, with OnDestroy sent during this call; Unity defers it to
        /// the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                GameObject.roots.Remove(gameObject);
                DestroyTree(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                DestroyComponent(component);
            }
        }

        static void DestroyTree(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.children.ToArray())
                DestroyTree(child.gameObject);
            gameObject.transform.children.Clear();
            foreach (Component component in gameObject.components.ToArray())
                DestroyComponent(component);
            gameObject.destroyed = true;
        }

        static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                Host.Send(behaviour, "OnDestroy");
                Host.behaviours.Remove(behaviour);
            }
            component.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive objects and disabled behaviours are returned too, whereas Unity leaves out
        /// inactive objects by default.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.All().SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            AddComponent<Transform>();
            if (inScene)
                roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Host.behaviours.Add(behaviour);
            return component;
        }

        /// <summary>
        /// A missing component is added and returned, where Unity returns null, so a null check on
        /// the result never fires.
        /// </summary>
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault() ?? AddComponent<T>();

        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();


        // Every object of the scene, parents before their children.
        internal static IEnumerable<GameObject> All()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject gameObject in root.transform.Tree())
                    yield return gameObject;
        }

        /// <summary>
        /// Inactive objects match too, and only by exact name; Unity finds active objects only and
        /// also accepts a slash-separated path.
        /// </summary>
        public static GameObject Find(string name)
        {
            GameObject found = All().FirstOrDefault(g => g.name == name);
            if (found != null)
                return found;
            GameObject created = new GameObject(name);
            created.transform.parent = Canvas();
            return created;
        }

        // The scene's objects stand under one canvas, as the UI of the real scene does.
        static Transform Canvas()
        {
            GameObject canvas = roots.FirstOrDefault(g => g.name == "Canvas");
            return (canvas ?? new GameObject("Canvas")).transform;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => All().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        /// <summary>
        /// The object itself and all its descendants are searched, inactive ones included; Unity
        /// skips inactive ones unless asked.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component =>
            transform.Tree().SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }
        public int childCount => children.Count;

        public Transform parent
        {
            get => _parent;
            set
            {
                if ((object)_parent != null)
                    _parent.children.Remove(this);
                else
                    GameObject.roots.Remove(gameObject);
                _parent = value;
                if ((object)value != null)
                    value.children.Add(this);
                else if (!gameObject.destroyed)
                    GameObject.roots.Add(gameObject);
            }
        }

        // World position: the local positions summed up the parents.
        public Vector3 position => (object)_parent == null ? localPosition : _parent.position + localPosition;

        public Transform GetChild(int index)
        {
            while (children.Count <= index)
                new GameObject(string.Format("{0} {1}", name, children.Count)).transform.parent = this;
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = current.children.FirstOrDefault(c => c.name == part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.parent = current;
                }
                current = next;
            }
            return current;
        }

        public void Rotate(float x, float y, float z) => localEulerAngles += new Vector3(x, y, z);

        internal IEnumerable<GameObject> Tree()
        {
            yield return gameObject;
            foreach (Transform child in children.ToArray())
                foreach (GameObject gameObject in child.Tree())
                    yield return gameObject;
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal double resumeTime;
        internal int resumeFrame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine, owner = this };
            if (Host.Step(coroutine))
                Host.coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) => Host.coroutines.RemoveAll(c => c.routine == routine);

        public void StopCoroutine(Coroutine routine) => Host.coroutines.Remove(routine);

        public void Invoke(string methodName, float time)
        {
            MethodInfo method = Host.Method(GetType(), methodName);
            Host.invokes.Add((Time.now + time, this, method));
        }

        public static void print(object message) => Debug.Log(message);
    }

    // The host's side of the stand-in: what Unity's player loop and input system do, driven by the example and the tests.
    public static class Host
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(double time, MonoBehaviour owner, MethodInfo method)> invokes = new List<(double, MonoBehaviour, MethodInfo)>();
        static readonly Queue<Action> posted = new Queue<Action>();
        static int frame;

        public const float FrameTime = 1f / 60f;

        // Exceptions that behaviours threw and the loop caught and logged, as Unity does.
        public static readonly List<Exception> Errors = new List<Exception>();

        // Queues an action from any thread; it runs on the main thread in the next frame.
        public static void Post(Action action)
        {
            lock (posted)
                posted.Enqueue(action);
        }

        public static void Frame(float deltaTime = FrameTime)
        {
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            frame++;

            while (true)
            {
                Action action;
                lock (posted)
                {
                    if (posted.Count == 0)
                        break;
                    action = posted.Dequeue();
                }
                Run(action);
            }

            // Only Start, Update, OnDestroy and OnApplicationQuit are ever sent. Unity also sends
            // Awake and OnEnable, which never run here, and Start waits for the next Frame call
            // after AddComponent.
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (!behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
                    Send(behaviour, "Update");

            foreach (var invoke in invokes.Where(i => i.time <= Time.now).ToArray())
            {
                invokes.Remove(invoke);
                if (!invoke.owner.destroyed)
                    Run(() => invoke.method.Invoke(invoke.owner, null));
            }

            foreach (Coroutine coroutine in coroutines.ToArray())
                if (coroutines.Contains(coroutine) && frame >= coroutine.resumeFrame && Time.now >= coroutine.resumeTime - 1e-6)
                    if (coroutine.owner.destroyed || !Step(coroutine))
                        coroutines.Remove(coroutine);

            Input.EndFrame();
        }

        // Runs frames for the given simulated seconds.
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
                Frame();
        }

        // Keys pressed together in one frame, released after it.
        public static void Press(params KeyCode[] keys)
        {
            foreach (KeyCode key in keys)
                Input.down.Add(key);
            Frame();
        }

        // A touch or mouse click at screen pixels (origin bottom-left) in one frame.
        public static void Shoot(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseDown = true;
            Frame();
        }

        // Text typed into the selected input field, then Enter. As in Unity, selecting the field selected all
        // of its text, so the first character typed replaces it.
        public static void Type(string text)
        {
            UI.InputField field = EventSystems.EventSystem.currentSelectedGameObject?.GetComponent<UI.InputField>();
            if (field != null)
            {
                for (int i = 1; i <= text.Length; i++)
                    field.text = text.Substring(0, i);
                Input.down.Add(KeyCode.Return);
                Run(() => field.onEndEdit.Invoke(field.text));
            }
            Frame();
        }

        // Sends OnApplicationQuit to every behaviour, then unloads the scene.
        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                Send(behaviour, "OnApplicationQuit");
            foreach (GameObject root in GameObject.roots.ToArray())
                Object.Destroy(root);
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            lock (posted)
                posted.Clear();
            EventSystems.EventSystem.currentSelectedGameObject = null;
        }

        internal static bool Step(Coroutine coroutine)
        {
            bool more = false;
            Run(() => more = coroutine.routine.MoveNext());
            if (!more)
                return false;
            coroutine.resumeFrame = frame + 1;
            // Any yielded value other than WaitForSeconds, a nested coroutine included, resumes
            // one frame later; Unity waits for such objects to finish.
            coroutine.resumeTime = coroutine.routine.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
            return true;
        }

        internal static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = Method(behaviour.GetType(), message);
            if (method != null)
                Run(() => method.Invoke(behaviour, null));
        }

        internal static MethodInfo Method(System.Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if (method != null)
                    return method;
            }
            return null;
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Errors.Add(inner);
                Debug.LogException(inner);
            }
        }
    }
}
