/*
 * Drives the interrogation room scene headlessly and checks what it does. InterrogationRoomRig
 * builds the scene's objects and fills their serialized fields by name. Each test in
 * InterrogationRoomTests builds only the parts it needs, then steers the controller ray, clicks,
 * touch swipes and elapsed time through EngineHost. It then asserts on object visibility,
 * PersistentData, the playing voice clip, the active scene and the JSON slot files. Tests call
 * MakeRoom before MakeFolder, because the folder reads Menu and Television, which MakeRoom
 * creates.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The interrogation room as its scene wires it: the camera rig with the controller's ray giver,
/// the player with its cursor, the room script with its voice-over, the start menu and its slots.
/// </summary>
public abstract class InterrogationRoomRig : GameTest
{
	/// <summary>
	/// Shared eye point. The camera and the controller both sit at local (0,1,0) under
	/// CameraParent, so every aimed ray in these tests starts there.
	/// </summary>
	protected static readonly Vector3 Eye = new Vector3(0f, 1f, 0f);

	/// <summary>
	/// Kept so the shop tests can check that the player ends up back near the origin after leaving
	/// the shop.
	/// </summary>
	protected readonly GameObject CameraParent;
	protected readonly Transform Controller;
	protected readonly InterrogationRoom_Player Player;
	protected InterrogationRoom Room;
	protected AudioSource Voice;
	protected GameObject Tutorial;
	protected GameObject Television;
	protected StartMenu Menu;
	protected List<AudioClip> First, Second, ToHouse;

	protected InterrogationRoomRig()
	{
		// Registered first, so any load of the House scene during a test has something to build;
		// tests then check EngineHost.ActiveScene.
		EngineHost.RegisterScene("House", () => MakeObject("HouseRoot"));
		CameraParent = MakeObject("CameraParent");
		GameObject camera = MakeObject("Main Camera", CameraParent.transform);
		camera.tag = "MainCamera";
		camera.transform.localPosition = Eye;
		// The controller shares the camera's local point, so ClickOn and PointAt aim from the eye.
		Controller = Make<SimpleControllerOrientation>("Controller", CameraParent.transform).transform;
		Controller.localPosition = Eye;
		Player = Make<InterrogationRoom_Player>("Player");
		Set(Player, "_MenuInteractor", Controller.gameObject);
		Set(Player, "_CursorRenderer", Make<MeshRenderer>("Cursor"));
		Set(Player, "_CameraParent", CameraParent);
		Set(Player, "_DefaultCameraLocation", MakeObject("DefaultCameraLocation").transform);
	}

	protected void MakeRoom()
	{
		// The tests that seed save slots call WriteSlot before this, so the slot files are in
		// place when the room and menu are built.
		Room = Make<InterrogationRoom>("InterrogationRoom");
		Voice = Make<AudioSource>("Voice");
		Tutorial = MakeObject("Tutorial");
		// Tutorial starts hidden; StartTutorial asserts that it turns active after the room plays
		// its intro.
		Tutorial.SetActive(false);
		Television = MakeObject("Television");
		GameObject hands = MakeObject("Hands");
		Make<Animator>("HandsAnimator", hands.transform);
		GameObject redCube = MakeObject("RecorderCube");
		redCube.SetActive(false);
		// Sequence lengths matter: First has five clips, Second and ToHouse two each, and the last
		// sequence one. Job07 expects Second[1] to be playing 1.5 seconds after Second[0].
		First = Clips("First", 5);
		Second = Clips("Second", 2);
		ToHouse = Clips("ToHouse", 2);
		Set(Room, "_AudioSource", Voice);
		Set(Room, "_ThemeSource", Make<AudioSource>("Theme"));
		Set(Room, "_RecorderSource", Make<AudioSource>("Recorder"));
		Set(Room, "_TutorialObject", Tutorial);
		Set(Room, "_TransitionToHouseClips", ToHouse);
		Set(Room, "_FirstInterrogationSequence", First);
		Set(Room, "_SecondInterrogationSequence", Second);
		Set(Room, "_LastInterrogationSequence", Clips("Last", 1));
		Set(Room, "_FadeToBlack", Make<GUITexture>("FadeToBlack"));
		Set(Room, "_HandsToAnims", hands);
		Set(Room, "_FlashingRecorderCube", redCube);
		Set(Room, "_Television", Television);
		Menu = Make<StartMenu>("StartMenu");
		Set(Menu, "_RoomScript", Room);
	}

	protected static List<AudioClip> Clips(string inName, int inCount)
	{
		// Names each clip by prefix and index. For example, Clips("First", 5) gives First0 to
		// First4, and a count of zero returns an empty list.
		List<AudioClip> clips = new List<AudioClip>();
		for (int i = 0; i < inCount; ++i)
			clips.Add(EngineHost.MakeAudioClip(inName + i, 1f));
		return clips;
	}

	/// <summary>An object to pick up at inAt, inspected at inInspectAt; its collider goes off while held.</summary>
	protected static InterrogationRoom_SelectableObject MakePickUp(string inName, Vector3 inAt, Vector3 inInspectAt, Transform inParent = null)
	{
		InterrogationRoom_SelectableObject pickUp = Make<InterrogationRoom_SelectableObject>(inName, inParent);
		pickUp.transform.position = inAt;
		BoxCollider box = pickUp.gameObject.AddComponent<BoxCollider>();
		// The inspection point is made without a parent, so it keeps the world position set below
		// even when the pick up hangs under the menu or the tutorial.
		Transform inspection = MakeObject(inName + "Inspection").transform;
		inspection.position = inInspectAt;
		Set(pickUp, "_InspectionTransform", inspection);
		Set(pickUp, "_CollidersToDisableWhenSelected", new List<Collider> { box });
		Set(pickUp, "_OnHighlightedGameObject", MakeObject(inName + "Glow"));
		return pickUp;
	}

	protected static Animation FolderAnimation(GameObject inObject)
	{
		// Both clips are registered under the same names they were made with, and both are shared
		// by the save folders and the case file.
		Animation animation = inObject.AddComponent<Animation>();
		animation.AddClip(EngineHost.MakeAnimationClip("FolderOpen", 0.5f), "FolderOpen");
		animation.AddClip(EngineHost.MakeAnimationClip("FolderClose", 0.5f), "FolderClose");
		return animation;
	}

	/// <summary>A small selectable of type T at inAt with its highlight object, as the menu's buttons are.</summary>
	protected static T MakeButton<T>(string inName, Vector3 inAt, Transform inParent, SaveSlotFolder inSlot) where T : Component
	{
		T button = Make<T>(inName, inParent);
		button.transform.position = inAt;
		// At half scale a default box collider is 0.5 across. The buttons set one unit apart on x
		// (-1, 0, 1) therefore leave gaps, and a ray aimed at one centre meets only that button.
		button.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		button.gameObject.AddComponent<BoxCollider>();
		// With a null slot, the highlight and slot fields are left unset; Job05 builds its
		// continue sign this way.
		if (inSlot != null)
		{
			Set(button, "_OnHighlightedObject", MakeObject(inName + "Glow"));
			Set(button, "_SaveSlot", inSlot);
		}
		return button;
	}

	/// <summary>
	/// The button spots sit off the eye line. With the opened folder at (0,1,1.5) as an unrotated
	/// unit box, the ray to ContinueAt crosses z=1.5 at y=1.75, and the ray to WalkAt crosses it at
	/// x=-1.125, so both pass outside it.
	/// </summary>
	protected static readonly Vector3 FolderAt = new Vector3(0f, 1f, 3f);
	protected static readonly Vector3 NewGameAt = new Vector3(-1f, 2f, 2f);
	protected static readonly Vector3 ContinueAt = new Vector3(0f, 2f, 2f);
	protected static readonly Vector3 ResetAt = new Vector3(1f, 2f, 2f);
	/// <summary>
	/// Yes and No hang under the confirmation object, which MakeFolder creates inactive.
	/// </summary>
	protected static readonly Vector3 YesAt = new Vector3(-1f, 0f, 2f);
	protected static readonly Vector3 NoAt = new Vector3(1f, 0f, 2f);
	protected static readonly Vector3 WalkAt = new Vector3(-1.5f, 1f, 2f);
	protected static readonly Vector3 TeleportAt = new Vector3(1.5f, 1f, 2f);

	/// <summary>A save slot folder in the start menu with its buttons, as the menu holds three of them.</summary>
	protected SaveSlotFolder MakeFolder(int inSlot)
	{
		Transform menu = Menu.transform;
		// Every folder uses the same FolderAt and button spots, so each test builds just one; a
		// second would sit on top of the first.
		InterrogationRoom_SelectableObject pickUp = MakePickUp("Folder" + inSlot, FolderAt, new Vector3(0f, 1f, 1.5f), menu);
		FolderAnimation(pickUp.gameObject);
		SaveSlotFolder folder = pickUp.gameObject.AddComponent<SaveSlotFolder>();
		GameObject walkOrBlink = MakeObject("WalkOrBlink", menu);
		GameObject confirmation = MakeObject("Confirmation", menu);
		confirmation.SetActive(false);
		Set(folder, "_NewGameButton", MakeButton<NewGameButton>("NewGame", NewGameAt, menu, folder).gameObject);
		Set(folder, "_ContinueGameButton", MakeButton<ContinueGameButton>("Continue", ContinueAt, menu, folder).gameObject);
		Set(folder, "_ResetButton", MakeButton<ResetGameButton>("Reset", ResetAt, menu, folder).gameObject);
		MakeButton<YesButton>("Yes", YesAt, confirmation.transform, folder);
		MakeButton<NoButton>("No", NoAt, confirmation.transform, folder);
		// Only Walk gets _WalksToWaypoints set to true; Teleport keeps the class default, and
		// Job03 clicks it expecting the blink choice.
		Set(MakeButton<MovementStyleButton>("Walk", WalkAt, walkOrBlink.transform, folder), "_WalksToWaypoints", true);
		MakeButton<MovementStyleButton>("Teleport", TeleportAt, walkOrBlink.transform, folder);
		Set(folder, "_WalkOrBlinkObject", walkOrBlink);
		Set(folder, "_ConfirmationObject", confirmation);
		Set(folder, "_WalkSelection", MakeObject("WalkChosen", menu));
		Set(folder, "_BlinkSelection", MakeObject("TeleportChosen", menu));
		Set(folder, "_FolderAnimation", pickUp.GetComponent<Animation>());
		Set(folder, "_Television", Television);
		// Job04 expects MakeFolder(2)'s new game to write User2.ow under SaveFolder.
		Set(folder, "_SaveSlotIndex", inSlot);
		Set(folder, "_StartMenu", Menu);
		return folder;
	}

	/// <summary>
	/// One id is shared by the shop panel, the player and the asserts in Job09, so they all name
	/// the same store product.
	/// </summary>
	protected const string ProductId = "unlock.fullgame";
	protected static readonly Vector3 TVAt = new Vector3(1.5f, 1f, 2.5f);
	protected GameObject TV;

	/// <summary>The unlock TV in the room and the shop prefab the player puts up at its spot.</summary>
	protected void MakeShop()
	{
		GameObject prefabs = MakeObject("Prefabs");
		// The shop template sits under an inactive root, so FindObjectOfType, which skips inactive
		// objects, only sees a copy that is active. Job09 expects none once the shop closes.
		prefabs.SetActive(false);
		GameObject shop = MakeObject("IAPScene", prefabs.transform);
		IAPVisual visual = Make<IAPVisual>("IAPVisual", shop.transform);
		visual.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		Set(visual, "_ProductName", ProductId);
		Set(visual, "_OffsetFromPlayer", 1.5f);
		Set(visual, "_TitleText", Text("Title", visual.transform));
		Set(visual, "_DescriptionText", Text("Description", visual.transform));
		Set(visual, "_PriceText", Text("Price", visual.transform));
		Set(visual, "_SelectedCollider", visual.gameObject.AddComponent<BoxCollider>());
		Transform spot = MakeObject("IAPSpot").transform;
		// The spot is 30 units behind the room; Job09 checks that the camera parent returns near
		// the origin afterwards.
		spot.position = new Vector3(0f, 0f, -30f);
		TV = MakeObject("UnlockTV");
		TV.transform.position = TVAt;
		InterrogationRoomUnlockFullGameButton unlock = Make<InterrogationRoomUnlockFullGameButton>("UnlockFullGame", TV.transform);
		unlock.gameObject.AddComponent<BoxCollider>();
		unlock.gameObject.AddComponent<TMPro.TextMeshPro>();
		AnimateSpriteSheet screen = Make<AnimateSpriteSheet>("TVStatic", TV.transform);
		screen.gameObject.AddComponent<MeshRenderer>();
		Set(unlock, "_Player", Player);
		Set(unlock, "_MagnifyingGlass", MakeObject("MagnifyingGlass", TV.transform));
		Set(unlock, "_AnimatedSpriteSheet", screen);
		Set(unlock, "_TVAudioSource", screen.gameObject.AddComponent<AudioSource>());
		Set(Player, "_IAPScenePrefab", shop);
		Set(Player, "_IAPSceneTransform", spot);
		Set(Player, "_UnlockGameTV", TV);
		Set(Player, "_UnlockGameProductID", ProductId);
	}

	/// <summary>Clicks the unlock TV and returns the shop's panel once it has started.</summary>
	protected IAPVisual OpenShop()
	{
		// Two frames let the new objects run before the click, and one more after it before the
		// panel is looked up.
		MakeShop();
		Frames(2);
		ClickOn(TVAt);
		Frames();
		return Object.FindObjectOfType<IAPVisual>();
	}

	static TMPro.TextMeshPro Text(string inText, Transform inParent)
	{
		TMPro.TextMeshPro text = Make<TMPro.TextMeshPro>(inText, inParent);
		// Each text starts as its own name, for example "Price", so Job09's asserts pass only once
		// the shop has overwritten them with the store's values.
		text.text = inText;
		return text;
	}

	/// <summary>Points the controller at inTarget for a frame, then clicks.</summary>
	protected void ClickOn(Vector3 inTarget)
	{
		PointAt(Controller.position, inTarget);
		// Two frames between aiming and pressing match the wait Job02 uses before it checks the
		// highlight.
		Frames(2);
		Press("Click");
	}

	/// <summary>Clicks the folder and waits until it is held at the inspection point.</summary>
	protected void OpenFolder()
	{
		ClickOn(FolderAt);
		// 1.6 seconds is the wait every test uses for a pick up to reach or leave its inspection
		// point.
		EngineHost.Run(1.6f);
	}

	protected static bool Shown(object inOwner, string inName)
	{
		// Reads activeSelf, not activeInHierarchy, so an object whose own flag is on counts as
		// shown even under an inactive parent. A field that is not a GameObject throws on the
		// cast.
		return ((GameObject)Field(inOwner, inName)).activeSelf;
	}

	protected static object Field(object inTarget, string inName)
	{
		// With these flags, GetField on the runtime type finds fields declared there and public
		// inherited ones, but not private fields of a base class. An unknown name gives null, and
		// GetValue on it throws NullReferenceException.
		return inTarget.GetType().GetField(inName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(inTarget);
	}

	protected JsonElement SlotFile(int inSlot)
	{
		// Slot 2 reads User2.ow under SaveFolder. A missing file makes ReadAllText throw, so tests
		// check for absence with File.Exists instead.
		return JsonDocument.Parse(File.ReadAllText(Path.Combine(SaveFolder, "User" + inSlot + ".ow"))).RootElement;
	}

	protected void WriteSlot(int inSlot, string inJson)
	{
		// Writes raw JSON, so a test can seed only the keys it cares about, such as just
		// StoryProgress.
		File.WriteAllText(Path.Combine(SaveFolder, "User" + inSlot + ".ow"), inJson);
	}

	protected static bool Near(Vector3 inA, Vector3 inB)
	{
		// The tolerance is 0.05 units. For example, (0,1,1.5) and (0,1,1.53) are 0.03 apart and
		// count as near, but 0.06 apart does not.
		return (inA - inB).magnitude < 0.05f;
	}
}

public class InterrogationRoomTests : InterrogationRoomRig
{
	[Fact]
	public void Job01_LoaderLoadsTheInterrogationRoom()
	{
		bool built = false;
		// The flag proves the scene's builder actually ran, not just that the scene name changed.
		EngineHost.RegisterScene("InterrogationRoom", () => built = true);
		Make<Loader>("Loader");
		Frames(2);
		Assert.True(built);
		Assert.Equal("InterrogationRoom", EngineHost.ActiveScene);
	}

	[Fact]
	public void Job01_TheLogoIntroFadesOutBeforeTheInterrogationRoomShows()
	{
		GUITexture black = Make<GUITexture>("FadeToBlack");
		float alphaWhenShown = -1f;
		EngineHost.RegisterScene("InterrogationRoom", () => alphaWhenShown = black.color.a);
		ScreenFadeManager fade = Make<ScreenFadeManager>("ScreenFade");
		Set(fade, "_FadeTexture", black);
		fade.enabled = false;
		LogoIntroManager intro = Make<LogoIntroManager>("LogoIntro");
		Set(intro, "fade", fade);
		Set(intro, "giggle", Make<AudioSource>("Giggle"));
		Set(intro, "music", Make<AudioSource>("Music"));
		// At 9.5 seconds the room must not be loaded yet, and by 11.5 seconds it must be. The
		// alpha read at the switch must be 1 to two places, meaning the screen was fully black.
		EngineHost.Run(9.5f);
		Assert.NotEqual("InterrogationRoom", EngineHost.ActiveScene);
		EngineHost.Run(2f);
		Assert.Equal("InterrogationRoom", EngineHost.ActiveScene);
		Assert.Equal(1f, alphaWhenShown, 2);
	}

	[Fact]
	public void Job02_PointingHighlightsAndClickingPicksUpUntilTheAppButton()
	{
		Vector3 start = new Vector3(0f, 1f, 3f);
		Vector3 inspect = new Vector3(0f, 1f, 1.5f);
		InterrogationRoom_SelectableObject cup = MakePickUp("Cup", start, inspect);
		GameObject glow = (GameObject)Field(cup, "_OnHighlightedGameObject");
		// The glow is forced off first, so the next assert proves that pointing turned it on.
		glow.SetActive(false);
		PointAt(Controller.position, start);
		Frames(2);
		Assert.True(glow.activeSelf);
		Press("Click");
		// The click clears the highlight at once, before any frame runs.
		Assert.False(glow.activeSelf);
		EngineHost.Run(1.6f);
		Assert.Equal(InterrogationRoom_SelectableObject.State.Selected, cup.CurrentState);
		Assert.True(Near(inspect, cup.transform.position));
		// App puts the held cup back at its start point.
		Press("App");
		EngineHost.Run(1.6f);
		Assert.Equal(InterrogationRoom_SelectableObject.State.Unselected, cup.CurrentState);
		Assert.True(Near(start, cup.transform.position));
	}

	[Fact]
	public void Job02_OnlyTheNearestObjectIsHighlightedAndPointingAwayDropsIt()
	{
		InterrogationRoom_SelectableObject hidden = MakePickUp("Hidden", new Vector3(0f, 1f, 4f), Eye);
		// The wall at z=2 lies on the ray from the eye to Hidden at z=4, so the click meets the
		// wall and Hidden stays unhighlighted and unselected.
		MakeObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(0f, 1f, 2f);
		// The ray to the cup meets the wall's front face, z=1.5, at x=1.5, beyond the wall's 0.5
		// half width, so the cup can still be reached.
		InterrogationRoom_SelectableObject cup = MakePickUp("Cup", new Vector3(2f, 1f, 2f), Eye);
		GameObject hiddenGlow = (GameObject)Field(hidden, "_OnHighlightedGameObject");
		GameObject cupGlow = (GameObject)Field(cup, "_OnHighlightedGameObject");
		hiddenGlow.SetActive(false);
		cupGlow.SetActive(false);
		ClickOn(hidden.transform.position);
		Assert.False(hiddenGlow.activeSelf);
		Assert.Equal(InterrogationRoom_SelectableObject.State.Unselected, hidden.CurrentState);
		PointAt(Controller.position, cup.transform.position);
		Frames(2);
		Assert.True(cupGlow.activeSelf);
		// (0,5,-3) points up and behind, where nothing in this test has a collider, so the
		// highlight must drop.
		PointAt(Controller.position, new Vector3(0f, 5f, -3f));
		Frames(2);
		Assert.False(cupGlow.activeSelf);
	}

	[Fact]
	public void Job03_FolderShowsNewGameForAnEmptySlotAndTheMovementChoice()
	{
		MakeRoom();
		SaveSlotFolder folder = MakeFolder(1);
		Frames();
		// Before the folder is opened, no slot button shows.
		Assert.False(Shown(folder, "_NewGameButton"));
		OpenFolder();
		Assert.True(Shown(folder, "_NewGameButton"));
		Assert.False(Shown(folder, "_ContinueGameButton"));
		Assert.False(Shown(folder, "_ResetButton"));
		Assert.True(Shown(folder, "_WalkSelection"));
		ClickOn(TeleportAt);
		Assert.True(Shown(folder, "_BlinkSelection"));
		Assert.False(Shown(folder, "_WalkSelection"));
		// Picking a movement style on an empty slot must not create its file.
		Assert.False(File.Exists(Path.Combine(SaveFolder, "User1.ow")));
	}

	[Fact]
	public void Job03_FolderShowsContinueAndResetForASavedSlot()
	{
		WriteSlot(2, "{\"StoryProgress\":\"IntroVOComplete\"}");
		MakeRoom();
		SaveSlotFolder folder = MakeFolder(2);
		OpenFolder();
		Assert.True(Shown(folder, "_ContinueGameButton"));
		Assert.True(Shown(folder, "_ResetButton"));
		Assert.False(Shown(folder, "_NewGameButton"));
	}

	[Fact]
	public void Job03_SavedSlotShowsAndKeepsItsOwnMovementChoice()
	{
		// Slot 0 holds the opposite choice, so seeing Blink proves the folder read slot 1.
		WriteSlot(0, "{\"WalkBetweenWaypoints\":true}");
		WriteSlot(1, "{\"WalkBetweenWaypoints\":false}");
		MakeRoom();
		SaveSlotFolder folder = MakeFolder(1);
		OpenFolder();
		Assert.True(Shown(folder, "_BlinkSelection"));
		ClickOn(WalkAt);
		Assert.True(SlotFile(1).GetProperty("WalkBetweenWaypoints").GetBoolean());
	}

	[Fact]
	public void Job04_NewGameInAnEmptySlotStartsFromNothingWithTheMovementChoice()
	{
		// Slot 0 is filled with progress and inventory, so the asserts prove that a new game in
		// slot 2 inherits none of it.
		WriteSlot(0, "{\"StoryProgress\":\"PostBathroomScare\",\"InventoryPrefabs\":[\"Flashlight\"],\"WalkBetweenWaypoints\":true}");
		MakeRoom();
		MakeFolder(2);
		OpenFolder();
		ClickOn(TeleportAt);
		ClickOn(NewGameAt);
		JsonElement slot = SlotFile(2);
		Assert.False(slot.GetProperty("WalkBetweenWaypoints").GetBoolean());
		Assert.Equal(0, slot.GetProperty("InventoryPrefabs").GetArrayLength());
		Assert.Equal(LinearStoryProgress.None, PersistentData.Instance.StoryProgress);
		Assert.Empty(PersistentData.Instance.InventoryPrefabs);
		Assert.False(Menu.gameObject.activeSelf);
		Assert.Equal(First[0], Voice.clip);
		Assert.True(Voice.isPlaying);
	}

	[Fact]
	public void Job05_ContinueLoadsTheSlotAndResumesItsStory()
	{
		// The file holds LastIntroVO 1, and the test expects 0 after the trip. Job07, starting
		// from an unseeded slot, expects 1.
		WriteSlot(1, "{\"StoryProgress\":\"IntroVOComplete\",\"LastIntroVO\":1}");
		MakeRoom();
		MakeFolder(1);
		OpenFolder();
		ClickOn(ContinueAt);
		Assert.False(Menu.gameObject.activeSelf);
		Assert.Equal(LinearStoryProgress.IntroVOComplete, PersistentData.Instance.StoryProgress);
		// Five seconds covers the transition line before the house loads.
		EngineHost.Run(5f);
		Assert.Equal("House", EngineHost.ActiveScene);
		Assert.Equal(0, SlotFile(1).GetProperty("LastIntroVO").GetInt32());
	}

	[Fact]
	public void Job05_ContinueSignResumesTheLoadedSlot()
	{
		WriteSlot(0, "{\"StoryProgress\":\"SecondInterrogationComplete\"}");
		MakeRoom();
		ContinueGame sign = MakeButton<ContinueGame>("ContinueSign", ContinueAt, Menu.transform, null);
		Set(sign, "_StartMenu", Menu);
		PointAt(Controller.position, ContinueAt);
		Frames(2);
		// The sign starts at scale 0.5, so a width above 0.6 shows that it grew while pointed at.
		Assert.True(sign.transform.localScale.x > 0.6f);
		Press("Click");
		Assert.False(Menu.gameObject.activeSelf);
		EngineHost.Run(5f);
		Assert.Equal("House", EngineHost.ActiveScene);
	}

	[Fact]
	public void Job05_ComingBackFromTheHouseSkipsTheMenu()
	{
		PersistentData.Instance.SetSaveFile(1);
		PersistentData.Instance.StoryProgress = LinearStoryProgress.PostBathroomScare;
		// Set before MakeRoom, so the flag is in place when the room starts.
		PersistentData.Instance.ComingFromGame = true;
		MakeRoom();
		Frames();
		Assert.False(Menu.gameObject.activeSelf);
		// The room must also clear the flag in the slot file.
		Assert.False(SlotFile(1).GetProperty("ComingFromGame").GetBoolean());
		Assert.Equal(Second[0], Voice.clip);
	}

	[Fact]
	public void Job06_ResetAsksFirstAndNoKeepsTheSlotYesClearsIt()
	{
		WriteSlot(1, "{\"StoryProgress\":\"IntroVOComplete\"}");
		MakeRoom();
		SaveSlotFolder folder = MakeFolder(1);
		OpenFolder();
		ClickOn(ResetAt);
		Assert.True(Shown(folder, "_ConfirmationObject"));
		Assert.False(Shown(folder, "_ContinueGameButton"));
		// No hides the prompt, brings Continue back and leaves the file in place.
		ClickOn(NoAt);
		Assert.False(Shown(folder, "_ConfirmationObject"));
		Assert.True(Shown(folder, "_ContinueGameButton"));
		Assert.True(File.Exists(Path.Combine(SaveFolder, "User1.ow")));
		ClickOn(ResetAt);
		// Yes deletes the file, and the folder falls back to the empty slot's buttons.
		ClickOn(YesAt);
		Assert.False(File.Exists(Path.Combine(SaveFolder, "User1.ow")));
		Assert.True(Shown(folder, "_NewGameButton"));
		Assert.False(Shown(folder, "_ResetButton"));
	}

	[Fact]
	public void Job07_AfterTheIntroATransitionLinePlaysAndTheHouseLoads()
	{
		PersistentData.Instance.SetSaveFile(1);
		PersistentData.Instance.StoryProgress = LinearStoryProgress.IntroVOComplete;
		MakeRoom();
		Frames();
		// HandleProgress is called by hand after one frame, so the waits below count from this
		// call.
		Room.HandleProgress();
		// At 1.5 seconds the first transition line is playing and the house is not yet loaded;
		// three seconds later it is.
		EngineHost.Run(1.5f);
		Assert.Equal(ToHouse[0], Voice.clip);
		Assert.NotEqual("House", EngineHost.ActiveScene);
		EngineHost.Run(3f);
		Assert.Equal("House", EngineHost.ActiveScene);
		Assert.Equal(1, SlotFile(1).GetProperty("LastIntroVO").GetInt32());
	}

	[Fact]
	public void Job07_SecondInterrogationAfterTheBathroomScareSavesAndGoesToTheHouse()
	{
		PersistentData.Instance.SetSaveFile(1);
		PersistentData.Instance.StoryProgress = LinearStoryProgress.PostBathroomScare;
		MakeRoom();
		Frames();
		Room.HandleProgress();
		// PostBathroomScare starts Second[0] at once, then Second[1] follows, and the slot is
		// saved as SecondInterrogationComplete before the house shows.
		Assert.Equal(Second[0], Voice.clip);
		EngineHost.Run(1.5f);
		Assert.Equal(Second[1], Voice.clip);
		Assert.NotEqual("House", EngineHost.ActiveScene);
		EngineHost.Run(3f);
		Assert.Equal("House", EngineHost.ActiveScene);
		Assert.Equal("SecondInterrogationComplete", SlotFile(1).GetProperty("StoryProgress").GetString());
	}

	[Fact]
	public void Job09_TheUnlockTVOpensTheShopWhereBuyingFailsUnpaidAndAppReturns()
	{
		IAPVisual shop = OpenShop();
		Assert.False(TV.activeSelf);
		UnityEngine.Purchasing.ProductMetadata store = IAPManager.Instance.GetProduct(ProductId).metadata;
		Assert.Equal(store.localizedTitle, ((TMPro.TextMeshPro)Field(shop, "_TitleText")).text);
		Assert.Equal(store.localizedDescription, ((TMPro.TextMeshPro)Field(shop, "_DescriptionText")).text);
		Assert.Equal(store.localizedPriceString, ((TMPro.TextMeshPro)Field(shop, "_PriceText")).text);
		// Clicking the panel tries the purchase; with the product not owned, the panel stays
		// Unpurchased.
		ClickOn(shop.transform.position);
		Frames();
		Assert.Equal(IAPVisual.State.Unpurchased, shop.CurrentState);
		Assert.False(IAPManager.Instance.HasPurchasedProduct(ProductId));
		// App closes the shop: the TV shows again, the camera parent leaves the spot at z=-30 for
		// the origin, and the panel is gone.
		Press("App");
		Assert.True(TV.activeSelf);
		Assert.True(Near(Vector3.zero, CameraParent.transform.position));
		Assert.Null(Object.FindObjectOfType<IAPVisual>());
	}

	[Fact]
	public void Job09_AnOwnedPurchaseClosesTheShopAndHidesTheTV()
	{
		IAPVisual shop = OpenShop();
		// The product is marked owned before the click, so the purchase goes through and the TV
		// stays hidden.
		EngineHost.MarkProductOwned(ProductId);
		ClickOn(shop.transform.position);
		Frames();
		Assert.True(Near(Vector3.zero, CameraParent.transform.position));
		Assert.False(TV.activeSelf);
		Assert.Null(Object.FindObjectOfType<IAPVisual>());
	}

	[Fact]
	public void Job08_SwipingTheCaseFilePageCompletesTheTutorialAndGoesToTheHouse()
	{
		InterrogationRoom_SelectableObject caseFile = StartTutorial();
		ClickOn(caseFile.transform.position);
		EngineHost.Run(1.6f);
		Assert.Equal(InterrogationRoom_SelectableObject.State.Selected, caseFile.CurrentState);
		// A swipe from x=0.8 to 0.3 moves left while the file is held. The slot records
		// TutorialComplete at once, and six seconds later progress reads IntroVOComplete with the
		// house loaded.
		Swipe(new Vector2(0.8f, 0.5f), new Vector2(0.3f, 0.5f));
		Assert.Equal("TutorialComplete", SlotFile(0).GetProperty("StoryProgress").GetString());
		EngineHost.Run(6f);
		Assert.Equal(LinearStoryProgress.IntroVOComplete, PersistentData.Instance.StoryProgress);
		Assert.Equal("House", EngineHost.ActiveScene);
	}

	[Fact]
	public void Job08_APageTurnsOnlyOnALeftSwipeOfTheHeldFile()
	{
		InterrogationRoom_SelectableObject caseFile = StartTutorial();
		// This left swipe comes before the file is held, and the later swipe goes right, so
		// neither turns the page and progress stays None.
		Swipe(new Vector2(0.8f, 0.5f), new Vector2(0.3f, 0.5f));
		ClickOn(caseFile.transform.position);
		EngineHost.Run(1.6f);
		Swipe(new Vector2(0.3f, 0.5f), new Vector2(0.8f, 0.5f));
		EngineHost.Run(3f);
		Assert.Equal(LinearStoryProgress.None, PersistentData.Instance.StoryProgress);
		Assert.NotEqual("House", EngineHost.ActiveScene);
	}

	/// <summary>A new slot's interrogation, run until the tutorial shows the case file.</summary>
	InterrogationRoom_SelectableObject StartTutorial()
	{
		// Slot 0 is chosen without setting progress, so HandleProgress plays the opening
		// interrogation through to the tutorial.
		PersistentData.Instance.SetSaveFile(0);
		MakeRoom();
		Make<ControllerSwipe>("Swipe");
		// The case file hangs under the inactive Tutorial, so it stays hidden until the tutorial
		// shows.
		InterrogationRoom_SelectableObject caseFile = MakePickUp("CaseFile", new Vector3(0f, 0.5f, 2f), new Vector3(0f, 1f, 1f), Tutorial.transform);
		InterrogationRoom_File file = caseFile.gameObject.AddComponent<InterrogationRoom_File>();
		Set(file, "_SelectableObject", caseFile);
		Set(file, "_FileAnimation", FolderAnimation(caseFile.gameObject));
		Frames();
		Room.HandleProgress();
		// The tutorial must be showing 1.2 seconds after HandleProgress.
		EngineHost.Run(1.2f);
		Assert.True(Tutorial.activeSelf);
		return caseFile;
	}

	static void Swipe(Vector2 inFrom, Vector2 inTo)
	{
		// Holds the touch at inFrom for a frame and at inTo for a frame, then releases it and runs
		// one more frame so the swipe ends.
		EngineHost.Touching = true;
		EngineHost.TouchPos = inFrom;
		Frames();
		EngineHost.TouchPos = inTo;
		Frames();
		EngineHost.Touching = false;
		Frames();
	}
}
