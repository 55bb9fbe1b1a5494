/*
 * Drives a crane from held-button states. While stop is false, FixedUpdate pins hook and base1 to
 * their follow points, then steps rotatPart's yaw, scrollPart's travel and the rope's length
 * according to StateRotatPart, StateScroll and DownUpStat (1, -1 or 0). The pointer methods set
 * DownUpStat on press and reset it to 0 on release.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class CranController : MonoBehaviour {

    [Header("Basic Excvator Controlls")]
    public Transform rotatPart;
    public Transform scrollPart;
    public float minRotatePart;
    public float maxRotatePart;
    public float minScroll;
    public float maxScroll;
    float angle;
    public int StateRotatPart;
    public int StateScroll;
    public GameObject controls;
    public bool stop;
    public GameObject rope;
    public GameObject hook;
    public Transform position;
    public Transform hookPosition;
    public int DownUpStat;
    bool moveDown;
    bool moveUp;
    float yAxis = 9f;

    [Header("Sounds Settings")]
    public AudioClip bodyClip;
    public AudioSource audBody;

    public GameObject base1;
    public Transform basePoint;

    void Start()
    {
        // Controls are shown on every level except 10.
        if (Preferences.Instance.Level != 10)
        {
            controls.SetActive(true);
        }
    }

    void FixedUpdate()
    {
        if (!stop)
        {
            hook.transform.position = hookPosition.transform.position;
            base1.transform.position = basePoint.transform.position;
            switch (StateRotatPart)
            {
                case 1:
                    angle = rotatPart.transform.localEulerAngles.y;
                    // Euler angles come back in 0 to 360; mapping values above 180 to negatives
                    // lets signed limits work, e.g. 350 becomes -10.
                    angle = (angle > 180) ? angle - 360 : angle;
                    if (angle < maxRotatePart)
                    {
                        // 0.4 degrees per physics step, so at 50 steps per second about 20 degrees
                        // per second.
                        rotatPart.localEulerAngles += new Vector3(0, 0.4f, 0);
                    }

                    break;

                case -1:
                    angle = rotatPart.transform.localEulerAngles.y;
                    angle = (angle > 180) ? angle - 360 : angle;
                    if (angle > minRotatePart)
                    {
                        rotatPart.localEulerAngles -= new Vector3(0, 0.4f, 0);
                    }
                    break;
            }


            switch (StateScroll)
            {
                case 1:
                    // Travel runs at 5 units per second between local z 4 and 55.86; the check
                    // uses the position before the step, so one step can pass the limit slightly.
                    if (scrollPart.transform.localPosition.z >= 55.86)
                    {
                        break;
                    }
                    scrollPart.transform.Translate(Vector3.forward * Time.deltaTime * 5);
                    break;

                case -1:
                    if (scrollPart.transform.localPosition.z <= 4)
                    {
                        break;
                    }
                    scrollPart.transform.Translate(-Vector3.forward * Time.deltaTime * 5);
                    break;
            }

            if (DownUpStat == 1)
            {
                // Rope length is its y scale: DownUpStat 1 shrinks it by 0.05 per step from the
                // starting 9 down to about 0.1, and -1 grows it up to 10.61559.
                if (yAxis > 0.100f)
                {
                    yAxis -= .05f;
                    rope.transform.localScale = new Vector3(rope.transform.localScale.x, yAxis, rope.transform.localScale.z);
                }
            }

            if (DownUpStat == -1)
            {
                if (yAxis < 10.61559f)
                {
                    yAxis += 0.05f;
                    rope.transform.localScale = new Vector3(rope.transform.localScale.x, yAxis, rope.transform.localScale.z);
                }
            }
        }

    }

    /// <summary>
    /// Clears stop after 2 seconds, resuming FixedUpdate's movement.
    /// </summary>
    IEnumerator WaitToTrue()
    {
        yield return new WaitForSeconds(2);
        stop = false;
    }

    public void DownPointerDown()
    {
        DownUpStat = 1;
    }

    public void DownPointerUp()
    {
        DownUpStat = 0;
    }
    public void UpPointerDown()
    {
        DownUpStat = -1;
    }
    public void UpPointerUp()
    {
        DownUpStat = 0;
    }
}
