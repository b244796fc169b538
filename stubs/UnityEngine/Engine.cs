// Stand-in for the Unity engine: its objects, components and behaviours, the player loop that calls the
// behaviours' messages by name each frame, and the scene loading. Not Unity's code: only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public static readonly List<GameObject> escena = new List<GameObject>();//los objetos de la escena cargada
        readonly List<Component> componentes = new List<Component>();
        public string name;
        public string tag = "Untagged";
        public HideFlags hideFlags;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            escena.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => componentes.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => componentes.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => componentes.OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Unity calls Awake on a new component of an active object at once; this stub only creates
        /// and attaches it.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType);
            c.gameObject = this;
            componentes.Add(c);
            return c;
        }

        public static GameObject Find(string name) => escena.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindWithTag(string tag) => escena.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        readonly List<Transform> hijos = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion rotation;

        /// <summary>
        /// worldPositionStays is ignored and localPosition never changes, while Unity with true
        /// recomputes it to keep the world position.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            this.parent?.hijos.Remove(this);
            this.parent = parent;
            parent?.hijos.Add(this);
        }

        public Transform GetChild(int index) => hijos[index];
    }

    public class MonoBehaviour : Component
    {
        internal bool iniciado;
        public void StartCoroutine(IEnumerator routine) => PlayerLoop.Seguir(routine);
    }

    // El bucle de Unity: Start una vez, Update, las corrutinas, OnGUI; cada mensaje por su nombre
    public static class PlayerLoop
    {
        internal static readonly Dictionary<IEnumerator, DateTime> rutinas = new Dictionary<IEnumerator, DateTime>();

        public static List<MonoBehaviour> Behaviours() =>
            GameObject.escena.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();

        public static void RunFrame()
        {
            foreach (var mb in Behaviours().Where(mb => !mb.iniciado))
            {
                mb.iniciado = true;
                Invoke(mb, "Start");
            }
            Call("Update");
            foreach (var rutina in rutinas.Where(r => r.Value <= DateTime.Now).Select(r => r.Key).ToList()) Seguir(rutina);
            GUILayout.labels.Clear();
            Call("OnGUI");
            Input.keysDown.Clear();
        }

        public static void Quit() => Call("OnApplicationQuit");

        public static void Call(string message, params object[] args)
        {
            foreach (var mb in Behaviours()) Invoke(mb, message, args);
        }

        public static void Invoke(MonoBehaviour mb, string message, params object[] args)
        {
            var metodo = Method(mb, message);
            if (metodo != null) Invoke(mb, metodo, args);
        }

        public static MethodInfo Method(MonoBehaviour mb, string name) =>
            mb.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        //una excepción del script se imprime, como en la consola de Unity, y el bucle sigue
        public static void Invoke(MonoBehaviour mb, MethodInfo metodo, params object[] args)
        {
            try { metodo.Invoke(mb, args); }
            catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
        }

        internal static void Seguir(IEnumerator rutina)
        {
            try
            {
                if (rutina.MoveNext())
                {
                    // Any yield other than WaitForSeconds, WaitForEndOfFrame included, resumes in
                    // the next RunFrame before OnGUI; Unity runs WaitForEndOfFrame only at the
                    // frame's end.
                    rutinas[rutina] = DateTime.Now.AddSeconds((rutina.Current as WaitForSeconds)?.segundos ?? 0);
                    return;
                }
            }
            catch (Exception e) { Console.WriteLine(e); }
            rutinas.Remove(rutina);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();//las escenas que registra el anfitrión

        /// <summary>
        /// Builds the new scene at once, while Unity finishes LoadScene in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            GameObject.escena.Clear();
            PlayerLoop.rutinas.Clear();
            builders[sceneName]();
        }
    }
}
