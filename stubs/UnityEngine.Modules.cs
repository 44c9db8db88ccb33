// Stand-in for Unity's rendering, animation, audio, physics and Android modules: each component keeps
// the state the scripts set and shows it through ToString; no picture, animation, sound or device is
// behind them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Sprite : Object
    {
        internal Vector3 size;

        /// <summary>
        /// Unity's Sprite has no public constructor, since sprites come from assets or
        /// Sprite.Create. Here the size in world units is given directly.
        /// </summary>
        public Sprite(string name, float width, float height)
        {
            this.name = name;
            size = new Vector3(width, height, 0);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.localScale;
                // Only the size is set, from the sprite and this object's own localScale. Unity's
                // bounds are in world space, centred on the renderer and scaled by the parents as
                // well.
                return new Bounds { size = new Vector3(sprite.size.x * scale.x, sprite.size.y * scale.y, 0) };
            }
        }

        public override string ToString() { return "sprite " + (sprite == null ? "none" : sprite.name); }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private string state;

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.ContainsKey(name) && bools[name]; }
        /// <summary>
        /// Only the name is recorded, and layer and normalizedTime are ignored. Unity would
        /// actually start that state.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }

        public override string ToString()
        {
            return "animator " + (enabled ? "on" : "off") + string.Concat(bools.Select(b => " " + b.Key + "=" + b.Value))
                + (state == null ? "" : " played " + state);
        }
    }

    public class ParticleSystem : Component
    {
        private bool playing;

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public override string ToString() { return "particles " + (playing ? "playing" : "stopped"); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true once set, whether or not loop is on. In Unity, a clip that does not
        /// loop stops playing at its end.
        /// </summary>
        public void Play() { isPlaying = clip != null; }

        public override string ToString()
        {
            return "audio " + (clip == null ? "none" : clip.name) + (isPlaying ? " playing" : "") + (loop ? " loop" : "") + " volume " + volume;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize;
        public RenderTexture targetTexture;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // Unity's is the camera tagged MainCamera; here it is the first camera of the scene.
        public static Camera main
        {
            get { return GameObject.SceneObjects().Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        // No renderer stands behind this: the target keeps blank pixels.
        public void Render() { }

        public override string ToString() { return "camera size " + orthographicSize; }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth) { }
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Object
    {
        private readonly int width;
        private readonly int height;
        private readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        // The active render texture holds no drawn pixels, so the copy stays blank.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, png);
            return png.ToArray();
        }
    }

    // A device whose app has no signing signatures: every object answered is another blank one.
    public class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args) { return Blank<T>(); }
        public T Get<T>(string fieldName) { return Blank<T>(); }
        public T GetStatic<T>(string fieldName) { return Blank<T>(); }

        private static T Blank<T>()
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
