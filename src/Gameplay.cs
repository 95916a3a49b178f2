using Core.Utils;
using FalafelServerObjects;
using UnityEngine;

/// <summary>
/// Fires balls from the cannons when the screen is pressed.
/// </summary>
public class Gameplay : BaseBehaviour
{
    [SerializeField] BallStandard m_ballPrefab;
    [SerializeField] RectTransform m_ballContainer;
    [SerializeField] Cannon[] m_cannons;
    [SerializeField] float m_ballSize = 1f;

    public BallStandard CreateBall(Vector3 position)
    {
        BallStandard ball = Instantiate(m_ballPrefab, m_ballContainer, false);
        ball.transform.position = position;
        ball.Configure(m_ballSize);
        return ball;
    }

    /// <summary>
    /// Each cannon fires DoubleFire's number of balls along its direction at a speed from the settings.
    /// </summary>
    public void OnScreenPressed()
    {
        FalafelGameSettings.GameplaySettings settings = FalafelGameSettingsManager.Instance.GetGameSettings().gameplaySettings;

        for (int i = 0; i < m_cannons.Length; i++)
        {
            for (int j = 0; j < DoubleFire.GetBallMutliplier(); j++)
            {
                BallStandard ball = CreateBall(m_cannons[i].GetSpoutPosition());
                ball.GetRigidBody().velocity = m_cannons[i].GetDirection() * Random.Range(settings.ballPowerMin, settings.ballPowerMax);
            }
        }

        FTUE.Instance.BallSpawned();
    }

    private void OnApplicationPause(bool paused)
    {
        GameplayEvents.SendPrePause(paused);
    }
}
