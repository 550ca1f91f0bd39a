/*
 * Asset from the Game Settings menu holding the hint configs LoadingSceneHintObject picks from,
 * plus a minimum loading time.
 */
using UnityEngine;

namespace RenriLia.LoadingSceneHints
{

    [CreateAssetMenu(menuName = "Game Settings/LoadingSceneHints Settings")]
    public class LoadingSceneHintsSettings : ScriptableObject
    {

        [Tooltip("Конфиги мини-подсказок")]
        public LoadingSceneHint[] hints;

        [Tooltip("Минимальное время загрузки уровня")]
        public float minimumLoadingTimeInSeconds = 1;

    }

}
