using System;
using UnityEngine;

/// <summary>
/// A power-up asset. Lists of them sort by the order the game settings give.
/// </summary>
public class ScriptablePowerUp : ScriptableItemBase, IComparable<ScriptablePowerUp>
{
    /// <summary>
    /// Saved by name and counted 0 to 6, so new types go at the end.
    /// </summary>
    public enum Type
    {
        MAKE_IT_RAIN,
        DOUBLE_PROFIT,
        DOUBLE_DAMAGE,
        BOUNCY_BALLS,
        BIGGER_BALLS,
        DOUBLE_FIRE,
        IAP_DOUBLE_REVENUE,
        // The paid double-revenue cell.
        MULTIPLIER = IAP_DOUBLE_REVENUE
    }

    public Type type;
    public string rewardPlacement;
    public Sprite border;
    public string clientID;

    public int CompareTo(ScriptablePowerUp other) => this.GetOrder().CompareTo(other.GetOrder());
}
