// Stand-in for the Unity engine (UnityEngine), not Unity's code: the frame loop, coroutines, time
// and scene loading. Engine is the stand-in's own driver, called by the start and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static AsyncOperation pending;
        internal static int buildIndex;
        internal static long frameCount;

        /// <summary>
        /// Starts afresh, as a new run of the program: no objects, the clocks at 0.
        /// </summary>
        public static void Reset()
        {
            objects.ToList().ForEach(Object.Destroy);
            routines.Clear();
            pending = null;
            Time.time = Time.timeSinceLevelLoad = Time.realtime = 0;
            Time.timeScale = AudioListener.volume = 1;
        }

        /// <summary>
        /// One frame: game time moves by step times Time.timeScale, real time by step.
        /// </summary>
        public static void Frame(float step)
        {
            if (pending != null && pending.allowSceneActivation)
            {
                AsyncOperation load = pending;
                pending = null;
                SceneManager.LoadScene(load.sceneBuildIndex);
                load.isDone = true;
            }
            frameCount++;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.realtime += step;
            foreach (Component c in Live())
                if (!c.awake && c.gameObject.activeInHierarchy)
                    Wake(c);
            foreach (Component c in Live())
                if (!c.started && On(c))
                {
                    c.started = true;
                    if (Call(c, "Start") is IEnumerator routine)
                        ((MonoBehaviour)c).StartCoroutine(routine);
                }
            foreach (Component c in Live())
                if (c.started && On(c))
                    Call(c, "Update");
            foreach (Routine r in routines.ToList())
                if (routines.Contains(r) && r.Ready)
                    r.Advance();
            foreach (Component c in Live())
                if (c.started && On(c))
                    Call(c, "LateUpdate");
        }

        static List<Component> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

        static bool On(Component c) => c.awake && c.gameObject.activeInHierarchy && !(c is Behaviour b && !b.enabled);

        static void Wake(Component c)
        {
            c.awake = true;
            Call(c, "Awake");
            if (On(c))
                Call(c, "OnEnable");
        }

        internal static void Switch(Component c, bool on)
        {
            if (on && !c.awake)
                Wake(c);
            else if (c.awake && !(c is Behaviour b && !b.enabled))
                Call(c, on ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// Calls a lifecycle method found by name, private ones too. An exception is logged and
        /// the frame goes on, as in Unity.
        /// </summary>
        internal static object Call(object target, string method)
        {
            MethodInfo found = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                return found?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
                return null;
            }
        }
    }

    internal class Routine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        object wait;
        long frame;

        /// <summary>
        /// A yielded Coroutine is done at once here, whereas Unity waits for that coroutine to
        /// finish. Any other yielded value waits one frame.
        /// </summary>
        internal bool Ready => wait is YieldInstruction instruction ? instruction.Done : Engine.frameCount > frame;

        internal void Advance()
        {
            if (body.MoveNext())
            {
                wait = body.Current;
                frame = Engine.frameCount;
            }
            else
            {
                Engine.routines.Remove(this);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        internal static float realtime;
    }

    public class YieldInstruction
    {
        internal virtual bool Done => true;
    }

    public sealed class Coroutine : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        readonly float end;
        public WaitForSeconds(float seconds) { end = Time.time + seconds; }
        internal override bool Done => Time.time >= end;
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        readonly float end;
        public WaitForSecondsRealtime(float time) { end = Time.realtime + time; }
        internal override bool Done => Time.realtime >= end;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        internal int sceneBuildIndex;
        internal override bool Done => isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.buildIndex };

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, then raises sceneLoaded.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // Here the old objects are destroyed and sceneLoaded is raised before this method
            // returns. In Unity, LoadScene completes on the next frame.
            foreach (GameObject o in Engine.objects.ToList())
                if (o.transform.parent == null && !o.kept)
                    Object.Destroy(o);
            Engine.buildIndex = sceneBuildIndex;
            Time.timeSinceLevelLoad = 0;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        /// <summary>
        /// Loads on the frame after allowSceneActivation is true.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Engine.pending = new AsyncOperation { sceneBuildIndex = sceneBuildIndex };
        }
    }
}
