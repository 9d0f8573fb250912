/*
 * Simulates the player's storm as plain state advanced by Tick. Each call steers velocity toward
 * the TurningManager heading, moves position and averages the temperature of the clouds being
 * drained. It then grows or decays strength and derives radius, gust, wind speed, category and
 * status from that strength. Signal handlers feed in the speed setting, the clouds entering and
 * leaving the storm object, and whether the storm is inside a water zone. Reset runs on
 * GameReadySignal or GameResetSignal; it restores strength, picks a spawn and caps strength for
 * the scenario.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Clouds;
using Assets.Scripts.Managers;
using Assets.Scripts.Map;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Skills;
using Assets.Scripts.Signals.Game;
using Assets.Scripts.Signals.Hurricane;
using Assets.Scripts.Signals.Quests;
using Assets.Scripts.Spawns;
using Assets.Scripts.WaterZone;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Hurricane
{
	public class HurricaneManager
	{
		/// <summary>
		/// Adds the sustained speed from the category table to the smoothed random gust, so 102
		/// plus 4.5 gives 106.5.
		/// </summary>
		public float TotalWindSpeed => windSpeed + gustSpeed;

		public Vector3 position;
		public int category;
		public int tropicalStormCategory;
		public float windSpeed;
		public float targetGustSpeed;
		public float gustSpeed;

		public bool isOverLand;
		public Vector2 velocity;


		[Tooltip("Gust strength multiplier")]
		public float gustStrength = 0.1f;
		public float strength = Consts.hurricaneStartStrength;
		public string stormStatus = string.Empty;
		public float radius = 1f;

		private float _averageCloudTemp;
		/// <summary>
		/// This is 1 inside a water zone and 0 outside. It starts at 1 and scales water growth in
		/// UpdateStrength.
		/// </summary>
		private float _waterTemp = 1f;

		/// <summary>
		/// Holds the last speed setting from HurricaneSpeedSignal, which both velocity calculations
		/// read.
		/// </summary>
		private int _speed;

		/// <summary>
		/// Holds the clouds overlapping the storm, with no two sharing an Id. UpdateCloudEnergy
		/// also drops any that reach zero temperature.
		/// </summary>
		private List<Cloud> _drainingClouds = new List<Cloud>();

		public Vector2 velocityCalc = Vector2.zero;
		public Vector2 predictVelocityCalc = Vector2.zero;

		public float maxWindSpeed;
		public float maxStrength;
		public float deathRate;
		public float strengthScale;
		public bool CityWithinHurricane;

		private readonly SignalBus _signalBus;
		private readonly MapHelper _mapHelper;
		private readonly TurningManager _turningManager;
		private readonly SkillsManager _skillsManager;
		private readonly SpawnManager _spawnManager;
		private readonly MapManager _mapManager;

		private List<StrengthSkill> _allStrengthSkills;

		private readonly ThreadIntervalTimer _gustSpeedTimer;

		private PlayerSkillAggregate _skills;

		private HurricaneController _hurricane;

		public HurricaneManager(SignalBus signalBus, MapHelper mapHelper, TurningManager turningManager, SkillsManager skillsManager, SpawnManager spawnManager, MapManager mapManager)
		{
			_signalBus = signalBus;
			_mapHelper = mapHelper;
			_turningManager = turningManager;
			_skillsManager = skillsManager;
			_spawnManager = spawnManager;
			_mapManager = mapManager;

			_skills = skillsManager.SkillsAggregate;
			_hurricane = UnityEngine.Object.FindObjectOfType<HurricaneController>();

			// The timer calls UpdateGustSpeed. Tick advances it once per simulation step, after
			// UpdateStatus has set windSpeed.
			_gustSpeedTimer = new ThreadIntervalTimer(UpdateGustSpeed, 1, 5);

			_signalBus.Subscribe<HurricaneSpeedSignal>(signal =>
			{
				_speed = signal.Speed;
			});

			_signalBus.Subscribe<CloudEnterSignal>(signal =>
			{
				// Only clouds touching this storm's object count. The Id check stops a cloud from
				// being added twice if it enters again while still listed.
				if (signal.Hurricane == _hurricane.gameObject)
				{
					if (!_drainingClouds.Exists(x => x.Id == signal.CloudController.Id))
					{
						_drainingClouds.Add(signal.CloudController);
						Debug.Log($"Added cloud {signal.CloudController.Id}");
					}
				}
			});

			_signalBus.Subscribe<CloudExitSignal>(signal =>
			{
				if (signal.Hurricane == _hurricane.gameObject)
				{
					var cloudController = _drainingClouds.FirstOrDefault(x => x.Id == signal.CloudController.Id);
					// FirstOrDefault yields null when the cloud was never listed, and this check
					// then skips the removal.
					if (cloudController)
					{
						_drainingClouds.Remove(cloudController);
						Debug.Log($"Removed cloud {cloudController.Id}");
					}
				}
			});

			_signalBus.Subscribe<WaterZoneEnterSignal>(() =>
				{
					_waterTemp = 1;
				}
			);

			_signalBus.Subscribe<WaterZoneExitSignal>(() =>
				{
					_waterTemp = 0;
				}
			);

			_signalBus.Subscribe<GameReadySignal>(Reset);
			_signalBus.Subscribe<GameResetSignal>(Reset);
		}

		public void Tick()
		{
			// The steps run in this order because each uses an earlier result. Strength needs
			// isOverLand from positioning and the cloud average, size and status need the new
			// strength, and the gust timer needs the new windSpeed. Once strength is at or below
			// the minimum, nothing updates and the storm stops.
			if (strength > Consts.hurricaneMinStrength)
			{
				UpdateVelocity();
				UpdatePositioning();
				UpdateCloudEnergy();
				UpdateStrength();
				UpdateSize();
				UpdateWindSpeed();
				UpdateStatus();
				_gustSpeedTimer.Tick();
			}
		}

		public void Reset()
		{
			tropicalStormCategory = 0;
			category = 0;
			strength = Consts.hurricaneStartStrength;

			// A historical quest uses its fixed spawn. Otherwise the spawn manager's random spawn
			// supplies position and velocity.
			if (PlayerGameData.CurrentQuest.historicalSpawn)
			{
				var spawn = _spawnManager.HistorialSpawn;
				position = spawn.Position;
				velocity = spawn.Velocity;
			}
			else
			{
				position = _spawnManager.RandomSpawn.Position;
				velocity = _spawnManager.RandomSpawn.Velocity;
			}

			if (PlayerGameData.GameScenario == GameScenario.GlobalWarming
			    || PlayerGameData.GameScenario == GameScenario.GlobalWarmingFreeplay)
			{
				maxStrength = Consts.gwHurricaneMaxStrength;
				maxWindSpeed = Consts.gwHurricaneMaxWindSpeed;
			}
			else
			{
				maxStrength = Consts.hurricaneMaxStrength;
				maxWindSpeed = Consts.hurricaneMaxWindSpeed;
			}

			// Outside freeplay, the quest's own maxstrength replaces the scenario cap chosen
			// above, or the default cap is used when no quest is set. maxWindSpeed keeps the
			// scenario value.
			if (!PlayerGameData.CurrentGameScenarioIsFreeplay())
			{
				maxStrength = PlayerGameData.CurrentQuest == null ? Consts.hurricaneMaxStrength : PlayerGameData.CurrentQuest.maxstrength;
			}

			// HurricaneController clears its trail on its next Update and then lowers this flag.
			_hurricane.ResetTrail = true;
		}

		private void UpdateCloudEnergy()
		{
			// Clouds drained to zero or below leave the list, so they no longer pull the average
			// down. For example, temperatures 2, 4 and 0 average to 3.
			_drainingClouds.RemoveAll(x => x.Temperature <= 0f);

			if (_drainingClouds.Count == 0)
			{
				_averageCloudTemp = 0;
				return;
			}

			var temp = 0f;

			_drainingClouds.ForEach(x => temp += x.Temperature);

			_averageCloudTemp = temp / _drainingClouds.Count;
		}

		private void UpdateStatus()
		{
			tropicalStormCategory = 0;
			category = 0;

			// The integer part picks the band and the fraction places windSpeed inside it.
			// Strength 3.4 gives Category 2 and 96 + (111 - 96) * 0.4 = 102.
			var strengthInt = Mathf.FloorToInt(strength);
			var strengthPercentage = strength - Mathf.Floor(strength);
			var startRange = 0f;
			var endRange = 0f;
			// An integer part outside 0 to 11 matches no case. Both ranges then stay 0, so
			// windSpeed becomes 0 while stormStatus and deathRate keep their last values.
			switch (strengthInt)
			{
				case 0:
					tropicalStormCategory = 1;
					stormStatus = "Tropical Depression"; 
					startRange = 0;
					endRange = 39f;
					deathRate = 0;
					break;
				case 1:
					tropicalStormCategory = 2;
					stormStatus = "Tropical Storm";
					startRange = 39;
					endRange = 74f;
					deathRate = 0;
					break;
				case 2:
					category = 1;
					stormStatus = "Category 1";
					startRange = 74;
					endRange = 96;
					deathRate = 0;
					break;
				case 3:
					category = 2;
					stormStatus = "Category 2";
					startRange = 96;
					endRange = 111f;
					deathRate = 0.02f;
					break;
				case 4:
					category = 3;
					stormStatus = "Category 3";
					startRange = 111f;
					endRange = 130f;
					deathRate = 0.02f;
					break;
				case 5:
					category = 4;
					stormStatus = "Category 4";
					startRange = 130f;
					endRange = 157f;
					deathRate = 0.5f;
					break;
				case 6:
					category = 5;
					stormStatus = "Category 5";
					startRange = 157f;
					endRange = 200f;
					deathRate = 1f;
					break;
				case 7:
					category = 6;
					stormStatus = "Category 6";
					startRange = 200f;
					endRange = 320f;
					deathRate = 1f;
					break;
				case 8:
					category = 7;
					stormStatus = "Category 7";
					startRange = 320f;
					endRange = 420f;
					deathRate = 1f;
					break;
				case 9:
					category = 8;
					stormStatus = "Category 8";
					startRange = 420f;
					endRange = 550;
					deathRate = 1f;
					break;
				case 10:
					category = 9;
					stormStatus = "Category 9";
					startRange = 550f;
					endRange = 650f;
					deathRate = 2f;
					break;
				case 11:
					category = 10;
					stormStatus = "Category 10";
					startRange = 650f;
					endRange = 900;
					deathRate = 30;
					break;
			}

			windSpeed = startRange;
			windSpeed += (endRange - startRange) * strengthPercentage;
		}

		private void UpdatePositioning()
		{
			// Each Tick moves position by velocity times Consts.timeStep. The map lookup then
			// marks the storm as over land whenever an area contains the new position.
			position.x += velocity.x * Consts.timeStep;
			position.y += velocity.y * Consts.timeStep;

			isOverLand = _mapManager.GetCurrentArea(position) != null;
		}

		public void CalculateVelocity(float direction)
		{
			// The speed setting can only raise the multiplier, up to the cap given by the velocity
			// skill. If _speed times speedScale is 0.5 and the skill term is 0.2, the multiplier
			// 1.5 is clamped to 1.2.
			var maxSpeedMultiplier = 1f + _skillsManager.SkillsAggregate.HurricaneVelocity * Consts.speedScale;

			var speedMultiplier = 1f + _speed * Consts.speedScale;
			speedMultiplier = Mathf.Clamp(speedMultiplier, 1, maxSpeedMultiplier);

			var radians = direction * Mathf.Deg2Rad;
			// Direction is in degrees counterclockwise from +x, so 90 gives (0, 1) before scaling.
			velocityCalc.Set(Mathf.Cos(radians), Mathf.Sin(radians));
			velocityCalc *= speedMultiplier * Consts.accelMulti;

			// Velocity moves at most 0.0005 per call toward the target, so turns and speed changes
			// build up over many Ticks.
			velocity = Vector2.MoveTowards(velocity, velocityCalc, 0.0005f);
		}

		/// <summary>
		/// Applies the same steering as CalculateVelocity, but to the caller's vector and a
		/// separate scratch field. This lets path prediction step ahead without touching the live
		/// velocity.
		/// </summary>
		public void PredictVelocity(float direction, ref Vector2 target)
		{
			var maxSpeedMultiplier = 1f + _skillsManager.SkillsAggregate.HurricaneVelocity * Consts.speedScale;

			var speedMultiplier = 1f + _speed * Consts.speedScale;
			speedMultiplier = Mathf.Clamp(speedMultiplier, 1, maxSpeedMultiplier);

			var radians = direction * Mathf.Deg2Rad;
			predictVelocityCalc.Set(Mathf.Cos(radians), Mathf.Sin(radians));
			predictVelocityCalc *= speedMultiplier * Consts.accelMulti;

			target = Vector2.MoveTowards(target, predictVelocityCalc, 0.0005f);
		}

		private void UpdateVelocity()
		{
			CalculateVelocity(_turningManager.TurningDirection);
		}

		private void UpdateSize()
		{
			// Radius is half the strength, so strength 3 gives radius 1.5.
			radius = strength / 2;
		}

		private void UpdateStrength()
		{
			// Later lines override earlier ones. Base decay applies only outside water, city decay
			// replaces it whenever a city is inside the storm, and land decay, reduced by the
			// LandStrength skill, replaces both over land.
			var decay = Math.Abs(_waterTemp) < 0.01f ? Consts.rateOfDecayDefault : 0f;
			decay = CityWithinHurricane ? Consts.rateOfHurricaneDecayNearCity : decay;

			decay = isOverLand ? Consts.rateOfLandDecay - _skills.LandStrength : decay;


			// Growth comes from the water zone and the average drained cloud temperature, each
			// scaled by its skill. The change per Tick is (growth minus decay) times
			// netStrengthMulti times timeStep.
			var waterGrowth = _waterTemp * (Consts.waterGrowthRate * _skills.WaterStrength);
			var vaporGrowth = _averageCloudTemp * (Consts.waterVaporGrowthRate * _skills.WaterVapor);

			var netGrowth = (waterGrowth + vaporGrowth - decay) * Consts.netStrengthMulti;
			strength += netGrowth * Consts.timeStep;

			// Fires when this step drops strength to the minimum or below. Tick then skips every
			// update, so the signal does not repeat while strength stays there.
			if (strength <= Consts.hurricaneMinStrength)
			{
				_signalBus.Fire(new QuestFailedSignal(PlayerGameData.CurrentQuest, "Hurricane has died."));
			}

			// Keeps strength just under maxStrength, so its integer part never reaches the cap. A
			// cap of 12 gives at most 11.999, which is still Category 10.
			strength = Mathf.Clamp(strength, 0, maxStrength - 0.001f);

			// strengthScale falls from 1 toward 0 as strength nears the scenario's full cap and is
			// floored at 0.25. It therefore stays at 0.25 from three quarters of that cap upward.
			strengthScale = 1 - strength / Consts.hurricaneMaxStrength;
			if (PlayerGameData.CurrentGameScenarioIsGlobalWarming())
			{
				strengthScale = 1 - strength / Consts.gwHurricaneMaxStrength;
			}

			strengthScale = Mathf.Clamp(strengthScale, 0.25f, 1);
		}

		private void UpdateWindSpeed()
		{
			// Mathf.SmoothStep with t 0.1 moves gustSpeed 2.8 percent of the way to the target
			// each Tick, since 3(0.1)² - 2(0.1)³ = 0.028.
			gustSpeed = Mathf.SmoothStep(gustSpeed, targetGustSpeed, 0.1f);
		}

		public void UpdateGustSpeed()
		{
			// The new target gust lies between 0 and gustStrength times windSpeed. At windSpeed
			// 102 with gustStrength 0.1, that is 0 to 10.2.
			float maxRnd = windSpeed * gustStrength;
			targetGustSpeed = UnityEngine.Random.Range(0f, maxRnd);
		}
	}
}
