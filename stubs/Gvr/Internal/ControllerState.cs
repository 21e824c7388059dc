// Stand-in for the Google VR SDK's Gvr.Internal.ControllerState (the state a controller provider
// fills), written for this project's scripts. Only the type is used, as the parameter of the
// game's own IControllerProvider.
namespace Gvr.Internal
{
    public class ControllerState
    {
    }
}
