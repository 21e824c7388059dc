/*
 * Scene-level tests of the bathroom, doll, armoire and ending scares. They are built on the shared
 * house (Home) and the builder helpers brought in by the static usings. Each test creates its
 * objects and wires private fields by name through Add. It then drives input with Tap, Aim,
 * PressKey and Push, and drives time with Frames, EngineHost.Run and EngineHost.Step. The
 * assertions check which objects are active, which audio and animations play, which waypoints are
 * enabled, and what the save file records as puzzle states, seen scares, story progress and the
 * next scene.
 */
using TMPro;
using UnityEngine;
using Xunit;
using static Bench;
using static House;

/// <summary>Jobs 28-30 and 32: the bathroom, the scares and the ending.</summary>
public class ScareTests : GameTest
{
	public ScareTests()
	{
		// xUnit creates a new instance for each test, so Begin runs before every test.
		Begin();
	}

	/// <summary>Clicks a waypoint and arrives (teleporting, the saved movement choice).</summary>
	static void Go(Waypoint inWaypoint)
	{
		Tap(inWaypoint.gameObject);
		// Two frames are stepped for the arrival; the assert fails if the move did not land, for
		// example because two waypoints are not linked.
		Frames(2);
		Assert.Equal(inWaypoint, Home.Player.CurrentWaypoint);
	}

