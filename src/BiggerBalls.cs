/*
 * Keeps the ball size multiplier as static state read through GetSizeMutliplier. A BIGGER_BALLS
 * activation sets it to the settings' sizeIncrease, and deactivation restores 1.
 */
using FalafelServerObjects;

public class BiggerBalls : BasePowerUp
{
    private static float s_multiplier = 1f;

    protected override void HandlePowerUpActivated(ScriptablePowerUp.Type type, bool active)
    {
        if (type == ScriptablePowerUp.Type.BIGGER_BALLS)
        {
            FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
            m_active = active;
            // The settings are read only at activation, so a later settings change has no effect
            // until the next toggle.
            s_multiplier = m_active ? settings.powerUpSettings.biggerBalls.sizeIncrease : 1f;
        }
    }

    public static float GetSizeMutliplier()
    {
        return s_multiplier;
    }
}
