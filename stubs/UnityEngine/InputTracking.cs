// Stand-in for UnityEngine.VR's InputTracking and VRNode (Unity engine), written for this project's scripts.
namespace UnityEngine.VR
{
    public enum VRNode
    {
        LeftEye, RightEye, CenterEye, Head, LeftHand, RightHand
    }

    public static class InputTracking
    {
        // The head's rotation as the host sets it.
        public static Quaternion GetLocalRotation(VRNode inNode)
        {
            return EngineHost.HeadRotation;
        }
    }
}
