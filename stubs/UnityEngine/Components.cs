// Stand-in for the Unity components the game holds as plain state: renderers, camera, canvas, audio, particles,
// 2D bodies and colliders. Nothing is drawn or played; the 2D physics step is in Physics2D.cs.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteMask : Renderer
    {
        public int backSortingOrder { get; set; }
        public int frontSortingOrder { get; set; }
    }

    public class Camera : Behaviour
    {
        static Camera currentCamera;
        public static Camera current { get { return currentCamera ?? FindObjectOfType<Camera>(); } set { currentCamera = value; } }
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get; set; } = new Rect(0, 0, Screen.width, Screen.height);

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }

        // An orthographic camera: the screen spans orthographicSize*2 world units in height around the camera.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = Screen.height / (orthographicSize * 2f);
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * unit + Screen.width / 2f, (p.y - c.y) * unit + Screen.height / 2f, p.z);
        }
    }

    public class Canvas : Behaviour { }

    // Read by the host: a popup with a CanvasGroup that does not block raycasts lets touches through to what lies behind.
    public class CanvasGroup : Behaviour { public bool blocksRaycasts = true; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        float playedAt = -1f;
        public bool isPlaying { get { return playedAt >= 0 && (loop || Time.unscaledTime - playedAt < (clip != null ? clip.length : 0f)); } }
        public void Play() { playedAt = Time.unscaledTime; }
        public void Stop() { playedAt = -1f; }
    }

    public class ParticleSystem : Component
    {
        float startedAt = -1f;
        public float time { get { return startedAt < 0 ? 0 : Time.time - startedAt; } set { startedAt = Time.time - value; } }
        public bool isPlaying { get { return startedAt >= 0; } }
        public void Play() { startedAt = Time.time; }
        public void Stop() { startedAt = -1f; }
        public void Clear() { }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        public bool usedByComposite { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(names, layerName);
            if (i >= 0) return i;
            // User layers 8..31 are given in the order they are first asked for.
            return Physics2D.UserLayer(layerName);
        }
    }
}
