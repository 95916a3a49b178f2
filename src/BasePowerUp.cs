/*
 * Base for power-up behaviours: it subscribes to the global power-up activation event on Awake and
 * unsubscribes on destroy, and subclasses override the handler and filter by type.
 */
using Core.Utils;
using UnityEngine;

public class BasePowerUp : BaseBehaviour
{
    protected bool m_active;

    protected override void Awake()
    {
        base.Awake();
        GameplayEvents.PowerUpActivated += HandlePowerUpActivated;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameplayEvents.PowerUpActivated -= HandlePowerUpActivated;
    }

    protected virtual void HandlePowerUpActivated(ScriptablePowerUp.Type type, bool active)
    {
    }
}
