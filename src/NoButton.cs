/*
 * A gaze-selectable menu button whose selection cancels the save slot's reset, with a highlight
 * object shown while it is highlighted.
 */
using UnityEngine;

public class NoButton : MonoBehaviour, ISelectable
{
	[SerializeField]
	private SaveSlotFolder _SaveSlot;
	[SerializeField]
	private GameObject _OnHighlightedObject;

	public void OnSelected()
	{
		_SaveSlot.CancelReset();
	}

	public void WhileSelected()
	{
		
	}

	public void OnUnSelected()
	{

	}

	public void OnHighlighted()
	{
		_OnHighlightedObject.SetActive(true);
	}

	public void WhileHighlighted()
	{

	}

	public void OnUnHighlighted()
	{
		_OnHighlightedObject.SetActive(false);
	}
}
