// Stands in for the Unity engine's 2D physics, camera, renderer, sound, animation, UI and text
// parts: circles for colliders, and plain records where the engine would draw or play.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
        public bool isTrigger;
        // Where the physics world has the collider: taken when it wakes and at each sync, not
        // each time its transform moves.
        internal Vector3 pose;
    }

    public enum ForceMode2D { Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Engine.Live<Collider2D>().Where(c => Overlaps(c, point, radius)).ToArray();

        internal static bool Overlaps(Collider2D collider, Vector2 point, float radius) =>
            Vector2.Distance(collider.pose, point) <= collider.radius + radius;

        public static void SyncTransforms() => Engine.Live<Collider2D>().ForEach(c => c.pose = c.transform.position);
    }

    // Screen units map one to one onto world units.
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public int playCount;
        public void PlayOneShot(AudioClip clip) => playCount++;
    }

    public class Animator : Behaviour
    {
        public string trigger;
        public void SetTrigger(string name) => trigger = name;
    }

    public class SerializeField : Attribute { }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
    }
}
