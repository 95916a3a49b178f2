/*
 * Static events let classes react to changes they don't own. The owner calls a Send method, which
 * invokes the event only if a handler is subscribed, so sending with none does nothing. Handlers
 * run at once on the sender's call, in the order they subscribed. A subscriber must unsubscribe
 * when it is destroyed, or the static event keeps calling it.
 */
using System;
using FalafelServerObjects;

/// <summary>
/// Game-wide events. Each is raised through its Send method by the class that owns the change.
/// </summary>
public static class GameplayEvents
{
    public static event Action<ScriptablePowerUp.Type, bool> PowerUpActivated;
    public static event Action<ScriptableUpgrade.Type, FalafelUpgrade.UpgradeLevel, int> UpgradePurchased;
    public static event Action LevelUp;
    public static event Action MoreCash;
    public static event Action UpdatedUpgrades;
    public static event Action<bool> PrePause;
    public static event Action PrestigeReset;

    public static void SendPowerUpActivated(ScriptablePowerUp.Type type, bool active) => PowerUpActivated?.Invoke(type, active);
    public static void SendUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level) => UpgradePurchased?.Invoke(type, upgrade, level);
    public static void SendLevelUp() => LevelUp?.Invoke();
    public static void SendMoreCash() => MoreCash?.Invoke();
    public static void SendUpdatedUpgrades() => UpdatedUpgrades?.Invoke();
    public static void SendPrePause(bool paused) => PrePause?.Invoke(paused);
    public static void SendPrestigeReset() => PrestigeReset?.Invoke();
}
