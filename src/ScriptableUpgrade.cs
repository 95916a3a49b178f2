/// <summary>
/// An upgrade asset; its type names the upgrade in the server's upgrades list.
/// </summary>
public class ScriptableUpgrade : ScriptableItemBase
{
    public enum Type
    {
        CANNON = 0,
        CANNON_MOVEMENT,
        BALL_POWER,
        BALL_SIZE,
        PIN_POWER,
        PIN_SIZE,
        PIN_COUNT,
        BUMPER
    }

    public Type type;
}
