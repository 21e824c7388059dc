// Stand-in for UnityEngine's AsyncOperation and UnityEngine.SceneManagement.SceneManager (Unity engine),
// written for this project's scripts. Scenes are built in code by builders the host registers.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string m_Scene;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        // While false, progress stops at 0.9 and the scene is not switched.
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At once: every object not kept by DontDestroyOnLoad is destroyed, then the builder runs.
        public static void LoadScene(string inSceneName)
        {
            EngineLoop.LoadSceneNow(inSceneName);
        }

        public static AsyncOperation LoadSceneAsync(string inSceneName)
        {
            if (!EngineLoop.s_Scenes.ContainsKey(inSceneName))
            {
                Debug.LogError("Scene '" + inSceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation operation = new AsyncOperation { m_Scene = inSceneName };
            EngineLoop.s_Loads.Add(operation);
            return operation;
        }
    }
}
