/*
 * Maps a power-up to its block in the current game settings by type, and derives its duration, its
 * sort order and its localised countdown text.
 */
using Core.Utils;
using FalafelServerObjects;

public static class ScriptablePowerUpExtensions
/// <summary>
/// Helper class for strings and values for the power ups
/// </summary>
{
    /// <summary>
    /// Returns 0 when there is no settings block, that is for a null power-up or a type with no
    /// case in GetPowerUpSetting.
    /// </summary>
    public static int GetDuration(this ScriptablePowerUp powerUp)
    {
        FalafelGameSettings.PowerUpSettings.BaseSetting setting = GetPowerUpSetting(powerUp);

        if(setting != null)
        {
            return setting.duration;
        }

        return 0;
    }

    public static int GetOrder(this ScriptablePowerUp powerUp)
    {
        // During the power-up tutorial step, Make It Rain sorts first so the tutorial hand can point
        // at it.
        if (MonoSingleton<FTUE>.Instance.CurrentTutorial() == FTUE.POWER_UP_TUTORIAL && powerUp.type == ScriptablePowerUp.Type.MAKE_IT_RAIN)
        {
            // -1 sorts ahead of any setting whose order is 0 or above.
            return -1;
        }

        FalafelGameSettings.PowerUpSettings.BaseSetting setting = GetPowerUpSetting(powerUp);

        if (setting != null)
        {
            return setting.order;
        }

        // A missing settings block sorts as order 0.
        return 0;
    }

    public static FalafelGameSettings.PowerUpSettings.BaseSetting GetPowerUpSetting(this ScriptablePowerUp powerUp)
    {
        // Settings are read before the null check; a null power-up or a type without a case
        // returns null.
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();

        if (powerUp != null)
        {
            switch (powerUp.type)
            {
                case ScriptablePowerUp.Type.MAKE_IT_RAIN:
                    return settings.powerUpSettings.makeItRain;
                case ScriptablePowerUp.Type.DOUBLE_PROFIT:
                    return settings.powerUpSettings.doubleProfit;
                case ScriptablePowerUp.Type.DOUBLE_DAMAGE:
                    return settings.powerUpSettings.doubleDamage;
                case ScriptablePowerUp.Type.BOUNCY_BALLS:
                    return settings.powerUpSettings.bouncyBalls;
                case ScriptablePowerUp.Type.BIGGER_BALLS:
                    return settings.powerUpSettings.biggerBalls;
                case ScriptablePowerUp.Type.DOUBLE_FIRE:
                    return settings.powerUpSettings.doubleFire;
                // IAP_DOUBLE_REVENUE reads the iapDoubleProfit block.
                case ScriptablePowerUp.Type.IAP_DOUBLE_REVENUE:
                    return settings.powerUpSettings.iapDoubleProfit;
            }
        }

        return null;
    }

    public static string GetRemainingTimeAsString(int seconds)
    {
        string time = string.Empty;
        System.TimeSpan t = System.TimeSpan.FromSeconds(seconds);

        int sec = t.Seconds;
        int min = t.Minutes;
        // TotalHours folds days into hours, so 90000 seconds gives 25 rather than 1.
        int h = (int)t.TotalHours;

        // All three parts are formatted on every call, each localised pattern taking one number;
        // only the ones needed are joined.
        string countDown = string.Format(Core.Localisation.TextManager.Get("PowerUpBar.CountDown"), sec);
        string countDownm = string.Format(Core.Localisation.TextManager.Get("PowerUpBar.CountDownm"), min);
        string countDownh = string.Format(Core.Localisation.TextManager.Get("PowerUpBar.CountDownh"), h);

        // With 3725 seconds (1 h 2 m 5 s) the hours, minutes and seconds parts are joined; 125
        // seconds gives minutes and seconds; 59 gives seconds only.
        if (t.TotalMinutes < 1)
        { // < 1 m (sec)
            time = countDown;
        }
        else if (t.TotalHours < 1)
        { // < 1 h (mins:s)
            time = countDownm + countDown;
        }
        else
        { // > 1 h (h:m:s)
            time = countDownh + countDownm + countDown;
        }

        return time;
    }
}
