/*
 * Most tests build the house with House.Build, drive it through EngineHost (touch, buttons, head
 * and controller pose, the clock) and the Frames, Press and PressKey helpers, then assert on the
 * player's state and position, waypoint visibility, object states, inventory contents and the save
 * slot text. The helpers at the top read the slot, work out where the player rests over a
 * waypoint, compare positions within a tolerance, play a three-frame touch drag, and build
 * examinable objects and caption texts with the fields their components read. The Job12 tests
 * write the slot before building, so the game reads it as the rig starts. A few tests need no rig
 * and only use Inventory.Instance or a lone component.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of the house's jobs (JOBS.md 12-18, 33-37) through the House rig.
/// </summary>
public class HouseTests : GameTest
{
	/// <summary>
	/// Returns the raw text of the first save slot. Tests search it for substrings rather than
	/// parsing it, so they depend on the exact JSON form, for example "\"LastWaypointName\":\"B\""
	/// with no spaces.
	/// </summary>
	string Slot()
	{
		return File.ReadAllText(Path.Combine(SaveFolder, "User0.ow"));
	}

	/// <summary>
	/// The player is expected to stand 2 units above a waypoint's transform. A waypoint at (0, 0,
	/// 4) gives (0, 2, 4).
	/// </summary>
	static Vector3 Above(Waypoint inWaypoint)
	{
		return inWaypoint.transform.position + new Vector3(0f, 2f, 0f);
	}

	/// <summary>
	/// Passes only when the distance is strictly below the tolerance (0.01 by default). On failure
	/// the message shows both vectors.
	/// </summary>
	static void Near(Vector3 inExpected, Vector3 inActual, float inTolerance = 0.01f)
	{
		Assert.True(Vector3.Distance(inExpected, inActual) < inTolerance, "expected " + inExpected + " got " + inActual);
	}

	/// <summary>
	/// Touch positions here lie between 0 and 1 on each axis. The drag is seen as a single jump
	/// between two sampled frames, so the code under test gets one start sample and one end sample.
	/// </summary>
	static void Drag(float inFromX, float inFromY, float inToX, float inToY)
	{
		EngineHost.Touching = true;
		EngineHost.TouchPos = new Vector2(inFromX, inFromY);
		// The press and the start point take effect together on this frame, before the finger
		// moves.
		Frames(1);
		EngineHost.TouchPos = new Vector2(inToX, inToY);
		Frames(1);
		// Release gets its own frame, so the end of the gesture is read after the last position.
		EngineHost.Touching = false;
		Frames(1);
	}

	/// <summary>An object to examine from waypoint A: it is held 2 ahead of A's eye.</summary>
	static SelectableObject Examinable(House.Rig inRig, string inName, Vector3 inPosition, params object[] inFields)
	{
		// The collider gives clicks something to hit.
		GameObject go = House.Object(null, inName, inPosition);
		go.AddComponent<BoxCollider>();
		// The origin marker sits at the object's start position, so putting it back is checked
		// against inPosition. The hold point (0, 2, 2) is where an object in use is expected to
		// be. Extra name/value pairs from inFields are appended after these defaults.
		List<object> fields = new List<object> { "_UniqueName", inName, "_AssociatedWaypoint", inRig["A"],
			"_OriginalLocation", House.Object(null, inName + "Origin", inPosition).transform,
			"_CustomInteractionTransform", House.Object(null, inName + "Hold", new Vector3(0f, 2f, 2f)).transform };
		fields.AddRange(inFields);
		// House.Add takes alternating field names and values.
		return House.Add<SelectableObject>(go, fields.ToArray());
	}

	/// <summary>A caption text object as the scene has them: TextMeshPro, LocalizeTextMeshPro, StaticEnvironmentSubtitle.</summary>
	static TextMeshPro Caption(string inName)
	{
		// Placed 3 ahead of the origin at eye height. The three components match the set the
		// caption tests expect to show and hide.
		GameObject go = House.Object(null, inName, new Vector3(0f, 2f, 3f));
		TextMeshPro text = go.AddComponent<TextMeshPro>();
		go.AddComponent<LocalizeTextMeshPro>();
		go.AddComponent<StaticEnvironmentSubtitle>();
		return text;
	}

	[Fact]
	public void Job12_ResumesAtTheSavedWaypointWithTheFlashlightOnce()
	{
		// The slot names waypoint B and already holds the flashlight. The empty parent lookup
		// entry pairs with that one prefab.
		File.WriteAllText(Path.Combine(SaveFolder, "User0.ow"),
			"{\"LastWaypointName\":\"B\",\"InventoryPrefabs\":[\"FlashlightInventoryItem\"],\"InventoryParentLookup\":[\"\"]}");
		House.Rig rig = House.Build();
		// Two frames let start-up read the slot and place the player.
		Frames(2);
		Assert.Same(rig["B"], rig.Player.CurrentWaypoint);
		Near(Above(rig["B"]), rig.Player.transform.position);
		// Exactly one flashlight: the saved one is not joined by a second new-game copy.
		Assert.Equal(new[] { "FlashlightInventoryItem" }, Inventory.Instance.GetPrefabNames());
	}

	[Fact]
	public void Job12_NewGameStartsAtTheStartWaypointWithTheFlashlight()
	{
		// The slot names a waypoint the rig does not have. The test expects the game to fall back
		// to A, grant the flashlight and write it back to the slot.
		File.WriteAllText(Path.Combine(SaveFolder, "User0.ow"), "{\"LastWaypointName\":\"Gone\"}");
		House.Rig rig = House.Build();
		Frames(2);
		Assert.Same(rig["A"], rig.Player.CurrentWaypoint);
		Near(Above(rig["A"]), rig.Player.transform.position);
		Assert.Equal(new[] { "FlashlightInventoryItem" }, Inventory.Instance.GetPrefabNames());
		Assert.Contains("FlashlightInventoryItem", Slot());
	}

	[Fact]
	public void Job13_ClickingAConnectedWaypointWalksThereAndSaves()
	{
		House.Rig rig = House.Build();
		Frames(2);
		// Connected waypoints stay hidden until the player points at one.
		Assert.False(rig["B"].gameObject.activeSelf);
		House.PointAt(rig, rig["B"].gameObject);
		Frames(2);
		Assert.True(rig["B"].gameObject.activeSelf);
		// Pointing reveals B, which is connected to A, but not C.
		Assert.False(rig["C"].gameObject.activeSelf);
		House.Click(rig, rig["B"].gameObject);
		Assert.Equal(Player.State.Moving, rig.Player.CurrentState);
		// The test takes A to B as 4 units along z. With a MovementSpeed of 2 the walk lasts 2 s,
		// so after 0.9 s the player should be partway, with z between 1 and 3.
		float walk = 4f / GameInstance.Instance.MovementSpeed;
		EngineHost.Run(walk * 0.5f - 0.1f);
		Assert.InRange(rig.Player.transform.position.z, 1f, 3f);
		// This brings the total to walk + 0.1 s, just past arrival.
		EngineHost.Run(walk * 0.5f + 0.2f);
		Assert.Equal(Player.State.Stationary, rig.Player.CurrentState);
		Near(Above(rig["B"]), rig.Player.transform.position);
		// The slot is rewritten on arrival.
		Assert.Contains("\"LastWaypointName\":\"B\"", Slot());
		Frames(2);
		// Once the player stands at B, B's neighbour C is expected to show.
		Assert.True(rig["C"].gameObject.activeSelf);
	}

	[Fact]
	public void Job13_TeleportChoiceJumpsAndAFarWaypointGoesThroughTheMiddle()
	{
		House.Rig rig = House.Build();
		// Switches to jumping between waypoints instead of walking.
		PersistentData.Instance.WalkBetweenWaypoints = false;
		Frames(2);
		// C is not connected to A, so it is switched on by hand to make it clickable from A.
		rig["C"].gameObject.SetActive(true);
		House.PointAt(rig, rig["C"].gameObject);
		Frames(3);
		// The click is given as the "Click" button held for one frame, rather than through
		// House.Click.
		EngineHost.SetButton("Click", true);
		Frames(1);
		EngineHost.SetButton("Click", false);
		List<string> passed = new List<string>();
		// Records the current waypoint each frame. Dropping A and the repeats must leave B then C,
		// so the jump passes through B rather than straight to C.
		for (int i = 0; i < 6; ++i)
		{
			Frames(1);
			passed.Add(rig.Player.CurrentWaypoint.name);
		}
		Assert.Equal(new[] { "B", "C" }, passed.Distinct().Where(n => n != "A").ToArray());
		Assert.Equal(Player.State.Stationary, rig.Player.CurrentState);
		Near(Above(rig["C"]), rig.Player.transform.position);
		Assert.Contains("\"LastWaypointName\":\"C\"", Slot());
	}

	[Fact]
	public void Job14_ExamineZoomOnAPartRotateAndPutBack()
	{
		House.Rig rig = House.Build();
		SelectableObject box = Examinable(rig, "Box", new Vector3(2f, 2f, 2f));
		// A small part sits on the box's front face. Clicking it is expected to select the part
		// rather than the box.
		GameObject part = House.Object(box.transform, "Lock", new Vector3(0f, 0f, -0.6f));
		part.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		BoxCollider partCollider = part.AddComponent<BoxCollider>();
		// The part's rotation (90 about y) is the turn the box is expected to make while the part
		// is in use.
		House.Add<SelectableInspector>(part, "_ParentSelectableObject", box, "_SelectableCollider", partCollider, "_ParentObjectRotation", new Vector3(0f, 90f, 0f));
		// The box's interactor colliders are expected off at origin, on while the box is in use
		// with no part chosen, and off again while a part is in use.
		Set(box, "_InteractorColliders", new List<Collider> { partCollider });
		Frames(2);
		Assert.False(partCollider.enabled);
		House.Click(rig, box.gameObject);
		Assert.Equal(Player.State.Puzzle, rig.Player.CurrentState);
		// The flashlight is hidden for as long as the player is in Puzzle state.
		Assert.False(rig.Flashlight.gameObject.activeSelf);
		EngineHost.Run(1.2f);
		Assert.Equal(SelectableObject.State.InUse, box.CurrentState);
		// After 1.2 s the box has reached the hold point from Examinable.
		Near(new Vector3(0f, 2f, 2f), box.transform.position);
		House.Click(rig, part);
		EngineHost.Run(1.2f);
		Assert.Equal(SelectableObject.State.ChildObjectInUse, box.CurrentState);
		Assert.InRange(box.transform.rotation.eulerAngles.y, 85f, 95f);
		Assert.False(partCollider.enabled);
		// App backs out one level: from the part to the whole box.
		Press("App");
		EngineHost.Run(0.5f);
		Assert.Equal(SelectableObject.State.InUse, box.CurrentState);
		Assert.True(partCollider.enabled);
		Quaternion before = box.transform.rotation;
		// A horizontal drag of 0.1 is expected to turn the held box by more than 5 degrees.
		Drag(0.4f, 0.5f, 0.5f, 0.5f);
		Assert.True(Quaternion.Angle(before, box.transform.rotation) > 5f);
		// A second App returns the box to its origin and gives the flashlight back.
		Press("App");
		EngineHost.Run(1.2f);
		Assert.Equal(SelectableObject.State.AtOrigin, box.CurrentState);
		Near(new Vector3(2f, 2f, 2f), box.transform.position);
		Assert.Equal(Player.State.Stationary, rig.Player.CurrentState);
		Assert.True(rig.Flashlight.gameObject.activeSelf);
	}

	[Fact]
	public void Job14_AnObjectIsOnlyPickedUpFromItsWaypoint()
	{
		House.Rig rig = House.Build();
		SelectableObject box = Examinable(rig, "Box", new Vector3(2f, 2f, 6f));
		// The box now belongs to B while the player stands at A, so the click must leave both the
		// box and the player unchanged.
		Set(box, "_AssociatedWaypoint", rig["B"]);
		Frames(2);
		House.Click(rig, box.gameObject);
		Assert.Equal(SelectableObject.State.AtOrigin, box.CurrentState);
		Assert.Equal(Player.State.Stationary, rig.Player.CurrentState);
	}

	[Fact]
	public void Job14_ADrawerOpensShowsItsInsideAndClosesWhenPutBack()
	{
		House.Rig rig = House.Build();
		// The drawer's inside is the object actually examined. _IsADrawer is expected to make
		// putting it back close the drawer.
		SelectableObject inside = Examinable(rig, "DrawerInside", new Vector3(1f, 1f, 2f), "_IsADrawer", true);
		GameObject drawer = House.Object(null, "Drawer", new Vector3(-1f, 1f, 2f));
		drawer.AddComponent<BoxCollider>();
		Animation open = drawer.AddComponent<Animation>();
		open.clip = EngineHost.MakeAnimationClip("Open", 0.5f);
		House.Add<DrawerSelector>(drawer, "_AssociatedWaypoint", rig["A"], "_OpeningAnimation", open, "_ShowDrawerInterior", inside,
			"_DrawerSFX", drawer.AddComponent<AudioSource>());
		Frames(1);
		// Hidden after the first frame, so the test can see the drawer switch it back on.
		inside.gameObject.SetActive(false);
		House.Click(rig, drawer);
		Assert.True(open.isPlaying);
		// 2 s covers the 0.5 s opening clip and the move of the inside into view.
		EngineHost.Run(2f);
		Assert.True(inside.gameObject.activeSelf);
		Assert.Equal(SelectableObject.State.InUse, inside.CurrentState);
		Assert.Equal(Player.State.Puzzle, rig.Player.CurrentState);
		Press("App");
		// Putting the inside back plays the drawer animation again, this time to close it.
		Assert.True(open.isPlaying);
		EngineHost.Run(2f);
		Assert.False(inside.gameObject.activeSelf);
		Assert.Equal(Player.State.Stationary, rig.Player.CurrentState);
	}

	[Fact]
	public void Job14_TheSecondViewComesOnceItsPuzzlesAreCompleted()
	{
		House.Rig rig = House.Build();
		// The puzzle stays Started until Done is set.
		HouseFakePuzzle puzzle = House.Object(null, "Puzzle", Vector3.zero).AddComponent<HouseFakePuzzle>();
		SelectableObject box = Examinable(rig, "Box", new Vector3(2f, 2f, 2f), "_PuzzlesForSecondaryStateTransition", new List<GameObject> { puzzle.gameObject },
			"_SecondaryObjectRotation", new Vector3(0f, 180f, 0f));
		Frames(2);
		House.Click(rig, box.gameObject);
		EngineHost.Run(1.5f);
		Assert.Equal(SelectableObject.State.InUse, box.CurrentState);
		// Completing the puzzle while the box is in use is expected to move it to its secondary
		// view, turned 180 about y.
		puzzle.Done = true;
		EngineHost.Run(1.5f);
		Assert.Equal(SelectableObject.State.InSecondaryUse, box.CurrentState);
		Assert.InRange(box.transform.rotation.eulerAngles.y, 175f, 185f);
		Press("App");
		EngineHost.Run(1.5f);
		// After the box is put back and picked up again, it goes straight to the secondary view,
		// because the puzzle stays completed.
		House.Click(rig, box.gameObject);
		EngineHost.Run(1.5f);
		Assert.Equal(SelectableObject.State.InSecondaryUse, box.CurrentState);
	}

	[Fact]
	public void Job15_CaptionsDoorsAndAnimatedSceneryAnswerAClick()
	{
		House.Rig rig = House.Build();
		TextMeshPro caption = Caption("PaintingCaption");
		GameObject painting = House.Object(null, "Painting", new Vector3(-2f, 2f, 2f));
		painting.AddComponent<BoxCollider>();
		// The painting has one caption key for its first inspection and another for later ones.
		// _FadeTime 1 means the caption is expected to be gone 2 s after it shows.
		House.Add<SelectableStationaryObject>(painting, "_CustomSubtitleObject", caption, "_OnInitialInspectionSubtitle", "SinkHandleInserted0",
			"_OnSecondaryInspectionSubtitle", "SinkHandleInserted1", "_AssociatedWaypoint", rig["A"], "_FadeTime", 1f, "_AdditionalInspectionSubtitles", new string[0]);
		TextMeshPro bellCaption = Caption("BellCaption");
		GameObject bell = House.Object(null, "Bell", new Vector3(2f, 2f, 2f));
		bell.AddComponent<BoxCollider>();
		Animation ring = bell.AddComponent<Animation>();
		ring.clip = EngineHost.MakeAnimationClip("Ring", 1f);
		// The bell needs the player at A. Its click plays the ring animation and shows its own
		// caption.
		House.Add<SelectableInteractor>(bell, "_OnSelectedAnimations", new List<Animation> { ring }, "_OptionalWaypointRequirement", rig["A"],
			"_CustomSubtitleObject", bellCaption, "_OnInitialInspectionSubtitle", "SinkTurnedOn", "_AdditionalInspectionSubtitles", new string[0]);
		GameObject door = House.Object(null, "Door", new Vector3(0f, 2f, -2f));
		door.AddComponent<BoxCollider>();
		Animator doorAnimator = door.AddComponent<Animator>();
		AudioSource doorAudio = door.AddComponent<AudioSource>();
		AudioClip openSound = EngineHost.MakeAudioClip("Creak", 1f);
		GameObject closedGlow = House.Object(door.transform, "ClosedGlow", Vector3.zero);
		// The door toggles an Animator bool named "Open" and plays the matching sound. Separate
		// glow objects show whether it is closed or open.
		House.Add<SimpleOpenCloseSelectable>(door, "_Animator", doorAnimator, "_AudioSource", doorAudio, "_OpenSound", openSound,
			"_CloseSound", EngineHost.MakeAudioClip("Slam", 1f), "_ClosedHighlightGameObject", closedGlow, "_OpenHighlightGameObject", House.Object(door.transform, "OpenGlow", Vector3.zero));
		Frames(2);
		Assert.False(caption.gameObject.activeSelf);
		House.Click(rig, painting);
		Assert.True(caption.gameObject.activeSelf);
		Assert.Equal(LocalizationManager.Instance.Get("SinkHandleInserted0"), caption.text);
		EngineHost.Run(2f);
		Assert.False(caption.gameObject.activeSelf);
		// The second inspection uses the secondary caption key.
		House.Click(rig, painting);
		Assert.Equal(LocalizationManager.Instance.Get("SinkHandleInserted1"), caption.text);
		House.Click(rig, bell);
		Assert.True(ring.isPlaying);
		Assert.True(bellCaption.gameObject.activeSelf);
		Assert.Equal(LocalizationManager.Instance.Get("SinkTurnedOn"), bellCaption.text);
		House.Click(rig, door);
		Assert.True(doorAnimator.GetBool("Open"));
		Assert.Same(openSound, doorAudio.clip);
		Assert.True(doorAudio.isPlaying);
		// Pointing at something else is expected to take the door's highlight away.
		House.PointAt(rig, painting);
		Frames(2);
		Assert.False(closedGlow.activeSelf);
		House.Click(rig, door);
		Assert.False(doorAnimator.GetBool("Open"));
	}

	[Fact]
	public void Job15_ABlockerStopsAClickReachingWhatIsBehindIt()
	{
		House.Rig rig = House.Build();
		TextMeshPro caption = Caption("PaintingCaption");
		// The painting is 4 ahead and the blocker 2 ahead on the same line, so the blocker is hit
		// first.
		GameObject painting = House.Object(null, "Painting", new Vector3(0f, 2f, 4f));
		painting.AddComponent<BoxCollider>();
		House.Add<SelectableStationaryObject>(painting, "_CustomSubtitleObject", caption, "_OnInitialInspectionSubtitle", "SinkHandleInserted0",
			"_AssociatedWaypoint", rig["A"], "_AdditionalInspectionSubtitles", new string[0]);
		House.Object(null, "Blocker", new Vector3(0f, 2f, 2f)).AddComponent<BoxCollider>().gameObject.AddComponent<SelectableBlocker>();
		int unhighlighted = 0;
		// The blocker is expected to raise exactly one un-highlight event and to keep the
		// painting's caption hidden.
		GameInstance.Instance.HandleInteractorUnHighlighted += () => unhighlighted++;
		Frames(2);
		House.Click(rig, painting);
		Assert.False(caption.gameObject.activeSelf);
		Assert.Equal(1, unhighlighted);
	}

	[Fact]
	public void Job16_APickedUpItemGoesToTheInventoryAndIsNotSpawnedAgain()
	{
		House.Rig rig = House.Build();
		// The key is made under rig.Prefabs as the object the spawner copies.
		GameObject key = House.Object(rig.Prefabs, "KeyItem", new Vector3(-2f, 2f, 2f));
		key.AddComponent<BoxCollider>();
		TextMeshPro tap = House.Object(key.transform, "TapToAdd", Vector3.zero).AddComponent<TextMeshPro>();
		House.Add<SelectableInventoryItem>(key, "_InInventoryPrefabName", "Key", "_WaypointName", "A", "_TapToAddText", tap,
			"_InspectionSubtitleKey", "ArmoireLockHint");
		House.Add<ObjectStatePrefabSpawner>(House.Object(null, "KeySpawner", Vector3.zero), "_ToSpawn", key, "UniqueName", "KeySpawner");
		Frames(2);
		// After two frames the spawned item is expected at the prefab's position.
		SelectableInventoryItem item = Object.FindObjectOfType<SelectableInventoryItem>();
		Near(new Vector3(-2f, 2f, 2f), item.transform.position);
		House.Click(rig, item.gameObject);
		Assert.Equal(Player.State.InspectingObject, rig.Player.CurrentState);
		// While an item is inspected, rays come from the puzzle interactor instead of the
		// flashlight.
		Assert.Same(rig.PuzzleInteractor.GetComponent(typeof(IRayGiver)), rig.Player.RayGiver);
		EngineHost.Run(2f);
		Near(rig.InventoryItemInspectionPoint.position, item.transform.position, 0.05f);
		Assert.True(rig.SubtitleText.gameObject.activeInHierarchy);
		Press("Click");
		// Unity's overloaded == reports a destroyed object as null, but Assert.Null only checks
		// the plain reference, so the destroyed item is tested this way.
		Assert.True(item == null);
		Assert.Contains("Key", Inventory.Instance.GetPrefabNames());
		Assert.Equal(Player.State.Stationary, rig.Player.CurrentState);
		Assert.True(rig.Flashlight.gameObject.activeSelf);
		Assert.Same(rig.Flashlight.gameObject.GetComponent(typeof(IRayGiver)), rig.Player.RayGiver);
		EngineHost.Run(1f);
		Assert.False(rig.SubtitleText.gameObject.activeInHierarchy);
		// The slot records the spawner's unique name once its item is taken.
		Assert.Contains("KeySpawner", Slot());
		// A new spawner with the same unique name stands for a reload. Because that name is saved,
		// it is expected to spawn nothing.
		House.Add<ObjectStatePrefabSpawner>(House.Object(null, "KeySpawner", Vector3.zero), "_ToSpawn", key, "UniqueName", "KeySpawner");
		Frames(2);
		Assert.Null(Object.FindObjectOfType<SelectableInventoryItem>());
	}

	[Fact]
	public void Job17_InventoryOpensWithTheHeldItemsSpinsAndCloses()
	{
		House.Rig rig = House.Build();
		// Registers the menu prefab for "Key", whose description is the localized
		// "ArmoireLockHint".
		House.MenuItem(rig, "Key", "ArmoireLockHint");
		Inventory.Instance.AddToInventory("Key");
		Frames(2);
		Press("App");
		Assert.Equal(Player.State.Inventory, rig.Player.CurrentState);
		Assert.True(rig.InventoryRoom.gameObject.activeSelf);
		// Opening the inventory moves the player to a fixed spot, (50, 1.6, 50), away from the
		// house.
		Near(new Vector3(50f, 1.6f, 50f), rig.Player.transform.position);
		Frames(2);
		Transform wheel = Object.FindObjectOfType<InventoryInterface>().transform.Find("Items");
		// The wheel shows the held items as children in this order: the key, then the flashlight
		// from the new game.
		Assert.Equal(new[] { "Key", "FlashlightInventoryItem" }, Enumerable.Range(0, wheel.childCount).Select(i => wheel.GetChild(i).name).ToArray());
		// A rightward drag of 0.3 is expected to spin the wheel between 1 and 30 degrees.
		Drag(0.3f, 0.5f, 0.6f, 0.5f);
		Assert.InRange(wheel.rotation.eulerAngles.y, 1f, 30f);
		PressKey(KeyCode.I);
		Assert.Equal(Player.State.Stationary, rig.Player.CurrentState);
		Assert.False(rig.InventoryRoom.gameObject.activeSelf);
		Near(Above(rig["A"]), rig.Player.transform.position);
		Assert.Null(Object.FindObjectOfType<InventoryInterface>());
	}

	[Fact]
	public void Job17_ExamineAnItemAndOpenTheSecondaryCarousel()
	{
		House.Rig rig = House.Build();
		House.MenuItem(rig, "Key", "ArmoireLockHint");
		InventoryMenuItem documents = House.MenuItem(rig, "Documents", "");
		GameObject secondary = House.Object(rig.Prefabs, "DocumentWheel", Vector3.zero);
		House.Add<InventoryInterface>(secondary, "_InventoryObjectsParent", House.Object(secondary.transform, "Items", Vector3.zero),
			"_InventoryObjectType", InventoryMenuItem.Type.Document);
		// Marks the Documents item as a carousel that opens the DocumentWheel prefab.
		House.SetAll(documents, "_IsCarousel", true, "_CarouselInterface", secondary.GetComponent<InventoryInterface>());
		Inventory.Instance.AddToInventory("Key");
		Inventory.Instance.AddToInventory("Documents");
		Frames(2);
		Press("App");
		Frames(2);
		House.Click(rig, GameObject.Find("Documents"));
		Assert.Equal(InventoryRoom.State.SecondaryCarousel, rig.InventoryRoom.InventoryState);
		// The secondary wheel is an instance of the prefab, hence the "(Clone)" name Unity gives
		// copies.
		GameObject wheel = GameObject.Find("DocumentWheel(Clone)");
		Assert.NotNull(wheel);
		Press("App");
		Assert.Equal(InventoryRoom.State.ItemCarousel, rig.InventoryRoom.InventoryState);
		// Leaving the inventory at once deactivates the room; the copy still goes.
		Press("App");
		// The copy is gone 1.2 s after leaving.
		EngineHost.Run(1.2f);
		Assert.True(wheel == null);
		// Reopens the inventory to test inspecting a single item.
		Press("App");
		Frames(2);
		House.Click(rig, GameObject.Find("Key"));
		Assert.Equal(InventoryRoom.State.ItemInspection, rig.InventoryRoom.InventoryState);
		EngineHost.Run(1f);
		InventoryMenuItemSelectedInterface panel = Object.FindObjectOfType<InventoryMenuItemSelectedInterface>();
		// The inspection panel's Description text is the localized description key passed to
		// MenuItem.
		Assert.Equal(LocalizationManager.Instance.Get("ArmoireLockHint"), panel.transform.Find("Description").GetComponent<TextMeshPro>().text);
		Press("App");
		Assert.Equal(InventoryRoom.State.ItemCarousel, rig.InventoryRoom.InventoryState);
		Assert.Equal(Player.State.Inventory, rig.Player.CurrentState);
		EngineHost.Run(1.2f);
		Assert.True(panel == null);
		// With the controller pointing straight up, the key's mesh is expected back at its normal
		// scale.
		EngineHost.ControllerOrientation = Quaternion.LookRotation(Vector3.up);
		Frames(2);
		Assert.Equal(Vector3.one, GameObject.Find("Key").transform.Find("Mesh").localScale);
	}

	[Fact]
	public void Job17_FixedItemsFollowTheHeldItemsOntoTheSecondRing()
	{
		House.Rig rig = House.Build();
		// Twelve held items, which is enough for the wheel to go past its first ring.
		for (int i = 0; i < 12; ++i)
		{
			House.MenuItem(rig, "Item" + i, "");
			Inventory.Instance.AddToInventory("Item" + i);
		}
		// A constant item is added to the wheel prefab, so it shows whatever is held.
		Set(rig.Prefabs.Find("InventoryWheel").GetComponent<InventoryInterface>(), "_ConstantObjectPrefabs", new List<InventoryMenuItem> { House.MenuItem(rig, "Fixed", "") });
		Frames(2);
		Press("App");
		Frames(2);
		Transform wheel = Object.FindObjectOfType<InventoryInterface>().transform.Find("Items");
		Vector3 fixedAt = wheel.Find("Fixed").position;
		// 14 children: the twelve items, the fixed item and the flashlight from the new game.
		Assert.Equal(14, wheel.childCount);
		// Only one child sits where Fixed is, so no held item on the second ring lands on top of
		// it.
		Assert.Single(Enumerable.Range(0, wheel.childCount), i => Vector3.Distance(wheel.GetChild(i).position, fixedAt) < 0.1f);
	}

	[Fact]
	public void Job18_ExaminingAnObjectShowsItsSubtitleUntilItsTimeIsUp()
	{
		House.Rig rig = House.Build();
		// The subtitle is expected to move to this custom spot instead of its default place.
		Transform at = House.Object(null, "SubtitleSpot", new Vector3(0f, 3f, 2f)).transform;
		SelectableObject box = Examinable(rig, "Box", new Vector3(2f, 2f, 2f), "_OnInspectionSubtitleKey", "ArmoireLockHint", "_CustomSubtitlePosition", at);
		int started = 0;
		int finished = 0;
		GameInstance.Instance.HandleSubtitleStartedShowing += () => started++;
		GameInstance.Instance.HandleSubtitleFinishedShowing += () => finished++;
		Frames(2);
		House.Click(rig, box.gameObject);
		Assert.True(rig.SubtitleText.gameObject.activeInHierarchy);
		Assert.False(string.IsNullOrEmpty(rig.SubtitleText.text));
		Assert.Equal(LocalizationManager.Instance.Get("ArmoireLockHint"), rig.SubtitleText.text);
		Near(at.position, rig.SubtitleText.transform.position);
		Assert.Equal(1, started);
		// Still showing at 1.5 s and gone by 3 s, with exactly one start event and one finish
		// event.
		EngineHost.Run(1.5f);
		Assert.True(rig.SubtitleText.gameObject.activeInHierarchy);
		EngineHost.Run(1.5f);
		Assert.False(rig.SubtitleText.gameObject.activeInHierarchy);
		Assert.Equal(1, finished);
	}

	[Fact]
	public void Job16_UsingAGroupUsesUpEveryItemOfItAndAnItemOnlyOnce()
	{
		Inventory inventory = Inventory.Instance;
		inventory.AddToInventory("Ring");
		// The gems are added under the group name "Gems", and HasPrefab also answers for that
		// group name.
		inventory.AddToInventory("GemA", "Gems");
		inventory.AddToInventory("GemB", "Gems");
		inventory.AddToInventory("Ring");
		Assert.True(inventory.HasPrefab("Gems"));
		// Using the group with the flag set removes every gem but leaves both rings.
		inventory.HandleObjectUsed("Gems", true);
		Assert.Equal(new[] { "Ring", "Ring" }, inventory.GetPrefabNames());
		Assert.False(inventory.HasPrefab("Gems"));
		// Using a single prefab name removes only one of the two rings.
		inventory.HandleObjectUsed("Ring");
		Assert.Equal(new[] { "Ring" }, inventory.GetPrefabNames());
		// No gem remains in the saved slot.
		Assert.DoesNotContain("Gem", Slot());
	}

	static AudioSource[] Music(AudioClip inBedroom, AudioClip inHallway)
	{
		GameObject music = House.Object(null, "Music", Vector3.zero);
		// Two sources are expected so that one room's music can fade out while the next fades in.
		AudioSource[] sources = { music.AddComponent<AudioSource>(), music.AddComponent<AudioSource>() };
		// Ambiences are listed in room order. The test expects A's room to get the first clip and
		// B's room the second.
		House.Add<MusicFader>(music, "RoomAmbiences", new[] { inBedroom, inHallway, EngineHost.MakeAudioClip("Bathroom", 100f) }, "_AudioSources", sources);
		return sources;
	}

	[Fact]
	public void Job33_RoomMusicFollowsTheRoomAndTheScaresSeen()
	{
		House.Rig rig = House.Build();
		PersistentData.Instance.WalkBetweenWaypoints = false;
		AudioClip bedroom = EngineHost.MakeAudioClip("Bedroom", 100f);
		AudioClip hallway = EngineHost.MakeAudioClip("Hallway", 100f);
		AudioSource[] sources = Music(bedroom, hallway);
		Frames(2);
		// No music plays until the named scare has been seen.
		Assert.DoesNotContain(sources, s => s.isPlaying);
		PersistentData.Instance.AddScaresSeen("DollOnBedScare");
		Frames(2);
		Assert.Contains(sources, s => s.clip == bedroom && s.isPlaying);
		House.Click(rig, rig["B"].gameObject);
		// 2.5 s covers the jump to B and the fade of the hallway music up past 0.9 volume.
		EngineHost.Run(2.5f);
		Assert.Contains(sources, s => s.clip == hallway && s.isPlaying && s.volume > 0.9f);
		Assert.DoesNotContain(sources, s => s.clip == bedroom && s.isPlaying);
		// Back in the hallway within a second: its music comes back on the source still fading down.
		House.Click(rig, rig["A"].gameObject);
		EngineHost.Run(0.5f);
		House.Click(rig, rig["B"].gameObject);
		EngineHost.Run(2.5f);
		Assert.Contains(sources, s => s.clip == hallway && s.isPlaying && s.volume > 0.9f);
	}

	[Fact]
	public void Job34_FlashlightOffOnAndFlickerWithWhatAppearsInItsLight()
	{
		House.Rig rig = House.Build();
		GameObject ghost = House.Object(null, "Ghost", new Vector3(0f, 2f, 3f));
		MeshRenderer ghostRenderer = ghost.AddComponent<MeshRenderer>();
		// The ghost is expected visible only while this light shines.
		ghost.AddComponent<AppearOnFlashLight>().fL = rig.FlashlightLight;
		Frames(2);
		Assert.True(ghostRenderer.enabled);
		float alpha = rig.FadeToBlack.color.a;
		rig.Flashlight.On = false;
		Frames(1);
		Assert.False(rig.FlashlightLight.enabled);
		Assert.False(rig.LightShaft.activeSelf);
		// Turning the flashlight off raises the fade-to-black alpha by exactly 0.2, checked to 3
		// decimals.
		Assert.Equal(alpha + 0.2f, rig.FadeToBlack.color.a, 3);
		Assert.False(ghostRenderer.enabled);
		// App with the flashlight off is expected to leave the player Stationary.
		Press("App");
		Assert.Equal(Player.State.Stationary, rig.Player.CurrentState);
		rig.Flashlight.On = true;
		Frames(1);
		Assert.True(rig.FlashlightLight.enabled);
		Assert.True(ghostRenderer.enabled);
		rig.Flashlight.StartFlicker();
		HashSet<float> intensities = new HashSet<float>();
		bool ghostHidden = false;
		int toggles = 0;
		// Over 240 frames the intensity should take both flicker levels, 0.6 and 1, and the ghost
		// should vanish at least once.
		for (int i = 0; i < 240; ++i)
		{
			float before = rig.FlashlightLight.intensity;
			Frames(1);
			toggles += before != rig.FlashlightLight.intensity ? 1 : 0;
			intensities.Add(rig.FlashlightLight.intensity);
			ghostHidden |= !ghostRenderer.enabled;
		}
		Assert.Contains(0.6f, intensities);
		Assert.Contains(1f, intensities);
		Assert.True(ghostHidden);
		// A toggle every 0.6 to 1 s, not every frame.
		Assert.InRange(toggles, 3, 7);
		rig.Flashlight.StopFlicker();
		EngineHost.Run(2f);
		// After stopping, the light settles at full intensity, the shaft returns and the fade
		// clears to zero.
		Assert.Equal(1f, rig.FlashlightLight.intensity);
		Assert.True(rig.LightShaft.activeSelf);
		Assert.Equal(0f, rig.FadeToBlack.color.a);
	}

	[Fact]
	public void Job35_GOpensTheShopAndAppReturnsAboveTheWaypoint()
	{
		House.Rig rig = House.Build();
		Frames(2);
		PressKey(KeyCode.G);
		Assert.Equal(Player.State.IAPScene, rig.Player.CurrentState);
		// The shop adds one child under IAPSceneTransform and moves the player to (100, 1.6, 100).
		// App removes the child and puts the player back above A.
		Assert.Equal(1, rig.IAPSceneTransform.childCount);
		Near(new Vector3(100f, 1.6f, 100f), rig.Player.transform.position);
		Press("App");
		Assert.Equal(Player.State.Stationary, rig.Player.CurrentState);
		Near(Above(rig["A"]), rig.Player.transform.position);
		Assert.Equal(0, rig.IAPSceneTransform.childCount);
	}

	[Fact]
	public void Job35_AFailedPurchaseStaysInTheShopAndAnOwnedOneLeavesIt()
	{
		House.Rig rig = House.Build();
		// Looks the product up before buying.
		IAPManager.Instance.GetProduct(rig.Player.IAPProductID);
		Frames(2);
		PressKey(KeyCode.G);
		// The first purchase fails because the product is not owned, so the player stays in the
		// shop.
		IAPManager.Instance.InitiatePurchase(rig.Player.IAPProductID);
		Frames(2);
		Assert.Equal(Player.State.IAPScene, rig.Player.CurrentState);
		// Once the product is marked owned, the purchase succeeds and the player leaves the shop.
		EngineHost.MarkProductOwned(rig.Player.IAPProductID);
		IAPManager.Instance.InitiatePurchase(rig.Player.IAPProductID);
		Frames(2);
		Assert.Equal(Player.State.Stationary, rig.Player.CurrentState);
		Near(Above(rig["A"]), rig.Player.transform.position);
	}

	[Theory]
	[InlineData(0.2f, 0.5f, 0.6f, 0.6f, SwipeType.HorizontalPositive)]
	[InlineData(0.8f, 0.5f, 0.3f, 0.4f, SwipeType.HorizontalNegative)]
	[InlineData(0.5f, 0.2f, 0.6f, 0.7f, SwipeType.VerticalPositive)]
	[InlineData(0.5f, 0.8f, 0.5f, 0.3f, SwipeType.VerticalNegative)]
	[InlineData(0.5f, 0.5f, 0.55f, 0.55f, null)]
	public void Job36_ControllerSwipeReportsTheDominantDirection(float inFromX, float inFromY, float inToX, float inToY, SwipeType? inExpected)
	{
		Make<ControllerSwipe>("Controller");
		List<SwipeType> swipes = new List<SwipeType>();
		GameInstance.Instance.ControllerSwipeEvent += s => swipes.Add(s);
		Drag(inFromX, inFromY, inToX, inToY);
		// Expects exactly one event for a swipe and none for the short move.
		Assert.Equal(inExpected.HasValue ? new[] { inExpected.Value } : new SwipeType[0], swipes);
	}

	[Fact]
	public void Job36_RecenterWristConnectionAndIdleHands()
	{
		House.Rig rig = House.Build();
		FixRecenter body = Make<FixRecenter>("Body");
		Make<GvrArmModel>("ArmModel");
		Wrist wrist = Make<Wrist>("Wrist");
		wrist.UsePosition = true;
		ControllerConnectionManager connection = Make<ControllerConnectionManager>("Connection");
		Animator hands = MakeObject("Hands").AddComponent<Animator>();
		hands.gameObject.AddComponent<HandAnimations>();
		// The head is turned 90 about y and the controller 30, so the recenter and the wrist pose
		// can each be told apart.
		EngineHost.HeadRotation = Quaternion.Euler(0f, 90f, 0f);
		EngineHost.ControllerOrientation = Quaternion.Euler(0f, 30f, 0f);
		EngineHost.ControllerConnectionState = (int)GvrConnectionState.Disconnected;
		Frames(6);
		// Reads the private field State by reflection and compares its name, so renaming the field
		// or its enum values breaks this check.
		Assert.Equal("Other", typeof(ControllerConnectionManager).GetField("State", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(connection).ToString());
		EngineHost.ControllerConnectionState = (int)GvrConnectionState.Connected;
		// Recentering after reconnecting is expected to turn the player and the body to the head's
		// 90 degrees.
		EngineHost.Recenter();
		Frames(1);
		Assert.InRange(rig.Player.transform.rotation.eulerAngles.y, 89f, 91f);
		Assert.InRange(body.transform.rotation.eulerAngles.y, 89f, 91f);
		Assert.Equal("Connected", typeof(ControllerConnectionManager).GetField("State", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(connection).ToString());
		Assert.InRange(wrist.transform.localRotation.eulerAngles.y, 29f, 31f);
		Near(GvrArmModel.Instance.wristPosition, wrist.transform.localPosition);
		// The wrist ray points along the wrist's local forward.
		Near(wrist.transform.localRotation * Vector3.forward, wrist.GetRay().direction);
		Assert.True(hands.GetBool("Closed"));
		EngineHost.Run(11f);
		// After 11 idle seconds, at least one of these idle-animation bools is set.
		Assert.Contains(new[] { "Closed_Fiddle", "Closed_Bounce", "FlatOpen_Offer", "FlatOpen_HandTap", "FlatOpen_ThumbTap", "FlatOpen_Pinch" }, hands.GetBool);
		// The P key sets the recorder-press pose.
		PressKey(KeyCode.P);
		Assert.True(hands.GetBool("FlatOpen_RecorderPress"));
	}

	[Fact]
	public void Job37_EffectsDoTheirThingOverFrames()
	{
		House.Rig rig = House.Build();
		MeshRenderer pulse = MakeObject("Pulse").AddComponent<MeshRenderer>();
		AlphaPulse alphaPulse = pulse.gameObject.AddComponent<AlphaPulse>();
		// The pulse changes alpha, size and texture scale, so each of these should take more than
		// 10 values over 90 frames.
		alphaPulse.changeAlpha = alphaPulse.changeSize = alphaPulse.changeTexScale = true;
		alphaPulse.minAlpha = 0f;
		alphaPulse.maxAlpha = 1f;
		alphaPulse.speed = 1f;
		alphaPulse.offsetSize = 10f;
		Light lamp = MakeObject("Lamp").AddComponent<Light>();
		lamp.gameObject.AddComponent<LightFlicker>().flashlight = lamp;
		LookAt looker = House.Add<LookAt>(House.Object(null, "Portrait", new Vector3(3f, 2f, 3f)));
		MeshRenderer scroll = MakeObject("Scroll").AddComponent<MeshRenderer>();
		scroll.gameObject.AddComponent<OffsetUVs>().speedX = 1f;
		Transform swing = House.Add<PingPongTransform>(MakeObject("Swing"), "_StartTransform", MakeObject("Start").transform,
			"_EndTransform", House.Object(null, "End", new Vector3(0f, 0f, 10f)).transform).transform;
		AudioSource creak = MakeObject("Creaky").AddComponent<AudioSource>();
		House.Add<PropRandomSFX>(creak.gameObject, "_SFXArray", new[] { EngineHost.MakeAudioClip("Creak", 5f) }, "_LowerRange", 0.5f, "_UpperRange", 1f);
		TextMeshPro price = MakeObject("Price").AddComponent<TextMeshPro>();
		price.gameObject.AddComponent<IAPTextFX>();
		MeshRenderer sheet = MakeObject("Sheet").AddComponent<MeshRenderer>();
		// A 2 by 2 sheet at 4 frames per second should move its texture offset within 90 frames.
		AnimateSpriteSheet sprites = House.Add<AnimateSpriteSheet>(sheet.gameObject, "_Columns", 2, "_Rows", 2, "_FramesPerSecond", 4f);
		MeshRenderer fade = MakeObject("Fade").AddComponent<MeshRenderer>();
		MeshRenderer swap = MakeObject("Swap").AddComponent<MeshRenderer>();
		Material inspection = new Material();
		SelectableObject box = Examinable(rig, "Box", new Vector3(2f, 2f, 2f),
			"_TransitionObjects", new List<GameObject> { House.Add<MaterialAlphaLerp>(fade.gameObject, "_MaterialsToAlphaLerp", fade).gameObject });
		House.Add<MaterialSwapListener>(swap.gameObject, "_DefaultMaterial", new Material(), "_InspectionMaterial", inspection, "_SelectableObject", box);
		Frames(2);
		Assert.Equal(0f, fade.material.color.a);
		Vector2 sheetOffset = sheet.material.GetTextureOffset("_MainTex");
		HashSet<float> alphas = new HashSet<float>();
		HashSet<float> scales = new HashSet<float>();
		HashSet<float> intensities = new HashSet<float>();
		int toggles = 0;
		// Samples every effect each frame for 90 frames.
		for (int i = 0; i < 90; ++i)
		{
			float before = lamp.intensity;
			Frames(1);
			toggles += before != lamp.intensity ? 1 : 0;
			alphas.Add(pulse.material.color.a);
			scales.Add(pulse.transform.localScale.x);
			intensities.Add(lamp.intensity);
		}
		Assert.True(alphas.Count > 10 && scales.Count > 10);
		Assert.NotEqual(Vector2.one, pulse.material.mainTextureScale);
		Assert.Contains(0.6f, intensities);
		Assert.Contains(1f, intensities);
		// In 90 frames the lamp flicker is expected to switch only once or twice, not every frame.
		Assert.InRange(toggles, 1, 2);
		Near((rig.Player.transform.position - looker.transform.position).normalized, looker.transform.forward);
		// With speedX 1 the scroll offset's x matches Time.time to 3 decimals.
		Assert.Equal(Time.time, scroll.material.GetTextureOffset("_MainTex").x, 3);
		// The swing travels from z 0 to z 10 and is expected near the middle at this point.
		Assert.InRange(swing.position.z, 4f, 6f);
		Assert.True(creak.isPlaying);
		// The price text's face dilate is expected between -0.5 and -0.3.
		Assert.InRange(price.renderer.material.GetFloat("_FaceDilate"), -0.5f, -0.3f);
		Assert.NotEqual(sheetOffset, sheet.material.GetTextureOffset("_MainTex"));
		// Once paused, the sheet offset must stay the same through the inspection that follows.
		sprites.PauseAnimation();
		sheetOffset = sheet.material.GetTextureOffset("_MainTex");
		// Picking up the box swaps in the inspection material and fades its transition objects
		// from alpha 0 to 1 over about a second.
		House.Click(rig, box.gameObject);
		Assert.Same(inspection, swap.sharedMaterial);
		EngineHost.Run(0.5f);
		Assert.InRange(fade.material.color.a, 0.3f, 0.7f);
		EngineHost.Run(1f);
		Assert.Equal(1f, fade.material.color.a);
		Assert.Equal(sheetOffset, sheet.material.GetTextureOffset("_MainTex"));
		Press("App");
		// Putting the box back restores the default material.
		Assert.NotSame(inspection, swap.sharedMaterial);
	}

	[Fact]
	public void Job13_PathfinderGoesThroughTheMiddleAndDoesNotExpandADisabledWaypoint()
	{
		House.Rig rig = House.Build();
		Pathfinder finder = new Pathfinder();
		Assert.True(finder.FindPath(rig["A"], rig["C"]));
		// A and C are not directly connected, so the path goes through B.
		Assert.Equal(new[] { "A", "B", "C" }, finder.GetPath().Select(w => w.name).ToArray());
		// The search leaves its marks on the waypoints, so Visited and Parent are cleared before
		// the next search.
		foreach (Waypoint waypoint in rig.Waypoints)
		{
			waypoint.Visited = false;
			waypoint.Parent = null;
		}
		// With B disabled, the only route is closed and no path is found.
		rig["B"].IsEnabled = false;
		Assert.False(new Pathfinder().FindPath(rig["A"], rig["C"]));
	}
}

/// <summary>A puzzle that reports itself completed once told so (stands for the puzzles of an object's second view).</summary>
public class HouseFakePuzzle : MonoBehaviour, IPuzzle
{
	public bool Done;

	/// <summary>
	/// Reports Completed once Done is set, and Started until then.
	/// </summary>
	public PuzzleState GetCurrentState()
	{
		return Done ? PuzzleState.Completed : PuzzleState.Started;
	}

	public string GetName()
	{
		// Answers with the GameObject's name.
		return name;
	}
}
