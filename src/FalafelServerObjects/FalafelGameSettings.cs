using System.Linq.Expressions;
using FalafelServerObjects;
using Kanga;

namespace FalafelServerObjects
{
	/// <summary>
	/// Settings for this game, read from the server-side "game" settings object. Each field is
	/// filled through the key string given in AddMappings, so a key must match its server name
	/// exactly.
	/// </summary>
	public class FalafelGameSettings : KangaObjects.GameSettings
	{
		public FalafelGameSettings.PrestigeBallSettings prestigeBallSettings;
		public FalafelGameSettings.PowerUpSettings powerUpSettings;
		public FalafelGameSettings.GameplaySettings gameplaySettings;
		public FalafelGameSettings.AdSettings adSettings;
		public string doubleRevenueProductID;
		public string noAdsProductID;
		public int levelsBetweenSpecialOffer;
		
		/// <summary>
		/// The base mappings run first so the shared game settings stay bound alongside the ones
		/// added here.
		/// </summary>
		protected override void AddMappings()
		{
			base.AddMappings();
			base.AddMapping<FalafelGameSettings.PrestigeBallSettings>("prestigeBallSettings", () => this.prestigeBallSettings, false);
			base.AddMapping<FalafelGameSettings.PowerUpSettings>("powerUpSettings", () => this.powerUpSettings, false);
			base.AddMapping<FalafelGameSettings.GameplaySettings>("gameplaySettings", () => this.gameplaySettings, false);
			base.AddMapping<FalafelGameSettings.AdSettings>("adSettings", () => this.adSettings, false);
			base.AddMapping<string>("doubleRevenueProductID", () => this.doubleRevenueProductID, false);
			base.AddMapping<string>("noAdsProductID", () => this.noAdsProductID, false);
			base.AddMapping<int>("levelsBetweenSpecialOffer", () => this.levelsBetweenSpecialOffer, false);
		}
		
		/// <summary>
		/// Interstitial ad timing and per-location switches, all tuned remotely.
		/// </summary>
		public class AdSettings : ServerObjectBase
		{
			/// <summary>
			/// One entry per interstitial placement; canShow turns ads at that location on or off.
			/// </summary>
			public class InterstitialLocation : ServerObjectBase
			{
				public string location;
				public bool canShow;
				
				protected override void AddMappings()
				{
					base.AddMapping<string>("location", () => this.location, false);
					base.AddMapping<bool>("canShow", () => this.canShow, false);
				}
			}
			
			public long interstitialGlobalCoolDown;
			public long rewardAdInterstitialCooldown;
			public long firstTimeInterstitialStartDelay;
			public long interstitialStartDelay;
			public FalafelGameSettings.AdSettings.InterstitialLocation[] interstitialLocationSettings;
			
			/// <summary>
			/// AdSettings does not call base.AddMappings, so only these five keys are bound for it.
			/// </summary>
			protected override void AddMappings()
			{
				base.AddMapping<long>("interstitialGlobalCoolDown", () => this.interstitialGlobalCoolDown, false);
				base.AddMapping<long>("rewardAdInterstitialCooldown", () => this.rewardAdInterstitialCooldown, false);
				base.AddMapping<long>("firstTimeInterstitialStartDelay", () => this.firstTimeInterstitialStartDelay, false);
				base.AddMapping<long>("interstitialStartDelay", () => this.interstitialStartDelay, false);
				base.AddMapping<FalafelGameSettings.AdSettings.InterstitialLocation[]>("interstitialLocationSettings", () => this.interstitialLocationSettings, false);
			}
		}
		
		/// <summary>
		/// Remote tuning for pins, tutorial, offline earnings, the collect button and ball power.
		/// </summary>
		public class GameplaySettings : ServerObjectBase
		{
			/// <summary>
			/// Ranges for pin radius, power and count; each min/max pair is read from separate
			/// keys.
			/// </summary>
			public class PinSettings : ServerObjectBase
			{
				public float pinStrengthScalar;
				public float pinMaxRadius;
				public float pinMinRadius;
				public float pinMaxPower;
				public float pinMinPower;
				public int maxNumPins;
				public int minNumPins;
				
				protected override void AddMappings()
				{
					base.AddMapping<float>("pinStrengthScalar", () => this.pinStrengthScalar, false);
					base.AddMapping<float>("pinMaxRadius", () => this.pinMaxRadius, false);
					base.AddMapping<float>("pinMinRadius", () => this.pinMinRadius, false);
					base.AddMapping<float>("pinMaxPower", () => this.pinMaxPower, false);
					base.AddMapping<float>("pinMinPower", () => this.pinMinPower, false);
					base.AddMapping<int>("maxNumPins", () => this.maxNumPins, false);
					base.AddMapping<int>("minNumPins", () => this.minNumPins, false);
				}
			}
			
