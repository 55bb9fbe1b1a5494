using DG.Tweening;
using  UnityEngine;

public class AnimatObjects : MonoBehaviour
{
    [Header("Only use for blinking objects")]
    public bool blinking = true; // only use for blinking objects
    MeshRenderer blinkObject;
    public Material mat1;
    public Material mat2;
    float xValue = 1, zValue = 1, yValue = 1;

    [Header("Only use for animate Area")]
    public bool animatPointingArea; // only use for animate Area
    public GameObject anayEmptyGameObject;
    public GameObject animateArea;
    public float animateValue = 0.8f;
    
    [Header("Animate Object up and down")]
    public bool animatUpDown; // only use for animating an object up and down
    public GameObject animateObject;
    public float moveValue = .44f;

    /// <summary>
    /// Each enabled effect starts its own self-repeating tween loop here. Several flags can be on
    /// together on one object.
    /// </summary>
    void Start()
    {
        // The scale read here is the target of every blink tween, so it is read before the
        // effects start.
        this.xValue = this.gameObject.transform.localScale.x;
        this.zValue = this.gameObject.transform.localScale.z;
        this.yValue = this.gameObject.transform.localScale.y;

        blinkObject = this.gameObject.GetComponent<MeshRenderer>();// for blinking cones lights

        if (blinking == true) // for blinking cones light
        {
            BlinkingObject();
        }

        if (this.animatPointingArea ==true) // for pointing area
        {
            PointingArea();
        }

        if (this.animatUpDown == true) // animat object up and down
        {
            AnimateUpDown();
        }
    }

    //for blinking cone lights
    public void BlinkingObject()
    {
        if (blinking == false)
            return;

        // Each 0.2 s tween paces one material swap: mat2, then mat1, then the next cycle. Setting
        // blinking to false ends the loop at its next call.
        this.gameObject.transform.DOScale(new Vector3(xValue, yValue, zValue), 0.2f).OnComplete(() =>
        {
            blinkObject.material = mat2;
            this.gameObject.transform.DOScale(new Vector3(xValue, yValue, zValue), 0.2f).OnComplete(() =>
            {
                blinkObject.material = mat1;
                BlinkingObject();
            });
        });
    }

    //for Pointing Area
    void PointingArea()
    {
        // Pulses between full scale 1 and animateValue, 0.2 s each way, forever. At 0.8 the area
        // shrinks to 80 %.
        animateArea.transform.DOScale(1, 0.2f).OnComplete(() =>
        {
            animateArea.transform.DOScale((animateValue), 0.2f).OnComplete(() =>
            {
                PointingArea();
            });
        });
    }

    // for object up and down
    void AnimateUpDown()
    {
        // Rises to moveValue over 1.5 s, then the zero-duration tween snaps back to local Y 0, so
        // the bob only ever moves upward.
        animateObject.transform.DOLocalMoveY(moveValue, 1.5f).OnComplete(() =>
        {
            animateObject.transform.DOLocalMoveY(0, 0).OnComplete(() =>
            {
                AnimateUpDown();
            });
        });
    }
}
