// Stand-in for the engine (Unity): the objects in play, the frame loop that sends the scripts their
// messages by name, the 2D trigger pass, Destroy at the end of the frame and Invoke.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject> ();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)> ();
        static readonly HashSet<GameObject> doomed = new HashSet<GameObject> ();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo> ();
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)> ();
        static int frame;
        static bool inFrame;

        // An empty scene at time 0.
        public static void Clear ()
        {
            objects.Clear ();
            invokes.Clear ();
            doomed.Clear ();
            contacts.Clear ();
            frame = 0;
            Time.time = 0;
        }

        public static void Run (float seconds)
        {
            for (int i = (int) Math.Round (seconds / FixedStep); i > 0; i--)
            {
                Step ();
            }
        }

        // One frame, one fixed step. Objects made during it join in from the next one.
        public static void Step ()
        {
            inFrame = true;
            frame++;
            Time.time = frame * FixedStep;
            Time.deltaTime = FixedStep;
            GameObject[] live = objects.Where (o => o.activeSelf).ToArray ();
            MonoBehaviour[] scripts = live.SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToArray ();
            foreach (MonoBehaviour s in scripts)
            {
                if (Running (s) && !s.started)
                {
                    s.started = true;
                    Send (s, "Start");
                }
            }
            foreach (MonoBehaviour s in scripts.Where (Running))
            {
                Send (s, "FixedUpdate");
            }
            Triggers (live);
            foreach (MonoBehaviour s in scripts.Where (Running))
            {
                Send (s, "Update");
            }
            foreach ((MonoBehaviour target, string method, float due) call in invokes.Where (c => c.due <= Time.time).ToList ())
            {
                invokes.Remove (call);
                Send (call.target, call.method);
            }
            inFrame = false;
            Flush ();
        }

        static bool Running (MonoBehaviour s)
        {
            return s.enabled && s.gameObject.activeSelf;
        }

        // Each enabled box is its size around its object's position; rotation is left out.
        static void Triggers (GameObject[] live)
        {
            BoxCollider2D[] boxes = live.Where (o => o.activeSelf).SelectMany (o => o.components.OfType<BoxCollider2D> ()).Where (b => b.enabled).ToArray ();
            HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)> ();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    if (boxes[i].gameObject != boxes[j].gameObject && Overlap (boxes[i], boxes[j]))
                    {
                        touching.Add ((boxes[i], boxes[j]));
                    }
                }
            }
            foreach ((BoxCollider2D, BoxCollider2D) pair in touching)
            {
                Tell (pair, contacts.Contains (pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach ((BoxCollider2D, BoxCollider2D) pair in contacts.Where (p => !touching.Contains (p)))
            {
                Tell (pair, "OnTriggerExit2D");
            }
            contacts = touching;
        }

        static bool Overlap (BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            return Math.Abs (d.x) < (a.size.x + b.size.x) / 2 && Math.Abs (d.y) < (a.size.y + b.size.y) / 2;
        }

        // Every script on each of the two objects hears of the other collider.
        static void Tell ((BoxCollider2D a, BoxCollider2D b) pair, string message)
        {
            foreach (MonoBehaviour s in pair.a.gameObject.components.OfType<MonoBehaviour> ().ToList ())
            {
                Send (s, message, pair.b);
            }
            foreach (MonoBehaviour s in pair.b.gameObject.components.OfType<MonoBehaviour> ().ToList ())
            {
                Send (s, message, pair.a);
            }
        }

        // Calls the script's method of that name, private ones included, if it has one.
        internal static void Send (MonoBehaviour target, string message, params object[] args)
        {
            (Type, string) key = (target.GetType (), message);
            if (!messages.TryGetValue (key, out MethodInfo method))
            {
                method = target.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[key] = method;
            }
            method?.Invoke (target, args);
        }

        // Outside a frame (a button pressed between frames), the frame has ended already.
        internal static void Destroy (GameObject o)
        {
            doomed.Add (o);
            if (!inFrame)
            {
                Flush ();
            }
        }

        static void Flush ()
        {
            foreach (GameObject o in doomed.ToList ())
            {
                Remove (o.transform);
            }
            doomed.Clear ();
        }

        // A destroyed object leaves play with its children, and without callbacks.
        static void Remove (Transform t)
        {
            foreach (Transform child in t.children.ToList ())
            {
                Remove (child);
            }
            t.parent = null;
            objects.Remove (t.gameObject);
            contacts.RemoveWhere (p => p.Item1.gameObject == t.gameObject || p.Item2.gameObject == t.gameObject);
            invokes.RemoveAll (call => call.target.gameObject == t.gameObject);
        }
    }
}
