// Stand-in for Unity's Resources and TextAsset (UnityEngine is not available here): files under Application.dataPath/Resources.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // path + ".csv"/".txt" is a TextAsset, ".wav" an AudioClip, ".png" a Sprite; null when missing.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in new[] { ".csv", ".txt" })
                    if (File.Exists(file + ext))
                        return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
            if (systemTypeInstance.IsAssignableFrom(typeof(AudioClip)) && File.Exists(file + ".wav"))
                return AudioClip.LoadWav(file + ".wav");
            if (systemTypeInstance.IsAssignableFrom(typeof(Sprite)) && File.Exists(file + ".png"))
                return new Sprite(Path.GetFileName(path));
            return null;
        }

        // Nothing to free in the stand-in.
        public static void UnloadAsset(Object assetToUnload) { }
        public static void UnloadUnusedAssets() { }
    }
}
