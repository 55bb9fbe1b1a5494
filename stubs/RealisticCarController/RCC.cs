// Stand-in for the Realistic Car Controller plug-in: the vehicle's driving state, which its
// physics (here the host) sets, and the camera that follows the player's car.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl;
    public float gasInput;
    public float speed;
}

public class RCC_Camera : MonoBehaviour
{
    public Transform playerCar;

    void Update()
    {
        if (playerCar)
        {
            transform.position = playerCar.position;
        }
    }
}
