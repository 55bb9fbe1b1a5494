/*
 * Drives the story and level-flow components through a scene harness. Each test picks a level with
 * Scene.Level, adds components with Scene.Add, advances simulated time with Engine.Run and then
 * asserts on the objects involved. Timed steps are bracketed by two runs, one just before the
 * expected moment and one just after, so a delay that drifts either way fails. FirstLevel and
 * AssertBulldozerHandedOver are shared by the two first-level tests: one builds the intro with its
 * pieces switched off, and the other checks the end state that both the full intro and the skip
 * path must reach.
 */
using UnityEngine;
using Xunit;

public class StoryTests
{
    [Fact]
    public void MissionStartPlacesPlayerAndShowsBriefingThatHideSlidesOut()
    {
        Scene.Level(2);
        var mission = Scene.Add<MissionAI>();
        mission.playerPosition.position = new Vector3(1, 2, 3);
        // A tenth of a second of simulated time lets the mission's start-up behaviour run before
        // anything is checked.
        Engine.Run(0.1f);
        Assert.Equal(new Vector3(1, 2, 3), mission.player.transform.position);
        Assert.True(Scene.Controls(mission.player));
        Assert.True(mission.missionPanel.activeInHierarchy);
        Assert.Equal("levelStory", mission.txtStory.text);

        // Time scale is forced to zero first, so the next assertion proves HideBriefening sets it
        // back to 1 rather than it simply keeping its default.
        Time.timeScale = 0f;
        mission.HideBriefening();
        Assert.Equal(1f, Time.timeScale);
        // 0.46 s then 0.06 s brackets a hide at about half a second: the panel must still be
        // visible at 0.46 s and gone by 0.52 s.
        Engine.Run(0.46f);
        Assert.True(mission.missionPanel.activeInHierarchy);
        Engine.Run(0.06f);
        Assert.False(mission.missionPanel.activeInHierarchy);
        Assert.Equal(1601f, mission.panelChild.transform.localPosition.y);
    }

    /// <summary>
    /// Level 1 is expected to withhold player control and keep the briefing closed, and level 6 the
    /// reverse.
    /// </summary>
    [Theory]
    [InlineData(1, true, false)]
    [InlineData(6, false, true)]
    public void MissionControlAndBriefingDependOnLevel(int level, bool control, bool briefing)
    {
        Scene.Level(level);
        var mission = Scene.Add<MissionAI>();
        // The panel is switched off first, so seeing it active afterwards proves the mission
        // opened it.
        mission.missionPanel.SetActive(false);
        Engine.Run(0.1f);
        Assert.Equal(control, Scene.Controls(mission.player));
        Assert.Equal(briefing, mission.missionPanel.activeInHierarchy);
    }

    /// <summary>
    /// The tank camera, progress bar and conversation panel start hidden and the bulldozer starts
    /// kinematic, so AssertBulldozerHandedOver can prove each was switched on or released. The
    /// spawn point is set to a known spot for the later position check.
    /// </summary>
    static HandlingFirstLevel FirstLevel()
    {
        Scene.Add<MissionAI>();
        var intro = Scene.Add<HandlingFirstLevel>();
        intro.tankCamera.SetActive(false);
        intro.progressBar.SetActive(false);
        intro.conversationPanel.SetActive(false);
        intro.bulldozer.GetComponent<Rigidbody>().isKinematic = true;
        intro.bulldozerPosition.position = new Vector3(5, 0, 5);
        return intro;
    }

