// Stand-in for the Unity engine (UnityEngine): a plain engine, written for this project's scripts.
// Camera, audio, renderers, particles, light, and the assets they use (clip, material, texture, mesh).

using System;

namespace UnityEngine
{
    /// <summary>A 60-degree perspective on a 1280x720 screen, origin bottom-left, looking along transform.forward.</summary>
    public sealed class Camera : Behaviour
    {
        const float ScreenWidth = 1280f;
        const float ScreenHeight = 720f;
        const float NearClip = 0.3f;
        static readonly float s_TanHalf = (float)Math.Tan(30.0 * Math.PI / 180.0);

        internal static Camera s_Current;

        public static Camera main
        {
            get { return Engine.Cameras.Find(c => c.m_Active && !c.m_Destroyed && c.m_GameObject.tag == "MainCamera"); }
        }

        /// <summary>The camera rendering right now (set while OnWillRenderObject runs), else null.</summary>
        public static Camera current
        {
            get { return s_Current; }
        }

        /// <summary>
        /// Screen size and field of view are fixed at 1280x720 and 60 degrees here, unlike Unity,
        /// where they follow the real screen or target texture and the camera's fieldOfView.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Transform t = transform;
            float aspect = ScreenWidth / ScreenHeight;
            float nx = pos.x / ScreenWidth * 2f - 1f;
            float ny = pos.y / ScreenHeight * 2f - 1f;
            Vector3 dir = t.rotation * new Vector3(nx * s_TanHalf * aspect, ny * s_TanHalf, 1f);
            return new Ray(t.position + dir * NearClip, dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float z = local.z;
            float aspect = ScreenWidth / ScreenHeight;
            float x = (local.x / (z * s_TanHalf * aspect) + 1f) * 0.5f * ScreenWidth;
            float y = (local.y / (z * s_TanHalf) + 1f) * 0.5f * ScreenHeight;
            return new Vector3(x, y, z);
        }
    }

    /// <summary>
    /// This stub has no settings at all, unlike Unity's Light, which has color, intensity, range
    /// and type.
    /// </summary>
    public sealed class Light : Behaviour
    {
    }

    public abstract class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        internal override void CopySettingsFrom(Component source)
        {
            enabled = ((Renderer)source).enabled;
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh { get; set; }

        internal override void CopySettingsFrom(Component source)
        {
            base.CopySettingsFrom(source);
            mesh = ((ParticleSystemRenderer)source).mesh;
        }
    }

    /// <summary>Alive for `duration` seconds of game time after it was last activated.</summary>
    public sealed class ParticleSystem : Component
    {
        double m_StartTime;

        public float duration { get; set; } = 1f;

        /// <summary>
        /// Aliveness here is only the time since the last activation against duration, unlike
        /// Unity, where it depends on live particles and on whether the system is still emitting.
        /// </summary>
        public bool IsAlive(bool withChildren)
        {
            if (m_Active && !m_Destroyed && Engine.TimeNow - m_StartTime < duration - 1e-9)
            {
                return true;
            }
            if (withChildren)
            {
                foreach (Transform child in m_GameObject.m_Transform.m_Children)
                {
                    ParticleSystem ps = child.m_GameObject.GetComponent<ParticleSystem>();
                    if (ps != null && ps.IsAlive(true))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal override void OnEngineEnable()
        {
            m_StartTime = Engine.TimeNow;
        }

        internal override void CopySettingsFrom(Component source)
        {
            duration = ((ParticleSystem)source).duration;
        }
    }

    /// <summary>Plays for its clip's length in game time (forever when it loops); playOnAwake starts it on activation.</summary>
    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        double m_StartTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get
            {
                return m_Playing && m_Active && !m_Destroyed && clip != null && (loop || Engine.TimeNow - m_StartTime < clip.length - 1e-9);
            }
        }

        public void Play()
        {
            if (!m_Active)
            {
                return;
            }
            m_Playing = true;
            m_StartTime = Engine.TimeNow;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        internal override void OnEngineEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        internal override void OnEngineDisable()
        {
            m_Playing = false;
        }

        internal override void CopySettingsFrom(Component source)
        {
            base.CopySettingsFrom(source);
            AudioSource s = (AudioSource)source;
            clip = s.clip;
            loop = s.loop;
            playOnAwake = s.playOnAwake;
        }
    }

    public sealed class AudioClip : Object
    {
        AudioClip()
        {
        }

        public float length { get; private set; }

        /// <summary>
        /// Only name and length are set here; channels and stream are ignored and no sample data is
        /// kept, unlike Unity's clip, which keeps channels, frequency and samples.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = lengthSamples / (float)frequency;
            return clip;
        }
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public abstract class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored and not stored, unlike Unity, where the texture keeps its
        /// size and pixel data.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];

        /// <summary>A copy of the vertices (as Unity); setting stores a copy.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        internal override Object CloneAsset()
        {
            Mesh copy = (Mesh)base.CloneAsset();
            copy.m_Vertices = (Vector3[])m_Vertices.Clone();
            return copy;
        }
    }
}
