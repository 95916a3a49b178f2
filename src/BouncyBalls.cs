/*
 * Switches the shared ball physics material's bounciness between the normal and active values from
 * the game settings, both when BOUNCY_BALLS toggles and whenever the settings update.
 */
using UnityEngine;
using Core.Utils;
using Kanga.Utils;
using FalafelServerObjects;

public class BouncyBalls : BasePowerUp
{
    [SerializeField]
    private PhysicsMaterial2D m_ballPhysicsMaterial;

    protected override void Awake()
    {
        base.Awake();
        KangaEvents.GameSettingsUpdated += HandleRecievedGameSettings;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        KangaEvents.GameSettingsUpdated -= HandleRecievedGameSettings;
    }

    protected override void Start()
    {
        base.Start();
        // Applies the settings once at Start, so the material holds a configured value even if no
        // settings update event arrives.
        HandleRecievedGameSettings();
    }

    private void HandleRecievedGameSettings()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
        // The settings write to a shared material asset, so every ball using it changes at once,
        // even balls already spawned; a running boost keeps its active value.
        m_ballPhysicsMaterial.bounciness = m_active ? settings.powerUpSettings.bouncyBalls.activeBounciness : settings.powerUpSettings.bouncyBalls.normalBounciness;
    }

    protected override void HandlePowerUpActivated(ScriptablePowerUp.Type type, bool active)
    {
        // Other power-up types are ignored. This is the same choice the settings handler makes,
        // here driven by the newly stored active flag.
        if (type == ScriptablePowerUp.Type.BOUNCY_BALLS)
        {
            FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
            m_active = active;
            m_ballPhysicsMaterial.bounciness = m_active ? settings.powerUpSettings.bouncyBalls.activeBounciness : settings.powerUpSettings.bouncyBalls.normalBounciness;
        }
    }
}
