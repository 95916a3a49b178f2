// Replacement for the maker's framework (Core.Utils): behaviour bases, saved values and the clock.
using System;
using UnityEngine;

namespace Core.Utils
{
    /// <summary>
    /// The lifecycle messages as overridable methods, so subclasses call base first.
    /// </summary>
    public class BaseBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }

    /// <summary>
    /// Instance is the live T: the first to wake, which runs Init once.
    /// </summary>
    public class MonoSingleton<T> : BaseBehaviour where T : MonoSingleton<T>
    {
        public static T Instance { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            if (Instance == null)
            {
                Instance = (T)this;
                Init();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (Instance == this)
            {
                Instance = null;
            }
        }

        protected virtual void Init()
        {
        }
    }

    /// <summary>
    /// Typed values over PlayerPrefs; the prefix forms save under prefix + key.
    /// </summary>
    public static class SaveDataManager
    {
        public static bool GetBool(string key, bool defaultValue) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        public static bool GetBool(string prefix, string key, bool defaultValue = false) => GetBool(prefix + key, defaultValue);
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static void SetBool(string prefix, string key, bool value) => SetBool(prefix + key, value);
        public static int GetInt(string prefix, string key, int defaultValue) => PlayerPrefs.GetInt(prefix + key, defaultValue);
        public static void SetInt(string prefix, string key, int value) => PlayerPrefs.SetInt(prefix + key, value);
        public static long GetLong(string key, long defaultValue) => long.TryParse(PlayerPrefs.GetString(key), out long value) ? value : defaultValue;
        public static void SetLong(string key, long value) => PlayerPrefs.SetString(key, value.ToString());
    }

    public static class Date
    {
        public static long GetEpochTimeMills() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
