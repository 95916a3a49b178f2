/*
 * Walks the tutorial through its steps and saved states. The helpers read the hint objects from
 * the tutorial's private m_tuts array, buy an upgrade through its cell, and collide every ball
 * with every pin. The tests cover the full tutorial from step 0 to step 8, and saving the step on
 * pause and quit, then resuming at the step that sets it up. They also cover the passive hints
 * over the kitty, an upgrade and the screen until enough purchases, and switching the full
 * tutorial on and off from served settings.
 */
using System.Linq;
using Core.Analytics;
using UI;
using UnityEngine;
using Xunit;

public class TutorialTests : TestBase
{
    /// <summary>
    /// The array is read by its field name, so renaming m_tuts breaks these tests.
    /// </summary>
    static GameObject Hint(Scene scene, int index) => Scene.Get<GameObject[]>(scene.ftue, "m_tuts")[index];

    static void Buy(Scene scene, ScriptableUpgrade.Type type)
    {
        scene.Cells<UpgradeCell>(scene.upgradesView).First(cell => cell.GetUpgradeType() == type).OnPurchasePressed();
    }

    static void HitPins(Scene scene)
    {
        // Every ball meets every pin, which gives each screen press in the tests the hits the
        // tutorial counts.
        foreach (BallStandard ball in scene.Balls())
        {
            foreach (Pin pin in scene.pins)
            {
                Scene.Collide(ball.gameObject, pin.gameObject, pin.transform.position, new Vector2(0, 1));
            }
        }
    }

    [Fact]
    public void FullTutorialRunsFromTheFirstPressToDone()
    {
        Scene scene = Scene.Build();
        Frames(1);
        Assert.Equal(0, scene.ftue.CurrentTutorial());
        Assert.True(Hint(scene, 0).activeSelf && scene.hand.gameObject.activeSelf);

        for (int press = 0; press < 5; press++)
        {
            scene.gameplay.OnScreenPressed();
            HitPins(scene);
        }
        // Five presses with pin hits finish step 0, but the step only moves on to 2 after another
        // frame.
        Assert.Equal(1, scene.ftue.CurrentTutorial());
        Frames(1);
        Assert.Equal(2, scene.ftue.CurrentTutorial());
        Assert.True(Hint(scene, 1).activeSelf);

        scene.kitty.OnCollectPressed();
        Frames(1);
        Assert.Equal(3, scene.ftue.CurrentTutorial());
        // At step 3 the hand sits over the cannon upgrade, the first purchase the tutorial asks
        // for.
        Assert.Equal(scene.upgrades.GetPosition(ScriptableUpgrade.Type.CANNON), scene.hand.transform.position);

        Buy(scene, ScriptableUpgrade.Type.CANNON);
        Assert.Equal(4, scene.ftue.CurrentTutorial());
        Buy(scene, ScriptableUpgrade.Type.CANNON_MOVEMENT);
        Assert.Equal(5, scene.ftue.CurrentTutorial());
        Assert.True(Hint(scene, 3).activeSelf);

        scene.powerUpsButton.onClick.Invoke();
        Assert.Equal(6, scene.ftue.CurrentTutorial());
        // At this step a settings update puts Make It Rain first.
        scene.server.FetchGameSettings();
        Assert.Equal(ScriptablePowerUp.Type.MAKE_IT_RAIN, scene.Cells<PowerUpCell>(scene.powerUpsView)[0].GetPowerUpType());

        // The tutorial's power-up is free, so it runs offline too.
        Application.internetReachability = NetworkReachability.NotReachable;
        PowerUpCell(scene, ScriptablePowerUp.Type.MAKE_IT_RAIN).OnUsePressed();
        Assert.Equal(ScriptablePowerUp.Type.MAKE_IT_RAIN, Bars(scene).Single().GetPowerUpType());
        Assert.Equal(7, scene.ftue.CurrentTutorial());

        scene.upgradesButton.onClick.Invoke();
        Assert.Equal(8, scene.ftue.CurrentTutorial());
        // tutorial_played is sent once, and its second parameter is true for the full tutorial;
        // the passive test expects false.
        Assert.Equal(true, Dispatcher.SentEvents.Single(e => e.name == "tutorial_played").parameters[1].value);
    }

