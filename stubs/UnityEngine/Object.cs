// A stand-in for the Unity engine, written to run these scripts here: objects, the scene and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>A destroyed object equals null and is false, as in Unity.</summary>
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Dead(Object o) => o is null || o.destroyed;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>Marks a GameObject (with its children) or a component to go at the end of the frame, or after that many seconds.</summary>
        public static void Destroy(Object obj, float seconds = 0) => Engine.doomed.Add((obj, Time.now + seconds));

        /// <summary>Copies a GameObject, or the GameObject of a component, with its components into the running scene.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            // The rotation argument is ignored, the copy starts active and unturned, and children
            // are not copied. Unity instead applies the rotation, keeps the original's active
            // state and copies its whole hierarchy.
            GameObject copy = new GameObject { name = source.name, tag = source.tag, meshSize = source.meshSize };
            copy.transform.localScale = source.transform.localScale;
            copy.transform.position = position;
            foreach (Component c in source.components.Skip(1))
            {
                Component k = (Component)c.Clone();
                k.gameObject = copy;
                if (k is MonoBehaviour m) m.routines = new List<Engine.Routine>();
                copy.components.Add(k);
            }
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Vector3 meshSize = new Vector3(1, 1, 1);
        public string tag = "Untagged";
        public bool isStatic;

        /// <summary>A new GameObject joins the running scene.</summary>
        public GameObject()
        {
            AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            if (c is Collider k) k.size = meshSize;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Matches the name only, unlike Unity, which also reads a name with slashes as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.scene.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        /// <summary>A Quad is 1×1 in its local x–y, a Plane 10×10 in its local x–z, a Capsule 1×2×1.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject g = new GameObject { name = type.ToString() };
            g.meshSize = type == PrimitiveType.Quad ? new Vector3(1, 1, 0) : type == PrimitiveType.Plane ? new Vector3(10, 0, 10) : new Vector3(1, 2, 1);
            g.AddComponent<Renderer>();
            if (type == PrimitiveType.Capsule) g.AddComponent<CapsuleCollider>();
            else g.AddComponent<MeshCollider>();
            return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal List<Engine.Routine> routines = new List<Engine.Routine>();

        /// <summary>Runs the body at once up to its first yield; the frame resumes it after that.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Returns nothing, unlike Unity, which returns a Coroutine that StopCoroutine can
            // take.
            Engine.Routine r = new Engine.Routine { body = routine };
            routines.Add(r);
            Engine.Resume(this, r);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Keeps the world position and the right, up and forward axes; children move and turn with it.</summary>
    public class Transform : Component
    {
        Vector3 pos, r = new Vector3(1, 0, 0), u = new Vector3(0, 1, 0), f = new Vector3(0, 0, 1);
        Transform par;
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Scale is not passed to children: collider boxes use only the object's own localScale,
        /// unlike Unity, where a child's size includes its parents' scale.
        /// </summary>
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position { get => pos; set => Place(value, r, u, f); }
        public Vector3 right => r;
        public Vector3 up => u;
        public Vector3 forward => f;

        /// <summary>Degrees, turned about z, then x, then y.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                static float D(float rad) => (rad * 180 / MathF.PI % 360 + 360) % 360;
                return new Vector3(D(MathF.Asin(Math.Clamp(-f.y, -1, 1))), D(MathF.Atan2(f.x, f.z)), D(MathF.Atan2(r.y, u.y)));
            }
            set
            {
                Vector3 e = value * (MathF.PI / 180);
                Vector3 Turn(Vector3 v)
                {
                    v = new Vector3(v.x * MathF.Cos(e.z) - v.y * MathF.Sin(e.z), v.x * MathF.Sin(e.z) + v.y * MathF.Cos(e.z), v.z);
                    v = new Vector3(v.x, v.y * MathF.Cos(e.x) - v.z * MathF.Sin(e.x), v.y * MathF.Sin(e.x) + v.z * MathF.Cos(e.x));
                    return new Vector3(v.x * MathF.Cos(e.y) + v.z * MathF.Sin(e.y), v.y, v.z * MathF.Cos(e.y) - v.x * MathF.Sin(e.y));
                }
                Place(pos, Turn(new Vector3(1, 0, 0)), Turn(new Vector3(0, 1, 0)), Turn(new Vector3(0, 0, 1)));
            }
        }

        /// <summary>Setting it keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => par;
            set
            {
                par?.children.Remove(this);
                par = value;
                par?.children.Add(this);
            }
        }

        public Vector3 TransformDirection(Vector3 d) => r * d.x + u * d.y + f * d.z;

        public void LookAt(Transform target)
        {
            Vector3 d = target.pos - pos;
            Vector3 side = Cross(new Vector3(0, 1, 0), d);
            if (Vector3.Dot(side, side) == 0) return;
            d /= Vector3.Distance(d, Vector3.zero);
            side /= Vector3.Distance(side, Vector3.zero);
            Place(pos, side, Cross(d, side), d);
        }

        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        void Place(Vector3 p, Vector3 r2, Vector3 u2, Vector3 f2)
        {
            Vector3 Turn(Vector3 v) => r2 * Vector3.Dot(v, r) + u2 * Vector3.Dot(v, u) + f2 * Vector3.Dot(v, f);
            foreach (Transform c in children)
                c.Place(p + Turn(c.pos - pos), Turn(c.r), Turn(c.u), Turn(c.f));
            pos = p;
            r = r2;
            u = u2;
            f = f2;
        }
    }
}
