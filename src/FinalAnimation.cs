/*
 * Plays the ending as a timed chain: 5 s after start the two gates swing open over 2 s, the second
 * gate's finish plays the hand clip on every listed Animation, and 5 s later the ProgressBar's
 * happy ending runs.
 */
using UnityEngine;
using DG.Tweening;

public class FinalAnimation : MonoBehaviour
{
    public GameObject gate1;
    public GameObject gate2;
    public Animation[] anim;
    public GameObject crane;

	
	void Start ()
    {
        Invoke("OpenGate", 5);
        crane.SetActive(false);
	}
    void OpenGate()
    {
        gate1.transform.DORotate(new Vector3(0, 180, 0), 2);
        // Only this tween continues the chain; both gate tweens last 2 s, so they end together.
        gate2.transform.DORotate(new Vector3(0, 0, 0), 2).OnComplete(() => {
            ShakeHand();
        });
    }
    void ShakeHand()
    {
        foreach(Animation a in anim)
        {
            a.Play("hand");
        }
        Invoke("CompleteNow", 5);
    }
    void IdleNow()
    {
        foreach (Animation a in anim)
        {
            a.Play("idle");
        }
        
    }
    void CompleteNow()
    {
        FindObjectOfType<ProgressBar>().HappyEnding();
    }
}
