/*
 * Singleton that reads which prestige balls the save data marks active and turns that into a level
 * count, a product of cost increases and stars indexed by the sorted ball list. Start creates one
 * PrestigeCell per ball. A prestige reset recomputes the totals, a level-up decides whether the
 * tab animation flags a claimable ball, and a settings update reorders the cells.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using FalafelServerObjects;
using System;
using Kanga.Utils;

public class Prestige : MonoSingleton<Prestige> 
{
    private const string ANIM_PRESTIGEIDLE = "PrestigeIdle";
    private const string ANIM_DEFAULT = "Default";

    [SerializeField]
    private PrestigeCell m_cellPrefab;
    [SerializeField]
    private List<ScriptablePrestigeBall> m_balls;
    [SerializeField]
    private RectTransform m_contents;
    [SerializeField]
    private RectTransform m_ballContainer;
    [SerializeField]
    private GameObject[] m_stars;
    [SerializeField]
    private UI.UIAnimator m_tabAnimator;

    /// <summary>
    /// Counts the active prestige balls; this is separate from the LevelManager level.
    /// </summary>
    private int m_level;

    private List<PrestigeCell> m_cells = new List<PrestigeCell>();

    /// <summary>
    /// Product of costIncrease over the active balls, and 1 when none are active; balls with 1.5
    /// and 2 give 3.
    /// </summary>
    private float m_costMultiplier = 1f;

    override protected void Init()
    {
        // All stars start hidden, and CreateCells and prestige resets then show one per active
        // ball.
        for (int i = 0; i < m_stars.Length; i++)
        {
            m_stars[i].SetActive(false);
        }
    }

    public int GetLevel()
    {
        return m_level;
    }

    protected override void Awake()
    {
        base.Awake();
        GameplayEvents.PrestigeReset += HandlePrestigeReset;
        GameplayEvents.LevelUp += HandleLevelUp;
        KangaEvents.GameSettingsUpdated += HandleGameSettingsUpdated;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameplayEvents.PrestigeReset -= HandlePrestigeReset;
        GameplayEvents.LevelUp -= HandleLevelUp;
        KangaEvents.GameSettingsUpdated -= HandleGameSettingsUpdated;
    }

    private void HandlePrestigeReset()
    {
        m_level = 0;
        // The totals and stars are recomputed from saved flags, so a star follows its ball when
        // the settings reorder the list.
        m_costMultiplier = 1f;

        for (int i = 0; i < m_balls.Count; i++)
        {
            if (SaveDataManager.GetBool("prestige_ball_active_", m_balls[i].type.ToString()))
            {
                FalafelGameSettings.PrestigeBallSettings.PrestigeBall settings = m_balls[i].GetSettings();
                m_costMultiplier *= settings.costIncrease;
                m_level++;
                // Stars are indexed by ball position, so m_stars needs at least as many entries as
                // m_balls.
                m_stars[i].SetActive(true);
            }
            else
            {
                m_stars[i].SetActive(false);
            }
        }
    }

    private void HandleLevelUp()
    {
        bool foundPrestige = false;

        for (int i = 0; i < m_balls.Count; i++)
        {
            FalafelGameSettings.PrestigeBallSettings.PrestigeBall settings = m_balls[i].GetSettings();

            // A ball is claimable when it is not yet active and the LevelManager level has reached
            // its availableLevel; finding one ball is enough.
            if (!SaveDataManager.GetBool("prestige_ball_active_",m_balls[i].type.ToString()) && MonoSingleton<LevelManager>.Instance.GetLevel() >= settings.availableLevel)
            {
                foundPrestige = true;
                m_tabAnimator.PlayAnimation(ANIM_PRESTIGEIDLE);
                break;
            }
        }

        if (!foundPrestige)
        {
            m_tabAnimator.PlayAnimation(ANIM_DEFAULT);
        }
    }

    private void HandleGameSettingsUpdated()
    {
        // Cells are matched to balls by type, not by position, and moved to the ball's GetOrder
        // sibling index; the stars are left unchanged here.
        m_balls.Sort();
        for (int i = 0; i < m_cells.Count; i++)
        {
            for (int j = 0; j < m_balls.Count; j++)
            {
                if (m_balls[j].type == m_cells[i].GetBallType())
                {
                    m_cells[i].transform.SetSiblingIndex(m_balls[j].GetOrder());
                }
            }
        }
    }

    protected override void Start()
    {
        base.Start();

        CreateCells();
    }

    private void CreateCells()
    {
        m_balls.Sort();
        // The level restarts at zero and is incremented once per active ball.
        m_level = 0;
        for (int i = 0; i < m_balls.Count; i++)
        {
            PrestigeCell cell = Instantiate(m_cellPrefab, m_contents, false);
            cell.Configure(m_balls[i], m_ballContainer);

            if (SaveDataManager.GetBool("prestige_ball_active_",m_balls[i].type.ToString()))
            {
                FalafelGameSettings.PrestigeBallSettings.PrestigeBall settings = m_balls[i].GetSettings();
                m_costMultiplier *= settings.costIncrease;
                m_level++;
                // Active balls mark their cell as prestiged and light the star at the same index.
                cell.ActivatePrestige();
                m_stars[i].SetActive(true);
            }

            m_cells.Add(cell);
        }

        // Running the level check once makes the tab animation correct at startup, not only after
        // the next level-up.
        HandleLevelUp();
    }

    public float GetCostMultiplier()
    {
        return m_costMultiplier;
    }
}
