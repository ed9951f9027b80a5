// Stand-in for the Unity engine's camera, renderers, animation, particles, textures and the Android
// bridge, plain: nothing is drawn. The camera is orthographic and maps viewport and screen points to
// the world; Texture2D reads the blank screen and encodes a real PNG; Android calls are only logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => Engine.LiveObjects(g => g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// Always uses orthographic math and ignores the camera's rotation, whatever orthographic
        /// holds; Unity projects through the camera's full transform and uses a perspective
        /// projection when orthographic is false.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x * 2f - 1f) * orthographicSize * aspect, p.y + (v.y * 2f - 1f) * orthographicSize, p.z + v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer { }

    public class Sprite : Object { }
    public class Font : Object { }

    public class Animator : Behaviour
    {
        [NonSerialized] internal Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>
        /// Parameters are only stored here; unlike Unity's Animator, no controller runs, so nothing
        /// reacts to them.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
    }

    public struct ParticleCollisionEvent { }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float value) => new MinMaxCurve { constant = value };
        }
        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxCurve startRotation { get => system.startRotation; set => system.startRotation = value; }
        }
        internal MinMaxCurve startRotation;
        public MainModule main => new MainModule { system = this };
        public void Play() { }
        public void Clear() { }
    }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture2D : Object
    {
        public int width, height;
        byte[] rgb;
        /// <summary>
        /// Three bytes per pixel are kept whatever format is passed, while Unity keeps four for
        /// RGBA32; mipChain is ignored.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            rgb = new byte[width * height * 3];
        }
        /// <summary>Nothing is rendered, so the screen read back is black.</summary>
        public void ReadPixels(Rect source, int destX, int destY) => Array.Clear(rgb, 0, rgb.Length);
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    z.Write(rgb, y * width * 3, width * 3);
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void WriteInt(Stream s, int v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            WriteInt(s, data.Length);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    public class AndroidJavaObject
    {
        protected string className;
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("Android: new " + className);
        }
        public void Call(string method, params object[] args) => Debug.Log("Android: " + className + "." + method);
        public T Call<T>(string method, params object[] args) => Answer<T>(method);
        public T CallStatic<T>(string method, params object[] args) => Answer<T>(method);
        public T GetStatic<T>(string field) => Answer<T>(field);
        /// <summary>
        /// No Java code runs, where Unity calls into Java: this logs the member, then answers a
        /// string with the member's name, an AndroidJavaObject with a new one named after it, and
        /// anything else with the default value.
        /// </summary>
        T Answer<T>(string member)
        {
            Debug.Log("Android: " + className + "." + member);
            if (typeof(T) == typeof(string)) return (T)(object)member;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + member);
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }
}
