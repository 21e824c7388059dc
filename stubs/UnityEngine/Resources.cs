// Stand-in for UnityEngine's Resources and TextAsset (Unity engine), written for this project's scripts.
// Resources.Load finds the assets the host registered by name, else Resources/<name>.txt beside the app.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string inPath)
        {
            return Load<Object>(inPath);
        }

        public static T Load<T>(string inPath) where T : Object
        {
            Object asset;
            if (EngineLoop.s_Assets.TryGetValue(inPath, out asset))
            {
                if (asset is T)
                {
                    return (T)asset;
                }
                GameObject go = asset as GameObject;
                return go == null ? null : go.GetComponent<T>();
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", inPath + ".txt");
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && File.Exists(file))
            {
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(inPath) } as T;
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset(string inText)
        {
            m_Text = inText;
        }

        public string text
        {
            get { return m_Text; }
        }
    }
}
