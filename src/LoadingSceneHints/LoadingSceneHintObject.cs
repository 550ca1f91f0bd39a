/*
 * Picks and shows one hint on the loading screen. Awake caches the LocalizedText that Start needs.
 * Start prefers the first hint bound to the level about to start, else redraws random hints until
 * one needs no more than the last opened level. It then sets the text key and spawns any image
 * under placeForImage.
 */
using UnityEngine;
using RenriLia.Data;
using System.Linq;
using RenriLia.Data.Localization;

namespace RenriLia.LoadingSceneHints
{

    public class LoadingSceneHintObject : MonoBehaviour
    {

        [SerializeField] private LoadingSceneHintsSettings settings;
        [SerializeField] private Transform placeForImage;


        private LocalizedText text;



        private void Awake()
        {
            text = GetComponent<LocalizedText>();
        }



        private void Start()
        {

            var currentOpenedLevel = SerializeManager.GetLastOpenedIndex();

            var concreteStartLevel = SerializeManager.levelIndex;


            var concreteHintConfig = settings.hints.FirstOrDefault(e => e.concreteLevelId == concreteStartLevel);

            if (concreteHintConfig == null)
            {
                var index = 0;
                do
                {
                    // The int overload of Random.Range excludes its upper bound, so the index
                    // stays in the array; e.g. with last opened index 3, a hint requiring level 5
                    // is drawn again.
                    index = Random.Range(0, settings.hints.Length);
                    concreteHintConfig = settings.hints[index];

                } while (concreteHintConfig.requiredOpenedLevelId > currentOpenedLevel);
            }

            text.SetKey(concreteHintConfig.textLocalizationId);

            if (concreteHintConfig.imagePrefab != null)
                Instantiate(concreteHintConfig.imagePrefab, placeForImage, false);
        }
    }

}
