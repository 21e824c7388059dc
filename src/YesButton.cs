/*
 * Selectable button: selecting it calls ConfirmReset on its save slot, and highlighting shows or
 * hides a linked object.
 */
using UnityEngine;

public class YesButton : MonoBehaviour , ISelectable
{
	[SerializeField]
	private SaveSlotFolder _SaveSlot;
	[SerializeField]
	private GameObject _OnHighlightedObject;	
	
	public void OnSelected()
	{
		_SaveSlot.ConfirmReset();
	}
	
	/// <summary>
	/// The ongoing and unselect callbacks do nothing.
	/// </summary>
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
