// A stand-in for the Unity engine, written to run these scripts here: textures, rendering, sound and
// animation, as far as the scripts use them. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>y = 0 is the bottom row.</summary>
        public Color GetPixel(int x, int y) => pixels[y * width + x];

        internal void SetPixel(int x, int y, Color c) => pixels[y * width + x] = c;
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.png beside the running program; null where there is none.</summary>
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file)) return null;
            ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
            Texture2D t = new Texture2D(image.Width, image.Height);
            byte[] d = image.Data;
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                {
                    int i = ((image.Height - 1 - y) * image.Width + x) * 4;
                    t.SetPixel(x, y, new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f));
                }
            return t;
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        bool own;

        /// <summary>Reading it gives the renderer its own copy of its material.</summary>
        public Material material
        {
            get
            {
                if (!own) shared = shared is null ? new Material() : (Material)shared.Clone();
                own = true;
                return shared;
            }
            set
            {
                shared = value;
                own = false;
            }
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class GUISkin : Object { }

    public struct LayerMask { }

    public class HideInInspector : Attribute { }

    public enum KeyCode { Space }

    public enum PrimitiveType { Capsule, Plane, Quad }

    public class AudioClip : Object
    {
        public readonly float length;
        public AudioClip(float length) => this.length = length;
    }

    public class AudioSource : Component
    {
        public float pitch = 1;
        double until;

        /// <summary>True while a shot's clip length hasn't passed.</summary>
        public bool isPlaying => Time.now < until;
        public void PlayOneShot(AudioClip clip) => until = Math.Max(until, Time.now + clip.length);
    }

    /// <summary>Plays no clip; a trigger or a state calls the methods that the host says its clip's events call.</summary>
    public class Animator : Component
    {
        public readonly Dictionary<string, string[]> events = new Dictionary<string, string[]>();
        public float speed = 1;

        public void SetTrigger(string name) => Events(name);
        public void Play(string name) => Events(name);
        public void SetBool(string name, bool value) { }

        void Events(string name)
        {
            if (events.TryGetValue(name, out string[] methods))
                foreach (string m in methods)
                    Engine.Send(gameObject, m);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Bakes no mesh: agents walk straight.</summary>
    public class NavMeshSurface : Component
    {
        public LayerMask layerMask;
        public void BuildNavMesh() { }
    }

    public class NavMeshAgent : Component
    {
        public float speed = 3.5f, baseOffset;
        public bool isStopped;
        Vector3 target;
        bool going;

        public Vector3 destination
        {
            get => target;
            set
            {
                target = value;
                going = true;
            }
        }

        /// <summary>Straight toward the destination at its speed.</summary>
        internal void Walk()
        {
            float left = Vector3.Distance(target, transform.position), step = speed * Time.deltaTime;
            if (going && !isStopped && left > 0)
                transform.position = left <= step ? target : transform.position + (target - transform.position) * (step / left);
        }
    }
}
