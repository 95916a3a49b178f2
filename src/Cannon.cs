/*
 * Swings the cannon about its starting z angle once a cannon-movement upgrade level arrives,
 * through the UpgradePurchased event or SetUpgrade, and reports the spout's world position and aim
 * direction.
 */
using Core.Utils;
using FalafelServerObjects;
using UnityEngine;

public class Cannon : BaseBehaviour
/// <summary>
/// Cannon display behaviour. Rotates cannon from left to right based on the movement degrees set in the upgrades. Shouldn't be used with any logic.
/// </summary>
{
    [SerializeField] RectTransform m_spout;
    [SerializeField] Gameplay m_gameplay;

    /// <summary>
    /// Stays null until an upgrade arrives, and while it is null Update leaves the rotation alone.
    /// </summary>
    FalafelUpgrade.UpgradeLevel m_currentUpgrade = null;
    Vector3 m_startRotation;

    protected override void Awake()
    {
        base.Awake();

        GameplayEvents.UpgradePurchased += HandleUpgradePurchased;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GameplayEvents.UpgradePurchased -= HandleUpgradePurchased;
    }

    protected override void Start()
    {
        base.Start();

        // Cached in Start; each swing is an offset from this angle, not from the previous frame.
        m_startRotation = transform.localEulerAngles;
    }

    void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level)
    {
        if (type != ScriptableUpgrade.Type.CANNON_MOVEMENT) return;

        m_currentUpgrade = upgrade;
    }

    protected override void Update()
    {
        base.Update();

        if (m_currentUpgrade != null)
        {
            float cos = Mathf.Cos(Time.time);

            // localEulerAngles.z is in 0 to 360; with movementDegrees 20 and cos at 1, the first
            // branch adds 30 degrees and the second subtracts 30.
            if (m_startRotation.z > 50)
            {
                transform.localEulerAngles = m_startRotation + new Vector3(0, 0, m_currentUpgrade.parameters.movementDegrees * cos + 10);
            }
            else
            {
                transform.localEulerAngles = m_startRotation + new Vector3(0, 0, -(m_currentUpgrade.parameters.movementDegrees * cos) - 10);
            }
        }
    }

    public void SetUpgrade(FalafelUpgrade.UpgradeLevel upgrade)
    {
        m_currentUpgrade = upgrade;
    }

    public Vector3 GetDirection()
    {
        // Unit vector from the cannon's pivot to its spout, in world space.
        return (m_spout.position - transform.position).normalized;
    }

    public Vector3 GetSpoutPosition()
    {
        return m_spout.position;
    }
}
