/*
 * Builds one UpgradeCell per configured upgrade, then prices and sells upgrade levels from server
 * data. Awake requests the upgrade list and passes HandleUpgradesReceived as both the success and
 * the cache callback. That handler replaces the stored list, applies a bought cannon-movement
 * level to every cannon and raises the updated-upgrades event. Purchase reads the saved level and
 * spends its cost through Kitty. Only when that spend succeeds does it save the next level and
 * raise the purchase and updated events.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Utils;
using FalafelServerObjects;
using Kanga;
using KangaRequests;
using UnityEngine;

/// <summary>
/// The upgrades panel: one cell per upgrade, levels saved from 1, costs from the server's upgrades
/// list times the prestige cost multiplier.
/// </summary>
public class Upgrades : BaseBehaviour
{
    /// <summary>
    /// Joined with the upgrade type's name, so each type is saved under its own key.
    /// </summary>
    private const string UPGRADE_LEVEL_KEY = "upgrade_level_";
    /// <summary>
    /// Equals 86,400,000, which is one day if counted in milliseconds; it is passed as the
    /// request's cache time-out.
    /// </summary>
    private const long UPGRADES_CACHE_TIMEOUT = 24 * 60 * 60 * 1000;

    [SerializeField]
    private UpgradeCell m_cellPrefab;
    [SerializeField]
    private List<ScriptableUpgrade> m_upgrades;
    [SerializeField]
    private RectTransform m_contents;
    [SerializeField]
    private Cannon[] m_cannons;

    /// <summary>
    /// Empty until the first response arrives; until then GetUpgradeData returns null and GetCost
    /// returns ulong.MaxValue.
    /// </summary>
    private List<FalafelUpgrade> m_upgradeData = new List<FalafelUpgrade>();
    private List<UpgradeCell> m_cells = new List<UpgradeCell>();

    protected override void Awake()
    {
        base.Awake();
        // Asked for on waking, so the costs are known when the tutorial starts.
        BaseOptions options = new BaseOptions() { requestGroupId = "upgrades", cacheTimeOut = UPGRADES_CACHE_TIMEOUT };
        FalafelRequests.Upgrades.GetUpgrades(options, new CacheSearchCriteria(), HandleUpgradesError, HandleUpgradesReceived, HandleUpgradesReceived);
    }

    protected override void Start()
    {
        base.Start();
        // Cells follow the order of m_upgrades, and GetPosition returns the first cell that
        // matches.
        for (int i = 0; i < m_upgrades.Count; i++)
        {
            UpgradeCell cell = Instantiate(m_cellPrefab, m_contents, false);
            cell.Configure(m_upgrades[i], this);
            m_cells.Add(cell);
        }
    }

    private void HandleUpgradesReceived(ResponseObjectHandler response)
    {
        // Replaces the whole list, so a later response overwrites an earlier one; objects that are
        // not FalafelUpgrade are dropped.
        m_upgradeData = response.objects.OfType<FalafelUpgrade>().ToList();

        int movementLevel = GetLevel(ScriptableUpgrade.Type.CANNON_MOVEMENT);
        // Level 1 is the saved default, so cannons change only from level 2 on. Level n reads
        // levels[n - 1], so level 3 uses levels[2].
        if (movementLevel > 1)
        {
            for (int i = 0; i < m_cannons.Length; i++)
            {
                m_cannons[i].SetUpgrade(GetUpgradeData(ScriptableUpgrade.Type.CANNON_MOVEMENT).levels[movementLevel - 1]);
            }
        }

        GameplayEvents.SendUpdatedUpgrades();
    }

    private void HandleUpgradesError(Hashtable error)
    {
        Debug.Log("Upgrades request failed: " + error["error"]);
    }

    private FalafelUpgrade GetUpgradeData(ScriptableUpgrade.Type type)
    {
        return m_upgradeData.FirstOrDefault(upgrade => upgrade.upgradeType == type.ToString());
    }

    public int GetLevel(ScriptableUpgrade.Type type)
    {
        // A type that was never saved reads as level 1.
        return SaveDataManager.GetInt(UPGRADE_LEVEL_KEY, type.ToString(), 1);
    }

    /// <summary>
    /// The price of buying from this level to the next; never affordable without data or past the last level.
    /// </summary>
    public ulong GetCost(ScriptableUpgrade.Type type, int level)
    {
        FalafelUpgrade upgrade = GetUpgradeData(type);
        // The level indexes levels directly. At level 1 the cost is levels[1].cost, the price of
        // reaching level 2, while the level's own data is levels[level - 1]. With 5 entries, level
        // 5 or above returns MaxValue.
        if (upgrade == null || level >= upgrade.levels.Length)
        {
            return ulong.MaxValue;
        }

        // For example, a cost of 100 with a multiplier of 2 gives 200.
        return (ulong)(upgrade.levels[level].cost * MonoSingleton<Prestige>.Instance.GetCostMultiplier());
    }

    public void Purchase(ScriptableUpgrade.Type type)
    {
        int level = GetLevel(type);
        // The cost is taken at the current level, before it is raised. If SpendCash refuses,
        // nothing is saved or sent.
        if (!MonoSingleton<Kitty>.Instance.SpendCash(GetCost(type, level)))
        {
            return;
        }

        // After the increment, levels[level - 1] is the data of the level just reached. Buying
        // from 1 to 2 sends levels[1], the same entry that GetCost charged for.
        level++;
        SaveDataManager.SetInt(UPGRADE_LEVEL_KEY, type.ToString(), level);
        GameplayEvents.SendUpgradePurchased(type, GetUpgradeData(type).levels[level - 1], level);
        GameplayEvents.SendUpdatedUpgrades();
    }

    /// <summary>
    /// Returns Vector3.zero when no cell has the type, which includes any call made before Start
    /// has built the cells.
    /// </summary>
    public Vector3 GetPosition(ScriptableUpgrade.Type type)
    {
        for (int i = 0; i < m_cells.Count; i++)
        {
            if (m_cells[i].GetUpgradeType() == type)
            {
                return m_cells[i].GetButtonPosition();
            }
        }

        return Vector3.zero;
    }
}
