using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The "House" scene's player rig built in code, as the scene file would hold it, for the house tests.
/// Build() makes the objects but steps no frame: add your own objects, then step.
/// </summary>
public static class House
{
	/// <summary>The parts of the built rig.</summary>
	public sealed class Rig
	{
		/// <summary>The Player (tagged "Player"), its Awake already run.</summary>
		public Player Player;
		/// <summary>The flashlight object: Flashlight and the ray giver used while stationary.</summary>
		public Flashlight Flashlight;
		/// <summary>The flashlight's Light.</summary>
		public Light FlashlightLight;
		/// <summary>The flashlight's light shaft object.</summary>
		public GameObject LightShaft;
		/// <summary>The flashlight's black overlay.</summary>
		public GUITexture FadeToBlack;
		/// <summary>The puzzle interactor (ray giver while examining), off until an inspection.</summary>
		public GameObject PuzzleInteractor;
		/// <summary>The puzzle interactor's cursor.</summary>
		public GameObject Cursor;
		/// <summary>The inventory interactor (ray giver inside the inventory room).</summary>
		public GameObject InventoryInteractor;
		/// <summary>The head camera, tagged "MainCamera".</summary>
		public GameObject Camera;
		/// <summary>The player's SubtitleManager.</summary>
		public SubtitleManager Subtitles;
		/// <summary>The subtitle's TextMeshPro.</summary>
		public TextMeshPro SubtitleText;
		/// <summary>Where examined objects go.</summary>
		public Transform InspectionPoint;
		/// <summary>Where picked-up inventory items go.</summary>
		public Transform InventoryItemInspectionPoint;
		/// <summary>The player's non-spatialized audio source (inventory, puzzle win sounds).</summary>
		public AudioSource NonSpatializedSource;
		/// <summary>The inventory room (hides itself on its Start).</summary>
		public InventoryRoom InventoryRoom;
		/// <summary>The inventory wheel's spawn point.</summary>
		public Transform InventorySpawnPoint;
		/// <summary>The shop room's parent transform.</summary>
		public Transform IAPSceneTransform;
		/// <summary>The WaypointActivator: a floor box under the waypoints that the ray must hit.</summary>
		public WaypointActivator Activator;
		/// <summary>The activator's waypoint list (live); A, B, C at z = 0, 4, 8 linked A-B-C, in Bedroom, Hallway, Bathroom; start A.</summary>
		public List<Waypoint> Waypoints;
		/// <summary>An inactive root: objects under it are prefabs (never run; Instantiate copies run).</summary>
		public Transform Prefabs;

		/// <summary>The waypoint of that name.</summary>
		public Waypoint this[string inName]
		{
			get { return Waypoints.Find(w => w.name == inName); }
		}
	}

