/*
 * In level 3, a collision with "Destroyer" removes this object. In level 1, entering the "Final"
 * trigger reports full progress, once on each entry.
 */
using UnityEngine;

public class PickObjects : MonoBehaviour
{
    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.name == "Destroyer" && Preferences.Instance.Level == 3)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Final" && Preferences.Instance.Level == 1)
        {
            FindObjectOfType<ProgressBar>().Progress(100);
        }
    }
}
