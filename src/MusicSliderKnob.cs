/*
 * A draggable slider knob: while selected it follows the vertical movement of the player's
 * interaction cursor within the puzzle's range, and on release it snaps to the nearest allowed
 * position and reports the move to its puzzle.
 */
using UnityEngine;

public class MusicSliderKnob : SelectableInteractor 
{
	[SerializeField]
	private MusicSliderPuzzle _PuzzleParent;

	private bool _IsSelected = false;
	private float _LastPosition = 0.0f;
	
	public override void OnHighlighted()
	{
		base.OnHighlighted();
	}

	public override void OnUnHighlighted()
	{
		base.OnUnHighlighted();
	}

	public override void OnSelected()
	{
		base.OnSelected();
		_IsSelected = true;
	}

	public override void OnUnSelected()
	{
		_IsSelected = false;
		base.OnUnSelected();

		transform.localPosition = new Vector3(
			transform.localPosition.x, 
			_PuzzleParent.GetClosestKnobPositions(transform.localPosition.y), 
			transform.localPosition.z);

		_LastPosition = 0.0f;

		_PuzzleParent.HandleMoveMade();
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (_IsSelected)
		{
			// A _LastPosition of 0 means no cursor sample yet, so the first selected frame only
			// records the cursor height and moves nothing.
			if (_LastPosition == 0.0f)
			{
				_LastPosition = GameInstance.Instance.CurrentPlayer.InteractionCursor.transform.position.y;
			}
			else
			{
				float pointerDelta =
					GameInstance.Instance.CurrentPlayer.InteractionCursor.transform.position.y -
					_LastPosition;

				// The cursor's world-space height change is added to the local y; for example, a
				// cursor rising from 1.20 to 1.25 moves the knob up 0.05 before clamping.
				float desireYPosition = transform.localPosition.y + pointerDelta;
				desireYPosition = Mathf.Max(_PuzzleParent.KnobMin, desireYPosition);
				desireYPosition = Mathf.Min(_PuzzleParent.KnobMax, desireYPosition);

				transform.localPosition = new Vector3(
					transform.localPosition.x,
					desireYPosition,
					transform.localPosition.z);

				_LastPosition = GameInstance.Instance.CurrentPlayer.InteractionCursor.transform.position.y;
			}

		}
	}

}
