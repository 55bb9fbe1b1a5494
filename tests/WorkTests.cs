/*
 * Exercises vehicle and construction components through the same harness. Levels are chosen with
 * Scene.Level, components added with Scene.Add, Unity messages such as OnTriggerEnter and
 * OnCollisionEnter delivered with SendMessage, and time advanced with Engine.Run. Most runs end
 * just past a round delay (1.52, 2.02, 5.02 s) so the step due at that moment has happened.
 * Several tests follow one object through a chain of handovers: the mixer to the pump, forklift
 * and crane, the pallet jack to the loader, and delivered pieces to the mobile crane. At each
 * stage they check control, camera targets and story text.
 */
using UnityEngine;
using UnityStandardAssets.Cameras;
using Xunit;

public class WorkTests
{
    /// <summary>
    /// Returns the BoxCollider of the Destination object, which the mixer tests send as the
    /// OnTriggerEnter argument.
    /// </summary>
    static BoxCollider Destination() => Scene.Object("Destination", "Destination").GetComponent<BoxCollider>();

    [Fact]
    public void MixerSpinsParksOnLevelFiveAndItsUnloadFillsTheAreaAndCompletesTheLevel()
    {
        var manager = Scene.Level(5);
        Scene.Add<MissionAI>();
        var mixer = Scene.Add<Mixture>();
        mixer.newPosition.position = new Vector3(6, 0, 6);
        mixer.fillingParticles.SetActive(false);
        Engine.Run(0.1f);
        // About 5 degrees of local x rotation after 0.1 s shows the drum is already turning.
        Scene.Near(5f, mixer.rotatePart.transform.localEulerAngles.x);
        mixer.gameObject.SendMessage("OnTriggerEnter", Destination());
        // The blink panel is expected immediately on arrival, before the 2.02 s wait that follows.
        Assert.True(manager.blinkPanel.activeInHierarchy);
        Engine.Run(2.02f);
        Assert.Equal(new Vector3(6, 0, 6), mixer.transform.position);
        Assert.Equal("Press button to fill area", Scene.Story());
        Assert.False(mixer.driveControls.activeInHierarchy);
        // The unload button is expected at about 0.9 of unit scale at this point.
        Scene.Near(0.9f, mixer.btnUnlod.transform.localScale.x);

        // After unloading, the button hides at once. At 2.02 s the drum's y angle is 270 and the
        // particles are on. Completion has not happened at 21.92 s but has by 22.12 s, when the
        // concrete sits at local y -2.22.
        mixer.UnloadMixture();
        Assert.False(mixer.btnUnlod.activeInHierarchy);
        Engine.Run(2.02f);
        Assert.Equal(270f, mixer.rotatePart.transform.localEulerAngles.y);
        Assert.True(mixer.fillingParticles.activeInHierarchy);
        Engine.Run(19.9f);
        Assert.False(manager.levelCompletePanel.activeInHierarchy);
        Engine.Run(0.2f);
        Assert.Equal(-2.22f, mixer.fillingConcrete.transform.localPosition.y);
        Assert.True(manager.levelCompletePanel.activeInHierarchy);
    }

    [Fact]
    public void MixerRunsThePumpSequenceOnLevelSeven()
    {
        Scene.Level(7);
        Scene.Add<MissionAI>();
        // A CameraController from the com.ootii namespace is created so its Anchor can be checked
        // as the mixer retargets it.
        var camera = new GameObject("Camera").AddComponent<com.ootii.Cameras.CameraController>();
        var mixer = Scene.Add<Mixture>();
        mixer.level7NewPosition.transform.position = new Vector3(2, 0, 8);
        mixer.pumpControls.SetActive(false);
        mixer.gameObject.SendMessage("OnTriggerEnter", Destination());
        // 1.52 s after arrival the camera is anchored on pumpFillingObject. By 8.02 s it has moved
        // to camFollwPart and the pump controls are shown.
        Engine.Run(1.52f);
        Assert.Equal(new Vector3(2, 0, 8), mixer.transform.position);
        Assert.Same(mixer.pumpFillingObject.transform, camera.Anchor);
        Engine.Run(6.5f);
        Assert.True(mixer.pumpControls.activeInHierarchy);
        Assert.Same(mixer.camFollwPart.transform, camera.Anchor);
        Assert.Equal("Press button to operate filling machinary", Scene.Story());
    }

