using Core.Utils;
using UnityEngine;

/// <summary>
/// A pin pays the damage of each ball that hits it into the kitty.
/// </summary>
public class Pin : BaseBehaviour
{
    private const string ANIM_PINHIT = "PinHit";

    [SerializeField] UI.UIAnimator m_animator;

    public void PlayHitAnimation()
    {
        m_animator.PlayAnimation(ANIM_PINHIT);
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        Ball ball = coll.gameObject.GetComponent<Ball>();
        if (ball != null)
        {
            // A standard ball does 1 damage and a prestige ball its power.
            BallPrestige prestige = ball as BallPrestige;
            int damage = prestige != null ? prestige.GetPower() : 1;
            MonoSingleton<Kitty>.Instance.AddToKitty((ulong)(damage * DoubleDamage.GetDamageMutliplier()));
        }
    }
}
