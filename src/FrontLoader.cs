/*
 * Drives the front-loader stage. On levels 5 and 8 it counts the PickAble objects, and the destroy
 * methods lower that shared count while spawning debris. At fixed counts the story text moves on,
 * and control passes to the excavator or fork lifter. Each hand-over flips RCC canControl, the
 * camera target and the control panels, and a 2 to 2.5 s wait lets the screen blink first. The
 * Load, Unload and Normal buttons tween the front and hand, and each one swaps in the next button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
public class FrontLoader : MonoBehaviour
{
    [Header("Controls")]
    public GameObject front;
    public GameObject hand;
    public GameObject btnLoad;
    public GameObject btnUnload;
    public GameObject btnNormal;
    public float frontAngleMax;
    public float frontAngleMin;
    public float handAngleMax;
    public float handAngleMin;
    public GameObject driveControls;
    public GameObject bricksPrefab;
    public GameObject breakStonePrefab;
    public GameObject woodPrefab;
    public GameObject woodParts;
    public GameObject silencerParticles;
    public GameObject[] objects;
    public Transform level8Position;
    /// <summary>
    /// Pickables left, shared by all three destroy methods; each destroy subtracts one, so it can
    /// fall below zero when more things are destroyed than were counted.
    /// </summary>
    public int totalObject;

    [Header("Switch to Loader")]
    
    public GameObject excvator;
    public GameObject excvatorControls;
    public GameObject excvatorCharacter;
    public GameObject stones;

    [Header("Switch to ForkLifter")]
    public GameObject forkLifter;
    public GameObject forkLifterControls;
    public GameObject frontLoaderControls;
    public GameObject deactiveObjects;
    public GameObject forkLifterPosition;
    // Use this for initialization
    void Start()
    {
        // Only levels 5 and 8 count here; on other levels objects and totalObject keep their
        // Inspector values.
        if (Preferences.Instance.Level == 5 || Preferences.Instance.Level == 8)
        {
            if (Preferences.Instance.Level == 8)
            {
                this.gameObject.transform.position = level8Position.transform.position;
                this.gameObject.transform.rotation = level8Position.transform.rotation;
            }
            // The tag search finds only active objects, so anything enabled later is not in this
            // count.
            objects = GameObject.FindGameObjectsWithTag("PickAble");
            totalObject = objects.Length;
        }
        
    }

    public void DestroyWalls(GameObject other)
    {
        Instantiate(bricksPrefab, other.transform.position, Quaternion.identity);
        
        Destroy(other.gameObject);
        totalObject--;
        // Equality means this fires once, when four remain; e.g. with 10 counted, the sixth wall
        // destroyed opens the wood stage 2.5 s later.
        if (Preferences.Instance.Level == 5 && totalObject == 4)
        {
            FindObjectOfType<GameManager>().BlinkingScreen();
            FindObjectOfType<MissionAI>().txtStory.text = "Break wood in order to clear the place";
            StartCoroutine(ShowInstructions());
        }
    }
    IEnumerator ShowInstructions()
    {
        yield return new WaitForSeconds(2.5f);
        woodParts.SetActive(true);
    }
    public void DestroyWood(GameObject other)
    {
        GameObject wood = Instantiate(woodPrefab, other.transform.position, Quaternion.identity);
        // The wood effect removes itself after 2 s; the brick and stone effects spawned by the
        // other methods stay.
        Destroy(wood, 2);
        Destroy(other.gameObject);
        totalObject--;
        // Fires once, when the shared counter lands exactly on -2 after any mix of wall, wood and
        // stone destroys.
        if(totalObject == - 2)
        {
            FindObjectOfType<GameManager>().BlinkingScreen();
            FindObjectOfType<MissionAI>().txtStory.text = "Load Loader with stones";
            StartCoroutine(SwitchToExcvator());
        }

    }
    public void BreakStones(GameObject other)
    {
        // Destroy is deferred to the end of the frame, so other.transform is still readable by the
        // Instantiate below.
        Destroy(other.gameObject);
        totalObject--;
        Instantiate(breakStonePrefab, other.transform.position, Quaternion.identity);
    }
    /// <summary>
    /// After 2 s the loader stops taking input, the excavator takes it, and the camera follows the
    /// excavator.
    /// </summary>
    IEnumerator SwitchToExcvator()
    {
        yield return new WaitForSeconds(2f);
        driveControls.SetActive(true);
        frontLoaderControls.SetActive(false);
        FindObjectOfType<FreeLookCam>().SetTarget(excvator.transform);
        this.gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
        excvator.GetComponent<RCC_CarControllerV3>().canControl = true;
        excvatorControls.SetActive(true);
        excvatorCharacter.SetActive(true);
        stones.SetActive(true);
        // The list is refreshed after the stones are shown, so it includes them; totalObject is
        // not recounted here.
        objects = GameObject.FindGameObjectsWithTag("PickAble");
    }


    public void SwitchToForkLifter()
    {
        // Recounts the remaining pickables and passes the number to the fork lifter's PalletJack
        // before the hand-over.
        totalObject = GameObject.FindGameObjectsWithTag("PickAble").Length;
        forkLifter.GetComponent<PalletJack>().totalObjects = totalObject;
        FindObjectOfType<GameManager>().BlinkingScreen();
        StartCoroutine(WaitToSwitchToForkLifter());
    }
    IEnumerator WaitToSwitchToForkLifter()
    {
        yield return new WaitForSeconds(2.5f);
        driveControls.SetActive(true);
        FindObjectOfType<MissionAI>().txtStory.text = "Remove Slables from construction area place slabes out side in the area given";
        forkLifter.GetComponent<RCC_CarControllerV3>().canControl = true;
        // Child 0 is part of each vehicle's hand-over: the fork lifter's is shown here, and the
        // loader's is hidden below.
        forkLifter.transform.GetChild(0).gameObject.SetActive(true);
        if (Preferences.Instance.Level == 8)
        {
            forkLifter.transform.position = forkLifterPosition.transform.position;
            forkLifter.transform.rotation = forkLifterPosition.transform.rotation;

        }
        this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        this.gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
        FindObjectOfType<FreeLookCam>().SetTarget(forkLifter.transform);
        forkLifterControls.SetActive(true);
        frontLoaderControls.SetActive(false);
        deactiveObjects.SetActive(true);
    }
    /// <summary>
    /// Exhaust particles show only while gas input is above zero; zero or negative input hides
    /// them.
    /// </summary>
    private void FixedUpdate()
    {
        if(this.gameObject.GetComponent<RCC_CarControllerV3>().gasInput <= 0)
        {
            silencerParticles.SetActive(false);
        }
        else
        {
            silencerParticles.SetActive(true);
        }
    }
    /// <summary>
    /// The buttons cycle Load, Unload, Normal. Each hides its own button and shows the next one at
    /// once, before its 2 s rotation ends.
    /// </summary>
    public void LoadFront()
    {
        btnUnload.SetActive(true);
        btnLoad.SetActive(false);
        // Tilts the front about local X to frontAngleMin over 2 s.
        front.transform.DOLocalRotate(new Vector3(frontAngleMin, 0, 0), 2).OnComplete(()=> {
        });
    }
    public void UnloadFront()
    {
        btnUnload.SetActive(false);
        btnNormal.SetActive(true);
        // Turns the hand about local Z to handAngleMax over 2 s, leaving the front where Load put
        // it.
        hand.transform.DOLocalRotate(new Vector3(0, 0, handAngleMax), 2).OnComplete(() => {
        });
    }
    public void Normal()
    {
        btnNormal.SetActive(false);
        btnLoad.SetActive(true);
        // Both parts return to zero local rotation together.
        hand.transform.DOLocalRotate(new Vector3(0, 0, 0), 2);
        front.transform.DOLocalRotate(new Vector3(0, 0, 0), 2).OnComplete(()=> {

        });
    }
}
