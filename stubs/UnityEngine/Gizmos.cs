// Stand-in for UnityEngine's Gizmos (Unity engine), written for this project's scripts.
// Gizmos are editor-only drawings; here they draw nothing.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawCube(Vector3 inCenter, Vector3 inSize)
        {
        }

        public static void DrawSphere(Vector3 inCenter, float inRadius)
        {
        }
    }
}
