/*
 * Lets the player turn one lock ring of a three-key door puzzle with controller swipes.
 * Highlighting and selection respond only while the puzzle parent has no lock selected and this
 * lock is not solved, so one lock is worked at a time. Selecting subscribes to the shared swipe
 * event and sets the parent's LockSelected flag, and each swipe then steps the outer ring by the
 * parent's rotation interval. Pressing the app button in Update removes that subscription, clears
 * the flag, leaves the object and reports the move to the parent through HandleMoveMade.
 */
using UnityEngine;

public class FinalDoorLock : SelectableInteractor
{
    /// <summary>
    /// Set in OnSelected and cleared in Update; it stops a second selection from adding
    /// HandleControllerSwipe to the swipe event twice.
    /// </summary>
    private bool _IsSelected;
    private float _LocalRot;
    private bool _Solved;
    
	[SerializeField]
    private ThreeKeyDoorPuzzle _PuzzleParent;
    [SerializeField]
    private SelectableObject _SelectableObjectParent;
    /// <summary>
    /// Euler X angle, in degrees, that the outer ring starts at; Start copies it into _LocalRot.
    /// </summary>
    [SerializeField] private float _StartRotation;

    [SerializeField] private Renderer _OuterRingRenderer;
    [SerializeField] private Renderer _InnerRingRenderer;
    [SerializeField] private Material _HighlightOuterRingMaterial;
    [SerializeField] private Material _DefaultOuterRingMaterial;
    [SerializeField] private GameObject _OuterRing;

    public bool Solved
    {
        get { return _Solved; }
        set { _Solved = value; }
    }
    
    public float LocalRot
    {
        get { return _LocalRot; }
    }

    public override void OnHighlighted()
    {
        if (_PuzzleParent.LockSelected == false && _Solved == false)
        {
            base.OnHighlighted();
            _OuterRingRenderer.material = _HighlightOuterRingMaterial;
            _InnerRingRenderer.material = _HighlightOuterRingMaterial;   
        }
      
    }

    public override void OnUnHighlighted()
    {
        if (_PuzzleParent.LockSelected == false && _Solved == false)
        { 
            base.OnUnHighlighted();
            _OuterRingRenderer.material = _DefaultOuterRingMaterial;
            _InnerRingRenderer.material = _DefaultOuterRingMaterial;
        }
    }

    /// <summary>
    /// Reapplies the highlight materials every frame under the same gate as OnHighlighted.
    /// </summary>
    public override void WhileHighlighted()
    {
        if (_PuzzleParent.LockSelected == false && _Solved == false)
        {
            _OuterRingRenderer.material = _HighlightOuterRingMaterial;
            _InnerRingRenderer.material = _HighlightOuterRingMaterial;   
        }
    }

    /// <summary>
    /// The inner ring gets the default material on selection, so only the outer ring renderer stays
    /// highlighted while the lock is turned.
    /// </summary>
    public override void OnSelected()
    {
        if (_IsSelected == false && _Solved == false && _PuzzleParent.LockSelected == false)
        {
            base.OnSelected();
            _IsSelected = true;
            _OuterRingRenderer.material = _HighlightOuterRingMaterial;
            _InnerRingRenderer.material = _DefaultOuterRingMaterial;
            GameInstance.Instance.ControllerSwipeEvent += HandleControllerSwipe;
            _SelectableObjectParent.TransitionToChildObjectNoRotate();
            // Held by this lock until Update releases it; meanwhile any lock that checks this
            // parent ignores highlight and select calls.
            _PuzzleParent.LockSelected = true;
            
        }
        
      
        
    }

    public override void OnUnSelected()
    {
        base.OnUnSelected();
    }

    /// <summary>
    /// Steps _LocalRot by the parent's LockRotationInterval: HorizontalNegative adds it and
    /// HorizontalPositive subtracts it, then the angle is wrapped and applied as the ring's X
    /// rotation. Other swipe types leave the angle unchanged but still reapply it.
    /// </summary>
    public void HandleControllerSwipe(SwipeType inSwipeType)
    {
        if (inSwipeType == SwipeType.HorizontalNegative)
        {
            float locRot = _LocalRot + _PuzzleParent.LockRotationInterval;
            
            // Past 360 the angle goes to one interval, not to the overshoot; with an interval of
            // 45, 315 becomes 360, and the next step gives 405, which becomes 45.
            if (locRot > 360f)
            {
                locRot = _PuzzleParent.LockRotationInterval;
            } else if (locRot < 0)
            {
                locRot = 360f + locRot;
            }

            _LocalRot = locRot;
            Debug.Log("Local Rot is " + _LocalRot);
        } else if (inSwipeType == SwipeType.HorizontalPositive)
        {
            // Going below zero wraps up from 360: with an interval of 45, 0 becomes -45 and then
            // 315.
            float locRot = _LocalRot - _PuzzleParent.LockRotationInterval;
            
            if (locRot > 360f)
            {
                locRot = _PuzzleParent.LockRotationInterval;
            } else if (locRot < 0)
            {
                locRot = 360f + locRot;
            }

            _LocalRot = locRot;
        }
        
        
        
      
        _OuterRing.transform.localRotation = Quaternion.Euler(new Vector3(_LocalRot, 0,  0));
    }
    
    // Use this for initialization
    void Start () 
    {
		// The ring and _LocalRot are set together so that the first swipe steps from the start
		// angle.
		_OuterRing.transform.localRotation = Quaternion.Euler(new Vector3(_StartRotation, 0, 0));
	    _LocalRot = _StartRotation;
	}
	
	// Update is called once per frame
	void Update () 
    {
		// Releasing the lock is polled here rather than in OnUnSelected, and only while this lock
		// is selected.
		if (_IsSelected && GvrController.AppButtonDown)
        {
            _IsSelected = false;
            // Unsubscribing first means swipes stop turning the ring once the player leaves the
            // lock.
            GameInstance.Instance.ControllerSwipeEvent -= HandleControllerSwipe;
            GameInstance.Instance.CurrentPlayer.TryToExitCurrentlySelectedItem();
            _OuterRingRenderer.material = _DefaultOuterRingMaterial;
            _PuzzleParent.LockSelected = false;
            // Runs after LockSelected is cleared, so the parent sees no lock held while it handles
            // the move.
            _PuzzleParent.HandleMoveMade();
        }
	}
}
