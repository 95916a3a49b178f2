// Stand-in for the Unity engine (not Unity API): the host's part that the engine's player loop and the
// operating system would play. It runs frames, sends pause and quit, and unloads every object.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Drives frames with only Start and Update, then coroutines and queued destroys. Unity's
    /// player loop also sends FixedUpdate and LateUpdate, which never run here.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Object> s_pendingDestroy = new List<Object>();
        internal static int s_frame;

        /// <summary>
        /// One frame of dt seconds: Start for new behaviours, Update, coroutines, then destroys.
        /// </summary>
        public static void Frame(float dt)
        {
            s_frame++;
            Time.deltaTime = dt;
            Time.time += dt;
            foreach (Behaviour behaviour in LiveBehaviours().ToList())
            {
                if (!behaviour.m_started && behaviour.isActiveAndEnabled)
                {
                    behaviour.m_started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (Behaviour behaviour in LiveBehaviours().ToList())
            {
                if (behaviour.m_started && behaviour.isActiveAndEnabled && !behaviour.m_destroyed)
                {
                    behaviour.Send("Update");
                }
            }
            foreach (MonoBehaviour behaviour in LiveBehaviours().OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.RunCoroutines();
                }
            }
            DestroyPending();
        }

        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        public static void Quit()
        {
            // Only the message is sent and objects live on until Unload, whereas a quitting Unity
            // player goes on to destroy them.
            Broadcast("OnApplicationQuit");
        }

        /// <summary>
        /// Destroys every object (OnDestroy included) and resets the clock; PlayerPrefs stay.
        /// </summary>
        public static void Unload()
        {
            s_pendingDestroy.AddRange(s_objects);
            DestroyPending();
            Time.time = 0;
        }

        static IEnumerable<Behaviour> LiveBehaviours()
        {
            return s_objects.SelectMany(o => o.m_components).OfType<Behaviour>();
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (Behaviour behaviour in LiveBehaviours().ToList())
            {
                if (behaviour.m_awake && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Send(message, args);
                }
            }
        }

        static void DestroyPending()
        {
            while (s_pendingDestroy.Count > 0)
            {
                Object obj = s_pendingDestroy[0];
                s_pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.m_children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component component in gameObject.m_components.ToList())
                {
                    DestroyNow(component);
                }
                gameObject.transform.SetParent(null, false);
                s_objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                // No OnDisable is sent first, unlike Unity, which calls OnDisable on an enabled
                // behaviour before its OnDestroy.
                component.m_destroyed = true;
                if (component.m_awake)
                {
                    component.Send("OnDestroy");
                }
                component.gameObject.m_components.Remove(component);
            }
            obj.m_destroyed = true;
        }
    }
}