	/// <summary>
	/// Builds the rig: prefabs root, Player with flashlight, interactors, camera, subtitles and inspection
	/// points, the inventory room with the inventory prefabs and a "FlashlightInventoryItem" asset, and the
	/// WaypointActivator with waypoints A-B-C. Steps no frame.
	/// </summary>
	public static Rig Build()
	{
		Rig rig = new Rig();
		rig.Prefabs = new GameObject("Prefabs").transform;
		rig.Prefabs.gameObject.SetActive(false);

		GameObject sphere = Object(rig.Prefabs, "BlackoutSphere", Vector3.zero);
		GameObject wheelObject = Object(rig.Prefabs, "InventoryWheel", Vector3.zero);
		InventoryInterface wheel = Add<InventoryInterface>(wheelObject, "_InventoryObjectsParent", Object(wheelObject.transform, "Items", Vector3.zero),
			"_InventoryObjectType", InventoryMenuItem.Type.Primary, "_InventoryWheelRadius", 2f);
		MenuItem(rig, "FlashlightInventoryItem", "");
		GameObject shop = Object(rig.Prefabs, "IAPRoom", Vector3.zero);
		GameObject panel = Object(rig.Prefabs, "SelectedItemPanel", Vector3.zero);
		InventoryMenuItemSelectedInterface panelPart = Add<InventoryMenuItemSelectedInterface>(panel,
			"_InventoryMenuItemTransform", Object(panel.transform, "ItemAnchor", Vector3.zero).transform,
			"_NoDescriptionInventoryMenuItemTransform", Object(panel.transform, "NoDescAnchor", Vector3.zero).transform,
			"_Label", Object(panel.transform, "Label", Vector3.zero).AddComponent<TextMeshPro>(),
			"_Description", Object(panel.transform, "Description", Vector3.zero).AddComponent<TextMeshPro>());

		GameObject player = new GameObject("Player");
		player.SetActive(false);
		player.tag = "Player";
		rig.Camera = Object(player.transform, "Head", Vector3.zero);
		rig.Camera.tag = "MainCamera";
		rig.FlashlightLight = Object(player.transform, "Flashlight", Vector3.zero).AddComponent<Light>();
		GameObject flashlight = rig.FlashlightLight.gameObject;
		flashlight.AddComponent<SimpleControllerOrientation>();
		rig.LightShaft = Object(flashlight.transform, "LightShaft", Vector3.zero);
		rig.FadeToBlack = Object(rig.Camera.transform, "FadeToBlack", Vector3.zero).AddComponent<GUITexture>();
		rig.Flashlight = Add<Flashlight>(flashlight, "flashlightSFX", flashlight.AddComponent<AudioSource>(),
			"_flickerClip", EngineHost.MakeAudioClip("Flicker", 1f), "_offClip", EngineHost.MakeAudioClip("Off", 0.3f),
			"_switchClip", EngineHost.MakeAudioClip("Switch", 0.3f), "_Light", rig.FlashlightLight,
			"_LightShaft", rig.LightShaft, "fadetoBlack", rig.FadeToBlack);
		rig.PuzzleInteractor = Object(player.transform, "PuzzleInteractor", Vector3.zero);
		rig.PuzzleInteractor.AddComponent<SimpleControllerOrientation>();
		rig.Cursor = Object(rig.PuzzleInteractor.transform, "Cursor", Vector3.forward);
		MeshRenderer cursorRender = rig.Cursor.AddComponent<MeshRenderer>();
		rig.InventoryInteractor = Object(player.transform, "InventoryInteractor", Vector3.zero);
		rig.InventoryInteractor.AddComponent<SimpleControllerOrientation>();
		GameObject subtitle = Object(player.transform, "Subtitles", Vector3.zero);
		rig.SubtitleText = Object(subtitle.transform, "Text", new Vector3(0f, 0f, 1.5f)).AddComponent<TextMeshPro>();
		rig.Subtitles = Add<SubtitleManager>(subtitle, "_SubtitleText", rig.SubtitleText);
		rig.InspectionPoint = Object(player.transform, "InspectionPoint", new Vector3(0f, 0f, 0.6f)).transform;
		rig.InventoryItemInspectionPoint = Object(player.transform, "ItemInspectionPoint", new Vector3(0f, 0f, 0.5f)).transform;
		rig.InventorySpawnPoint = Object(player.transform, "InventorySpawnPoint", new Vector3(0f, 0f, 0f)).transform;
		rig.IAPSceneTransform = new GameObject("IAPSceneTransform").transform;
		rig.IAPSceneTransform.position = new Vector3(100f, 0f, 100f);
		rig.NonSpatializedSource = player.AddComponent<AudioSource>();
		Transform height = new GameObject("PlayerHeight").transform;
		height.position = new Vector3(0f, 1.6f, 0f);
		rig.Player = player.AddComponent<Player>();
		SetAll(rig.Player, "_SubtitleManager", rig.Subtitles, "_InspectionPoint", rig.InspectionPoint,
			"_InventoryItemInspectionPoint", rig.InventoryItemInspectionPoint, "_InspectionBlackoutSphereSpawnTransform", player.transform,
			"_InspectionBlackoutSpherePrefab", sphere, "_Flashlight", flashlight, "_PuzzleInteractor", rig.PuzzleInteractor,
			"_PuzzleInteractorCursor", rig.Cursor, "_InventoryInteractor", rig.InventoryInteractor, "_PuzzleCursorRender", cursorRender,
			"_InventorySpawnPoint", rig.InventorySpawnPoint, "_InventoryPrefab", wheel,
			"_InspectionLight", Object(player.transform, "InspectionLight", Vector3.zero).AddComponent<Light>(),
			"_InspectionSubtitleSpawnPoint", rig.SubtitleText.transform, "_RaycastMask", (LayerMask)(-1),
			"_NonSpatializedSource", rig.NonSpatializedSource, "_GoToInventoryClip", EngineHost.MakeAudioClip("ToInventory", 0.5f),
			"_ComeFromInventoryClip", EngineHost.MakeAudioClip("FromInventory", 0.5f), "_PuzzleWinClip", EngineHost.MakeAudioClip("Win", 0.5f),
			"_AddToInventoryClip", EngineHost.MakeAudioClip("Add", 0.5f), "_PlayerHeights", new Transform[] { height },
			"_IAPScenePrefab", shop, "_IAPSceneTransform", rig.IAPSceneTransform);
		player.SetActive(true);

		GameObject room = Object(null, "InventoryRoom", new Vector3(50f, 0f, 50f));
		rig.InventoryRoom = Add<InventoryRoom>(room, "_PlayerPosition", Object(room.transform, "PlayerPosition", Vector3.zero).transform,
			"_SelectedMenuItemPrefab", panelPart);

		GameObject floor = Object(null, "WaypointActivator", new Vector3(0f, -1f, 0f));
		floor.transform.localScale = new Vector3(100f, 1f, 100f);
		floor.AddComponent<BoxCollider>();
		rig.Waypoints = new List<Waypoint>();
		rig.Activator = Add<WaypointActivator>(floor, "_Waypoints", rig.Waypoints);
		Waypoint a = AddWaypoint(rig, "A", new Vector3(0f, 0f, 0f), Waypoint.Room.Bedroom);
		Waypoint b = AddWaypoint(rig, "B", new Vector3(0f, 0f, 4f), Waypoint.Room.Hallway);
		Waypoint c = AddWaypoint(rig, "C", new Vector3(0f, 0f, 8f), Waypoint.Room.Bathroom);
		Link(a, b);
		Link(b, c);
		Set(rig.Player, "_StartWaypoint", a);
		return rig;
	}

