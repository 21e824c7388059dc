// Stand-in for the Google VR SDK's GvrController (the Daydream controller's static state),
// written for this project's scripts. Everything is read from the engine stand-in's host-side
// input (UnityEngine.EngineHost), which the host program or a test feeds. Only the members the
// game's scripts use.
using UnityEngine;

public static class GvrController
{
    public static GvrConnectionState State
    {
        get { return (GvrConnectionState)EngineHost.ControllerConnectionState; }
    }

    public static Quaternion Orientation
    {
        get { return EngineHost.ControllerOrientation; }
    }

    public static bool IsTouching
    {
        get { return EngineHost.Touching; }
    }

    /// <summary>
    /// Touch position on the touchpad, 0..1 on each axis, (0.5, 0.5) at the centre.
    /// </summary>
    public static Vector2 TouchPos
    {
        get { return EngineHost.TouchPos; }
    }

    /// <summary>
    /// True for the one frame after a recenter.
    /// </summary>
    public static bool Recentered
    {
        get { return EngineHost.Recentered; }
    }

    public static bool ClickButton
    {
        get { return EngineHost.GetButton("Click"); }
    }

    public static bool ClickButtonDown
    {
        get { return EngineHost.GetButtonDown("Click"); }
    }

    public static bool ClickButtonUp
    {
        get { return EngineHost.GetButtonUp("Click"); }
    }

    public static bool AppButtonDown
    {
        get { return EngineHost.GetButtonDown("App"); }
    }
}
