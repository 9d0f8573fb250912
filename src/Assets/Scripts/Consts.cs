/*
 * Game-wide tuning values and saved-setting key strings, held as public constants grouped by
 * region and read through the class name; the class has no state or methods. Being const, each
 * value is copied into the code that uses it at compile time, so a change reaches only code
 * compiled after it.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Consts
    {
        public const int maxGDP = 75000;

        // FLOOD PROCESSES
        public const float minFloodHeight = 5f;

        // DAMAGE/SCORE
        public const float cityScoreDamageInterval = 3;
        /// <summary>
        /// Float constants written as whole numbers, such as 2, are converted to 2f on assignment.
        /// </summary>
        public const float structDamageRate = 2;
        public const float floodDamageRate = 2;
        public const float floodKillRate = 1;
        public const float structKillRate = .3f;
        public const float floodRecedeRate = 1000;

        // HURRICANE PATH
        public const int predictionPathLength = 15;

        #region Gameplay Consts
        /// <summary>
        /// The gw-prefixed limits are separate from, and larger than, the hurricane limits below:
        /// 12 against 7 for strength and 900 against 199.9 for wind speed.
        /// </summary>
        public const float gwHurricaneMaxStrength = 12;
        public const float gwHurricaneMaxWindSpeed = 900;

        /// <summary>
        /// As written, the start strength 0.3 lies between the minimum 0.01 and the maximum 7.
        /// </summary>
        public const float hurricaneStartStrength = .3f;
        public const float hurricaneMinStrength = 0.01f;
        public const float hurricaneMaxStrength = 7;
        public const float hurricaneMaxWindSpeed = 199.9f;

        public const float netStrengthMulti = 0.01f;

        public const float rateOfLandDecay = 15f;
        public const float rateOfHurricaneDecayNearCity = 2;
        public const float rateOfDecayDefault = 20f;
        public const float accelMulti = 0.25f;
        public const float speedScale = 0.15f;

        public const float waterGrowthRate = 0.3f;
        public const float waterVaporGrowthRate = 1.5f;
        public const float waterVaporDrainRate = 2f;

        public const float strengthGainedScale = 0.00001f;
        public const float strengthGainedForKill = 10f;

        #endregion // Gameplay Consts

        #region Cloud Consts

        public const float cloudMorphSpeed = 0.5f;

        #endregion // Cloud Consts

        #region Turning Consts

        /// <summary>
        /// As written, the minimum turning amount 3 is below the default maximum 100, and the
        /// depletion rate 12 is larger than the recovery rate 2.
        /// </summary>
        public const float minimumTurningAmount = 3f;
        public const float defaultMaxTurnAmount = 100f;

        public const float defaultTurnSpeed = 15f;
        public const float defaultTurnDepletionRate = 12f;
        public const float defaultTurnRecoveryRate = 2f;

        #endregion // Turning Consts

        #region UI Factory

        public const float bubbleFloatDistance = 20f;
        public const float bubbleLifetimeSeconds = 1f;
        public const float bubbleFadeDelay = 1f;

        #endregion // UI Factory

        #region Camera Consts

        public const float minZoom = 1f;
        public const float maxZoom = 15f;

        #endregion // Camera Consts

        #region Game Save Data

        /// <summary>
        /// Other code receives these string values, not the constant names, so renaming a constant
        /// changes only the source while editing a value changes the key string that every user of
        /// it gets.
        /// </summary>
        public const string playerPrefHurricaneName = "currentHurricaneName";

        #endregion // Game Save Data

        #region Game Settings

        public const string playerPrefMusicVolume = "musicVolume";
        public const string playerPrefSoundVolume = "soundVolume";

        #endregion // Game Settings

        #region Tick Consts

        public const float timeStep = 0.032f;

        #endregion // Tick Consts

        #region Prepare/Evac Consts

        public const int prepareHurricaneStrength = 1;
        public const int evacHurricaneStrength = 2;
        public const float evacRate = 0.1f;
        public const float prepareRate = 3f;
        public const float supplyRate = 7f;

        #endregion
    }
}
