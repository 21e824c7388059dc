// Stand-in for UnityEngine's RectTransform (Unity engine), written for this project's scripts.
namespace UnityEngine
{
    /// <summary>
    /// Only the type is used (as a return type in src); it behaves as a plain Transform.
    /// </summary>
    public sealed class RectTransform : Transform
    {
    }
}
