/// <summary>
/// Names of the clips the audio manager plays.
/// </summary>
public static class AudioClips
{
    public const string BUMPER_BOUNCE = "bumper_bounce";
    public const string BALL_BOUNCE = "ball_bounce";
}
