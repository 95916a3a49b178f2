// Stand-in for the Unity engine (not Unity): time, saved preferences, the application, and the 2D
// physics and asset types as plain data. Collisions are not simulated; the host sends them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Unlike Unity, where the engine advances these each frame, they change only when the host
        /// sets them, and both start at 0.
        /// </summary>
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Kept in the process; nothing is written to disk.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => s_values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => s_values[key] = value;
        public static string GetString(string key, string defaultValue = "") => s_values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
        public static void SetString(string key, string value) => s_values[key] = value;
        public static void DeleteAll() => s_values.Clear();
    }

    /// <summary>
    /// Unity also has ReachableViaCarrierDataNetwork; this stub has only two values.
    /// </summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>
    /// The host sets the reachability and the version, as the device and the build would.
    /// </summary>
    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get; set; } = "1.0.0";
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "falafel-persistent");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// A plain field: setting it moves nothing here, whereas Unity's physics moves the body.
        /// </summary>
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;

        public ContactPoint2D(Vector2 point, Vector2 normal)
        {
            this.point = point;
            this.normal = normal;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;

        public Collision2D(GameObject gameObject, params ContactPoint2D[] contacts)
        {
            this.gameObject = gameObject;
            this.contacts = contacts;
        }
    }
}
