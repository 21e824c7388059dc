/*
 * A mosaic puzzle in which pieces are swapped in pairs. An array of current locations is kept in
 * step with the pieces' transforms and compared slot by slot with the winning layout after each
 * swap. StartPuzzle marks the puzzle started in PersistentData, and a full match marks it
 * completed. On load, Start restores either the started layout or the solved end state. When
 * GameInstance reports completion for the parent selectable object, the player leaves it, and the
 * win animations play after it returns to its origin.
 */
using System.Collections.Generic;
using UnityEngine;

public class MosaicPuzzle : MonoBehaviour, IPuzzle
{
    public MosaicPuzzlePiece CurrentlySelectedPiece;

    [SerializeField] string _UniqueName = string.Empty;

    /// <summary>
    /// Slot i holds the piece now at position i. HandleMoveMade compares each slot with the same
    /// index in _WinningPuzzlePieceLocations.
    /// </summary>
    [SerializeField] MosaicPuzzlePiece[] _CurrentPuzzlePieceLocations = new MosaicPuzzlePiece[28];

    [SerializeField] MosaicPuzzlePiece.VisualID[] _WinningPuzzlePieceLocations = new MosaicPuzzlePiece.VisualID[28];

    PuzzleState _CurrentState;

    [SerializeField] Transform _CustomSubtitlePosition;

    [SerializeField] Collider _SelectableObjectCollider;
    [SerializeField] SelectableObject _SelectableObjectParent;

    [Header("Audio")]
    [SerializeField] AudioSource _AudioSource;

    [SerializeField] AudioClip _SwapPieceAudioClip;
    [SerializeField] AudioClip _SelectPieceAudioClip;

    [SerializeField] Collider[] _OnWinDisableColliders;
    [SerializeField] GameObject _CompletedPuzzle;

    [SerializeField] List<Animation> _OnWinAnimations = new List<Animation>();

    [SerializeField] List<GameObject> _PiecesToInsert = new List<GameObject>();

    void Start()
	{
        PuzzleState state = PersistentData.Instance.GetPuzzleState(this);

        // Every PuzzleState ordered at or after Started shows the inserted pieces.
        if (state >= PuzzleState.Started)
        {
            foreach (GameObject obj in _PiecesToInsert)
            {
                obj.SetActive(true);
            }
        }
        else
        {
            foreach (GameObject obj in _PiecesToInsert)
            {
                obj.SetActive(false);
            }
        }

		if (state == PuzzleState.Completed)
		{
			_SelectableObjectCollider.enabled = false;

            foreach (Animation anim in _OnWinAnimations)
            {
                // Setting the time to the clip length before Play shows each win animation at its
                // last frame.
                anim[anim.clip.name].time = anim.clip.length;
                anim.Play();
            }

            foreach(MosaicPuzzlePiece puzzlePiece in _CurrentPuzzlePieceLocations)
            {
                puzzlePiece.gameObject.GetComponent<Collider>().enabled = false;
            }

			for (int i = 0; i < _OnWinDisableColliders.Length; ++i)
			{
				_OnWinDisableColliders[i].enabled = false;
			}

			_CompletedPuzzle.SetActive (true);

			// When completed, the puzzle object deactivates itself and leaves _CompletedPuzzle
			// shown in its place.
			gameObject.SetActive (false);
		}
		else 
		{
			_CompletedPuzzle.SetActive (false);

			// The puzzle's collider is on only when the puzzle is started and PersistentData
			// reports RugMoved; EnableCollider can turn it on later.
			_SelectableObjectCollider.enabled = (PersistentData.Instance.RugMoved && state == PuzzleState.Started);

			if (state == PuzzleState.Started)
				GameInstance.Instance.HandlePuzzlesCompleted += HandlePuzzlesCompleted;
		}
	}

