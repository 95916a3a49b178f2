/*
 * Drives one shop button for a power-up. Configure binds a ScriptablePowerUp and a selection
 * callback, and event handlers then keep the button's look in step with ad availability,
 * activation and store data. A press grants a free tutorial use, buys the paid multiplier product,
 * or shows a rewarded ad, and a finished ad broadcasts the activation and hands the power-up to
 * the callback. Configure must run before activation events reach the cell, because that handler
 * reads m_powerUp directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using Core.Analytics;
using System;
using FalafelServerObjects;
using Core.Localisation;
using Core.Ads;
using Kanga.Market;
using Kanga.Utils;
using KangaObjects;
using Core;
using UI.Popups;

public class PowerUpCell : BaseItemCell
{
    private const string ANIM_POWERUPAVAILABLE = "PowerUpAvailable";
    private const string ANIM_POWERUPUNAVAILABLE = "PowerUpUnavailable";
    private const string ANIM_POWERUPACTIVE = "PowerUpActive";
    private const string ANIM_WATCHADSCALE = "WatchAdScale";
    private const string ANIM_DEFAULT = "Default";

    [SerializeField]
    private Button m_button;
    [SerializeField]
    private Image m_border;
    [SerializeField]
    private Image m_gradient;
    [SerializeField]
    private Text m_cost;
    [SerializeField]
    private UI.UIAnimator m_animator;
    [SerializeField]
    private UI.UIAnimator m_vidAnimator;
    [SerializeField]
    private GameObject m_videoIcon;
    [SerializeField]
    private Color m_iapIconColour;

    /// <summary>
    /// Set by Configure and invoked with the power-up after a finished ad; PowerUps passes
    /// OnCellSelected, which starts or extends the timer bar.
    /// </summary>
    private Action<ScriptablePowerUp> m_callback;
    private ScriptablePowerUp m_powerUp;
    private float m_currentTime;
    /// <summary>
    /// True while this cell's power-up is active, as reported by activation events; it selects the
    /// active animation and the "+" description.
    /// </summary>
    private bool m_running;
    private long m_adStartedTime;
    private long m_adFinishedTime;

    protected override void Awake()
    {
        base.Awake();
        AdEvents.RewardAdAvailability += HandleRewardAdAvailability;
        GameplayEvents.PowerUpActivated += HandlePowerUpActivated;
        MarketEvents.ProductsFetched += HandleProductsFetched;
        KangaEvents.GameSettingsUpdated += HandleProductsFetched;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        AdEvents.RewardAdAvailability -= HandleRewardAdAvailability;
        GameplayEvents.PowerUpActivated -= HandlePowerUpActivated;
        MarketEvents.ProductsFetched -= HandleProductsFetched;
        KangaEvents.GameSettingsUpdated -= HandleProductsFetched;
    }

    /// <summary>
    /// The flag passed in is never read; availability is re-queried from AdsManager, so other
    /// methods call this with false just to refresh the cell.
    /// </summary>
    private void HandleRewardAdAvailability(bool available)
    {
        // Skips cells that are unconfigured or hidden; OnEnable calls this again, so a hidden cell
        // catches up when it is shown.
        if (m_powerUp != null && gameObject.activeInHierarchy)
        {
            // Enabled when a rewarded ad can be shown outside the power-up tutorial, or, during
            // that tutorial, only for the tutorial power-up. That power-up's first use needs no
            // ad, so its video icon is hidden.
            if ((AdsManager.Instance.CanShowUserRequestedAd(m_powerUp.rewardPlacement)&& !IsTutorial()) || (IsTutorial() && IsTutorialPowerUp()))
            {
                m_animator.PlayAnimation(m_running ? ANIM_POWERUPACTIVE : ANIM_POWERUPAVAILABLE);
                m_button.interactable = true;
                m_image.color = m_powerUp.colour;
                // The paid multiplier cell keeps its video icon hidden, as Configure set it.
                if (m_powerUp.type != ScriptablePowerUp.Type.MULTIPLIER) {
                    m_videoIcon.SetActive(!(IsTutorial() && IsTutorialPowerUp()));
                }
                m_vidAnimator.PlayAnimation(ANIM_WATCHADSCALE);
            }
            else
            {
                m_animator.PlayAnimation(ANIM_POWERUPUNAVAILABLE);
                // The paid cell stays pressable, because its purchase needs no ad.
                m_button.interactable = m_powerUp.type == ScriptablePowerUp.Type.MULTIPLIER;
                m_image.color = Color.black;
                m_vidAnimator.PlayAnimation(ANIM_DEFAULT);
            }
        }
    }

    public Vector3 GetButtonPosition()
    {
        return m_button.transform.position;
    }

    //Is this the tutorial we are in
    private bool IsTutorial()
    {
        if (FTUE.Instance.CurrentTutorial() == FTUE.POWER_UP_TUTORIAL)
        {
            return true;
        }
        else
            return false;
    }

    //Is this the tutorial power up?
    private bool IsTutorialPowerUp()
    {
        if (m_powerUp != null && m_powerUp.type == ScriptablePowerUp.Type.MAKE_IT_RAIN)
        {
            return true;
        }
        else
            return false;
    }

    private void HandlePowerUpActivated(ScriptablePowerUp.Type type, bool active)
    {
        // Reacts only to its own type, then refreshes so the animation switches between active and
        // available.
        if (type == m_powerUp.type)
        {
            m_running = active;
            // Passing true prefixes the duration text with "+" while the power-up runs.
            SetDescription(m_running);
            HandleRewardAdAvailability(false);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        HandleRewardAdAvailability(false);
    }

    public void Configure(ScriptablePowerUp item, Action<ScriptablePowerUp> callback)
    {
        // The base cell setup runs first, then the power-up fields are stored.
        Configure(item);
        m_callback = callback;
        m_powerUp = item;
        m_border.sprite = m_powerUp.border;
        SetDescription();

        if (item.type == ScriptablePowerUp.Type.MULTIPLIER)
        {
            m_gradient.gameObject.SetActive(true);
            m_cost.gameObject.SetActive(true);
            m_videoIcon.SetActive(false);
            m_buttonImage.color = m_iapIconColour;

            // Unsubscribing stops ad-availability broadcasts from restyling this paid cell; the
            // direct calls from OnEnable and activation still run the handler.
            AdEvents.RewardAdAvailability -= HandleRewardAdAvailability;

            Product productDoubleProfit = ProductManager.Instance.GetProductWithClientID(FalafelProducts.GetDoubleRevenueProduct());
            // Once the product is owned, the cell shows "Purchased", turns non-interactive and
            // hides itself. HandleProductsFetched repeats this when store data arrives later.
            if (InventoryItemManager.Instance.HasPurchasedProduct(productDoubleProfit))
            {
                m_cost.text = TextManager.Get("PowerUp.Purchased");
                m_button.interactable = false;
                gameObject.SetActive(false);
            }
            else
            {
                m_cost.text = productDoubleProfit.localizedPrice;
            }
        }
        else
        {
            // Ad-based cells take their initial look from the current ad availability.
            HandleRewardAdAvailability(false);
        }
    }

    private void SetDescription(bool running = false)
    {
        // Without a description key, the text shows the power-up's duration.
        if (string.IsNullOrEmpty(m_powerUp.descriptionKey))
        {
            string symbol = running ? "+" : "";
            TimeSpan timeSpan = TimeSpan.FromSeconds(m_powerUp.GetDuration());
            // TimeSpan.Seconds and Minutes wrap at 60, so an exact 60 s or 60 min would read 0;
            // these checks keep 60. For 60 s, seconds is 60 and, since TotalMinutes is 1, only the
            // seconds text is shown.
            int seconds = timeSpan.TotalSeconds == 60 ? 60 : timeSpan.Seconds;
            int minutes = timeSpan.TotalMinutes == 60 ? 60 : timeSpan.Minutes;
            int hours = (int)timeSpan.TotalHours;
            string secondsString = seconds == 0 ? "" : string.Format(TextManager.Get("PowerUpBar.CountDown"), seconds);
            string minutesString = minutes == 0 ? "" : string.Format(TextManager.Get("PowerUpBar.CountDownm"), minutes);
            string hoursString = string.Format(TextManager.Get("PowerUpBar.CountDownh"), hours);

            // For 90 s: TotalMinutes is 1.5 and TotalHours is under 1, so the text is the minutes
            // part (1) plus the seconds part (30). For 3600 s: minutes is 60 and seconds is empty.
            // For 5400 s: hours 1 plus minutes 30.
            if (timeSpan.TotalMinutes <= 1)
            {
                m_description.text = symbol + secondsString;
            }
            else if (timeSpan.TotalHours <= 1)
            {
                m_description.text = symbol + minutesString + secondsString;
            }
            else
            {
                m_description.text = symbol + hoursString + minutesString + secondsString;
            }
        }
        else
        {
            m_description.text = TextManager.Get(m_powerUp.descriptionKey);
        }
    }

    public void OnUsePressed()
    {
        //see if its the first time ever were using this, if so its a free one 
        bool isFreePowerUp = SaveDataManager.GetBool("free_power_up", true);
        // The flag defaults to true and is cleared before the grant, so the free use happens once,
        // only in the power-up tutorial and only for the tutorial power-up.
        if (isFreePowerUp && IsTutorial() && IsTutorialPowerUp())
        {
            SaveDataManager.SetBool("free_power_up", false);
            // Goes straight to the ad-finished path, so the free use activates exactly as a
            // watched ad would.
            VideoFinished(AdsManager.VideoResult.Finished);
        }
        else if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
        }
        else if (m_powerUp.type == ScriptablePowerUp.Type.MULTIPLIER)
        {
            ProductManager.Instance.BuyProduct(FalafelProducts.GetDoubleRevenueProduct(), PurchaseFinished);
        }
        else
        {
            AdsManager.Instance.ShowUserRequestedAd(VideoFinished, m_powerUp.rewardPlacement);
        }
    }

    private void HandleProductsFetched()
    {
        // Subscribed to both store fetches and settings updates, but only the paid multiplier cell
        // reacts, refreshing Kitty's multiplier graphic and the price or purchased state.
        if (m_powerUp != null && m_powerUp.type == ScriptablePowerUp.Type.MULTIPLIER)
        {
            Kitty.Instance.SetMultiplierGraphic();
            Product productDoubleProfit = ProductManager.Instance.GetProductWithClientID(FalafelProducts.GetDoubleRevenueProduct());
            if (InventoryItemManager.Instance.HasPurchasedProduct(productDoubleProfit))
            {
                m_cost.text = TextManager.Get("PowerUp.Purchased");
                m_button.interactable = false;
                gameObject.SetActive(false);
            }
            else
            {
                m_cost.text = productDoubleProfit.localizedPrice;
            }
        }
    }

    private void PurchaseFinished(Product product, ProductManager.PurchaseResult result)
    {
        // Only a successful purchase changes anything. The callback is not invoked, so a purchase
        // creates no timer bar and only broadcasts the activation after hiding the cell.
        if (result == ProductManager.PurchaseResult.SUCCESS)
        {
            Kitty.Instance.SetMultiplierGraphic();
            m_cost.text = TextManager.Get("PowerUp.Purchased");
            m_button.interactable = false;
            gameObject.SetActive(false);

            GameplayEvents.SendPowerUpActivated(m_powerUp.type, true);
        }
    }

    private void VideoFinished(AdsManager.VideoResult result)
    {
        switch (result)
        {
            case AdsManager.VideoResult.Finished:
                // Activation goes to every listener, including the power-up behaviours and the
                // cells, before the callback starts or extends the bar.
                GameplayEvents.SendPowerUpActivated(m_powerUp.type, true);
                HapticFeedbackManager.MEDIUM_IMPACT_HAPTIC.Trigger();
                m_callback(m_powerUp);
                // Re-shows the video icon after use.
                m_videoIcon.SetActive(true);
                break;
            // Other results, such as a skipped or failed ad, leave everything unchanged.
            case AdsManager.VideoResult.FailedNoInternet:
                PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
                break;
            default:
                break;
        }
    }

    public ScriptablePowerUp.Type GetPowerUpType()
    {
        return m_powerUp.type;
    }

    public ScriptablePowerUp GetPowerUp()
    {
        return m_powerUp;
    }
}
