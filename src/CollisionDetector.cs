/*
 * Raises the object named "UpComing" while it overlaps this trigger: OnTriggerStay records it,
 * OnTriggerExit clears it, and Update moves it.
 */
using UnityEngine;

public class CollisionDetector : MonoBehaviour {

    bool moveUp;
    GameObject upComingObject;

    void OnTriggerStay(Collider other)
    {
        if(other.gameObject.name == "UpComing")
        {
            upComingObject = other.gameObject;
            moveUp = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "UpComing")
        {
            upComingObject = null;
            moveUp = false;
        }
    }

    void Update()
    {
        if(moveUp==true && upComingObject)
        {
            // Moves only while its local y is already at least 8, at 10 units per second along its
            // own up axis.
            if (upComingObject.transform.localPosition.y >= 8)
            {
                upComingObject.transform.Translate(Vector3.up * 10 * Time.deltaTime);
            }
        }
    }
}