			public class TutorialSettings : ServerObjectBase
			{
				public long idleTime;
				public bool fullTutorial;
				public int powerUpTutorialLevel;
				public int passiveOffUpgrades;
				
				protected override void AddMappings()
				{
					base.AddMapping<long>("idleTime", () => this.idleTime, false);
					base.AddMapping<bool>("fullTutorial", () => this.fullTutorial, false);
					base.AddMapping<int>("powerUpTutorialLevel", () => this.powerUpTutorialLevel, false);
					base.AddMapping<int>("passiveOffUpgrades", () => this.passiveOffUpgrades, false);
				}
			}
			
			/// <summary>
			/// The type name is spelled "Where" while its field and key use "Were"; only the key
			/// string has to match the server.
			/// </summary>
			public class WhileYouWhereAwaySettings : ServerObjectBase
			{
				public float fudgeFactor;
				public long maxTimeAway;
				
				protected override void AddMappings()
				{
					base.AddMapping<float>("fudgeFactor", () => this.fudgeFactor, false);
					base.AddMapping<long>("maxTimeAway", () => this.maxTimeAway, false);
				}
			}
			
			public FalafelGameSettings.GameplaySettings.PinSettings pinSettings;
			public FalafelGameSettings.GameplaySettings.TutorialSettings tutorialSettings;
			/// <summary>
			/// Bound under the key "whileYouWereAwaySettings", which is not the same spelling as
			/// the type name.
			/// </summary>
			public FalafelGameSettings.GameplaySettings.WhileYouWhereAwaySettings whileYouWereAwaySettings;
			public int collectButtonTimeout;
			public int cashAnimationTime;
			public float collectDoubleChance;
			public int collectDoubleCooldown;
			/// <summary>
			/// Keeps 1000 when the server leaves this key out, assuming the mapping only writes
			/// keys that are present.
			/// </summary>
			public int collectDoubleEffectTime = 1000;
			public int timeBeforeAFKBonus;
			public float ballPowerMax;
			public float ballPowerMin;
			public float tabletBallPowerMultiplier;
			/// <summary>
			/// Keeps 500 when the server leaves this key out, assuming the mapping only writes keys
			/// that are present.
			/// </summary>
			public float clickCooldown = 500f;
			
			protected override void AddMappings()
			{
				base.AddMapping<FalafelGameSettings.GameplaySettings.PinSettings>("pinSettings", () => this.pinSettings, false);
				base.AddMapping<FalafelGameSettings.GameplaySettings.TutorialSettings>("tutorialSettings", () => this.tutorialSettings, false);
				base.AddMapping<FalafelGameSettings.GameplaySettings.WhileYouWhereAwaySettings>("whileYouWereAwaySettings", () => this.whileYouWereAwaySettings, false);
				base.AddMapping<int>("collectButtonTimeout", () => this.collectButtonTimeout, false);
				base.AddMapping<int>("cashAnimationTime", () => this.cashAnimationTime, false);
				base.AddMapping<float>("collectDoubleChance", () => this.collectDoubleChance, false);
				base.AddMapping<int>("collectDoubleCooldown", () => this.collectDoubleCooldown, false);
				base.AddMapping<int>("collectDoubleEffectTime", () => this.collectDoubleEffectTime, false);
				base.AddMapping<int>("timeBeforeAFKBonus", () => this.timeBeforeAFKBonus, false);
				base.AddMapping<float>("ballPowerMax", () => this.ballPowerMax, false);
				base.AddMapping<float>("ballPowerMin", () => this.ballPowerMin, false);
				base.AddMapping<float>("tabletBallPowerMultiplier", () => this.tabletBallPowerMultiplier, false);
				base.AddMapping<float>("clickCooldown", () => this.clickCooldown, false);
			}
		}
		
		/// <summary>
		/// Duration and order for each power-up; the subclasses add values specific to one
		/// power-up.
		/// </summary>
		public class PowerUpSettings : ServerObjectBase
		{
			/// <summary>
			/// Shared by power-ups that need only a duration and an order, such as doubleDamage and
			/// doubleFire.
			/// </summary>
			public class BaseSetting : ServerObjectBase
			{
				public int duration;
				public int order;
				
				protected override void AddMappings()
				{
					base.AddMapping<int>("duration", () => this.duration, false);
					base.AddMapping<int>("order", () => this.order, false);
				}
			}
			
			/// <summary>
			/// Subclasses call base.AddMappings first so duration and order are bound too.
			/// </summary>
			public class MakeItRain : FalafelGameSettings.PowerUpSettings.BaseSetting
			{
				public float spawnInterval;
				
