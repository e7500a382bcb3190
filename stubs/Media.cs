// Stand-in for Unity's camera, media and UI components: they keep their state and print what they play.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>800 x 600 pixels, half-height 5 world units, centred on the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + new Vector3((position.x - 400) / 60, (position.y - 300) / 60, position.z);
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// volumeScale is ignored and the clip is only printed by name; Unity plays it through this
        /// source at that volume scale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => PlayClipAtPoint(clip, transform.position);

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound " + clip?.name);
    }

    public class ParticleSystem : Component
    {
        public void Play() => Console.WriteLine("particles " + gameObject.name);
    }

    public class Animator : Component
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>
        /// A trigger stays true once set; in Unity a trigger resets when a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
    }

    public class Texture2D : Object
    {
        public readonly int width, height;
        Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();

        // There is no graphics card to upload the pixels to.
        public void Apply()
        {
        }
    }

    public class LineRenderer : Component
    {
        public bool enabled = true;
        public readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public static class Gizmos
    {
        public static Color color;
        public static readonly List<string> drawn = new List<string>();

        public static void DrawWireSphere(Vector3 center, float radius) => drawn.Add($"{color} wire sphere {center} r {radius}");
        public static void DrawSphere(Vector3 center, float radius) => drawn.Add($"{color} sphere {center} r {radius}");
        public static void DrawLine(Vector3 from, Vector3 to) => drawn.Add($"{color} line {from} {to}");
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class RawImage : Component
    {
        public Texture2D texture;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
