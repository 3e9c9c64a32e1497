// Stand-in for what Unity draws and plays: cameras, renderers, sprites, materials, text meshes,
// animators, particles and audio. Nothing is drawn or heard; each keeps the state the scripts set
// so the host can show it. The orthographic Camera maps screen pixels (Screen.width x
// Screen.height) to world units, which is how a finger on the board is placed.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = Color.black;

        /// <summary>The first active camera.</summary>
        public static Camera main
        {
            get { return FindObjectOfType<Camera>(); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 origin = transform.position;
            return new Vector3(origin.x + (screen.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                               origin.y + (screen.y / Screen.height - 0.5f) * 2f * orthographicSize, screen.z + origin.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 origin = transform.position;
            return new Vector3(((world.x - origin.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                               ((world.y - origin.y) / (2f * orthographicSize) + 0.5f) * Screen.height, world.z - origin.z);
        }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public int sortingOrder;

        /// <summary>Each renderer gets its own copy of the material on first use, as in Unity.</summary>
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }

        public Material sharedMaterial
        {
            get { return material; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    public class LineRenderer : Renderer
    {
        // A new line renderer holds two positions, as in Unity.
        private Vector3[] m_Positions = new Vector3[2];

        public int numPositions
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }
    }

    public class TrailRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleSystem : Component
    {
        /// <summary>How many particles were asked for, for the host to show.</summary>
        public int emitted;

        public void Emit(int count)
        {
            emitted += count;
        }
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played; no clips exist here, so each lasts one second.</summary>
        public string state = "";

        public void Play(string stateName)
        {
            state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = 1f };
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        private bool m_Playing;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Pause()
        {
            m_Playing = false;
        }

        public void UnPause()
        {
            m_Playing = clip != null;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
        }
    }
}
