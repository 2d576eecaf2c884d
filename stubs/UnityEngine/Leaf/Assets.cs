// Stand-in for the Unity engine's assets (UnityEngine.Sprite, Texture, Texture2D, Material, Font, AudioClip,
// AnimationClip, RuntimeAnimatorController). The art is not here: an asset holds the values set on it and draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        Rect m_Rect;
        Texture2D m_Texture;

        public Rect rect { get { return m_Rect; } }
        public Texture2D texture { get { return m_Texture; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.m_Texture = texture;
            sprite.m_Rect = rect;
            return sprite;
        }
    }

    public class Font : Object
    {
    }

    public sealed class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        // the renderer this material was made for (Renderer.material gives each renderer its own)
        internal Renderer owner;

        public Texture mainTexture
        {
            get { return textures.TryGetValue("_MainTex", out Texture t) ? t : null; }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return offsets.TryGetValue("_MainTex", out Vector2 v) ? v : new Vector2(0f, 0f); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }

        internal Material Copy()
        {
            Material m = new Material();
            m.name = name + " (Instance)";
            m.floats = new Dictionary<string, float>(floats);
            m.textures = new Dictionary<string, Texture>(textures);
            m.offsets = new Dictionary<string, Vector2>(offsets);
            return m;
        }
    }
}
