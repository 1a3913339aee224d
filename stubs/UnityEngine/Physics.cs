// A stand-in for the Unity engine, written to run these scripts here: colliders as axis-aligned boxes,
// rigid bodies that move by their velocity, and raycasts.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        internal Vector3 size;

        /// <summary>The box that holds the collider's local size, turned and scaled as its object is.</summary>
        internal (Vector3 min, Vector3 max) Box()
        {
            static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
            Transform t = transform;
            Vector3 half = Abs(t.right) * (size.x * t.localScale.x / 2) + Abs(t.up) * (size.y * t.localScale.y / 2)
                + Abs(t.forward) * (size.z * t.localScale.z / 2);
            return (t.position - half, t.position + half);
        }
    }

    public class BoxCollider : Collider { }
    public class MeshCollider : Collider { }
    public class CapsuleCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool freezeRotation;
    }

    public static class Physics
    {
        const float EDGE = 1e-4f;

        /// <summary>True when the segment meets a collider's box, edges included, leaving out the boxes that hold the origin.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Vector3 d = direction / Vector3.Distance(direction, Vector3.zero);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                (Vector3 min, Vector3 max) box = c.Box();
                if (Overlap(box, (origin, origin))) continue;
                float near = 0, far = maxDistance;
                float[] o = { origin.x, origin.y, origin.z }, v = { d.x, d.y, d.z };
                float[] lo = { box.min.x, box.min.y, box.min.z }, hi = { box.max.x, box.max.y, box.max.z };
                for (int i = 0; i < 3 && near <= far + EDGE; i++)
                {
                    if (Math.Abs(v[i]) < EDGE)
                    {
                        if (o[i] < lo[i] - EDGE || o[i] > hi[i] + EDGE) near = far + 1;
                        continue;
                    }
                    float a = (lo[i] - o[i]) / v[i], b = (hi[i] - o[i]) / v[i];
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (near <= far + EDGE) return true;
            }
            return false;
        }

        internal static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x <= b.max.x + EDGE && b.min.x <= a.max.x + EDGE && a.min.y <= b.max.y + EDGE && b.min.y <= a.max.y + EDGE
            && a.min.z <= b.max.z + EDGE && b.min.z <= a.max.z + EDGE;
    }
}
