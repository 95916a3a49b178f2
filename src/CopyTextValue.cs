using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

public class CopyTextValue : BaseBehaviour
/// <summary>
/// Copy the input text into this text field. Used for when cash updates in the title and score calculator use the same value.
/// </summary>
{
    [SerializeField] Text m_input;

    Text m_text;

    protected override void Awake()
    {
        base.Awake();
        m_text = GetComponent<Text>();
    }

    protected override void Update()
    {
        base.Update();

        // Copied every frame, so this field lags its source by at most one frame.
        m_text.text = m_input.text;
    }
}
