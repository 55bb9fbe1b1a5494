/*
 * Tests the excavator, the cranes, the touch-stick input and the hook by setting their state
 * fields or calling their trigger and collision handlers by message, then moving time forward and
 * checking transforms, flags and panels. Each test starts from Scene.Level. Angle readings go
 * through the Transform stub, which wraps Euler angles into [0, 360), so a negative angle reads as
 * 360 plus that angle. Several joint tests set a small limit and, after one second, expect the
 * joint slightly past it.
 */
using UnityEngine;
using Xunit;

public class OperatorTests
{
    /// <summary>
    /// Builds a fresh level with the excavator's hand parented under the machine; setting parent
    /// keeps the hand's world pose. The sand in the hand starts hidden and the hand limit is 90.
    /// </summary>
    static ExcavatorControl Excavator(int level)
    {
        Scene.Level(level);
        var excavator = Scene.Add<ExcavatorControl>();
        excavator.hand.parent = excavator.transform;
        excavator.sandInhand.SetActive(false);
        excavator.maxHand = 90;
        return excavator;
    }

    [Fact]
    public void ExcavatorScoopsAndDropsIntoTheThrowerOnLevelTwo()
    {
        var excavator = Excavator(2);
        var bar = Scene.Add<ProgressBar>();
        bar.totalTasks = 3;
        var thrower = Scene.Object("Thrower");
        // The thrower's first child comes from Scene.Object. Two more parts are added, all start
        // hidden, and each drop is expected to reveal the next part in order.
        var parts = new[] { thrower.transform.GetChild(0).gameObject, Scene.Object("Part2"), Scene.Object("Part3") };
        foreach (var part in parts)
        {
            part.transform.parent = thrower.transform;
            part.SetActive(false);
        }
        var sand = Scene.Object("Sand", "PickAble");
        // In each round, touching sand fills the hand at once, and after 1.1 s the excavator is
        // over the thrower. Raising the hand then sets picked for a single frame: true after 0.02
        // s, false after 0.04 s.
        for (int drop = 0; drop < 2; drop++)
        {
            excavator.gameObject.SendMessage("OnTriggerEnter", sand.GetComponent<BoxCollider>());
            Assert.True(excavator.sandInhand.activeInHierarchy);
            Engine.Run(1.1f);
            excavator.gameObject.SendMessage("OnTriggerStay", thrower.GetComponent<BoxCollider>());
            excavator.StateHand = 1;
            Engine.Run(0.02f);
            Assert.True(excavator.picked);
            Engine.Run(0.02f);
            Assert.False(excavator.picked);
            excavator.StateHand = 0;
        }
        Assert.False(excavator.sandInhand.activeInHierarchy);
        // Two drops out of three tasks fill the bar to 2/3 and reveal two of the three parts, with
        // the hand empty again.
        Scene.Near(2f / 3f, bar.fill.localScale.x);
        Assert.True(parts[0].activeInHierarchy && parts[1].activeInHierarchy);
        Assert.False(parts[2].activeInHierarchy);
        Scene.Near(-0.24f, sand.transform.localPosition.y);
    }

    [Fact]
    public void ExcavatorHidesControlsOnLevelFourAndScoopsOnlyWhileLowered()
    {
        var excavator = Excavator(4);
        var sand = Scene.Object("Sand", "PickAble").GetComponent<BoxCollider>();
        // With the hand raised to 70 and minHand at 0, touching sand is not expected to pick
        // anything. Level 4 also hides the operating controls on the first frame.
        excavator.hand.localEulerAngles = new Vector3(0, 0, 70);
        excavator.minHand = 0;
        Engine.Run(0.02f);
        Assert.False(excavator.operatingControls.activeInHierarchy);
        excavator.gameObject.SendMessage("OnTriggerStay", sand);
        excavator.gameObject.SendMessage("OnTriggerEnter", sand);
        Assert.False(excavator.picked);

        // Lowering the hand for 0.2 s sets pickNow, after which the same trigger stay picks the
        // sand.
        excavator.StateHand = -1;
        Engine.Run(0.2f);
        Assert.True(excavator.pickNow);
        excavator.gameObject.SendMessage("OnTriggerStay", sand);
        Assert.True(excavator.picked && excavator.sandInhand.activeInHierarchy);
    }

