using Core.Utils;
using UnityEngine;

public class Bumper : BaseBehaviour
/// <summary>
/// Bumper behaviour. Uses the cos function to move the bumper left to right across half the width of its parent.
/// </summary>
{
    [SerializeField] float m_offset;
    [SerializeField] BoxCollider2D m_collider;
    float m_width;

    protected override void Awake()
    {
        base.Awake();
        RectTransform parentTransform = (RectTransform)transform.parent;
        // Half the parent width is the swing amplitude; for a parent 600 wide the bumper's x runs
        // from -300 to 300.
        m_width = parentTransform.rect.width * 0.5f;
    }

    protected override void Update()
    {
        base.Update();

        // Each bumper's offset shifts its phase so bumpers sharing a parent move out of step; cos
        // keeps x within plus or minus half the parent's width.
        float cos = Mathf.Cos(Time.time + m_offset);
        transform.localPosition = new Vector3(m_width * cos, transform.localPosition.y, 0);
    }

    public void SetWidth(float width)
    {
        RectTransform rect = (RectTransform)transform;
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        // The collider is resized with the rect so hits match the drawn width; the height is read
        // back after the resize.
        m_collider.size = new Vector2(width, rect.rect.height);

    }

    public float GetWidth()
    {
        RectTransform rect = (RectTransform)transform;
        return rect.rect.width;
    }
}
