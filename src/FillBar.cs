using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

public class FillBar : BaseBehaviour
/// <summary>
/// Fills an image bar based on the delta passed in from 0 - 1
/// </summary>
{

    [SerializeField] Image m_bar;

    public void UpdateFillBar(float delta)
    {
        // Expects a value from 0 to 1; the image's fill method decides how this is drawn.
        m_bar.fillAmount = delta;
    }
}