	[Fact]
	public void Job28_TheKeyOpensTheBathroomAndTheShowerGhostSendsThePlayerBackToTheInterrogationRoom()
	{
		// The empty loader lets the scene change at the end be observed through
		// EngineHost.ActiveScene.
		EngineHost.RegisterScene("InterrogationRoom", () => { });
		PersistentData.Instance.WalkBetweenWaypoints = false;
		Waypoint entrance = Home["B"], inside = Home["C"];
		Waypoint shower = AddWaypoint(Home, "Shower", V(0, 0, 12), Waypoint.Room.Bathroom);
		Waypoint hallway = AddWaypoint(Home, "Hallway", V(4, 0, 4), Waypoint.Room.Hallway);
		// The shower is reachable only from inside. The entrance-hallway link exists so the test
		// can check that the door slam removes it.
		Link(inside, shower);
		Link(entrance, hallway);
		Link(inside, hallway);
		Add<ScreenFadeManager>(Obj("Fade", null), "_FadeTexture", Obj("FadeTexture", null).AddComponent<GUITexture>());
		GameObject ghost = Obj("ShowerGhost", null, V(0, 2, 14), 1f, true);
		SpriteRenderer ghostSprite = ghost.AddComponent<SpriteRenderer>();
		Animator ghostAnimator = ghost.AddComponent<Animator>();
		ghost.AddComponent<LookCheckScare>().flashlight = Home.Flashlight.gameObject;
		GameObject wall = Obj("WallEffect", null);
		GameObject slamCaption = Obj("DoorSlamCaption", null);
		GameObject scare = Obj("BathroomScare", null);
		Animation slam = Anim(scare, "BathroomDoor_Slam");
		AudioSource stinger = Audio(scare, 3f);
		// _NewWaypoint is Home["A"], which is the waypoint name the save records when the scare
		// sends the player away.
		Add<BathroomScare>(scare, "_FirstWaypoint", entrance, "_SecondWaypoint", inside, "_ShowerWaypoint", shower, "_GhostAnimation", ghost,
			"_AmbienceAudio", Audio(scare), "_DoorSlamAudio", Audio(scare), "_ShowerAudio", Audio(scare), "_MoaningAudio", Audio(scare), "_AmbienceAudio2", Audio(scare),
			"_WallParticles", new[] { Obj("Drips", wall.transform).AddComponent<ParticleSystem>() }, "_AwningParticles", Obj("Awning", null).AddComponent<SpriteRenderer>(),
			"_SteamParticles", scare.AddComponent<ParticleSystem>(), "_BathroomDoor", slam, "_StingerAudio", stinger, "_UniqueName", "BathroomScare",
			"_BathroomDoorSubtitle", slamCaption, "_WaypointCollider", Obj("ShowerBlock", null, V(9, 0, 0), 1f, true).GetComponent<Collider>(), "_NewWaypoint", Home["A"]);
		// The wall effect, the slam caption and the scare root all start inactive, so the asserts
		// below show that the door and the scare switch them on.
		foreach (GameObject hidden in new[] { wall, slamCaption, scare })
			hidden.SetActive(false);

		EngineHost.RegisterAsset("BathroomKey", Obj("BathroomKey", Home.Prefabs));
		GameObject handle = Obj("BathroomDoorHandle", null, V(0, 2, 3), 1f, true);
		Transform keyhole = Obj("Keyhole", handle.transform).transform;
		GameObject showerLoop = Obj("ShowerLoop", null);
		showerLoop.AddComponent<AudioLowPassFilter>();
		Animation doorOpens = Anim(handle, "BathroomDoor");
		TextMeshPro caption = Caption(handle.transform);
		BathroomDoorHandle door = Add<BathroomDoorHandle>(handle, "_UniqueName", "BathroomDoor", "_OnHighlightGameObject", Obj("Glow", handle.transform),
			"_KeyHolePosition", keyhole, "_DoorOpenAudioSource", Audio(handle), "_DoorHandleRattleAudioSource", Audio(handle), "_CustomSubtitleObject", caption,
			"_DoorOpenAnim", doorOpens, "_KeyPrefabName", "BathroomKeyInventoryItem", "_AssociatedWaypoint", Home["A"], "_KeyToSpawnPrefabName", "BathroomKey",
			"_OnInitialInspectionSubtitle", "BathroomDoorLocked", "_ShoweringLoopSource", showerLoop.AddComponent<AudioSource>(), "_BathroomScare", scare);
		Frames(2);

		// Without the key, a tap only shows the locked caption, and the door puzzle stays
		// Unstarted.
		Tap(handle);
		Assert.True(caption.gameObject.activeSelf);
		Assert.Equal(PuzzleState.Unstarted, SaveFile().GetPuzzleState(door));

		Inventory.Instance.AddToInventory("BathroomKeyInventoryItem");
		// With the key held, the first tap puts a key object into the keyhole, takes the item from
		// the inventory and marks the puzzle Started. The next tap completes it, plays the opening
		// animation and activates the scare.
		Tap(handle);
		Assert.Equal(1, keyhole.childCount);
		Assert.False(Inventory.Instance.HasPrefab("BathroomKeyInventoryItem"));
		Assert.Equal(PuzzleState.Started, SaveFile().GetPuzzleState(door));
		Tap(handle);
		Assert.Equal(PuzzleState.Completed, SaveFile().GetPuzzleState(door));
		Assert.True(doorOpens.isPlaying && scare.activeSelf);

		// Stepping in slams the door behind: the way back to the hallway is gone.
		Go(entrance);
		Assert.True(slam.isPlaying && slamCaption.activeSelf);
		Assert.DoesNotContain(hallway, entrance.ConnectedWaypoints);
		// On while the shower fades out: the girl still takes 2 s to fade in, then a look of 0.7 s finds her.
		Go(inside);
		Assert.True(wall.activeSelf);
		EngineHost.Run(1f);
		// After 1 s of a 2 s fade-in, the alpha is about half, hence the 0.4 to 0.6 range.
		Assert.InRange(ghostSprite.color.a, 0.4f, 0.6f);
		EngineHost.Run(1.2f);
		Go(shower);
		// The look finds her 0.7 s into this 1 s run. That triggers the animator state, the
		// stinger, the seen flag and the PostBathroomScare progress.
		Aim(ghost);
		EngineHost.Run(1f);
		Assert.Equal(1, ghostAnimator.GetInteger("StateInt"));
		Assert.True(stinger.isPlaying);
		Assert.True(SaveFile().GetScareSeen("BathroomScare"));
		Assert.Equal(LinearStoryProgress.PostBathroomScare, SaveFile().StoryProgress);

		// A slow frame just as the girl has been seen for 1.5 s.
		EngineHost.Run(1.2f);
		EngineHost.Step(0.2f);
		// The scene change to InterrogationRoom has happened within these 4 s, and it is recorded
		// as coming from the game with "A" as the last waypoint.
		EngineHost.Run(4f);
		Assert.Equal("InterrogationRoom", EngineHost.ActiveScene);
		Assert.True(SaveFile().ComingFromGame);
		Assert.Equal("A", SaveFile().LastWaypointName);
	}

