// Stand-in for the Unity engine (not the engine): shaders, materials, renderers, text, particles
// and audio. Nothing is drawn or played; the start prints what would be.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly List<string> properties = new List<string>();

        /// <summary>A shader that the project holds (Shaders/*.shader beside the program), or null.</summary>
        public static Shader Find(string name)
        {
            var files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Shaders"), "*.shader");
            return files.Any(f => File.ReadAllText(f).Split('"')[1] == name) ? new Shader { name = name } : null;
        }

        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name)) { properties.Add(name); }
            return properties.IndexOf(name);
        }

        internal static string PropertyName(int id) { return properties[id]; }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public void SetFloat(int nameID, float value) { floats[nameID] = value; }

        public override string ToString() { return name + string.Concat(floats.Select(f => " " + Shader.PropertyName(f.Key) + "=" + f.Value.ToString("0.###"))); }
    }

    public class Renderer : Behaviour
    {
        public Material sharedMaterial;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

        /// <summary>
        /// Returns the shared material itself; in Unity, reading material makes and keeps a copy
        /// for this renderer, so changes to it do not reach other renderers.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object { }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { }
        public void Pause() { }
    }

    public class ParticleSystem : Component
    {
        public MainModule main = new MainModule();

        public void Play() { }
        public void Pause() { }
        public void Clear() { }

        public class MainModule
        {
            public MinMaxCurve startDelay;
            public float duration = 5f;
        }

        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve { constant = constant }; }
        }
    }
}
