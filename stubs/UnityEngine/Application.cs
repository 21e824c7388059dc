// Stand-in for UnityEngine's Application and SystemLanguage (Unity engine), written for this project's
// scripts. Settings come from the environment: PERSISTENT_DATA_PATH and SYSTEM_LANGUAGE.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Takes the data folder from PERSISTENT_DATA_PATH or a temp folder and the language from
    /// SYSTEM_LANGUAGE or English, not from the device as Unity does; Quit only sets a host flag.
    /// </summary>
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "game-data");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                return Enum.TryParse(Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE"), out language) ? language : SystemLanguage.English;
            }
        }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }
}
