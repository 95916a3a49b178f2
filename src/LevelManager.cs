/*
 * Reads the saved level on Init, or 1 if none is saved. It raises the level on each upgrade
 * purchase that the event reports at a level above 1, saving it and sending LevelUp.
 */
using Core.Utils;
using FalafelServerObjects;
using UnityEngine;

/// <summary>
/// The player's level: 1 to start, one more for each upgrade bought, saved.
/// </summary>
public class LevelManager : MonoSingleton<LevelManager>
{
    private const string LEVEL_KEY = "player_level";

    private int m_level;

    protected override void Init()
    {
        m_level = PlayerPrefs.GetInt(LEVEL_KEY, 1);
    }

    protected override void Awake()
    {
        base.Awake();
        GameplayEvents.UpgradePurchased += HandleUpgradePurchased;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameplayEvents.UpgradePurchased -= HandleUpgradePurchased;
    }

    public int GetLevel()
    {
        return m_level;
    }

    private void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level)
    {
        // A purchase reported at level 1 leaves the player's level alone; one at level 2 takes,
        // say, level 1 to 2.
        if (level > 1)
        {
            m_level++;
            PlayerPrefs.SetInt(LEVEL_KEY, m_level);
            GameplayEvents.SendLevelUp();
        }
    }
}
