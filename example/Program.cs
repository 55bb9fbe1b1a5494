// The start: does Unity's part for level 2 (the scene and the player loop) on the engine
// stand-in, plays the player's part and prints what the game shows.
using System;
using UnityEngine;
using UnityEngine.UI;

// Clears every object, pending call, coroutine and tween and sets the clock back to zero with time
// scale 1, so the run starts from an empty scene at frame 0.
Engine.Reset();
// Set before the first Engine.Run, so the value is already in place when the first frame calls
// each active behaviour's Start.
Preferences.Instance.Level = 2;

// The object starts inactive, so its behaviours get no Start, Update or other frame message until
// something activates it.
GameObject Hidden(string name)
{
    var hidden = new GameObject(name);
    hidden.SetActive(false);
    return hidden;
}

// Parenting ties the child's activeInHierarchy to its parent's, so hiding the parent also silences
// the child.
GameObject Child(string name, GameObject parent)
{
    var child = new GameObject(name);
    child.transform.parent = parent.transform;
    return child;
}

// GameManager must sit on an active object, because ProgressBar finds it with FindObjectOfType,
// which skips inactive objects.
var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
gameManager.blinkPanel = Hidden("BlinkPanel");
gameManager.gameOverPanel = Hidden("GameOverPanel");
gameManager.levelCompletePanel = Hidden("LevelCompletePanel");

var progressBar = new GameObject("ProgressBar").AddComponent<ProgressBar>();
// With 3 tasks a full bar is 300, so each Progress(100) moves the fill's X scale by a third: 0.33,
// then 0.67, then 1, and reaching 1 also calls LevelComplete.
progressBar.totalTasks = 3;
progressBar.fill = Child("Fill", progressBar.gameObject).transform;
progressBar.fill.localScale = new Vector3(0, 1, 1);

var excavator = new GameObject("Excavator");
excavator.AddComponent<RCC_CarControllerV3>();
var control = excavator.AddComponent<ExcavatorControl>();
control.body = Child("Body", excavator).transform;
control.lBow = Child("LowerBow", control.body.gameObject).transform;
control.arm = Child("Arm", control.lBow.gameObject).transform;
control.hand = Child("Hand", control.arm.gameObject).transform;
control.minBody = -90; control.maxBody = 90;
control.minLBow = -30; control.maxLBow = 30;
control.minArm = -45; control.maxArm = 45;
control.minHand = -30; control.maxHand = 100;
control.moveSpeed = 0.5f;
control.chainRigh = Child("ChainRight", excavator).AddComponent<MeshRenderer>();
control.chainLeft = Child("ChainLeft", excavator).AddComponent<MeshRenderer>();
control.operatingControls = Hidden("OperatingControls");
control.sandInhand = Child("SandInHand", control.hand.gameObject);
control.sandInhand.SetActive(false);
control.pickObjectsParent = Child("PickObjectsParent", control.hand.gameObject);
control.sandParticles = Hidden("SandParticles");

var mission = new GameObject("MissionAI").AddComponent<MissionAI>();
mission.audioSource = mission.gameObject.AddComponent<AudioSource>();
mission.buttonSound = new AudioClip();
mission.player = excavator;
mission.playerPosition = new GameObject("PlayerPosition").transform;
mission.playerPosition.position = new Vector3(10, 0, 5);
mission.txtStory = new GameObject("TxtStory").AddComponent<Text>();
mission.levelStory = "Load the sand and throw it into the thrower";
mission.missionPanel = Hidden("MissionPanel");
mission.panelChild = Child("PanelChild", mission.missionPanel);
mission.driveControls = Hidden("DriveControls");

var thrower = new GameObject("Thrower");
thrower.AddComponent<BoxCollider>();
// The three hidden children are the Thrower's parts; the drop loop prints them in child order once
// each turns active.
for (int i = 0; i < 3; i++)
{
    Child("SandPart" + (i + 1), thrower).SetActive(false);
}

var sand = new GameObject("Sand") { tag = "PickAble" };
var sandCollider = sand.AddComponent<BoxCollider>();

Engine.Run(1f);
Console.WriteLine($"Briefing: {mission.txtStory.text}");
mission.HideBriefening();
Engine.Run(1f);

int shown = 0;
for (int drop = 1; drop <= 3; drop++)
{
    // The bucket enters the sand pile, scoops and tilts the load up.
    excavator.SendMessage("OnTriggerEnter", sandCollider);
    Engine.Run(1.2f);
    // Swung over the Thrower, the hand is tipped until the load drops.
    excavator.SendMessage("OnTriggerStay", thrower.GetComponent<BoxCollider>());
    control.StateHand = 1;
    // Runs one 0.02 s frame at a time and checks picked after each, so StateHand is set back to 0
    // on the first frame after picked clears.
    while (control.picked)
    {
        Engine.Run(0.02f);
    }
    control.StateHand = 0;
    excavator.SendMessage("OnTriggerExit", thrower.GetComponent<BoxCollider>());
    Engine.Run(1f);
    Console.WriteLine($"Drop {drop}: progress {progressBar.fill.localScale.x * 100:F0}%");
    // shown carries over between drops, so each part is printed only once, and the loop stops at
    // the first part that is still inactive.
    for (; shown < 3 && thrower.transform.GetChild(shown).gameObject.activeInHierarchy; shown++)
    {
        Console.WriteLine($"  Thrower shows {thrower.transform.GetChild(shown).name}");
    }
}

Console.WriteLine(gameManager.levelCompletePanel.activeInHierarchy ? "Level complete" : "Level not complete");
// The exit code is 0 when the level-complete panel is up and 1 otherwise.
return gameManager.levelCompletePanel.activeInHierarchy ? 0 : 1;
