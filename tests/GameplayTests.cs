using System.Linq;
using Core.Audio;
using Core.Utils;
using Kanga.Market;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ScriptablePowerUp.Type;

public class GameplayTests : TestBase
{
    static UpgradeCell UpgradeCell(Scene scene, ScriptableUpgrade.Type type)
    {
        return scene.Cells<UpgradeCell>(scene.upgradesView).First(cell => cell.GetUpgradeType() == type);
    }

    [Fact]
    public void ScreenPressFiresFromEachCannonAndBallsPayPinsUntilTheKillZone()
    {
        Scene scene = Scene.Build();
        Frames(1);
        scene.gameplay.OnScreenPressed();
        BallStandard[] balls = scene.Balls();

        Assert.Equal(2, balls.Length);
        for (int i = 0; i < 2; i++)
        {
            Vector2 velocity = balls[i].GetRigidBody().velocity;
            Assert.InRange(velocity.magnitude, 8f, 12f);
            Assert.True(Vector2.Angle(velocity, scene.cannons[i].GetDirection()) < 0.1f);
            Assert.True((balls[i].transform.position - scene.cannons[i].GetSpoutPosition()).magnitude < 0.01f);
            int colour = Scene.Get<int>(balls[i], "m_colour");
            Assert.Equal(Scene.Get<Color[]>(balls[i], "colourList")[colour], balls[i].GetComponent<Image>().color);
            Assert.Equal(new[] { colour }, Enumerable.Range(0, 7).Where(t => Scene.Get<GameObject[]>(balls[i], "trail")[t].activeSelf));
        }

        HitPin(scene, balls[0]);
        Scene.Collide(balls[0].gameObject, scene.wall, new Vector2(300, 0), new Vector2(-1, 0));
        Assert.Equal(1UL, scene.kitty.GetKittyAmount());
        Assert.Equal("PinHit", Scene.Get<UIAnimator>(scene.pins[0], "m_animator").playing);
        Assert.Equal(new[] { AudioClips.BUMPER_BOUNCE, AudioClips.BALL_BOUNCE }, scene.audio.playedClips);
        Assert.Equal(2, scene.ballContainer.GetComponentsInChildren<Transform>().Count(t => t.name == "BounceVfx"));

        balls[1].GetRigidBody().velocity = new Vector2(100, 0);
        Frames(1);
        Assert.Equal(15f, balls[1].GetRigidBody().velocity.magnitude, 3);

        scene.EnterKillZone(scene.pins[0].gameObject);
        scene.EnterKillZone(balls[0].gameObject);
        Frames(1);
        Assert.Equal(new[] { balls[1] }, scene.Balls());
        Assert.Equal(3, scene.pins.Count(pin => pin.gameObject.activeInHierarchy));

        scene.kitty.OnCollectPressed();
        Assert.Equal(1UL, scene.kitty.GetCashAmount());
        Assert.Equal(0UL, scene.kitty.GetKittyAmount());
    }

    [Fact]
    public void PrestigeBallStartsAtItsSpeedPaysItsPowerAndTurnsNearHeadOnBouncesOffAllButPins()
    {
        SaveDataManager.SetBool("prestige_ball_active_", "FIRE", true);
        Scene scene = Scene.Build();
        Frames(1);
        BallPrestige ball = scene.ballContainer.GetComponentsInChildren<BallPrestige>().Single();
        Assert.Equal(5f, ball.GetRigidBody().velocity.magnitude, 3);

        ball.GetRigidBody().velocity = new Vector2(3, 4);
        Scene.Collide(ball.gameObject, scene.wall, Vector2.zero, new Vector2(0, 1));
        Assert.Equal(new Vector2(3, 4), ball.GetRigidBody().velocity);

        // Within 10 degrees of the normal: a pin leaves it, anything else turns it.
        ball.GetRigidBody().velocity = new Vector2(0.5f, 5);
        HitPin(scene, ball);
        Assert.Equal(5UL, scene.kitty.GetKittyAmount());
        Assert.Equal(new Vector2(0.5f, 5), ball.GetRigidBody().velocity);
        Scene.Collide(ball.gameObject, scene.wall, Vector2.zero, new Vector2(0, 1));
        Assert.Equal(2.18f, ball.GetRigidBody().velocity.x, 2);
        Assert.Equal(-4.53f, ball.GetRigidBody().velocity.y, 2);
    }

