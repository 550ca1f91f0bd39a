/*
 * Swaps the sprite on one UI Image for an entry from a serialized array, optionally once at Start,
 * and records which index is showing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class SpriteChanger : MonoBehaviour
    {
        [SerializeField] private Image imageToChange;
        [SerializeField] private Sprite[] sprites;
        [SerializeField] private bool autoSetOnStart;
        [ConditionalField("autoSetOnStart")]
        [SerializeField] private int startIndex;
        public int CurrentIndex { get; private set; }

        private void Start()
        {
            if (autoSetOnStart)
            {
                ChangeSprite(startIndex);
            }
        }

        /// <summary>
        /// The index must lie inside the sprites array, or the array access throws before
        /// CurrentIndex changes.
        /// </summary>
        public void ChangeSprite(int index)
        {
            imageToChange.sprite = sprites[index];
            CurrentIndex = index;
        }
    }
}
