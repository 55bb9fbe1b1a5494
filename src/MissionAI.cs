/*
 * Sets up a level when it starts. Each assigned vehicle or character is activated and moved to its
 * spawn transform, and the drive controls are enabled. Outside level 1, the briefing panel is
 * shown with levelStory. ShowBriefening and HideBriefening slide panelChild vertically. Other
 * scripts set txtStory and call ShowBriefening to show new instructions.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MissionAI : MonoBehaviour
{
    public AudioClip     buttonSound;
    public AudioSource   audioSource;
    public GameObject    player;
    public GameObject    driver;
    public GameObject    secondPlayer;
    public GameObject    thirdPlayer;
    public Transform     playerPosition;
    public Transform     secondPlayerPosition;
    public Transform     thirdPlayerPosition;

    [Header("Story Settings")]
    public Text      txtStory;
    public string    levelStory;
    public GameObject missionPanel;
    public GameObject panelChild;
    public GameObject driveControls;

    void Start()
    {
        if (player)
        {
            player.SetActive(true);

            // In level 6 the player is activated and placed but is not given vehicle control.
            if (Preferences.Instance.Level != 6)
            {
                player.GetComponent<RCC_CarControllerV3>().canControl = true;
            }

            if (driver)
            {
                driver.SetActive(true);
            }
            player.transform.position = playerPosition.transform.position;
            player.transform.rotation = playerPosition.transform.rotation;
        }

        if (secondPlayer)
        {
            secondPlayer.SetActive(true);
            secondPlayer.transform.position = secondPlayerPosition.transform.position;
            secondPlayer.transform.rotation = secondPlayerPosition.transform.rotation;
        }

        if (thirdPlayer)
        {
            thirdPlayer.SetActive(true);
            thirdPlayer.transform.position = thirdPlayerPosition.transform.position;
            thirdPlayer.transform.rotation = thirdPlayerPosition.transform.rotation;

        }
        if (driveControls)
        {
            driveControls.SetActive(true);
        }
        // Level 1 gets no briefing at start.
        if (Preferences.Instance.Level != 1)
        {
            ShowBriefening();
            txtStory.text = levelStory;
        }
    }

    public void HideBriefening()
    {
        audioSource.PlayOneShot(buttonSound);
        // Sets time back to normal speed, whatever the scale was before.
        Time.timeScale = 1;
        // Slides the panel to local Y 1601 over half a second; the panel is deactivated only when
        // the slide ends.
        panelChild.transform.DOLocalMoveY(1601.0f, 0.5f).OnComplete(() => {
                                                                        missionPanel.SetActive(false);
                                                                    });

    }

    public void ShowBriefening()
    {
        // Activated first so the slide to local Y 324 is visible.
        missionPanel.SetActive(true);
        panelChild.transform.DOLocalMoveY(324.0f, 0.5f);
    }
}
