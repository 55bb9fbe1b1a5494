using UnityEngine;

/// <summary>
/// Building-phase input on the MakingStructure object: a piece delivered into its trigger is
/// taken and starts the structure work.
/// </summary>
public class PlacingBricks : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "PickAble")
        {
            other.gameObject.tag = "Untagged";
            GetComponent<MakingStructure>().StartWorking();
        }
    }
}
