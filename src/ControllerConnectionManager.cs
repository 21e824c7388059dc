/*
 * Polls GvrController.State each frame and mirrors it in a private state that starts as Other; a
 * reported connection moves it from Other or Disconnected to Connected.
 */
using UnityEngine;

public class ControllerConnectionManager : MonoBehaviour
{
    private enum CurrentState
    {
        Connected,
        Disconnected,
        Other
    }
    /// <summary>
    /// Other means no connection has been seen yet; only the Connected case of Update changes this
    /// field.
    /// </summary>
    private CurrentState State = CurrentState.Other;

    [SerializeField]
    private GameObject _WaitingForConnectionMessage;

    [SerializeField]
    private ScreenFadeManager _FadeManger;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        switch(GvrController.State)
        {
            case GvrConnectionState.Connected:
                {
                    if (State == CurrentState.Other)
                    {
                        State = CurrentState.Connected;
                    }
                    else if (State == CurrentState.Disconnected)
                    {
                        State = CurrentState.Connected;
                    }
                    break;
                }
            // A disconnect leaves State unchanged, even when it was Connected.
            case GvrConnectionState.Disconnected:
                {
                    if (State == CurrentState.Connected)
                    {
                    }
                    break;
                }
        }
    }
}