	[Fact]
	public void Job28_AfterTheSecondInterrogationTheBathroomIsOpenAndTheScareGone()
	{
		// Progress is set before the Bathroom component starts, so its start-up takes the
		// post-scare path.
		PersistentData.Instance.StoryProgress = LinearStoryProgress.SecondInterrogationComplete;
		Waypoint before = Home["B"], after = Home["C"];
		after.IsEnabled = false;
		GameObject openCurtain = Obj("OpenCurtain", null);
		GameObject fullCurtain = Obj("FullCurtain", null);
		GameObject chain = Obj("ToiletChain", null);
		GameObject scare = Obj("ShowerScare", null);
		// Tub piece prefab kept under Home.Prefabs; the spawner, itself the tub's first child,
		// produces the piece from it.
		GameObject tubPiece = Obj("MosaicPiece3", Home.Prefabs, default(Vector3), 0.3f, true);
		Add<SelectableInventoryItem>(tubPiece, "_InInventoryPrefabName", "MosaicPiece3", "_WaypointName", "C", "_TapToAddText", tubPiece.AddComponent<TextMeshPro>());
		GameObject tub = Obj("Tub", null, V(3, 1, 8));
		ObjectStatePrefabSpawner spawner = Add<ObjectStatePrefabSpawner>(Obj("TubPieceSpawner", tub.transform), "_ToSpawn", tubPiece, "UniqueName", "TubPiece");
		AudioSource shower = Audio(tub);
		AudioClip afterScare = Clip(5f);
		foreach (GameObject hidden in new[] { openCurtain, chain, spawner.gameObject })
			hidden.SetActive(false);
		Add<Bathroom>(Obj("Bathroom", null), "_OpenCurtain", openCurtain, "_FullCurtain", fullCurtain, "_PreScareWaypoint", before, "_PostScareWaypoint", after,
			"_MosaicTubPieceSpawner", spawner, "_ShowerAudio", shower, "_PostScareBathroomAudio", afterScare, "_ToiletChain", chain,
			"_ShowerCurtainOpenSound", Audio(tub), "_ShowerScareObject", scare);
		// After start-up, the curtain, chain, waypoints and shower audio are swapped to their
		// post-scare state.
		Frames(3);

		Assert.True(openCurtain.activeSelf && chain.activeSelf);
		Assert.False(fullCurtain.activeSelf || before.IsEnabled);
		Assert.True(after.IsEnabled);
		Assert.True(shower.isPlaying && shower.clip == afterScare);
		// Unity's equality reports a destroyed object as null, so the scare object has been
		// removed.
		Assert.True(scare == null);
		// The spawner is one child of the tub; a count of two shows that one more object was
		// placed under it.
		Assert.Equal(2, tub.transform.childCount);
	}

