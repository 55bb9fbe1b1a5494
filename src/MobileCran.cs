/*
 * Controls a mobile crane's upper parts in FixedUpdate from state fields that UI handlers set.
 * StateBody turns the body about Y between minBody and maxBody, StateLBow changes the rod's Y
 * scale, and DownUpStat changes the rope's Y scale. The rope and hook parent are pinned to their
 * anchor transforms on each step. Falling below Y -114.59 or entering a "Destroyer" trigger ends
 * the game. Exhaust particles follow the gas input, and Start may turn on rain or fit the magnet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MobileCran : MonoBehaviour
{
    [Header("Basic Excvator Controlls")]
    public Transform body;
    public Transform lBow;
    public float     minBody;
    public float     maxBody;
    public float     minLBow;
    public float     maxLBow;
    public int       StateBody;
    public int       StateLBow;
    public int       DownUpStat;
    public GameObject cranRod;
    public GameObject rope;
    public GameObject hookParent;
    public GameObject hook;
    public GameObject magnet;
    public Transform position;
    public GameObject cranPosition;
    public GameObject rainParitcles;
    public Transform hookPosition;


    [Header("Sounds Settings")]
    public AudioClip bodyClip;
    public AudioSource audBody;
    public bool stopMove;
    private float angle;
    int randomNumber;
    public GameObject SilencerParticles;

    bool moveUp;
    bool moveDown;
    /// <summary>
    /// Starting Y scales of the rod and the rope; 0.3210275 is also the shortest the rod can
    /// retract to.
    /// </summary>
    private float yAxis = 0.3210275f;
    private float yAxis1 = 0.3766888f;


    void Start()
    {
        // Range with int arguments excludes the upper bound, so the result is 0 to 3 and rain
        // appears one time in four.
        randomNumber = UnityEngine.Random.Range(0, 4);
        if (randomNumber == 3)
        {
            rainParitcles.SetActive(true);
        }

        if (Preferences.Instance.Level == 3)
        {
            hook.SetActive(false);
            // Level 3 uses the magnet in place of the hook.
            magnet.SetActive(true);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Destroyer")
        {
            FindObjectOfType<GameManager>().GameOver();
        }
    }

    private void Update()
    {
        if (gameObject.GetComponent<RCC_CarControllerV3>().gasInput <= 0)
        {
            SilencerParticles.SetActive(false);
        }
        else
        {
            SilencerParticles.SetActive(true);
        }

    }

    private void FixedUpdate()
    {

        // GameOver is called again on each fixed step while the crane stays below this height.
        if (gameObject.transform.position.y <= -114.59f)
        {
            FindObjectOfType<GameManager>().GameOver();
        }


        rope.transform.position = position.transform.position;
        hookParent.transform.position = hookPosition.transform.position;

        switch (StateBody)
        {//Body
            case 1:
                angle = body.transform.localEulerAngles.y;
                // localEulerAngles is read back as 0 to 360, so values above 180 are mapped to
                // negatives before comparing with min and max; for example, 350 becomes -10.
                angle = (angle > 180) ? angle - 360 : angle;
                // The body turns 0.4 degrees per fixed step while held, stopping at the limit.
                if (angle < maxBody)
                    body.localEulerAngles += new Vector3(0, 0.4f, 0);
                break;
            case -1:
                angle = body.transform.localEulerAngles.y;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle > minBody)
                    body.localEulerAngles -= new Vector3(0, 0.4f, 0);
                break;
        }

        switch (StateLBow)
        {//Lower Bow
            case 1:
                // The rod's Y scale grows by 0.05 per fixed step; retracting stops at the starting
                // value 0.3210275.
                yAxis += 0.05f;
                cranRod.transform.localScale = new Vector3(cranRod.transform.localScale.x, yAxis, cranRod.transform.localScale.z);
                break;
            case -1:
                if (yAxis <= 0.3210275f) break;
                yAxis -= 0.05f;
                cranRod.transform.localScale = new Vector3(cranRod.transform.localScale.x, yAxis, cranRod.transform.localScale.z);
                break;
        }

        if (DownUpStat == -1)
        {
            // The rope shortens by 0.01 per step down to 0.1; return leaves FixedUpdate, which has
            // no work after this.
            if (yAxis1 <= 0.1f) return;
            yAxis1 -= 0.01f;
            rope.transform.localScale = new Vector3(rope.transform.localScale.x, yAxis1, rope.transform.localScale.z);
        }

        if (DownUpStat == 1)
        {
            // While stopMove is set, lowering is skipped. A WaitToTrue coroutine is started on
            // each such step and clears the flag after two seconds.
            if (stopMove)
            {
                StartCoroutine(WaitToTrue());
                return;
            }
            // The rope lengthens by 0.01 per step up to 1.033676.
            if (yAxis1 >= 1.033676f) return;
            yAxis1 += 0.01f;
            rope.transform.localScale = new Vector3(rope.transform.localScale.x, yAxis1, rope.transform.localScale.z);

        }
    }

    IEnumerator WaitToTrue()
    {
        yield return new WaitForSeconds(2f);
        stopMove = false;
    }

    /// <summary>
    /// The down button lengthens the rope with 1, the up button shortens it with -1, and releasing
    /// either sets 0 to stop.
    /// </summary>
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
