// Stand-in for UnityEngine's Space (Unity engine), written for this project's scripts.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
