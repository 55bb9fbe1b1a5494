// Stand-in for the ootii Camera Controller plug-in: a camera that follows its anchor.
using UnityEngine;

namespace com.ootii.Cameras
{
    public class CameraController : MonoBehaviour
    {
        public Transform Anchor;

        void Update()
        {
            if (Anchor)
            {
                transform.position = Anchor.position;
            }
        }
    }
}
