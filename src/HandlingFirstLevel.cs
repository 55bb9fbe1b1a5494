/*
 * Runs the first level's intro. A cutscene cuts between two cameras, blinking the screen before
 * each cut. After 170 one-second ticks it stops the cuts and plays a timed two-character
 * conversation, then hands over to the bulldozer. The skip button jumps straight to the bulldozer
 * stage. That stage places and enables the bulldozer, starts the game music and removes this
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HandlingFirstLevel : MonoBehaviour
{
    public GameObject ottiCamera;
    public GameObject tankCamera;
    public GameObject animationOjbects;
    public GameObject talkingCharacters;
    public GameObject clearObjects;
    public GameObject allControls;
    public GameObject skipPannel;
    public AudioSource audioSource;
    public AudioClip animMusic, gameMusic;
    /// <summary>
    /// Seconds elapsed in the cutscene, advanced by Counting.
    /// </summary>
    int count;
    public UnityEngine.UI.Text character1;
    public UnityEngine.UI.Text character2;
    public GameObject conversationPanel;
    public Animation character1Anim, character2Anim;
    public GameObject progressBar;
    public GameObject bulldozer;
    public Transform bulldozerPosition;
    public GameObject driveControls;

    // Use this for initialization
    void Start ()
    {
        // The first cut comes after 10 s. Each cut then schedules the next one: blink, swap 1.5 s
        // later, blink again 10 s after that, so the view changes about every 11.5 s.
        Invoke("TankCamera", 10);
        // Ticks once per second from start. At 170 ticks (about 170 s) the cutscene ends and the
        // tick and the camera turns are cancelled.
        InvokeRepeating("Counting", 0, 1);
        allControls.SetActive(false);
        skipPannel.SetActive(true);
        audioSource.clip = animMusic;
        audioSource.Play();
    }
	void Counting()
    {
        count++;
        if (count >= 170)
        {
            FindObjectOfType<GameManager>().BlinkingScreen();
            Invoke("SwitchToConversation", 1.5f);
            // All four are cancelled because the camera cycle re-arms itself; cancelling only the
            // tick would keep cutting cameras during the conversation.
            CancelInvoke("Counting");
            CancelInvoke("TankCamera");
            CancelInvoke("OttiCamera");
            CancelInvoke("SwitchCameras");
        }
    }
    /// <summary>
    /// OttiCamera and TankCamera do the same thing. SwitchCameras picks the direction from
    /// ottiCamera's state, not from which of these ran.
    /// </summary>
    void OttiCamera()
    {
        FindObjectOfType<GameManager>().BlinkingScreen();
        Invoke("SwitchCameras", 1.5f);
    }
    void TankCamera()
    {
        FindObjectOfType<GameManager>().BlinkingScreen();
        Invoke("SwitchCameras", 1.5f);
    }
    void SwitchCameras ()
    {
        // activeInHierarchy is also false when a parent is inactive, which counts as the tank view
        // and switches to ottiCamera.
        if(ottiCamera.activeInHierarchy)
        {
            ottiCamera.SetActive(false);
            tankCamera.SetActive(true);
            Invoke("TankCamera", 10);
        }
        else
        {
            ottiCamera.SetActive(true);
            tankCamera.SetActive(false);
            Invoke("OttiCamera", 10);
        }
        
       
    }
    void SwitchToConversation()
    {
        conversationPanel.SetActive(true);
        Destroy(animationOjbects.gameObject);
        talkingCharacters.SetActive(true);
        StartCoroutine(Conversation());
    }
    /// <summary>
    /// Four lines alternate between the speakers. The speaker plays talking and the listener idle,
    /// and the lines hold for 7, 5, 5 and 5 s.
    /// </summary>
    IEnumerator Conversation()
    {
        character1.text = "As you know enemy attack on us and they destroy our border wall";
        character2.text = string.Empty;
        character1Anim.Play("talking");
        character2Anim.Play("idle");
        yield return new WaitForSeconds(7);
        character1.text = string.Empty;
        character2.text = "I know sir";
        character1Anim.Play("idle");
        character2Anim.Play("talking");
        yield return new WaitForSeconds(5);
        character1.text = "I decided this time we build more powerful wall that use for defend";
        character2.text = string.Empty;
        character1Anim.Play("talking");
        character2Anim.Play("idle");
        yield return new WaitForSeconds(5);
        character1.text = string.Empty;
        character2.text = "Ok I build it";
        character1Anim.Play("idle");
        character2Anim.Play("talking");
        yield return new WaitForSeconds(5);
        // The lines end 22 s in, the blink follows 5 s later at 27 s, and the bulldozer appears at
        // 28.5 s.
        Invoke("BlinkingScreen", 5);
        Invoke("SwitchToBulldozer", 6.5F);
    }
    void BlinkingScreen ()
    {
        FindObjectOfType<GameManager>().BlinkingScreen();
        // The blink also closes the panel only if it is still open.
        if(conversationPanel.activeInHierarchy)
        {
            conversationPanel.SetActive(false);
        }
    }
    /// <summary>
    /// Blinks first, then after 1.5 s removes the cutscene objects and enters the bulldozer stage.
    /// </summary>
    public void BtnSkip()
    {
        FindObjectOfType<GameManager>().BlinkingScreen();
        StartCoroutine(WaitToSkip());
        if (conversationPanel.activeInHierarchy)
        {
            conversationPanel.SetActive(false);
        }
    }
    IEnumerator WaitToSkip()
    {
        yield return new WaitForSeconds(1.5f);
        Destroy(talkingCharacters.gameObject);
        Destroy(animationOjbects);
        SwitchToBulldozer();
    }
     /// <summary>
     /// Places the bulldozer at bulldozerPosition with physics on and input enabled, and shows the
     /// mission text and briefing.
     /// </summary>
     void SwitchToBulldozer()
    {
        bulldozer.SetActive(true);
        allControls.SetActive(true);
        driveControls.SetActive(true);
        bulldozer.GetComponent<RCC_CarControllerV3>().canControl = true;
        bulldozer.GetComponent<Rigidbody>().isKinematic = false;
        bulldozer.transform.position = bulldozerPosition.transform.position;
        bulldozer.transform.rotation = bulldozerPosition.transform.rotation;
        FindObjectOfType<MissionAI>().txtStory.text = "Remove the destroyed wall and drag to highlighted area";
        FindObjectOfType<MissionAI>().ShowBriefening();
        progressBar.SetActive(true);
        Destroy(talkingCharacters.gameObject);
        clearObjects.SetActive(true);
        // Destroy is deferred to the end of the frame, so the music and panel lines below still
        // run.
        Destroy(this.gameObject.GetComponent<HandlingFirstLevel>());
        audioSource.clip = gameMusic;
        audioSource.Play();
        skipPannel.SetActive(false);
    }
}
