/*
 * Turns a save-slot folder into a small menu for one slot. The InterrogationRoom_SelectableObject
 * on the same GameObject raises events: selecting it opens the folder, and which buttons appear
 * depends on whether PersistentData has a file for _SaveSlotIndex. Deselecting it closes the
 * folder and hides every control. The walk-or-blink choice is kept in _WalkToWaypoints and is
 * written to PersistentData only when the slot already has a file; otherwise StartNewGame writes
 * it into the new file. A reset needs two steps: TryResetGame shows the confirmation, and then
 * ConfirmReset clears the file or CancelReset restores the previous buttons.
 */
using UnityEngine;

public class SaveSlotFolder : MonoBehaviour
{
	public enum FolderState
	{
		MainMenu,
		ConfirmingReset
	}
	
	private FolderState _State;
	
	/// <summary>
	/// Starts as walk and keeps the last choice made while the folder is open; for an empty slot
	/// this is the only place the choice lives until StartNewGame.
	/// </summary>
	private bool _WalkToWaypoints = true;
	
	[SerializeField] private GameObject _NewGameButton;
	[SerializeField] private GameObject _ResetButton;
	[SerializeField] private GameObject _ContinueGameButton;
	[SerializeField] private GameObject _WalkOrBlinkObject;
	[SerializeField] private GameObject _ConfirmationObject;
	[SerializeField] private GameObject _WalkSelection;
	[SerializeField] private GameObject _BlinkSelection;
	[SerializeField] private Animation _FolderAnimation;
	[SerializeField] private GameObject _Television;
	
	
	[SerializeField] private int _SaveSlotIndex;
	[SerializeField] private StartMenu _StartMenu;
	

	public void Start()
	{
		
		
		// The component must be on the same GameObject; if it is absent, selectableObj is null and
		// the subscription below throws.
		InterrogationRoom_SelectableObject selectableObj = GetComponent<InterrogationRoom_SelectableObject>();
		
		selectableObj.OnObjectSelected += OnObjectSelected;
		
		selectableObj.OnTransitionedToUnSelected += OnTransitionedToUnSelected;
		
		// Every slot control stays hidden until the folder is first selected.
		_WalkOrBlinkObject.SetActive(false);
		_ResetButton.SetActive(false);
		_ContinueGameButton.SetActive(false);
		_NewGameButton.SetActive(false);
	}
	
	public void OnObjectSelected()
	{
		_FolderAnimation.Play("FolderOpen");
		
		_WalkOrBlinkObject.SetActive(true);
		// For a slot with a file, SetSaveFile runs before WalkBetweenWaypoints is read, so the
		// preference shown comes from this slot and not from whichever slot was current before.
		if(PersistentData.Instance.FileExists(_SaveSlotIndex))
		{
			_ResetButton.SetActive(true);
			_ContinueGameButton.SetActive(true);
			
			_NewGameButton.SetActive(false);
			
			PersistentData.Instance.SetSaveFile(_SaveSlotIndex);
			_WalkToWaypoints = PersistentData.Instance.WalkBetweenWaypoints;
			
			UpdateMovementStyleVisuals();
		}
		else
		{
			// An empty slot offers only New Game, and the visuals show the local choice, which is
			// walk by default.
			_ResetButton.SetActive(false);
			_ContinueGameButton.SetActive(false);
			
			_NewGameButton.SetActive(true);
			
			UpdateMovementStyleVisuals();
		}
		
	}
	
	public void OnTransitionedToUnSelected()
	{
		_FolderAnimation.Play("FolderClose");
		
		_WalkOrBlinkObject.SetActive(false);
		_ResetButton.SetActive(false);
		_ContinueGameButton.SetActive(false);
		_NewGameButton.SetActive(false);
		
		// The confirmation is hidden too, so a reset prompt left open does not survive closing the
		// folder.
		_ConfirmationObject.SetActive(false);
	}
	
	public void UpdateMovementStyleVisuals()
	{
		if(_WalkToWaypoints)
		{
			_WalkSelection.SetActive(true);
			_BlinkSelection.SetActive(false);
		}
		else
		{
			_WalkSelection.SetActive(false);
			_BlinkSelection.SetActive(true);
		}
	}
	
	public void SetWalkBetweenWaypoints(bool inDoesWalk)
	{
		_WalkToWaypoints = inDoesWalk;
		
		// Only a slot that has a file gets the new value written through PersistentData;
		// OnObjectSelected called SetSaveFile for such a slot when it opened.
		if(PersistentData.Instance.FileExists(_SaveSlotIndex))
		{
			PersistentData.Instance.WalkBetweenWaypoints = _WalkToWaypoints;
		}
		
		UpdateMovementStyleVisuals();
	}
	
	public void StartNewGame()
	{
		// Any old save in this slot is cleared before the slot is made current, which then starts
		// from nothing.
		PersistentData.Instance.ClearFile(_SaveSlotIndex);
		
		// SetSaveFile and the preference write come after the clear, so the walk-or-blink choice
		// lands in the fresh file.
		PersistentData.Instance.SetSaveFile(_SaveSlotIndex);
		PersistentData.Instance.WalkBetweenWaypoints = _WalkToWaypoints;
		
		_StartMenu.StartNewGame();
	}
	
	public void ContinueGame()
	{
		// The slot is made current before StartMenu continues, so it loads this slot's data.
		PersistentData.Instance.SetSaveFile(_SaveSlotIndex);
		_StartMenu.ContinueGame();
	}
	
	public void TryResetGame()
	{
		ShowConfirmationVisuals();
	}
	
	public void ConfirmReset()
	{
		// Once the file is cleared the slot is empty, so HideConfirmationVisuals(true) brings back
		// only New Game.
		PersistentData.Instance.ClearFile(_SaveSlotIndex);
		HideConfirmationVisuals(true);
	}
	
	public void CancelReset()
	{
		// The file still exists, so passing false brings back Continue and Reset.
		HideConfirmationVisuals(false);
	}
	
	/// <summary>
	/// Shows the confirmation visuals.
	/// </summary>
	private void ShowConfirmationVisuals()
	{
		// Every slot button and the walk-or-blink control are hidden, leaving only the
		// confirmation to answer.
		_ConfirmationObject.SetActive(true);
		_ContinueGameButton.SetActive(false);
		_ResetButton.SetActive(false);
		_NewGameButton.SetActive(false);
		
		_WalkOrBlinkObject.SetActive(false);
	}
	
	/// <summary>
	/// Hides the confirmation visuals.
	/// </summary>
	private void HideConfirmationVisuals(bool inReset)
	{
		_ConfirmationObject.SetActive(false);
		_WalkOrBlinkObject.SetActive(true);
		// For example, after a confirmed reset only New Game reappears; after a cancel, Continue
		// and Reset reappear and New Game stays hidden.
		if(inReset)
		{
			_NewGameButton.SetActive(true);
		}
		else
		{
			_ContinueGameButton.SetActive(true);
			_ResetButton.SetActive(true);
		}
	}
}
