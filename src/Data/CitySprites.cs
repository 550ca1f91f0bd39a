/*
 * Scene component holding per-city prefab arrays that CitySelecter instantiates; the first
 * instance registers itself and later duplicates are destroyed.
 */
using RenriLia.Game;
using UnityEngine;

namespace RenriLia.Data
{
	public class CitySprites: MonoBehaviour
	{
		public static CitySprites instance;
		public GameObject[] citiesLevels;
		public GameObject[] citiesMaps;
        public GameObject[] citiesAdFishPositions;

        private void Awake()
		{
			if (instance == null)
				instance = this;
			else
				DestroyImmediate(gameObject);
		}
	}
}