    [Fact]
    public void StepIsSavedOnPauseAndQuitAndResumedAtTheStepThatSetsItUp()
    {
        Scene scene = Scene.Build();
        Frames(1);
        scene.gameplay.OnScreenPressed();
        // Pausing saves step 1, and resetting the pref to 0 before quitting shows that quitting
        // saves it again by itself.
        Host.Pause(true);
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial_level"));
        PlayerPrefs.SetInt("tutorial_level", 0);
        Host.Quit();
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial_level"));

        // Each pair is a saved step and the step the scene resumes at: 2 resumes at 1 and 5 at 4,
        // while 3 resumes at 3.
        foreach ((int saved, int resumed) in new[] { (2, 1), (5, 4), (3, 3) })
        {
            Host.Unload();
            PlayerPrefs.SetInt("tutorial_level", saved);
            scene = Scene.Build();
            Frames(1);
            Assert.Equal(resumed, scene.ftue.CurrentTutorial());
        }

        // Reaching the power-up level at step 4 with the power-ups panel open points at the power-up
        // (step 6); a player who already used a power-up goes straight to the last step.
        foreach ((int used, int step) in new[] { (0, 6), (1, 7) })
        {
            Host.Unload();
            // Prefs are cleared first, so only the three values set here shape each run.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("tutorial_level", 4);
            PlayerPrefs.SetInt("player_level", 2);
            PlayerPrefs.SetInt("power_up_used", used);
            scene = Scene.Build();
            Frames(1);
            scene.powerUpsButton.onClick.Invoke();
            scene.kitty.AddToKitty(10);
            scene.kitty.OnCollectPressed();
            Buy(scene, ScriptableUpgrade.Type.CANNON);
            Assert.Equal(step, scene.ftue.CurrentTutorial());
        }
    }

    [Fact]
    public void PassiveTutorialHintsKittyThenUpgradeThenScreenAndEndsAfterEnoughPurchases()
    {
        // fullTutorial false switches to passive hints; with passiveOffUpgrades 2, tutorial_done
        // is set at the second purchase below.
        ServeSettings(game =>
        {
            game["gameplaySettings"]["tutorialSettings"]["fullTutorial"] = false;
            game["gameplaySettings"]["tutorialSettings"]["passiveOffUpgrades"] = 2;
        });
        PlayerPrefs.SetInt("player_level", 3);
        Scene scene = Scene.Build();
        scene.kitty.AddToKitty(27);
        Frames(1);
        // Owning the fire ball raises every cost by half; the hints take the new costs at the next purchase.
        scene.Cells<PrestigeCell>(scene.prestigeView).First(cell => cell.GetBallType() == ScriptablePrestigeBall.Type.FIRE).OnPrestigePressed();
        // No hint shows after 2.8 seconds of frames; 3.1 seconds in total brings up the tap hint
        // over the kitty.
        Frames(28);
        Assert.False(scene.hand.gameObject.activeSelf);
        Frames(3);
        Assert.Equal("HandTapCentered", scene.hand.playing);
        Assert.Equal(scene.kitty.transform.position, scene.hand.transform.position);

        scene.kitty.OnCollectPressed();
        // Collecting the kitty hides the hand at once, and 32 frames later it points at the cannon
        // upgrade.
        Assert.False(scene.hand.gameObject.activeSelf);
        Frames(32);
        Assert.Equal("HandTapCenteredRotated", scene.hand.playing);
        Assert.Equal(scene.upgrades.GetPosition(ScriptableUpgrade.Type.CANNON), scene.hand.transform.position);

        Buy(scene, ScriptableUpgrade.Type.CANNON);
        Frames(32);
        // After the purchase the hint moves to Vector3.zero with the plain tap animation.
        Assert.Equal("HandTap", scene.hand.playing);
        Assert.Equal(Vector3.zero, scene.hand.transform.position);

        scene.kitty.AddToKitty(40);
        scene.kitty.OnCollectPressed();
        Buy(scene, ScriptableUpgrade.Type.CANNON_MOVEMENT);
        // The second purchase reaches passiveOffUpgrades: tutorial_done is saved, and one event is
        // sent with false as its second parameter.
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial_done"));
        Assert.Equal(false, Dispatcher.SentEvents.Single().parameters[1].value);
        Buy(scene, ScriptableUpgrade.Type.BALL_POWER);
        Frames(32);
        // A further purchase sends no second event, and the hand stays hidden after 32 frames.
        Assert.Single(Dispatcher.SentEvents);
        Assert.False(scene.hand.gameObject.activeSelf);
    }

    [Fact]
    public void TurningTheFullTutorialOnAndOffInTheSettingsReconfiguresIt()
    {
        ServeSettings(game => game["gameplaySettings"]["tutorialSettings"]["fullTutorial"] = false);
        Scene scene = Scene.Build();
        Frames(1);
        // With the full tutorial off from the start, the step reads -1.
        Assert.Equal(-1, scene.ftue.CurrentTutorial());

        // Each fetch flips the flag. In every case the step reads 0, and hint 0 shows only while
        // the full tutorial is on, so switching works in both directions more than once.
        foreach (bool full in new[] { true, false, true })
        {
            ServeSettings(game => game["gameplaySettings"]["tutorialSettings"]["fullTutorial"] = full);
            scene.server.FetchGameSettings();
            Assert.Equal(full, Hint(scene, 0).activeSelf);
            Assert.Equal(0, scene.ftue.CurrentTutorial());
        }
    }
}
