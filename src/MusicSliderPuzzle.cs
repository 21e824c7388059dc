/*
 * Holds the slider puzzle's state and checks for a win. Each knob release snaps the knob and calls
 * HandleMoveMade, which saves the puzzle as completed once every knob sits on its winning
 * position. While the box is examined, a controller click release unselects all knobs. On the
 * completion event it plays the win sound and leaves the examination; after the object returns to
 * its origin, it disables the listed colliders and plays the open animation. A puzzle already
 * completed at load does this at once in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicSliderPuzzle : MonoBehaviour, IPuzzle
{
	private PuzzleState _CurrentState;

	[SerializeField]
	private Animation _OpenAnimation;
	[SerializeField]
	private SelectableObject _SelecteableObjectParent;
	[SerializeField]
	private List<Collider> _CollidersToDisableOnVictory = new List<Collider>();
	[SerializeField]
	private string _UniqueName = string.Empty;
	[SerializeField]
	private List<MusicSliderKnob> _SliderKnobs = new List<MusicSliderKnob>();

	[SerializeField]
	private List<int> _WinningPositionsIndex = new List<int>();

	[SerializeField]
	private List<float> _KnobPositions = new List<float>();

	private bool _ShouldListenForControllerUnSelect = false;

	void Start()
	{
		_CurrentState = PersistentData.Instance.GetPuzzleState(this);

		// Each knob i is matched against _WinningPositionsIndex[i], so the two lists have to be
		// the same length.
		if  (_SliderKnobs.Count != _WinningPositionsIndex.Count)
		{
			Debug.LogError("Music Slider Puzzle has mismatched winning positions and knobs m8");
		}

		if (GetCurrentState() == PuzzleState.Completed)
		{
			PerformCompleteActions();
		}
		else
		{
			GameInstance.Instance.HandlePuzzlesCompleted += HandlePuzzlesCompleted;
			GameInstance.Instance.HandleObjectBeingExamined += HandleObjectBeingExamined;
			GameInstance.Instance.HandleLeavingObjectExamined += HandleLeavingObjectExamined;
		}
	}

	void HandleObjectBeingExamined(string inSelectableObjectName)
	{
		if (_SelecteableObjectParent.UniqueName == inSelectableObjectName)
		{
			_ShouldListenForControllerUnSelect = true;
		}
	}

	void HandleLeavingObjectExamined(string inSelectableObjectName)
	{
		if (_SelecteableObjectParent.UniqueName == inSelectableObjectName)
		{
			_ShouldListenForControllerUnSelect = false;
		}
	}

	public void HandlePuzzlesCompleted(string inObjectName)
	{
		if (_SelecteableObjectParent && _SelecteableObjectParent.UniqueName == inObjectName)
		{
			GameInstance.Instance.CurrentPlayer.PlayPuzzleWinAudio();
			// Unsubscribing makes the win sound play only once. WinningTransitionComplete stays
			// subscribed until it has run.
			GameInstance.Instance.HandlePuzzlesCompleted -= HandlePuzzlesCompleted;
			GameInstance.Instance.HandleObjectBeingExamined -= HandleObjectBeingExamined;
			GameInstance.Instance.HandleLeavingObjectExamined -= HandleLeavingObjectExamined;
			// The leaving handler no longer hears the exit below, so the release listening ends here.
			_ShouldListenForControllerUnSelect = false;
			GameInstance.Instance.CurrentPlayer.TryToExitCurrentlySelectedItem();
			GameInstance.Instance.HandleObjectTransitionToOrigin += WinningTransitionComplete;
		}
	}

	void PerformCompleteActions()
	{
		foreach (Collider collider in _CollidersToDisableOnVictory)
		{
			collider.enabled = false;
		}

		_OpenAnimation.Play();
	}

	void WinningTransitionComplete(string inSelectableObjectName)
	{
		if (_SelecteableObjectParent.UniqueName == inSelectableObjectName)
		{
			GameInstance.Instance.HandleObjectTransitionToOrigin -= WinningTransitionComplete;
			PerformCompleteActions();
		}
	}

	public void HandleMoveMade()
	{
		_CurrentState = PuzzleState.Started;
		bool Compelted = true;

		for (int i = 0; i < _SliderKnobs.Count; ++i)
		{
			// Example: with _KnobPositions [0.1, 0, -0.1] and winning indices [2, 0], knob 0 must
			// sit at -0.1 and knob 1 at 0.1. Exact equality works because released knobs are
			// snapped to these very values.
			float positionToCheck = _KnobPositions[_WinningPositionsIndex[i]];

			if (_SliderKnobs[i].transform.localPosition.y != positionToCheck)
			{
				Compelted = false;
			}
		}

		// Only a completed state is written to the save; Started stays in memory.
		if (Compelted)
		{
			_CurrentState = PuzzleState.Completed;
			PersistentData.Instance.UpdatePuzzle(this);
		}
	}

	/// <summary>
	/// Linear scan for the nearest entry; on a tie the earlier entry wins because the comparison is
	/// strict, and the list needs at least one entry.
	/// </summary>
	public float GetClosestKnobPositions(float inYPosition)
	{
		float bestPosition = _KnobPositions[0];
		float bestDelta = float.MaxValue;
		foreach (float yPosition in _KnobPositions)
		{
			float delta = Mathf.Abs(inYPosition - yPosition);
			if (delta < bestDelta)
			{
				bestDelta = delta;
				bestPosition = yPosition;
			}
		}

		return bestPosition;
	}

	/// <summary>
	/// KnobMax is the first entry and KnobMin the last, so the list is expected in order from top
	/// to bottom.
	/// </summary>
	public float KnobMax
	{
		get
		{
			return _KnobPositions[0];
		}
	}

	public float KnobMin
	{
		get
		{
			return _KnobPositions[_KnobPositions.Count - 1];
		}
	}

	void Update()
	{
		if (_ShouldListenForControllerUnSelect)
		{
			// Each knob's OnUnSelected snaps it and calls HandleMoveMade, so one release runs the
			// win check once per knob.
			if (GvrController.ClickButtonUp)
			{
				foreach (MusicSliderKnob knob in _SliderKnobs)
				{
					knob.OnUnSelected();
				}
			}
		}
	}

	public PuzzleState GetCurrentState()
	{
		return _CurrentState;
	}
	public string GetName()
	{
		return _UniqueName;
	}
}
