// Plain stand-ins for services the framework wraps (analytics, audio device, haptics device): they
// log and keep what they were asked to do, for a reader; nothing is sent, played or felt.
using System.Collections.Generic;
using System.Linq;
using Core.Utils;
using UnityEngine;

namespace Core.Analytics
{
    public static class Dispatcher
    {
        public class Param
        {
            public readonly string name;
            public readonly object value;

            public Param(string name, object value)
            {
                this.name = name;
                this.value = value;
            }
        }

        public static readonly List<(string name, Param[] parameters)> SentEvents = new List<(string, Param[])>();

        public static void SendEvent(string name, Param[] parameters)
        {
            SentEvents.Add((name, parameters));
            Debug.Log("analytics " + name + " " + string.Join(", ", parameters.Select(p => p.name + "=" + p.value)));
        }
    }
}

namespace Core.Audio
{
    public class AudioManager : MonoSingleton<AudioManager>
    {
        public readonly List<string> playedClips = new List<string>();

        public void PlayOneShot(string clip, float pitch, float volume)
        {
            playedClips.Add(clip);
        }
    }
}

namespace Core
{
    public class HapticFeedbackManager
    {
        public static readonly HapticFeedbackManager MEDIUM_IMPACT_HAPTIC = new HapticFeedbackManager("medium impact");

        readonly string m_name;

        HapticFeedbackManager(string name)
        {
            m_name = name;
        }

        public void Trigger()
        {
            Debug.Log("haptic " + m_name);
        }
    }
}
