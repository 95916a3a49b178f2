/*
 * Plays a scripted session against the scene that Scene.Build wires up, advancing time only
 * through Host.Frame with a fixed step. Each step makes the calls a player's press would, lets
 * frames pass, then prints a status line. Every step needs Build to have filled the shared field s
 * first. PlayOutBalls sends each live ball's pin, wall and kill-zone messages by hand. Print reads
 * cash, kitty, level, tutorial step, ball count, the first cannon's angle and the running power-up
 * timers.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays a short session as a player would and prints a line for each thing that happens.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set once at the start of Main; Print and PlayOutBalls read it, so neither may run before
    /// that.
    /// </summary>
    static Scene s;

    public static void Main()
    {
        s = Scene.Build();
        Frames(1, 0.1f);
        Kanga.Market.ProductManager.Instance.FetchProducts();
        Print("scene started, store answered");

        // Press the screen; every ball hits each pin and a wall, then falls into the kill zone.
        for (int press = 0; press < 6; press++)
        {
            s.gameplay.OnScreenPressed();
            Frames(2, 0.1f);
            Print("screen pressed");
            // With two cannons and three pins, and if each multiplier is 1, a press pays 2 balls ×
            // 3 hits = 6 into the kitty.
            PlayOutBalls();
            Print("balls hit pins and left");
        }

        s.kitty.OnCollectPressed();
        Frames(2, 0.1f);
        Print("kitty collected");

        foreach (ScriptableUpgrade.Type type in new[] { ScriptableUpgrade.Type.CANNON, ScriptableUpgrade.Type.CANNON_MOVEMENT })
        {
            // First throws when no cell of that type is found; Cells also searches inactive cells,
            // so a hidden panel still yields its cells.
            s.Cells<UpgradeCell>(s.upgradesView).First(c => c.GetUpgradeType() == type).OnPurchasePressed();
            Frames(2, 0.1f);
            Print("bought " + type);
        }

        s.powerUpsButton.onClick.Invoke();
        Frames(2, 0.1f);
        Print("power-ups opened");
        s.Cells<PowerUpCell>(s.powerUpsView).First(c => c.GetPowerUpType() == ScriptablePowerUp.Type.MAKE_IT_RAIN).OnUsePressed();
        Frames(1, 0.1f);
        Print("make it rain used");
        s.upgradesButton.onClick.Invoke();
        Frames(1, 0.1f);
        Print("upgrades opened");

        // Five rounds of four 0.25 s frames let five seconds of game time pass, playing out
        // whatever balls are live after each round.
        for (int second = 0; second < 5; second++)
        {
            Frames(4, 0.25f);
            PlayOutBalls();
            Print("raining");
        }

        Host.Pause(true);
        Print("paused");
        Host.Pause(false);
        Frames(1, 0.1f);
        Print("resumed");

        s.prestigeButton.onClick.Invoke();
        s.Cells<PrestigeCell>(s.prestigeView).First(c => c.GetBallType() == ScriptablePrestigeBall.Type.FIRE).OnPrestigePressed();
        Frames(1, 0.1f);
        Print("fire ball owned (prestige level " + s.prestige.GetLevel() + ", cost x" + s.prestige.GetCostMultiplier() + ")");

        Host.Quit();
        Host.Unload();
    }

    static void PlayOutBalls()
    {
        // The ball array is taken once before the loop, so balls leaving play during it don't
        // change what is visited.
        foreach (BallStandard ball in s.Balls())
        {
            foreach (Pin pin in s.pins)
            {
                Scene.Collide(ball.gameObject, pin.gameObject, pin.transform.position, new Vector2(0, 1));
            }
            Scene.Collide(ball.gameObject, s.wall, s.wall.transform.position, new Vector2(1, 0));
            s.EnterKillZone(ball.gameObject);
        }
        Frames(1, 0.1f);
    }

    static void Frames(int count, float dt)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Frame(dt);
        }
    }

    static void Print(string what)
    {
        // Each running bar reads as TYPE:seconds; with no bars the empty join prints as a dash.
        string bars = string.Join(" ", s.powerUpCounters.GetComponentsInChildren<PowerUpBar>().Select(b => b.GetPowerUpType() + ":" + b.GetRemainingTime() + "s"));
        Console.WriteLine($"[t={Time.time,5:F1}] {what,-28} cash {s.kitty.GetCashAmount(),-4} kitty {s.kitty.GetKittyAmount(),-4} level {s.levelManager.GetLevel()} " +
            $"step {s.ftue.CurrentTutorial()} balls {s.Balls().Length,-2} cannon {s.cannons[0].transform.localEulerAngles.z,5:F1} bars {(bars == "" ? "-" : bars)}");
    }
}
