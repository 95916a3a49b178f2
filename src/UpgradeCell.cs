/*
 * Each cell adds itself to a static list on Awake and listens for UpdatedUpgrades, leaving both on
 * destroy. Configure links the cell to its upgrade and to the Upgrades owner and draws it at once.
 * After that, each UpdatedUpgrades redraws the level and the next cost, and a press hands the type
 * to Upgrades.Purchase. Cells not yet configured are skipped when drawing and when checking
 * affordability.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One upgrade in the panel: shows its level and the cost of the next one.
/// </summary>
public class UpgradeCell : BaseItemCell
{
    private static readonly List<UpgradeCell> s_cells = new List<UpgradeCell>();

    [SerializeField]
    private Button m_button;
    [SerializeField]
    private Text m_level;
    [SerializeField]
    private Text m_cost;

    private ScriptableUpgrade m_upgrade;
    private Upgrades m_upgrades;

    /// <summary>
    /// True when some upgrade's next level is affordable with the cash now.
    /// </summary>
    public static bool IsUpgradeAvailable()
    {
        // Each configured cell gives its next cost at its current level; one cost at or below the
        // cash is enough.
        return s_cells.Any(cell => cell.m_upgrade != null && cell.GetNextCost() <= MonoSingleton<Kitty>.Instance.GetCashAmount());
    }

    protected override void Awake()
    {
        base.Awake();
        s_cells.Add(this);
        GameplayEvents.UpdatedUpgrades += Refresh;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        s_cells.Remove(this);
        GameplayEvents.UpdatedUpgrades -= Refresh;
    }

    public void Configure(ScriptableUpgrade upgrade, Upgrades upgrades)
    {
        Configure(upgrade);
        m_upgrade = upgrade;
        m_upgrades = upgrades;
        Refresh();
    }

    private ulong GetNextCost()
    {
        return m_upgrades.GetCost(m_upgrade.type, m_upgrades.GetLevel(m_upgrade.type));
    }

    private void Refresh()
    {
        if (m_upgrade != null)
        {
            m_level.text = m_upgrades.GetLevel(m_upgrade.type).ToString();
            // A cost of ulong.MaxValue is shown as a dash.
            m_cost.text = GetNextCost() == ulong.MaxValue ? "-" : GetNextCost().ToString();
        }
    }

    public void OnPurchasePressed()
    {
        m_upgrades.Purchase(m_upgrade.type);
    }

    public ScriptableUpgrade.Type GetUpgradeType()
    {
        return m_upgrade.type;
    }

    public Vector3 GetButtonPosition()
    {
        return m_button.transform.position;
    }
}
