// Stand-in for Unity's UI components (not Unity): the fields the game's scripts read and write.
// Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1;
        public Sprite sprite;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> m_listeners = new List<Action>();

            public void AddListener(Action listener) => m_listeners.Add(listener);

            public void Invoke()
            {
                foreach (Action listener in m_listeners.ToArray())
                {
                    listener();
                }
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public bool horizontal = true;
        public float horizontalNormalizedPosition;
        public RectTransform content;
    }
}
