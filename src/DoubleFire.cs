/// <summary>
/// Static ball multiplier, 2 while DOUBLE_FIRE is active and 1 otherwise, which callers read
/// through GetBallMutliplier.
/// </summary>
public class DoubleFire : BasePowerUp
{
    private static int s_multiplier = 1;

    protected override void HandlePowerUpActivated(ScriptablePowerUp.Type type, bool active)
    {
        if (type == ScriptablePowerUp.Type.DOUBLE_FIRE)
        {
            m_active = active;
            s_multiplier = m_active ? 2 : 1;
        }
    }

    public static int GetBallMutliplier()
    {
        return s_multiplier;
    }
}
