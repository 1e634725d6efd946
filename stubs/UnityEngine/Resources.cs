// Stand-in for the Unity engine's Resources and TextAsset (reads Resources/ beside the built game).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes, string name) { data = bytes; this.name = name; }
        public string text
        {
            get
            {
                int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, bom, data.Length - bom);
            }
        }
    }

    public static class Resources
    {
        static readonly string[] TextExt = { ".json", ".txt" };
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Text(path);

        public static T Load<T>(string path) where T : Object
        {
            string name = Path.GetFileName(path);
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
            var files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var f in files)
                if (Array.IndexOf(TextExt, Path.GetExtension(f).ToLowerInvariant()) >= 0)
                    list.Add(new TextAsset(File.ReadAllBytes(f), Path.GetFileNameWithoutExtension(f)));
            return list.ToArray();
        }

        static TextAsset Text(string path)
        {
            foreach (var ext in TextExt)
            {
                var f = Path.Combine(Root, path + ext);
                if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f), Path.GetFileName(path));
            }
            return null;
        }
    }
}
