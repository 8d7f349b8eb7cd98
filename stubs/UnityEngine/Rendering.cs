// Headless stand-in for UnityEngine used to run SwimFish: cameras, renderers, materials, textures, text meshes, animations.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public int cullingMask = -1;

        // orthographic camera at its position, orthographic size 1
        public Vector3 WorldToScreenPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3((v.x - c.x) * Screen.height / 2f + Screen.width / 2f, (v.y - c.y) * Screen.height / 2f + Screen.height / 2f, v.z - c.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        internal Material mat;

        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = new Color(1, 1, 1, 1);
        public Vector2 mainTextureOffset;
    }

    /// <summary>
    /// Carries no size or pixel data, unlike Unity's Texture, which exposes width and height.
    /// </summary>
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public enum WrapMode
    {
        Default = 0, Once = 1, Loop = 2
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationState
    {
        public WrapMode wrapMode;
        public int layer;
        public float weight, speed = 1, normalizedTime;

        public static implicit operator bool(AnimationState s) { return s != null; }
    }

    // holds no clips: nothing in the headless game adds any, so nothing ever plays
    public class Animation : Behaviour
    {
        public AnimationClip clip;

        public bool isPlaying { get { return false; } }
        public AnimationState this[string name] { get { return null; } }
        public int GetClipCount() { return 0; }
        public bool Play() { return false; }
        public bool Play(string animation) { return false; }
        public void Stop() { }
    }
}
