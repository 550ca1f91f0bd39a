/*
 * Stands in for a map level in the scene: on Awake it spawns a real MapLevel from a prefab at its
 * own position, copies its serialized settings into it and destroys itself. Autofill takes the
 * level index from the object name, sets the next level to the following index, and reads mode and
 * mechanics from the level's configuration.
 */
using System;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Game.Levels;
using RenriLia.Miscellaneous.Attributes;
using UnityEngine;

namespace RenriLia.Game.Levels
{
	public class MapLevelDummy : MonoBehaviour
	{
		[SerializeField] private int levelIndex;
		[SerializeField] private GameObject MapLevelPrefab;
		[SerializeField] public int[] nextLevels;
		[SerializeField] private bool isFinal;
		public bool IsBonusCityLevel;
		[SerializeField] private LevelModeType mode;
        [BitMask(typeof(LevelMechanicType))]
        public LevelMechanicType usingMechanics;
		
		void Awake()
		{
			// The level is spawned unless its index is in the test list while test mode is off, so
			// listed test levels appear only in test mode.
			if (Array.IndexOf(DebugControlled.settings.testLevelIndexes, levelIndex) == -1 || DebugControlled.settings.testLevelOn)
			{
				var levelGO = Instantiate(MapLevelPrefab, transform.position, Quaternion.identity);
				levelGO.transform.SetParent(this.transform.parent, false);
				// The world position is set again after reparenting with worldPositionStays false.
				levelGO.transform.position = transform.position;
				levelGO.name = "Level_" + levelIndex;

				var LevelScript = levelGO.GetComponent<MapLevel>();
				LevelScript.levelIndex = levelIndex;
				LevelScript.nextLevels = nextLevels;
				LevelScript.isFinal = isFinal;
				LevelScript.IsBonusCityLevel = IsBonusCityLevel;
				LevelScript.mode = mode;
				LevelScript.usingMechanics = usingMechanics;
			}
			// The placeholder is destroyed whether or not a level was spawned.
			DestroyImmediate(gameObject);
		}
        
		public void Autofill()
		{
			// For example, "Level_12" gives 12 from the text after the first underscore, and
			// "Map_BC_1005" gives 1005 from the text after the last "BC_"; text that is not a
			// number makes int.Parse throw.
			levelIndex = IsBonusCityLevel ? int.Parse(gameObject.name.Substring(gameObject.name.LastIndexOf("BC_") + "BC_".Length))
				: int.Parse(gameObject.name.Substring(gameObject.name.IndexOf("_") + 1));
			nextLevels = new []{levelIndex + 1};
			var levelSettings = Configurations.GetLevelSettings(levelIndex); 
			if (levelSettings != null)
			{
				// The checks run in priority order and the first match wins; boss mode comes from
				// the first order pair.
				if (levelSettings.orderPairs[0].isBoss)
					mode = LevelModeType.Boss;
				else if (levelSettings.IsBirthday)
					mode = LevelModeType.Birthday;
				else if (levelSettings.IsHoneyCat)
					mode = LevelModeType.Honey;
				else if (levelSettings.IsBusinessCat)
					mode = LevelModeType.BusinessCat;
				else if (levelSettings.timeMode)
					mode = LevelModeType.Time;
				else mode = LevelModeType.Classic;				
				ScanMechanics(levelSettings);
			}
		}
    
		private void ScanMechanics(LevelSettings levelSettings)
		{
			// Flags 1, 2, 4, 8 and so on are tested, one for each value the enum has; e.g. 5
			// values tests the flags 1 through 16.
			usingMechanics = 0;
			var mechanicFlag = 1;
			for (int i = 0; i < Enum.GetValues(typeof(LevelMechanicType)).Length; i++)
			{
				if (levelSettings.ScanForMechanic((LevelMechanicType)mechanicFlag))
				{
					usingMechanics = usingMechanics | (LevelMechanicType) mechanicFlag;
				}

				mechanicFlag = mechanicFlag << 1;
			}
		}
	}
}
