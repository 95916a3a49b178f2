using System.Linq;
using Core.Ads;
using Core.Utils;
using Kanga.Market;
using UI;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ScriptablePowerUp.Type;

public class PowerUpTests : TestBase
{
    /// <summary>
    /// Reads the cell's description label, which shows a duration, a "+" extension or a product
    /// description, depending on state.
    /// </summary>
    static string Description(PowerUpCell cell) => Scene.Get<Text>(cell, "m_description").text;

    [Fact]
    public void PanelMakesOneCellPerPowerUpInSettingsOrderWithTitleDurationAndTint()
    {
        Scene scene = BuildWithPowerUpsOpen();
        PowerUpCell[] cells = scene.Cells<PowerUpCell>(scene.powerUpsView);

        // Cells follow the power-up order in the game settings, not the order of the enum.
        Assert.Equal(new[] { DOUBLE_PROFIT, DOUBLE_DAMAGE, MAKE_IT_RAIN, BIGGER_BALLS, DOUBLE_FIRE, BOUNCY_BALLS, MULTIPLIER }, cells.Select(c => c.GetPowerUpType()));
        Assert.Equal(new[] { "Double Profit", "Double Damage", "Make It Rain" }, cells.Take(3).Select(c => Scene.Get<Text>(c, "m_title").text));
        // 300 s, 120 s, 60 s, 90 s, 3600 s, 5400 s; the paid cell has a description key.
        Assert.Equal(new[] { "5m ", "2m ", "60s", "1m 30s", "60m ", "1h 30m ", "Doubles your revenue for good" }, cells.Select(Description));
        // The icon and the button share the power-up's tint, while the paid cell's button takes
        // its own colour.
        Assert.Equal(new Color(0.2f, 0.6f, 0.9f), Scene.Get<RawImage>(cells[0], "m_image").color);
        Assert.Equal(new Color(0.2f, 0.6f, 0.9f), Scene.Get<Image>(cells[0], "m_buttonImage").color);
        Assert.Equal(new Color(1, 0.8f, 0), Scene.Get<Image>(cells[6], "m_buttonImage").color);
    }

    [Fact]
    public void WatchedAdRunsAPowerUpWhoseBarIsExtendedThenCountsDownAndEnds()
    {
        Scene scene = BuildWithPowerUpsOpen();
        PowerUpCell cell = PowerUpCell(scene, DOUBLE_DAMAGE);

        cell.OnUsePressed();
        PowerUpBar bar = Assert.Single(Bars(scene));
        Assert.Equal(DOUBLE_DAMAGE, bar.GetPowerUpType());
        // Matches the 120 s shown as "2m " before the press.
        Assert.Equal(120, bar.GetRemainingTime());
        Assert.Equal(2, DoubleDamage.GetDamageMutliplier());
        // While the power-up runs, the description shows how much time another press would add.
        Assert.Equal("+2m ", Description(cell));
        Assert.Equal("PowerUpActive", Scene.Get<UIAnimator>(cell, "m_animator").playing);

        // A second press while running extends the same bar rather than adding one: 120 + 120 =
        // 240 s.
        cell.OnUsePressed();
        Assert.Same(bar, Assert.Single(Bars(scene)));
        Assert.Equal(240, bar.GetRemainingTime());

        // One 75 s frame leaves 240 - 75 = 165 s, which is "2m 45s" and a fill of 165 / 240 ≈
        // 0.688.
        Frames(1, 75f);
        Assert.Equal("2m 45s", Scene.Get<Text>(bar, "m_time").text);
        Assert.Equal(165f / 240f, Scene.Get<Image>(Scene.Get<FillBar>(bar, "m_fillBar"), "m_bar").fillAmount, 3);

        // Two 90 s frames use up more than the 165 s left, so the bar goes, the multiplier drops
        // back to 1 and the plain duration returns.
        Frames(2, 90f);
        Assert.Empty(Bars(scene));
        Assert.Equal(1, DoubleDamage.GetDamageMutliplier());
        Assert.Equal("2m ", Description(cell));
    }

