/*
 * Owns the power-up shop and the running timers. Start builds one PowerUpCell per
 * ScriptablePowerUp in sorted order, and each cell's selection callback creates a PowerUpBar or
 * adds time to the existing bar of the same type. Timers survive suspension through
 * SaveDataManager: pausing stores a timestamp and each bar's remaining and start time, and
 * resuming destroys the bars and rebuilds them with the elapsed seconds subtracted. A resume while
 * an ad is on screen is skipped, so watching an ad does not rebuild the bars.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Utils;
using FalafelServerObjects;
using Core.Analytics;
using Core.Ads;
using Kanga.Utils;

public class PowerUps : BaseBehaviour
{
    [SerializeField]
    private RectTransform m_powerUpCounters;
    [SerializeField]
    private PowerUpBar m_barPrefab;
    [SerializeField]
    private PowerUpCell m_cellPrefab;
    [SerializeField]
    private List<ScriptablePowerUp> m_upgrades;
    [SerializeField]
    private RectTransform m_contents;

    private List<PowerUpBar> m_activeBars = new List<PowerUpBar>();
    private List<PowerUpCell> m_cells = new List<PowerUpCell>();

    /// <summary>
    /// True between an ad's start and shown events, for both regular and cross-promotion ads, so
    /// that HandlePrePause ignores the resume.
    /// </summary>
    private bool m_adShowing;

    protected override void Awake()
    {
        base.Awake();
        KangaEvents.GameSettingsUpdated += HandleGamesSettingsUpdated;
        GameplayEvents.PrePause += HandlePrePause;
        AdEvents.AdStartedShow += HandleAdStarted;
        AdEvents.AdShown += HandleAdShown;
        AdEvents.CrossPromotionAdStartedShow += HandleAdStarted;
        AdEvents.CrossPromotionAdShown += HandleAdShown;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameplayEvents.PrePause -= HandlePrePause;
        KangaEvents.GameSettingsUpdated -= HandleGamesSettingsUpdated;
        AdEvents.AdStartedShow -= HandleAdStarted;
        AdEvents.AdShown -= HandleAdShown;
        AdEvents.CrossPromotionAdStartedShow -= HandleAdStarted;
        AdEvents.CrossPromotionAdShown -= HandleAdShown;

    }

    private void HandleAdStarted()
    {
        m_adShowing = true;
    }

    private void HandleAdShown()
    {
        m_adShowing = false;
    }

    private void HandleGamesSettingsUpdated()
    {
        // Re-sorted and pushed into the existing cells by index, which relies on m_cells having
        // been built from this same list in Start.
        m_upgrades.Sort();
        for (int i = 0; i < m_cells.Count; i++)
        {
            m_cells[i].Configure(m_upgrades[i], OnCellSelected);
        }
    }

    public int GetNumActive()
    {
        return m_activeBars.Count;
    }

    protected override void Start()
    {
        base.Start();
        // Sorting before instantiation makes the cell order follow the sorted list.
        m_upgrades.Sort();
        for (int i = 0; i < m_upgrades.Count; i++)
        {
            PowerUpCell cell = Instantiate(m_cellPrefab, m_contents, false);
            cell.Configure(m_upgrades[i], OnCellSelected);
            m_cells.Add(cell);
        }

        // Must run after the cells exist, because restoring looks bars up by the type of their
        // cell.
        RestorePowerUpBars();
    }

    public void RemoveBar(PowerUpBar bar)
    {
        // Only drops the bar from the list; the bar is not destroyed here.
        m_activeBars.Remove(bar);
    }

    private void RestorePowerUpBars()
    {
        // Whole seconds since the last saved suspend timestamp.
        int elapsedTime = GetElapsedTime();
        // Walks type values 0 to 6, cast to ScriptablePowerUp.Type, and reads each type's saved
        // time.
        for(int i = 0; i < 7; i++)
        {
            int timeremain = SaveDataManager.GetInt("power_up_time_remain_",((ScriptablePowerUp.Type)i).ToString(),0);
            int timestart = SaveDataManager.GetInt("power_up_start_time_",((ScriptablePowerUp.Type)i).ToString(),0);
            // For example, 120 s saved and 45 s away resumes a bar with 75 s; at 120 s or more
            // elapsed, no bar is created and nothing is activated.
            int remainingSeconds = timeremain - elapsedTime;
            if (remainingSeconds > 0)
            {
                for (int j = 0; j < m_cells.Count; j++)
                {
                    if (m_cells[j].GetPowerUpType() == (ScriptablePowerUp.Type)i)
                    {
                        PowerUpBar bar = Instantiate(m_barPrefab, m_powerUpCounters, false);
                        bar.Configure(m_cells[j].GetPowerUp(), this);
                        bar.SetTime(remainingSeconds, timestart);

                        m_activeBars.Add(bar);
                        // Re-broadcasts the activation so the behaviours turn back on after the
                        // resume's deactivation.
                        GameplayEvents.SendPowerUpActivated(m_cells[j].GetPowerUpType(), true);
                        // Only the first cell with a matching type gets a bar.
                        break;
                    }
                }
            }
        }
    }

    private void SaveRemainingPowerupTime()
    {
        // Every type is zeroed first, so a type with no active bar leaves no stale time behind.
        for (int i = 0; i < 7; i++)
        {
            SaveDataManager.SetInt("power_up_time_remain_", ((ScriptablePowerUp.Type)i).ToString(), 0);
            SaveDataManager.SetInt("power_up_start_time_", ((ScriptablePowerUp.Type)i).ToString(), 0);
        }

        for (int i = 0; i < m_activeBars.Count; i++)
        {
            SaveDataManager.SetInt("power_up_time_remain_", m_activeBars[i].GetPowerUpType().ToString(), m_activeBars[i].GetRemainingTime());
            SaveDataManager.SetInt("power_up_start_time_", m_activeBars[i].GetPowerUpType().ToString(), m_activeBars[i].GetStartTime());
        }
    }

    public int GetRemainingPowerUpTime(ScriptablePowerUp.Type type)
    {
        // Returns the saved value, which is written on pause, not the live time of a bar.
        return SaveDataManager.GetInt("power_up_time_remain_", type.ToString(), 0);
    }

    private void OnCellSelected(ScriptablePowerUp powerUp)
    {
        // If a bar of this type is running, it is extended instead of a second bar being created.
        for (int i = 0; i < m_activeBars.Count; i++)
        {
            if (m_activeBars[i].GetPowerUpType() == powerUp.type)
            {
                // Analytics record the time left before the extension is added.
                SendAnalyticEvent(powerUp, m_activeBars[i].GetRemainingTime());
                m_activeBars[i].AddTime(powerUp.GetDuration());
                return;
            }
        }

        PowerUpBar bar = Instantiate(m_barPrefab, m_powerUpCounters, false);
        bar.Configure(powerUp, this);
        m_activeBars.Add(bar);

        // A new bar reports a current_time of 0.
        SendAnalyticEvent(powerUp);
    }

    private void SendAnalyticEvent(ScriptablePowerUp powerUp, int currentTime = 0)
    {
        List<Dispatcher.Param> analyticsData = new List<Dispatcher.Param>();
        analyticsData.Add(new Dispatcher.Param("id", powerUp.clientID));
        analyticsData.Add(new Dispatcher.Param("time", powerUp.GetDuration()));
        analyticsData.Add(new Dispatcher.Param("current_time", currentTime));

        Dispatcher.SendEvent("power_up_activated", analyticsData.ToArray());
    }

    private int GetElapsedTime()
    {
        // With nothing saved, the default is now, giving zero elapsed; a stored 0 is treated the
        // same way.
        long lastTime = SaveDataManager.GetLong("suspend_timestamp_power", Date.GetEpochTimeMills());

        if (lastTime == 0)
        {
            lastTime = Date.GetEpochTimeMills();
        }
        long systemTimeNow = Date.GetEpochTimeMills();
        long elapsed = systemTimeNow - lastTime;
        // Milliseconds are truncated to whole seconds, so a 65,500 ms gap gives 65.
        int elapsedTime = (int)(elapsed / 1000);

        return elapsedTime;
    }

    public Vector3 GetPosition(ScriptablePowerUp.Type type)
    {
        for(int i = 0; i < m_cells.Count; i++)
        {
            if(m_cells[i].GetPowerUpType() == type)
            {
                return m_cells[i].GetButtonPosition();
            }
        }

        // Returns Vector3.zero when no cell has that type.
        return Vector3.zero;
    }

    private void HandlePrePause(bool paused)
    {
        if (paused)
        {
            // Both the timestamp and the per-type times are read back by RestorePowerUpBars on
            // resume.
            SaveDataManager.SetLong("suspend_timestamp_power", Date.GetEpochTimeMills());
            SaveRemainingPowerupTime();
        }
        else
        {
            if (!m_adShowing)
            {
                // Walks the list in reverse, broadcasting each bar's type as inactive before
                // destroying it; the restore then re-activates the types with time left.
                for (int i = m_activeBars.Count - 1; i >= 0; i--)
                {
                    GameplayEvents.SendPowerUpActivated(m_activeBars[i].GetPowerUpType(), false);
                    Destroy(m_activeBars[i].gameObject);
                }

                m_activeBars.Clear();

                RestorePowerUpBars();
            }
        }
    }
}
