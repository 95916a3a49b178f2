/*
 * Tracks DOUBLE_PROFIT as a static 2-or-1 multiplier. On each toggle it passes Kitty the product
 * of that value and Kitty's DoubleRevenueMultiplier, e.g. 2 × 2 = 4.
 */
using Core.Utils;

public class DoubleProfit : BasePowerUp
{
    private static int s_multiplier = 1;

    protected override void HandlePowerUpActivated(ScriptablePowerUp.Type type, bool active)
    {
        if (type == ScriptablePowerUp.Type.DOUBLE_PROFIT)
        {
            m_active = active;
            s_multiplier = m_active ? 2 : 1;
            MonoSingleton<Kitty>.Instance.SetDoubleProfit(s_multiplier * MonoSingleton<Kitty>.Instance.DoubleRevenueMultiplier());
        }
    }

    public static int GetMutliplier()
    {
        return s_multiplier;
    }
}
