/*
 * Operates an excavator. FixedUpdate steps body yaw and boom, arm and hand pitch within per-joint
 * limits from the State fields, and calls game over below a set height. The hand angle arms
 * pickNow or dropNow and tries DropObject. Trigger and collision callbacks pick up sand or objects
 * depending on the level and set picked. A drop needs dropNow, picked and throwNow (being inside
 * the "Thrower" trigger), and on level 2 fills the next child of that trigger. Update scrolls the
 * track textures while moving.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class ExcavatorControl : MonoBehaviour
{
    [Header("Controlls")]
    public Transform body;
    public Transform lBow;
    public Transform arm;
    public Transform hand;
    public float minBody;
    public float maxBody;
    public float minLBow;
    public float maxLBow;
    public float minArm;
    public float maxArm;
    public float minHand;
    public float maxHand;
    float angle;
    public int StateBody;
    public int StateLBow;
    public int StateArm;
    public int StateHand;

    public Renderer chainRigh;
    public Renderer chainLeft;
    public float moveSpeed;

    public GameObject operatingControls;
    public GameObject sandInhand;
    float downValue = 0.12f;

    public bool pickNow;
    public bool dropNow;
    public bool picked;
    public bool throwNow;
    public GameObject pickObjectsParent;

    GameObject pickObject;
    GameObject sandParent;

    public GameObject sandParticles;

    void Start()
    {
        // Level 4 starts with the operating controls hidden.
        if (Preferences.Instance.Level == 4)
        {
            operatingControls.SetActive(false);
        }
        else
        {
            operatingControls.SetActive(true);
        }
    }

    void Update()
    {
        // Offset is Time.time times moveSpeed rather than an accumulated value, and it is only
        // updated at speed 1 or more.
        if (this.gameObject.GetComponent<RCC_CarControllerV3>().speed >= 1)
        {
            float move = Time.time * moveSpeed;
            chainRigh.material.SetTextureOffset("_MainTex", new Vector2(move, 0));
            chainLeft.material.SetTextureOffset("_MainTex", new Vector2(move, 0));
        }
    }

    void OnTriggerStay(Collider other)
    {
        // sandParent is kept while inside "Thrower" with a load because DropObject reads its
        // children; OnTriggerExit clears it.
        if (other.gameObject.name == "Thrower" && picked)
        {
            throwNow = true;
            sandParent = other.gameObject;
        }

        // picked is set on every level here, but particles and visible sand appear only on level
        // 4.
        if (pickNow && other.gameObject.tag == "PickAble" && !picked)
        {
            if (Preferences.Instance.Level == 4)
            {
                PickSand(other.gameObject);
            }
            picked = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "PickAble" && !picked)
        {
            //pick sand and load it
            if (Preferences.Instance.Level == 2)
            {
                // Shows sand with particles, sinks the pile by downValue over 1 s (e.g. local y
                // 0.5 to 0.38), then tilts the hand via the other PickSand.
                PickSand(other.gameObject);
                other.transform.DOLocalMoveY(other.gameObject.transform.localPosition.y - downValue, 1f);
                PickSand();
            }

            //pick sand and drop only, while lowered
            else if(Preferences.Instance.Level == 4 && pickNow)
            {
                // Level 4 shows the sand and tilts the hand without particles.
                PickSand();
            }
            
        }
    }

    void PickSand()
    {
        // The tween stops at 60, and FixedUpdate needs an angle above 60 before dropNow is set, so
        // this tilt alone never triggers a drop.
        sandInhand.SetActive(true);
        hand.transform.DOLocalRotate(new Vector3(0, 0, 60), 1f);
        picked = true;
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving the thrower clears throwNow, so drops only happen while inside it.
        if (other.gameObject.name == "Thrower")
        {
            throwNow = false;
            sandParent = null;
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (pickNow && (other.gameObject.tag == "PickAble" ) && !picked)
        {
            // The object must carry a BoxCollider; with its Rigidbody removed and collider off, it
            // is parented and snapped to pickObjectsParent so it moves with the machine.
            Rigidbody tempRb = other.gameObject.GetComponent<Rigidbody>();
            Destroy(tempRb);
            pickObject = other.gameObject;
            pickObject.gameObject.GetComponent<BoxCollider>().enabled = false;
            pickObject.gameObject.transform.parent = pickObjectsParent.transform;
            pickObject.gameObject.transform.position = pickObjectsParent.transform.position;
            picked = true;
        }
    }

    void PickSand(GameObject other)
    {
        // Particles are removed after 3 seconds.
        GameObject temp = Instantiate(sandParticles, other.transform.position, Quaternion.identity);
        Destroy(temp, 3f);
        sandInhand.SetActive(true);
        picked = true;
    }
    
    void DropObject()
    {
        if (dropNow && throwNow && picked)
        {
            // Cleared before the level check, so on levels other than 2 and 4 a drop only resets
            // picked.
            picked = false;

            //drop sand only
            if (Preferences.Instance.Level == 2 || Preferences.Instance.Level == 4)
            {
                GameObject temp1 = Instantiate(sandParticles, sandInhand.transform.position, Quaternion.identity);
                Destroy(temp1, 3f);
                sandInhand.SetActive(false);
                // Each drop reports 100 to the progress bar.
                FindObjectOfType<ProgressBar>().Progress(100);
                if(Preferences.Instance.Level == 2)
                {
                    // Fills the first inactive child among the first three, scaling it to 1 over 1
                    // s; e.g. the first drop shows child 0, the second child 1, and once all three
                    // are active later drops change none.
                    if (!sandParent.transform.GetChild(0).gameObject.activeInHierarchy) // activate child 1
                    {
                        sandParent.transform.GetChild(0).gameObject.SetActive(true);
                        sandParent.transform.GetChild(0).gameObject.transform.DOScale(1f, 1f);
                    }

                    else if (!sandParent.transform.GetChild(1).gameObject.activeInHierarchy) // activate child 2
                    {
                        sandParent.transform.GetChild(1).gameObject.SetActive(true);
                        sandParent.transform.GetChild(1).gameObject.transform.DOScale(1f, 1f);
                    }

                    else if (!sandParent.transform.GetChild(2).gameObject.activeInHierarchy) // activate child 3
                    {
                        sandParent.transform.GetChild(2).gameObject.SetActive(true);
                        sandParent.transform.GetChild(2).gameObject.transform.DOScale(1f, 1f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns sandParticles off after 2 seconds.
    /// </summary>
    IEnumerator WaitToDeactivePart()
    {
        yield return new WaitForSeconds(2);
        print("Caled");
        sandParticles.SetActive(false);
    }

    // for body, bow, arm and hand movement
    void FixedUpdate()
    {
        // Below y -114.59, GameOver is called on every physics step the machine stays there.
        if(this.gameObject.transform.position.y <= -114.59f)
        {
            FindObjectOfType<GameManager>().GameOver();
        }

        switch (StateBody)
        {
            case 1:
                angle = body.transform.localEulerAngles.y;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle < maxBody)
                {
                    // Body turns 0.8 degrees per step, boom 0.6, arm 0.4 and hand 2, each only
                    // while inside its min and max.
                    body.localEulerAngles += new Vector3(0, 0.8f, 0);
                }
                break;

            case -1:
                angle = body.transform.localEulerAngles.y;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle > minBody)
                {
                    body.localEulerAngles -= new Vector3(0, 0.8f, 0);
                }
                break;
        }

        switch (StateLBow)
        {
            case 1:
                angle = lBow.transform.localEulerAngles.z;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle < maxLBow)
                {
                    lBow.localEulerAngles += new Vector3(0, 0, 0.6f);
                }
                break;

            case -1:
                angle = lBow.transform.localEulerAngles.z;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle > minLBow)
                {
                    lBow.localEulerAngles -= new Vector3(0, 0, 0.6f);
                }
                break;
        }

        switch (StateArm)
        {
            case 1:
                angle = arm.transform.localEulerAngles.z;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle < maxArm)
                {
                    arm.localEulerAngles += new Vector3(0, 0, 0.4f);
                }
                break;

            case -1:
                angle = arm.transform.localEulerAngles.z;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle > minArm)
                {
                    arm.localEulerAngles -= new Vector3(0, 0, 0.4f);
                }
                break;
        }

        switch (StateHand)
        {
            case 1:
                angle = hand.transform.localEulerAngles.z;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle < maxHand)
                {
                    hand.localEulerAngles += new Vector3(0, 0, 2f);
                    // The angle is read before the step, so only once the hand is already past 60
                    // are drop mode and DropObject tried, and this repeats each step the hand
                    // keeps rising below maxHand.
                    if(angle > 60)
                    {
                        dropNow = true;
                        pickNow = false;
                        DropObject();
                    }
                }
                break;

            case -1:
                angle = hand.transform.localEulerAngles.z;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle > minHand)
                {
                    hand.localEulerAngles -= new Vector3(0, 0, 2f);
                    // Lowering the hand below 60 re-arms picking and ends drop mode.
                    if (angle < 60)
                    {
                        pickNow = true;
                        dropNow = false;
                    }
                }
                break;
        }

    }
}
