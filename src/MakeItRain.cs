/*
 * While MAKE_IT_RAIN is active, adds up frame time and spawns a ball through Gameplay at a random
 * spawn point each time the total passes the configured interval.
 */
using UnityEngine;
using FalafelServerObjects;

public class MakeItRain : BasePowerUp
{
    [SerializeField]
    private RectTransform[] m_spawnPoints;
    [SerializeField]
    private Gameplay m_gameplay;

    private float m_timer;

    protected override void HandlePowerUpActivated(ScriptablePowerUp.Type type, bool active)
    {
        if (type == ScriptablePowerUp.Type.MAKE_IT_RAIN)
        {
            m_active = active;
        }
    }

    protected override void Update()
    {
        base.Update();

        if (m_active)
        {
            FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();

            m_timer += Time.deltaTime;
            if (m_timer > settings.powerUpSettings.makeItRain.spawnInterval)
            {
                // The timer resets to 0 rather than subtracting the interval, so any overshoot is
                // dropped, and it keeps its value across deactivation.
                m_timer = 0;
                // The integer Random.Range excludes its maximum, so the index falls in 0 to Length
                // - 1.
                int spawnIndex = Random.Range(0, m_spawnPoints.Length);
                m_gameplay.CreateBall(m_spawnPoints[spawnIndex].position);
            }
        }
    }
}
