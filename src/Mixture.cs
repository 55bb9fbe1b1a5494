/*
 * Drives a concrete mixer through phases that depend on the level. Its drum spins every frame.
 * When the mixer enters a "Destination" trigger, the trigger is removed and the body is heavily
 * damped. In levels 5 and 7 the screen also blinks: level 5 then parks the mixer for unloading,
 * and level 7 moves it to the pump. UnloadMixture tilts the drum and lowers the concrete fill,
 * which completes level 5. SwitchToForkLifter and SwitchToCrane are coroutines that hand control
 * to another vehicle; they are not started in this code.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Mixture : MonoBehaviour
{
    [Header("Mixture Controlls")]
    public float speed = 10f;
    public GameObject rotatePart;
    public GameObject btnUnlod;
    public GameObject fillingParticles;
    public GameObject controls;
    public GameObject thrower;
    public GameObject fillingConcrete;
    public Transform newPosition;

    [Header("Switch to pump")]
    public GameObject pump;
    public GameObject level7NewPosition;
    public GameObject pumpFillingObject;
    public GameObject camFollwPart;
    public GameObject pumpControls;
    public GameObject driveControls;

    [Header("Switch to ForkLifter")]
    public GameObject forkLifter;
    public GameObject forkLifterContrls;
    public GameObject forLifterPosition;
    public GameObject mixtureControls;
    public GameObject loader;
    public GameObject loaderPosition;
    public GameObject activForForklifter;

    [Header("Switch to Crane")]
    public GameObject crane;
    public GameObject craneFreak;
    public GameObject cranControls;
    public GameObject cranPosition;
    public GameObject placer;
    public GameObject activeObjects;



    bool moveRight = true;

    void Start()
    {
        // Level 4 enables the thrower and level 9 starts with the filling particles already on.
        if (Preferences.Instance.Level == 4)
        {
            thrower.SetActive(true);
        }

        if (Preferences.Instance.Level == 9)
        {
            fillingParticles.SetActive(true);
        }
    }

    private void Update()
    {
        // Turns the drum 50 degrees per second about its own X axis; deltaTime makes the rate
        // independent of frame rate.
        rotatePart.transform.Rotate(Vector3.right * 50 * Time.deltaTime);
    }

    public void UnloadMixture()
    {
        btnUnlod.SetActive(false);
        // Tilts the drum to local rotation (0, 270, 40) over two seconds, then starts the pour.
        rotatePart.transform.DOLocalRotate(new Vector3(0, 270, 40), 2).OnComplete(() => {
                                                                                      fillingParticles.SetActive(true);
                                                                                      // Moves the concrete fill to local Y -2.22 over 20
                                                                                      // seconds; only level 5 ends the level when this
                                                                                      // finishes.
                                                                                      fillingConcrete.transform.DOLocalMoveY(-2.22f, 20f).OnComplete(() => {
                                                                                                                                                         if (Preferences.Instance.Level == 5)
                                                                                                                                                         {
                                                                                                                                                             FindObjectOfType<GameManager>().LevelComplete();
                                                                                                                                                         }
                                                                                                                                                     });
                                                                                  });
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Destination")
        {
            // Removing the trigger stops this branch from running again on a later entry.
            Destroy(other.gameObject);
            // A drag of 200 brings the vehicle almost to a stop. In levels other than 5 and 7,
            // nothing else happens.
            gameObject.GetComponent<Rigidbody>().drag = 200;

            if (Preferences.Instance.Level == 5)
            {
                FindObjectOfType<GameManager>().BlinkingScreen();
                // ParkMixture runs by name 1.5 seconds later, after the blink starts.
                Invoke("ParkMixture", 1.5f);
            }
            else if (Preferences.Instance.Level == 7)
            {
                FindObjectOfType<GameManager>().BlinkingScreen();
                StartCoroutine(SwitchToPump());
            }
        }
    }

    void ParkMixture()
    {
        controls.SetActive(true);
        driveControls.SetActive(false);
        // Starts a pulse on the unload button that is not stopped anywhere in this code.
        BlinkingButton();
        gameObject.transform.position = newPosition.transform.position;
        gameObject.transform.rotation = newPosition.transform.rotation;
        FindObjectOfType<MissionAI>().txtStory.text = "Press button to fill area";
        FindObjectOfType<MissionAI>().ShowBriefening();
    }

    /// <summary>
    /// Scales the button to 0.9 over half a second and back to 1 over half a second, then calls
    /// itself again, giving a one-second cycle.
    /// </summary>
    void BlinkingButton()
    {
        btnUnlod.transform.DOScale(0.9f, 0.5f).OnComplete(() => {
                                                              btnUnlod.transform.DOScale(1f, 0.5f).OnComplete(() => {
                                                                                                                  BlinkingButton();
                                                                                                              });
                                                          });
    }

    /// <summary>
    /// Level 7 sequence, about eight seconds long. After a 1.5 second wait, the mixer moves to
    /// level7NewPosition and the camera is anchored on pumpFillingObject with particles on for five
    /// seconds. The screen then blinks, and 1.5 seconds later the pump controls and a new briefing
    /// appear.
    /// </summary>
    public IEnumerator SwitchToPump()
    {
        yield return new WaitForSeconds(1.5f);
        driveControls.SetActive(false);
        transform.position = level7NewPosition.transform.position;
        transform.rotation = level7NewPosition.transform.rotation;
        FindObjectOfType<com.ootii.Cameras.CameraController>().Anchor = pumpFillingObject.transform;
        fillingParticles.SetActive(true);
        yield return new WaitForSeconds(5f);
        FindObjectOfType<GameManager>().BlinkingScreen();
        yield return new WaitForSeconds(1.5f);
        pumpControls.SetActive(true);
        FindObjectOfType<com.ootii.Cameras.CameraController>().Anchor = camFollwPart.transform;
        FindObjectOfType<MissionAI>().txtStory.text = "Press button to operate filling machinary";
        FindObjectOfType<MissionAI>().ShowBriefening();
    }

    /// <summary>
    /// After 2.5 seconds, control passes from this vehicle to the forklift. The loader and forklift
    /// are placed at their set transforms, and the free-look camera retargets the forklift.
    /// </summary>
    public IEnumerator SwitchToForkLifter()
    {
        yield return new WaitForSeconds(2.5f);
        forkLifter.GetComponent<RCC_CarControllerV3>().canControl = true;
        GetComponent<RCC_CarControllerV3>().canControl = false;
        forkLifterContrls.SetActive(true);
        mixtureControls.SetActive(false);
        activForForklifter.SetActive(true);
        loader.transform.position = loaderPosition.transform.position;
        loader.transform.rotation = loaderPosition.transform.rotation;
        forkLifter.transform.position = forLifterPosition.transform.position;
        forkLifter.transform.rotation = forLifterPosition.transform.rotation;
        // Child 0 is turned on for the forklift and off for this vehicle, in step with the control
        // handover.
        forkLifter.transform.GetChild(0).gameObject.SetActive(true);
        gameObject.transform.GetChild(0).gameObject.SetActive(false);
        FindObjectOfType<UnityStandardAssets.Cameras.FreeLookCam>().SetTarget(forkLifter.transform);
    }

    /// <summary>
    /// After 2.5 seconds, places the crane and enables the crane objects and controls. It then
    /// deactivates this mixer and adjusts the free-look camera.
    /// </summary>
    public IEnumerator SwitchToCrane()
    {
        yield return new WaitForSeconds(2.5f);
        crane.transform.position = cranPosition.transform.position;
        crane.transform.rotation = cranPosition.transform.rotation;
        mixtureControls.SetActive(false);
        craneFreak.SetActive(true);
        cranControls.SetActive(true);
        placer.SetActive(true);
        activeObjects.SetActive(true);
        // No yield follows, so the camera settings below still run in this same step.
        gameObject.SetActive(false);
        FindObjectOfType<UnityStandardAssets.Cameras.FreeLookCam>().m_LookAngle = 0f;
        FindObjectOfType<UnityStandardAssets.Cameras.FreeLookCam>().GetComponent<UnityStandardAssets.Cameras.ProtectCameraFromWallClip>().closestDistance = 30f;
    }
}
