/*
 * A gaze-selectable menu button whose selection starts a new game in its save slot, with a
 * highlight object shown while it is highlighted.
 */
using UnityEngine;

public class NewGameButton : MonoBehaviour, ISelectable {
	[SerializeField]
	private SaveSlotFolder _SaveSlot;	
	[SerializeField]
	private GameObject _OnHighlightedObject;

	// Use this for initialization
	void Start () {
		
	}
	
	public void OnSelected()
	{
		_SaveSlot.StartNewGame();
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