    [Fact]
    public void MixerHandsOverToTheForkliftAndToTheCrane()
    {
        Scene.Level(9);
        var camera = new GameObject("Camera").AddComponent<FreeLookCam>();
        var wallClip = camera.gameObject.AddComponent<ProtectCameraFromWallClip>();
        var mixer = Scene.Add<Mixture>();
        mixer.forLifterPosition.transform.position = new Vector3(3, 0, 1);
        mixer.cranPosition.transform.position = new Vector3(8, 0, 2);
        // A look angle of 45 makes the later check for 0 prove that the crane switch resets it.
        camera.m_LookAngle = 45f;
        // The coroutines are started directly rather than through a trigger, and each is given
        // 2.52 s to finish.
        mixer.StartCoroutine(mixer.SwitchToForkLifter());
        Engine.Run(2.52f);
        Assert.True(Scene.Controls(mixer.forkLifter));
        Assert.False(Scene.Controls(mixer.gameObject));
        // The forklift switch moves the camera itself to forLifterPosition. The crane switch moves
        // the crane to cranPosition, disables the mixer and sets the wall-clip distance to 30.
        Assert.Equal(new Vector3(3, 0, 1), camera.transform.position);

        mixer.StartCoroutine(mixer.SwitchToCrane());
        Engine.Run(2.52f);
        Assert.Equal(new Vector3(8, 0, 2), mixer.crane.transform.position);
        Assert.False(mixer.gameObject.activeInHierarchy);
        Assert.Equal(0f, camera.m_LookAngle);
        Assert.Equal(30f, wallClip.closestDistance);
    }

    [Fact]
    public void PalletJackStartsParkedOnLevelSevenLiftsAPieceAndUnloadsItAtFinal()
    {
        Scene.Level(7);
        var jack = Scene.Add<PalletJack>();
        // With no object assigned, the jack starts empty and the collision below is what loads it.
        jack.myObject = null;
        jack.btnUnload.SetActive(false);
        jack.level7Position.transform.position = new Vector3(0, 0, -3);
        jack.objectPos.position = new Vector3(0, 1, 2);
        var piece = Scene.Object("Slab", "PickAble");
        var arrow = Scene.Object("Arrow");
        // The arrow is parented under the piece, and the test expects it hidden once the piece is
        // picked.
        arrow.transform.parent = piece.transform;
        Engine.Run(0.1f);
        Assert.Equal(new Vector3(0, 0, -3), jack.transform.position);

        jack.gameObject.SendMessage("OnCollisionEnter", new Collision(piece));
        // The piece's collider must be disabled as soon as the collision arrives, before any time
        // passes.
        Assert.False(piece.GetComponent<BoxCollider>().enabled);
        Engine.Run(1.02f);
        Assert.True(Scene.Controls(jack.gameObject));
        Assert.Same(jack.lifter.transform, piece.transform.parent);
        Assert.False(arrow.activeInHierarchy);
        Engine.Run(1f);
        // One second after pickup, the lifter is at local y 0.5 and the piece at world y 1.5, each
        // within 0.03.
        Scene.Near(0.5f, jack.lifter.transform.localPosition.y, 0.03f);
        Scene.Near(1.5f, piece.transform.position.y, 0.03f);

        // Staying inside the Final trigger is what reveals the unload button.
        jack.gameObject.SendMessage("OnTriggerStay", Scene.Object("Final").GetComponent<BoxCollider>());
        Assert.True(jack.btnUnload.activeInHierarchy);
        jack.Unload();
        Engine.Run(1.4f);
        Assert.Null(piece.transform.parent);
        Assert.Equal("Untagged", piece.tag);
        // Both the button and the picked flag must be cleared by the unload.
        Assert.False(jack.btnUnload.activeInHierarchy || jack.picked);
    }

