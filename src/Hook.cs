/*
 * Handles the crane hook's trigger contacts. When empty, it grabs a PickAble object, parents it to
 * the hook and tweens it to pickObjectPos; on levels 6 and 10 the tower crane pauses for 0.7 s,
 * and on level 8 the mobile crane does. When carrying, entering an object named Position releases
 * the load and tweens it onto that marker's first child pose. The marker is then destroyed and 100
 * is reported to the progress bar. The seventh finished placement starts the second task.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class Hook : MonoBehaviour
{
    /// <summary>
    /// True while something hangs on the hook; it blocks a second pickup and allows placing.
    /// </summary>
    public bool isPick;
    public GameObject placingObject;
    public GameObject pickObjectPos;
    public CranController towerCrane;
    public MobileTowerCrane mobileCrane;
    public GameObject level10objectParent;
    int count;
    public GameObject level10SecondPos;
    public GameObject secondPlacingObjects;
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "PickAble" && !isPick)
        {
            if(Preferences.Instance.Level == 6 || Preferences.Instance.Level == 10)
            {
                towerCrane.stop = true;
                StartCoroutine(WaitToStartTowerCrane());
            }
            if (Preferences.Instance.Level == 8)
            {
                mobileCrane.stop = true;
                StartCoroutine(WaitToStartMobileCrane());
            }
           
            placingObject = other.gameObject;
            // Untagging stops the object from being picked again, and the disabled collider keeps
            // it from retriggering while carried; the collider returns only when placing finishes.
            placingObject.tag = "Untagged";
            placingObject.gameObject.transform.parent = this.gameObject.transform;
            placingObject.GetComponent<BoxCollider>().enabled = false;
            isPick = true;
            // The 0.5 s move is shorter than the 0.7 s crane pause.
            placingObject.gameObject.transform.DOMove(pickObjectPos.transform.position, 0.5f);
        }
        if(other.gameObject.name == "Position" && isPick)
        {
            if (Preferences.Instance.Level == 10)
            {
                // On level 10, placed parts go under level10objectParent and the second marker set
                // is shown; on other levels the object moves to the scene root.
                placingObject.transform.parent = level10objectParent.transform;
                if(Preferences.Instance.Level == 10 && level10SecondPos != null)
                {
                    if(!level10SecondPos.activeInHierarchy)
                    {
                        level10SecondPos.SetActive(true);
                    }
                }
                
            }
            else
            {
                placingObject.transform.parent = null;

            }
            // The target pose is read before the marker is destroyed. The tween end values are
            // captured now, and so is the placed object, as the next pickup may come within 1 s.
            Transform childNow = other.transform.GetChild(0).transform;
            Destroy(other.gameObject);
            GameObject placedObject = placingObject;
            placingObject.transform.DOMove(childNow.transform.position,1);
            placingObject.transform.DOScale(1, 1);
            placingObject.transform.DORotate(childNow.transform.rotation.eulerAngles, 1).OnComplete(() => {
                placedObject.GetComponent<BoxCollider>().enabled = true;

                // count rises in the tween callback, so the second task starts 1.5 s after the
                // seventh placement finishes its 1 s tween, not when it enters the marker.
                count++;
                if(count == 7)
                {
                    FindObjectOfType<GameManager>().BlinkingScreen();
                    Invoke("SecondTaskAbjects", 1.5f);
                }
            });
            FindObjectOfType<ProgressBar>().Progress(100);
            // Clearing these now frees the hook for a new pickup while the 1 s placement tweens
            // are still running.
            placingObject = null;
            isPick = false;
        }
    }
    IEnumerator WaitToStartTowerCrane()
    {
        yield return new WaitForSeconds(0.7f);
        towerCrane.stop = false;
    }
    IEnumerator WaitToStartMobileCrane()
    {
        yield return new WaitForSeconds(0.7f);
        mobileCrane.stop = false;
    }
    public void SecondTaskAbjects()
    {
        FindObjectOfType<MissionAI>().txtStory.text = "Place modules now";
        FindObjectOfType<MissionAI>().ShowBriefening();
        secondPlacingObjects.SetActive(true);

    }
   
}
