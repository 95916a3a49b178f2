/*
 * Describes the game's server-supplied settings as a tree of ServerObjectBase types, with the top
 * level registered under the key "game" by FalafelServer. Each AddMappings override binds a string
 * key to a field through AddMapping, passing the value type, a getter lambda and a false flag.
 * Nested setting objects and arrays are mapped the same way, so the key structure follows the
 * class nesting. Types that extend another setting type call base.AddMappings first so the
 * inherited keys are bound too.
 */
using Kanga;

namespace FalafelServerObjects
{
	public class FalafelGameSettings : KangaObjects.GameSettings
	{
		public PrestigeBallSettings prestigeBallSettings;
		public PowerUpSettings powerUpSettings;
		public GameplaySettings gameplaySettings;
		public AdSettings adSettings;
		public string doubleRevenueProductID;
		public string noAdsProductID;
		public int levelsBetweenSpecialOffer;
		
		protected override void AddMappings()
		{
			// The base mappings go first so the keys GameSettings binds are registered alongside
			// these.
			base.AddMappings();
			// The key strings are what link to the server data, so they must stay as they are if
			// fields are renamed; the lambda ties each key to its field.
			AddMapping<PrestigeBallSettings>("prestigeBallSettings", () => prestigeBallSettings, false);
			AddMapping<PowerUpSettings>("powerUpSettings", () => powerUpSettings, false);
			AddMapping<GameplaySettings>("gameplaySettings", () => gameplaySettings, false);
			AddMapping<AdSettings>("adSettings", () => adSettings, false);
			AddMapping<string>("doubleRevenueProductID", () => doubleRevenueProductID, false);
			AddMapping<string>("noAdsProductID", () => noAdsProductID, false);
			AddMapping<int>("levelsBetweenSpecialOffer", () => levelsBetweenSpecialOffer, false);
		}
		
		/// <summary>
		/// Ad timing values, all held as long, plus a list of per-location interstitial switches.
		/// </summary>
		public class AdSettings : ServerObjectBase
		{
			/// <summary>
			/// One entry of interstitialLocationSettings, pairing a location string with a flag for
			/// whether an interstitial may show there.
			/// </summary>
			public class InterstitialLocation : ServerObjectBase
			{
				public string location;
				public bool canShow;
				
				/// <summary>
				/// Like every other direct ServerObjectBase subclass in this file, this override
				/// does not call base.AddMappings.
				/// </summary>
				protected override void AddMappings()
				{
					AddMapping<string>("location", () => location, false);
					AddMapping<bool>("canShow", () => canShow, false);
				}
			}
			
			public long interstitialGlobalCoolDown;
			public long rewardAdInterstitialCooldown;
			public long firstTimeInterstitialStartDelay;
			public long interstitialStartDelay;
			public InterstitialLocation[] interstitialLocationSettings;
			
			protected override void AddMappings()
			{
				AddMapping<long>("interstitialGlobalCoolDown", () => interstitialGlobalCoolDown, false);
				AddMapping<long>("rewardAdInterstitialCooldown", () => rewardAdInterstitialCooldown, false);
				AddMapping<long>("firstTimeInterstitialStartDelay", () => firstTimeInterstitialStartDelay, false);
				AddMapping<long>("interstitialStartDelay", () => interstitialStartDelay, false);
				// An array of nested setting objects is mapped by its array type, the same way a
				// single nested object is.
				AddMapping<InterstitialLocation[]>("interstitialLocationSettings", () => interstitialLocationSettings, false);
			}
		}
		
		/// <summary>
		/// Core play tuning: pin, tutorial and away-time settings as nested objects, beside scalar
		/// timers, a double-collect chance and ball power values.
		/// </summary>
		public class GameplaySettings : ServerObjectBase
		{
			/// <summary>
			/// Pin limits come as min and max pairs for radius, power and count, plus a strength
			/// scalar; nothing here checks that each min is below its max.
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
					AddMapping<float>("pinStrengthScalar", () => pinStrengthScalar, false);
					AddMapping<float>("pinMaxRadius", () => pinMaxRadius, false);
					AddMapping<float>("pinMinRadius", () => pinMinRadius, false);
					AddMapping<float>("pinMaxPower", () => pinMaxPower, false);
					AddMapping<float>("pinMinPower", () => pinMinPower, false);
					AddMapping<int>("maxNumPins", () => maxNumPins, false);
					AddMapping<int>("minNumPins", () => minNumPins, false);
				}
			}
			