    [Fact]
    public void ExcavatorJointsStopAtTheirLimits()
    {
        var excavator = Excavator(2);
        excavator.maxBody = 10;
        excavator.minLBow = -5;
        // The body turns up toward maxBody 10 and the lower bow turns down toward minLBow -5.
        // After 1 s each is expected 0.4 past its limit: 10.4, and 354.6, the wrapped form of
        // -5.4.
        excavator.StateBody = 1;
        excavator.StateLBow = -1;
        Engine.Run(1f);
        Scene.Near(10.4f, excavator.body.localEulerAngles.y);
        Scene.Near(354.6f, excavator.lBow.localEulerAngles.z);
    }

    [Fact]
    public void ExcavatorPicksByCollisionScrollsTracksAndFallIsGameOver()
    {
        var excavator = Excavator(2);
        // This is the GameManager that Scene.Level added.
        var manager = UnityEngine.Object.FindObjectOfType<GameManager>();
        // pickNow is forced so that a plain collision picks the block without lowering the hand.
        excavator.pickNow = true;
        excavator.moveSpeed = 2;
        excavator.pickObjectsParent.transform.position = new Vector3(1, 1, 1);
        var block = Scene.Object("Block", "PickAble");
        // The picked block is expected under pickObjectsParent at (1,1,1), with its collider off
        // and its rigidbody removed by the end of the half-second run.
        excavator.gameObject.SendMessage("OnCollisionEnter", new Collision(block));
        excavator.GetComponent<RCC_CarControllerV3>().speed = 1;
        Engine.Run(0.5f);
        Assert.Same(excavator.pickObjectsParent.transform, block.transform.parent);
        Assert.Equal(new Vector3(1, 1, 1), block.transform.position);
        Assert.False(block.GetComponent<BoxCollider>().enabled);
        Assert.Null(block.GetComponent<Rigidbody>());
        // The left track's texture offset is checked after 0.5 s at speed 1 with moveSpeed 2. The
        // right track is checked after a further 0.5 s at half speed.
        Scene.Near(1f, excavator.chainLeft.material.GetTextureOffset("_MainTex").x);

        excavator.GetComponent<RCC_CarControllerV3>().speed = 0.5f;
        Engine.Run(0.5f);
        Scene.Near(1f, excavator.chainRigh.material.GetTextureOffset("_MainTex").x);
        Assert.False(manager.gameOverPanel.activeInHierarchy);
        // Dropping the machine to y = -120 should show the game-over panel within one frame.
        excavator.transform.position = new Vector3(0, -120, 0);
        Engine.Run(0.02f);
        Assert.True(manager.gameOverPanel.activeInHierarchy);
    }

    [Fact]
    public void TowerCraneTurnsScrollsMovesTheRopeAndHoldsWhileStopped()
    {
        Scene.Level(6);
        var crane = Scene.Add<CranController>();
        crane.controls.SetActive(false);
        // Level 6 is expected to show the controls on the first frame. After 1 s the rotation
        // should be near 2 against a limit of 1.9, and the scroll part near 55.9 from 55.
        crane.maxRotatePart = 1.9f;
        crane.scrollPart.localPosition = new Vector3(0, 0, 55);
        // The hook marker sits 10 units ahead of the rotating part, so a 2 degree turn moves it
        // sideways by 10 × sin 2° ≈ 0.349, the 0.35 expected for the hook's x.
        crane.hookPosition.parent = crane.rotatPart;
        crane.hookPosition.localPosition = new Vector3(0, 0, 10);
        crane.StateRotatPart = 1;
        crane.StateScroll = 1;
        Engine.Run(1f);
        Assert.True(crane.controls.activeInHierarchy);
        Scene.Near(2f, crane.rotatPart.localEulerAngles.y);
        Scene.Near(55.9f, crane.scrollPart.localPosition.z, 0.05f);
        Scene.Near(0.35f, crane.hook.transform.position.x);

        crane.StateScroll = 0;
        // Lowering the rope for 1 s is expected to bring its length scale to about 6.5.
        crane.DownPointerDown();
        Engine.Run(1f);
        Scene.Near(6.5f, crane.rope.transform.localScale.y);
        // While stop is set, neither raising the rope nor moving the hook marker to the origin
        // changes the rope or the hook.
        crane.stop = true;
        crane.UpPointerDown();
        crane.hookPosition.position = new Vector3(0, 0, 0);
        Engine.Run(1f);
        Scene.Near(6.5f, crane.rope.transform.localScale.y);
        Scene.Near(0.35f, crane.hook.transform.position.x);
        crane.stop = false;
        Engine.Run(1f);
        // Once stop is cleared, one more second of raising is expected to take the rope scale to
        // about 9.
        Scene.Near(9f, crane.rope.transform.localScale.y);
    }