	/// <summary>A new waypoint (with a unit BoxCollider) at a position, in a room, listed in the activator.</summary>
	public static Waypoint AddWaypoint(Rig inRig, string inName, Vector3 inPosition, Waypoint.Room inRoom)
	{
		GameObject go = Object(null, inName, inPosition);
		go.AddComponent<BoxCollider>();
		Waypoint waypoint = Add<Waypoint>(go, "_OwnerRoom", inRoom);
		inRig.Waypoints.Add(waypoint);
		return waypoint;
	}

	/// <summary>Connects two waypoints both ways.</summary>
	public static void Link(Waypoint inA, Waypoint inB)
	{
		inA.ConnectedWaypoints.Add(inB);
		inB.ConnectedWaypoints.Add(inA);
	}

	/// <summary>
	/// Adds a component to an object, setting the named fields (name, value pairs) before its Awake runs,
	/// as scene loading does. The object keeps its active state.
	/// </summary>
	public static T Add<T>(GameObject inObject, params object[] inFields) where T : Component
	{
		bool active = inObject.activeSelf;
		inObject.SetActive(false);
		T part = inObject.AddComponent<T>();
		SetAll(part, inFields);
		inObject.SetActive(active);
		return part;
	}

	/// <summary>A new object of that name under a parent (null for a root), at a local position.</summary>
	public static GameObject Object(Transform inParent, string inName, Vector3 inLocalPosition)
	{
		GameObject go = new GameObject(inName);
		if (inParent != null)
			go.transform.SetParent(inParent, false);
		go.transform.localPosition = inLocalPosition;
		return go;
	}

	/// <summary>
	/// An inventory menu item prefab (InventoryMenuItem of type Primary, with a child to rotate, a BoxCollider,
	/// scale 0.3, and inactive children of the given names) registered for Resources.Load under its name.
	/// </summary>
	public static InventoryMenuItem MenuItem(Rig inRig, string inName, string inDescriptionKey, params string[] inChildren)
	{
		GameObject go = Object(inRig.Prefabs, inName, Vector3.zero);
		go.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
		go.AddComponent<BoxCollider>();
		GameObject[] children = Array.ConvertAll(inChildren, n => Object(go.transform, n, Vector3.zero));
		foreach (GameObject child in children)
			child.SetActive(false);
		InventoryMenuItem item = Add<InventoryMenuItem>(go, "_ObjectToRotate", Object(go.transform, "Mesh", Vector3.zero),
			"_DescriptionKey", inDescriptionKey, "_ChildrenItems", children);
		EngineHost.RegisterAsset(inName, go);
		return item;
	}

	/// <summary>Turns the controller so the current ray giver's ray points at the target's position.</summary>
	public static void PointAt(Rig inRig, GameObject inTarget)
	{
		Vector3 from = inRig.Player.RayGiver != null ? inRig.Player.RayGiver.GetRay().origin : inRig.Player.transform.position;
		EngineHost.ControllerOrientation = Quaternion.LookRotation(inTarget.transform.position - from);
	}

	/// <summary>Points at the target, lets the highlight settle (3 frames), then clicks (press and release).</summary>
	public static void Click(Rig inRig, GameObject inTarget)
	{
		PointAt(inRig, inTarget);
		for (int i = 0; i < 3; ++i)
			EngineHost.Step();
		EngineHost.SetButton("Click", true);
		EngineHost.Step();
		EngineHost.SetButton("Click", false);
		EngineHost.Step();
	}

	/// <summary>Sets name, value pairs of fields (as EngineHost.Set).</summary>
	public static void SetAll(object inTarget, params object[] inFields)
	{
		for (int i = 0; i + 1 < inFields.Length; i += 2)
			Set(inTarget, (string)inFields[i], inFields[i + 1]);
	}

	static void Set(object inTarget, string inField, object inValue)
	{
		EngineHost.Set(inTarget, inField, inValue);
	}

}
