/*
 * Keeps one persistent component that tracks the selected city, saved in PlayerPrefs under
 * "CityIndex", and builds that city's map, level and ad-fish objects from the prefab arrays held
 * by CitySprites. On Start it reads the saved index, opens the "maps" asset bundle from streaming
 * assets and builds the city; after that, each later load of scene 1 rebuilds it. Each build puts
 * the map under the shared map transform, nests the level and fish objects inside it and hands the
 * fish points to the ad fish. It then destroys the CitySprites object and unloads unused assets a
 * frame later. SetCity only changes state, so the new city appears on the next scene 1 load.
 */
using RenriLia.Game;
using System.Collections;
using System.IO;
using UnityEngine;
using RenriLia.Sounds;

namespace RenriLia.Data
{
	/// <summary>
	/// Signleton controller of city.
	/// </summary>
	[DisallowMultipleComponent]
	public class CitySelecter : MonoBehaviour
    {
        #region Signleton.

        private static CitySelecter s_Instance = null;
		private AssetBundle mapSpritesAssetBundle;
		private bool isLoaded = false;
		public bool cityHasChanged = false;

		private void Awake()
		{
			// A second instance, such as one in a reloaded scene, destroys its own object so the
			// first persistent one stays.
			if (s_Instance)
			{
                DestroyImmediate(gameObject);
			}
			else
			{
				DontDestroyOnLoad(gameObject);
                s_Instance = this;
			}
		}

		public static CitySelecter instance
		{
			get
			{
				// Lazy lookup: it finds an instance already in the scene first, and otherwise
				// creates a new GameObject to hold one.
				if (s_Instance == null)
				{
                    s_Instance = FindObjectOfType(typeof(CitySelecter)) as CitySelecter;
				}

				if (s_Instance == null)
				{
					var container = new GameObject("CitySelecter");
                    s_Instance = container.AddComponent(typeof(CitySelecter)) as CitySelecter;
				}

				return s_Instance;
			}
		}

		private void OnApplicationQuit()
		{
            s_Instance = null;
		}

		#endregion Signleton.

		public City CurrentCity { get; private set; }

		void Start()
		{
            // The stored int is cast straight to City, with 0 used when nothing has been saved.
            CurrentCity = (City)PlayerPrefs.GetInt("CityIndex", 0);
            mapSpritesAssetBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "maps"));
			LoadCity();
		}

		private void ClampCityIndex()
		{
			PlayerPrefs.SetInt("CityIndex", Mathf.Clamp(PlayerPrefs.GetInt("CityIndex", 0), 0, 6));
		}

		private void LoadCity()
		{
			isLoaded = true;
			// All three CitySprites arrays are indexed by the City value, so their order must
			// match the enum.
			var spot = Instantiate(CitySprites.instance.citiesMaps[(int)CurrentCity], MapReferences.instance.map.transform, false);
            spot.transform.SetSiblingIndex(0);

			var lvl = Instantiate(CitySprites.instance.citiesLevels[(int)CurrentCity], spot.transform, false);
            lvl.transform.SetSiblingIndex(21);
					
			var fish = Instantiate(CitySprites.instance.citiesAdFishPositions[(int)CurrentCity], spot.transform, false);
            fish.transform.SetSiblingIndex(1);

			MapReferences.instance.adFish.positionsToPlace = fish.GetComponentsInChildren<Miscellaneous.AdPositionPoint>();
			if (PlayerPrefs.GetInt("notFirstStart", 0) == 2)
				SoundSystem.instance.PlayMusic(GetMusicByCity(CurrentCity), true);

			// Because CitySprites is destroyed here, each later rebuild needs a fresh CitySprites
			// instance from the loaded scene.
			Destroy(CitySprites.instance.gameObject);
			// Waits one frame so that the destroyed object is gone before unused assets are
			// released.
			StartCoroutine(CleanResources());
		}

		private Music GetMusicByCity(City city)
		{
			switch (city)
			{
				case City.Village:
					return Music.CityVillage;
				case City.London:
					return Music.CityLondon;
				case City.NewYork:
					return Music.CityNewYork;
                case City.BonusCity:
                    return Music.BonusCity;
                default:
					return Music.CityVillage;
			}
		}

		private void OnLevelWasLoaded(int level)
		{
			// isLoaded stays false until the first build from Start, so a scene 1 load before then
			// builds nothing.
			if (level == 1 && isLoaded)
				LoadCity();
		}

		public void SetCity(int city)
		{
			CurrentCity = (City)city;
			cityHasChanged = true;

            // BonusCity is not saved, so the next launch restores the last regular city.
            if (CurrentCity != City.BonusCity)
            {
                PlayerPrefs.SetInt("CityIndex", city);
            }
		}

		private IEnumerator CleanResources()
		{
			yield return null;
			Resources.UnloadUnusedAssets();
		}

		public Sprite GetCurrentCityMap()
		{
			return mapSpritesAssetBundle.LoadAsset<Sprite>(GetCitySpriteName(CurrentCity));
		}

		private string GetCitySpriteName(City city)
		{
			switch (city)
			{
				case City.Village:
					return "village1_map_new_2048";
				case City.London:
					return "london_new_map_2048";
				case City.NewYork:
					return "newyork_new_map_2048";
				case City.Tokyo:
					return "tokyo_new_map_2048";
				case City.Village2:
					return "village2_map_new_2048";
                case City.Paris:
                    return "paris_new_map_2048";
                case City.Pekin:
                    return "pekin_new_map_2048";
                case City.Russia:
                    return "moscow_new_map_2048";
                case City.Berlin:
                    return "berlin_new_map_2048";
                case City.BonusCity:
                    // BonusCity shares the Moscow map sprite, and unmapped values give a null
                    // name.
                    return "moscow_new_map_2048";
                default:
					return null;
			}
		}
	}
}
