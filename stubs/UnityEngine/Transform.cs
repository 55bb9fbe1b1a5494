// Stand-in for Unity's engine (UnityEngine): Transform. Local position, Euler angles (kept in
// [0, 360)) and scale; world position and rotation composed through the parents (scale is left
// out of the composition).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        Vector3 localEuler;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 localEulerAngles
        {
            get => localEuler;
            set => localEuler = new Vector3(Quaternion.Wrap(value.x), Quaternion.Wrap(value.y), Quaternion.Wrap(value.z));
        }

        public Quaternion rotation
        {
            get => parent is null ? Quaternion.Euler(localEuler) : parent.rotation * Quaternion.Euler(localEuler);
            set => localEulerAngles = (parent is null ? value.normalized : Quaternion.Inverse(parent.rotation) * value.normalized).eulerAngles;
        }

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        // Setting the parent keeps the world pose.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var worldPosition = position;
                var worldRotation = rotation;
                SetParent(value);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        internal void SetParent(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// This stub matches only direct children by exact name; Unity's Find also accepts a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);

        // Moves along the object's own axes.
        public void Translate(Vector3 translation) => position += rotation * translation;

        /// <summary>
        /// This stub adds the angles to the local Euler angles, whereas Unity applies the rotation
        /// in the object's own space.
        /// </summary>
        public void Rotate(Vector3 eulers) => localEulerAngles += eulers;
    }
}
