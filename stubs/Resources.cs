// Stand-in for the Unity engine: Resources loading from the folder the host names, and scene loading (written from the scripts' calls).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // A registered prefab first, then a file of that name with any extension; the first that gives the type.
        static Object Load(string path, Type t)
        {
            GameObject prefab;
            if (EngineHost.prefabs.TryGetValue(path, out prefab))
                return typeof(Component).IsAssignableFrom(t) ? prefab.GetComponent(t) : t.IsInstanceOfType(prefab) ? prefab : null;
            string dir = Path.GetDirectoryName(Path.Combine(EngineHost.ResourcesFolder, path));
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Files(dir))
                if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                {
                    Object o = Asset(f, t);
                    if (t.IsInstanceOfType(o)) return o;
                }
            return null;
        }

        // The folder's files of the type, by name in ordinal order; a file path gives that one asset.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string dir = Path.Combine(EngineHost.ResourcesFolder, path);
            if (Directory.Exists(dir))
                foreach (string f in Files(dir)) { T o = Asset(f, typeof(T)) as T; if (o != null) list.Add(o); }
            else if (Load<T>(path) != null) list.Add(Load<T>(path));
            return list.ToArray();
        }

        static string[] Files(string dir)
        {
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        // Loaded once per file (and once more as a Sprite), as Unity hands out the same asset each time.
        static Object Asset(string f, Type t)
        {
            string ext = Path.GetExtension(f).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(f);
            bool sprite = ext == ".png" && t == typeof(Sprite);
            Object o;
            if (EngineHost.loaded.TryGetValue(f + sprite, out o)) return o;
            byte[] b = File.ReadAllBytes(f);
            if (sprite)
            {
                Texture2D tex = (Texture2D)Asset(f, typeof(Texture2D));
                o = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            else if (ext == ".png")
                o = new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            else if (ext == ".wav" || ext == ".mp3" || ext == ".ogg")
                o = Clip(name, b);
            else
                o = new TextAsset(b);
            o.name = name;
            EngineHost.loaded[f + sprite] = o;
            return o;
        }

        // A silent clip as long as the WAV data says; 1 s without a WAV header.
        static AudioClip Clip(string name, byte[] b)
        {
            int channels = 1, frequency = 44100, bits = 16, samples = frequency;
            if (b.Length > 12 && b[0] == 'R' && b[1] == 'I' && b[2] == 'F' && b[3] == 'F')
                for (int i = 12; i + 8 <= b.Length; i += 8 + (BitConverter.ToInt32(b, i + 4) + 1) / 2 * 2)
                {
                    string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
                    if (id == "fmt ")
                    {
                        channels = BitConverter.ToInt16(b, i + 10);
                        frequency = BitConverter.ToInt32(b, i + 12);
                        bits = BitConverter.ToInt16(b, i + 22);
                    }
                    if (id == "data") samples = BitConverter.ToInt32(b, i + 4) / (channels * bits / 8);
                }
            return AudioClip.Create(name, samples, channels, frequency, false);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Inside the player loop the switch waits for the end of the frame, as in Unity.
        public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
    }
}
