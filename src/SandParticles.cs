using UnityEngine;

/// <summary>
/// The sand in the level-1 container; it rises each frame until its local Y reaches upComingValue.
/// </summary>
public class SandParticles : MonoBehaviour
{
    public float upComingValue;
    public float riseSpeed = 0.1f;

    void Update()
    {
        Vector3 position = transform.localPosition;
        if (position.y < upComingValue)
        {
            position.y += riseSpeed * Time.deltaTime;
            if (position.y > upComingValue)
            {
                position.y = upComingValue;
            }
            transform.localPosition = position;
        }
    }
}
