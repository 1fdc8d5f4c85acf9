// Stand-in for Unity's runtime services (no Unity here): Time, the yield instructions, scenes,
// Resources, Screen, PlayerPrefs (kept in a file), Application and Debug.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.LoadResource(path);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These start at 1920 by 1080 rather than the real window size Unity reports, and only
        /// engine code can change them.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        internal static void Load()
        {
            values.Clear();
            if (File.Exists(Engine.PrefsPath))
            {
                foreach (string line in File.ReadAllLines(Engine.PrefsPath))
                {
                    string[] parts = line.Split('=');
                    values[parts[0]] = int.Parse(parts[1]);
                }
            }
        }

        public static int GetInt(string key)
        {
            values.TryGetValue(key, out int value);
            return value;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(Engine.PrefsPath, lines);
        }
    }

    public static class Application
    {
        // There is no browser: the address is printed.
        public static void OpenURL(string url)
        {
            Engine.Output("open " + url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // A null message throws here, where Unity logs it as the text Null.
            Engine.Output(message.ToString());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }

        // At the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            Engine.loads.Add(op);
            return op;
        }
    }
}