    [Fact]
    public void OfflineOpensNoConnectionAndAnUnavailableAdGreysTheCell()
    {
        Scene scene = BuildWithPowerUpsOpen();
        PowerUpCell cell = PowerUpCell(scene, DOUBLE_FIRE);

        // Without a connection the press opens the no-connection popup and starts nothing.
        Application.internetReachability = NetworkReachability.NotReachable;
        cell.OnUsePressed();
        Assert.Equal("Prefabs/PopUps/PopUpNoConnection", Object.FindObjectOfType<PopupNoConnection>().path);
        Assert.Empty(Bars(scene));

        // Losing the reward ad blacks out the icon, and getting it back restores the tint.
        AdsManager.Instance.SetRewardAdAvailable(false);
        Assert.Equal(Color.black, Scene.Get<RawImage>(cell, "m_image").color);
        Assert.Equal("PowerUpUnavailable", Scene.Get<UIAnimator>(cell, "m_animator").playing);

        AdsManager.Instance.SetRewardAdAvailable(true);
        Assert.Equal(new Color(0.2f, 0.6f, 0.9f), Scene.Get<RawImage>(cell, "m_image").color);
        Assert.Equal("PowerUpAvailable", Scene.Get<UIAnimator>(cell, "m_animator").playing);
    }

    [Fact]
    public void ResumeRestoresBarsLessTheTimeAwayAndEndsExpiredOnes()
    {
        Scene scene = BuildWithPowerUpsOpen();
        // Make It Rain runs 60 s and Double Damage 120 s, so after 10 s they have 50 s and 110 s
        // left.
        PowerUpCell(scene, MAKE_IT_RAIN).OnUsePressed();
        PowerUpCell(scene, DOUBLE_DAMAGE).OnUsePressed();
        Frames(1, 10f);

        Host.Pause(true);
        Assert.Equal(110, scene.powerUps.GetRemainingPowerUpTime(DOUBLE_DAMAGE));
        // Moves the stored suspend time 60 s back, as if the app had been away that long: 110 - 60
        // = 50 s for Double Damage, while Make It Rain's 50 s has run out.
        SaveDataManager.SetLong("suspend_timestamp_power", Date.GetEpochTimeMills() - 60000);
        Host.Pause(false);
        Frames(1);

        PowerUpBar bar = Assert.Single(Bars(scene));
        Assert.Equal(DOUBLE_DAMAGE, bar.GetPowerUpType());
        // The range allows for real clock time passing between setting the timestamp and the
        // resume.
        Assert.InRange(bar.GetRemainingTime(), 49, 50);
        Assert.Equal(2, DoubleDamage.GetDamageMutliplier());
        Assert.False(Scene.Get<bool>(Object.FindObjectOfType<MakeItRain>(), "m_active"));

        // Ended before the next pause, so it does not come back on resume.
        Frames(1, 60f);
        // A pause and resume with no time away must not bring back a bar that ended in play.
        Host.Pause(true);
        Host.Pause(false);
        Frames(1);
        Assert.Empty(Bars(scene));
    }

    [Fact]
    public void DoubleRevenueIsShownPricedStaysUnpaidAndOnceOwnedHidesAndDoublesWhatAPinHitPays()
    {
        Scene scene = BuildWithPowerUpsOpen();
        PowerUpCell cell = PowerUpCell(scene, MULTIPLIER);
        // The paid cell shows the store price instead of a duration.
        Assert.Equal("$2.99", Scene.Get<Text>(cell, "m_cost").text);

        // Pressing the paid cell grants nothing by itself: the cell stays and the multiplier
        // graphic stays hidden.
        cell.OnUsePressed();
        Assert.True(cell.gameObject.activeSelf);
        Assert.False(scene.multiplierGraphic.activeSelf);
        scene.gameplay.OnScreenPressed();
        HitPin(scene, scene.Balls()[0]);
        // With no multiplier, one pin hit pays 1.
        Assert.Equal(1UL, scene.kitty.GetKittyAmount());

        // Ownership alone does not double yet, so this hit still pays 1 (1 → 2); only after the
        // products are fetched does a hit pay 2 (2 → 4).
        InventoryItemManager.Instance.SetOwnedForTest("double_revenue", true);
        HitPin(scene, scene.Balls()[0]);
        Assert.Equal(2UL, scene.kitty.GetKittyAmount());
        ProductManager.Instance.FetchProducts();
        Assert.False(cell.gameObject.activeSelf);
        Assert.Equal("Purchased", Scene.Get<Text>(cell, "m_cost").text);
        Assert.True(scene.multiplierGraphic.activeSelf);
        HitPin(scene, scene.Balls()[0]);
        Assert.Equal(4UL, scene.kitty.GetKittyAmount());
    }
}
