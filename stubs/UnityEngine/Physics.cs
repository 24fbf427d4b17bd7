// Stand-in for the Unity engine, not the engine: ray casts against box colliders and bodies that keep
// what is set on them. Nothing is simulated: the host moves bodies and delivers contacts.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>The nearest enabled BoxCollider on a layer of layerMask that the ray enters within distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (BoxCollider box in Scene.objects.Where(g => g.active && (layerMask & 1 << g.layer) != 0).SelectMany(g => g.components).OfType<BoxCollider>())
            {
                if (!box.enabled) continue;
                Quaternion inv = Quaternion.Inverse(box.transform.rotation);
                Vector3 o = inv * (ray.origin - box.transform.position) - box.center, d = inv * ray.direction;
                float near = float.MinValue, far = float.MaxValue;
                Vector3 normal = Vector3.zero;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                    float half = (i == 0 ? box.size.x : i == 1 ? box.size.y : box.size.z) / 2;
                    if (Math.Abs(di) < 1e-8f) { miss = Math.Abs(oi) > half; continue; }
                    float t1 = (-half - oi) / di, t2 = (half - oi) / di;
                    if (Math.Min(t1, t2) > near)
                    {
                        near = Math.Min(t1, t2);
                        normal = new Vector3(i == 0 ? -Math.Sign(di) : 0, i == 1 ? -Math.Sign(di) : 0, i == 2 ? -Math.Sign(di) : 0);
                    }
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (miss || near > far || near < 0 || near > distance || (hit && near >= hitInfo.distance)) continue;
                hit = true;
                hitInfo.distance = near;
                hitInfo.point = ray.origin + ray.direction * near;
                hitInfo.normal = box.transform.rotation * normal;
                hitInfo.collider = box;
            }
            return hit;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true, isKinematic, freezeRotation;
        public float mass = 1;
        bool sleeping = true;

        public void WakeUp() { sleeping = false; }
        public void Sleep() { sleeping = true; }
        public bool IsSleeping() { return sleeping; }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        /// <summary>Impulse adds force / mass to the velocity; Force does so for one fixed step of 0.02 s.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force / mass * (mode == ForceMode.Impulse ? 1 : 0.02f);
            sleeping = false;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) if (t.rigidbody) return t.rigidbody; return null; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);
    }

    public class CharacterController : Collider
    {
        public Vector3 velocity { get; private set; }
        /// <summary>Moves by motion, with no collision; the velocity is the motion over this frame.</summary>
        public void Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = motion / Time.deltaTime;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 moveDirection;
    }
}
