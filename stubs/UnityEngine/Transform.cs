// Stand-in for the Unity engine: Transform, with real parent/child maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// World scale here is the per-axis product of the local scales up the chain, with rotations
    /// left out; Unity derives lossyScale from the whole world matrix, so the two differ when a
    /// rotated object sits under a parent scaled unevenly.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = new Vector3(1, 1, 1);
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value.Normalized(); }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform == null ? value.Normalized() : (Quaternion.Inverse(parentTransform.rotation) * value.Normalized()).Normalized();
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;

        internal Vector3 lossyScale => parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        /// <summary>Setting the parent keeps the world pose.</summary>
        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        internal void SetParent(Transform value, bool keepWorld)
        {
            Vector3 worldPos = position, worldScale = lossyScale;
            Quaternion worldRot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            if (!keepWorld) return;
            position = worldPos;
            rotation = worldRot;
            localScale = value == null ? worldScale : Divide(worldScale, value.lossyScale);
        }

        Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRot) * (p - localPos), localScl);
        }

        // A zero scale has no inverse; that axis is left at 0.
        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        /// <summary>Turns in local space, by Euler angles in degrees.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRot * Quaternion.Euler(xAngle, yAngle, zAngle);
        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position, Vector3.up);

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>A direct child with that name, or null.</summary>
        public Transform FindChild(string name) => children.Find(c => c.name == name);

        /// <summary>This transform is the ancestor given or lies under it.</summary>
        internal bool Below(Transform ancestor)
        {
            for (Transform t = this; t != null; t = t.parent)
                if (t == ancestor) return true;
            return false;
        }

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
    }
}
