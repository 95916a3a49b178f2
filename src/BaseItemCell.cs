using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

public class BaseItemCell : BaseBehaviour
/// <summary>
/// Base item cell. Used for cells that displaying a value (string) and description.
/// </summary>
{
    [SerializeField] Text m_title;
    [SerializeField] protected Text m_description;
    [SerializeField] protected RawImage m_image;
    [SerializeField] protected Image m_buttonImage;

    public void Configure(ScriptableItemBase item)
    {
        // The item colour tints both the button background and the image.
        m_image.texture = item.image;
        m_buttonImage.color = item.colour;
        m_image.color = item.colour;
        m_title.text = Core.Localisation.TextManager.Get(item.titleKey);

        // The description text is optional, so cells without one still configure; the title, image
        // and button image are always written.
        if (m_description != null)
        {
            m_description.text = Core.Localisation.TextManager.Get(item.descriptionKey);
        }
    }
}
