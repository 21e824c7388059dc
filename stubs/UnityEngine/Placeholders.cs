// Stand-in for the UnityEngine.Analytics and UnityEngine.SocialPlatforms namespaces (Unity engine),
// written for this project's scripts: only imported by src; a namespace needs one public type in
// the assembly for a `using` of it to compile.
namespace UnityEngine.Analytics
{
    // only imported by src
    public enum AnalyticsResult
    {
        Ok
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    // only imported by src
    public class LocalUser
    {
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // only imported by src
    public class GameCenterPlatform
    {
    }
}