    [Fact]
    public void PowerUpEffectsActWhileActiveAndEndWhenDeactivated()
    {
        InventoryItemManager.Instance.SetOwnedForTest("double_revenue", true);
        Scene scene = BuildWithPowerUpsOpen();
        foreach (ScriptablePowerUp.Type type in new[] { BIGGER_BALLS, BOUNCY_BALLS, DOUBLE_DAMAGE, DOUBLE_FIRE, DOUBLE_PROFIT, MAKE_IT_RAIN })
        {
            PowerUpCell(scene, type).OnUsePressed();
        }

        Assert.Equal(1.2f, scene.ballMaterial.bounciness);
        scene.gameplay.OnScreenPressed();
        BallStandard[] balls = scene.Balls();
        Assert.Equal(4, balls.Length);
        Assert.Equal(new Vector2(60, 60), ((RectTransform)balls[0].transform).sizeDelta);
        Assert.Equal(30f, Scene.Get<CircleCollider2D>(balls[0], "m_collider").radius);
        // Double damage, double profit, and the owned double revenue.
        HitPin(scene, balls[0]);
        Assert.Equal(8UL, scene.kitty.GetKittyAmount());

        Frames(3, 0.2f);
        Assert.Equal(5, scene.Balls().Length);

        Frames(1, 6000f);
        foreach (BallStandard ball in scene.Balls())
        {
            scene.EnterKillZone(ball.gameObject);
        }
        Frames(3, 0.2f);
        Assert.Empty(scene.Balls());
        Assert.Equal(0.8f, scene.ballMaterial.bounciness);
        scene.gameplay.OnScreenPressed();
        Assert.Equal(2, scene.Balls().Length);
        Assert.Equal(new Vector2(40, 40), ((RectTransform)scene.Balls()[0].transform).sizeDelta);
        HitPin(scene, scene.Balls()[0]);
        Assert.Equal(10UL, scene.kitty.GetKittyAmount());
    }

    [Fact]
    public void OwnedPrestigeBallsSetLevelMultiplierAndStarsAndAnAvailableOneCanBeOwned()
    {
        SaveDataManager.SetBool("prestige_ball_active_", "ENERGY", true);
        SaveDataManager.SetBool("prestige_ball_active_", "DISCO", true);
        PlayerPrefs.SetInt("player_level", 2);
        Scene scene = Scene.Build();
        Frames(1);
        UIAnimator tab = scene.prestigeButton.GetComponent<UIAnimator>();

        Assert.Equal(2, scene.prestige.GetLevel());
        Assert.Equal(5f, scene.prestige.GetCostMultiplier());
        Assert.Equal(new[] { false, true, true, false, false }, scene.stars.Select(star => star.activeSelf));
        Assert.Equal(new[] { 10, 20 }, scene.ballContainer.GetComponentsInChildren<BallPrestige>().Select(ball => ball.GetPower()));
        Assert.Equal("Default", tab.playing);

        PrestigeCell fire = scene.Cells<PrestigeCell>(scene.prestigeView).First(cell => cell.GetBallType() == ScriptablePrestigeBall.Type.FIRE);
        fire.OnPrestigePressed();
        Assert.Equal(2, scene.prestige.GetLevel());

        // Costs are times the prestige multiplier: the cannon's 10 costs 50.
        scene.kitty.AddToKitty(60);
        scene.kitty.OnCollectPressed();
        UpgradeCell(scene, ScriptableUpgrade.Type.CANNON).OnPurchasePressed();
        Assert.Equal(10UL, scene.kitty.GetCashAmount());
        Assert.Equal("PrestigeIdle", tab.playing);

        fire.OnPrestigePressed();
        Assert.Equal(3, scene.prestige.GetLevel());
        Assert.Equal(7.5f, scene.prestige.GetCostMultiplier());
        Assert.True(scene.stars[0].activeSelf);
        Assert.Equal(new[] { 10, 20, 5 }, scene.ballContainer.GetComponentsInChildren<BallPrestige>().Select(ball => ball.GetPower()));
    }

