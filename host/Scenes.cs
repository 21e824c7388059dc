// The scenes and prefabs, built in code since scene files are not written: each component is the
// game's own class, its [SerializeField] fields set as the scene would hold them.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Builds every scene and prefab in code. Register must run before any scene loads, because it
/// fills the prefab fields the scene builders read and maps each scene name to its builder.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Registered with BuildLogoIntro, and the scene Program loads at start.
	/// </summary>
	public const string First = "LogoIntro";
	/// <summary>
	/// One id passed to IAPVisual, InterrogationRoom_Player and Player, so all three ask the store
	/// about the same product.
	/// </summary>
	const string ProductId = "unlockfullgame";

	/// <summary>
	/// Every object Make creates is stored here under its name, and a later object with the same
	/// name replaces the earlier entry. "Camera", "FadeToBlack", "Player" and "InspectionPoint" are
	/// each made more than once, so Find's fallback returns the newest of them.
	/// </summary>
	static readonly Dictionary<string, GameObject> _Named = new Dictionary<string, GameObject>();
	/// <summary>
	/// Set by BuildInterrogationRoom. After that scene unloads it still holds the destroyed
	/// component until the room is built again.
	/// </summary>
	static SimpleControllerOrientation _MenuRay;
	/// <summary>
	/// These prefab references are set once in BuildPrefabs. They stay valid across scene loads
	/// because their root is kept with DontDestroyOnLoad.
	/// </summary>
	static GameObject _IAPScenePrefab;
	static GameObject _BlackoutSpherePrefab;
	static InventoryInterface _InventoryPrefab;
	static InventoryMenuItemSelectedInterface _SelectedMenuItemPrefab;
	static GameObject _SinkHandlePrefab;

	public static void Register()
	{
		// Runs first because each builder reads the prefab fields when its scene loads.
		BuildPrefabs();
		EngineHost.RegisterScene(First, BuildLogoIntro);
		EngineHost.RegisterScene("InterrogationRoom", BuildInterrogationRoom);
		EngineHost.RegisterScene("House", BuildHouse);
		EngineHost.RegisterScene("Credits", BuildCredits);
	}

	/// <summary>
	/// An active object by name, else one the scenes built (such as a hidden waypoint).
	/// </summary>
	public static GameObject Find(string inName)
	{
		// GameObject.Find only sees active objects, so hidden ones such as highlights and waypoint
		// markers are looked up in _Named next.
		GameObject found = GameObject.Find(inName);
		GameObject built;
		// The `built != null` test uses Unity's overloaded equality. An entry whose object was
		// destroyed by a scene change is skipped, and Find returns null for it.
		if (found == null && _Named.TryGetValue(inName, out built) && built != null)
		{
			found = built;
		}
		return found;
	}

	/// <summary>
	/// The ray the game reads now: the house player's current ray giver, else the menu's.
	/// </summary>
	public static IRayGiver RayGiver()
	{
		// A current player that has a ray giver wins, even when the menu interactor is also alive.
		Player player = GameInstance.Instance.CurrentPlayer;
		if (player != null && player.RayGiver != null)
		{
			return player.RayGiver;
		}
		// The ternary turns a destroyed Unity object, which only compares equal to null through
		// Unity's operator, into a real null. Program.Look's interface null check can then catch
		// it.
		return _MenuRay != null ? _MenuRay : null;
	}

	/// <summary>
	/// Creates a named object with a local position and a uniform scale, and optionally a
	/// BoxCollider. It records the object in _Named. For example, Make("IAPVisual", parent, 0, 0,
	/// 0, 0.5f, true) gives local scale (0.5, 0.5, 0.5) and a box collider.
	/// </summary>
	static GameObject Make(string inName, Transform inParent = null, float inX = 0f, float inY = 0f, float inZ = 0f, float inScale = 1f, bool inCollider = false)
	{
		GameObject made = new GameObject(inName);
		if (inParent != null)
		{
			// Passing false keeps the values below as local to the parent instead of converting
			// them from world space.
			made.transform.SetParent(inParent, false);
		}
		made.transform.localPosition = new Vector3(inX, inY, inZ);
		made.transform.localScale = new Vector3(inScale, inScale, inScale);
		if (inCollider)
		{
			made.AddComponent<BoxCollider>();
		}
		_Named[inName] = made;
		return made;
	}

	/// <summary>
	/// The object is made inactive at once, so GameObject.Find cannot see it. Scenes.Find still
	/// reaches it through _Named.
	/// </summary>
	static GameObject Hidden(string inName, Transform inParent)
	{
		GameObject hidden = Make(inName, inParent);
		hidden.SetActive(false);
		return hidden;
	}

	/// <summary>
	/// Adds a component and sets its fields from name, value pairs.
	/// </summary>
	static T Add<T>(GameObject inObject, params object[] inFields) where T : Component
	{
		// The fields come as name, value pairs. The name at each even index must be a string, and
		// an odd-length list throws at its last name when reading inFields[i + 1].
		T component = inObject.AddComponent<T>();
		for (int i = 0; i < inFields.Length; i += 2)
		{
			EngineHost.Set(component, (string)inFields[i], inFields[i + 1]);
		}
		return component;
	}

	static AudioSource Audio(GameObject inObject)
	{
		return inObject.AddComponent<AudioSource>();
	}

	static TextMeshPro Text(GameObject inObject, string inText)
	{
		TextMeshPro text = inObject.AddComponent<TextMeshPro>();
		text.text = inText;
		return text;
	}

	/// <summary>
	/// Each clip is half a second long and is added under its own name, so the component can play
	/// it by that name.
	/// </summary>
	static Animation Animations(GameObject inObject, params string[] inNames)
	{
		Animation animation = inObject.AddComponent<Animation>();
		foreach (string name in inNames)
		{
			animation.AddClip(EngineHost.MakeAnimationClip(name, 0.5f), name);
		}
		return animation;
	}

	/// <summary>
	/// Clip names are numbered from 1, one per length. Clips("SecondInterrogation", 7f, 6f) yields
	/// SecondInterrogation1 and SecondInterrogation2. With no lengths the list is empty.
	/// </summary>
	static List<AudioClip> Clips(string inName, params float[] inLengths)
	{
		List<AudioClip> clips = new List<AudioClip>();
		for (int i = 0; i < inLengths.Length; ++i)
		{
			clips.Add(EngineHost.MakeAudioClip(inName + (i + 1), inLengths[i]));
		}
		return clips;
	}

	/// <summary>
	/// Prefabs sit active under an inactive root kept across scenes, so they run nothing while a
	/// copy (Instantiate keeps activeSelf) comes alive.
	/// </summary>
	static void BuildPrefabs()
	{
		Transform root = Make("Prefabs").transform;
		// The root is deactivated before any prefab is added under it, so no prefab component
		// becomes active while it is being built.
		root.gameObject.SetActive(false);
		// Keeps the root, and with it every prefab field of this class, alive through LoadScene.
		Object.DontDestroyOnLoad(root.gameObject);

		GameObject iapScene = Make("IAPScene", root);
		// The visual has half scale and its own box collider, and that collider is passed on as
		// _SelectedCollider.
		GameObject iapVisual = Make("IAPVisual", iapScene.transform, 0f, 0f, 0f, 0.5f, true);
		Add<IAPVisual>(iapVisual, "_ProductName", ProductId, "_OffsetFromPlayer", 1.5f,
			"_TitleText", Text(Make("IAPTitle", iapVisual.transform), string.Empty),
			"_DescriptionText", Text(Make("IAPDescription", iapVisual.transform), string.Empty),
			"_PriceText", Text(Make("IAPPrice", iapVisual.transform), string.Empty),
			"_OnSelectionObject", Hidden("IAPHighlight", iapVisual.transform),
			"_OwnedGameObject", Hidden("IAPOwned", iapVisual.transform),
			"_SelectedCollider", iapVisual.GetComponent<Collider>());
		// The prefab stored is the outer IAPScene object, not the IAPVisual child that carries the
		// component.
		_IAPScenePrefab = iapScene;

		// The blackout sphere prefab is a bare object with no components.
		_BlackoutSpherePrefab = Make("InspectionBlackoutSphere", root);

		GameObject inventory = Make("InventoryInterface", root);
		_InventoryPrefab = Add<InventoryInterface>(inventory, "_InventoryObjectsParent", Make("InventoryObjects", inventory.transform),
			"_InventoryWheelRadius", 3f);

		GameObject selected = Make("InventoryMenuItemSelectedInterface", root);
		_SelectedMenuItemPrefab = Add<InventoryMenuItemSelectedInterface>(selected,
			"_InventoryMenuItemTransform", Make("ItemSpot", selected.transform, -0.3f, 0f, 0f).transform,
			"_NoDescriptionInventoryMenuItemTransform", Make("ItemSpotNoDescription", selected.transform).transform,
			"_Label", Text(Make("ItemLabel", selected.transform, 0f, 0.3f, 0f), string.Empty),
			"_Description", Text(Make("ItemDescription", selected.transform, 0.3f, 0f, 0f), string.Empty));

		// Both entries are registered as assets under their own names. SinkHandleInventoryItem is
		// the name the sink handle below refers to.
		MenuItem(root, "FlashlightInventoryItem");
		MenuItem(root, "SinkHandleInventoryItem");

		// The sink handle lying in the house, spawned by its ObjectStatePrefabSpawner where the
		// prefab's own position says.
		_SinkHandlePrefab = Make("SinkHandle", root, 1.5f, 1f, 5.5f, 0.3f, true);
		// _InInventoryPrefabName must equal the asset name registered by MenuItem. _WaypointName
		// must equal the name BuildHouse gives its second waypoint (i = 1 gives "Waypoint2").
		Add<SelectableInventoryItem>(_SinkHandlePrefab, "_InInventoryPrefabName", "SinkHandleInventoryItem",
			"_WaypointName", "Waypoint2",
			"_TapToAddText", Text(Make("TapToAdd", _SinkHandlePrefab.transform, 0f, -0.6f, 0f), "TapToAdd"),
			"_OnHighlightedGameObject", Hidden("SinkHandleHighlight", _SinkHandlePrefab.transform),
			"_ItemMesh", Make("SinkHandleMesh", _SinkHandlePrefab.transform));
	}

	/// <summary>
	/// An entry of the inventory wheel, loaded by name (Resources.Load).
	/// </summary>
	static void MenuItem(Transform inRoot, string inName)
	{
		// Each wheel entry has a 0.2 scale and a box collider. _ChildrenItems is an empty array
		// rather than null.
		GameObject item = Make(inName, inRoot, 0f, 0f, 0f, 0.2f, true);
		Add<InventoryMenuItem>(item, "_ObjectToRotate", Make(inName + "Mesh", item.transform), "_ChildrenItems", new GameObject[0]);
		EngineHost.RegisterAsset(inName, item);
	}

	/// <summary>
	/// The logo intro: the black overlay fades out, the doll giggles, and the overlay fades back to
	/// black before "InterrogationRoom" shows.
	/// </summary>
	static void BuildLogoIntro()
	{
		GameObject fadeToBlack = Make("FadeToBlack");
		GUITexture overlay = fadeToBlack.AddComponent<GUITexture>();
		// Alpha 1 makes the overlay start fully opaque black.
		overlay.color = new Color(0f, 0f, 0f, 1f);
		ScreenFadeManager fade = Add<ScreenFadeManager>(fadeToBlack, "_FadeTexture", overlay);
		fade.enabled = false;
		AudioSource giggle = Audio(Make("Giggle"));
		giggle.clip = EngineHost.MakeAudioClip("Giggle", 1f);
		AudioSource music = Audio(Make("LogoMusic"));
		music.clip = EngineHost.MakeAudioClip("LogoMusic", 12f);
		music.Play();
		// The field names are lowercase here because they must match LogoIntroManager's own fields
		// exactly.
		Add<LogoIntroManager>(Make("LogoIntro"), "fade", fade, "giggle", giggle, "music", music);
	}

	static void BuildInterrogationRoom()
	{
		GameObject rig = Make("CameraParent");
		// The camera sits at eye height 1.6 inside the rig passed as _CameraParent, and it is
		// tagged MainCamera.
		Make("Camera", rig.transform, 0f, 1.6f, 0f).tag = "MainCamera";
		GameObject menuInteractor = Make("MenuInteractor", rig.transform, 0.2f, 1.2f, 0.2f);
		// Scenes.RayGiver falls back to this component whenever no house player has a ray giver.
		_MenuRay = Add<SimpleControllerOrientation>(menuInteractor);
		// The cursor sits one unit ahead of the interactor along its local z axis.
		MeshRenderer cursor = Make("Cursor", menuInteractor.transform, 0f, 0f, 1f).AddComponent<MeshRenderer>();
		// One inspection point, at (0, 1.2, 0.7), is shared by the case file and all three save
		// slot folders.
		Transform inspection = Make("InspectionPoint", null, 0f, 1.2f, 0.7f).transform;

		GameObject playerObject = Make("Player");
		InterrogationRoom_Player player = Add<InterrogationRoom_Player>(playerObject, "_MenuInteractor", menuInteractor,
			"_CursorRenderer", cursor, "_CameraParent", rig, "_DefaultCameraLocation", Make("DefaultCameraLocation").transform,
			"_IAPSceneTransform", Make("IAPSceneLocation", null, 0f, 1.6f, -20f).transform, "_IAPScenePrefab", _IAPScenePrefab,
			"_UnlockGameProductID", ProductId);
		// Program.Swipe drives this ControllerSwipe through EngineHost's touch state.
		playerObject.AddComponent<ControllerSwipe>();

		GameObject television = Make("Television", null, 0f, 1.5f, 3f);
		GameObject hands = Make("Hands", null, 0f, 1f, 0.4f);
		hands.AddComponent<Animator>();
		GameObject roomObject = Make("InterrogationRoom");
		// The case file is made a child of this hidden hint, so the file stays inactive while the
		// hint is hidden.
		GameObject tutorial = Hidden("TutorialHint", roomObject.transform);
		// The clip counts per list are two, five, two and one, with the lengths given to Clips.
		InterrogationRoom room = Add<InterrogationRoom>(roomObject, "_AudioSource", Audio(Make("VoiceOver", roomObject.transform)),
			"_ThemeSource", Audio(Make("Theme", roomObject.transform)), "_RecorderSource", Audio(Make("Recorder", roomObject.transform)),
			"_TutorialObject", tutorial,
			"_TransitionToHouseClips", Clips("TransitionToHouse", 4f, 5f),
			"_FirstInterrogationSequence", Clips("FirstInterrogation", 6f, 5f, 8f, 6f, 4f),
			"_SecondInterrogationSequence", Clips("SecondInterrogation", 7f, 6f),
			"_LastInterrogationSequence", Clips("LastInterrogation", 6f),
			"_FadeToBlack", Make("FadeToBlack").AddComponent<GUITexture>(), "_HandsToAnims", hands,
			"_FlashingRecorderCube", Hidden("RecorderLight", roomObject.transform), "_Television", television);

		StartMenu menu = Add<StartMenu>(Make("StartMenu"), "_RoomScript", room);
		// Three slots, indexed 0 to 2. Each folder becomes a child of the StartMenu object.
		for (int i = 0; i < 3; ++i)
		{
			SaveSlot(i, menu, inspection, television);
		}

		GameObject caseFile = Make("CaseFile", tutorial.transform, 0.8f, 0.8f, 0.5f, 0.3f, true);
		// The file's own collider is the only one in the list of colliders to disable while it is
		// selected.
		InterrogationRoom_SelectableObject fileSelectable = Add<InterrogationRoom_SelectableObject>(caseFile,
			"_InspectionTransform", inspection, "_CollidersToDisableWhenSelected", new List<Collider> { caseFile.GetComponent<Collider>() });
		Add<InterrogationRoom_File>(caseFile, "_SelectableObject", fileSelectable, "_FileAnimation", Animations(caseFile, "FolderOpen", "FolderClose"));

		GameObject unlockTV = Make("UnlockTV", null, 1.5f, 1.5f, 2.5f);
		GameObject unlockButton = Make("UnlockFullGame", unlockTV.transform, 0f, 0f, 0f, 0.5f, true);
		Text(unlockButton, "UnlockFullGame");
		GameObject staticScreen = Make("TVStatic", unlockTV.transform);
		staticScreen.AddComponent<MeshRenderer>();
		// The 2 by 2 grid gives AnimateSpriteSheet four frames. The static screen carries the
		// MeshRenderer that AnimateSpriteSheet.Start reads, and it also holds the TV audio source.
		Add<InterrogationRoomUnlockFullGameButton>(unlockButton, "_Player", player,
			"_HighlightGameObject", Make("TVHighlight", unlockTV.transform), "_MagnifyingGlass", Hidden("MagnifyingGlass", unlockTV.transform),
			"_AnimatedSpriteSheet", Add<AnimateSpriteSheet>(staticScreen, "_Columns", 2, "_Rows", 2), "_TVAudioSource", Audio(staticScreen));
		// Set last because the player component was added before the unlock TV existed.
		EngineHost.Set(player, "_UnlockGameTV", unlockTV);
	}

	/// <summary>
	/// A save slot folder on the desk with its buttons, which show once the folder is picked up.
	/// </summary>
	static void SaveSlot(int inIndex, StartMenu inMenu, Transform inInspection, GameObject inTelevision)
	{
		// Names count from 1 while _SaveSlotIndex keeps the 0-based index, so index 0 gives
		// "SaveSlot1" and "NewGame1".
		string slot = (inIndex + 1).ToString();
		// x = -0.6 + 0.6 × index puts the three folders at -0.6, 0 and 0.6.
		GameObject folder = Make("SaveSlot" + slot, inMenu.transform, -0.6f + 0.6f * inIndex, 0.8f, 1.2f, 0.3f, true);
		Add<InterrogationRoom_SelectableObject>(folder, "_InspectionTransform", inInspection,
			"_CollidersToDisableWhenSelected", new List<Collider> { folder.GetComponent<Collider>() });
		SaveSlotFolder saveSlot = folder.AddComponent<SaveSlotFolder>();
		GameObject walkOrBlink = Make("WalkOrTeleport" + slot, folder.transform);
		GameObject confirmation = Make("ConfirmReset" + slot, folder.transform);
		GameObject walkSelection = Make("WalkChosen" + slot, walkOrBlink.transform);
		GameObject blinkSelection = Make("TeleportChosen" + slot, walkOrBlink.transform);

		// Each button is at local z -0.6 with scale 0.5 and a collider. Its hidden highlight is
		// created first under it, which is why GetChild(0) below returns the highlight.
		System.Func<string, Transform, float, float, GameObject> button = (inName, inParent, inX, inY) =>
		{
			GameObject made = Make(inName + slot, inParent, inX, inY, -0.6f, 0.5f, true);
			Hidden(inName + "Highlight" + slot, made.transform);
			return made;
		};
		// NewGame and Continue share the same spot, (-0.5, 0.5).
		GameObject newGame = button("NewGame", folder.transform, -0.5f, 0.5f);
		Add<NewGameButton>(newGame, "_SaveSlot", saveSlot, "_OnHighlightedObject", newGame.transform.GetChild(0).gameObject);
		GameObject continueGame = button("Continue", folder.transform, -0.5f, 0.5f);
		Add<ContinueGameButton>(continueGame, "_SaveSlot", saveSlot, "_OnHighlightedObject", continueGame.transform.GetChild(0).gameObject);
		GameObject reset = button("Reset", folder.transform, 0.5f, 0.5f);
		Add<ResetGameButton>(reset, "_SaveSlot", saveSlot, "_OnHighlightedObject", reset.transform.GetChild(0).gameObject);
		GameObject yes = button("Yes", confirmation.transform, -0.5f, 0f);
		Add<YesButton>(yes, "_SaveSlot", saveSlot, "_OnHighlightedObject", yes.transform.GetChild(0).gameObject);
		GameObject no = button("No", confirmation.transform, 0.5f, 0f);
		Add<NoButton>(no, "_SaveSlot", saveSlot, "_OnHighlightedObject", no.transform.GetChild(0).gameObject);
		GameObject walk = button("Walk", walkOrBlink.transform, -0.5f, -0.5f);
		Add<MovementStyleButton>(walk, "_SaveSlot", saveSlot, "_OnHighlightedObject", walk.transform.GetChild(0).gameObject, "_WalksToWaypoints", true);
		GameObject teleport = button("Teleport", walkOrBlink.transform, 0.5f, -0.5f);
		Add<MovementStyleButton>(teleport, "_SaveSlot", saveSlot, "_OnHighlightedObject", teleport.transform.GetChild(0).gameObject, "_WalksToWaypoints", false);
		// Hidden only after its Yes and No buttons are made under it, so both start hidden with
		// it. The walk or teleport group stays active.
		confirmation.SetActive(false);

		// These are set after every button exists, because SaveSlotFolder holds references to
		// buttons that were made after it.
		EngineHost.Set(saveSlot, "_NewGameButton", newGame);
		EngineHost.Set(saveSlot, "_ResetButton", reset);
		EngineHost.Set(saveSlot, "_ContinueGameButton", continueGame);
		EngineHost.Set(saveSlot, "_WalkOrBlinkObject", walkOrBlink);
		EngineHost.Set(saveSlot, "_ConfirmationObject", confirmation);
		EngineHost.Set(saveSlot, "_WalkSelection", walkSelection);
		EngineHost.Set(saveSlot, "_BlinkSelection", blinkSelection);
		EngineHost.Set(saveSlot, "_FolderAnimation", Animations(folder, "FolderOpen", "FolderClose"));
		EngineHost.Set(saveSlot, "_Television", inTelevision);
		EngineHost.Set(saveSlot, "_SaveSlotIndex", inIndex);
		EngineHost.Set(saveSlot, "_StartMenu", inMenu);
	}

	static void BuildHouse()
	{
		GameObject floor = Make("Floor", null, 0f, -1.5f, 0f, 1f, true);
		// Overwrites Make's uniform scale with a flat 40 by 40 floor.
		floor.transform.localScale = new Vector3(40f, 1f, 40f);
		List<Waypoint> waypoints = new List<Waypoint>();
		// The values are x, z pairs: Waypoint1 at (0, 0), Waypoint2 at (0, 4) and Waypoint3 at (4,
		// 4).
		float[] spots = { 0f, 0f, 0f, 4f, 4f, 4f };
		for (int i = 0; i < 3; ++i)
		{
			GameObject point = Make("Waypoint" + (i + 1), null, spots[2 * i], 0f, spots[2 * i + 1], 0.5f, true);
			waypoints.Add(Add<Waypoint>(point, "_HighlightGameObject", Hidden("Waypoint" + (i + 1) + "Highlight", point.transform)));
		}
		// The links form a chain 1–2–3, listed from both ends. Waypoints 1 and 3 are not linked
		// directly.
		EngineHost.Set(waypoints[0], "_ConnectedWaypoints", new List<Waypoint> { waypoints[1] });
		EngineHost.Set(waypoints[1], "_ConnectedWaypoints", new List<Waypoint> { waypoints[0], waypoints[2] });
		EngineHost.Set(waypoints[2], "_ConnectedWaypoints", new List<Waypoint> { waypoints[1] });
		Add<WaypointActivator>(floor, "_Waypoints", waypoints);

		// The inventory room lies far off at z 50, which matches the InventorySpawnPoint at (0, 2,
		// 50) given to Player.
		GameObject inventoryRoom = Make("InventoryRoom", null, 0f, 0f, 50f);
		Add<InventoryRoom>(inventoryRoom, "_PlayerPosition", Make("InventoryPlayerPosition", inventoryRoom.transform).transform,
			"_SelectedMenuItemPrefab", _SelectedMenuItemPrefab);

		GameObject playerObject = Make("Player");
		playerObject.tag = "Player";
		Audio(playerObject);
		playerObject.AddComponent<ControllerSwipe>();
		Transform player = playerObject.transform;
		Make("Camera", player).tag = "MainCamera";
		// The flashlight, puzzle interactor and inventory interactor share one local offset under
		// the player, and each has its own SimpleControllerOrientation.
		GameObject flashlight = Make("Flashlight", player, 0.2f, -0.5f, 0.2f);
		flashlight.AddComponent<SimpleControllerOrientation>();
		// The mixed casing of "flashlightSFX" and "fadetoBlack" must match Flashlight's own field
		// names.
		Add<Flashlight>(flashlight, "flashlightSFX", Audio(flashlight), "_flickerClip", EngineHost.MakeAudioClip("FlashlightFlicker", 1f),
			"_offClip", EngineHost.MakeAudioClip("FlashlightOff", 0.3f), "_switchClip", EngineHost.MakeAudioClip("FlashlightOn", 0.3f),
			"_Light", flashlight.AddComponent<Light>(), "_LightShaft", Make("LightShaft", flashlight.transform),
			"fadetoBlack", Make("FadeToBlack").AddComponent<GUITexture>());
		GameObject puzzleInteractor = Make("PuzzleInteractor", player, 0.2f, -0.5f, 0.2f);
		puzzleInteractor.AddComponent<SimpleControllerOrientation>();
		GameObject puzzleCursor = Make("PuzzleCursor", puzzleInteractor.transform, 0f, 0f, 1f);
		GameObject inventoryInteractor = Make("InventoryInteractor", player, 0.2f, -0.5f, 0.2f);
		inventoryInteractor.AddComponent<SimpleControllerOrientation>();
		GameObject subtitles = Make("Subtitles");
		// The raycast mask of -1 sets every bit, so every layer is included. There is one player
		// height, at y 2.
		Add<Player>(playerObject, "_StartWaypoint", waypoints[0], "_Ambience", EngineHost.MakeAudioClip("Ambience", 60f),
			"_SubtitleManager", Add<SubtitleManager>(subtitles, "_SubtitleText", Text(Make("SubtitleText", subtitles.transform), string.Empty)),
			"_InspectionPoint", Make("InspectionPoint", player, 0f, -0.2f, 1f).transform,
			"_InventoryItemInspectionPoint", Make("InventoryItemInspectionPoint", player, 0f, -0.3f, 0.8f).transform,
			"_InspectionBlackoutSphereSpawnTransform", Make("BlackoutSphereSpawn", player).transform,
			"_InspectionBlackoutSpherePrefab", _BlackoutSpherePrefab, "_Flashlight", flashlight,
			"_PuzzleInteractor", puzzleInteractor, "_PuzzleInteractorCursor", puzzleCursor,
			"_InventoryInteractor", inventoryInteractor, "_PuzzleCursorRender", puzzleCursor.AddComponent<MeshRenderer>(),
			"_InventorySpawnPoint", Make("InventorySpawnPoint", null, 0f, 2f, 50f).transform, "_InventoryPrefab", _InventoryPrefab,
			"_InspectionLight", Make("InspectionLight", player).AddComponent<Light>(),
			"_InspectionSubtitleSpawnPoint", Make("InspectionSubtitleSpawnPoint", player, 0f, -0.5f, 1f).transform,
			"_RaycastMask", (LayerMask)(-1), "_NonSpatializedSource", Audio(Make("NonSpatializedAudio", player)),
			"_GoToInventoryClip", EngineHost.MakeAudioClip("GoToInventory", 1f), "_ComeFromInventoryClip", EngineHost.MakeAudioClip("ComeFromInventory", 1f),
			"_PuzzleWinClip", EngineHost.MakeAudioClip("PuzzleWin", 2f), "_AddToInventoryClip", EngineHost.MakeAudioClip("AddToInventory", 1f),
			"_PlayerHeights", new Transform[] { Make("PlayerHeight", null, 0f, 2f, 0f).transform },
			"_IAPScenePrefab", _IAPScenePrefab, "_IAPSceneTransform", Make("IAPSceneLocation", null, 0f, 0f, -30f).transform,
			"_IAPProductID", ProductId);

		// The spawner gets the sink handle prefab from the inactive root. The spawned handle's
		// position comes from the prefab, (1.5, 1, 5.5).
		Add<ObjectStatePrefabSpawner>(Make("SinkHandleSpawner"), "_ToSpawn", _SinkHandlePrefab, "UniqueName", "SinkHandleSpawner");

		GameObject jewelBox = Make("JewelBox", null, 4.5f, 1f, 5.5f, 0.4f, true);
		// The box is tied to waypoints[2], which is Waypoint3 at (4, 0, 4). Its original location
		// marker sits at the box's own position.
		Add<SelectableObject>(jewelBox, "_UniqueName", "JewelBox", "_AssociatedWaypoint", waypoints[2],
			"_OriginalLocation", Make("JewelBoxSpot", null, 4.5f, 1f, 5.5f).transform,
			"_OnHighlightedInWorldObject", Hidden("JewelBoxHighlight", jewelBox.transform),
			"_OnInUseCollidersToDisable", new List<Collider> { jewelBox.GetComponent<Collider>() }, "_UseOriginalScaleOnInspection", true);
	}

	static void BuildCredits()
	{
		Make("Camera", null, 0f, 1.6f, 0f).tag = "MainCamera";
		string[] lines = { "Design", "Programming", "Art", "Sound", "Thanks for playing" };
		for (int i = 0; i < lines.Length; ++i)
		{
			// The y value is 2.5 − 0.3 × i, so the lines stand at 2.5, 2.2, 1.9, 1.6 and 1.3.
			GameObject name = Make("CreditsName" + (i + 1), null, 0f, 2.5f - 0.3f * i, 3f);
			Text(name, lines[i]);
			name.AddComponent<CreditsName>();
		}
	}
}
