/*
 * Looks up a prestige ball's block in the current game settings by type and derives its sort order
 * from it.
 */
using Core.Utils;
using FalafelServerObjects;

public static class ScriptablePrestigeBallExtensions
/// <summary>
/// Helper class for strings and values for the prestige ball
/// </summary>
{
    /// <summary>
    /// Covers five types; a null ball or a type without a case returns null, and the settings are
    /// read before that check.
    /// </summary>
    public static FalafelGameSettings.PrestigeBallSettings.PrestigeBall GetSettings(this ScriptablePrestigeBall ball)
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
         
        if(ball != null)
        {
            switch (ball.type)
            {
                case ScriptablePrestigeBall.Type.FIRE:
                    return settings.prestigeBallSettings.fire;
                case ScriptablePrestigeBall.Type.ENERGY:
                    return settings.prestigeBallSettings.energy;
                case ScriptablePrestigeBall.Type.DISCO:
                    return settings.prestigeBallSettings.disco;
                case ScriptablePrestigeBall.Type.RAINBOW:
                    return settings.prestigeBallSettings.rainbow;
                case ScriptablePrestigeBall.Type.EYEBALL:
                    return settings.prestigeBallSettings.eyeball;
            }
        }

        return null;
    }

    public static int GetOrder(this ScriptablePrestigeBall ball)
    {
        // Falls back to order 0 when GetSettings finds no block, so such balls sort alongside any
        // whose configured order is 0.
        FalafelGameSettings.PrestigeBallSettings.PrestigeBall setting = GetSettings(ball);

        if (setting != null)
        {
            return setting.order;
        }

        return 0;
    }
}