	/// <summary>
	/// Expects CurrentlySelectedPiece to be set. The two pieces trade local position and rotation
	/// first, and then trade their array entries.
	/// </summary>
	public void SwapPieces(MosaicPuzzlePiece inToSwap)
	{
		Vector3 tempPos = CurrentlySelectedPiece.transform.localPosition;
		Quaternion tempRot = CurrentlySelectedPiece.transform.localRotation;

		CurrentlySelectedPiece.transform.localPosition = inToSwap.transform.localPosition;
		CurrentlySelectedPiece.transform.localRotation = inToSwap.transform.localRotation;

		inToSwap.transform.localPosition = tempPos;
		inToSwap.transform.localRotation = tempRot;

		CurrentlySelectedPiece.HandleDeSelection();

		PlaySwapAudio();

		// If the selected piece sits in slot 3 and inToSwap in slot 10, prevInd becomes 3 and
		// currInd 10. A piece missing from the array leaves its index at 0.
		int prevInd = 0;
		int currInd = 0;
		for (int i = 0; i < _CurrentPuzzlePieceLocations.Length; i++)
		{
			if (_CurrentPuzzlePieceLocations[i] == CurrentlySelectedPiece)
			{
				prevInd = i;

				for (int j = 0; j < _CurrentPuzzlePieceLocations.Length; j++)
				{
					if (_CurrentPuzzlePieceLocations[j] == inToSwap)
					{
						currInd = j;
						break;
					}
				}
			}
		}

		MosaicPuzzlePiece tempPiece = _CurrentPuzzlePieceLocations[prevInd];
		_CurrentPuzzlePieceLocations[prevInd] = _CurrentPuzzlePieceLocations[currInd];
		_CurrentPuzzlePieceLocations[currInd] = tempPiece;

		// Clearing the selection means the next OnSelected begins a new pair.
		CurrentlySelectedPiece = null;

		HandleMoveMade();
	}

	public void EnableCollider()
	{
		_SelectableObjectCollider.enabled = true;
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

    public void PlaySwapAudio()
    {
        _AudioSource.clip = _SwapPieceAudioClip;
        _AudioSource.Play();
    }

    public void PlaySelectAudio()
    {
        _AudioSource.clip = _SelectPieceAudioClip;
        _AudioSource.Play();
    }

    public void HandleMoveMade()
    {
        bool result = true;
        // Every slot is checked without stopping early, and one mismatch leaves result false.
        for (int i = 0; i < _CurrentPuzzlePieceLocations.Length; i++)
        {
            if (_CurrentPuzzlePieceLocations[i].Visual != _WinningPuzzlePieceLocations[i])
            {
                result = false;
            }
        }

        // Only a full match changes the state and calls PersistentData; other moves are not saved
        // here.
        if (result)
        {
            _CurrentState = PuzzleState.Completed;

            PersistentData.Instance.UpdatePuzzle(this);
        }
    }

    public void HandlePuzzlesCompleted(string inObjectName)
    {
		// The handler unsubscribes before anything else, so later completion events are ignored.
		// It then starts the exit and waits for the object's return to its origin.
		if (_SelectableObjectParent && _SelectableObjectParent.UniqueName == inObjectName)
		{
			GameInstance.Instance.CurrentPlayer.PlayPuzzleWinAudio();
			GameInstance.Instance.HandlePuzzlesCompleted -= HandlePuzzlesCompleted;
			
			GameInstance.Instance.CurrentPlayer.TryToExitCurrentlySelectedItem();
			
			GameInstance.Instance.HandleObjectTransitionToOrigin += WinningTransitionComplete;
		}
    }

	void WinningTransitionComplete(string inSelectableObjectName)
	{
		if (_SelectableObjectParent.UniqueName == inSelectableObjectName)
		{
			// Unlike Start, this plays the win animations from the beginning and also plays this
			// object's own Animation.
			_SelectableObjectCollider.enabled = false;
            foreach (Animation anim in _OnWinAnimations)
            {
                anim.Play();
            }

			for (int i = 0; i < _OnWinDisableColliders.Length; ++i)
			{
				_OnWinDisableColliders[i].enabled = false;
			}

            GetComponent<Animation>().Play();
		}
	}

    public void StartPuzzle()
    {
        GameInstance.Instance.HandlePuzzlesCompleted += HandlePuzzlesCompleted;
        // The state is set before UpdatePuzzle, so GetCurrentState already returns Started when
        // PersistentData reads it.
        _CurrentState = PuzzleState.Started;
        PersistentData.Instance.UpdatePuzzle(this);
        _SelectableObjectCollider.enabled = true;

        foreach (GameObject obj in _PiecesToInsert)
        {
            obj.SetActive(true);
        }
    }

    public PuzzleState GetCurrentState()
    {
        // Only StartPuzzle and HandleMoveMade write _CurrentState; Start reads the stored state
        // but does not copy it into this field.
        return _CurrentState;
    }

    public string GetName()
    {
        return _UniqueName;
    }

    public Transform SubtitlePosition { get { return _CustomSubtitlePosition; } }
}
