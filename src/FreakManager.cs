/*
 * Copies the virtual-input axes into the state fields of the excavator, tower crane and mobile
 * crane every frame, so those controllers always act on the current stick positions.
 */
using UnityEngine;

public class FreakManager : MonoBehaviour
{
    public ExcavatorControl excavator;
    public CranController Crane;
    public MobileTowerCrane mobilerTowerCrane;

    // Update is called once per frame
    void Update()
    {
        // The int cast truncates toward zero, so any axis value inside (-1, 1), such as 0.7, gives
        // state 0; only full deflection sets 1 or -1.
        excavator.StateBody =(int) ControlFreak2.CF2Input.GetAxis("ExcvatorHor");
        excavator.StateLBow = (int)ControlFreak2.CF2Input.GetAxis("ExcvatorVer");
        excavator.StateArm = (int)ControlFreak2.CF2Input.GetAxis("ArmHandVer");
        excavator.StateHand = (int)ControlFreak2.CF2Input.GetAxis("ArmHandHor");
        Crane.StateRotatPart = (int)ControlFreak2.CF2Input.GetAxis("SCranRotateHor");
        Crane.StateScroll = (int)ControlFreak2.CF2Input.GetAxis("SCranRotateVer");

        mobilerTowerCrane.StateBody =(int) ControlFreak2.CF2Input.GetAxis("MobilerCranRH");
        mobilerTowerCrane.StateLBow = (int)ControlFreak2.CF2Input.GetAxis("MobilerCraneRV");
        mobilerTowerCrane.StateExtexShrink = (int)ControlFreak2.CF2Input.GetAxis("MobilerCraneLH");
        mobilerTowerCrane.DownUpStat = (int)ControlFreak2.CF2Input.GetAxis("MobilerCraneLV");
    }
}