			/// <summary>
			/// Tutorial values: an idle time held as long, a full-tutorial flag and two integer
			/// thresholds.
			/// </summary>
			public class TutorialSettings : ServerObjectBase
			{
				public long idleTime;
				public bool fullTutorial;
				public int powerUpTutorialLevel;
				public int passiveOffUpgrades;
				
				protected override void AddMappings()
				{
					AddMapping<long>("idleTime", () => idleTime, false);
					AddMapping<bool>("fullTutorial", () => fullTutorial, false);
					AddMapping<int>("powerUpTutorialLevel", () => powerUpTutorialLevel, false);
					AddMapping<int>("passiveOffUpgrades", () => passiveOffUpgrades, false);
				}
			}
			
			/// <summary>
			/// Holds a float factor and a long cap on time away.
			/// </summary>
			public class WhileYouWhereAwaySettings : ServerObjectBase
			{
				public float fudgeFactor;
				public long maxTimeAway;
				
				protected override void AddMappings()
				{
					AddMapping<float>("fudgeFactor", () => fudgeFactor, false);
					AddMapping<long>("maxTimeAway", () => maxTimeAway, false);
				}
			}
			
			/// <summary>
			/// Reference fields start null by the C# defaults, and the numbers start at zero except
			/// the two fields with initializers below.
			/// </summary>
			public PinSettings pinSettings;
			public TutorialSettings tutorialSettings;
			public WhileYouWhereAwaySettings whileYouWereAwaySettings;
			public int collectButtonTimeout;
			public int cashAnimationTime;
			public float collectDoubleChance;
			public int collectDoubleCooldown;
			/// <summary>
			/// Starts at 1000 instead of zero; it is the only int in this class with a starting
			/// value.
			/// </summary>
			public int collectDoubleEffectTime = 1000;
			public int timeBeforeAFKBonus;
			public float ballPowerMax;
			public float ballPowerMin;
			public float tabletBallPowerMultiplier;
			/// <summary>
			/// Held as a float, unlike the other timers in this class, which are ints, and starts
			/// at 500.
			/// </summary>
			public float clickCooldown = 500f;
			
