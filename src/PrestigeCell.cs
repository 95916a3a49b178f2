using Core.Utils;
using UnityEngine;

/// <summary>
/// One prestige ball in the panel. Pressing it owns the ball once the player's level reaches its
/// available level.
/// </summary>
public class PrestigeCell : BaseItemCell
{
    private const string PRESTIGE_BALL_ACTIVE_KEY = "prestige_ball_active_";

    private ScriptablePrestigeBall m_ball;
    private RectTransform m_ballContainer;

    public void Configure(ScriptablePrestigeBall ball, RectTransform ballContainer)
    {
        Configure(ball);
        m_ball = ball;
        m_ballContainer = ballContainer;
    }

    public ScriptablePrestigeBall.Type GetBallType()
    {
        return m_ball.type;
    }

    /// <summary>
    /// Spawns the ball in play with the power its settings give.
    /// </summary>
    public void ActivatePrestige()
    {
        BallPrestige ball = Instantiate(m_ball.ball, m_ballContainer, false);
        ball.Configure(m_ball.GetSettings().power);
    }

    public void OnPrestigePressed()
    {
        if (!SaveDataManager.GetBool(PRESTIGE_BALL_ACTIVE_KEY, m_ball.type.ToString()) && MonoSingleton<LevelManager>.Instance.GetLevel() >= m_ball.GetSettings().availableLevel)
        {
            SaveDataManager.SetBool(PRESTIGE_BALL_ACTIVE_KEY, m_ball.type.ToString(), true);
            ActivatePrestige();
            GameplayEvents.SendPrestigeReset();
        }
    }
}
