/*
 * Runs a timed build sequence for a series of structures. StartWorking moves two characters to
 * their work spots and plays their work animation. MakeStructure reveals children 6 to 11 of the
 * current structure. The structure also slides along local X for ten seconds. When the slide ends,
 * the characters go back and StopWorking restores the highlight and enables the next pick
 * collider. Progress is then reported and count advances. After the fourth build the screen blinks
 * and SwitchToMobileCrane hands play to the mobile crane and the placing part.
 */
using DG.Tweening;
using UnityEngine;

public class MakingStructure : MonoBehaviour
{
    public Animation[] chaAnim;
    public GameObject[]          structures;
    public GameObject            mobileCrane;
    public Transform             cranePosition;
    public GameObject            structurePart;
    public GameObject            placingPart;
    public GameObject            highLightedCube;
    public GameObject            driveControls;
    public Transform             char1NewPos;
    public Transform             char2NewPos;
    public GameObject[]          pickingStructures;
    public Transform             char1OldPos;
    public Transform             char2Oldps;
    /// <summary>
    /// Index into structures of the one being built; it advances once per finished slide, so four
    /// builds use indices 0 to 3.
    /// </summary>
    private int count;
    /// <summary>
    /// Index of the next child MakeStructure reveals; it runs from 6 to 11 and is reset to 6 once a
    /// sequence ends.
    /// </summary>
    int childCount = 6;
    /// <summary>
    /// Index into pickingStructures whose collider is enabled; StopWorking advances it after each
    /// build.
    /// </summary>
    int pickCount;

    void Start()
    {
        // Only the first pickable piece starts with its collider on; each later one is enabled by
        // StopWorking.
        pickingStructures[pickCount].gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    public void StartWorking()
    {
        // Starts the child reveal; it runs alongside the ten-second slide started below.
        MakeStructure();
        chaAnim[0].gameObject.transform.position = char1NewPos.transform.position;
        chaAnim[1].gameObject.transform.position = char2NewPos.transform.position;
        highLightedCube.SetActive(false);
        structures[count].SetActive(true);
        // The callback runs before count++, so StopWorking and the second slide still act on the
        // structure just built.
        structures[count].gameObject.transform.DOLocalMoveX(99.9f, 10).OnComplete(() => {
                                                                                      chaAnim[0].gameObject.transform.position = char1OldPos.transform.position;
                                                                                      chaAnim[1].gameObject.transform.position = char2Oldps.transform.position;
                                                                                      StopWorking();
                                                                                      structures[count].gameObject.transform.DOLocalMoveX(105.84f, 10);
                                                                                      FindObjectOfType<ProgressBar>().Progress(100);

                                                                                      count++;

                                                                                      // After four builds, with count 0, 1, 2 and 3, count
                                                                                      // reaches 4 and the crane phase is scheduled.
                                                                                      if (count >= 4)
                                                                                      {
                                                                                          FindObjectOfType<GameManager>().BlinkingScreen();
                                                                                          // Called by name 1.5 seconds later, after the screen
                                                                                          // blink has started.
                                                                                          Invoke("SwitchToMobileCrane", 1.5f);
                                                                                      }
                                                                                  });

        foreach (var a in chaAnim)
        {
            a.Play("work1");
        }
    }

    void MakeStructure()
    {
        // Reveals one child per call; the call chain continues through the tween callback below.
        structures[count].transform.GetChild(childCount).gameObject.SetActive(true);

        // Scaling cranePosition to 1 takes one second, which here acts as a timer. Child 6 appears
        // at once and child 7 after one second. Child 11 appears after five seconds, and at six
        // seconds childCount passes 11 and is reset to 6.
        cranePosition.DOScale(1, 1).OnComplete(() => {
                                                   childCount++;
                                                   if (childCount <= 11)
                                                   {
                                                       MakeStructure();
                                                   }
                                                   else
                                                   {
                                                       childCount = 6;

                                                   }

                                               });
    }

    public void StopWorking()
    {
        // After the fourth structure the highlight stays hidden, since no further building
        // follows; count is incremented only after this call.
        if (count < 3)
        {
            highLightedCube.SetActive(true);
        }
        foreach (var a in chaAnim)
        {
            a.Play("idle");
        }
        // Moves on to the next pickable piece and enables its collider.
        pickCount++;
        pickingStructures[pickCount].gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Places the mobile crane at cranePosition and gives it control. It then swaps the structure
    /// part for the placing part and removes the PlacingBricks component from this object.
    /// </summary>
    void SwitchToMobileCrane()
    {
        mobileCrane.SetActive(true);
        driveControls.SetActive(true);
        mobileCrane.GetComponent<RCC_CarControllerV3>().canControl = true;
        mobileCrane.transform.position = cranePosition.transform.position;
        mobileCrane.transform.rotation = cranePosition.transform.rotation;
        FindObjectOfType<MissionAI>().txtStory.text = "Place structures";
        FindObjectOfType<MissionAI>().ShowBriefening();
        structurePart.SetActive(false);
        placingPart.SetActive(true);
        Destroy(gameObject.GetComponent<PlacingBricks>());
    }
}