			protected override void AddMappings()
			{
				AddMapping<PinSettings>("pinSettings", () => pinSettings, false);
				AddMapping<TutorialSettings>("tutorialSettings", () => tutorialSettings, false);
				AddMapping<WhileYouWhereAwaySettings>("whileYouWereAwaySettings", () => whileYouWereAwaySettings, false);
				AddMapping<int>("collectButtonTimeout", () => collectButtonTimeout, false);
				AddMapping<int>("cashAnimationTime", () => cashAnimationTime, false);
				AddMapping<float>("collectDoubleChance", () => collectDoubleChance, false);
				AddMapping<int>("collectDoubleCooldown", () => collectDoubleCooldown, false);
				AddMapping<int>("collectDoubleEffectTime", () => collectDoubleEffectTime, false);
				AddMapping<int>("timeBeforeAFKBonus", () => timeBeforeAFKBonus, false);
				AddMapping<float>("ballPowerMax", () => ballPowerMax, false);
				AddMapping<float>("ballPowerMin", () => ballPowerMin, false);
				AddMapping<float>("tabletBallPowerMultiplier", () => tabletBallPowerMultiplier, false);
				AddMapping<float>("clickCooldown", () => clickCooldown, false);
			}
		}
		
		/// <summary>
		/// Settings for each power-up, each held as a BaseSetting or as a subclass that adds its
		/// own values; the mapping uses the subclass type wherever one exists.
		/// </summary>
		public class PowerUpSettings : ServerObjectBase
		{
			/// <summary>
			/// Duration and order shared by every power-up, both integers.
			/// </summary>
			public class BaseSetting : ServerObjectBase
			{
				public int duration;
				public int order;
				
				protected override void AddMappings()
				{
					AddMapping<int>("duration", () => duration, false);
					AddMapping<int>("order", () => order, false);
				}
			}
			
			public class MakeItRain : BaseSetting
			{
				public float spawnInterval;
				
				protected override void AddMappings()
				{
					// The base call binds duration and order, so makeItRain, biggerBalls and
					// bouncyBalls each carry those two keys plus their own.
					base.AddMappings();
					AddMapping<float>("spawnInterval", () => spawnInterval, false);
				}
			}
			
			public class BiggerBalls : BaseSetting
			{
				public float sizeIncrease;
				
				protected override void AddMappings()
				{
					base.AddMappings();
					AddMapping<float>("sizeIncrease", () => sizeIncrease, false);
				}
			}
			
			public class BouncyBalls : BaseSetting
			{
				public float normalBounciness;
				public float activeBounciness;
				
				protected override void AddMappings()
				{
					base.AddMappings();
					AddMapping<float>("normalBounciness", () => normalBounciness, false);
					AddMapping<float>("activeBounciness", () => activeBounciness, false);
				}
			}
			
			/// <summary>
			/// doubleDamage, doubleProfit, doubleFire and iapDoubleProfit use the plain
			/// BaseSetting, so they hold only duration and order.
			/// </summary>
			public MakeItRain makeItRain;
			public BaseSetting doubleDamage;
			public BaseSetting doubleProfit;
			public BiggerBalls biggerBalls;
			public BaseSetting doubleFire;
			public BouncyBalls bouncyBalls;
			public BaseSetting iapDoubleProfit;
			
			protected override void AddMappings()
			{
				AddMapping<MakeItRain>("makeItRain", () => makeItRain, false);
				AddMapping<BaseSetting>("doubleDamage", () => doubleDamage, false);
				AddMapping<BaseSetting>("doubleProfit", () => doubleProfit, false);
				AddMapping<BiggerBalls>("biggerBalls", () => biggerBalls, false);
				AddMapping<BaseSetting>("doubleFire", () => doubleFire, false);
				AddMapping<BouncyBalls>("bouncyBalls", () => bouncyBalls, false);
				AddMapping<BaseSetting>("iapDoubleProfit", () => iapDoubleProfit, false);
			}
		}
		
		/// <summary>
		/// Five named prestige balls, all described by the same PrestigeBall type.
		/// </summary>
		public class PrestigeBallSettings : ServerObjectBase
		{
			/// <summary>
			/// A float cost increase and three integers: an available level, a power value and an
			/// order.
			/// </summary>
			public class PrestigeBall : ServerObjectBase
			{
				public float costIncrease;
				public int availableLevel;
				public int power;
				public int order;
				
				protected override void AddMappings()
				{
					AddMapping<float>("costIncrease", () => costIncrease, false);
					AddMapping<int>("availableLevel", () => availableLevel, false);
					AddMapping<int>("power", () => power, false);
					AddMapping<int>("order", () => order, false);
				}
			}
			
			public PrestigeBall disco;
			public PrestigeBall energy;
			public PrestigeBall fire;
			public PrestigeBall rainbow;
			public PrestigeBall eyeball;
			
			/// <summary>
			/// Each named ball is bound under its own key, so adding a ball needs a new field and a
			/// matching mapping line here.
			/// </summary>
			protected override void AddMappings()
			{
				AddMapping<PrestigeBall>("disco", () => disco, false);
				AddMapping<PrestigeBall>("energy", () => energy, false);
				AddMapping<PrestigeBall>("fire", () => fire, false);
				AddMapping<PrestigeBall>("rainbow", () => rainbow, false);
				AddMapping<PrestigeBall>("eyeball", () => eyeball, false);
			}
		}
	}
}
