using Core.Utils;
using UnityEngine;

public class FitBoxCollider : BaseBehaviour
/// <summary>
/// Fits a box collider to the transform size
/// </summary>
{
    protected override void Start()
    {
        base.Start();

        RectTransform trans = (RectTransform)transform;
        BoxCollider2D collider = GetComponent<BoxCollider2D>();

        if (trans != null && collider != null)
        {
            // Sized in Start so the layout has given the rect its final size.
            collider.size = trans.rect.size;
        }
    }
}