    [Fact]
    public void TowerCraneControlsStayHiddenOnLevelTen()
    {
        Scene.Level(10);
        var crane = Scene.Add<CranController>();
        // Unlike level 6, the controls hidden here should still be hidden after the first frame.
        crane.controls.SetActive(false);
        Engine.Run(0.02f);
        Assert.False(crane.controls.activeInHierarchy);
    }

    [Fact]
    public void MobileCraneUsesTheMagnetOnLevelThreeMovesBoomAndRopeAndFallsIntoTheDestroyer()
    {
        var manager = Scene.Level(3);
        var crane = Scene.Add<MobileCran>();
        crane.magnet.SetActive(false);
        crane.maxBody = 1;
        crane.StateBody = 1;
        crane.StateLBow = 1;
        crane.GetComponent<RCC_CarControllerV3>().gasInput = 1f;
        Engine.Run(1f);
        // On level 3 the magnet shows in place of the hook, and full gas turns the exhaust on.
        Assert.True(crane.magnet.activeInHierarchy && !crane.hook.activeInHierarchy);
        Assert.True(crane.SilencerParticles.activeInHierarchy);
        // The body is expected at 1.2 against maxBody 1, and the rod scale at 2.821 after one
        // second of raising the boom.
        Scene.Near(1.2f, crane.body.localEulerAngles.y);
        Scene.Near(2.821f, crane.cranRod.transform.localScale.y);

        crane.StateLBow = -1;
        Engine.Run(2f);
        // Two seconds of lowering take the rod scale down by 2.5, to about 0.321.
        Scene.Near(0.321f, crane.cranRod.transform.localScale.y, 0.05f);
        crane.StateLBow = 0;
        crane.stopMove = true;
        crane.DownPointerDown();
        Engine.Run(1.9f);
        // With movement stopped and the rope lowering, its scale is still exactly 1 after 1.9 s
        // and near 0.8267 after a further second.
        Assert.Equal(1f, crane.rope.transform.localScale.y);
        Engine.Run(1f);
        Scene.Near(0.8267f, crane.rope.transform.localScale.y, 0.1f);

        // Touching an object named Destroyer shows the game-over panel at once.
        crane.gameObject.SendMessage("OnTriggerEnter", Scene.Object("Destroyer").GetComponent<BoxCollider>());
        Assert.True(manager.gameOverPanel.activeInHierarchy);
    }

    [Fact]
    public void MobileTowerCraneMovesItsPartsHookFollowsAndStopHoldsIt()
    {
        var manager = Scene.Level(8);
        var crane = Scene.Add<MobileTowerCrane>();
        crane.operatingControls.SetActive(false);
        crane.maxLBow = 1;
        // The first extending part starts turned 270 degrees about y at local x -0.5, and after 1
        // s of extending it is expected near 0.01.
        crane.extendPart1.transform.localEulerAngles = new Vector3(0, 270, 0);
        crane.extendPart1.transform.localPosition = new Vector3(-0.5f, 0, 0);
        crane.followPoint.position = new Vector3(2, 3, 4);
        crane.StateLBow = 1;
        crane.StateExtexShrink = 1;
        crane.DownUpStat = -1;
        Engine.Run(1f);
        Assert.False(crane.operatingControls.activeInHierarchy);
        // The hook is expected exactly at followPoint, and the rope at zero world rotation.
        Assert.Equal(new Vector3(2, 3, 4), crane.hook.transform.position);
        Assert.Equal(new Vector3(0, 0, 0), crane.rope.transform.eulerAngles);
        Scene.Near(1.2f, crane.lBow.localEulerAngles.z);
        Scene.Near(0.01f, crane.extendPart1.transform.localPosition.x);
        Scene.Near(0.01061f, crane.rope.transform.localScale.y, 0.0002f);

        // While stop is set, shrinking holds the part at 0.01. Once released, one second moves it
        // to about -0.1.
        crane.stop = true;
        crane.StateExtexShrink = -1;
        Engine.Run(1f);
        Scene.Near(0.01f, crane.extendPart1.transform.localPosition.x);
        crane.stop = false;
        Engine.Run(1f);
        Scene.Near(-0.1f, crane.extendPart1.transform.localPosition.x);

        crane.gameObject.SendMessage("OnTriggerEnter", Scene.Object("Destroyer").GetComponent<BoxCollider>());
        Assert.True(manager.gameOverPanel.activeInHierarchy);
    }

