using UnityEngine;

/// <summary>
/// An item asset shown in a cell: its image, tint and the text keys of its title and description.
/// </summary>
public class ScriptableItemBase : ScriptableObject
{
    public Texture image;
    public Color colour = Color.white;
    public string titleKey;
    public string descriptionKey;
}
