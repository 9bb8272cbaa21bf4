// Stand-in for Unity's assets and storage: Resources.Load reads the Resources folder beside the
// program (a .prefab text view becomes a GameObject outside the scene, .json/.txt a TextAsset,
// .wav an AudioClip with its length from the header); PlayerPrefs keeps its keys in a JSON file
// under Application.persistentDataPath; SceneManager only records scene loads, and an async
// load's progress rises over frames (see AsyncOperation).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine.UI;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip(float length) { this.length = length; }

        /// <summary>Seconds, from the WAV header: data chunk size / byte rate.</summary>
        public float length { get; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> componentWords = new Dictionary<string, Type>
        {
            { "Image", typeof(Image) }, { "Text", typeof(Text) }, { "Button", typeof(Button) },
            { "InputField", typeof(InputField) }, { "Slider", typeof(Slider) }, { "RectMask2D", typeof(RectMask2D) },
        };

        /// <summary>Loads Resources/path.prefab, .json, .txt or .wav (loaded once, then shared); null if
        /// there is none. A prefab is not in the scene: Instantiate it.</summary>
        public static Object Load(string path)
        {
            lock (cache)
            {
                if (cache.TryGetValue(path, out Object found))
                    return found;
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                if (File.Exists(file + ".prefab"))
                    found = LoadPrefab(file + ".prefab");
                else if (File.Exists(file + ".json"))
                    found = new TextAsset(File.ReadAllText(file + ".json"));
                else if (File.Exists(file + ".txt"))
                    found = new TextAsset(File.ReadAllText(file + ".txt"));
                else if (File.Exists(file + ".wav"))
                    found = new AudioClip(WavLength(file + ".wav"));
                else
                    return null;
                found.name = Path.GetFileName(path);
                return cache[path] = found;
            }
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object found = Load(path);
            return systemTypeInstance.IsInstanceOfType(found) ? found : null;
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(null);

        static float WavLength(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            uint byteRate = 0;
            for (long i = 12; i + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, (int)i, 4);
                uint size = BitConverter.ToUInt32(b, (int)i + 4);
                if (id == "fmt " && i + 20 <= b.Length)
                    byteRate = BitConverter.ToUInt32(b, (int)i + 16);
                else if (id == "data")
                    return byteRate > 0 ? (float)size / byteRate : 0;
                i += 8 + size + (size & 1);
            }
            return 0;
        }

        /// <summary>Reads the prefab text view described in notes/COMMON.md: one line per object, its
        /// path ("." for the root), then component names and inactive, size=, pos=, fontSize=, text="".</summary>
        static GameObject LoadPrefab(string file)
        {
            var objects = new Dictionary<string, GameObject>();
            int lineNo = 0;
            foreach (string raw in File.ReadLines(file))
            {
                lineNo++;
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#')
                    continue;
                List<string> words = Words(line);
                string path = words[0];
                int slash = path.LastIndexOf('/');
                GameObject go;
                if (path == ".")
                    go = new GameObject(Path.GetFileNameWithoutExtension(file), true, true);
                else if (objects.TryGetValue(slash < 0 ? "." : path.Substring(0, slash), out GameObject parent))
                {
                    go = new GameObject(path.Substring(slash + 1), true, true);
                    go.transform.AttachTo(parent.transform);
                }
                else
                    throw new InvalidDataException(file + ":" + lineNo + ": no parent line before '" + path + "'");
                objects[path] = go;

                var rect = (RectTransform)go.transform;
                string text = null;
                int fontSize = 0;
                foreach (string word in words.GetRange(1, words.Count - 1))
                {
                    string value = word.Substring(word.IndexOf('=') + 1);
                    if (componentWords.TryGetValue(word, out Type type))
                        go.AddComponent(type);
                    else if (word == "inactive")
                        go.SetActive(false);
                    else if (word.StartsWith("size="))
                        rect.sizeDelta = Pair(value);
                    else if (word.StartsWith("pos="))
                        rect.anchoredPosition = Pair(value);
                    else if (word.StartsWith("fontSize="))
                        fontSize = int.Parse(value, CultureInfo.InvariantCulture);
                    else if (word.StartsWith("text="))
                        text = value;
                    else
                        throw new InvalidDataException(file + ":" + lineNo + ": unknown word '" + word + "'");
                }
                Text label = go.GetComponent<Text>();
                if (label != null && fontSize > 0)
                    label.fontSize = fontSize;
                if (label != null && text != null)
                    label.text = text;
                else if (text != null)
                    go.GetComponent<InputField>().text = text;
            }
            return objects.TryGetValue(".", out GameObject root) ? root : throw new InvalidDataException(file + ": no root line '.'");
        }

        /// <summary>Splits on spaces, except inside double quotes, which are dropped; inside them \x is x.</summary>
        static List<string> Words(string line)
        {
            var words = new List<string>();
            for (int i = 0; i < line.Length; i++)
            {
                if (char.IsWhiteSpace(line[i]))
                    continue;
                var word = new StringBuilder();
                bool quoted = false;
                for (; i < line.Length && (quoted || !char.IsWhiteSpace(line[i])); i++)
                {
                    if (line[i] == '"')
                        quoted = !quoted;
                    else if (quoted && line[i] == '\\' && i + 1 < line.Length)
                        word.Append(line[++i]);
                    else
                        word.Append(line[i]);
                }
                words.Add(word.ToString());
            }
            return words;
        }

        static Vector2 Pair(string value)
        {
            string[] xy = value.Split(',');
            return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        }
    }

    /// <summary>A scene load (progress +0.3 a frame, held at 0.9 while allowSceneActivation is false,
    /// done with progress 1 on a later frame once it is true), or an already finished operation.</summary>
    public class AsyncOperation
    {
        readonly string scene;
        int steps;

        internal AsyncOperation(string scene)
        {
            this.scene = scene;
            if (scene == null)
            {
                progress = 1;
                isDone = true;
            }
        }

        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>One frame of a scene load; true once it is done.</summary>
        internal bool Advance()
        {
            if (progress < 0.9f)
                progress = Math.Min(0.9f, ++steps * 0.3f);
            else if (allowSceneActivation)
            {
                progress = 1;
                isDone = true;
                SceneManagement.SceneManager.LoadScene(scene);
            }
            return isDone;
        }
    }

    public static class PlayerPrefs
    {
        static readonly object gate = new object();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Read() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        /// <summary>"" when the key is absent.</summary>
        public static string GetString(string key)
        {
            lock (gate)
                return Read().TryGetValue(key, out string value) ? value : string.Empty;
        }

        /// <summary>Written to the file at once, so another process sees it.</summary>
        public static void SetString(string key, string value)
        {
            lock (gate)
            {
                Dictionary<string, string> all = Read();
                all[key] = value;
                string temp = FilePath + ".tmp";
                File.WriteAllText(temp, JsonSerializer.Serialize(all));
                File.Move(temp, FilePath, true);
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
                if (File.Exists(FilePath))
                    File.Delete(FilePath);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are not written, so a load only records the scene's name.</summary>
    public static class SceneManager
    {
        static string activeScene = string.Empty;

        public static void LoadScene(string sceneName) => activeScene = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation(sceneName);
            EngineLoop.sceneLoads.Add(op);
            return op;
        }
    }
}
