/*
 * Spawns one copy of a prefab at scene start unless the save lists this spawner's UniqueName as
 * not to spawn, and records that choice through UpdateState.
 */
using UnityEngine;

public class ObjectStatePrefabSpawner : MonoBehaviour 
{
	public enum State
	{
		NeedsToSpawn,
		DontSpawn
	};

	[SerializeField]
	private GameObject _ToSpawn;
	[SerializeField]
	private Transform _SubtitleLocation;
	[SerializeField]
	private Transform _CustomInspectionPoint;

	public State SpawnState;

	public string UniqueName = string.Empty;

	[SerializeField]
	private bool _NestedSpawnObj = false;

	void Start () 
	{
		if (PersistentData.Instance.ShouldPrefabSpawnerSpawn(this))
		{
			SpawnState = State.NeedsToSpawn;
		}
		else
		{
			SpawnState = State.DontSpawn;
		}

		if (SpawnState == State.NeedsToSpawn)
		{
			// The prefab must carry a component implementing IFromSpawner, which is told which
			// spawner made it.
			GameObject newObj = Instantiate(_ToSpawn);
			newObj.GetComponent<IFromSpawner>().SetSpawnedFrom(this);
			newObj.transform.parent = transform.parent;
			// The copy goes under the spawner's parent at the prefab's own local position and
			// rotation, not the spawner's.
			newObj.transform.localPosition = _ToSpawn.transform.localPosition;
			newObj.transform.localRotation = _ToSpawn.transform.localRotation;
			// Restoring the prefab's name drops the "(Clone)" suffix that Instantiate adds, so it
			// matches PrefabName.
			newObj.name = _ToSpawn.name;
		}
	}

	public void UpdateState(State inNewState)
	{
		SpawnState = inNewState;

		// Only DontSpawn is saved; setting NeedsToSpawn does not take a name off the list.
		if (SpawnState == State.DontSpawn)
		{
			PersistentData.Instance.AddToDontSpawnList(this);
		}
	}

	public string PrefabName()
	{
		return _ToSpawn.name;
	}

	public Transform SubtitleLocation
	{
		get
		{
			return _SubtitleLocation;
		}
	}

	public Transform CustomInspectionPoint
	{
		get
		{
			return _CustomInspectionPoint;
		}
	}
}
