/*
 * Operates a mobile tower crane in FixedUpdate from state fields. It covers body yaw and boom
 * pitch, each clamped to its min and max, a two-part extension, and rope length set through Y
 * scale. The hook is pinned to followPoint on each step. While stop is true, all of this,
 * including the hook pin, is skipped. Operating controls are shown except in level 8, and entering
 * a "Destroyer" trigger ends the game.
 */
using UnityEngine;

public class MobileTowerCrane : MonoBehaviour
{
    [Header("Basic Mobile Tower Crane Controlls")]
    public Transform body;
    public Transform lBow;
    public float     minBody;
    public float     maxBody;
    public float     minLBow;
    public float     maxLBow;
    public int       StateBody;
    public int       StateLBow;
    public int       StateExtexShrink;
    public int       DownUpStat;

    public GameObject   operatingControls;
    public GameObject   extendPart1;
    public GameObject   extendPart2;
    public GameObject   rope;
    public GameObject   hook;
    public Transform    followPoint;
    public bool         stop;

    [Header("Basic Mobile Tower Crane Controlls")]
    private float angle;
    /// <summary>
    /// Starting rope scale, which is also the shortest the rope can go.
    /// </summary>
    private float yAxis = 0.005611429f;

    void Start()
    {
        if (Preferences.Instance.Level != 8)
        {
            operatingControls.SetActive(true);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Destroyer")
        {
            FindObjectOfType<GameManager>().GameOver();
        }
    }

    void FixedUpdate()
    {
        if (!stop)
        {
            hook.transform.position = followPoint.transform.position;
            hook.transform.rotation = followPoint.transform.rotation;
            // Keeps only the y and w components, so the rope hangs straight and turns with the body.
            rope.transform.rotation = new Quaternion(0, rope.transform.rotation.y, 0, rope.transform.rotation.w);
            switch (StateBody)
            {//Body
                case 1:
                    angle = body.transform.localEulerAngles.y;
                    // Angles above 180 are mapped to negatives so they compare with signed limits;
                    // the body moves 0.4 degrees per step.
                    angle = (angle > 180) ? angle - 360 : angle;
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
                    angle = lBow.transform.localEulerAngles.z;
                    // The same signed mapping is used on the boom's Z angle, which moves 0.3
                    // degrees per fixed step.
                    angle = (angle > 180) ? angle - 360 : angle;
                    if (angle < maxLBow)
                        lBow.localEulerAngles += new Vector3(0, 0, 0.3f);
                    break;
                case -1:
                    angle = lBow.transform.localEulerAngles.z;
                    angle = (angle > 180) ? angle - 360 : angle;
                    if (angle > minLBow)
                        lBow.localEulerAngles -= new Vector3(0, 0, 0.3f);
                    break;
            }

            switch (StateExtexShrink)
            {//Extening/Shrinking
                case 1:
                    // The limit is read from extendPart1's local X, while both parts translate
                    // along their own Z axis. Extension continues while X is below 0, and
                    // retraction while it is above -0.08088288. Inside FixedUpdate, deltaTime is
                    // the fixed step, so the parts move one unit per second.
                    if (extendPart1.transform.localPosition.x < 0)
                    {
                        extendPart1.transform.Translate(Vector3.back * Time.deltaTime);
                        extendPart2.transform.Translate(Vector3.back * Time.deltaTime);
                    }
                    break;
                case -1:
                    if (extendPart1.transform.localPosition.x > -0.08088288f)
                    {
                        extendPart2.transform.Translate(Vector3.forward * Time.deltaTime);
                        extendPart1.transform.Translate(Vector3.forward * Time.deltaTime);
                    }
                    break;
            }



            // Here 1 shortens the rope and -1 lengthens it, 0.0001 per step. Going from
            // 0.005611429 to 0.01652665 takes about 110 fixed steps.
            if (DownUpStat == 1)
            {
                if (yAxis <= 0.005611429f) return;
                yAxis -= 0.0001f;
                rope.transform.localScale = new Vector3(rope.transform.localScale.x, yAxis, rope.transform.localScale.z);
            }

            if (DownUpStat == -1)
            {
                if (yAxis >= 0.01652665f) return;
                yAxis += 0.0001f;
                rope.transform.localScale = new Vector3(rope.transform.localScale.x, yAxis, rope.transform.localScale.z);
            }
        }
    }
}
