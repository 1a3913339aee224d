// A stand-in for the Unity engine, written to run these scripts here: the frame loop that the host calls,
// time, input and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int frame;

        internal class Routine
        {
            public IEnumerator body;
            public int frame;
            public double due;
        }

        /// <summary>Takes a GameObject out of the running scene, as a template for Instantiate.</summary>
        public static GameObject Prefab(GameObject g)
        {
            scene.Remove(g);
            return g;
        }

        /// <summary>One frame, in Unity's order: time, physics, Start and Update, coroutines, destroys and a scene load.</summary>
        public static void Frame()
        {
            frame++;
            Time.deltaTime = Time.timeScale / 60f;
            Time.now += Time.deltaTime;
            Input.NextFrame();

            foreach (Rigidbody b in Object.FindObjectsOfType<Rigidbody>())
                b.transform.position += b.velocity * Time.deltaTime;
            foreach (NavMeshAgent a in Object.FindObjectsOfType<NavMeshAgent>())
                a.Walk();
            Triggers();

            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours)
                Call(b, "Update");

            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                foreach (Routine r in b.routines.ToArray())
                    if (r.frame < frame && Time.now >= r.due - 1e-6)
                        Resume(b, r);

            foreach ((Object obj, double at) d in doomed.ToArray())
                if (Time.now >= d.at - 1e-6)
                {
                    doomed.Remove(d);
                    Kill(d.obj);
                }
            if (SceneManager.next is int next)
            {
                SceneManager.next = null;
                foreach (GameObject g in scene.ToArray())
                    Kill(g);
                doomed.Clear();
                SceneManager.builders[next]();
            }
        }

        /// <summary>OnTriggerEnter, once when they begin to overlap, to both objects of each pair of colliders
        /// where one is a trigger and one of the two objects has a Rigidbody.</summary>
        static void Triggers()
        {
            Collider[] all = Object.FindObjectsOfType<Collider>();
            var boxes = all.Select(c => c.Box()).ToArray();
            bool[] body = all.Select(c => (bool)c.GetComponent<Rigidbody>()).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if ((a.isTrigger || b.isTrigger) && (body[i] || body[j])
                        && Physics.Overlap(boxes[i], boxes[j]))
                    {
                        now.Add((a, b));
                        if (touching.Contains((a, b))) continue;
                        Send(a.gameObject, "OnTriggerEnter", b);
                        Send(b.gameObject, "OnTriggerEnter", a);
                    }
                }
            touching = now;
        }

        internal static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                scene.Remove(g);
                g.transform.parent = null;
                foreach (Transform c in g.transform.children.ToArray())
                    Kill(c.gameObject);
                g.components.ForEach(c => c.destroyed = true);
            }
            else
                ((Component)obj).gameObject.components.Remove((Component)obj);
        }

        internal static void Resume(MonoBehaviour b, Routine r)
        {
            bool more = false;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Log(e); }
            if (!more)
            {
                b.routines.Remove(r);
                return;
            }
            r.frame = frame;
            r.due = r.body.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
        }

        /// <summary>Calls a message, private or not, on each behaviour of the object that has it.</summary>
        internal static void Send(GameObject g, string message, params object[] args)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                Call(b, message, args);
        }

        static void Call(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { m?.Invoke(b, args); }
            catch (TargetInvocationException e) { Log(e.InnerException); }
        }

        /// <summary>As Unity logs a script's exception, and the frame goes on.</summary>
        static void Log(Exception e) => Console.Error.WriteLine(e);
    }

    public static class Time
    {
        internal static double now;
        public static float timeScale = 1;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
    }

    /// <summary>Reads what the host says is held in this frame.</summary>
    public static class Input
    {
        public static readonly HashSet<string> held = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> before = new HashSet<string>(), pressed = new HashSet<string>();

        internal static void NextFrame()
        {
            pressed = new HashSet<string>(held.Except(before));
            before = new HashSet<string>(held);
        }

        public static float GetAxis(string name) => axes.GetValueOrDefault(name);
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => pressed.Contains(name);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host's builders of the scenes, in build order.</summary>
        public static Action[] builders;
        internal static int? next;

        /// <summary>The load happens at the end of the frame.</summary>
        public static void LoadScene(int buildIndex) => next = buildIndex;
    }
}
