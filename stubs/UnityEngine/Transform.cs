// Stand-in for the Unity engine, not the engine: position and rotation through the parents (no scale).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Setting the parent keeps the local position and rotation.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            // Unity's parent setter keeps the world position and rotation instead; in this stub
            // the object moves with its new parent.
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }
        public IEnumerator GetEnumerator() { return children.Where(c => c.Alive).ToList().GetEnumerator(); }
        internal IEnumerable<Transform> Tree() { return new[] { this }.Concat(children.ToList().SelectMany(c => c.Tree())); }

        /// <summary>
        /// Only a direct child whose name matches exactly is found; Unity's Find also follows a
        /// path split by '/', which this stub does not.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.Alive && c.gameObject.name == name); }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }
        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }
        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 InverseTransformPoint(Vector3 position) { return Quaternion.Inverse(rotation) * (position - this.position); }

        public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z, Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        /// <summary>The old overload: turns by angle radians about a world axis through the position.</summary>
        public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation; }
        /// <summary>The old overload: turns by angle radians about an axis in local space.</summary>
        public void RotateAroundLocal(Vector3 axis, float angle) { RotateAround(TransformDirection(axis), angle); }
        public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position, Vector3.up); }
    }
}