	/// <summary>
	/// The doll scare (door to the right, the doll's spot on the bed to the left) after the jewel box: solves its clock
	/// and puts down the gem drawer this opens; the clock chimes and the scare waits for a look at the door.
	/// </summary>
	static (GameObject Door, GameObject Bed, GameObject Doll, GameObject Ring, Light Lamp) StartDollScare()
	{
		Clock jewelBox = BuildClock();
		// Door at x = 3 and bed at x = -3, each with a collider, so Aim can look at one and away
		// from the other.
		GameObject door = Obj("BedroomDoor", null, V(3, 2, 0), 1f, true);
		LookCheckScare doorLook = door.AddComponent<LookCheckScare>();
		GameObject bed = Obj("DollSpot", null, V(-3, 2, 0), 1f, true);
		LookCheckScare dollLook = bed.AddComponent<LookCheckScare>();
		doorLook.flashlight = dollLook.flashlight = Home.Flashlight.gameObject;
		GameObject doll = Obj("SisterOnBed", null);
		GameObject ring = Obj("ArmoireRing", null);
		GameObject lamp = Obj("Lamp", null);
		lamp.AddComponent<MeshRenderer>();
		Light lampLight = lamp.AddComponent<Light>();
		Add<DollOnBedScare>(lamp, "_AudioSource", lamp.AddComponent<AudioSource>(), "_Stinger", Audio(lamp), "_GrandFatherChimeClip", Clip(1.5f),
			"_DoorKnockClip", Clip(), "_DoorOpenClip", Clip(), "_DollGiggle", Audio(lamp), "_DollFootstepsClip", Clip(), "_SisterOnBed", doll, "_DollLookCheck", dollLook,
			"_DoorSubtitle", door.AddComponent<SelectableStationaryObject>(), "_ArmoirePuzzlePiece", ring, "_Flashlight", Home.Flashlight, "_FadeToBlack", Home.FadeToBlack,
			"_LampLight", lampLight, "_LampGlowObject", Obj("Glow", lamp.transform), "_LampGlowMat", lamp, "_DoorLook", doorLook,
			"_DoorOpenAnimation", Anim(door, "BedroomDoor", 2f), "_JewelBox", jewelBox.Box, "_AmbienceMusic", Audio(lamp), "_UniqueName", "DollOnBedScare");
		ring.SetActive(false);
		Frames(2);
		Assert.False(doll.activeSelf);
		// S is no cue for the scare.
		PressKey(KeyCode.S);
		// Neither a blocked raycast nor a seen flag may appear before the jewel box is solved.
		Assert.False(Home.Player.BlockRayCast || SaveFile().GetScareSeen("DollOnBedScare"));
		SolveClock(jewelBox);
		Assert.Equal(LinearStoryProgress.BedScareStart, SaveFile().StoryProgress);
		Push("App");
		EngineHost.Run(1f);
		// Blocked raycasts are the sign that the scare has taken control, one second after the
		// "App" press.
		Assert.True(Home.Player.BlockRayCast);
		return (door, bed, doll, ring, lampLight);
	}

	[Fact]
	public void Job29_AfterTheJewelBoxALookAtTheBedroomDoorStartsTheDollScare()
	{
		var scene = StartDollScare();
		Aim(scene.Door);
		// The lamp flickers for 1.2 s, a toggle every 0.1 to 0.7 s.
		int toggles = 0;
		// A toggle is counted each frame the intensity differs from the frame before; 1.2 s at no
		// less than 0.1 s per toggle gives at most 12.
		for (int i = 0; i < 72; ++i)
		{
			float before = scene.Lamp.intensity;
			Frames(1);
			toggles += before != scene.Lamp.intensity ? 1 : 0;
		}
		Assert.InRange(toggles, 1, 12);
		// Well after the flicker, the doll is still hidden and the flashlight is off, because the
		// scare waits on where the player looks.
		EngineHost.Run(7.3f);
		Assert.False(scene.Doll.activeSelf || Home.Flashlight.On);

		// The doll comes on the bed only once the player looks away from it, two seconds after the stinger.
		Aim(scene.Bed);
		// Looking at the bed for 2.6 s keeps the doll hidden.
		EngineHost.Run(2.6f);
		Assert.False(scene.Doll.activeSelf || Home.Flashlight.On);
		Aim(scene.Door);
		// Half a second after looking back at the door, the doll and the armoire ring appear, the
		// flashlight returns, control is released and the scare is saved.
		EngineHost.Run(0.5f);
		Assert.True(scene.Doll.activeSelf && scene.Ring.activeSelf);
		Assert.True(Home.Flashlight.On);
		Assert.False(Home.Player.BlockRayCast);
		Assert.True(SaveFile().GetScareSeen("DollOnBedScare"));
	}