    [Fact]
    public void TouchSticksSetTheMachinesStates()
    {
        Scene.Level(2);
        var sticks = Scene.Add<FreakManager>();
        sticks.excavator = Scene.Add<ExcavatorControl>();
        sticks.Crane = Scene.Add<CranController>();
        sticks.mobilerTowerCrane = Scene.Add<MobileTowerCrane>();
        sticks.excavator.StateHand = 1;
        // Axes are written through CF2Input, and after one frame each state follows its axis. +1
        // gives StateBody 1. -0.6 on ArmHandHor gives StateHand 0, overriding the 1 set before. -1
        // gives StateScroll -1, and +1 gives DownUpStat 1.
        ControlFreak2.CF2Input.SetAxis("ExcvatorHor", 1f);
        ControlFreak2.CF2Input.SetAxis("ArmHandHor", -0.6f);
        ControlFreak2.CF2Input.SetAxis("SCranRotateVer", -1f);
        ControlFreak2.CF2Input.SetAxis("MobilerCraneLV", 1f);
        Engine.Run(0.02f);
        Assert.Equal(1, sticks.excavator.StateBody);
        Assert.Equal(0, sticks.excavator.StateHand);
        Assert.Equal(-1, sticks.Crane.StateScroll);
        Assert.Equal(1, sticks.mobilerTowerCrane.DownUpStat);
        // Releasing the stick returns StateBody to 0.
        ControlFreak2.CF2Input.SetAxis("ExcvatorHor", 0f);
        Engine.Run(0.02f);
        Assert.Equal(0, sticks.excavator.StateBody);
    }

    [Theory]
    [InlineData(6)]
    [InlineData(10)]
    public void HookCarriesPiecesToTheirPositionsAndAfterSevenStartsTheSecondTask(int level)
    {
        var manager = Scene.Level(level);
        Scene.Add<MissionAI>();
        var bar = Scene.Add<ProgressBar>();
        // With 14 tasks, each placed piece adds 1/14 to the bar.
        bar.totalTasks = 14;
        var hook = Scene.Add<Hook>();
        hook.towerCrane = Scene.Add<CranController>();
        hook.level10SecondPos.SetActive(false);
        hook.secondPlacingObjects.SetActive(false);
        hook.pickObjectPos.transform.position = new Vector3(0, -1, 0);
        // A Position trigger is sent with nothing held; the 1/14 expected after the first
        // placement shows that it counted nothing.
        hook.gameObject.SendMessage("OnTriggerEnter", Scene.Object("Position").GetComponent<BoxCollider>());
        for (int i = 1; i <= 7; i++)
        {
            var piece = Scene.Object("Piece", "PickAble");
            // Catching a piece untags it, turns its collider off and stops the crane. The piece
            // reaches pickObjectPos within 0.6 s, and the crane is free again by 0.8 s.
            hook.gameObject.SendMessage("OnTriggerEnter", piece.GetComponent<BoxCollider>());
            Assert.Equal("Untagged", piece.tag);
            Assert.False(piece.GetComponent<BoxCollider>().enabled);
            Assert.True(hook.towerCrane.stop);
            Engine.Run(0.6f);
            Assert.Equal(new Vector3(0, -1, 0), piece.transform.position);
            Assert.True(hook.towerCrane.stop);
            Engine.Run(0.2f);
            Assert.False(hook.towerCrane.stop);

            var marker = Scene.Object("Position");
            marker.transform.position = new Vector3(i, 0, 5);
            marker.transform.eulerAngles = new Vector3(0, 90, 0);
            // Within 1.02 s the piece takes the marker's position and its 90 degree facing, the
            // marker is destroyed and the collider comes back. On level 10 only, the piece is
            // parented under level10objectParent.
            hook.gameObject.SendMessage("OnTriggerEnter", marker.GetComponent<BoxCollider>());
            Scene.Near(i / 14f, bar.fill.localScale.x);
            Engine.Run(1.02f);
            Assert.True(marker == null);
            Assert.Equal(new Vector3(i, 0, 5), piece.transform.position);
            Scene.Near(90f, piece.transform.eulerAngles.y);
            Assert.True(piece.GetComponent<BoxCollider>().enabled);
            Assert.Same(level == 10 ? hook.level10objectParent.transform : null, piece.transform.parent);
        }
        // After seven pieces the blink panel shows, and 1.5 s later the second set of objects and
        // the module story appear.
        Assert.Equal(level == 10, hook.level10SecondPos.activeInHierarchy);
        Assert.True(manager.blinkPanel.activeInHierarchy);
        Assert.False(hook.secondPlacingObjects.activeInHierarchy);
        Engine.Run(1.5f);
        Assert.True(hook.secondPlacingObjects.activeInHierarchy);
        Assert.Equal("Place modules now", Scene.Story());
    }
}
