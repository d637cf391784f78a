/*
 * Holds the tunable gameplay settings as a Unity asset: prefabs for police cars, reward pickups
 * and empty parking spots, drift and braking parameters, parking angle tolerances, object tags,
 * level tasks, match length, bot factor, daily bonuses and the card level-up value. It derives
 * from AppConfig. Game.Config reads it through the service locator, and the FoldoutGroupEverything
 * attributes group the fields in the Inspector.
 */
using System.Collections.Generic;
using Extentions;
using GameFramework;
using GameFramework.Attributes;
using UnityEngine;

namespace Sources
{
    /// <summary>
    /// Adds a Scriptable/GameConfig entry to Unity's Create menu, and new assets are named
    /// GameConfig by default.
    /// </summary>
    [CreateAssetMenu(fileName = "GameConfig", menuName = "Scriptable/GameConfig")]
    public class GameConfig : AppConfig
    {
        #region Scene only level one

        [FoldoutGroupEverything("Police"), Header("Police machine")]
        public GameObject PoliceMachinePrefab;

        [FoldoutGroupEverything("Awarding prefab")] 
        public GameObject MoneyAvardingPrefab;
        
        [FoldoutGroupEverything("Parking prefabs"), Header("Empty parking")]
        public GameObject LeftEmptyParking, RightEmptyParking;

        /// <summary>
        /// Range attributes clamp only what is typed in the Inspector. A value assigned from code
        /// can fall outside 0.3–1.5 or any other range shown here.
        /// </summary>
        [Range(0.3f, 1.5f), FoldoutGroupEverything("Character speed")]
        [Header("Delta value for increment speed moving")] 
        public float DeltaIncrementSpeed = 0.5f;
        
        #endregion //Scene only level one
        

        #region Drift forces

        /// <summary>
        /// Both forces share the 200–1000 Inspector range, and each defaults to the minimum, 200.
        /// </summary>
        [Header("Drift forces paramerers")] 
        [Range(200, 1000)] public float RotationalForce = 200;

        [Range(200, 1000)] public float DemolitionForce = 200;
        #endregion

        #region Drift braking

        [Header("Drift braking paramerer")] 
        [Range(5, 20)] public float DriftBraking = 6.75f;

        [Range(1, 10)] public float DriftAngleBraking = 1.75f;
        /// <summary>
        /// Entered in degrees within 45–130, with a default of 80. The coefficient below has its
        /// own 0.5–10 range.
        /// </summary>
        [Range(45, 130)] public float AngleIntensiveDraging = 80f;

        [Range(0.5f, 10)] public float CoefficientIntensiveDraging = 1.75f;

        #endregion


        [Range(10,40)]
        public float PoliceSpeed = 20;

        /// <summary>
        /// The two tolerances have ranges that meet at 10 and do not overlap, so the "perfect"
        /// value (default 5) is never larger than the "normal" one (default 25).
        /// </summary>
        [FoldoutGroupEverything("Parking angle error")]
        [Range(1,10)]public float ErrorAnglePerfectAngle = 5;
        [Range(10, 45)] public float ErrorAngleNormalAngle = 25;

        /// <summary>
        /// This attribute sits before the #region directive, yet it still applies to the next field
        /// declared, the list of player duplicate machine prefabs.
        /// </summary>
        [FoldoutGroupEverything("Machines prefabs")]
        #region Machines prefab

        [Header("Player dublicate machines")] public List<GameObject> PlayerDublicateMachinesPrefabs = new List<GameObject>();

        #endregion

        #region Tag 

        /// <summary>
        /// Stored as plain strings, so renaming the tag in the project without updating these
        /// fields breaks any comparison made with them.
        /// </summary>
        [FoldoutGroupEverything("Tag Settings"), Header("Tag settings for gameplay prefabs")] 
        public string EmptyParkingTag = "EmptyParking";
        public string VehicleParkingTag = "Vehicle";

        #endregion

        #region LevelSettings
        /// <summary>
        /// Initialised to an empty list, so a new asset starts with no level tasks rather than a
        /// null list.
        /// </summary>
        [FoldoutGroupEverything("Levels Settings")] public List<LevelTask> LevelTask = new List<LevelTask>();

        #endregion


        #region Multiplayer Match Settings
       
        /// <summary>
        /// Given in minutes: the default 1.5 means a 90-second match, and the range allows 30
        /// seconds to 5 minutes.
        /// </summary>
        [FoldoutGroupEverything("Duration multiplayer match settings"), Range(0.5f,5)] 
        public float DurationMatchInMinutes = 1.5f;
        
        #endregion
        
        #region Bots Settings
        [FoldoutGroupEverything("Bots complexity factor"),Range(4, 10)]
        public int BotsComplexityFactor = 7;
        #endregion
        
        #region Daily bonus Settings

        [FoldoutGroupEverything("Daily bonus settings")]
        public List<DailyBonus> DailyBonuses = new List<DailyBonus>();

        #endregion
        
        #region Cards Settings

        /// <summary>
        /// Integer in the range 1–10, default 3.
        /// </summary>
        [FoldoutGroupEverything("Cards Settings"), Range(1,10)] 
        public int GoldCardLevelUpValue = 3;
        #endregion
        
    }
}
