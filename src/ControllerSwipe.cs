using UnityEngine;

/// <summary>
/// Turns touchpad drags into one swipe event per gesture along the dominant axis.
/// </summary>
public class ControllerSwipe : MonoBehaviour
{
    private enum TouchState
    {
        NotTouching,
        HasTouched
    }

    private TouchState _State;
    Vector2 FirstTouchPos = new Vector2();

    private void ResetState()
    {
        FirstTouchPos = Vector2.zero;
        _State = TouchState.NotTouching;
    }

    // Update is called once per frame
    void Update()
    {
        // Without swipe listeners, tracking resets, so a drag begun before a subscription starts
        // again from zero.
        if (GvrController.IsTouching && GameInstance.Instance.ControllerSwipeEvent != null)
        {
            if (_State == TouchState.HasTouched)
            {
                Vector2 secondPos = GvrController.TouchPos;
                Vector2 distanceVector = secondPos - FirstTouchPos;

                // Touchpad coordinates run from 0 to 1, so a drag must cover at least a tenth of
                // the pad before it counts.
                if (distanceVector.magnitude < 0.1f)
                {
                    return;
                }

                // Equal x and y distances count as vertical.
                if (Mathf.Abs(distanceVector.x) > Mathf.Abs(distanceVector.y))
                {
                    //this is a horizontal swipe!
                    float sign = Mathf.Sign(distanceVector.x);

                    if (sign > 0)
                    {
                        //these is a positive x value. The player is swiping to the right
                        GameInstance.Instance.ControllerSwipeEvent(SwipeType.HorizontalPositive);
                        // Resetting after each swipe makes the next frame record a new start
                        // point, so a long drag can fire several swipes.
                        ResetState();
                    }
                    else
                    {
                        //there is a negative x value. the player is swiping to the left
                        GameInstance.Instance.ControllerSwipeEvent(SwipeType.HorizontalNegative);
                        ResetState();
                    }

                }
                else
                {
                    //this is a vertical swipe!
                    float sign = Mathf.Sign(distanceVector.y);

                    if (sign > 0)
                    {
                        //these is a positive y value. The player is swiping to the top
                        GameInstance.Instance.ControllerSwipeEvent(SwipeType.VerticalPositive);
                        ResetState();
                    }
                    else
                    {
                        //there is a negative y value. the player is swiping to the bottom
                        GameInstance.Instance.ControllerSwipeEvent(SwipeType.VerticalNegative);
                        ResetState();
                    }
                }
            }
            else
            {
                // The first touching frame only records where the touch started.
                FirstTouchPos = GvrController.TouchPos;
                _State = TouchState.HasTouched;
            }
        }
        else
        {
            ResetState();
        }
    }
}
