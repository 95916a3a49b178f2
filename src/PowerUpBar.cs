using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The timer of a running power-up. Counts down each frame; at zero it deactivates the power-up and goes.
/// </summary>
public class PowerUpBar : BaseBehaviour
{
    [SerializeField]
    private Text m_time;
    [SerializeField]
    private FillBar m_fillBar;

    private ScriptablePowerUp m_powerUp;
    private PowerUps m_powerUps;
    private float m_remainingTime;
    // The time the bar counts down from, so the fill is the share still remaining.
    private int m_startTime;

    public void Configure(ScriptablePowerUp powerUp, PowerUps powerUps)
    {
        m_powerUp = powerUp;
        m_powerUps = powerUps;
        SetTime(powerUp.GetDuration(), powerUp.GetDuration());
    }

    public void SetTime(int remaining, int start)
    {
        m_remainingTime = remaining;
        m_startTime = start;
    }

    public void AddTime(int seconds)
    {
        m_remainingTime += seconds;
        m_startTime += seconds;
    }

    public ScriptablePowerUp.Type GetPowerUpType()
    {
        return m_powerUp.type;
    }

    public int GetRemainingTime()
    {
        return (int)System.Math.Ceiling(m_remainingTime);
    }

    public int GetStartTime()
    {
        return m_startTime;
    }

    protected override void Update()
    {
        base.Update();

        m_remainingTime -= Time.deltaTime;
        if (m_remainingTime <= 0)
        {
            GameplayEvents.SendPowerUpActivated(m_powerUp.type, false);
            m_powerUps.RemoveBar(this);
            Destroy(gameObject);
            return;
        }

        m_time.text = ScriptablePowerUpExtensions.GetRemainingTimeAsString(GetRemainingTime());
        m_fillBar.UpdateFillBar(m_remainingTime / m_startTime);
    }
}
