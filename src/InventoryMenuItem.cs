/*
 * Represents one item in the inventory ring and reacts to the player's ray. Highlighting enlarges
 * and spins the visible model, and unhighlighting restores it unless the item is selected.
 * Selecting raises a GameInstance event that the other inventory scripts answer, while carousel
 * items open a secondary carousel instead. The item leaves Selected when the unselected event
 * names it.
 */
using System;
using UnityEngine;

public class InventoryMenuItem : MonoBehaviour, ISelectable
{
	private enum State
	{
		UnHighlighted,
		Highlighted,
		Selected
	}

	public enum Type
	{
		Primary,
		Loot,
		Document
	}
    
	[SerializeField] private Type _ItemType;
    [SerializeField] private GameObject _ObjectToRotate;
	[SerializeField] private float _HighlightScale = 2.5f;
	[SerializeField] private float _RotationRate = 80f;
	[SerializeField] private string _DescriptionKey = string.Empty;
	[SerializeField] private GameObject[] _ChildrenItems;
	[SerializeField] private bool _IsCarousel = false;
	[SerializeField] private InventoryInterface _CarouselInterface;

	Vector3 _OriginalScale = Vector3.one;
	InventoryRoom _InventoryRoom;
	/// <summary>
	/// Selected blocks highlight changes until HandleInventoryMenuItemUnSelected names this item.
	/// </summary>
	State _State;

	public string DescriptionKey
	{
		get { return _DescriptionKey; }
	}

	public Type MenuItemType
	{
		get { return _ItemType; }
	}

	public InventoryInterface CarouselInterface
	{
		get { return _CarouselInterface; }
	}

    public void OnSelected()
	{
        // Carousel items respond only in the ItemCarousel state; other items respond in any state
        // except ItemInspection.
        if (_IsCarousel)
        {
            if (_InventoryRoom.InventoryState == InventoryRoom.State.ItemCarousel)
            {
                _State = State.Selected;
                GameInstance.Instance.CurrentPlayer.PlayInspectInventoryMenuItemClip();
                GameInstance.Instance.HandleSecondaryInventoryCarouselSpawned.Invoke(this);
            }
        }
        else
        {
            if (_InventoryRoom.InventoryState != InventoryRoom.State.ItemInspection)
            {
                _State = State.Selected;
                GameInstance.Instance.CurrentPlayer.PlayInspectInventoryMenuItemClip();
                GameInstance.Instance.HandleInventoryMenuItemSelected.Invoke(this);
            }
        }
	}

	public void WhileSelected()
	{
		
	}

	public void OnUnSelected()
	{
		
	}
	
	/// <summary>
	/// Activates the first child whose name matches; no match does nothing.
	/// </summary>
	public void ActivateChildObject(string objName)
	{
		if (_ChildrenItems.Length > 0)
		{
			for (int i = 0; i < _ChildrenItems.Length; i++)
			{
				if(_ChildrenItems[i].name.Equals(objName))
				{
					_ChildrenItems[i].SetActive(true);
					break;
				}
			}
		}
	}

	public void OnHighlighted()
	{
        if (_State != State.Selected)
        {
            _State = State.Highlighted;
        }
    }

	public void WhileHighlighted()
	{
		// Scale is set from the original each frame, e.g. 2.5 times it, so it does not compound;
		// rotation is skipped at rates of zero or less.
		_ObjectToRotate.transform.localScale = _OriginalScale * _HighlightScale;

		if (_RotationRate > 0f)
		{
			_ObjectToRotate.transform.Rotate(0f, _RotationRate * Time.deltaTime, 0f);
		}
	}

	public void OnUnHighlighted()
	{
        // Scale is restored only when the item is not selected.
        if (_State != State.Selected)
        {
            _State = State.UnHighlighted;
            _ObjectToRotate.transform.localScale = _OriginalScale;
        }
	}
	
	public void Start()
    {
		// The original scale is read once here, before any highlight can change it.
		_OriginalScale = _ObjectToRotate.transform.localScale;
		_InventoryRoom = FindObjectOfType<InventoryRoom>();

		GameInstance.Instance.HandleInventoryMenuItemUnSelected += HandleInventoryMenuItemUnSelected;
    }

	void OnDestroy()
	{
		GameInstance.Instance.HandleInventoryMenuItemUnSelected -= HandleInventoryMenuItemUnSelected;
	}

	void HandleInventoryMenuItemUnSelected(InventoryMenuItem inUnselectedItem)
	{
		// Only the named item leaves Selected; its scale is not restored here.
		if (_State == State.Selected && inUnselectedItem == this)
		{
			_State = State.UnHighlighted;
		}
	}
}
