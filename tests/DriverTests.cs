/*
 * Tests the bulldozer, front loader and dump loader scripts by building a level, moving time
 * forward with Engine.Run and then checking what should be visible, counted or under the driver's
 * control. Each test starts with Scene.Level, which resets the static engine, and then adds the
 * scripts with their empty public fields filled. The time steps fall just past the delays that the
 * tests expect. Where a short run asserts false and the next one asserts true, as with 2.44 s and
 * then 0.1 s, the switch is expected to happen between the two readings.
 */
using DG.Tweening;
using UnityEngine;
using UnityStandardAssets.Cameras;
using Xunit;

public class DriverTests
{
    /// <summary>
    /// Creates count separate objects named Pile and tagged PickAble, each with the controller,
    /// rigidbody, collider and child that Scene.Object gives them.
    /// </summary>
    static GameObject[] Pickables(int count)
    {
        var objects = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            objects[i] = Scene.Object("Pile", "PickAble");
        }
        return objects;
    }

    /// <summary>
    /// Runs one full load and dump. Each 2.1 s run lets a step finish before the next call, so
    /// callers can assert on the state after the dump.
    /// </summary>
    static void Dump(Buildozer dozer, GameObject pile)
    {
        dozer.LoadFront(pile);
        Engine.Run(2.1f);
        dozer.UnloadFront();
        Engine.Run(2.1f);
    }

    [Fact]
    public void BulldozerScoopsDumpsAndOpensTheSecondContainerOnLevelOne()
    {
        Scene.Level(1);
        // Scene.Story reads its text from this MissionAI, so it is needed wherever the story is
        // checked.
        Scene.Add<MissionAI>();
        var sand = Scene.Add<SandParticles>();
        // The piles exist before the dozer's first frame, and the count of 4 asserted after that
        // frame matches them.
        var piles = Pickables(4);
        var dozer = Scene.Add<Buildozer>();
        Engine.Run(0.1f);
        Assert.Equal(4, dozer.totalObjects);
        // Unloading with nothing loaded is expected to leave the count as it was.
        dozer.UnloadFront();
        Assert.Equal(4, dozer.totalObjects);

        // Loading takes control away at once. The pile is gone by 1.02 s and control is back by
        // 2.02 s.
        dozer.LoadFront(piles[0]);
        Assert.False(Scene.Controls(dozer.gameObject));
        Engine.Run(1.02f);
        Assert.True(piles[0] == null);
        Engine.Run(1f);
        Assert.True(Scene.Controls(dozer.gameObject));
        // Only the first unload after a load lowers the count, from 4 to 3; a second unload with
        // nothing newly loaded leaves it at 3.
        dozer.UnloadFront();
        Assert.Equal(3, dozer.totalObjects);
        dozer.UnloadFront();
        Assert.Equal(3, dozer.totalObjects);
        // About 2 s after the dump the next task starts: the story changes, the first container
        // hides, the second one shows and the sand target becomes 0.9.
        Engine.Run(2.02f);
        Assert.Equal("Fill up the area", Scene.Story());
        Assert.False(dozer.container1.activeInHierarchy);
        Assert.True(dozer.container2.activeInHierarchy);
        Assert.Equal(0.9f, sand.upComingValue);
        Engine.Run(2f);
        // The sand object itself is checked after a further 2 s, when its local height should be
        // near 0.2.
        Scene.Near(0.2f, sand.transform.localPosition.y);
    }

    [Fact]
    public void BulldozerRaisesSandAndHandsOverToTheLoaderOnLevelThree()
    {
        var manager = Scene.Level(3);
        var piles = Pickables(2);
        var dozer = Scene.Add<Buildozer>();
        // The camera sits on playerCam, which Scene.Add filled, and at the end it is expected to
        // target the loader.
        var camera = dozer.playerCam.AddComponent<RCC_Camera>();
        Engine.Run(0.1f);
        // On level 3 one dump is enough: the blink panel shows at once, while the loader gains
        // control only within the next 2 s.
        Dump(dozer, piles[0]);
        Assert.True(manager.blinkPanel.activeInHierarchy);
        Assert.False(Scene.Controls(dozer.loader));
        Engine.Run(2f);
        Scene.Near(0.5f, dozer.upcomingSand.transform.position.y);
        Assert.True(Scene.Controls(dozer.loader));
        Assert.False(Scene.Controls(dozer.gameObject));
        Assert.Same(dozer.loader.transform, camera.playerCar);
        Assert.True(dozer.loaderSand.activeInHierarchy);
    }

    [Fact]
    public void BulldozerStartsParkedOnLevelNineAndHandsOverToTheMixerAtSixteen()
    {
        Scene.Level(9);
        Scene.Add<MissionAI>();
        var piles = Pickables(17);
        var dozer = Scene.Add<Buildozer>();
        var camera = dozer.freeRegCame.AddComponent<FreeLookCam>();
        // Both markers are moved before the first frame, so the dozer is expected to start at
        // (3,0,3) and the mixer is later placed at (7,0,7).
        dozer.level9Position.transform.position = new Vector3(3, 0, 3);
        dozer.mixturePositio.transform.position = new Vector3(7, 0, 7);
        Engine.Run(0.1f);
        Assert.Equal(new Vector3(3, 0, 3), dozer.transform.position);
        Assert.False(Scene.Controls(dozer.gameObject));

        // With 17 piles, one dump takes the count to 16, since an unload after a load subtracts
        // one. The story changes at once and the mixer takes over within 2.5 s.
        Dump(dozer, piles[0]);
        Assert.Equal("Fill the are with help of Mixture", Scene.Story());
        Assert.False(Scene.Controls(dozer.mixture));
        Engine.Run(2.5f);
        Assert.True(Scene.Controls(dozer.mixture));
        Assert.False(Scene.Controls(dozer.gameObject));
        Assert.Equal(new Vector3(7, 0, 7), dozer.mixture.transform.position);
        // The free-look camera on freeRegCame is expected to move onto the mixer as well.
        Assert.Equal(new Vector3(7, 0, 7), camera.transform.position);
    }

    [Fact]
    public void BulldozerExhaustFollowsGasAndItsButtonPulses()
    {
        Scene.Level(1);
        var dozer = Scene.Add<Buildozer>();
        // Full gas on the dozer's own controller, which Scene.Object always adds, drives both the
        // exhaust and the button pulse.
        dozer.GetComponent<RCC_CarControllerV3>().gasInput = 1f;
        Engine.Run(0.52f);
        Assert.True(dozer.silencerParticles.activeInHierarchy);
        // Half a second in, the button scale is near 0.9; half a second later it is back at
        // exactly 1.
        Scene.Near(0.9f, dozer.animatObject.transform.localScale.x);
        Engine.Run(0.5f);
        Assert.Equal(1f, dozer.animatObject.transform.localScale.x);
        dozer.GetComponent<RCC_CarControllerV3>().gasInput = 0f;
        Engine.Run(2.5f);
        Assert.False(dozer.silencerParticles.activeInHierarchy);
        Assert.True(dozer.animatObject.transform.localScale.x < 0.95f);
    }

    [Fact]
    public void FrontLoaderCountsAndHandsTheLevelToWoodThenTheExcavator()
    {
        var manager = Scene.Level(5);
        Scene.Add<MissionAI>();
        var camera = new GameObject("Camera").AddComponent<FreeLookCam>();
        var walls = Pickables(6);
        var loader = Scene.Add<FrontLoader>();
        // Wood parts and stones start hidden so that their showing can be asserted. The excavator
        // is moved off the origin so the final camera check compares a position that is not the
        // default.
        loader.woodParts.SetActive(false);
        loader.stones.SetActive(false);
        loader.excvator.transform.position = new Vector3(4, 0, 4);
        Engine.Run(0.1f);
        Assert.Equal(6, loader.totalObject);

        // Two of the six counted walls are enough to show the blink panel and switch the story to
        // wood at once.
        loader.DestroyWalls(walls[0]);
        loader.DestroyWalls(walls[1]);
        Assert.True(manager.blinkPanel.activeInHierarchy);
        Assert.Equal("Break wood in order to clear the place", Scene.Story());
        // The wood parts are expected to appear between 2.44 s and 2.54 s after the second wall.
        Engine.Run(2.44f);
        Assert.False(loader.woodParts.activeInHierarchy);
        Engine.Run(0.1f);
        Assert.True(loader.woodParts.activeInHierarchy);

        // After the sixth wood piece the story asks for stones. Within 2.04 s the excavator takes
        // over, the stones show and the camera sits on the excavator's position.
        foreach (var wood in Pickables(6))
        {
            loader.DestroyWood(wood);
        }
        Assert.Equal("Load Loader with stones", Scene.Story());
        Engine.Run(2.04f);
        Assert.True(Scene.Controls(loader.excvator));
        Assert.False(Scene.Controls(loader.gameObject));
        Assert.True(loader.stones.activeInHierarchy);
        Assert.Equal(loader.excvator.transform.position, camera.transform.position);
    }

    [Fact]
    public void FrontLoaderBreaksStonesAndHandsTheRecountToTheForkliftOnLevelEight()
    {
        Scene.Level(8);
        Scene.Add<MissionAI>();
        var camera = new GameObject("Camera").AddComponent<FreeLookCam>();
        var stones = Pickables(3);
        var jack = Scene.Add<PalletJack>();
        var loader = Scene.Add<FrontLoader>();
        // Scene.Add filled forkLifter with a plain object that has no PalletJack, so it is
        // replaced here with the jack's own object.
        loader.forkLifter = jack.gameObject;
        loader.level8Position.position = new Vector3(1, 0, 1);
        loader.forkLifterPosition.transform.position = new Vector3(9, 0, 9);
        Engine.Run(0.1f);
        Assert.Equal(new Vector3(1, 0, 1), loader.transform.position);
        // A broken stone is expected to be destroyed within one 0.02 s frame.
        loader.BreakStones(stones[0]);
        Engine.Run(0.02f);
        Assert.True(stones[0] == null);

        // The recount happens at once: three stones less the destroyed one gives 2.
        loader.SwitchToForkLifter();
        Assert.Equal(2, jack.totalObjects);
        // The jack is expected to take control between 2.44 s and 2.54 s, with the camera moved to
        // the forklift marker.
        Engine.Run(2.44f);
        Assert.False(Scene.Controls(jack.gameObject));
        Engine.Run(0.1f);
        Assert.True(Scene.Controls(jack.gameObject));
        Assert.False(Scene.Controls(loader.gameObject));
        Assert.Equal(new Vector3(9, 0, 9), camera.transform.position);
        Assert.True(loader.forkLifterControls.activeInHierarchy);
    }

    [Fact]
    public void FrontLoaderButtonsCycleAndExhaustFollowsGas()
    {
        Scene.Level(5);
        var loader = Scene.Add<FrontLoader>();
        loader.frontAngleMin = -20;
        loader.handAngleMax = 30;
        loader.GetComponent<RCC_CarControllerV3>().gasInput = 1f;
        loader.LoadFront();
        Engine.Run(2.1f);
        Assert.True(loader.silencerParticles.activeInHierarchy);
        // Each button call swaps which button shows, in the order load, unload, normal and back to
        // load.
        Assert.True(loader.btnUnload.activeInHierarchy && !loader.btnLoad.activeInHierarchy);
        // A frontAngleMin of -20 reads as 340 because the Transform stub wraps Euler angles into
        // [0, 360).
        Scene.Near(340f, loader.front.transform.localEulerAngles.x);
        loader.UnloadFront();
        Engine.Run(2.1f);
        Assert.True(loader.btnNormal.activeInHierarchy && !loader.btnUnload.activeInHierarchy);
        // After unloading, the hand is expected at handAngleMax, which is 30.
        Scene.Near(30f, loader.hand.transform.localEulerAngles.z);
        loader.Normal();
        loader.GetComponent<RCC_CarControllerV3>().gasInput = 0f;
        Engine.Run(2.1f);
        Assert.False(loader.silencerParticles.activeInHierarchy);
        Assert.True(loader.btnLoad.activeInHierarchy && !loader.btnNormal.activeInHierarchy);
        // Normal is expected to bring the front back to exactly 0, and with the gas released the
        // exhaust goes off.
        Assert.Equal(0f, loader.front.transform.localEulerAngles.x);
    }

    [Fact]
    public void DumpLoaderUnloadsOnLevelFourAndHandsOverToTheExcavator()
    {
        var manager = Scene.Level(4);
        Scene.Add<MissionAI>();
        var camera = new GameObject("Camera").AddComponent<com.ootii.Cameras.CameraController>();
        var loader = Scene.Add<Loader>();
        // Both sand objects start hidden. The loader sand should show on the first frame, and the
        // ground sand only during the dump.
        loader.loaderSand.SetActive(false);
        loader.level4GroundSand.SetActive(false);
        Engine.Run(0.1f);
        Assert.True(loader.loaderSand.activeInHierarchy);

        // OnTriggerEnter is called directly with the collider of an object named and tagged
        // Destination. The blink panel and a drag of 200 are expected at once.
        loader.gameObject.SendMessage("OnTriggerEnter", Scene.Object("Destination", "Destination").GetComponent<BoxCollider>());
        Assert.True(manager.blinkPanel.activeInHierarchy);
        Assert.Equal(200f, loader.GetComponent<Rigidbody>().drag);
        Engine.Run(4.6f);
        // A reading of 311.477 is the wrapped form of a tilt of -48.523 degrees on the trailer's x
        // axis.
        Scene.Near(311.477f, loader.trailer.transform.localEulerAngles.x);
        Assert.True(loader.level4GroundSand.activeInHierarchy);
        // The excavator gains control between 11.3 s and 11.6 s after the trigger. By then the
        // trailer is back at 0, the camera's Anchor is the excavator and the loader is inactive.
        Engine.Run(6.7f);
        Assert.False(Scene.Controls(loader.excvator));
        Engine.Run(0.3f);
        Assert.True(Scene.Controls(loader.excvator));
        Assert.Equal("Load gravel into Mixture", Scene.Story());
        Assert.Same(loader.excvator.transform, camera.Anchor);
        Assert.Equal(0f, loader.trailer.transform.localEulerAngles.x);
        Assert.False(loader.gameObject.activeInHierarchy);
    }

    [Fact]
    public void DumpLoaderShowsTheGateOnLevelTenAndSwitchesToTheTowerCrane()
    {
        Scene.Level(10);
        Scene.Add<MissionAI>();
        var loader = Scene.Add<Loader>();
        // On level 10 the gate is expected to show on the first frame, and the tower crane
        // controls within 1.52 s of reaching the destination.
        loader.gate.SetActive(false);
        loader.towerCraneControls.SetActive(false);
        Engine.Run(0.1f);
        Assert.True(loader.gate.activeInHierarchy);
        loader.gameObject.SendMessage("OnTriggerEnter", Scene.Object("Destination", "Destination").GetComponent<BoxCollider>());
        Engine.Run(1.52f);
        Assert.True(loader.towerCraneControls.activeInHierarchy);
        Assert.Equal("Pick gate part one by one and place on their position", Scene.Story());
        Assert.False(loader.gameObject.activeInHierarchy);
    }

    [Fact]
    public void DumpLoaderSandMovesUpAndDown()
    {
        Scene.Level(2);
        var loader = Scene.Add<Loader>();
        for (int i = 0; i < 10; i++)
        {
            loader.LoaderSandUp();
        }
        // Ten raises put the sand near 0.068. Lowering it by 0.1 then gives 0.068 - 0.1 = -0.032,
        // checked to within 0.0001.
        Engine.Run(2.1f);
        Scene.Near(0.068f, loader.loaderSand.transform.localPosition.y, 0.0001f);
        loader.LoaderSandDown(0.1f);
        Engine.Run(2.1f);
        Scene.Near(-0.032f, loader.loaderSand.transform.localPosition.y, 0.0001f);
    }
}
