/*
 * Checks the server side of the game end to end. A fresh scene signs in under the falafel game id
 * and forces an upgrade only for an older app version. Game settings read from the served
 * documents fill nested objects and arrays, and removed keys fall back to defaults. Fetching
 * settings again updates bounciness, panel order and prices. The upgrades request answers from the
 * documents, then from the cache, and errors when neither exists. Edited settings take effect only
 * at the next scene build or settings fetch.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FalafelServerObjects;
using Kanga;
using KangaRequests;
using UI.Popups;
using UnityEngine;
using Xunit;

public class ServerTests : TestBase
{
    [Fact]
    public void ServerStartMakesTheFalafelPlayerAndAsksOldClientsToUpgrade()
    {
        Scene scene = Scene.Build();

        Assert.True(scene.server.HasAuthPlayer());
        Assert.Equal("falafel", Server.AuthDetails.authGameId);
        // With the 1.0.0 version the base constructor sets, the start-up check shows no
        // force-upgrade popup.
        Assert.Null(Object.FindObjectOfType<PopupForceUpgrade>());

        // The scene is unloaded so the next build runs the start-up check again, now with a
        // version below 1.0.0, which brings up the popup.
        Host.Unload();
        Application.version = "0.9.5";
        Scene.Build();

        Assert.Equal("Prefabs/Popups/ForceUpgradePopup", Object.FindObjectOfType<PopupForceUpgrade>().path);
    }

    [Fact]
    public void SettingsFillNestedObjectsAndArraysAndLeftOutKeysKeepTheirDefaults()
    {
        Scene.Build();
        FalafelGameSettings settings = FalafelGameSettingsManager.Instance.GetGameSettings();

        Assert.Equal(3, settings.prestigeBallSettings.fire.availableLevel);
        Assert.Equal(0.5f, settings.powerUpSettings.makeItRain.spawnInterval);
        Assert.Equal(60, settings.powerUpSettings.makeItRain.duration);
        Assert.Equal(86400000, settings.gameplaySettings.whileYouWereAwaySettings.maxTimeAway);
        Assert.Equal(new[] { "level_up", "prestige" }, settings.adSettings.interstitialLocationSettings.Select(l => l.location));
        Assert.Equal(new[] { true, false }, settings.adSettings.interstitialLocationSettings.Select(l => l.canShow));
        Assert.Equal("double_revenue", settings.doubleRevenueProductID);
        Assert.Equal(1500, settings.gameplaySettings.collectDoubleEffectTime);
        Assert.Equal(250f, settings.gameplaySettings.clickCooldown);

        // Settings are read when the scene is built, so the scene is unloaded before serving the
        // edited copy. With the two keys removed, the values fall back to 1000 and 500 instead of
        // the served 1500 and 250.
        Host.Unload();
        ServeSettings(game =>
        {
            game["gameplaySettings"].AsObject().Remove("collectDoubleEffectTime");
            game["gameplaySettings"].AsObject().Remove("clickCooldown");
        });
        Scene.Build();
        settings = FalafelGameSettingsManager.Instance.GetGameSettings();

        Assert.Equal(1000, settings.gameplaySettings.collectDoubleEffectTime);
        Assert.Equal(500f, settings.gameplaySettings.clickCooldown);
    }

    [Fact]
    public void SettingsUpdateRefreshesItsListeners()
    {
        Scene scene = BuildWithPowerUpsOpen();
        Assert.Equal(0.8f, scene.ballMaterial.bounciness);

        // The scene stays loaded here, so the new values reach the ball material, the cell order
        // and the price only through the FetchGameSettings call below.
        ServeSettings(game =>
        {
            game["powerUpSettings"]["bouncyBalls"]["normalBounciness"] = 0.3;
            game["powerUpSettings"]["doubleProfit"]["order"] = 9;
            game["prestigeBallSettings"]["fire"]["order"] = 4;
            game["prestigeBallSettings"]["eyeball"]["order"] = 0;
            game["doubleRevenueProductID"] = "no_ads";
        });
        scene.server.FetchGameSettings();

        Assert.Equal(0.3f, scene.ballMaterial.bounciness);
        // Order 9 moves double profit to the last power-up cell, and eyeball's order 0 puts it
        // first among the prestige cells.
        Assert.Equal(ScriptablePowerUp.Type.DOUBLE_PROFIT, scene.Cells<PowerUpCell>(scene.powerUpsView).Last().GetPowerUpType());
        Assert.Equal(ScriptablePrestigeBall.Type.EYEBALL, scene.Cells<PrestigeCell>(scene.prestigeView).First().GetBallType());
        // The multiplier cell's cost text follows doubleRevenueProductID, reading $1.99 once it
        // names no_ads.
        Assert.Equal("$1.99", Scene.Get<UnityEngine.UI.Text>(PowerUpCell(scene, ScriptablePowerUp.Type.MULTIPLIER), "m_cost").text);
    }

    [Fact]
    public void UpgradesRequestAnswersFromTheDocumentThenTheCacheAndErrorsWithoutOne()
    {
        // The server component is added without building a scene, so the request runs alone;
        // lastRequest holds the method, endpoint and arguments of the last call sent.
        FalafelServer server = new GameObject("Server").AddComponent<FalafelServer>();
        List<string> calls = new List<string>();
        // A 60000 cache timeout lets the second call reuse what the first one cached.
        BaseOptions options = new BaseOptions() { requestGroupId = "upgrades", cacheTimeOut = 60000 };
        options.args["page"] = 2;
        // Each callback appends a tag with the number of upgrade objects, so both the order and
        // the kind of answers can be asserted.
        void Get() => FalafelRequests.Upgrades.GetUpgrades(options, new CacheSearchCriteria(), error => calls.Add("error " + error["endpoint"]),
            response => calls.Add("success " + response.objects.OfType<FalafelUpgrade>().Count()), response => calls.Add("cache " + response.objects.OfType<FalafelUpgrade>().Count()));

        Get();
        Assert.Equal(new[] { "success 8" }, calls);
        Assert.Equal("GET falafel/upgrades", server.lastRequest.method + " " + server.lastRequest.endpoint);
        Assert.Equal(2, server.lastRequest.requestData.args["page"]);

        calls.Clear();
        Get();
        // The cached eight upgrades are reported before the fresh answer.
        Assert.Equal(new[] { "cache 8", "success 8" }, calls);

        calls.Clear();
        // With a timeout of -1 no cached answer comes back, and the empty documents folder gives
        // no document, so only the error callback runs, tagged with the endpoint.
        options.cacheTimeOut = -1;
        Server.DocumentsPath = Directory.CreateTempSubdirectory("falafel-empty").FullName;
        Get();
        Assert.Equal(new[] { "error falafel/upgrades" }, calls);
    }
}
