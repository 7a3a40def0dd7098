// Stand-in for Unity's assets (Sprite, Texture, Material, AudioClip, Font) and AudioSource:
// blank assets that hold their state; nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; } = 64;
        public int height { get; set; } = 64;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        Texture2D m_Texture;

        public Texture2D texture { get { return m_Texture ?? (m_Texture = new Texture2D { name = name }); } }
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(1, 1, 0)); } }
    }

    public class Material : Object
    {
        [System.NonSerialized] readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material() { }
        public Material(Material source) { name = source?.name; }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public float GetFloat(string name) { return m_Values.TryGetValue(name, out object v) ? (float)v : 0; }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public void SetColor(string name, Color value) { m_Values[name] = value; }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Every clip reports one second here, while Unity gives the clip's real duration. So a
        /// non-looping source stops counting as playing one second after Play.
        /// </summary>
        public float length { get { return 1; } }
    }

    public sealed class Font : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        float m_PlayedAt = -1;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        /// <summary>Playing from Play until Stop, or for the clip's length when not looping.</summary>
        public bool isPlaying { get { return m_PlayedAt >= 0 && (loop || Time.time - m_PlayedAt < (clip != null ? clip.length : 1)); } }

        public void Play() { m_PlayedAt = Time.time; }
        /// <summary>
        /// This body is empty, so nothing plays and isPlaying is unaffected. Unity plays the clip
        /// once through this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { m_PlayedAt = -1; }
        public void Pause() { m_PlayedAt = -1; }
    }
}
