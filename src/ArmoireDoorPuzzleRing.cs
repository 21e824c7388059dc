/*
 * One turnable ring of the door puzzle. While highlighted it listens for horizontal swipes and
 * turns its local X rotation by the parent's WheelDegreeInterval, wrapping the angle into the 0 to
 * 360 range. Every swipe is then reported through HandleMoveMade. Start sets both the transform
 * and the tracked angle from _StartRotation.
 */
using UnityEngine;

public class ArmoireDoorPuzzleRing : SelectableInteractor
{
    /// <summary>
    /// The tracked angle in degrees, which the parent reads through LocalXRot to judge completion.
    /// </summary>
    private float _LocalRot;

    [SerializeField]
    private ArmoireDoorPuzzle _PuzzleParent;

    [SerializeField]
    private float _StartRotation;

    public float LocalXRot
    {
        get { return _LocalRot; }
    }

    public override void OnHighlighted()
    {
        base.OnHighlighted();
        GameInstance.Instance.ControllerSwipeEvent += HandleControllerSwipe;
    }

    public override void OnUnHighlighted()
    {
        base.OnUnHighlighted();
        GameInstance.Instance.ControllerSwipeEvent -= HandleControllerSwipe;
    }

    public override void OnSelected()
    {
        base.OnSelected();
    }

    public override void OnUnSelected()
    {
        base.OnUnSelected();
    }



    public void HandleControllerSwipe(SwipeType inSwipeType)
    {
        if (inSwipeType == SwipeType.HorizontalNegative)
        {
            // With an interval of 20, an angle of 0 becomes -20, which wraps to 340.
            float newLocalRot = _LocalRot - _PuzzleParent.WheelDegreeInterval;
            if (newLocalRot > 360)
            {
                newLocalRot = _PuzzleParent.WheelDegreeInterval;
            }
            else if (newLocalRot < 0)
            {
                newLocalRot = 360 + newLocalRot;
            }

            _LocalRot = newLocalRot;
            transform.localRotation = Quaternion.Euler(new Vector3(_LocalRot, 0f, 0f));
        }
        else if (inSwipeType == SwipeType.HorizontalPositive)
        {
            float newLocalRot = (_LocalRot + _PuzzleParent.WheelDegreeInterval);
            // With an interval of 20, 340 becomes 360 and stays there, while 360 becomes 380 and
            // resets to 20.
            if (newLocalRot > 360)
            {
                newLocalRot = _PuzzleParent.WheelDegreeInterval;
            }
            else if (newLocalRot < 0)
            {
                newLocalRot = 360 + newLocalRot;
            }

            _LocalRot = newLocalRot;
            transform.localRotation = Quaternion.Euler(new Vector3(_LocalRot, 0f, 0f));
        }

        // The parent is told about every swipe, including ones that did not turn the ring, and
        // rechecks all rings each time.
        _PuzzleParent.HandleMoveMade();


    }

    void Start()
    {
        transform.localRotation = Quaternion.Euler(new Vector3(_StartRotation, 0f, 0f));
        _LocalRot = _StartRotation;
    }
}
