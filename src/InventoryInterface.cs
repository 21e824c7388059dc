/*
 * Lays out the inventory as rings of InventoryMenuItem objects around the wheel parent and lets
 * the player spin them by touch. Start loads each inventory entry's prefab from Resources and
 * keeps only those of this interface's item type. Child entries are grouped under a shared parent
 * item. Items are placed twelve to a ring, starting at the camera's heading, and the constant
 * prefabs are appended after them. GameInstance events drive the rest: selecting an item shrinks
 * the rings, unselecting regrows them, and leaving the inventory destroys this object. Update
 * turns the item parent by horizontal touch movement, except during item inspection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryInterface : MonoBehaviour
{
    [SerializeField] private GameObject _InventoryObjectsParent;
    [SerializeField] private float _InventoryWheelRadius = 0.25f; 
    public Transform InventoryWheelParent;
    [SerializeField] private InventoryMenuItem.Type _InventoryObjectType;
    [SerializeField] private float _RotationSpeedPerSecond = 1000f;
    [SerializeField] private List<InventoryMenuItem> _ConstantObjectPrefabs = new List<InventoryMenuItem>();

	/// <summary>
	/// _WasTouching and _TouchPosTracking[0] hold the previous frame's touch, so Update can rotate
	/// by the change since then.
	/// </summary>
	bool _WasTouching = false;

    InventoryRoom _InventoryRoom;

	GameObject _HeadCamera;

	Vector2[] _TouchPosTracking = new Vector2[2];

	List<InventoryMenuItem> _InventoryObjects = new List<InventoryMenuItem>();

	/// <summary>
	/// Pairs with SubscribeDelegates; HandleLeavingInventory calls it on the way out.
	/// </summary>
	public void UnsubscribeDelegates()
	{
		GameInstance.Instance.HandleLeavingInventory -= HandleLeavingInventory;
		GameInstance.Instance.HandleInventoryMenuItemSelected -= HandleInventoryMenuItemSelected;
		GameInstance.Instance.HandleInventoryMenuItemUnSelected -= HandleInventoryMenuItemUnSelected;
	}

	public void SubscribeDelegates()
	{
		GameInstance.Instance.HandleLeavingInventory += HandleLeavingInventory;
		GameInstance.Instance.HandleInventoryMenuItemSelected += HandleInventoryMenuItemSelected;
		GameInstance.Instance.HandleInventoryMenuItemUnSelected += HandleInventoryMenuItemUnSelected;
	}

    void Start()
    {
		_HeadCamera = GameObject.FindGameObjectWithTag("MainCamera");

		SubscribeDelegates();

		_InventoryRoom = FindObjectOfType<InventoryRoom>();
		List<string> prefabNames = Inventory.Instance.GetPrefabNames();

		int count = 0;
		int i = 0;
		// Camera yaw as a fraction of a full turn, e.g. 90° gives 0.25, so the first slot faces
		// the way the player looks.
		float currentYRotation = _HeadCamera.transform.rotation.eulerAngles.y / 360f;

		float yOffset = -0.3f;
		for (i = 0; i < prefabNames.Count; i++)
		{
			// A non-empty parent name marks an entry that is shown inside a shared parent item
			// rather than in its own slot.
			var parentName = Inventory.Instance.GetInventoryParent(i);
			InventoryMenuItem inventoryObj = Resources.Load<InventoryMenuItem>(prefabNames[i]);

			if (!string.IsNullOrEmpty(parentName))
			{
				inventoryObj = Resources.Load<InventoryMenuItem>(parentName);
				for (int k = 0; k < _InventoryObjects.Count; k++)
				{
					// Matching relies on spawned items being renamed to the prefab name below. An
					// existing parent just activates the child, and no new slot is made.
					if(_InventoryObjects[k].name == parentName)
					{
						inventoryObj = null;
						_InventoryObjects[k].ActivateChildObject(prefabNames[i]);
					}
				}
			}

			// Only items of this interface's type get a slot; others are skipped and do not
			// advance count.
			if (inventoryObj != null && inventoryObj.MenuItemType == _InventoryObjectType)
			{
				// Twelve slots per ring, and each new ring sits 0.65 higher: the first ring at
				// -0.3, the second at 0.35.
				if (count >= 12)
				{
					count = 0;
					yOffset += 0.65f;
				}

				float currentAppendedRotation = count / 12f;

				currentAppendedRotation += currentYRotation;

				// Wraps past a full turn, e.g. slot 9 with yaw fraction 0.5 gives 0.75 + 0.5 =
				// 1.25, wrapped to 0.25.
				if (currentAppendedRotation > 1f)
				{
					currentAppendedRotation -= 1f;
				}

				float angle = currentAppendedRotation * Mathf.PI * 2f; // Full circle is 2PI
				// Sine on X and cosine on Z put fraction 0 on +Z; fraction 0.25 with radius 0.25
				// gives X = 0.25, Z = 0.
				float localX = Mathf.Sin(angle) * _InventoryWheelRadius;
				float localZ = Mathf.Cos(angle) * _InventoryWheelRadius;

				count++;

				Vector3 slotPosition = InventoryWheelParent.position + new Vector3(localX, yOffset, localZ);
				
				var newObj = Instantiate(inventoryObj);
				newObj.transform.position = slotPosition;
				newObj.transform.SetParent(_InventoryObjectsParent.transform);
				// Renaming drops the clone suffix that Instantiate adds, which the parent-name
				// lookup above depends on.
				newObj.name = inventoryObj.name;
				_InventoryObjects.Add(newObj);

				if (!string.IsNullOrEmpty(parentName))
				{
					// A newly spawned parent shows the child entry that caused it to be spawned.
					newObj.ActivateChildObject(prefabNames[i]);
				}
			}
		}

		// Count and height carry over so fixed items follow the inventory slots.
		for (int p = 0; p < _ConstantObjectPrefabs.Count; p++)
		{
			if (count >= 12)
			{
				count = 0;
				yOffset += 0.65f;
			}

			float currentAppendedRotation = count / 12f;

			currentAppendedRotation += currentYRotation;

			if (currentAppendedRotation > 1f)
			{
				currentAppendedRotation -= 1f;
			}

            count++;

			float angle = currentAppendedRotation * Mathf.PI * 2f; // Full circle is 2PI
			float localX = Mathf.Sin(angle) * _InventoryWheelRadius;
			float localZ = Mathf.Cos(angle) * _InventoryWheelRadius;

			Vector3 slotPosition = InventoryWheelParent.position + new Vector3(localX, yOffset, localZ);

			var newObj = Instantiate(_ConstantObjectPrefabs[p]);
			newObj.transform.position = slotPosition;
			newObj.transform.SetParent(_InventoryObjectsParent.transform);
			newObj.name = _ConstantObjectPrefabs[p].name;
			_InventoryObjects.Add(newObj);
		}
	}

	/// <summary>
	/// Scales every item from 1 down to 0 over 0.6 s, e.g. 0.5 after 0.3 s, then zeroes the
	/// interface root.
	/// </summary>
	public IEnumerator Shrink()
	{
		float elapsedTime = 0f;

		while (elapsedTime < 0.6f)
		{
			float scale = 1f - (elapsedTime / 0.6f);

			for (int i = 0; i < _InventoryObjectsParent.transform.childCount; i++)
			{
				_InventoryObjectsParent.transform.GetChild(i).localScale = new Vector3(scale, scale, scale);
			}

			elapsedTime += Time.deltaTime;
			yield return null;
		}

		transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// Grows every item from 0 to full size over one second.
	/// </summary>
	public IEnumerator Reappear()
	{
		yield return new WaitForEndOfFrame();

		float elapsedTime = 0f;
		// Shrink left the root at zero, so it is restored first for the items' growth to show.
		transform.localScale = Vector3.one;

		while (elapsedTime < 1f)
		{
			float scale = (elapsedTime / 1f);

			for (int i = 0; i < _InventoryObjectsParent.transform.childCount; i++)
			{
                _InventoryObjectsParent.transform.GetChild(i).localScale = new Vector3(scale, scale, scale);
			}

			elapsedTime += Time.deltaTime;
			yield return null;
		}

		transform.localScale = Vector3.one;
	}

	void HandleInventoryMenuItemSelected(InventoryMenuItem inItem)
	{
		StartCoroutine(Shrink());
	}

	void HandleInventoryMenuItemUnSelected(InventoryMenuItem inItem)
	{
		StartCoroutine(Reappear());
	}

    void HandleLeavingInventory()
    {
        // Destroy takes effect at the end of the frame, so the unsubscribe after it still runs.
        Destroy(gameObject);
        UnsubscribeDelegates();
    }

    void Update()
    {
        // Touch rotation is frozen while an item is being inspected.
        if (_InventoryRoom.InventoryState != InventoryRoom.State.ItemInspection)
        {
            var isTouching = GvrController.IsTouching;

			// Releasing the touch resets the tracking, so the next touch starts fresh.
			if (isTouching == false)
			{
				_WasTouching = false;
				_TouchPosTracking = new Vector2[2];
                return;
			}

			// The first touched frame only records the position, so rotation never jumps on
			// contact.
			if (_WasTouching == false)
			{
				_TouchPosTracking[0] = GvrController.TouchPos;

				_WasTouching = true;
                return;
			}

			// A press of A turns by one step of speed times frame time, and only on the press
			// frame.
			if (Input.GetKeyDown(KeyCode.A))
			{
				_InventoryObjectsParent.transform.Rotate(0f, 1f * _RotationSpeedPerSecond * Time.deltaTime, 0f);
			}
            else
            {
				// Horizontal touch change since the last frame, scaled by speed and frame time;
				// e.g. 0.01 at 1000 per second over 1/60 s turns about 0.17°.
				var x = GvrController.TouchPos.x - _TouchPosTracking[0].x;

				_InventoryObjectsParent.transform.Rotate(0f, x * _RotationSpeedPerSecond * Time.deltaTime, 0f);

				_TouchPosTracking[0] = GvrController.TouchPos;
			}
        }
    }
}
