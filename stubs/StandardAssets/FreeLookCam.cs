// Stand-in for Unity's Standard Assets cameras: the free-look camera that follows its target and
// its wall-clip guard.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class FreeLookCam : MonoBehaviour
    {
        public float m_LookAngle;
        Transform target;

        public void SetTarget(Transform newTransform) => target = newTransform;

        void Update()
        {
            if (target)
            {
                transform.position = target.position;
            }
        }
    }

    public class ProtectCameraFromWallClip : MonoBehaviour
    {
        public float closestDistance = 0.5f;
    }
}
