/*
 * Runs two tutorials: a full tutorial whose step number in m_activeTutorial is advanced by
 * gameplay events, by polling in Update and by UI button callbacks, and a passive hint that shows
 * a tapping hand after an idle delay until enough upgrades are bought. Configure runs at Start and
 * again when the fullTutorial setting changes; it hides every overlay, recomputes the cheapest
 * upgrade and subscribes to gameplay events only while the done flag in PlayerPrefs is unset,
 * otherwise it disables the object. Step, purchase count, start time and power-up use persist in
 * PlayerPrefs. Coroutines share m_passiveTutorialActive and are stopped when the player acts.
 */
using Core.Utils;
using FalafelServerObjects;
using Kanga.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class FTUE : MonoSingleton<FTUE>
/// <summary>
/// First time user experience. Runs the full tutorial in steps alongside a passive tutorial. Uses the data from the game settings to define when
/// to run the tutorial and what to show.
/// </summary>
{
    /// <summary>
    /// Step numbers, not indices into m_tuts; the full sequence runs from 0 through 8, with step 2
    /// waiting for MoreCash and step 6 waiting for a power-up activation.
    /// </summary>
    public const int COLLECT_KITTY_TUTORIAL = 2;
    public const int POWER_UP_TUTORIAL = 6;

    public const string TUTORIAL_UPGRADES_BOUGHT = "upgrades_bought";
    public const string TUTORIAL_DONE_KEY = "tutorial_done";
    const string TUTORIAL_LEVEL_KEY = "tutorial_level";
    const string TUTORIAL_START_KEY = "tutorial_start_time";
    const string TUTORIAL_POWER_UP_USED = "power_up_used";

    const string ANIM_HANDTAP = "HandTap";
    const string ANIM_COLLECTKITTY = "CollectKitty";
    const string ANIM_TAPPOWERUPS = "TapPowerUps";
    const string ANIM_TAPDOUBLEREVENUE = "TapDoubleRevenue";
    const string ANIM_TAPUPGRADES = "TapUpgrades";
    const string ANIM_TAPANIM = "TapAnim";
    const string ANIM_HANDTAPCENTERED = "HandTapCentered";
    const string ANIM_HANDTAPTOPRIGHT = "HandTapTopRight";
    const string ANIM_HANDTAPCENTEREDROTATED = "HandTapCenteredRotated";

    /// <summary>
    /// Overlay objects indexed by position; Configure hides all of them and the steps show and hide
    /// indices 0 to 5.
    /// </summary>
    [SerializeField] GameObject[] m_tuts;
    [SerializeField] UIAnimator m_hand;
    [SerializeField] RectTransform m_handTransform;
    [SerializeField] Upgrades m_upgrades;
    [SerializeField] PowerUps m_powerUps;
    [SerializeField] Button m_powerUpsButton;
    [SerializeField] Button m_prestigeButton;
    [SerializeField] Button m_upgradesButton;
    [SerializeField] ScrollRect m_upgradesScrollView;
    [SerializeField] ScrollRect m_powerUpScrollView;

    /// <summary>
    /// Level-1 cost and type index of the cheapest of the first eight upgrade types, refreshed by
    /// HandleUpdatedUpgrades and compared against cash in Update.
    /// </summary>
    ulong m_cheapestUpgradeCost;
    int m_cheapestUpgradeId;
    int m_upgradesBought;
    /// <summary>
    /// Current full-tutorial step; -1 means not started.
    /// </summary>
    int m_activeTutorial = -1;
    bool m_fullTutorial;
    /// <summary>
    /// True while a passive hint coroutine is pending or its hand is showing; Update starts no new
    /// hint until BallSpawned, MoreCash, an upgrade purchase or a busy hand clears it.
    /// </summary>
    bool m_passiveTutorialActive;

    protected override void Init()
    {
        m_upgradesBought = PlayerPrefs.GetInt(TUTORIAL_UPGRADES_BOUGHT, 0);
        // Restores the step saved on the last pause or quit so StartTutorial can resume it.
        m_activeTutorial = PlayerPrefs.GetInt(TUTORIAL_LEVEL_KEY, -1);
    }

    protected override void Start()
    {
        base.Start();

        Configure();
    }

    protected override void Awake()
    {
        base.Awake();

        KangaEvents.GameSettingsUpdated += HandleGameSettingsUpdated;
    }

    public bool HasCompletedFTUE()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
        // Complete when the full tutorial is switched off or the step has reached 4, which follows
        // the first upgrade purchase in the tutorial.
        return !settings.gameplaySettings.tutorialSettings.fullTutorial || !(m_activeTutorial < 4);
    }

    void Configure()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();

        for (int i = 0; i < m_tuts.Length; i++)
        {
            m_tuts[i].SetActive(false);
        }

        // Settings changes re-enter here, so pending hint coroutines and the hand are cleared
        // first.
        StopAllCoroutines();

        m_hand.gameObject.SetActive(false);
        HandleUpdatedUpgrades();

        m_fullTutorial = settings.gameplaySettings.tutorialSettings.fullTutorial;

        // The done flag is set by the passive path in HandleUpgradePurchased; once set, the object
        // is deactivated and no events are subscribed.
        if (PlayerPrefs.GetInt(TUTORIAL_DONE_KEY, 0) == 0)
        {
            if (m_fullTutorial)
            {
                StartTutorial();

                // Power-up and level-up handlers only drive full-tutorial steps, so they are
                // subscribed only in that mode.
                GameplayEvents.PowerUpActivated += HandlePowerUpActivated;
                GameplayEvents.LevelUp += HandleLevelUp;
            }

            GameplayEvents.UpdatedUpgrades += HandleUpdatedUpgrades;
            GameplayEvents.UpgradePurchased += HandleUpgradePurchased;
            GameplayEvents.MoreCash += HandleMoreCash;

            m_handTransform.position = Vector3.zero;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        KangaEvents.GameSettingsUpdated -= HandleGameSettingsUpdated;
        GameplayEvents.PowerUpActivated -= HandlePowerUpActivated;
        GameplayEvents.UpgradePurchased -= HandleUpgradePurchased;
        GameplayEvents.LevelUp -= HandleLevelUp;
        GameplayEvents.MoreCash -= HandleMoreCash;
        GameplayEvents.UpdatedUpgrades -= HandleUpdatedUpgrades;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // The step is saved only on pause or quit, not each time it changes.
            PlayerPrefs.SetInt(TUTORIAL_LEVEL_KEY, m_activeTutorial);
        }
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.SetInt(TUTORIAL_LEVEL_KEY, m_activeTutorial);
    }

    void HandleGameSettingsUpdated()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();

        // Unsubscribing everything before Configure keeps handlers from being added twice when
        // Configure subscribes again.
        if (m_fullTutorial != settings.gameplaySettings.tutorialSettings.fullTutorial)
        {
            GameplayEvents.PowerUpActivated -= HandlePowerUpActivated;
            GameplayEvents.UpgradePurchased -= HandleUpgradePurchased;
            GameplayEvents.LevelUp -= HandleLevelUp;
            GameplayEvents.MoreCash -= HandleMoreCash;
            GameplayEvents.UpdatedUpgrades -= HandleUpdatedUpgrades;

            // Switching from passive to full tutorial restarts the steps from -1.
            if (!m_fullTutorial)
            {
                m_activeTutorial = -1;
            }

            Configure();
        }
    }

    void StartTutorial()
    {
        // Resume mapping for a saved step: -1 records the start time then falls into step 0, 2
        // drops back to 1 so Update re-checks the kitty, and 5 or 6 drops back to 4 so the
        // power-up prompt waits for the next level up; other steps are kept as they are.
        switch (m_activeTutorial)
        {
            case -1:
                PlayerPrefs.SetString(TUTORIAL_START_KEY, Date.GetEpochTimeMills().ToString());
                m_activeTutorial = 0;
                StartTutorial();
                break;
            case 0:
                m_hand.gameObject.SetActive(true);
                m_tuts[m_activeTutorial].SetActive(true);
                break;
            case COLLECT_KITTY_TUTORIAL:
                m_activeTutorial = 1;
                break;
            case 5:
            case POWER_UP_TUTORIAL:
                m_activeTutorial = 4;
                break;
        }
    }

    public int CurrentTutorial()
    {
        return m_activeTutorial;
    }

    public void BallSpawned()
    {
        // Spawning a ball counts as player activity, so any pending passive hint is cancelled.
        m_passiveTutorialActive = false;
        StopAllCoroutines();

        if (m_fullTutorial)
        {
            switch (m_activeTutorial)
            {
                // Step 0 ends with the first ball spawned.
                case 0:
                    m_tuts[0].SetActive(false);
                    m_hand.gameObject.SetActive(false);
                    m_activeTutorial++;
                    break;
            }
        }
    }

    void HandlePowerUpActivated(ScriptablePowerUp.Type type, bool active)
    {
        switch (m_activeTutorial)
        {
            // Step 6 ends once any power-up is activated: scrolling is restored and the hand moves
            // to the upgrades button for step 7.
            case POWER_UP_TUTORIAL:
                m_upgradesButton.interactable = true;
                m_handTransform.position = m_upgradesButton.transform.position;
                m_powerUpScrollView.horizontal = true;
                m_tuts[4].SetActive(false);
                m_hand.PlayAnimation(ANIM_HANDTAPCENTERED);
                m_tuts[5].SetActive(true);
                m_activeTutorial++;
                break;
        }

        // Recorded at every step so HandleLevelUp can skip the power-up lesson for players who
        // already used one.
        PlayerPrefs.SetInt(TUTORIAL_POWER_UP_USED, 1);
    }

    void HandleMoreCash()
    {
        // Extra cash cancels the passive hint so Update can pick a new one against the new
        // amounts.
        if (m_passiveTutorialActive)
        {
            m_hand.gameObject.SetActive(false);
            m_passiveTutorialActive = false;
            StopAllCoroutines();
        }

        if (m_fullTutorial)
        {
            switch (m_activeTutorial)
            {
                // Opens the upgrades panel, locks the other panels and scrolling, and points at
                // the first of the eight types whose level-1 cost the cash covers; if none is
                // affordable the step stays at 2 and retries on the next MoreCash.
                case COLLECT_KITTY_TUTORIAL:
                {
                    //Scroll down to reveal upgrades
                    m_upgradesButton.onClick.Invoke();
                    m_powerUpsButton.interactable = false;
                    m_prestigeButton.interactable = false;
                    m_upgradesScrollView.horizontal = false; //HACKY! Stop scrolling to reveal other, other upgrades within the scroll rect
                    m_upgradesScrollView.horizontalNormalizedPosition = 0;

                    for (int i = 0; i < 8; i++)
                    {
                        ulong upgradeCost = m_upgrades.GetCost((ScriptableUpgrade.Type)i, 1);

                        if (upgradeCost <= MonoSingleton<Kitty>.Instance.GetCashAmount())
                        {
                            StartCoroutine(OneFrameDelayedUgradeHand(i));

                            m_tuts[1].SetActive(false);
                            m_tuts[2].SetActive(true);
                            m_activeTutorial++;
                            // Leaves the loop only, so a single hand coroutine is started.
                            break;
                        }
                    }
                }
                    break;
            }
        }
    }

    IEnumerator OneFrameDelayedUgradeHand(int index)
    {
        // Waits one frame after the panel was opened by the button click before reading the cell
        // position.
        yield return null;

        m_hand.gameObject.SetActive(true);
        m_handTransform.position = m_upgrades.GetPosition((ScriptableUpgrade.Type)index);
        m_hand.PlayAnimation(ANIM_HANDTAPCENTEREDROTATED);
    }

    void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level)
    {
        StopAllCoroutines();
        m_passiveTutorialActive = false;

        m_hand.gameObject.SetActive(false);

        // Only purchases reaching level 2 or more count toward passiveOffUpgrades.
        if (level > 1)
        {
            m_upgradesBought++;
            PlayerPrefs.SetInt(TUTORIAL_UPGRADES_BOUGHT, m_upgradesBought);

            FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
            FalafelGameSettings.GameplaySettings.TutorialSettings tutorialSettings = settings.gameplaySettings.tutorialSettings;

            // In passive mode the tutorial finishes when the count reaches passiveOffUpgrades; the
            // done-flag check keeps the analytic from being sent twice.
            if (m_upgradesBought >= tutorialSettings.passiveOffUpgrades && !tutorialSettings.fullTutorial)
            {
                if (PlayerPrefs.GetInt(TUTORIAL_DONE_KEY, 0) == 0)
                {
                    PlayerPrefs.SetInt(TUTORIAL_DONE_KEY, 1);
                    SendTutorialPlayedAnalytic();
                }
            }
        }

        if (m_fullTutorial)
        {
            switch (m_activeTutorial)
            {
                // Step 3 ends with the first upgrade bought past level 1, unlocking the panels
                // locked at step 2.
                case 3:

                    if (level > 1)
                    {
                        m_powerUpsButton.interactable = true;
                        m_prestigeButton.interactable = true;
                        m_upgradesScrollView.horizontal = true; //HACKY! Stop scrolling to reveal other, other upgrades within the scroll rect
                        m_hand.gameObject.SetActive(false);
                        m_tuts[2].SetActive(false);
                        m_activeTutorial++;
                    }
                    break;
            }
        }
    }

    void HandleLevelUp()
    {
        switch (m_activeTutorial)
        {
            case 4:
                FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();

                // Step 4 waits for a level at or above powerUpTutorialLevel; below it nothing
                // changes.
                if (MonoSingleton<LevelManager>.Instance.GetLevel() >= settings.gameplaySettings.tutorialSettings.powerUpTutorialLevel)
                {
                    if (PlayerPrefs.GetInt(TUTORIAL_POWER_UP_USED, 0) == 0)
                    {
                        // If the power-up panel is already open, the button press is simulated:
                        // the step goes to 5 and PowerUpsPressed moves it on to 6.
                        if (m_powerUpScrollView.content.gameObject.activeInHierarchy)
                        {
                            m_activeTutorial++;
                            PowerUpsPressed();
                        }
                        else
                        {
                            m_handTransform.position = m_powerUpsButton.transform.position;
                            m_upgradesButton.interactable = false;
                            m_prestigeButton.interactable = false;
                            m_hand.gameObject.SetActive(true);
                            m_hand.PlayAnimation(ANIM_HANDTAPCENTERED);
                            m_tuts[3].SetActive(true);
                            m_activeTutorial++;
                        }
                    }
                    else
                    {
                        // Players who already used a power-up skip to step 7, where the next
                        // upgrades button press finishes the tutorial.
                        m_activeTutorial = 7;
                    }
                }

                break;
        }
    }

    public void PowerUpsPressed()
    {
        switch (m_activeTutorial)
        {
            case 5:

                // Reached both from the power-ups button and from HandleLevelUp; only step 5 with
                // no power-up used yet does anything.
                if (PlayerPrefs.GetInt(TUTORIAL_POWER_UP_USED, 0) == 0)
                {
                    m_prestigeButton.interactable = false;
                    m_upgradesButton.interactable = false;

                    m_powerUpScrollView.horizontalNormalizedPosition = 0;
                    m_powerUpScrollView.horizontal = false; //HACKY! Stop scrolling to reveal other, other powerups within the scroll rect

                    m_hand.gameObject.SetActive(false);
                    m_tuts[3].SetActive(false);
                    m_activeTutorial++;

                    m_tuts[4].SetActive(true);
                    // The tutorial always teaches Make It Rain, which GetOrder puts first while at
                    // the power-up tutorial step.
                    StartCoroutine(OneFrameDelayedPowerUpHand(ScriptablePowerUp.Type.MAKE_IT_RAIN));
                }

                break;
        }
    }

    IEnumerator OneFrameDelayedPowerUpHand(ScriptablePowerUp.Type type)
    {
        yield return null;

        m_prestigeButton.interactable = false;
        m_upgradesButton.interactable = false;

        m_hand.gameObject.SetActive(true);
        m_handTransform.position = m_powerUps.GetPosition(type);
        m_hand.PlayAnimation(ANIM_HANDTAPCENTEREDROTATED);
    }

    public void OnFTUEBlockerPressed()
    {
        // Tapping the blocker behaves like pressing the upgrades button.
        m_upgradesButton.onClick.Invoke();
    }

    public void UpgradesPressed()
    {
        switch (m_activeTutorial)
        {
            // Step 7 ends the full tutorial at step 8 when the upgrades button is pressed.
            case 7:
                m_prestigeButton.interactable = true;
                m_hand.gameObject.SetActive(false);
                m_tuts[5].SetActive(false);
                m_activeTutorial++;
                SendTutorialPlayedAnalytic();
                break;
        }
    }

    void SendTutorialPlayedAnalytic()
    {
        string startTutorialTime = PlayerPrefs.GetString(TUTORIAL_START_KEY, "0");
        long startTimeDate = long.Parse(startTutorialTime);
        // time_spent is the current epoch milliseconds minus the value StartTutorial stored at
        // step -1.
        long differenceMills = Date.GetEpochTimeMills() - startTimeDate;

        var parameters = new List<Core.Analytics.Dispatcher.Param>();
        parameters.Add(new Core.Analytics.Dispatcher.Param("time_spent", differenceMills));
        parameters.Add(new Core.Analytics.Dispatcher.Param("full_tutorial", m_fullTutorial));
        Core.Analytics.Dispatcher.SendEvent("tutorial_played", parameters.ToArray());
    }

    IEnumerator TapTheScreen()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
        // idleTime is divided by 1000 and waited as seconds.
        yield return new WaitForSeconds(settings.gameplaySettings.tutorialSettings.idleTime / 1000);

        // If the hand is already showing for a full-tutorial step, the hint is dropped and the
        // flag cleared so Update can try again.
        if (!m_hand.isActiveAndEnabled)
        {
            m_hand.transform.position = Vector3.zero;
            m_hand.gameObject.SetActive(true);
            m_handTransform.position = Vector3.zero;
            m_hand.PlayAnimation(ANIM_HANDTAP);
        }
        else
        {
            m_passiveTutorialActive = false;
        }
    }

    IEnumerator TapTheKitty()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
        yield return new WaitForSeconds(settings.gameplaySettings.tutorialSettings.idleTime / 1000);

        if (!m_hand.isActiveAndEnabled)
        {
            m_hand.gameObject.SetActive(true);
            m_handTransform.position = MonoSingleton<Kitty>.Instance.transform.position;
            m_hand.PlayAnimation(ANIM_HANDTAPCENTERED);
        }
        else
        {
            m_passiveTutorialActive = false;
        }
    }

    IEnumerator TapUpgrade()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();
        yield return new WaitForSeconds(settings.gameplaySettings.tutorialSettings.idleTime / 1000);

        // Also requires the upgrades panel to be open, since the hand points at an upgrade cell.
        if (!m_hand.isActiveAndEnabled && m_upgradesScrollView.content.gameObject.activeInHierarchy)
        {
            m_handTransform.position = m_upgrades.GetPosition((ScriptableUpgrade.Type)m_cheapestUpgradeId);
            m_hand.gameObject.SetActive(true);
            m_hand.PlayAnimation(ANIM_HANDTAPCENTEREDROTATED);
        }
        else
        {
            m_passiveTutorialActive = false;
        }
    }

    protected override void Update()
    {
        base.Update();

        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();

        // Passive hints run until passiveOffUpgrades purchases; the order picks an upgrade when
        // cash covers the cheapest, the kitty when the kitty amount does, and otherwise the
        // screen.
        if (m_upgradesBought < settings.gameplaySettings.tutorialSettings.passiveOffUpgrades)
        {
            if (!m_passiveTutorialActive)
            {
                if (MonoSingleton<Kitty>.Instance.GetCashAmount() >= m_cheapestUpgradeCost)
                {
                    StartCoroutine(TapUpgrade());
                    m_passiveTutorialActive = true;
                }
                else if (MonoSingleton<Kitty>.Instance.GetKittyAmount() >= m_cheapestUpgradeCost)
                {
                    StartCoroutine(TapTheKitty());
                    m_passiveTutorialActive = true;
                }
                else if (MonoSingleton<Kitty>.Instance.GetCashAmount() < m_cheapestUpgradeCost)
                {
                    StartCoroutine(TapTheScreen());
                    m_passiveTutorialActive = true;
                }
            }
        }

        if (m_fullTutorial)
        {
            switch (m_activeTutorial)
            {
                // Step 1 is polled each frame: an already available upgrade goes straight into
                // step 2's handling in HandleMoreCash, otherwise the hand points at the kitty once
                // the kitty amount covers the cheapest upgrade.
                case 1:
                    if (UpgradeCell.IsUpgradeAvailable())
                    {
                        m_activeTutorial++;
                        HandleMoreCash();
                    }
                    else
                    {
                        if (m_cheapestUpgradeCost <= MonoSingleton<Kitty>.Instance.GetKittyAmount())
                        {
                            m_hand.gameObject.SetActive(true);
                            m_handTransform.position = MonoSingleton<Kitty>.Instance.transform.position;
                            m_hand.PlayAnimation(ANIM_HANDTAPCENTERED);

                            m_tuts[1].SetActive(true);
                            m_activeTutorial++;
                            return;
                        }
                    }
                    break;
            }
        }
    }

    void HandleUpdatedUpgrades()
    {
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();

        // Only recomputed while the passive hint can still run.
        if (m_upgradesBought <= settings.gameplaySettings.tutorialSettings.passiveOffUpgrades)
        {
            m_cheapestUpgradeId = 0;
            m_cheapestUpgradeCost = m_upgrades.GetCost(ScriptableUpgrade.Type.CANNON, 1);

            for (int i = 1; i < 8; i++)
            {
                ulong cost = m_upgrades.GetCost((ScriptableUpgrade.Type)i, 1);

                // Ties keep the lower index; with level-1 costs 100, 50, 50 the result is type 1
                // at 50.
                if (cost < m_cheapestUpgradeCost)
                {
                    m_cheapestUpgradeId = i;
                    m_cheapestUpgradeCost = cost;
                }
            }
        }
    }
}
