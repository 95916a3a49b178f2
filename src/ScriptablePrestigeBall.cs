using System;

/// <summary>
/// A prestige ball asset and the ball it spawns. Lists of them sort by the order the game settings give.
/// </summary>
public class ScriptablePrestigeBall : ScriptableItemBase, IComparable<ScriptablePrestigeBall>
{
    public enum Type
    {
        FIRE,
        ENERGY,
        DISCO,
        RAINBOW,
        EYEBALL
    }

    public Type type;
    public BallPrestige ball;

    public int CompareTo(ScriptablePrestigeBall other) => this.GetOrder().CompareTo(other.GetOrder());
}
