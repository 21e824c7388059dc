/*
 * Tests the house's puzzles by building each one from plain objects, driving it with simulated
 * clicks, touchpad swipes, drags and button presses, and checking puzzle state, save data,
 * inventory, animations and colliders. Bench keeps the current rig in the shared Home field, so
 * Begin must run before any builder or input helper. Input helpers move the emulated controller
 * through EngineHost and step frames themselves. Builders for the clock, armoire back panel and
 * final door are shared so several tests can rebuild the same puzzle, including after Restart,
 * which resets the game on the same save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;
using static Bench;
using static House;
using Gem = ArmoireBackDoorPuzzleRotatorPiece.Color;
using Look = MosaicPuzzlePiece.VisualID;

/// <summary>Builders shared by the puzzle and scare tests: House's player at waypoint A (eye at 0, 2, 0, facing +z).</summary>
static class Bench
{
	/// <summary>
	/// The rig every helper works against; Begin and Restart replace it, so objects built against
	/// an older rig must be rebuilt afterwards.
	/// </summary>
	public static House.Rig Home;

	/// <summary>Builds the rig (and the controller's swipe reader) for a test; steps no frame.</summary>
	public static House.Rig Begin()
	{
		// Home is assigned before the touchpad object is made, because Obj and the other builders
		// read Home through House helpers and waypoint lookups.
		Home = Build();
		// Without a ControllerSwipe reader on the scene's touchpad object, Swipe's touch positions
		// would never turn into swipe events.
		Obj("Touchpad", null).AddComponent<ControllerSwipe>();
		return Home;
	}

	public static Vector3 V(float inX, float inY, float inZ)
	{
		return new Vector3(inX, inY, inZ);
	}

	/// <summary>An object at a local position and uniform scale; solid ones have a BoxCollider.</summary>
	public static GameObject Obj(string inName, Transform inParent, Vector3 inPosition = default(Vector3), float inScale = 1f, bool inSolid = false)
	{
		GameObject go = House.Object(inParent, inName, inPosition);
		// The scale is uniform on all three axes; callers needing a stretched shape, such as the
		// three-cell slide block, set localScale again afterwards.
		go.transform.localScale = Vector3.one * inScale;
		if (inSolid)
			go.AddComponent<BoxCollider>();
		return go;
	}

	public static AudioClip Clip(float inLength = 0.4f)
	{
		return EngineHost.MakeAudioClip("Clip", inLength);
	}

	public static AudioSource Audio(GameObject inObject, float inLength = 0.4f)
	{
		AudioSource source = inObject.AddComponent<AudioSource>();
		source.clip = Clip(inLength);
		return source;
	}

	public static Animation Anim(GameObject inObject, string inClip, float inLength = 5f)
	{
		Animation animation = inObject.AddComponent<Animation>();
		animation.clip = EngineHost.MakeAnimationClip(inClip, inLength);
		return animation;
	}

	/// <summary>A caption placed in the scene, as puzzles and doors hold them.</summary>
	public static TextMeshPro Caption(Transform inParent)
	{
		GameObject go = Obj("Caption", inParent, Vector3.up);
		go.AddComponent<LocalizeTextMeshPro>();
		go.AddComponent<StaticEnvironmentSubtitle>();
		return go.AddComponent<TextMeshPro>();
	}

	/// <summary>A puzzle box examined from A: brought to the inspection point, its collider off in use; solved, it goes back.</summary>
	public static SelectableObject Examinable(string inName, Vector3 inPosition)
	{
		// The box is solid, so it has the BoxCollider that is handed below as the collider to
		// switch off while the box is in use.
		GameObject go = Obj(inName, null, inPosition, 1f, true);
		// The origin marker is a separate object at the same position, so the box still has a
		// fixed place to return to after it has been moved to the inspection point.
		return Add<SelectableObject>(go, "_UniqueName", inName, "_AssociatedWaypoint", Home["A"], "_OriginalLocation", Obj(inName + "Origin", null, inPosition).transform,
			"_CanRotateWhenInUse", false, "_TransitionToSecondaryUseOnPuzzleCompletion", false,
			"_OnInUseCollidersToDisable", new List<Collider> { go.GetComponent<Collider>() });
	}

	/// <summary>The puzzles whose completion the examinable object waits for.</summary>
	public static void Holds(SelectableObject inObject, params Component[] inPuzzles)
	{
		// The list holds the puzzles' GameObjects rather than the components, so each component is
		// mapped to its gameObject first.
		EngineHost.Set(inObject, "_PuzzlesForSecondaryStateTransition", new List<GameObject>(Array.ConvertAll(inPuzzles, p => p.gameObject)));
	}

	public static void Steps(int inCount)
	{
		for (int i = 0; i < inCount; ++i)
			EngineHost.Step();
	}

	public static void Tap(GameObject inTarget)
	{
		Click(Home, inTarget);
	}

	public static void Aim(GameObject inTarget)
	{
		House.PointAt(Home, inTarget);
	}

	public static void Push(string inButton)
	{
		// The button is held for exactly one frame and then released, and two more frames run so
		// the release is handled before the caller asserts.
		EngineHost.SetButton(inButton, true);
		EngineHost.Step();
		EngineHost.SetButton(inButton, false);
		Steps(2);
	}

	/// <summary>A touchpad swipe: touch the centre, slide 0.3 of the pad, lift.</summary>
	public static void Swipe(SwipeType inType)
	{
		// Only the axis named by the swipe moves off the centre. For HorizontalPositive, x becomes
		// 0.8 and y stays 0.5, a slide of 0.3 to the right; VerticalNegative keeps x at 0.5 and
		// sets y to 0.2.
		float x = inType == SwipeType.HorizontalPositive ? 0.8f : inType == SwipeType.HorizontalNegative ? 0.2f : 0.5f;
		float y = inType == SwipeType.VerticalPositive ? 0.8f : inType == SwipeType.VerticalNegative ? 0.2f : 0.5f;
		// Touch-down, the move and the lift each get their own frame, so the reader sees a start
		// point, an end point and a release in order.
		EngineHost.Touching = true;
		EngineHost.TouchPos = new Vector2(0.5f, 0.5f);
		EngineHost.Step();
		EngineHost.TouchPos = new Vector2(x, y);
		EngineHost.Step();
		EngineHost.Touching = false;
		EngineHost.Step();
	}

	/// <summary>Points at a part (its highlight takes the swipes), swipes inCount times, waits a second.</summary>
	public static void Spin(Component inPart, SwipeType inType, int inCount)
	{
		// Spin only points at the part instead of clicking it; three frames let the pointer settle
		// on it before the first swipe.
		Aim(inPart.gameObject);
		Steps(3);
		for (int i = 0; i < inCount; ++i)
			Swipe(inType);
		// Sixty frames give the turn time to finish before the caller reads the part's value or
		// the saved state.
		Steps(60);
	}

	/// <summary>Clicks a part, swipes inCount times and lets go of it with the App button.</summary>
	public static void Turn(Component inPart, SwipeType inType, int inCount)
	{
		// Unlike Spin, the click selects the part, and it stays selected until the App press
		// below, so the swipes in between all go to it.
		Tap(inPart.gameObject);
		for (int i = 0; i < inCount; ++i)
			Swipe(inType);
		// Turn may be called with a count of zero: the click and App press alone still give the
		// puzzle a move to react to, as the final door test uses.
		Push("App");
	}

	/// <summary>Holds the click on the target, moves the pointer by inOffset (world units at the target), lets go.</summary>
	public static void Drag(GameObject inTarget, Vector3 inOffset)
	{
		Aim(inTarget);
		Steps(3);
		// The click is held across the pointer move so the press starts on the target and the
		// release happens at the new spot.
		EngineHost.SetButton("Click", true);
		Steps(2);
		// The controller is turned to look from the ray's origin to the target's position plus the
		// offset; this is what turns a world-space offset at the target into a pointer movement.
		EngineHost.ControllerOrientation = Quaternion.LookRotation(inTarget.transform.position + inOffset - Home.Player.RayGiver.GetRay().origin);
		Steps(3);
		EngineHost.SetButton("Click", false);
		Steps(2);
	}

	/// <summary>The slot as saved in its file (User0.ow), read afresh.</summary>
	public static PersistentData SaveFile()
	{
		// A new PersistentData reads the slot from disk, so what it returns shows what was
		// written, not the in-memory state of the running game.
		return new PersistentData();
	}

	/// <summary>Quits and starts the game again on the same save: the engine and the game's singletons are reset.</summary>
	public static void Restart()
	{
		// After the reset, Begin makes a new rig; the test must then rebuild its puzzle objects
		// and read state back from the save.
		GameTest.ResetGame();
		Begin();
	}

	/// <summary>The jewel box's clock (hour hand wins at 40, minute at 340), whose win opens the gem drawer beside it.</summary>
	public sealed class Clock
	{
		public SelectableObject Box;
		public ClockHandsPuzzle Puzzle;
		public ClockHand Hour;
		public ClockHand Minute;
		public Collider Blocker;
		public SelectableObject Gems;
	}

	public static Clock BuildClock()
	{
		Clock clock = new Clock();
		// The box stands three units in front of the player at eye height, so a tap from waypoint
		// A reaches it.
		clock.Box = Examinable("JewelBox", V(0, 2, 3));
		clock.Puzzle = Obj("ClockFace", clock.Box.transform).AddComponent<ClockHandsPuzzle>();
		// Hands sit at -0.3 and 0.3 on the clock face; the tests' winning inputs imply each
		// horizontal swipe moves a hand 20 degrees from 0: two positive swipes give 40 for the
		// hour, one negative gives 340 for the minute.
		clock.Hour = Hand(clock, "Hour", -0.3f);
		clock.Minute = Hand(clock, "Minute", 0.3f);
		// The drawer's inside is a separate selectable object kept inactive until the drawer
		// opens; its selection after the win is what Job20 checks.
		GameObject inside = Obj("GemDrawerInside", null, V(2, 2, 3));
		clock.Gems = Add<SelectableObject>(inside, "_UniqueName", "GemDrawerInside", "_AssociatedWaypoint", Home["A"], "_IsADrawer", true, "_OriginalLocation", inside.transform);
		inside.SetActive(false);
		GameObject drawer = Obj("GemDrawer", null, V(2, 2, 3), 1f, true);
		DrawerSelector gemDrawer = Add<DrawerSelector>(drawer, "_AssociatedWaypoint", Home["A"], "_OpeningAnimation", Anim(drawer, "GemDrawerOpen", 0.5f),
			"_ShowDrawerInterior", clock.Gems, "_DrawerSFX", Audio(drawer));
		// The blocker is solid and lies between the player and the drawer; the win must switch it
		// off, which the tests use as the sign that the drawer is reachable.
		clock.Blocker = Obj("GemDrawerBlocker", null, V(2, 2, 2), 1f, true).GetComponent<Collider>();
		// Both hands' colliders are listed for switching off after the win, so the hands cannot be
		// turned once the clock is solved.
		SetAll(clock.Puzzle, "_UniqueName", "ClockHands", "_WinningMinuteHandRotation", 340f, "_WinningHourHandRotation", 40f,
			"_MinuteHand", clock.Minute, "_HourHand", clock.Hour, "_SelectableObjectParent", clock.Box, "_GemDrawer", gemDrawer, "_GemDrawerBlocker", clock.Blocker,
			"_PostWinCollidersToDisable", new List<Collider> { clock.Hour.GetComponent<Collider>(), clock.Minute.GetComponent<Collider>() });
		// Registering the clock as the box's puzzle lets the box read its completion, as the
		// restart test checks through AllPuzzlesCompleted.
		Holds(clock.Box, clock.Puzzle);
		return clock;
	}

	static ClockHand Hand(Clock inClock, string inName, float inX)
	{
		GameObject hand = Obj(inName, inClock.Box.transform, V(inX, 0, 0), 0.2f, true);
		return Add<ClockHand>(hand, "_PuzzleParent", inClock.Puzzle, "_SelectableObjectParent", inClock.Box, "_AudioSource", Audio(hand));
	}

	/// <summary>Examines the jewel box, sets both hands to the winning time and waits a second.</summary>
	public static void SolveClock(Clock inClock)
	{
		// The box must be examined first: the hands are children of the box and are turned at the
		// inspection point.
		Tap(inClock.Box.gameObject);
		Turn(inClock.Hour, SwipeType.HorizontalPositive, 2);
		Turn(inClock.Minute, SwipeType.HorizontalNegative, 1);
		Steps(60);
	}

	/// <summary>
	/// The armoire's back panel: wheel A (red, blue, blue, blue) wants blue, B (blue, red, red, red) red; the centre
	/// turns both wheels' first two slots, so one anticlockwise turn sorts them. A's red gem is inserted from the inventory.
	/// </summary>
	public sealed class BackDoor
	{
		public SelectableObject Box;
		public ArmoireBackDoorPuzzle Puzzle;
		public ArmoireBackDoorPuzzleCenterRotator Centre;
		public GameObject Inserter;
		public GameObject MissingGem;
		public Animation Open;
		public TextMeshPro Caption;
	}

	public static BackDoor BuildBackDoor()
	{
		BackDoor door = new BackDoor();
		door.Box = Examinable("ArmoireBack", V(0, 2, 3));
		GameObject puzzle = Obj("BackPuzzle", door.Box.transform, V(0.3f, -0.3f, 0), 0.1f, true);
		door.Puzzle = puzzle.AddComponent<ArmoireBackDoorPuzzle>();
		// The first gem argument is the winning colour and the rest are the wheel's pieces, so
		// wheel A wants blue and its first piece is the red gem.
		ArmoireBackDoorPuzzleRotator a = Wheel(door, -0.3f, Gem.Blue, Gem.Red, Gem.Blue, Gem.Blue, Gem.Blue);
		ArmoireBackDoorPuzzleRotator b = Wheel(door, 0.3f, Gem.Red, Gem.Blue, Gem.Red, Gem.Red, Gem.Red);
		door.Centre = Add<ArmoireBackDoorPuzzleCenterRotator>(Obj("Centre", door.Box.transform, V(0, 0.3f, 0), 0.2f, true), "_PuzzleParent", door.Puzzle);
		// The slot pointer type is a non-public nested type, so it is found by reflection and the
		// matching List of it is built with MakeGenericType.
		Type pointer = typeof(ArmoireBackDoorPuzzleCenterRotator).GetNestedType("ArmoireRotatorSlotPointer", BindingFlags.NonPublic);
		IList slots = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(pointer));
		foreach (ArmoireBackDoorPuzzleRotator wheel in new[] { a, a, b, b })
		{
			object slot = Activator.CreateInstance(pointer);
			// Before each Add the list holds 0, 1, 2 and 3 entries, so the indices come out 0, 1,
			// 0, 1: the pointers name A's slots 0 and 1, then B's slots 0 and 1.
			SetAll(slot, "Rotator", wheel, "Index", slots.Count % 2);
			slots.Add(slot);
		}
		EngineHost.Set(door.Centre, "_SlotPointers", slots);
		// A's first piece is the red gem the player inserts; Job22 asserts it starts inactive and
		// shows once the inventory gem is used.
		door.MissingGem = a.Pieces[0].gameObject;
		door.Open = Anim(puzzle, "OpenBack", 2.5f);
		// The missing piece is the same object as the MissingGem field, which lets the tests watch
		// its active state directly.
		SetAll(door.Puzzle, "_UniqueName", "ArmoireBack", "_Rotators", new[] { a, b }, "_CenterRotator", door.Centre, "_SelectableObjectParent", door.Box,
			"_OpenBackAnimation", door.Open, "_MissingPiece", a.Pieces[0], "_DoorParent", Obj("ArmoireDoor", null).transform, "_AudioSource", Audio(puzzle));
		// The gem slot is solid so it can be tapped; it sits below the wheels, at -0.3 on y.
		door.Inserter = Obj("GemSlot", door.Box.transform, V(0, -0.3f, 0), 0.2f, true);
		door.Caption = Caption(door.Box.transform);
		// The matcher names the inventory item that counts as the gem; without it in the inventory
		// a tap only shows the caption.
		Add<ArmoireBackPuzzleGemInserter>(door.Inserter, "_GemToMatch", new ArmoireBackPuzzleGemInserter.ArmoirePuzzleGemMatcher { InventoryItemName = "ArmoireGemInventoryItem" },
			"_Collider", door.Inserter.GetComponent<Collider>(), "_AssociatedWaypoint", Home["A"], "_PuzzleParent", door.Puzzle,
			"_BackPuzzleAudioSource", Audio(door.Inserter), "_SubtitleTextMesh", door.Caption);
		Holds(door.Box, door.Puzzle);
		return door;
	}

	static ArmoireBackDoorPuzzleRotator Wheel(BackDoor inDoor, float inX, Gem inWinning, params Gem[] inGems)
	{
		GameObject wheel = Obj("Wheel", inDoor.Box.transform, V(inX, 0, 0), 0.2f, true);
		// Each gem becomes a child object with a MeshRenderer and a piece component holding its
		// colour, in the order given.
		ArmoireBackDoorPuzzleRotatorPiece[] pieces = Array.ConvertAll(inGems, gem =>
		{
			GameObject piece = Obj("Gem", wheel.transform);
			piece.AddComponent<MeshRenderer>();
			return Add<ArmoireBackDoorPuzzleRotatorPiece>(piece, "_Color", gem);
		});
		return Add<ArmoireBackDoorPuzzleRotator>(wheel, "_PuzzleParent", inDoor.Puzzle, "_Pieces", pieces, "_WinningColor", inWinning);
	}

	/// <summary>The final door (locks win at 45, 315, 90; 45 degree steps; keys FinalKey1-3InventoryItem), then waypoints "Foyer" (after C, off) and the fake one.</summary>
	public sealed class FinalDoor
	{
		public SelectableObject Box;
		public ThreeKeyDoorPuzzle Puzzle;
		public FinalDoorLock[] Locks = new FinalDoorLock[3];
		public Animator Clock;
		public Waypoint Foyer;
		public Waypoint Fake;
		public GameObject Fog;
		public GameObject Doll;
	}

	public static FinalDoor BuildFinalDoor()
	{
		FinalDoor door = new FinalDoor();
		door.Box = Examinable("FinalPuzzleSelectableObject", V(0, 2, 3));
		// Exiting this box with the App button is turned off; each Turn on a lock still ends with
		// an App press to let go of the lock.
		EngineHost.Set(door.Box, "_CanExitUsingAppButton", false);
		GameObject clock = Obj("Clock", null);
		door.Clock = clock.AddComponent<Animator>();
		// Job31 reads the clock's integer parameter PuzzleStateInt from this Animator and expects
		// it to rise with the number of solved locks, 2 then 3.
		ClockStateMachine machine = Add<ClockStateMachine>(clock, "clockAnim", door.Clock, "glowClockAnim", Obj("Glow", clock.transform).AddComponent<Animator>(),
			"_ClockMachineAudioSource", Audio(clock), "_ChimeAudioSource", Audio(clock));
		door.Puzzle = Obj("FinalDoorPuzzle", door.Box.transform).AddComponent<ThreeKeyDoorPuzzle>();
		for (int i = 0; i < 3; ++i)
		{
			// The three locks sit at -0.3, 0 and 0.3 along x, lock i at 0.3 times (i - 1).
			GameObject lockObject = Obj("Lock" + i, door.Box.transform, V(0.3f * (i - 1), 0, 0), 0.2f, true);
			MeshRenderer ring = lockObject.AddComponent<MeshRenderer>();
			// The same renderer is passed for the outer and inner ring.
			door.Locks[i] = Add<FinalDoorLock>(lockObject, "_PuzzleParent", door.Puzzle, "_SelectableObjectParent", door.Box, "_OuterRingRenderer", ring,
				"_InnerRingRenderer", ring, "_OuterRing", Obj("Ring", lockObject.transform));
		}
		// The test's inputs imply a negative swipe adds 45 degrees and a positive one takes 45
		// away: one negative gives 45, two positive give 270 (short of 315), two negative give 90.
		SetAll(door.Puzzle, "_UniqueName", "FinalDoor", "_Locks", new List<FinalDoorLock>(door.Locks), "_WinningRotations", new List<float> { 45f, 315f, 90f },
			"_KeyInventoryItemNames", new List<string> { "FinalKey1InventoryItem", "FinalKey2InventoryItem", "FinalKey3InventoryItem" }, "_Clock", machine, "_SelectableObjectParent", door.Box);
		// The foyer starts disabled and is linked after waypoint C; Job31 expects it to be enabled
		// only when all three locks are solved.
		door.Foyer = AddWaypoint(Home, "Foyer", V(0, 0, 12), Waypoint.Room.Hallway);
		door.Foyer.IsEnabled = false;
		Link(Home["C"], door.Foyer);
		// The fake waypoint is linked after the foyer and carries the FakeWaypoint component with
		// the final scare.
		door.Fake = AddWaypoint(Home, "FakeWaypoint", V(0, 0, 16), Waypoint.Room.Hallway);
		Link(door.Foyer, door.Fake);
		// The end doll starts inactive, as does the fog below; the fog is the sign Job31 checks
		// for the foyer having opened.
		door.Doll = Obj("EndDoll", null);
		door.Doll.SetActive(false);
		GameObject scareObject = Obj("FinalDoorScare", null);
		FinalDoorScare scare = Add<FinalDoorScare>(scareObject, "_EndDoll", door.Doll, "_StingerAudio", Audio(scareObject, 0.5f));
		Add<FakeWaypoint>(door.Fake.gameObject, "_GlowGameObject", Obj("Glow", door.Fake.transform), "_Renderer", door.Fake.gameObject.AddComponent<MeshRenderer>(), "_FinalScare", scare);
		door.Fog = Obj("FoyerFog", null);
		door.Fog.SetActive(false);
		// The foyer sequence ties the foyer, the last hallway waypoint, the fake waypoint, the
		// box, the puzzle, the scare and the fog together.
		Add<FoyerSequence>(Obj("Foyer", null), "_FoyerWaypoint", door.Foyer, "_LastHallwayWaypoint", Home["C"], "_FakeWaypoint", door.Fake,
			"_FinalPuzzleSelectableObject", door.Box, "_FinalPuzzle", door.Puzzle, "_FinalDoorScare", scare, "_FoyerFog", door.Fog);
		Holds(door.Box, door.Puzzle);
		return door;
	}
}

/// <summary>Jobs 19-27 and 31: the house's puzzles, each with its winning and not-winning input.</summary>
public class PuzzleTests : GameTest
{
	/// <summary>
	/// Each test gets a fresh rig through Begin before its body runs.
	/// </summary>
	public PuzzleTests()
	{
		Begin();
	}

	/// <summary>
	/// Reads the state back from the file, so a Completed result means the win was written to the
	/// save.
	/// </summary>
	static PuzzleState Saved(IPuzzle inPuzzle)
	{
		return SaveFile().GetPuzzleState(inPuzzle);
	}

	[Fact]
	public void Job19_TurningTheComboLockWheelsToTheCodeOpensTheLock()
	{
		// Each puzzle test builds its own examinable box at waypoint A and registers its puzzle on
		// it with Holds.
		SelectableObject box = Examinable("LockBox", V(0, 2, 3));
		GameObject lid = Obj("Lid", null, V(2, 2, 3), 1f, true);
		// The lid's collider starts off; the win is expected to turn it on and play the lid
		// animation, which the last assertion checks.
		lid.GetComponent<Collider>().enabled = false;
		Animation lidOpens = Anim(lid, "LidOpen");
		Add<SelectableInteractor>(lid, "_OnSelectedAnimations", new List<Animation> { lidOpens });
		ComboLockPuzzleWheel[] wheels = new ComboLockPuzzleWheel[3];
		for (int i = 0; i < 3; ++i)
		{
			GameObject wheel = Obj("Wheel" + i, box.transform, V(0.4f * i - 0.2f, 0, 0), 0.2f, true);
			wheels[i] = Add<ComboLockPuzzleWheel>(wheel, "_AudioSource", Audio(wheel));
		}
		// The third wheel is left a hundredth of a degree short of 0 in the scene: it still reads 5.
		wheels[2].transform.localRotation = Quaternion.Euler(-0.01f, 0f, 0f);
		// The winning values are matched wheel by wheel against the wheels' CurrentValue, in the
		// order the wheels are listed.
		ComboLockPuzzle combo = Add<ComboLockPuzzle>(Obj("Lock", box.transform), "_SelectableObject", box, "_ObjectToSelectOnWin", lid,
			"_UniqueName", "ComboLock", "_Wheels", new List<ComboLockPuzzleWheel>(wheels), "_WinningValues", new List<int> { 2, 6, 5 });
		Holds(box, combo);
		// Two frames run before the first tap so the new objects are set up.
		Frames(2);
		Tap(box.gameObject);
		// Tapping the box brings it to the rig's inspection point.
		Assert.True((Home.InspectionPoint.position - box.transform.position).magnitude < 0.001f);

		// Wheels start at 5; each 36 degree turn up counts one down, so three (108 degrees) give 2.
		Spin(wheels[0], SwipeType.VerticalPositive, 3);
		// One turn up takes the second wheel from 5 to 4, so after these two spins the wheels read
		// 2, 4, 5.
		Spin(wheels[1], SwipeType.VerticalPositive, 1);
		Assert.Equal(new[] { 2, 4, 5 }, Array.ConvertAll(wheels, w => w.CurrentValue));
		// With the second wheel at 4 instead of 6, the lock must not have saved a win.
		Assert.NotEqual(PuzzleState.Completed, Saved(combo));

		// Two turns down take the second wheel from 4 back past 5 to 6, giving 2, 6, 5, the
		// winning values.
		Spin(wheels[1], SwipeType.VerticalNegative, 2);
		Assert.Equal(6, wheels[1].CurrentValue);
		Assert.Equal(PuzzleState.Completed, Saved(combo));
		// After the win the box goes back to its origin.
		Assert.Equal(SelectableObject.State.AtOrigin, box.CurrentState);
		Assert.True(lid.GetComponent<Collider>().enabled && lidOpens.isPlaying);
	}

	[Fact]
	public void Job20_SettingTheClockHandsOpensTheGemDrawer()
	{
		Clock clock = BuildClock();
		Frames(2);
		Tap(clock.Box.gameObject);

		// Two positive swipes bring the hour hand to 40, its winning value; the minute hand is
		// still at 0.
		Turn(clock.Hour, SwipeType.HorizontalPositive, 2);
		Assert.Equal(PuzzleState.Started, Saved(clock.Puzzle));
		// The drawer blocker stays on until both hands are right.
		Assert.True(clock.Blocker.enabled);

		// One negative swipe brings the minute hand to 340; both hands now match.
		Turn(clock.Minute, SwipeType.HorizontalNegative, 1);
		// A second of game time lets the win run through to the drawer opening.
		EngineHost.Run(1f);
		Assert.Equal(PuzzleState.Completed, Saved(clock.Puzzle));
		Assert.False(clock.Blocker.enabled);
		// The drawer's inside becomes the selected object, which is how the gem drawer shows as
		// open.
		Assert.Equal(clock.Gems, GameInstance.Instance.CurrentlySelectedObject);
	}

	[Fact]
	public void PuzzleClockHands_AHandTurnedOnFrom340ReachesAWinAt0()
	{
		Clock clock = BuildClock();
		// The winning minute value is moved to 0 so this test can reach it by passing 340 first.
		EngineHost.Set(clock.Puzzle, "_WinningMinuteHandRotation", 0f);
		Frames(2);
		Tap(clock.Box.gameObject);
		// The minute hand goes to 340 before the hour hand is right, so no win can happen yet.
		Turn(clock.Minute, SwipeType.HorizontalNegative, 1);
		Turn(clock.Hour, SwipeType.HorizontalPositive, 2);
		Assert.Equal(PuzzleState.Started, Saved(clock.Puzzle));
		// One positive swipe from 340 brings the minute hand to 360, which must count as 0 for the
		// win.
		Turn(clock.Minute, SwipeType.HorizontalPositive, 1);
		Assert.Equal(PuzzleState.Completed, Saved(clock.Puzzle));
	}

	[Fact]
	public void PuzzleClockHands_ASolvedClockIsStillSolvedAfterARestart()
	{
		Clock clock = BuildClock();
		Frames(2);
		SolveClock(clock);
		// After Restart the old objects belong to the reset game, so the clock is built again
		// below and its state comes only from the save.
		Restart();
		clock = BuildClock();
		Frames(2);
		// The blocker is off without any input, so the saved win was applied when the rebuilt
		// clock started.
		Assert.False(clock.Blocker.enabled);
		// The jewel box's second view and the doll scare read the clock's state through the box.
		Assert.True(clock.Box.AllPuzzlesCompleted);
	}

	[Fact]
	public void Job21_TheRingFromTheInventoryStartsTheArmoireLockAndTurningTheRingsHomeOpensTheDoor()
	{
		SelectableObject box = Examinable("ArmoireLock", V(0, 2, 3));
		ArmoireDoorPuzzle puzzle = Obj("Rings", box.transform).AddComponent<ArmoireDoorPuzzle>();
		ArmoireDoorPuzzleRing[] rings = new ArmoireDoorPuzzleRing[2];
		for (int i = 0; i < 2; ++i)
			rings[i] = Add<ArmoireDoorPuzzleRing>(Obj("Ring" + i, box.transform, V(0.4f * i - 0.2f, 0, 0), 0.2f, true), "_PuzzleParent", puzzle, "_StartRotation", i == 0 ? 20f : 340f);
		GameObject door = Obj("ArmoireDoor", null);
		Animation doorOpens = Anim(door, "ArmoireDoorOpen");
		// The random creaks object is expected to be destroyed on the win; Unity's == null is true
		// for a destroyed object, which the final assertion uses.
		GameObject creaks = Obj("RandomCreaks", null);
		SetAll(puzzle, "_OnWinAudioSource", Audio(door), "_SelectableObjectParent", box, "_DoorParent", door.transform, "_UniqueName", "ArmoireDoor",
			"_RandomArmoireSFX", creaks, "_PuzzleRings", new List<ArmoireDoorPuzzleRing>(rings), "_OnWinAnimations", new List<Animation> { doorOpens });
		// The ring slot is solid so it can be tapped, and sits below the rings at -0.3 on y.
		GameObject slot = Obj("RingSlot", box.transform, V(0, -0.3f, 0), 0.2f, true);
		TextMeshPro caption = Caption(box.transform);
		Add<ArmoireDoorPuzzleAddRingFromInventory>(slot, "_DoorPuzzle", puzzle, "_Collider", slot.GetComponent<Collider>(), "_AssociatedWaypoint", Home["A"],
			"_SubtitleObject", caption, "_AudioSource", Audio(slot), "_RingInventoryName", "ArmoireRingInventoryItem");
		Holds(box, puzzle);
		Frames(2);
		Tap(box.gameObject);
		// The second ring stays hidden until the inventory ring is inserted.
		Assert.False(rings[1].gameObject.activeSelf);

		// Tapping the slot without the ring in the inventory shows the caption and leaves the
		// puzzle unstarted.
		Tap(slot);
		Assert.True(caption.gameObject.activeSelf);
		Assert.Equal(PuzzleState.Unstarted, Saved(puzzle));

		Inventory.Instance.AddToInventory("ArmoireRingInventoryItem");
		Tap(slot);
		Assert.True(rings[1].gameObject.activeSelf);
		// Inserting the ring takes it out of the inventory.
		Assert.False(Inventory.Instance.HasPrefab("ArmoireRingInventoryItem"));
		Assert.Equal(PuzzleState.Started, Saved(puzzle));

		// The rings start at 20 and 340: one turn each brings them home, to 0 and to 360.
		Spin(rings[0], SwipeType.HorizontalNegative, 1);
		// One ring home is not enough; both must be.
		Assert.Equal(PuzzleState.Started, Saved(puzzle));
		Spin(rings[1], SwipeType.HorizontalPositive, 1);
		Assert.Equal(PuzzleState.Completed, Saved(puzzle));
		// The game runs 2.5 seconds so the box can return to its origin and the door animation can
		// start.
		EngineHost.Run(2.5f);
		Assert.Equal(SelectableObject.State.AtOrigin, box.CurrentState);
		Assert.True(doorOpens.isPlaying);
		Assert.True(creaks == null);
	}

	[Fact]
	public void Job22_TheGemFromTheInventoryStartsTheBackPanelAndSortingTheGemsOpensIt()
	{
		BackDoor door = BuildBackDoor();
		Frames(2);
		// The gem is hidden before anything is tapped, so it can only appear by insertion.
		Assert.False(door.MissingGem.activeSelf);
		Tap(door.Box.gameObject);
		// The inserter is tapped while the inventory holds no gem, so only the caption appears.
		Tap(door.Inserter);
		Assert.True(door.Caption.gameObject.activeSelf);
		Assert.Equal(PuzzleState.Unstarted, Saved(door.Puzzle));

		// Once the gem is in the inventory, the next tap inserts it and starts the puzzle.
		Inventory.Instance.AddToInventory("ArmoireGemInventoryItem");
		Tap(door.Inserter);
		Assert.True(door.MissingGem.activeSelf);
		Assert.Equal(PuzzleState.Started, Saved(door.Puzzle));

		// Clockwise and back: the gems are mixed, then where they began; a second anticlockwise turn sorts them.
		Spin(door.Centre, SwipeType.HorizontalPositive, 1);
		// A clockwise turn mixes the gems and must not win.
		Assert.Equal(PuzzleState.Started, Saved(door.Puzzle));
		Spin(door.Centre, SwipeType.HorizontalNegative, 1);
		Assert.False(door.Open.isPlaying);
		// From the starting arrangement, one anticlockwise turn sorts both wheels and wins.
		Spin(door.Centre, SwipeType.HorizontalNegative, 1);
		Assert.Equal(PuzzleState.Completed, Saved(door.Puzzle));
		Assert.Equal(SelectableObject.State.AtOrigin, door.Box.CurrentState);
		// The back panel's open animation plays only after the win.
		Assert.True(door.Open.isPlaying);
	}

	/// <summary>The mosaic (it wins with its first two tiles swapped) and the slot for the two pieces the inventory holds.</summary>
	(SelectableObject Box, MosaicPuzzle Puzzle, GameObject Slot, List<GameObject> Inserted, MosaicPuzzlePiece[] Tiles) BuildMosaic()
	{
		// The mosaic box stands at z 5, farther away than the other boxes.
		SelectableObject box = Examinable("Mosaic", V(0, 2, 5));
		GameObject board = Obj("MosaicBoard", box.transform);
		MosaicPuzzle puzzle = board.AddComponent<MosaicPuzzle>();
		// Tiles 0 and 2 share a look, so swapping them changes no visible order, while swapping
		// tiles 0 and 1 gives the winning order.
		Look[] looks = { Look.SmallPieceOrangeYellowBlue, Look.SmallPieceRedWithBlackBoxOrange, Look.SmallPieceOrangeYellowBlue, Look.CornerPiece };
		MosaicPuzzlePiece[] tiles = new MosaicPuzzlePiece[4];
		for (int i = 0; i < 4; ++i)
		{
			GameObject tile = Obj("Tile" + i, box.transform, V(0.3f * i - 0.45f, 0, 0), 0.2f, true);
			// Only the last tile is a corner piece; the three others are small pieces.
			tiles[i] = Add<MosaicPuzzlePiece>(tile, "_Type", i == 3 ? MosaicPuzzlePiece.PieceType.Corner : MosaicPuzzlePiece.PieceType.Small,
				"_VisualID", looks[i], "_PuzzleParent", puzzle, "_Renderer", tile.AddComponent<MeshRenderer>());
		}
		// The two inserted pieces stand for the mosaic pieces from the inventory, shared by the
		// puzzle and the inventory slot.
		List<GameObject> inserted = new List<GameObject> { Obj("Inserted1", box.transform), Obj("Inserted2", box.transform) };
		// The current locations are a copy of the tiles array made with Clone, so the puzzle can
		// reorder its own array while the test keeps tiles in their build order.
		SetAll(puzzle, "_UniqueName", "Mosaic", "_CurrentPuzzlePieceLocations", tiles.Clone(), "_WinningPuzzlePieceLocations", new[] { looks[1], looks[0], looks[0], looks[3] },
			"_SelectableObjectCollider", box.GetComponent<Collider>(), "_SelectableObjectParent", box, "_AudioSource", Audio(board), "_OnWinDisableColliders", new Collider[0],
			"_CompletedPuzzle", Obj("SolvedMosaic", null), "_OnWinAnimations", new List<Animation> { Anim(board, "MosaicSinks") }, "_PiecesToInsert", inserted);
		// The slot is a separate solid object where the inventory pieces are placed; its collider
		// is what the rug test watches.
		GameObject slot = Obj("MosaicSlot", null, V(2, 2, 3), 1f, true);
		// The tile blocker is put far off at x 9 so it cannot catch the taps aimed at the box or
		// the slot.
		Add<AddMosaicPiecesFromInventory>(slot, "_InventoryPrefabNames", new List<string> { "MosaicPiece1", "MosaicPiece2" }, "_PiecesToInsert", inserted,
			"_Collider", slot.GetComponent<Collider>(), "_PuzzleCollider", Obj("TileBlocker", null, V(9, 0, 0), 1f, true).GetComponent<Collider>(),
			"_AssociatedWaypoint", Home["A"], "_mosaicPuzzle", puzzle, "_mosaicPuzzleAudioSource", Audio(slot));
		Holds(box, puzzle);
		// Both mosaic pieces are put in the inventory before any test input, so a tap on the slot
		// can insert them.
		Inventory.Instance.AddToInventory("MosaicPiece1");
		Inventory.Instance.AddToInventory("MosaicPiece2");
		return (box, puzzle, slot, inserted, tiles);
	}

	[Fact]
	public void Job23_SlidingTheBathroomRugUncoversTheSpotWhereTheMosaicPiecesGoAndStartsTheMosaic()
	{
		// The story progress is set before the mosaic is built, so the built objects start from
		// that point of the story.
		PersistentData.Instance.StoryProgress = LinearStoryProgress.PostBathroomScare;
		var mosaic = BuildMosaic();
		// The rug lies just in front of the mosaic slot, at the same x and y and a slightly lower
		// z.
		GameObject rug = Obj("Rug", null, V(2, 2, 2.9f), 1f, true);
		Transform end = Obj("RugEnd", null, V(3.5f, 2, 2.9f)).transform;
		Add<BathroomRugSlide>(rug, "_StartLocation", Obj("RugStart", null, rug.transform.position).transform, "_EndLocation", end,
			"_HighlightedGameObject", Obj("RugGlow", null), "_Collider", rug.GetComponent<Collider>(), "_TilePuzzleCollider", mosaic.Box.GetComponent<Collider>(),
			"_WaypointRequirement", Home["A"], "_MissingPuzzlePieceHandler", mosaic.Slot.GetComponent<AddMosaicPiecesFromInventory>(), "_AudioSource", Audio(rug));
		Frames(2);
		// While the rug is in place the slot's collider is off, so the slot cannot be tapped.
		Assert.False(mosaic.Slot.GetComponent<Collider>().enabled);

		// A tap on the rug slides it; 1.2 seconds lets it reach the end marker 1.5 units along x.
		Tap(rug);
		EngineHost.Run(1.2f);
		Assert.True((rug.transform.position - end.position).magnitude < 0.01f);
		// The rug's new position is written to the save, read back fresh.
		Assert.True(SaveFile().RugMoved);
		Assert.True(mosaic.Slot.GetComponent<Collider>().enabled);
		Assert.False(mosaic.Inserted[0].activeSelf);

		// Tapping the uncovered slot inserts both pieces and takes them from the inventory.
		Tap(mosaic.Slot);
		Assert.True(mosaic.Inserted.TrueForAll(p => p.activeSelf));
		Assert.False(Inventory.Instance.HasPrefab("MosaicPiece1") || Inventory.Instance.HasPrefab("MosaicPiece2"));
		Assert.Equal(PuzzleState.Started, mosaic.Puzzle.GetCurrentState());
		// Starting the mosaic turns the box's collider on, so the mosaic can now be examined.
		Assert.True(mosaic.Box.GetComponent<Collider>().enabled);
	}

	[Fact]
	public void PuzzleMosaic_StartedBeforeARestartOnlyTilesOfOneKindSwapAndTheRightOrderSolvesIt()
	{
		// Marking the rug as moved skips the rug, so the slot can be used without it.
		PersistentData.Instance.RugMoved = true;
		var mosaic = BuildMosaic();
		Frames(2);
		Tap(mosaic.Slot);
		// Once used, the slot's collider goes off, so the pieces cannot be inserted twice.
		Assert.False(mosaic.Slot.GetComponent<Collider>().enabled);
		Restart();
		// The rebuilt mosaic starts with the inventory pieces still shown, read from the save.
		mosaic = BuildMosaic();
		MosaicPuzzlePiece[] tiles = mosaic.Tiles;
		Frames(2);
		Assert.True(mosaic.Inserted.TrueForAll(p => p.activeSelf));
		Tap(mosaic.Box.gameObject);
		// The tiles' places are recorded after the box reaches the inspection point, so the swap
		// can be checked against them.
		Vector3 place0 = tiles[0].transform.localPosition;
		Vector3 place2 = tiles[2].transform.localPosition;

		// A plain tile and the corner do not swap; two plain tiles do, but this order is still wrong.
		Tap(tiles[0].gameObject);
		Tap(tiles[3].gameObject);
		// Tile 0 stays picked after the corner is refused, so this tap swaps tiles 0 and 2; the
		// visible order is still orange-yellow-blue, red, orange-yellow-blue, corner.
		Tap(tiles[2].gameObject);
		Assert.Equal(place2, tiles[0].transform.localPosition);
		Assert.Equal(place0, tiles[2].transform.localPosition);
		Assert.NotEqual(PuzzleState.Completed, Saved(mosaic.Puzzle));

		// Tile 2 now holds the first place; swapping it with tile 1 gives red, orange-yellow-blue,
		// orange-yellow-blue, corner, the winning order.
		Tap(tiles[2].gameObject);
		Tap(tiles[1].gameObject);
		Assert.Equal(PuzzleState.Completed, Saved(mosaic.Puzzle));
		Frames(5);
		Assert.Equal(SelectableObject.State.AtOrigin, mosaic.Box.CurrentState);
		// After the win the box's own collider is off, so the solved mosaic can no longer be
		// examined.
		Assert.False(mosaic.Box.GetComponent<Collider>().enabled);
		Assert.True(mosaic.Puzzle.GetComponent<Animation>().isPlaying);
	}

	[Fact]
	public void Job24_SlidingTheMusicKnobsToTheTuneOpensTheMusicBox()
	{
		AudioSource[] music = { Audio(Obj("Music", null)), Audio(Obj("Music2", null)) };
		Add<MusicFader>(music[0].gameObject, "RoomAmbiences", new[] { Clip(), Clip(), Clip() }, "_AudioSources", music);
		SelectableObject box = Examinable("MusicBox", V(0, 2, 3));
		MusicSliderKnob[] knobs = new MusicSliderKnob[2];
		// The two knobs are children of the box, at -0.2 and 0.2 on x.
		MusicSliderPuzzle slider = Obj("Slider", box.transform).AddComponent<MusicSliderPuzzle>();
		for (int i = 0; i < 2; ++i)
			knobs[i] = Add<MusicSliderKnob>(Obj("Knob" + i, box.transform, V(0.4f * i - 0.2f, 0, 0), 0.1f, true), "_PuzzleParent", slider);
		Transform parts = Obj("MusicBoxParts", box.transform, V(0, 0, 0.6f)).transform;
		Animation opens = Anim(Obj("Drawer", parts), "MusicBoxDrawer");
		// The stops are 0.2, 0.1 and 0, and the winning indices 0 and 1 ask for knob 0 at 0.2 and
		// knob 1 at 0.1.
		SetAll(slider, "_OpenAnimation", opens, "_SelecteableObjectParent", box, "_UniqueName", "MusicSlider", "_SliderKnobs", new List<MusicSliderKnob>(knobs),
			"_WinningPositionsIndex", new List<int> { 0, 1 }, "_KnobPositions", new List<float> { 0.2f, 0.1f, 0f });
		Animation lid = Anim(Obj("Lid", parts), "MusicBoxLidAnimation");
		Animation dancer = Anim(Obj("Ballerina", parts), "BallerinaSpin");
		Animation leftLock = Anim(Obj("LeftLock", parts), "MusicBox_LeftUnlock");
		AudioSource tune = Audio(parts.gameObject);
		AudioClip completion = Clip(3f);
		// The music box plays its lid, ballerina and lock animations and swaps its source's clip
		// to the completion clip.
		Add<MusicBox>(parts.gameObject, "_LidObjectAnim", lid, "_BallerinaAnim", dancer, "_OpenLeftLockAnim", leftLock,
			"_OpenRightLockAnim", Anim(Obj("RightLock", parts), "MusicBox_RightUnlock"), "_MusicBoxSource", tune, "_MusicBoxCompletion", completion,
			"_SelectableObjectParent", box, "_InspectionLight", Obj("BoxLight", parts).AddComponent<Light>(), "_SwipeHint", Obj("SwipeHint", parts), "_ClickHint", Obj("ClickHint", parts));
		Holds(box, slider);
		Frames(2);
		Tap(box.gameObject);

		// Let go between stops, a knob snaps to the nearest one.
		Drag(knobs[1].gameObject, V(0, 0.13f, 0));
		// A drag of 0.13 ends between the stops 0.1 and 0.2, nearer 0.1, so the knob snaps to 0.1.
		Assert.Equal(0.1f, knobs[1].transform.localPosition.y);
		Assert.NotEqual(PuzzleState.Completed, Saved(slider));

		Drag(knobs[0].gameObject, V(0, 0.19f, 0));
		// A drag of 0.19 snaps to 0.2, and with knob 1 already at 0.1 the puzzle is solved.
		Assert.Equal(0.2f, knobs[0].transform.localPosition.y);
		Assert.Equal(PuzzleState.Completed, Saved(slider));
		Frames(5);
		Assert.Equal(SelectableObject.State.AtOrigin, box.CurrentState);
		Assert.True(opens.isPlaying && leftLock.isPlaying);
		// The lid, ballerina and tune start 1.2 seconds after the drawer and left lock.
		EngineHost.Run(1.2f);
		Assert.True(lid.isPlaying && dancer.isPlaying);
		Assert.True(tune.isPlaying && tune.clip == completion);

		// Back in the room, a click elsewhere no longer drops the knobs and writes the save.
		string save = Path.Combine(SaveFolder, "User0.ow");
		// The save file is deleted first, so its absence afterwards shows nothing was written.
		File.Delete(save);
		// The controller is turned to face -z, away from the box at +z, so the click lands
		// elsewhere.
		EngineHost.ControllerOrientation = Quaternion.LookRotation(V(0, 0, -1));
		Push("Click");
		Assert.False(File.Exists(save));
	}

	[Fact]
	public void Job25_TheSinkHandleFromTheInventoryFitsTheSinkAndTurnsTheWaterOnAlsoAfterARestart()
	{
		// The sink's objects are declared outside BuildSink so the test can rebuild them after
		// Restart and keep asserting through the same variables.
		GameObject sink = null;
		Transform handlePlace = null;
		FaucetStates faucet = null;
		AudioSource water = null;
		TextMeshPro caption = null;
		SinkPuzzle puzzle = null;
		void BuildSink()
		{
			// The handle that appears in the sink is built under the rig's prefabs and registered
			// as the asset named SinkHandle; the sink spawns it by that name.
			GameObject handle = Obj("SinkHandle", Home.Prefabs);
			Anim(handle, "SinkHandleTurn", 1f);
			EngineHost.RegisterAsset("SinkHandle", handle);
			GameObject faucetObject = Obj("Faucet", null, V(0, 2.5f, 4));
			foreach (string part in new[] { "Water", "Splash", "Fog" })
				Obj(part, faucetObject.transform);
			// The faucet holds its water, splash and fog children.
			faucet = Add<FaucetStates>(faucetObject);
			sink = Obj("Sink", null, V(0, 2, 3), 1f, true);
			handlePlace = Obj("HandlePlace", sink.transform).transform;
			water = Audio(sink, 5f);
			caption = Caption(sink.transform);
			// The inventory item SinkHandleInventoryItem is what the sink takes, and SinkHandle is
			// what it spawns in its place.
			puzzle = Add<SinkPuzzle>(sink, "_SinkHandlePrefabName", "SinkHandleInventoryItem", "_SinkHandleToSpawnPrefabName", "SinkHandle",
				"_UniqueName", "Sink", "_SinkHandlePosition", handlePlace, "_AssociatedWaypoint", Home["A"], "_TempFaucet", faucet,
				"_MirrorFogRenderer", Obj("Mirror", null).AddComponent<MeshRenderer>(), "_SinkHandleAudioSource", Audio(sink),
				"_WaterRunningAudioSource", water, "_CustomSubtitleObject", caption);
			Frames(2);
		}
		BuildSink();

		Tap(sink);
		// With no handle held, the caption shows the localized SinkHandleInserted0 text.
		Assert.Equal(LocalizationManager.Instance.Get("SinkHandleInserted0"), caption.text);
		Assert.True(caption.gameObject.activeSelf);

		Inventory.Instance.AddToInventory("SinkHandleInventoryItem");
		Tap(sink);
		// The handle is spawned as the one child of its place.
		Assert.Equal(1, handlePlace.childCount);
		Assert.False(Inventory.Instance.HasPrefab("SinkHandleInventoryItem"));
		Assert.Equal(PuzzleState.Started, Saved(puzzle));
		// Inserting the handle starts the puzzle but leaves the water off.
		Assert.Equal(FaucetStates.State.Off, faucet.StateOfFaucet);

		// A third tap turns the handle; 1.2 seconds covers its one-second animation, after which
		// the water runs.
		Tap(sink);
		EngineHost.Run(1.2f);
		Assert.Equal(PuzzleState.Completed, puzzle.GetCurrentState());
		Assert.Equal(FaucetStates.State.On, faucet.StateOfFaucet);
		Assert.True(water.isPlaying);

		Restart();
		BuildSink();
		// After the restart no tap is made; the sink must come back completed and running from the
		// save alone.
		EngineHost.Run(1.2f);
		Assert.Equal(PuzzleState.Completed, puzzle.GetCurrentState());
		Assert.Equal(FaucetStates.State.On, faucet.StateOfFaucet);
		Assert.True(water.isPlaying);
	}

	[Fact]
	public void Job26_SlidingTheJewelBoxBlocksFreesTheWinnerAndOpensTheLock()
	{
		// A 3 x 2 board facing the player: grid x runs to world -x, grid y to world -y, one cell is 0.0308.
		const float cell = 0.0308f;
		// The lid stands at z 1, closer than the other boxes.
		SelectableObject box = Examinable("JewelBoxLid", V(0, 2, 1));
		Transform board = Obj("Board", box.transform).transform;
		// The board is turned 90 degrees about x, which makes grid x run to world -x and grid y to
		// world -y.
		board.localRotation = Quaternion.Euler(90f, 0f, 0f);
		GameObject puzzleObject = Obj("SlideBlock", box.transform, V(0, -0.5f, 0), 0.1f, true);
		SlideBlockPuzzle puzzle = puzzleObject.AddComponent<SlideBlockPuzzle>();
		SlideBlockPuzzlePiece[] blocks = new SlideBlockPuzzlePiece[2];
		// Block i starts at grid (i, 0), set locally at -cell times i along x, so block 0 is at
		// (0, 0) and block 1 at (1, 0).
		for (int i = 0; i < 2; ++i)
			blocks[i] = Add<SlideBlockPuzzlePiece>(Obj("Block" + i, board, V(-cell * i, 0, 0), 0.025f, true),
				"_InitialPositions", new List<Vector2> { new Vector2(i, 0f) }, "_OptionalWaypointRequirement", Home["A"]);
		// Block 0 is the winner, which must reach grid (1, 1).
		SlideBlockPuzzlePiece winner = blocks[0];
		Animation unlocks = Anim(puzzleObject, "JewelBoxUnlock");
		SetAll(puzzle, "_BoardWidth", 3, "_BoardHeight", 2, "_WinnerPiece", winner, "_PuzzlePieces", new List<SlideBlockPuzzlePiece>(blocks),
			"_PuzzlePieceMoveAudioClips", new List<AudioClip> { Clip() }, "_PuzzleName", "SlideBlock", "_ParentObject", box,
			"_PuzzlePieceMoveAudioSource", Audio(puzzleObject), "_LockAnimation", unlocks, "_WinnerPieceParent", Obj("Drawer", box.transform),
			"_WinnerPieceLocation", new List<Vector2> { new Vector2(1f, 1f) });
		Holds(box, puzzle);
		Frames(2);
		Tap(box.gameObject);
		Vector3 start = winner.transform.position;
		// Drags a block by 0.05 world units, more than one cell and less than two, and checks it
		// moved by inMoved cells.
		Action<SlideBlockPuzzlePiece, Vector3, Vector3> slide = (inBlock, inPointer, inMoved) =>
		{
			Vector3 from = inBlock.transform.position;
			Drag(inBlock.gameObject, inPointer * 0.05f);
			// The move is compared in world space within 0.001.
			Assert.True((inBlock.transform.position - from - inMoved * cell).magnitude < 0.001f);
		};

		// World left is grid +x: from (0, 0) the winner would enter (1, 0), where block 1 is, so
		// it stays.
		slide(winner, Vector3.left, Vector3.zero);
		// World down is grid +y: the winner moves to (0, 1).
		slide(winner, Vector3.down, Vector3.down);
		// Grid y 2 is off the two-row board, so the winner stays at (0, 1).
		slide(winner, Vector3.down, Vector3.zero);
		// The winner moves to (1, 1), its winning spot.
		slide(winner, Vector3.left, Vector3.left);
		// Block 1 cannot move down into (1, 1), which the winner now holds.
		slide(blocks[1], Vector3.down, Vector3.zero);
		Assert.NotEqual(PuzzleState.Completed, Saved(puzzle));

		// In its spot the winner slides out upward; the box turns back and unlocks.
		Drag(winner.gameObject, V(0, 0.05f, 0));
		// Dragging the winner upward from its spot wins the puzzle.
		Assert.Equal(PuzzleState.Completed, Saved(puzzle));
		// The winner's collider goes off after the win.
		Assert.False(winner.GetComponent<Collider>().enabled);
		EngineHost.Run(1.5f);
		Assert.True(unlocks.isPlaying);
		// Unlike the other boxes, this one stays in use after the win.
		Assert.Equal(SelectableObject.State.InUse, box.CurrentState);
	}

	[Fact]
	public void PuzzleSlideBlock_APieceHeldAwayFromItsMiddleMovesOnlyWithTheDrag()
	{
		// One three-cell piece on a 5 x 1 board (cells 0-2), its pivot in the middle cell; it is held near its far end.
		const float cell = 0.0308f;
		// The board is set up as in Job26: turned 90 degrees about x, with one cell 0.0308.
		SelectableObject box = Examinable("JewelBoxLid", V(0, 2, 1));
		Transform board = Obj("Board", box.transform).transform;
		board.localRotation = Quaternion.Euler(90f, 0f, 0f);
		GameObject puzzleObject = Obj("SlideBlock", box.transform, V(0, -0.5f, 0), 0.1f, true);
		SlideBlockPuzzlePiece piece = Add<SlideBlockPuzzlePiece>(Obj("Block", board, V(-cell, 0, 0), 0.025f, true),
			"_InitialPositions", new List<Vector2> { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(2f, 0f) }, "_OptionalWaypointRequirement", Home["A"]);
		// The block is stretched to three cells wide along x.
		piece.transform.localScale = V(3 * cell, 0.025f, 0.025f);
		// No winner is given here, since the test only checks how the piece follows the drag.
		Add<SlideBlockPuzzle>(puzzleObject, "_BoardWidth", 5, "_BoardHeight", 1, "_PuzzlePieces", new List<SlideBlockPuzzlePiece> { piece },
			"_PuzzlePieceMoveAudioClips", new List<AudioClip> { Clip() }, "_PuzzleName", "SlideBlock", "_ParentObject", box, "_PuzzlePieceMoveAudioSource", Audio(puzzleObject));
		Frames(2);
		Tap(box.gameObject);
		Vector3 start = piece.transform.position;
		// The eye is the ray origin, used to aim the controller at points near the piece.
		Vector3 eye = Home.Player.RayGiver.GetRay().origin;

		// The pointer is put 1.3 cells to world -x of the pivot, grid +1.3, on the piece's far
		// cell.
		EngineHost.ControllerOrientation = Quaternion.LookRotation(start + V(-1.3f * cell, 0, 0) - eye);
		Steps(3);
		EngineHost.SetButton("Click", true);
		Steps(3);
		// Pressing the click away from the pivot must not snap the piece toward the pointer.
		Assert.Equal(start, piece.transform.position);

		// Dragged on by a bit more than a cell, it follows by one cell.
		EngineHost.ControllerOrientation = Quaternion.LookRotation(start + V(-2.4f * cell, 0, 0) - eye);
		// From -1.3 to -2.4 cells is a drag of 1.1 cells.
		Steps(3);
		EngineHost.SetButton("Click", false);
		Steps(2);
		// The piece moved one cell, -cell along world x.
		Assert.True((piece.transform.position - start - V(-cell, 0, 0)).magnitude < 0.001f);
	}

	[Fact]
	public void Job27_TheMissingPictureFromTheInventoryIsHungInItsPlace()
	{
		// The spot is solid so it can be tapped.
		GameObject spot = Obj("PictureSpot", null, V(0, 2, 3), 1f, true);
		GameObject picture = Obj("Picture", null);
		TextMeshPro caption = Caption(null);
		// The spot's glow object is its highlight.
		Add<AddMissingPictureFromInventory>(spot, "_PictureToEnable", picture, "_InventoryItemName", "MissingPictureInventoryItem",
			"_OnHighlightedGameObject", Obj("Glow", spot.transform), "_WaypointRequirement", Home["A"], "_PaintingAddedAudioSource", Audio(spot), "_SubtitleTextMesh", caption);
		Frames(2);
		Assert.False(picture.activeSelf);

		// Without the item, a tap shows the caption and hangs nothing.
		Tap(spot);
		Assert.True(caption.gameObject.activeSelf);
		Assert.False(picture.activeSelf);

		Inventory.Instance.AddToInventory("MissingPictureInventoryItem");
		Tap(spot);
		Assert.True(picture.activeSelf);
		// The spot is turned off once the picture is hung.
		Assert.False(spot.activeSelf);
		// The save keeps which item was placed, by inventory name.
		Assert.True(SaveFile().GetPicturePlaced("MissingPictureInventoryItem"));
		Assert.False(Inventory.Instance.HasPrefab("MissingPictureInventoryItem"));
	}

	[Fact]
	public void Job31_LeavingTheThreeLocksAtTheirRotationsWithTheirKeysOpensTheFoyer()
	{
		// The final door is built with its locks, foyer and fake waypoints.
		FinalDoor door = BuildFinalDoor();
		Frames(2);
		Tap(door.Box.gameObject);

		// No key held: locks at their rotations (the second is off, at 270) stay unsolved.
		Turn(door.Locks[0], SwipeType.HorizontalNegative, 1);
		// Two positive swipes take the second lock from 0 to 270, short of its winning 315.
		Turn(door.Locks[1], SwipeType.HorizontalPositive, 2);
		// Two negative swipes take the third lock to 90, its winning value.
		Turn(door.Locks[2], SwipeType.HorizontalNegative, 2);
		// Without keys no lock is marked used.
		Assert.Equal(new[] { false, false, false }, SaveFile().GetFinalKeysUsed());
		Assert.Equal(PuzzleState.Started, Saved(door.Puzzle));

		// With the keys held, the next move solves each lock at its rotation and uses up its own key.
		foreach (string key in new[] { "FinalKey1InventoryItem", "FinalKey2InventoryItem", "FinalKey3InventoryItem" })
			Inventory.Instance.AddToInventory(key);
		// A click with no swipes gives the puzzle a move; locks 0 and 2, at their winning values,
		// are solved with their keys.
		Turn(door.Locks[0], SwipeType.HorizontalNegative, 0);
		Assert.Equal(new[] { true, false, true }, SaveFile().GetFinalKeysUsed());
		// The first and third keys are used up; the second stays in the inventory.
		Assert.Equal(new List<string> { "FlashlightInventoryItem", "FinalKey2InventoryItem" }, Inventory.Instance.GetPrefabNames());
		Assert.Equal(2, door.Clock.GetInteger("PuzzleStateInt"));
		// The foyer stays off while a lock is unsolved.
		Assert.False(door.Foyer.IsEnabled);

		// One negative swipe takes the second lock from 270 to 315, its winning value.
		Turn(door.Locks[1], SwipeType.HorizontalNegative, 1);
		Frames(5);
		Assert.Equal(new List<string> { "FlashlightInventoryItem" }, Inventory.Instance.GetPrefabNames());
		Assert.Equal(new[] { true, true, true }, SaveFile().GetFinalKeysUsed());
		Assert.Equal(3, door.Clock.GetInteger("PuzzleStateInt"));
		Assert.Equal(PuzzleState.Completed, Saved(door.Puzzle));
		Assert.Equal(SelectableObject.State.AtOrigin, door.Box.CurrentState);
		// The foyer is enabled and its fog shown once all three locks are solved.
		Assert.True(door.Foyer.IsEnabled && door.Fog.activeSelf);
	}
}
