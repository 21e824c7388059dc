/*
 * Keeps the game's save data for one of three slot files as a single DataBlob serialized to JSON
 * under Application.persistentDataPath. The lazily created singleton loads slot 0 on construction
 * without creating a file, and SetSaveFile switches slots and writes an empty file if none exists.
 * Every setter and add method changes the blob and rewrites the whole file, while getters read
 * from memory. Puzzle entries are stored as JSON strings inside the blob and parsed on each
 * lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersistentData
{
	private string _LastWaypointName;

	private int _LoadedFileIndex;

	private static PersistentData _Instance = null;

	/// <summary>
	/// The loaded slot index selects from this array; FileExists and ClearFile(int) do no range
	/// check, so an index outside 0 to 2 throws.
	/// </summary>
	private string[] _FileNames = new string[3] {
		"User0.ow",
		"User1.ow",
		"User2.ow"
	};

	[System.Serializable]
	private class DataBlob
	{
		public bool BathroomRugMoved = false;
		public int LastIntroVO = 0;
		public bool ComingFromGame = false;
		public bool DebugHasPurchaedFullGame = false;
		public string LastWaypointName = string.Empty;
		public List<string> InventoryPrefabs = new List<string>();
		public List<string> InventoryParentLookup = new List<string>();
		public List<string> SerializeTest = new List<string>();
		public List<SelectableObject.SerializableSelectableObject> SelectableObjects = new List<SelectableObject.SerializableSelectableObject>();
		public List<string> Puzzles = new List<string>();
		public List<string> DontSpawnPrefabSpawners = new List<string>();
		public List<string> ScaresSeen = new List<string>();
		public List<string> PicturesPlaced = new List<string>();
		/// <summary>
		/// Three final keys, indexed 0 to 2 by SetFinalKeyUsed; any other index throws.
		/// </summary>
		public bool[] FinalKeysUsed = new bool[3] { false, false, false };
		public List<string> mosaicPiecesEntered = new List<string>();
		public string StoryProgress = string.Empty;
		public bool WalkBetweenWaypoints = true;
	}

	private DataBlob _Data = new DataBlob();

	public static PersistentData Instance
	{
		get
		{
			// Created on first access, so the constructor's disk read happens then.
			if(_Instance == null)
			{
				_Instance = new PersistentData();
			}
			return _Instance;
		}
	}

	public PersistentData()
	{
		LoadFile(false);
	}

	public void SetSaveFile(int inIndex)
	{
		// An out-of-range index is logged and leaves the current slot and data in place.
		if (inIndex < 0 || inIndex >= _FileNames.Length)
		{
			Debug.LogError("Out of index save file request, ignoring");
			return;
		}

		_LoadedFileIndex = inIndex;
		LoadFile(true);
	}

	public bool FileExists(int inIndex)
	{
		string FilePath = System.IO.Path.Combine(Application.persistentDataPath, _FileNames[inIndex]);
		return System.IO.File.Exists(FilePath);
	}

	public void ClearFile()
	{
		ClearFile(_LoadedFileIndex);
	}

	public void ClearFile(int inIndex)
	{
		string FilePath = System.IO.Path.Combine(Application.persistentDataPath, _FileNames[inIndex]);
		System.IO.File.Delete(FilePath);
		// The in-memory data is cleared only when the deleted slot is the loaded one.
		if (inIndex == _LoadedFileIndex)
		{
			// After the loaded slot's file is deleted, any later write recreates it from the
			// current data.
			_Data = new DataBlob();
		}
	}

	private void LoadFile(bool inShouldCreate)
	{
		string FilePath = System.IO.Path.Combine(Application.persistentDataPath, _FileNames[_LoadedFileIndex]);

		if (!System.IO.File.Exists(FilePath))
		{
			// A slot without a file starts from nothing; when asked, that empty data is written as
			// the new file.
			if (inShouldCreate)
			{
				_Data = new DataBlob();
				WriteFile();
			}
			else
			{
				_Data = new DataBlob();
			}
		}
		else
		{
			string FileContents = System.IO.File.ReadAllText(FilePath);
			_Data = JsonUtility.FromJson<DataBlob>(FileContents);
		}
	}

	private void WriteFile()
	{
		string FilePath = System.IO.Path.Combine(Application.persistentDataPath, _FileNames[_LoadedFileIndex]);
		string fileContents = JsonUtility.ToJson(_Data);
		System.IO.File.WriteAllText(FilePath, fileContents);
	}

	/// <summary>
	/// Each assignment rewrites the whole save file, as the other setters do, so frequent
	/// assignments each cost a full file write.
	/// </summary>
	public string LastWaypointName
	{
		get
		{
			return _Data.LastWaypointName;
		}
		set
		{
			_Data.LastWaypointName = value;
			WriteFile();
		}
	}

	public void TestSerialization()
	{
		WriteFile();
	}

	public List<string> InventoryPrefabs
	{
		get
		{
			// List getters hand out copies, so editing them changes nothing until the list is
			// passed back through the setter, which stores that same list object and writes the
			// file.
			return new List<string>(_Data.InventoryPrefabs);
		}
		set
		{
			_Data.InventoryPrefabs = value;
			WriteFile();
		}
	}

	public List<string> InventoryParentLookup
	{
		get
		{
			return new List<string>(_Data.InventoryParentLookup);
		}
		set
		{
			_Data.InventoryParentLookup = value;
			WriteFile();
		}
	}

	public SelectableObject.SerializableSelectableObject GetSelectableObjectData(string inUniqueName)
	{
		// Returns the stored instance itself, so changes to it alter the in-memory data but reach
		// the file only on a later write.
		foreach(SelectableObject.SerializableSelectableObject obj in _Data.SelectableObjects)
		{
			if (obj.Name == inUniqueName)
				return obj;
		}

		return null;
	}

	public void UpdateSelectableObjectStatus(SelectableObject.SerializableSelectableObject inSerializeObject)
	{
		bool bNotInList = true;

		// Every entry with a matching Name is replaced, and the object is appended only when none
		// matched; the file is written either way.
		for (int i = 0; i < _Data.SelectableObjects.Count; ++i)
		{
			if (_Data.SelectableObjects[i].Name == inSerializeObject.Name)
			{
				bNotInList = false;
				_Data.SelectableObjects[i] = inSerializeObject;
			}
		}

		if (bNotInList)
		{
			_Data.SelectableObjects.Add(inSerializeObject);
		}	
		WriteFile();
	}

	public PuzzleState GetPuzzleState(IPuzzle inPuzzle)
	{
		for (int i = 0; i < _Data.Puzzles.Count; ++i)
		{
			// Each stored puzzle is a JSON string, so a lookup deserializes entries in order until
			// a name matches; unknown puzzles read as Unstarted.
			SerializablePuzzle cached = JsonUtility.FromJson<SerializablePuzzle>(_Data.Puzzles[i]);
			if (cached.Name == inPuzzle.GetName())
			{
				return cached.PuzzleState;
			}
		}

		return PuzzleState.Unstarted;
	}

	public void UpdatePuzzle(IPuzzle inPuzzle)
	{
		bool bNotInList = true;

		for (int i = 0; i < _Data.Puzzles.Count; ++i)
		{
			SerializablePuzzle cached = JsonUtility.FromJson<SerializablePuzzle>(_Data.Puzzles[i]);
			if (cached.Name == inPuzzle.GetName())
			{
				bNotInList = false;
				// Replacing the matching string keeps the puzzle's place in the list; new puzzles
				// go to the end.
				_Data.Puzzles[i] = JsonUtility.ToJson(new SerializablePuzzle(inPuzzle));
			}
		}

		if (bNotInList)
		{
			_Data.Puzzles.Add(JsonUtility.ToJson(new SerializablePuzzle(inPuzzle)));
		}
		WriteFile();
	}

	public bool ShouldPrefabSpawnerSpawn(ObjectStatePrefabSpawner inOSPS)
	{
		foreach(string name in _Data.DontSpawnPrefabSpawners)
		{
			// A spawner spawns unless its UniqueName is on the list, so spawners sharing a name
			// share this answer.
			if (name == inOSPS.UniqueName)
				return false;
		}
		return true;
	}

	public void AddToDontSpawnList(ObjectStatePrefabSpawner inOSPS)
	{
		bool bAlreadyInList = false;
		foreach (string name in _Data.DontSpawnPrefabSpawners)
		{
			if (name == inOSPS.UniqueName)
				bAlreadyInList = true;
		}

		// A name already on the list is not added again, but the file is still written.
		if (!bAlreadyInList)
			_Data.DontSpawnPrefabSpawners.Add(inOSPS.UniqueName);

		WriteFile();
	}

	public LinearStoryProgress StoryProgress
	{
		get
		{
			// An empty stored value reads as None, and that default is kept in memory without
			// writing the file.
			if (string.IsNullOrEmpty(_Data.StoryProgress))
			{
				_Data.StoryProgress = LinearStoryProgress.None.ToString();
			}

			// Enum.Parse throws if the stored text is not a LinearStoryProgress name.
			return (LinearStoryProgress)System.Enum.Parse(typeof(LinearStoryProgress), _Data.StoryProgress);
		}
		set
		{
			_Data.StoryProgress = value.ToString();
			WriteFile();
		}
	}

	public bool GetScareSeen(string inScareName)
	{
		return _Data.ScaresSeen.Contains(inScareName);
	}
	
	public void AddScaresSeen(string inScareName)
	{
		// A repeated name only logs a warning and skips the write.
		if (_Data.ScaresSeen.Contains(inScareName))
		{
			Debug.LogWarning("SCARE " + inScareName + " ALREADY SEEN!!");
		}
		else
		{
			_Data.ScaresSeen.Add(inScareName);
			WriteFile();
		}
	}

	public void SetFinalKeyUsed(int inKeyIndex)
	{
		_Data.FinalKeysUsed[inKeyIndex] = true;
		WriteFile();
	}

	public bool[] GetFinalKeysUsed()
	{
		// A clone is returned so callers cannot change the saved flags except through
		// SetFinalKeyUsed.
		return (bool[])_Data.FinalKeysUsed.Clone();
	}

	public int TransitionToHouseVOIndex
	{
		get
		{
			return _Data.LastIntroVO;
		}
		set
		{
			_Data.LastIntroVO = value;
			WriteFile();
		}
	}

	public void SetmosaicPiecesUsed(string inmosaicInventoryName)
	{
		if (_Data.mosaicPiecesEntered.Contains(inmosaicInventoryName))
		{
			Debug.LogWarning("mosaic Piece " + inmosaicInventoryName + " ALREADY Added!");
		}
		else
		{
			// Same rule as scares: a name already present is only logged.
			_Data.mosaicPiecesEntered.Add(inmosaicInventoryName);
			WriteFile();
		}
	}

	public bool GetmosaicPieceEntered(string inmosaicInventoryName)
	{
		return _Data.mosaicPiecesEntered.Contains(inmosaicInventoryName);
	}

	public bool RugMoved
	{
		get
		{
			return _Data.BathroomRugMoved;
		}
		set
		{
			_Data.BathroomRugMoved = value;
			WriteFile();
		}
	}

	public bool WalkBetweenWaypoints
	{
		get
		{
			return _Data.WalkBetweenWaypoints;
		}
		set
		{
			_Data.WalkBetweenWaypoints = value;
			WriteFile();
		}
	}

	public bool ComingFromGame
	{
		get
		{
			return _Data.ComingFromGame;
		}
		set
		{
			_Data.ComingFromGame = value;
			WriteFile();
		}
	}

    public bool DebugHasPurchaedFullGame
    {
        get
        {
            return _Data.DebugHasPurchaedFullGame;
        }
        set
        {
            _Data.DebugHasPurchaedFullGame = value;
            WriteFile();
        }
    }

	public bool GetPicturePlaced(string inPictureName)
	{
		return _Data.PicturesPlaced.Contains(inPictureName);
	}

	public void AddPicturePlaced(string inPictureName)
	{
		if (_Data.PicturesPlaced.Contains(inPictureName))
		{
			Debug.LogWarning("SCARE " + inPictureName + " ALREADY SEEN!!");
		}
		else
		{
			_Data.PicturesPlaced.Add(inPictureName);
			WriteFile();
		}
	}
}
