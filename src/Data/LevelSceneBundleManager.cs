/*
 * Per-city arrays are indexed by the integer value of CitySelecter's current city, so foregrounds
 * and each cityVisitors entry must follow the order of the City enum. The three special cats are
 * shared by all cities and returned as set. The first instance to wake survives scene loads, and
 * any later copy removes itself, so callers reach it through instance.
 */
using System;
using RenriLia.Data.Serializable;
using RenriLia.Game;
using UnityEngine;

namespace RenriLia.Data
{
    /// <summary>
    /// Persistent singleton that serves the level scene's art of the current city: the foreground
    /// and the visitors' sprite packages.
    /// </summary>
    [DisallowMultipleComponent]
    public class LevelSceneBundleManager : MonoBehaviour
    {
        /// <summary>
        /// The visitors' sprite packages of one city.
        /// </summary>
        [Serializable]
        public class CityVisitors
        {
            public VisitorSpritesPackage[] regularVisitors;
            public VisitorSpritesPackage boss;
        }

        public static LevelSceneBundleManager instance;

        [Tooltip("Передние планы уровня, по одному на город в порядке City")]
        [SerializeField] private LevelBackgroundSpritesPackage foregrounds;

        [Tooltip("Посетители каждого города в порядке City")]
        [SerializeField] private CityVisitors[] cityVisitors;

        [Tooltip("Особые посетители, одни и те же во всех городах")]
        [SerializeField] private VisitorSpritesPackage businessCat;
        [SerializeField] private VisitorSpritesPackage honeyCat;
        [SerializeField] private VisitorSpritesPackage birthdayCat;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // A copy that comes with a reloaded scene is destroyed at once, which leaves
                // instance pointing at the first one.
                DestroyImmediate(gameObject);
            }
        }

        public Sprite GetForeground()
        {
            // For a City value of 2 this reads entry 2, so the package needs an entry for every
            // city up to the current one.
            return foregrounds[(int)CitySelecter.instance.CurrentCity];
        }

        public VisitorSpritesPackage[] GetAllRegularVisitorSpritesPackages()
        {
            return cityVisitors[(int)CitySelecter.instance.CurrentCity].regularVisitors;
        }

        public VisitorSpritesPackage GetBusinessCatSpritesPackage()
        {
            return businessCat;
        }

        public VisitorSpritesPackage GetHoneyCatSpritesPackage()
        {
            return honeyCat;
        }

        public VisitorSpritesPackage GetBirthdayCatSpritesPackage()
        {
            return birthdayCat;
        }

        /// <summary>
        /// Takes the city as a parameter instead of reading the current one, so the boss of any
        /// city can be fetched.
        /// </summary>
        public VisitorSpritesPackage GetCityBossPackage(City city)
        {
            return cityVisitors[(int)city].boss;
        }
    }
}
