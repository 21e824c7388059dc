/*
 * One dial of the combo lock: while highlighted it turns its local x rotation 36 degrees per
 * vertical swipe, clicks, and has the parent puzzle compare every wheel to the winning values. The
 * angle is tracked in _OldX, and the parent reads the digit back from the Euler angles.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

public class ComboLockPuzzleWheel : SelectableInteractor
{
    public enum State
    {
        UnHighlighted,
        Highlighted
    }

    /// <summary>
    /// Assigned by ComboLockPuzzle.Start only while that puzzle is not yet completed.
    /// </summary>
    public ComboLockPuzzle PuzzleParent;

    private State _CurrentState;

    private float _OldX;

    private float _WheelDegreeInterval = 36f;

    [SerializeField] private TouchPadRotator _Rotator;

    [SerializeField] private AudioSource _AudioSource;
    [SerializeField] private AudioClip _AudioClip;

    public override void OnHighlighted()
    {
        base.OnHighlighted();
        // Subscribed only while highlighted, so swipes turn just this wheel.
        GameInstance.Instance.ControllerSwipeEvent += HandleControllerSwipe;
    }

    public override void OnUnHighlighted()
    {
        base.OnUnHighlighted();
        GameInstance.Instance.ControllerSwipeEvent -= HandleControllerSwipe;
    }

    // Use this for initialization
    void Start()
    {
        // The x angle is tracked separately because eulerAngles can come back in the (180 - x,
        // 180, 180) form, which would break the step arithmetic; that form is turned back here.
        Vector3 startAngles = this.transform.localRotation.eulerAngles;
        // Example: (72, 180, 180) gives (540 - 72) % 360 = 108 as a plain x rotation.
        _OldX = Mathf.Abs(startAngles.y - 180f) < 90f ? (540f - startAngles.x) % 360f : startAngles.x;
        this.transform.localRotation = Quaternion.Euler(new Vector3(_OldX, 0f, 0f));
    }

    private void CorrectRotation()
    {
        PuzzleParent.HandleMoveMade();
    }

    public int CurrentValue
    {
        get
        {
            // Example: x = 36 reads as 4; x = 108, reported as (72, 180, 180), reads as 2.
            return PuzzleParent.GetValueForRotation(this.transform.localRotation.eulerAngles);
        }
    }

    public void HandleControllerSwipe(SwipeType inSwipeType)
    {
        if (inSwipeType == SwipeType.VerticalNegative)
        {
            float newValue = _OldX - _WheelDegreeInterval;
            // Wraps below zero to 324, keeping _OldX within 0 to 324.
            if (_OldX == 0)
            {
                newValue = 360f - _WheelDegreeInterval;
            }
            _OldX = newValue;
            this.transform.localRotation = Quaternion.Euler(new Vector3(_OldX, 0f, 0f));
            _AudioSource.clip = _AudioClip;
            _AudioSource.Play();
        }
        else if (inSwipeType == SwipeType.VerticalPositive)
        {
            float newValue = _OldX + _WheelDegreeInterval;
            // Wraps 324 + 36 back to 0.
            if (newValue == 360f)
            {
                newValue = 0f;
            }
            _OldX = newValue;
            this.transform.localRotation = Quaternion.Euler(new Vector3(_OldX, 0f, 0f));
            _AudioSource.clip = _AudioClip;
            _AudioSource.Play();
        }

        // Runs after every swipe, including horizontal ones that leave the wheel unturned.
        PuzzleParent.HandleMoveMade();
    }

}
