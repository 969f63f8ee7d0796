// Stand-in for the part of Unity that runs a game: the scene and prefab registry the host fills,
// the life calls (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), coroutines, the frame loop,
// scene loading and the end-of-frame Destroy. Not Unity's code; no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    public static class Engine
    {
        public const float frameTime = 1f / 30f;

        public static readonly Dictionary<string, Func<GameObject[]>> scenes = new Dictionary<string, Func<GameObject[]>>();
        public static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        public static string activeScene;
        public static bool quitRequested;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<KeyValuePair<int, Action>> nextFrame = new List<KeyValuePair<int, Action>>();
        internal static AsyncOperation loading;
        internal static int frame;
        internal static double gameTime;
        internal static double realTime;

        public static IList<GameObject> Roots { get { return roots.AsReadOnly(); } }

        // A new start of the game: nothing in the world, time at zero, PlayerPrefs read from the file.
        public static void Reset(string prefsFile)
        {
            roots.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            nextFrame.Clear();
            loading = null;
            activeScene = null;
            quitRequested = false;
            frame = 0;
            gameTime = 0;
            realTime = 0;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            Input.Reset();
            Polymer.PolyBaseApi.Reset();
            Noodle.NoodlePermissionGranter.Reset();
            PlayerPrefs.Load(prefsFile);
        }

        // Unloads the current scene (objects kept with DontDestroyOnLoad stay), builds the new one and wakes it.
        public static void LoadScene(string name)
        {
            foreach (GameObject root in roots.ToArray())
                if (!root.keepOnLoad) DestroyNow(root);
            // An unregistered scene name throws KeyNotFoundException here, after the old roots are
            // already destroyed, while Unity logs an error and keeps the current scene.
            GameObject[] built = scenes[name]();
            roots.AddRange(built);
            activeScene = name;
            foreach (GameObject root in built)
                Activate(root);
        }

        public static void SetPointer(Vector3 position)
        {
            Input.mousePosition = position;
        }

        public static void SetMouseButton(int button, bool held)
        {
            Input.held[button] = held;
        }

        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        internal static void Later(Action action)
        {
            nextFrame.Add(new KeyValuePair<int, Action>(frame, action));
        }

        // One frame: Start for the new behaviours, Update, coroutines, calls left for this frame,
        // scene activation, then the objects destroyed during the frame go.
        public static void Frame()
        {
            frame++;
            // deltaTime is always 1/30 second times timeScale here, unlike Unity, which measures
            // each frame's real length.
            Time.deltaTime = frameTime * Time.timeScale;
            gameTime += Time.deltaTime;
            realTime += frameTime;

            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject root in roots.ToArray())
                CollectLive(root, live);
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in live)
            {
                if (b.started && b.enabled && b.gameObject.activeInHierarchy)
                    Call(b, "Update");
            }

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || frame < c.resumeFrame) continue;
                if ((c.realtime ? realTime : gameTime) + 1e-6 < c.resumeTime) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (KeyValuePair<int, Action> call in nextFrame.ToArray())
            {
                if (call.Key >= frame) continue;
                nextFrame.Remove(call);
                Run(call.Value);
            }

            if (loading != null)
            {
                if (loading.progress < 0.9f)
                {
                    // Progress jumps straight to 0.9 on the first frame here, where Unity raises
                    // it bit by bit as the load goes on.
                    loading.progress = 0.9f;
                }
                else if (loading.allowSceneActivation)
                {
                    AsyncOperation op = loading;
                    loading = null;
                    LoadScene(op.sceneName);
                    op.progress = 1f;
                }
            }

            while (destroyQueue.Count > 0)
            {
                GameObject go = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (!go.destroyed) DestroyNow(go);
            }
            Input.EndFrame();
        }

        private static void CollectLive(GameObject go, List<MonoBehaviour> live)
        {
            if (!go.active) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && b.awoken) live.Add(b);
            foreach (Transform child in go.transform.children.ToArray())
                CollectLive(child.gameObject, live);
        }

        // Called after an object's activeInHierarchy may have changed.
        internal static void Changed(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        // First activation calls Awake then OnEnable, component by component, in hierarchy order; later ones OnEnable.
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b)) continue;
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                if (b.enabled && !b.enableCalled && go.activeInHierarchy)
                {
                    b.enableCalled = true;
                    Call(b, "OnEnable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                Activate(child.gameObject);
        }

        // OnDisable for what was enabled; deactivation stops the coroutines.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b)) continue;
                foreach (Coroutine co in coroutines)
                    if (co.owner == b) co.done = true;
                if (b.enableCalled)
                {
                    b.enableCalled = false;
                    Call(b, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) Deactivate(child.gameObject);
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.activeInHierarchy) Deactivate(go);
            List<GameObject> all = new List<GameObject>();
            CollectAll(go, all);
            foreach (GameObject g in all) g.destroyed = true;
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            else roots.Remove(go);
        }

        private static void CollectAll(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children)
                CollectAll(child.gameObject, all);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine '" + methodName + "' couldn't be started because the game object '" + owner.name + "' is inactive!");
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs a coroutine to its next yield and sets when it goes on.
        private static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return;
            }
            object y = c.routine.Current;
            c.resumeFrame = frame + 1;
            c.resumeTime = 0;
            c.realtime = false;
            // Any other yielded value, a Coroutine or AsyncOperation included, resumes on the next
            // frame here, while Unity waits for that coroutine or operation to finish.
            if (y is WaitForSeconds w)
            {
                c.resumeTime = gameTime + w.seconds;
            }
            else if (y is WaitForSecondsRealtime r)
            {
                c.realtime = true;
                c.resumeTime = realTime + r.seconds;
            }
        }

        private static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return;
            // The return value is dropped, so a Start written as an IEnumerator never runs its
            // body here, whereas Unity runs it as a coroutine.
            Run(() => m.Invoke(b, null));
        }

        // An exception is logged and the frame goes on, as in Unity.
        public static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
