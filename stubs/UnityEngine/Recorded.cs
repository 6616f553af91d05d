// Stand-in for the Unity engine: rendering, particles and sound, which are only recorded. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { name = shader?.name ?? ""; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; }
    }

    public class Renderer : Component
    {
        Material current;
        public bool enabled { get; set; } = true;
        public Material material { get => current ??= new Material(null); set => current = value; }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public void SetPositions(Vector3[] positions) => points = (Vector3[])positions.Clone();
        public Vector3 GetPosition(int index) => points[index];
    }

    /// <summary>A perspective camera with a 60 degree vertical field of view.</summary>
    public class Camera : Behaviour
    {
        /// <summary>The ray from the camera through a screen point, measured in pixels from the bottom left.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(30 * Math.PI / 180);
            float aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((2 * position.x / Screen.width - 1) * tan * aspect, (2 * position.y / Screen.height - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float gravityModifier { get; set; }
        public void Play() => isPlaying = true;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>Each play is kept, so the host can read which clip played at what volume.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => Host.sounds.Add((clip?.name, volumeScale));
    }
}
