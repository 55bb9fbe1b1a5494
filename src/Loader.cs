/*
 * Runs the loader truck's stage. Start shows the load sand on level 4 or the gate on level 10.
 * Entering a Destination trigger destroys the marker and brakes the truck with heavy drag. Level 4
 * then dumps its load: it moves to level4NewPos, grows the ground sand, tips the trailer and
 * returns it, then passes control to the excavator. Level 10 passes to the tower crane instead.
 * LoaderSandUp and LoaderSandDown tween the sand's height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class Loader : MonoBehaviour
{
    [Header("Controlls")]
    public GameObject trailer;
    public GameObject trailerDoor;
    public GameObject SilencerParticles;

    [Header("For other Tasks")]
    public GameObject loaderSand;
    public GameObject thrower;
    public GameObject unloadParticles, gate;
    bool moveSandTexture;
    int randomNumber;
    int objectCount;
    /// <summary>
    /// Target local Y of loaderSand. It starts at 0, so each call builds on the last target rather
    /// than the sand's mid-tween height.
    /// </summary>
    float sandYValue;
    public Transform level4NewPos;
    public GameObject level4GroundSand;
    GameObject archasPosition;
    public GameObject level10HideObjects, level10ShowObjects;

    [Header("Switch to Tower Crane")]
    public GameObject towerCraneControls;

    [Header("Switch to Forklifter")]
    public GameObject forkLifter;
    public GameObject activatedObjects;
    public GameObject newPosition;

    [Header("Switch to Excvator")]
    public GameObject excvator;
    public GameObject excvatorControls;

    void Start ()
    {
        if(Preferences.Instance.Level == 4)
        {
            loaderSand.SetActive(true);
        }
        else if(Preferences.Instance.Level == 10)
        {
            gate.SetActive(true);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(moveSandTexture)
        {
            float offset = Time.time * -10;

        }
	}
  

    public void LoaderSandUp()
    {
        // Each call raises the target by 0.0068; five calls give 0.034.
        sandYValue += 0.0068f;
        loaderSand.transform.DOLocalMoveY(sandYValue, 2);
    }

    public void LoaderSandDown(float decrementValue)
    {
        // The caller chooses the step and nothing limits it, so a larger decrement gives a
        // negative target.
        sandYValue -= decrementValue;
        loaderSand.transform.DOLocalMoveY(sandYValue, 2);
    }
    
    public void UnloadLoader()
    {
        // On level 4 the truck jumps to the dump spot, and over 3 s the ground sand grows while
        // the load sand shrinks.
        if(Preferences.Instance.Level == 4)
        {
            
        this.gameObject.transform.position = level4NewPos.transform.position;
            this.gameObject.transform.rotation = level4NewPos.transform.rotation;
            level4GroundSand.SetActive(true);
            level4GroundSand.transform.DOScale(1, 3);
            unloadParticles.SetActive(true);
           
            loaderSand.transform.DOScale(0, 3);
        }
        trailerDoor.transform.DOLocalRotate(new Vector3(0, -90.00001f, 113), 3);
        // Door and trailer tip together for 3 s, but only the trailer tween goes on to
        // WaitToEmpty. SetUpdate(true) runs it on unscaled time, so it finishes even when
        // Time.timeScale is 0.
        trailer.transform.DOLocalRotate(new Vector3(-48.523f, 0.0f, 0.0f), 3).OnComplete(()=> 
        {
            StartCoroutine(WaitToEmpty());
        }).SetUpdate(true);
        
    }
    
    /// <summary>
    /// Holds the tipped pose for 1.5 s of scaled time, then returns both parts over 3 s.
    /// </summary>
    IEnumerator WaitToEmpty()
    {
        yield return new WaitForSeconds(1.5f);
        if(Preferences.Instance.Level == 4)
        {
            loaderSand.SetActive(false);
            unloadParticles.SetActive(false);
        }
        trailerDoor.transform.DOLocalRotate(new Vector3(0, -90.00001f, 0), 3);
        trailer.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 0.0f), 3).OnComplete(()=> {
            // On level 4, the finished return blinks the screen and starts the hand-over to the
            // excavator.
            if(Preferences.Instance.Level == 4)
            {
                FindObjectOfType<GameManager>().BlinkingScreen();

                StartCoroutine(SwitchToExcvator());
            }
        });
    }
    IEnumerator WaitToComplete()
    {
        yield return new WaitForSeconds(90);
        FindObjectOfType<GameManager>().LevelComplete();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Destination")
        {
            // Destroying the marker means each Destination triggers this only once.
            Destroy(other.gameObject);
            // Drag 200 brings the truck almost to a stop at every destination, whatever the level.
            this.gameObject.GetComponent<Rigidbody>().drag = 200;
            
           
            if (Preferences.Instance.Level == 4)
            {
                FindObjectOfType<GameManager>().BlinkingScreen();
                // The unload starts 1.5 s after the blink, the same delay the level 10 coroutine
                // waits.
                Invoke("UnloadLoader", 1.5f);
            }
            else if(Preferences.Instance.Level == 10)
            {
                FindObjectOfType<GameManager>().BlinkingScreen();

                StartCoroutine(SwitchToTowerCrane());
            }

        }
    }
    IEnumerator SwitchToTowerCrane()
    {
        yield return new WaitForSeconds(1.5f);
        level10HideObjects.SetActive(false);
        level10ShowObjects.SetActive(true);
        towerCraneControls.SetActive(true);
        FindObjectOfType<MissionAI>().txtStory.text = "Pick gate part one by one and place on their position";
        FindObjectOfType<MissionAI>().ShowBriefening();
        // Deactivating this object also stops its coroutines, so it has to be the last step.
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// After 2.5 s it enables the fork-lifter objects, points the camera at the fork lifter, gives
    /// it control and shows its mission, then hides this truck.
    /// </summary>
    IEnumerator SwitchToForklifter()
    {
        yield return new WaitForSeconds(2.5f);
        activatedObjects.SetActive(true);
        FindObjectOfType<com.ootii.Cameras.CameraController>().Anchor = forkLifter.transform;
        forkLifter.GetComponent<RCC_CarControllerV3>().canControl = true;
        forkLifter.transform.GetChild(0).gameObject.SetActive(true);
        FindObjectOfType<MissionAI>().txtStory.text = "Unload the loader and place the salt on highlighted area in Factory";
        FindObjectOfType<MissionAI>().ShowBriefening();
        this.gameObject.SetActive(false);
    }
    IEnumerator SwitchToExcvator()
    {
        yield return new WaitForSeconds(2.5f);
        // Moves the camera to the excavator and swaps input from this truck to it before hiding
        // the truck.
        FindObjectOfType<com.ootii.Cameras.CameraController>().Anchor = excvator.transform;
        excvatorControls.SetActive(true);
        this.gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
        excvator.GetComponent<RCC_CarControllerV3>().canControl = true;
        FindObjectOfType<MissionAI>().txtStory.text = "Load gravel into Mixture";
        FindObjectOfType<MissionAI>().ShowBriefening();
        this.gameObject.SetActive(false);
    }
}
