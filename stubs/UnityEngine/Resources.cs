// Stand-in for the Unity engine's Resources and TextAsset (reads the .json and .txt files of Resources/ beside the built game).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string text, string name) { this.text = text; this.name = name; }
        public string text { get; }
    }

    public static class Resources
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Text(path);

        public static T Load<T>(string path) where T : Object
        {
            string name = Path.GetFileName(path);
            // Sprites, textures and audio clips come back as named placeholders even when no such
            // asset exists, unlike Unity, which returns null.
            if (typeof(T) == typeof(Sprite)) return Sprite.Placeholder(name) as T;
            if (typeof(T) == typeof(Texture2D)) return new Texture2D(4, 4) { name = name } as T;
            if (typeof(T) == typeof(AudioClip)) return new AudioClip { name = name } as T;
            return Text(path) as T;
        }

        public static Object[] LoadAll(string path)
        {
            var dir = Path.Combine(Root, path);
            var list = new List<Object>();
            if (!Directory.Exists(dir)) return list.ToArray();
            var files = Array.FindAll(Directory.GetFiles(dir), f => f.EndsWith(".json") || f.EndsWith(".txt"));
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var f in files) list.Add(new TextAsset(File.ReadAllText(f), Path.GetFileNameWithoutExtension(f)));
            return list.ToArray();
        }

        static TextAsset Text(string path)
        {
            var f = Path.Combine(Root, path + ".json");
            if (!File.Exists(f)) f = Path.ChangeExtension(f, ".txt");
            return File.Exists(f) ? new TextAsset(File.ReadAllText(f), Path.GetFileName(path)) : null;
        }
    }
}