    static void AssertBulldozerHandedOver(HandlingFirstLevel intro)
    {
        Assert.True(Scene.Controls(intro.bulldozer));
        Assert.False(intro.bulldozer.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(new Vector3(5, 0, 5), intro.bulldozer.transform.position);
        Assert.Equal("Remove the destroyed wall and drag to highlighted area", Scene.Story());
        Assert.True(intro.progressBar.activeInHierarchy);
        Assert.Same(intro.gameMusic, intro.audioSource.clip);
        // Unity's overloaded == makes a destroyed component compare equal to null, so the handover
        // is expected to remove the intro itself.
        Assert.True(intro == null);
    }

    [Fact]
    public void FirstLevelIntroSwitchesCamerasTalksThenHandsOverTheBulldozer()
    {
        var manager = Scene.Level(1);
        var intro = FirstLevel();
        // Cumulative times: blink panel up at 10.1 s, tank camera replacing ottiCamera at 11.6 s,
        // ottiCamera back at 23.1 s, conversation at 170.6 s, handover by 199.2 s.
        Engine.Run(10.1f);
        Assert.True(manager.blinkPanel.activeInHierarchy);
        Engine.Run(1.5f);
        Assert.True(intro.tankCamera.activeInHierarchy);
        Assert.False(intro.ottiCamera.activeInHierarchy);
        Engine.Run(11.5f);
        Assert.True(intro.ottiCamera.activeInHierarchy);

        Engine.Run(147.5f);
        Assert.True(intro.conversationPanel.activeInHierarchy);
        Assert.StartsWith("As you know", intro.character1.text);
        Assert.True(intro.character1Anim.IsPlaying("talking"));
        Assert.False(Scene.Controls(intro.bulldozer));
        Engine.Run(28.6f);
        AssertBulldozerHandedOver(intro);
        Assert.False(intro.skipPannel.activeInHierarchy);
    }

    [Fact]
    public void SkipHandsOverTheBulldozerAfterTheBlink()
    {
        Scene.Level(1);
        var intro = FirstLevel();
        // Skip is pressed one second in. Control must still be withheld 1.46 s after the press and
        // handed over by 1.52 s.
        Engine.Run(1f);
        intro.BtnSkip();
        Engine.Run(1.46f);
        Assert.False(Scene.Controls(intro.bulldozer));
        Engine.Run(0.06f);
        AssertBulldozerHandedOver(intro);
    }

    [Fact]
    public void BlinkHidesAfterThreeSecondsAndPanelsShow()
    {
        var manager = Scene.Level(2);
        // The second call comes two seconds after the first. The panel is still up at 4.98 s and
        // gone by 5.02 s, which is three seconds after the second call, so a repeat restarts the
        // timer.
        manager.BlinkingScreen();
        Engine.Run(2f);
        manager.BlinkingScreen();
        Engine.Run(2.98f);
        Assert.True(manager.blinkPanel.activeInHierarchy);
        Engine.Run(0.04f);
        Assert.False(manager.blinkPanel.activeInHierarchy);

        manager.GameOver();
        manager.GameOver();
        Assert.True(manager.gameOverPanel.activeInHierarchy);
        manager.LevelComplete();
        Assert.True(manager.levelCompletePanel.activeInHierarchy);
    }

    [Fact]
    public void ProgressFillsPerTaskCapsAtFullAndCompletesOnce()
    {
        var manager = Scene.Level(2);
        var bar = Scene.Add<ProgressBar>();
        bar.totalTasks = 4;
        // With four tasks, each Progress(100) adds a quarter to the fill scale: 0.25 after one
        // call, and full with the level complete after four.
        bar.Progress(100);
        Scene.Near(0.25f, bar.fill.localScale.x);
        bar.Progress(100);
        bar.Progress(100);
        Assert.False(manager.levelCompletePanel.activeInHierarchy);
        bar.Progress(100);
        Assert.True(manager.levelCompletePanel.activeInHierarchy);

        // The panel is hidden and a fifth call is made. The fill must stay capped at 1, and
        // completion must not be signalled a second time.
        manager.levelCompletePanel.SetActive(false);
        bar.Progress(100);
        Assert.Equal(1f, bar.fill.localScale.x);
        Assert.False(manager.levelCompletePanel.activeInHierarchy);
    }

    [Fact]
    public void EndingOpensGatesShakesHandsThenCompletesTheLevel()
    {
        // Cumulative: crane hidden at 0.1 s. The hand animation is not playing at 6.9 s but is by
        // 7.1 s, when gate1 is at 180 degrees. The level completes between 11.9 s and 12.1 s, with
        // the bar full even though no Progress call is made here.
        var manager = Scene.Level(10);
        var bar = Scene.Add<ProgressBar>();
        bar.totalTasks = 9;
        var ending = Scene.Add<FinalAnimation>();
        var person = new GameObject("Person").AddComponent<Animation>();
        ending.anim = new[] { person };
        ending.gate2.transform.localEulerAngles = new Vector3(0, 90, 0);
        Engine.Run(0.1f);
        Assert.False(ending.crane.activeInHierarchy);
        Engine.Run(6.8f);
        Assert.False(person.IsPlaying("hand"));
        Engine.Run(0.2f);
        Scene.Near(180f, ending.gate1.transform.eulerAngles.y);
        Assert.True(person.IsPlaying("hand"));
        Engine.Run(4.8f);
        Assert.False(manager.levelCompletePanel.activeInHierarchy);
        Engine.Run(0.2f);
        Assert.Equal(1f, bar.fill.localScale.x);
        Assert.True(manager.levelCompletePanel.activeInHierarchy);
    }

    [Fact]
    public void PieceReachingFinalOnLevelOneIsATaskDone()
    {
        Scene.Level(1);
        var bar = Scene.Add<ProgressBar>();
        bar.totalTasks = 2;
        var piece = Scene.Add<PickObjects>();
        // With two tasks, a fill of 0.5 shows that exactly one task was counted for reaching
        // Final.
        piece.gameObject.SendMessage("OnTriggerEnter", Scene.Object("Final").GetComponent<BoxCollider>());
        Scene.Near(0.5f, bar.fill.localScale.x);
    }

    [Theory]
    [InlineData(3, true)]
    [InlineData(1, false)]
    public void DestroyerRemovesThePieceOnLevelThreeOnly(int level, bool removed)
    {
        Scene.Level(level);
        var piece = Scene.Add<PickObjects>();
        piece.gameObject.SendMessage("OnCollisionEnter", new Collision(Scene.Object("Destroyer")));
        // Unity's Destroy takes effect at the end of the frame, so a short run is needed before
        // the null check.
        Engine.Run(0.02f);
        Assert.Equal(removed, piece == null);
    }
}