    [Theory]
    [InlineData(5, true)]
    [InlineData(3, false)]
    public void PalletJackHandsItsPieceToTheLoaderAtItsPose(int level, bool takesOver)
    {
        Scene.Level(level);
        Scene.Add<MissionAI>();
        var jack = Scene.Add<PalletJack>();
        // An RCC_Camera is added to playerCam so the test can read which transform its playerCar
        // points at.
        jack.playerCam.AddComponent<RCC_Camera>();
        var piece = jack.myObject;
        jack.loaderPlacePos.transform.position = new Vector3(4, 1, 0);
        jack.loaderPlacePos.transform.eulerAngles = new Vector3(0, 90, 0);
        var loader = Scene.Object("Loader", "Loader");
        jack.loader = loader;
        jack.gameObject.SendMessage("OnCollisionEnter", new Collision(loader));
        // After 2.02 s the piece is expected under the loader at loaderPlacePos with a y angle of
        // 90. Control and the camera pass to the loader 1.02 s later, on level 5 only.
        Engine.Run(2.02f);
        Assert.Same(loader.transform, piece.transform.parent);
        Assert.Equal(new Vector3(4, 1, 0), piece.transform.position);
        Scene.Near(90f, piece.transform.eulerAngles.y);
        Engine.Run(1.02f);
        Assert.Equal(takesOver, Scene.Controls(loader));
        Assert.Equal(takesOver, jack.playerCam.GetComponent<RCC_Camera>().playerCar == loader.transform);
    }

