/*
 * Serializable config for one loading-screen hint. LoadingSceneHintObject matches concreteLevelId
 * against the level being started, or otherwise picks randomly among hints whose
 * requiredOpenedLevelId has been reached; imagePrefab may be null.
 */
using UnityEngine;

namespace RenriLia.LoadingSceneHints
{

    [System.Serializable]
    public class LoadingSceneHint
    {

        [Tooltip("Локализационный идентификатор текста мини-подсказки")]
        public string textLocalizationId;
        [Tooltip("Данный уровень должен быть открыт, чтобы данная подсказка могла показываться")]
        public int requiredOpenedLevelId;
        [Tooltip("Если игрок открывает этот уровень - ему всегда будет показываться именно эта подсказка")]
        public int concreteLevelId;
        [Tooltip("Префаб изображения мини-подсказки")]
        public GameObject imagePrefab;
    }

}