	/// <summary>The armoire scare beside the back panel puzzle, its ghosts, moths and final key hidden; steps no frame.</summary>
	static (BackDoor Back, GameObject Crying, GameObject LookingUp, Animator Ghost, GameObject Standing, GameObject KeySpot, GameObject Scratch,
		Collider Block, AudioSource Nails, AudioClip Laugh) BuildArmoireScare()
	{
		BackDoor back = BuildBackDoor();
		GameObject crying = Obj("GhostInArmoire", null);
		Obj("GhostGirl", crying.transform).AddComponent<MeshRenderer>();
		// Only this ghost has a collider and a look check, and its animator starts disabled, so
		// the animator switching on shows the flashlight found her.
		GameObject lookingUp = Obj("GhostLookingUp", null, V(3, 2, 1), 1f, true);
		Obj("GhostGirl", lookingUp.transform).AddComponent<MeshRenderer>();
		Animator ghost = lookingUp.AddComponent<Animator>();
		ghost.enabled = false;
		lookingUp.AddComponent<LookCheckScare>().flashlight = Home.Flashlight.gameObject;
		GameObject standing = Obj("StandingGhost", null);
		GameObject moths = Obj("Moths", null);
		GameObject keySpot = Obj("FinalKey", null, V(-2, 2, 3));
		GameObject keyItem = Obj("FinalKey2", Home.Prefabs, default(Vector3), 0.3f, true);
		Add<SelectableInventoryItem>(keyItem, "_InInventoryPrefabName", "FinalKey2InventoryItem", "_WaypointName", "A", "_TapToAddText", keyItem.AddComponent<TextMeshPro>());
		// The spawner is the key spot's first child, so the spawned key is looked for as child 1.
		Add<ObjectStatePrefabSpawner>(Obj("KeySpawner", keySpot.transform), "_ToSpawn", keyItem, "UniqueName", "FinalKeySpawner");
		GameObject scratch = Obj("FloorScratch", null);
		Collider waypointBlock = Obj("ArmoireWaypointBlock", null, V(9, 0, 0), 1f, true).GetComponent<Collider>();
		AudioSource nails = Audio(keySpot);
		AudioClip laugh = Clip();
		Add<DeadBodyGhostScare>(Obj("ArmoireScare", null), "_UniqueName", "ArmoireScare", "_GhostAnimation", ghost, "_GhostGirlPos1", crying,
			"_GhostCrying", Audio(crying), "_GhostLaughing", laugh, "_MothStinger", Audio(moths), "_FinalDoorKey", keySpot, "_OpenBackDoor", back.Open,
			"_PuzzleObject", back.Box, "_DoorPuzzle", back.Puzzle, "_Flashlight", Home.Flashlight, "_Particles", new[] { Obj("Swarm", moths.transform).AddComponent<ParticleSystem>() },
			"_NailsAudio", nails, "_FloorScratch", scratch, "_StandingGhost", standing, "_StandingGhostFadeIn", standing.AddComponent<MeshRenderer>(), "_WaypointCollider", waypointBlock);
		// Every stage of the scare starts hidden, so each activation asserted later comes from the
		// scare itself.
		foreach (GameObject hidden in new[] { crying, lookingUp, standing, moths, keySpot, scratch })
			hidden.SetActive(false);
		return (back, crying, lookingUp, ghost, standing, keySpot, scratch, waypointBlock, nails, laugh);
	}

	[Fact]
	public void Job30_TheArmoireGhostComesWithTheOpenBackPanelAndAgainWithTheFinalKey()
	{
		var (back, crying, lookingUp, ghost, standing, keySpot, scratch, waypointBlock, nails, laugh) = BuildArmoireScare();
		// The gem must be held for the inserter tap to place it.
		Inventory.Instance.AddToInventory("ArmoireGemInventoryItem");
		Frames(2);
		// A is no cue for the scare.
		PressKey(KeyCode.A);
		Assert.False(Home.Player.BlockRayCast || SaveFile().GetScareSeen("ArmoireScare"));

		// The gem inserted and the gems sorted, the back panel opens: the scare takes the controls a while.
		Tap(back.Box.gameObject);
		Tap(back.Inserter);
		// One negative horizontal spin of the centre sorts the gems and opens the back panel.
		Spin(back.Centre, SwipeType.HorizontalNegative, 1);
		Assert.True(back.Open.isPlaying && Home.Player.BlockRayCast);
		// The waypoint collider is off for the whole scare and comes back on at the very end.
		Assert.False(waypointBlock.enabled);
		EngineHost.Run(8f);
		Assert.True(crying.activeSelf);
		Assert.True(SaveFile().GetScareSeen("ArmoireScare"));
		// The second 8 s ends the first stage: the crying ghost goes, control returns and the
		// final key spot is shown.
		EngineHost.Run(8f);
		Assert.False(crying.activeSelf || Home.Player.BlockRayCast);
		Assert.True(keySpot.activeSelf);

		// Taking the final key brings the ghost back; she waits until the flashlight finds her.
		Tap(keySpot.transform.GetChild(1).gameObject);
		// After 1.6 s, a "Click" press picks the key up, and the second stage starts with the
		// scratch and the looking-up ghost.
		EngineHost.Run(1.6f);
		Push("Click");
		Assert.True(Inventory.Instance.HasPrefab("FinalKey2InventoryItem"));
		Assert.True(lookingUp.activeSelf && scratch.activeSelf && Home.Player.BlockRayCast);
		Assert.True(SaveFile().GetScareSeen("ArmoireScare2"));
		EngineHost.Run(1f);
		// Without a look, the ghost's animator stays off even after another second.
		Assert.False(ghost.enabled);

		Aim(lookingUp);
		EngineHost.Run(1f);
		// Once the flashlight finds her, her animator runs and the nails audio switches to the
		// laugh clip.
		Assert.True(ghost.enabled && nails.clip == laugh);
		EngineHost.Run(2f);
		// Two seconds later, every ghost is hidden, control is released and the waypoint collider
		// is back on.
		Assert.False(lookingUp.activeSelf || standing.activeSelf || Home.Player.BlockRayCast);
		Assert.True(waypointBlock.enabled);
	}

