/*
 * One hand of the clock puzzle, turned by horizontal controller swipes while it is selected.
 * Selection is refused while the parent puzzle's shared HandSelected flag is set, so only one hand
 * takes swipes at a time. Each swipe steps _LocalRot by the puzzle's WheelDegreeInterval, kept
 * within 0 to 360. Pressing the app button releases the hand and has the puzzle check its solution
 * through HandleMoveMade.
 */
using UnityEngine;

public class ClockHand : SelectableInteractor
{
    /// <summary>
    /// The hand's angle about local X in degrees, tracked here instead of read back from the
    /// transform. LocalRotation exposes it for the puzzle's exact comparison.
    /// </summary>
    private float _LocalRot;
    private bool _IsSelected;

    [SerializeField]
    private ClockHandsPuzzle _PuzzleParent;

    [SerializeField]
    private SelectableObject _SelectableObjectParent;

    [SerializeField]
    private float _StartRotation;

    [SerializeField]
    private AudioSource _AudioSource;

    [SerializeField]
    private AudioClip _HandMovedClip;

    #region IMover overrides
    /// <summary>
    /// While a hand is selected, highlight changes are ignored so the selected look is kept.
    /// </summary>
    public override void OnHighlighted()
    {
        if (!_PuzzleParent.HandSelected)
        {
            base.OnHighlighted();
        }
    }

    public override void OnUnHighlighted()
    {
        if (!_PuzzleParent.HandSelected)
        {
            base.OnUnHighlighted();
        }
    }



    #endregion

    #region ISelectable overrides

    public override void OnSelected()
    {
        if (!_IsSelected && !_PuzzleParent.HandSelected)
        {
            base.OnSelected();
            _PuzzleParent.HandSelected = true;

            // The handler is subscribed only while the hand is selected; Update removes it when
            // the app button is pressed.
            GameInstance.Instance.ControllerSwipeEvent += HandleControllerSwipe;
            
            //swap material
            foreach(Renderer rd in _Renderers)
            {
                var mats = rd.material;
                rd.material = _SelectedMaterial;
                var mats2 = rd.material;
            }

            _IsSelected = true;

            _SelectableObjectParent.TransitionToChildObjectNoRotate();
        }
    }

    #endregion

    private void Start()
    {
        transform.localRotation = Quaternion.Euler(new Vector3(_StartRotation, 0, 0));
        // _LocalRot starts at _StartRotation, so the reachable angles are _StartRotation plus
        // whole steps of the interval, wrapped into range.
        _LocalRot = _StartRotation;
    }

    private void Update()
    {
        if (_IsSelected)
        {
            // The selected material is set again every frame while the hand is selected.
            foreach (Renderer rd in _Renderers)
            {
                rd.material = _SelectedMaterial;
            }

            if (GvrController.AppButtonDown)
            {
                GameInstance.Instance.ControllerSwipeEvent -= HandleControllerSwipe;

                foreach (Renderer rd in _Renderers)
                {
                    rd.material = _DefaultMaterial;
                }

                _PuzzleParent.HandSelected = false;
                // HandSelected is cleared before HandleMoveMade, so the check runs with no hand
                // held.
                _PuzzleParent.HandleMoveMade();
                _IsSelected = false;
            }
        }
    }

    public void HandleControllerSwipe(SwipeType inSwipeType)
    {
        // The sound plays on every swipe, though only the two horizontal types turn the hand.
        _AudioSource.clip = _HandMovedClip;
        _AudioSource.Play();

        if (inSwipeType == SwipeType.HorizontalNegative)
        {
            // Each swipe turns the hand by the puzzle's interval. With 20, 0 − 20 wraps to 340 and
            // 340 + 20 wraps to 0.
            float newLocalRot = _LocalRot - _PuzzleParent.WheelDegreeInterval;
            if (newLocalRot > 360)
            {
                newLocalRot = _PuzzleParent.WheelDegreeInterval;
            }
            else if(newLocalRot < 0)
            {
                newLocalRot = 360 + newLocalRot;
            }
            _LocalRot = newLocalRot;
            transform.localRotation = Quaternion.Euler(new Vector3(_LocalRot, 0, 0));
        }
        else if (inSwipeType == SwipeType.HorizontalPositive)
        {
            float newLocalRot = _LocalRot + _PuzzleParent.WheelDegreeInterval;
            if (newLocalRot >= 360)
            {
                newLocalRot = newLocalRot - 360;
            }
            else if (newLocalRot < 0)
            {
                newLocalRot = 360 + newLocalRot;
            }
            _LocalRot = newLocalRot;
            transform.localRotation = Quaternion.Euler(new Vector3(_LocalRot, 0, 0));
        }
    }

    public float LocalRotation
    {
        get { return _LocalRot; }
    }
}
