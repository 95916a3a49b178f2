/*
 * Game-specific server that exposes a typed singleton and stamps each new auth player with the
 * game id "falafel". It shows a forced-upgrade popup when an update is reported and registers the
 * game's server object types under the keys the server data uses.
 */
using UnityEngine;
using Core.Utils;
using Kanga;
using UI.Popups;

public class FalafelServer : Server
{
	public static FalafelServer Instance => GetTypedInstance<FalafelServer>();
	
	public bool HasAuthPlayer()
	{
		return Server.AuthDetails != null;
	}

	protected override void ProcessUpdateAvailable()
	{
		base.ProcessUpdateAvailable();
		PopupBase.ShowPopup<PopupForceUpgrade>("Prefabs/Popups/ForceUpgradePopup", null);
	}

	protected override void NewAuthPlayer()
	{
		base.NewAuthPlayer();
		Server.AuthDetails.authGameId = "falafel";
	}

	public override void RegisterServerObjects()
	{
		base.RegisterServerObjects();
		new ServerObjectDocument();
		ServerObjectFactory.RegisterType<FalafelServerObjects.FalafelGameSettings>("game");
		ServerObjectFactory.RegisterType<FalafelServerObjects.FalafelUpgrade>("falafel_upgrade");
	}
}
