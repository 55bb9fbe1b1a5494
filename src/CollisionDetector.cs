using UnityEngine;

public class CollisionDetector : MonoBehaviour {

    bool moveUp;
    GameObject upCommingObject;

    /// <summary>
    /// Fires every physics step while inside, so the reference stays set until OnTriggerExit clears
    /// it.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if(other.gameObject.name == "UpComing")
        {
            upCommingObject = other.gameObject;
            moveUp = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "UpComing")
        {
            upCommingObject = null;
            moveUp = false;
        }
    }

    void Update()
    {
        if(moveUp==true && upCommingObject)
        {
            // The object is pushed upward at 10 units/s only while its local Y is at or above 8.
            if (upCommingObject.transform.localPosition.y >= 8)
            {
                upCommingObject.transform.Translate(Vector3.up * 10 * Time.deltaTime);
            }
        }
    }
}