    [Fact]
    public void DeliveredPiecesBuildFourStructuresThenTheMobileCraneTakesOver()
    {
        var manager = Scene.Level(9);
        Scene.Add<MissionAI>();
        var bar = Scene.Add<ProgressBar>();
        bar.totalTasks = 4;
        var maker = Scene.Add<MakingStructure>();
        maker.gameObject.AddComponent<PlacingBricks>();
        maker.chaAnim = new[] { new GameObject("Worker1").AddComponent<Animation>(), new GameObject("Worker2").AddComponent<Animation>() };
        maker.structures = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            maker.structures[i] = new GameObject("Structure");
            for (int part = 0; part < 12; part++)
            {
                new GameObject("Part").transform.parent = maker.structures[i].transform;
                // Parts 0 to 5 start active and 6 to 11 inactive, so each delivery's progress can
                // be read from which parts are shown.
                maker.structures[i].transform.GetChild(part).gameObject.SetActive(part < 6);
            }
        }
        // A fifth piece is created so the loop's check of index i + 1 stays in range after the
        // fourth structure.
        maker.pickingStructures = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            maker.pickingStructures[i] = Scene.Object("Piece", "PickAble");
            maker.pickingStructures[i].GetComponent<BoxCollider>().enabled = false;
        }
        Engine.Run(0.02f);
        Assert.True(maker.pickingStructures[0].GetComponent<BoxCollider>().enabled);

        // Per delivery: the piece becomes Untagged and part 6 shows at once, with part 7 still
        // hidden. All parts show by 5.02 s. By 10.04 s the structure has moved to x about 99.9,
        // the bar reads (i + 1) / 4, the highlight stays on for the first three deliveries only,
        // and the next piece's collider is enabled.
        for (int i = 0; i < 4; i++)
        {
            var parts = maker.structures[i].transform;
            maker.gameObject.SendMessage("OnTriggerEnter", maker.pickingStructures[i].GetComponent<BoxCollider>());
            Assert.Equal("Untagged", maker.pickingStructures[i].tag);
            Assert.True(parts.GetChild(6).gameObject.activeInHierarchy && !parts.GetChild(7).gameObject.activeInHierarchy);
            Assert.True(maker.chaAnim[0].IsPlaying("work1"));
            Engine.Run(5.02f);
            Assert.True(parts.GetChild(11).gameObject.activeInHierarchy);
            Engine.Run(5.02f);
            Scene.Near(99.9f, parts.localPosition.x, 0.05f);
            Scene.Near((i + 1) / 4f, bar.fill.localScale.x);
            Assert.True(maker.chaAnim[1].IsPlaying("idle"));
            Assert.Equal(i < 3, maker.highLightedCube.activeInHierarchy);
            Assert.True(maker.pickingStructures[i + 1].GetComponent<BoxCollider>().enabled);
        }
        Assert.True(manager.blinkPanel.activeInHierarchy);
        // 1.5 s after the final blink, the mobile crane has control and PlacingBricks has been
        // removed.
        Engine.Run(1.5f);
        Assert.True(Scene.Controls(maker.mobileCrane));
        Assert.Equal("Place structures", Scene.Story());
        Assert.Null(maker.GetComponent<PlacingBricks>());
    }

    [Fact]
    public void BulletBlastsAPickAbleTargetAndItsDebrisClearsAway()
    {
        Scene.Level(3);
        Scene.Object("Canvas").AddComponent<AudioSource>();
        var bullet = Scene.Add<Bullet>();
        var wall = Scene.Object("Wall", "PickAble");
        wall.transform.position = new Vector3(1, 0, 0);
        Engine.Run(0.02f);
        bullet.gameObject.SendMessage("OnTriggerEnter", wall.GetComponent<BoxCollider>());
        Engine.Run(0.02f);
        Assert.True(wall == null);
        // GameObject.Find looks up instantiated copies by the names Unity gives them, which end in
        // (Clone). The debris appears at the wall's position (1, 0, 0).
        Assert.Equal(new Vector3(1, 0, 0), GameObject.Find("breakWallPrefab(Clone)").transform.position);
        // The debris is gone 5 s later while the blast remains, and the blast is gone one second
        // after that.
        Engine.Run(5f);
        Assert.Null(GameObject.Find("breakWallPrefab(Clone)"));
        Assert.NotNull(GameObject.Find("blastPrefab(Clone)"));
        Engine.Run(1f);
        Assert.Null(GameObject.Find("blastPrefab(Clone)"));
    }

    [Fact]
    public void LiftZonePushesUpComingObjectsUpFromEightOnly()
    {
        Scene.Level(1);
        var zone = Scene.Add<CollisionDetector>();
        var upComing = Scene.Object("UpComing");
        upComing.transform.localPosition = new Vector3(0, 8, 0);
        // After a single stay message, one second carries the object from y 8 to about 18, roughly
        // ten units per second. Placed at 7.9 it must not move at all, so 8 is the lower bound.
        zone.gameObject.SendMessage("OnTriggerStay", upComing.GetComponent<BoxCollider>());
        Engine.Run(1f);
        Scene.Near(18f, upComing.transform.localPosition.y, 0.05f);
        upComing.transform.localPosition = new Vector3(0, 7.9f, 0);
        Engine.Run(1f);
        Assert.Equal(7.9f, upComing.transform.localPosition.y);
    }

    [Fact]
    public void AnimatedObjectsBlinkAtTheirOwnScalePulseAndBob()
    {
        Scene.Level(1);
        var cone = Scene.Object("Cone");
        cone.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        var renderer = cone.AddComponent<MeshRenderer>();
        var animated = cone.AddComponent<AnimatObjects>();
        animated.mat1 = new Material();
        animated.mat2 = new Material();
        animated.animatPointingArea = animated.animatUpDown = true;
        animated.animateArea = Scene.Object("Area");
        animated.animateObject = Scene.Object("Bob");
        // Materials alternate, showing mat2 at 0.3 s and mat1 by 0.42 s. The cone keeps its 0.5
        // scale while the separate area object pulses to about 0.8.
        Engine.Run(0.3f);
        Assert.Same(animated.mat2, renderer.material);
        Assert.Equal(0.5f, cone.transform.localScale.x);
        Engine.Run(0.12f);
        Assert.Same(animated.mat1, renderer.material);
        Scene.Near(0.8f, animated.animateArea.transform.localScale.x, 0.001f);
        Engine.Run(1.1f);
        // The bob object is near local y 0.44 at 1.52 s and exactly 0 by 1.54 s, so the up-down
        // motion snaps back to 0 instead of easing down.
        Scene.Near(0.44f, animated.animateObject.transform.localPosition.y, 0.001f);
        Engine.Run(0.02f);
        Assert.Equal(0f, animated.animateObject.transform.localPosition.y);
    }

    [Fact]
    public void TextureScrollsWithTime()
    {
        Scene.Level(1);
        var belt = Scene.Object("Belt");
        var renderer = belt.AddComponent<Renderer>();
        belt.AddComponent<MoveOfset>().scrollSpeed = 0.5f;
        Engine.Run(2f);
        // A scroll speed of 0.5 over 2 s gives a texture offset of 0.5 × 2 = 1 on the main
        // texture's x axis.
        Scene.Near(1f, renderer.material.GetTextureOffset("_MainTex").x, 0.001f);
    }
}
