/// <summary>
/// Static damage multiplier, 2 while DOUBLE_DAMAGE is active and 1 otherwise, which callers read
/// through GetDamageMutliplier.
/// </summary>
public class DoubleDamage : BasePowerUp
{
    private static int s_multiplier = 1;

    protected override void HandlePowerUpActivated(ScriptablePowerUp.Type type, bool active)
    {
        if (type == ScriptablePowerUp.Type.DOUBLE_DAMAGE)
        {
            m_active = active;
            s_multiplier = m_active ? 2 : 1;
        }
    }

    public static int GetDamageMutliplier()
    {
        return s_multiplier;
    }
}
