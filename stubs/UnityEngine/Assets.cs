// Stand-in for Unity's resources, sprites, text assets, sound and animation.
// Resources are read from Assets/Resources beside the build output.
using System;
using System.IO;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] soundFiles = { ".wav", ".ogg", ".mp3" };

        static string Folder => Path.Combine(Application.dataPath, "Resources");

        // A prefab: the scene is not shipped, so it is an empty template object named after it.
        public static Object Load(string path) => new GameObject(Path.GetFileName(path), false);

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Folder, path);
            if (typeof(T) == typeof(Sprite))
                return File.Exists(file + ".png") ? (T)(Object)new Sprite(file + ".png") : null;
            if (typeof(T) == typeof(TextAsset))
            {
                // Only .json is tried, then .txt; Unity also reads .bytes, .csv, .xml and other
                // text extensions as text assets.
                string found = new[] { ".json", ".txt" }.Select(e => file + e).FirstOrDefault(File.Exists);
                return found == null ? null : (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(found) };
            }
            return Load(path) as T;
        }

        public static Object[] LoadAll(string path)
        {
            string folder = Path.Combine(Folder, path);
            if (!Directory.Exists(folder))
                return new Object[0];
            // Only files with a lowercase .wav, .ogg or .mp3 extension come back, sorted by path
            // and all as clips; Unity's LoadAll returns assets of every type.
            return Directory.GetFiles(folder).Where(f => soundFiles.Contains(Path.GetExtension(f))).OrderBy(f => f)
                .Select(f => (Object)new AudioClip(f)).ToArray();
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture2D : Object
    {
        readonly ImageResult image;

        internal Texture2D(ImageResult image) => this.image = image;

        public int width => image.Width;
        public int height => image.Height;

        // Origin bottom-left; coordinates outside wrap around (Repeat mode).
        public Color GetPixel(int x, int y)
        {
            x = ((x % width) + width) % width;
            y = ((y % height) + height) % height;
            int i = ((height - 1 - y) * width + x) * 4;
            byte[] d = image.Data;
            return new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f);
        }
    }

    public class Sprite : Object
    {
        internal Sprite(string file)
        {
            name = Path.GetFileNameWithoutExtension(file);
            using (FileStream stream = File.OpenRead(file))
                texture = new Texture2D(ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha));
        }

        public Texture2D texture { get; }
    }

    public class AudioClip : Object
    {
        internal AudioClip(string file)
        {
            name = Path.GetFileNameWithoutExtension(file);
            byte[] data = File.ReadAllBytes(file);
            // The length is the bytes after a 44-byte header divided by the byte rate read at
            // offset 28, which is a plain PCM WAV layout; Unity measures the decoded clip.
            int byteRate = data.Length > 44 ? BitConverter.ToInt32(data, 28) : 0;
            length = byteRate > 0 ? (data.Length - 44) / (float)byteRate : 0;
        }

        public float length { get; }
    }

    // Nothing is heard here: a source only keeps whether it is playing.
    public class AudioSource : Behaviour
    {
        double startTime = double.NegativeInfinity;

        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; }
        public bool loop { get; set; }
        public bool isPlaying => Time.now >= startTime && (loop || Time.now <= startTime + clip.length);

        public void Play() => startTime = Time.now;

        public void Stop() => startTime = double.NegativeInfinity;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime => 0;

        public bool IsName(string name) => false;
    }

    // An animator without a controller: it records the state asked for and matches no state name.
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public string state { get; private set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => state = stateName;

        public void SetBool(string name, bool value) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }
}
