/*
 * Drives a pallet jack that picks up, carries and sets down objects tagged "PickAble". On
 * collision with one, control is taken away and the object is tweened onto objectPos over one
 * second. The object is then parented to the lifter, which rises. FixedUpdate moves the lifter
 * between lifterHeightMin and lifterHeightMax while moveUp or moveDown is set. The "Final" trigger
 * shows the unload button, and Unload lowers the lifter, releasing the object at the bottom.
 * Touching the "Loader" hands the object to the loader and, except in levels 3 and 9, switches
 * play to the loader.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PalletJack : MonoBehaviour
{
    public float moveSpeed = 1f;
    public float lifterHeightMin = -0.73f;
    public float lifterHeightMax = 0.5f;
    public float heighForRigid = 1.4f;

    public GameObject   lifter;
    public bool         picked;
    public bool         placed;
    public GameObject   loader;
    public GameObject   loaderPlacePos;
    public GameObject   level7Position;
    public GameObject   driveControls;
    public GameObject   btnUnload;
    public int          totalObjects;
    public bool         moveUp;
    public bool         moveDown;
    public GameObject   myObject;
    public Transform    objectPos;

    [Header("Switch to Loader")]
    public GameObject forkLifterControl;
    public GameObject freeRegCam;
    public GameObject playerCam;
    public GameObject arrows;

    void Start()
    {
        // Counted once at start.
        totalObjects = GameObject.FindGameObjectsWithTag("PickAble").Length;

        if (Preferences.Instance.Level == 7)
        {
            // In level 7 the jack starts parked at level7Position without control.
            gameObject.transform.position = level7Position.transform.position;
            gameObject.transform.rotation = level7Position.transform.rotation;
            gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
            gameObject.isStatic = true;

        }
    }

    void FixedUpdate()
    {
        if (moveUp)
        {
            // This return also skips the moveDown block for this step. The two flags are set as a
            // pair, so normally only one is on.
            if (lifter.transform.localPosition.y >= lifterHeightMax) return;

            lifter.transform.Translate(Vector3.up * Time.deltaTime * moveSpeed);
        }

        if (moveDown)
        {

            if (lifter.transform.localPosition.y <= lifterHeightMin)
            {
                // Releases the object once per pick. Untagging it stops it matching "PickAble"
                // again, and placed blocks a repeat release.
                if (myObject && !placed)
                {
                    myObject.transform.parent = null;
                    myObject.tag = "Untagged";
                    myObject = null;
                    placed = true;
                    btnUnload.SetActive(false);
                    if (picked)
                    {
                        picked = false;
                    }
                }

                return;
            }

            lifter.transform.Translate(Vector3.down * Time.deltaTime * moveSpeed);
        }
    }

    void OnTriggerStay(Collider other)
    {
        // The button shows only while no release has happened since the last pick.
        if (other.gameObject.name == "Final" && !placed)
        {
            btnUnload.SetActive(true);
        }
    }

    public void Unload()
    {
        moveDown = true;
        moveUp = false;
    }

    public void OnCollisionEnter(Collision other)
    {
        // While picked is true, no second object is taken; it is cleared only when an object is
        // released at the bottom.
        if (other.gameObject.tag == "PickAble" && !picked)
        {
            gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
            myObject = other.gameObject;
            // Kept for the tween callback, as myObject is cleared on reaching the loader or truck.
            GameObject pickedObject = myObject;
            myObject.GetComponent<BoxCollider>().enabled = false;
            // Rotates and moves the object onto objectPos together over one second.
            myObject.transform.DORotate(new Vector3(objectPos.transform.eulerAngles.x, objectPos.transform.eulerAngles.y, objectPos.transform.eulerAngles.z), 1f);
            myObject.transform.DOMove(objectPos.transform.position, 1f).OnComplete(() => {
                                                                                       {
                                                                                           gameObject.GetComponent<RCC_CarControllerV3>().canControl = true;
                                                                                           pickedObject.transform.parent = lifter.transform;
                                                                                           if (pickedObject.transform.Find("Arrow"))
                                                                                           {
                                                                                               pickedObject.transform.Find("Arrow").gameObject.SetActive(false);
                                                                                           }
                                                                                           // Raises the lifter, and placed = false re-arms both
                                                                                           // the release and the unload button.
                                                                                           moveUp = true;
                                                                                           moveDown = false;
                                                                                           placed = false;
                                                                                       }
                                                                                   });
            // Set before the tween ends, so collisions during the one-second move are ignored.
            picked = true;
        }

        else if (other.gameObject.tag == "Loader" && other.gameObject.name == "Loader")
        {
            if (myObject)
            {
                myObject.transform.parent = other.transform;
                myObject.GetComponent<BoxCollider>().enabled = false;
                myObject.transform.DORotate(loaderPlacePos.transform.eulerAngles, 2);
                // The move takes one second and the rotation two, so the callback fires while the
                // rotation is still running.
                myObject.transform.DOMove(loaderPlacePos.transform.position, 1f).OnComplete(() => {
                                                                                                // Levels 9 and 3 keep the pallet jack in play after
                                                                                                // the handover.
                                                                                                if (Preferences.Instance.Level == 9 || Preferences.Instance.Level == 3)
                                                                                                {

                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    FindObjectOfType<GameManager>().BlinkingScreen();
                                                                                                    StartCoroutine(SwitchToLoader());
                                                                                                }
                                                                                            });
                // Cleared at once; the callback does not use it. picked stays true, so no further
                // object is picked up.
                myObject = null;
            }
        }
        else if (other.gameObject.name == "Truck")
        {
            if (myObject)
            {
                // The object stays parented to the lifter, and picked stays true.
                myObject = null;
            }
        }
    }

    /// <summary>
    /// Two seconds after the handover, play moves to the loader. Child 0 is hidden and the drive
    /// controls are shown. The cameras are swapped to the RCC camera following the loader, the
    /// arrows appear, and the loader gains control while the jack loses it. The story text changes
    /// without a briefing being shown.
    /// </summary>
    IEnumerator SwitchToLoader()
    {
        yield return new WaitForSeconds(2f);
        transform.GetChild(0).gameObject.SetActive(false);
        driveControls.SetActive(true);
        forkLifterControl.SetActive(false);
        freeRegCam.SetActive(false);
        playerCam.SetActive(true);
        playerCam.GetComponent<RCC_Camera>().playerCar = loader.transform;
        arrows.SetActive(true);
        loader.GetComponent<RCC_CarControllerV3>().canControl = true;
        loader.transform.GetChild(0).gameObject.SetActive(true);
        gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
        FindObjectOfType<MissionAI>().txtStory.text = "Drive to the construction site";
    }
}
