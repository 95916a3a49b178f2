// Replacement for the maker's UI framework: an animator that keeps the animation it plays, and popups
// that are created as objects that keep their prefab path. Nothing is drawn.
using System;
using UnityEngine;

namespace UI
{
    public class UIAnimator : MonoBehaviour
    {
        public string playing { get; private set; }

        public void PlayAnimation(string animation)
        {
            playing = animation;
        }
    }
}

namespace UI.Popups
{
    public class PopupBase : MonoBehaviour
    {
        public string path { get; private set; }

        public static void ShowPopup<T>(string path, Action<T> callback = null) where T : PopupBase
        {
            T popup = new GameObject(path).AddComponent<T>();
            popup.path = path;
            callback?.Invoke(popup);
        }
    }

    public class PopupForceUpgrade : PopupBase
    {
    }

    public class PopupNoConnection : PopupBase
    {
    }
}