				protected override void AddMappings()
				{
					// Leaving this call out would stop duration and order from being read for this
					// power-up.
					base.AddMappings();
					base.AddMapping<float>("spawnInterval", () => this.spawnInterval, false);
				}
			}
			
			public class BiggerBalls : FalafelGameSettings.PowerUpSettings.BaseSetting
			{
				public float sizeIncrease;
				
				protected override void AddMappings()
				{
					base.AddMappings();
					base.AddMapping<float>("sizeIncrease", () => this.sizeIncrease, false);
				}
			}
			
			public class BouncyBalls : FalafelGameSettings.PowerUpSettings.BaseSetting
			{
				public float normalBounciness;
				public float activeBounciness;
				
				protected override void AddMappings()
				{
					base.AddMappings();
					base.AddMapping<float>("normalBounciness", () => this.normalBounciness, false);
					base.AddMapping<float>("activeBounciness", () => this.activeBounciness, false);
				}
			}
			
			public FalafelGameSettings.PowerUpSettings.MakeItRain makeItRain;
			public FalafelGameSettings.PowerUpSettings.BaseSetting doubleDamage;
			public FalafelGameSettings.PowerUpSettings.BaseSetting doubleProfit;
			public FalafelGameSettings.PowerUpSettings.BiggerBalls biggerBalls;
			public FalafelGameSettings.PowerUpSettings.BaseSetting doubleFire;
			public FalafelGameSettings.PowerUpSettings.BouncyBalls bouncyBalls;
			/// <summary>
			/// Uses the same shape as doubleProfit but is read from its own key.
			/// </summary>
			public FalafelGameSettings.PowerUpSettings.BaseSetting iapDoubleProfit;
			
			protected override void AddMappings()
			{
				base.AddMapping<FalafelGameSettings.PowerUpSettings.MakeItRain>("makeItRain", () => this.makeItRain, false);
				base.AddMapping<FalafelGameSettings.PowerUpSettings.BaseSetting>("doubleDamage", () => this.doubleDamage, false);
				base.AddMapping<FalafelGameSettings.PowerUpSettings.BaseSetting>("doubleProfit", () => this.doubleProfit, false);
				base.AddMapping<FalafelGameSettings.PowerUpSettings.BiggerBalls>("biggerBalls", () => this.biggerBalls, false);
				base.AddMapping<FalafelGameSettings.PowerUpSettings.BaseSetting>("doubleFire", () => this.doubleFire, false);
				base.AddMapping<FalafelGameSettings.PowerUpSettings.BouncyBalls>("bouncyBalls", () => this.bouncyBalls, false);
				base.AddMapping<FalafelGameSettings.PowerUpSettings.BaseSetting>("iapDoubleProfit", () => this.iapDoubleProfit, false);
			}
		}
		
		/// <summary>
		/// One entry per prestige ball type, each read from its own fixed key.
		/// </summary>
		public class PrestigeBallSettings : ServerObjectBase
		{
			/// <summary>
			/// Holds cost growth, the level at which it unlocks, its power and its sort order.
			/// </summary>
			public class PrestigeBall : ServerObjectBase
			{
				public float costIncrease;
				public int availableLevel;
				public int power;
				public int order;
				
				protected override void AddMappings()
				{
					base.AddMapping<float>("costIncrease", () => this.costIncrease, false);
					base.AddMapping<int>("availableLevel", () => this.availableLevel, false);
					base.AddMapping<int>("power", () => this.power, false);
					base.AddMapping<int>("order", () => this.order, false);
				}
			}
			
			public FalafelGameSettings.PrestigeBallSettings.PrestigeBall disco;
			public FalafelGameSettings.PrestigeBallSettings.PrestigeBall energy;
			public FalafelGameSettings.PrestigeBallSettings.PrestigeBall fire;
			public FalafelGameSettings.PrestigeBallSettings.PrestigeBall rainbow;
			public FalafelGameSettings.PrestigeBallSettings.PrestigeBall eyeball;
			
			protected override void AddMappings()
			{
				base.AddMapping<FalafelGameSettings.PrestigeBallSettings.PrestigeBall>("disco", () => this.disco, false);
				base.AddMapping<FalafelGameSettings.PrestigeBallSettings.PrestigeBall>("energy", () => this.energy, false);
				base.AddMapping<FalafelGameSettings.PrestigeBallSettings.PrestigeBall>("fire", () => this.fire, false);
				base.AddMapping<FalafelGameSettings.PrestigeBallSettings.PrestigeBall>("rainbow", () => this.rainbow, false);
				base.AddMapping<FalafelGameSettings.PrestigeBallSettings.PrestigeBall>("eyeball", () => this.eyeball, false);
			}
		}
	}
}
