// Stand-in for Unity's rendering side. Nothing is drawn: sprites, textures, renderers, particles and the
// immediate-mode GUI keep the values the game sets, so what a player would see can be read from them.
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        private Color32[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }

        public Color32[] GetPixels32() { return pixels ?? new Color32[width * height]; }

        public void Apply() { }

        /// <summary>Keeps the image's bytes; no pixels are decoded.</summary>
        public bool LoadImage(byte[] data)
        {
            return data != null && data.Length > 0;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "sprite" };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public int sortingLayerID;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool enableEmission = true;
        public float startLifetime = 1f;
        public Color startColor = Color.white;

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>
    /// Immediate-mode GUI: never drawn and never pressed; the labels of the last frame's OnGUI
    /// calls are kept in Labels.
    /// </summary>
    public static class GUILayout
    {
        public static readonly System.Collections.Generic.List<string> Labels = new System.Collections.Generic.List<string>();

        public static void Label(string text, GUIStyle style) { Labels.Add(text); }

        public static bool Button(string text) { return false; }
    }
}

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Animator: no clips play; it keeps the last trigger and values set.</summary>
    public class Animator : Behaviour
    {
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name) { LastTrigger = name; }

        public void SetInteger(string name, int value) { LastTrigger = name + "=" + value; }
    }

    public class SpriteMask : Renderer { }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }
}

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Camera: screen and world map one to one, so it keeps only its settings.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = Screen.height / 2f;
        public float aspect = (float)Screen.width / Screen.height;
        public float depth;
    }

    /// <summary>Stand-in for Unity's Canvas: keeps the camera it draws for.</summary>
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public string sortingLayerName = "Default";
    }

    /// <summary>Stand-in for Unity's CanvasGroup: whether the group's widgets take taps.</summary>
    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's layers: the built-in layer names and their numbers.</summary>
    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }
}
