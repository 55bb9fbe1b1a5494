/*
 * Runs a bulldozer's scoop-and-dump cycle and the level-specific hand-offs to other vehicles.
 * LoadFront locks driving, tilts the front and hand in chained tweens, destroys the scooped object
 * and sets load. UnloadFront only acts after that and counts down totalObjects, which Start fills
 * with the number of "PickAble" objects. After each dump, the remaining count decides per level
 * whether the story text changes, sand rises, or a delayed coroutine passes control to the loader
 * or the mixture. Normal returns the parts to rest, and FixedUpdate shows exhaust while gas is
 * applied.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Cameras;

public class Buildozer : MonoBehaviour
{
    [Header("Controls")]
    public GameObject front;
    public GameObject hand;
    public float handAngleMax;
    public float handAngleMin=-55;
    public float frontAngleMax=20f;
    public float frontAngleMin=-30;
    public GameObject silencerParticles;
    public GameObject unloadParticles;
    public GameObject loadParticles;
    public GameObject handMesh;
    public GameObject driveControls;

    public GameObject level9Position;

    [Header("For Level one")]
    public GameObject container1;
    public GameObject container2;

    [Header("For Level Three")]
    public GameObject upcomingSand;
    public GameObject loaderActiveObj;

    [Header("Switch to Loader")]
    public GameObject loader;
    public GameObject freeRegCame;
    public GameObject playerCam;
    public GameObject buildozerControls;
    public GameObject animatObject;
    public GameObject loaderSand;
    public GameObject arrows3;
    public GameObject level6Arrows;

    bool isStart;
    float yAxis = 0.5f;
    public int totalObjects;
    bool load;

    [Header("Switch to Mixture")]
    public GameObject mixture;
    public GameObject mixturePositio;
    public GameObject mixtureControls;
    public GameObject buldozerControls;
    public GameObject activForMixturelevel9;

    void Start()
    {
        // On level 9 the bulldozer starts parked and not drivable; canControl is set back to true
        // only in the LoadFront and UnloadFront tween callbacks.
        if (Preferences.Instance.Level == 9)
        {
            this.gameObject.transform.position = level9Position.transform.position;
            this.gameObject.transform.rotation = level9Position.transform.rotation;
            this.gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
            animatObject.SetActive(true);
            this.gameObject.isStatic = true;
        }

        // Counts the active PickAble objects once; the level checks in UnloadFront compare against
        // this minus the dumps done, e.g. on level 1 with 5 objects the story changes after the
        // second dump (5 - 2 = 3).
        totalObjects = GameObject.FindGameObjectsWithTag("PickAble").Length;
        // Pulses at once and then every 3 seconds; each pulse takes 1 second (0.5 down, 0.5 up),
        // so pulses do not overlap.
        InvokeRepeating("AnimateButton", 0f, 3f);
    }

    void FixedUpdate()
    {
        if (this.gameObject.GetComponent<RCC_CarControllerV3>().gasInput > 0f)
        {
            silencerParticles.SetActive(true);
        }
        else
        {
            silencerParticles.SetActive(false);
        }
    }

    /// <summary>
    /// Waits 2 seconds, then hands camera and driving to the loader: the RCC camera follows the
    /// loader, the first child of each vehicle is swapped, and only the loader keeps canControl.
    /// </summary>
    IEnumerator SwitchToLoader()
    {
        yield return new WaitForSeconds(2f);
        driveControls.SetActive(true);
        freeRegCame.SetActive(false);
        playerCam.SetActive(true);
        buildozerControls.SetActive(false);
        level6Arrows.SetActive(true);
        animatObject.SetActive(false);

        loaderSand.SetActive(true);
        upcomingSand.SetActive(false);
        arrows3.SetActive(true);

        playerCam.GetComponent<RCC_Camera>().playerCar = loader.transform;
        this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        loader.transform.GetChild(0).gameObject.SetActive(true);

        loader.gameObject.isStatic = false;
        loader.GetComponent<RCC_CarControllerV3>().canControl = true;
        this.gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
    }

    //for load sand
    public void LoadFront(GameObject other)
    {
        // Blocks a second scoop while one is held; load stays true until the dump tween in
        // UnloadFront completes.
        if (!load)
        {
            this.gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
            handMesh.SetActive(true);
            isStart = true;
            // The particles live 5 seconds, while the scooped object is removed after 1 second,
            // during the front tilt.
            GameObject tempParticles = Instantiate(loadParticles, other.transform.position, Quaternion.identity);
            Destroy(tempParticles,5f);
            Destroy(other.gameObject, 1f);

            // Front tilts to frontAngleMax over 1 s, then the hand to handAngleMin over 1 s, then
            // driving resumes while the front lowers to frontAngleMin over 2.5 s; load is set
            // about 2 s after the call.
            front.transform.DOLocalRotate(new Vector3(frontAngleMax, 0f, 0f), 1f).OnComplete(() =>
            {
                hand.transform.DOLocalRotate(new Vector3(handAngleMin, 0f, 0f), 1f).OnComplete(() =>
                {
                    this.gameObject.GetComponent<RCC_CarControllerV3>().canControl = true;
                    front.transform.DOLocalRotate(new Vector3(frontAngleMin, 0f, 0f), 2.5f);
                    load = true;
                });
            });
        }
    }

    // for unload
    public void UnloadFront()
    {
        // Ignored unless a load is held and not already being dumped (isStart is cleared when the
        // dump starts), so totalObjects drops once per completed scoop.
        if (load && isStart)
        {
            // Decremented before the tween starts, so the level checks in the callback already see
            // the new count.
            totalObjects -= 1;
            this.gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
            isStart = false;
           
            // After a 2 s hand tilt to handAngleMax, the callback attaches unload particles 0.85
            // units ahead on the hand, hides the sand mesh and schedules Normal.
            hand.transform.DOLocalRotate(new Vector3(handAngleMax, 0f, 0f), 2f).OnComplete(() =>
            {
                this.gameObject.GetComponent<RCC_CarControllerV3>().canControl = true;
                GameObject tempParticles = Instantiate(unloadParticles, hand.transform.position, hand.transform.rotation); //unload particles 
                tempParticles.transform.parent = hand.transform;
                tempParticles.transform.localPosition = new Vector3(0, 0, 0.85f);
                Destroy(tempParticles, 5f);
                handMesh.SetActive(false);

                StartCoroutine(Normal());
                // Cleared only here, so LoadFront accepts a new scoop only after the dump
                // animation ends.
                load = false;
                if (Preferences.Instance.Level == 1)
                {
                    // Equality means this fires on exactly one dump, the one that leaves three
                    // objects.
                    if (totalObjects == 3)
                    {
                        print("Total Objects: " + totalObjects);
                        FindObjectOfType<MissionAI>().txtStory.text = "Fill up the area";
                        container1.SetActive(false);
                        container2.SetActive(true);
                        FindObjectOfType<SandParticles>().upComingValue = 0.9f;
                    }
                }
                else if(Preferences.Instance.Level == 3 || Preferences.Instance.Level == 4)
                {
                    upcomingSand.SetActive(true);
                    // Each dump lifts upcomingSand by yAxis (0.5) from its current height over 1.5
                    // s, so repeated dumps stack the rise.
                    upcomingSand.gameObject.transform.DOMoveY((upcomingSand.transform.position.y + yAxis), 1.5f);

                    // Level 4 only raises the sand; level 3 switches to the loader when one object
                    // remains.
                    if (totalObjects == 1 && Preferences.Instance.Level == 3)// for level three only
                    {
                        FindObjectOfType<GameManager>().BlinkingScreen();
                        StartCoroutine(SwitchToLoader());
                    }
                }
                else if (Preferences.Instance.Level == 6)
                {
                    upcomingSand.SetActive(true);
                    upcomingSand.gameObject.transform.DOMoveY((upcomingSand.transform.position.y + yAxis), 1.5f);

                    // Level 6 switches to the loader once 7 objects remain.
                    if (totalObjects == 7)
                    {
                        FindObjectOfType<GameManager>().BlinkingScreen();
                        StartCoroutine(SwitchToLoader());
                    }
                }
                else if (Preferences.Instance.Level == 9)
                {
                    upcomingSand.SetActive(true);
                    upcomingSand.gameObject.transform.DOMoveY((upcomingSand.transform.position.y + yAxis), 1.5f);

                    // Level 9 switches to the mixture once 16 objects remain.
                    if (totalObjects == 16)
                    {
                        FindObjectOfType<GameManager>().BlinkingScreen();
                        FindObjectOfType<MissionAI>().txtStory.text = "Fill the are with help of Mixture";
                        StartCoroutine(SwitchToMixture());
                    }
                }
            });
        }
    }

    /// <summary>
    /// Waits 2.5 s, then moves the mixture to mixturePositio, makes it drivable, swaps the control
    /// panels and points the free-look camera at it.
    /// </summary>
    IEnumerator SwitchToMixture()
    {
        yield return new WaitForSeconds(2.5f);
        this.gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
        driveControls.SetActive(true);
        mixture.GetComponent<RCC_CarControllerV3>().canControl = true;
        mixture.transform.GetChild(0).gameObject.SetActive(true);
        mixture.transform.position = mixturePositio.transform.position;
        mixture.transform.rotation = mixturePositio.transform.rotation;
        mixtureControls.SetActive(true);
        buldozerControls.SetActive(false);
        activForMixturelevel9.SetActive(true);

        freeRegCame.GetComponent<FreeLookCam>().SetTarget(mixture.transform);

        if (Preferences.Instance.Level == 9)
        {
            upcomingSand.SetActive(false);
        }
    }

    // One pulse of the button, as Mixture.BlinkingButton pulses its own.
    void AnimateButton()
    {
        animatObject.transform.DOScale(0.9f, 0.5f).OnComplete(() =>
        {
            animatObject.transform.DOScale(1f, 0.5f);
        });
    }

    /// <summary>
    /// Six seconds after a dump, both front and hand rotate back to zero over 2 s.
    /// </summary>
    public IEnumerator Normal()
    {
        yield return new WaitForSeconds(6f);
        front.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 2f);
        hand.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 2f);
    }
}