    [Fact]
    public void BuyingAnUpgradeSpendsCashRaisesLevelsUpToTheLastAndMovementSwingsTheCannonsAfterARestartToo()
    {
        SaveDataManager.SetInt("upgrade_level_", "CANNON", 5);
        Scene scene = Scene.Build();
        Frames(1);
        UpgradeCell movement = UpgradeCell(scene, ScriptableUpgrade.Type.CANNON_MOVEMENT);
        UpgradeCell last = UpgradeCell(scene, ScriptableUpgrade.Type.CANNON);
        Assert.Equal("-", Scene.Get<Text>(last, "m_cost").text);
        Assert.Equal(8, scene.Cells<UpgradeCell>(scene.upgradesView).Length);
        Assert.Equal("Cannon Movement", Scene.Get<Text>(movement, "m_title").text);
        Assert.Equal("15", Scene.Get<Text>(movement, "m_cost").text);

        scene.kitty.AddToKitty(14);
        scene.kitty.OnCollectPressed();
        movement.OnPurchasePressed();
        Assert.Equal(14UL, scene.kitty.GetCashAmount());
        Assert.Equal(1, scene.upgrades.GetLevel(ScriptableUpgrade.Type.CANNON_MOVEMENT));
        Frames(1);
        Assert.Equal(30f, scene.cannons[0].transform.localEulerAngles.z);

        scene.kitty.AddToKitty(6);
        scene.kitty.OnCollectPressed();
        movement.OnPurchasePressed();
        Assert.Equal(5UL, scene.kitty.GetCashAmount());
        Assert.Equal(2, scene.upgrades.GetLevel(ScriptableUpgrade.Type.CANNON_MOVEMENT));
        Assert.Equal(2, scene.levelManager.GetLevel());
        Assert.Equal("2", Scene.Get<Text>(movement, "m_level").text);
        Assert.Equal("45", Scene.Get<Text>(movement, "m_cost").text);
        last.OnPurchasePressed();
        Assert.Equal(5UL, scene.kitty.GetCashAmount());
        Assert.Equal(5, scene.upgrades.GetLevel(ScriptableUpgrade.Type.CANNON));

        for (int restart = 0; restart < 2; restart++)
        {
            Assert.Equal(2, scene.levelManager.GetLevel());
            Frames(3);
            // 10 degrees of movement, mirrored for the cannon started above 50 degrees.
            Assert.Equal(30 - 10 * Mathf.Cos(Time.time) - 10, scene.cannons[0].transform.localEulerAngles.z, 3);
            Assert.Equal(60 + 10 * Mathf.Cos(Time.time) + 10, scene.cannons[1].transform.localEulerAngles.z, 3);
            Host.Unload();
            scene = Scene.Build();
        }
    }

    [Fact]
    public void SmallPiecesSwingResizeCopyAndFit()
    {
        Scene scene = Scene.Build();
        Frames(2);
        Assert.Equal(300 * Mathf.Cos(Time.time + 0.5f), scene.bumper.transform.localPosition.x, 3);
        scene.bumper.SetWidth(200);
        Assert.Equal(200f, scene.bumper.GetWidth());
        Assert.Equal(new Vector2(200, 20), Scene.Get<BoxCollider2D>(scene.bumper, "m_collider").size);
        Assert.Equal(new Vector2(20, 1000), scene.wall.GetComponent<BoxCollider2D>().size);

        scene.kitty.AddToKitty(42);
        scene.kitty.OnCollectPressed();
        Frames(1);
        Assert.Equal("42", Object.FindObjectOfType<CopyTextValue>().GetComponent<Text>().text);
    }
}
