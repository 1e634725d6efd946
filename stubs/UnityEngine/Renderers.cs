// Stand-in for the Unity engine's art, sound and renderer types (plain state holders, nothing drawn or played).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        int w, h;
        Color32[] pixels;
        public Texture2D(int width, int height) { Resize(width, height); }
        void Resize(int width, int height)
        {
            w = width; h = height;
            pixels = new Color32[w * h];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(255, 255, 255, 255);
        }
        public int width => w;
        public int height => h;
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[x + y * w] = color; }
        public void Apply() { }
        /// <summary>
        /// Writes width, height and raw RGBA bytes, unlike Unity, which encodes a real JPEG.
        /// </summary>
        public byte[] EncodeToJPG()
        {
            var b = new byte[8 + pixels.Length * 4];
            BitConverter.GetBytes(w).CopyTo(b, 0);
            BitConverter.GetBytes(h).CopyTo(b, 4);
            for (int i = 0; i < pixels.Length; i++) { var p = pixels[i]; b[8 + i * 4] = p.r; b[9 + i * 4] = p.g; b[10 + i * 4] = p.b; b[11 + i * 4] = p.a; }
            return b;
        }
        /// <summary>
        /// Reads back only that layout; Unity would decode PNG or JPEG data.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 8) return false;
            int nw = BitConverter.ToInt32(data, 0), nh = BitConverter.ToInt32(data, 4);
            if (nw <= 0 || nh <= 0 || (long)nw * nh * 4 + 8 != data.Length) return false;
            Resize(nw, nh);
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(data[8 + i * 4], data[9 + i * 4], data[10 + i * 4], data[11 + i * 4]);
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
        internal static Sprite Placeholder(string name)
        {
            var s = Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        public void SetTextureOffset(string name, Vector2 value) { }
        public void SetFloat(string name, float value) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        [NonSerialized] Material own;
        public Material material
        {
            get
            {
                if (own == null) { own = shared != null ? Instantiate(shared) : new Material(); shared = own; }
                return own;
            }
            set { own = shared = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };
        public float startWidth = 1, endWidth = 1;
        public bool useWorldSpace = true;
        public int positionCount
        {
            get => positions.Count;
            set { while (positions.Count < value) positions.Add(Vector3.zero); if (value < positions.Count) positions.RemoveRange(value, positions.Count - value); }
        }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public sealed class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false once a non-looping
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }

    public class Animator : Behaviour { }

    public class ParticleSystem : Component
    {
        public void Play() { }
        /// <summary>
        /// A fresh default struct, so settings written through it are lost, unlike Unity, where
        /// modules write through to the system.
        /// </summary>
        public ShapeModule shape => default(ShapeModule);
        public MainModule main => default(MainModule);

        public struct ShapeModule { public Vector3 scale; }
        public struct MainModule { public MinMaxGradient startColor; }
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { }
        }
    }
}