	[Fact]
	public void Job30_AfterAReloadBetweenTheStagesTheFinalKeyStillBringsTheGhostBack()
	{
		// Marking only the first stage as seen mimics a save made between the stages, before the
		// scene is built.
		PersistentData.Instance.AddScaresSeen("ArmoireScare");
		var scene = BuildArmoireScare();
		Frames(2);
		Tap(scene.KeySpot.transform.GetChild(1).gameObject);
		EngineHost.Run(1.6f);
		Push("Click");
		Assert.True(Inventory.Instance.HasPrefab("FinalKey2InventoryItem"));
		Assert.True(scene.LookingUp.activeSelf && scene.Scratch.activeSelf && SaveFile().GetScareSeen("ArmoireScare2"));
	}

	[Fact]
	public void ScareLookCheck_WatchersTurnToThePlayerOnlyWhileNotLookedAt()
	{
		GameObject ghost = Obj("Ghost", null, V(3, 2, 3), 1f, true);
		GameObject watcher = Obj("Watcher", null, V(3, 2, 3));
		LookCheckScare look = ghost.AddComponent<LookCheckScare>();
		look.flashlight = Home.Flashlight.gameObject;
		// lookUpdateObj lets the watchers turn, and the watcher has no collider of its own, so
		// only the ghost is the look target.
		look.lookUpdateObj = true;
		look.lookAtPlayerObjs = new[] { watcher };
		// The controller points from (0, 2, 0) straight at the ghost, so it counts as looked at.
		EngineHost.ControllerOrientation = Quaternion.LookRotation(ghost.transform.position - V(0, 2, 0));
		Frames(3);
		// While the ghost is looked at, the watcher keeps its initial facing.
		Assert.Equal(Vector3.forward, watcher.transform.forward);

		Aim(Obj("Elsewhere", null, V(-3, 2, 3)));
		Frames(3);
		Vector3 toPlayer = (Home.Camera.transform.position - watcher.transform.position).normalized;
		// Looking away lets the watcher face the camera, to within 0.001 in direction.
		Assert.True((watcher.transform.forward - toPlayer).magnitude < 0.001f);
	}

	[Fact]
	public void Job32_TheFakeWaypointInTheFoyerCuesTheEndScareAndThenTheCredits()
	{
		EngineHost.RegisterScene("Credits", () => { });
		FinalDoor door = BuildFinalDoor();
		// The foyer is enabled and the last waypoint set to C, so that arriving in the foyer can
		// be checked to disable C.
		door.Foyer.IsEnabled = true;
		PersistentData.Instance.LastWaypointName = "C";
		PersistentData.Instance.WalkBetweenWaypoints = false;
		Frames(2);

		Go(door.Foyer);
		Assert.False(Home["C"].IsEnabled);
		// Tapping the fake waypoint shows the doll and hides the fake waypoint; the credits load
		// only after a further second.
		Tap(door.Fake.gameObject);
		Assert.True(door.Doll.activeSelf);
		Assert.False(door.Fake.gameObject.activeSelf);
		Assert.NotEqual("Credits", EngineHost.ActiveScene);
		EngineHost.Run(1f);
		Assert.Equal("Credits", EngineHost.ActiveScene);
	}
}
