// Stand-in for the engine (Unity): its objects, components and attributes, with only the members that
// the scripts in src/ and the example call. The objects in play are kept by Engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        // An active clone with a copy of each component and its field values; the clone's scripts
        // wake inside the call.
        public static Object Instantiate (Object original)
        {
            GameObject source = (GameObject) original;
            GameObject clone = new GameObject (source.name + "(Clone)");
            clone.tag = source.tag;
            clone.transform.position = source.transform.position;
            clone.transform.eulerAngles = source.transform.eulerAngles;
            foreach (Component c in source.components.Skip (1))
            {
                clone.Attach (c.Clone ());
            }
            clone.SetActive (true);
            return clone;
        }

        // Takes effect at the end of the frame, with the object's children.
        public static void Destroy (Object obj)
        {
            Engine.Destroy ((GameObject) obj);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component> ();

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject (string name)
        {
            this.name = name;
            transform = new Transform ();
            Attach (transform);
            Engine.objects.Add (this);
        }

        public static GameObject Find (string name)
        {
            return Engine.objects.FirstOrDefault (o => o.activeSelf && o.name == name);
        }

        public static GameObject FindWithTag (string tag)
        {
            return Engine.objects.FirstOrDefault (o => o.activeSelf && o.tag == tag);
        }

        public T GetComponent<T> ()
        {
            return components.OfType<T> ().FirstOrDefault ();
        }

        public T GetComponentInParent<T> ()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T> ();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        // On an active object, a script's Awake runs at once.
        public T AddComponent<T> () where T : Component, new ()
        {
            T c = new T ();
            Attach (c);
            if (activeSelf && c is MonoBehaviour script)
            {
                script.Wake ();
            }
            return c;
        }

        // An inactive object is out of play; on activation its scripts that have not woken do.
        public void SetActive (bool value)
        {
            activeSelf = value;
            if (value)
            {
                foreach (MonoBehaviour script in components.OfType<MonoBehaviour> ().ToList ())
                {
                    script.Wake ();
                }
            }
        }

        internal void Attach (Component c)
        {
            c.gameObject = this;
            components.Add (c);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T> ()
        {
            return gameObject.GetComponent<T> ();
        }

        // The object's own components first, then its children's, depth first.
        public T[] GetComponentsInChildren<T> ()
        {
            List<T> found = new List<T> ();
            Collect (transform, found);
            return found.ToArray ();
        }

        static void Collect<T> (Transform t, List<T> found)
        {
            found.AddRange (t.gameObject.components.OfType<T> ());
            foreach (Transform child in t.children)
            {
                Collect (child, found);
            }
        }

        internal Component Clone ()
        {
            Component c = (Component) MemberwiseClone ();
            if (c is MonoBehaviour script)
            {
                script.awake = script.started = false;
            }
            return c;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform> ();
        Transform parentTransform;
        float angle;

        // World coordinates; a parent only groups its children.
        public Vector3 position { get; set; }

        // Only the z angle, in degrees from 0 to 360.
        public Vector3 eulerAngles
        {
            get => new Vector3 (0, 0, angle);
            set => angle = (value.z % 360 + 360) % 360;
        }

        // Rotations about forward only.
        public Quaternion rotation
        {
            get => Quaternion.AngleAxis (angle, Vector3.forward);
            set => eulerAngles = new Vector3 (0, 0, 2 * Mathf.Atan2 (value.z, value.w) * Mathf.Rad2Deg);
        }

        public Vector3 up
        {
            get
            {
                double r = angle * Math.PI / 180;
                return new Vector3 ((float) -Math.Sin (r), (float) Math.Cos (r), 0);
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove (this);
                parentTransform = value;
                value?.children.Add (this);
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake;
        internal bool started;

        // Calls the named method of this script after time seconds.
        public void Invoke (string methodName, float time)
        {
            Engine.invokes.Add ((this, methodName, Time.time + time));
        }

        internal void Wake ()
        {
            if (!awake)
            {
                awake = true;
                Engine.Send (this, "Awake");
            }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    public class Camera : Behaviour
    {
    }

    [AttributeUsage (AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage (AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute (string header)
        {
            this.header = header;
        }
    }
}
