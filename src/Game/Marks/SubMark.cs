/*
 * Holds a divider mark that switches between the Yogurt, Waffle and Honey simple types, each drawn
 * a different way. Awake caches the transform, the Animator, the AutoSetTile and the child
 * SpriteRenderer named "Sprite", and reads the default point cost, so ChangeType and Die need
 * Awake to have run first. ChangeType chooses between tile-based drawing through AutoSetTile
 * (Yogurt, Honey) and sprite-plus-animator drawing (Waffle), and it sets isInvert, which Die
 * checks before playing the death trigger and hiding the object.
 */
using RenriLia.Data;
using System.Collections;
using UnityEngine;

namespace RenriLia.Game.Marks {

    /// <summary>
    /// Это класс объектов-разделителей, у которых тип может переключаться на простой (пирожное, мёд...).
    /// </summary>
    public class SubMark : MonoBehaviour {

        public SimpleMarkType type;
        public int costInPoints;
        /// <summary>
        /// Set by ChangeType (true only for Honey). While it is true, Die returns at once and the
        /// object stays active.
        /// </summary>
        public bool isInvert;

        /// <summary>
        /// Спрайт который отвечает за расположение графики, рспологается на объекте Sprite.
        /// </summary>
        protected SpriteRenderer spriteRenderer;

        protected Animator animator;

        /// <summary>
        /// The hash is computed once for all instances, so SetTrigger does not hash the name on
        /// every death.
        /// </summary>
        static readonly int triggerDie = Animator.StringToHash("Die");

        AutoSetTile autoSetTile;

        /// <summary>
        /// ChangeType reads only index 1 of this array, for Waffle.
        /// </summary>
        [SerializeField]
        RuntimeAnimatorController[] subAnimators;
        /// <summary>
        /// ChangeType uses index 0 for Yogurt and index 1 for Honey, so the array needs at least
        /// two entries.
        /// </summary>
        [SerializeField]
        RuleTile[] tiles;

        [HideInInspector]
        public Transform thisTransform;

        // Use this for initialization
        void Awake() {
            thisTransform = transform;

            animator = GetComponent<Animator>();

            autoSetTile = GetComponent<AutoSetTile>();

            // The search includes inactive children. If several are named "Sprite", the last one
            // found is kept, and if none is, spriteRenderer stays null.
            foreach( var item in gameObject.GetComponentsInChildren<SpriteRenderer>(includeInactive: true) ) {
                if( item.gameObject.name == "Sprite" ) {
                    spriteRenderer = item;
                }
            }
            // Any value set in the inspector for costInPoints is overwritten on each Awake.
            costInPoints = DataManager.instance.commonSettings.DefaultSimpleMarkCost;
        }

        /// <summary>
        /// Корутина вызывающая триггер уничтожения отметки.
        /// </summary>
        /// <returns></returns>
        public IEnumerator Die() {
            if( isInvert ) {
                yield break;
            }

            animator.SetTrigger(SubMark.triggerDie);

            // The object is hidden only after the shared die-animation wait has finished.
            yield return WaitInstructions.WaitDieAnimation;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Изменение типа объекта-разделителя.
        /// </summary>
        /// <param name="type"></param>
        public void ChangeType(SimpleMarkType type) {
            this.type = type;
            // A type other than these three only updates the stored type; the look and isInvert
            // stay as they were.
            switch( type ) {
                case SimpleMarkType.Yogurt:
                    autoSetTile.ChangeTile(tiles[0]);
                    autoSetTile.enabled = true;
                    spriteRenderer.enabled = false;
                    // Clearing the controller leaves the tile as the only visible look for this
                    // type.
                    animator.runtimeAnimatorController = null;
                    isInvert = false;
                    break;
                case SimpleMarkType.Waffle:
                    autoSetTile.enabled = false;
                    spriteRenderer.enabled = true;
                    animator.runtimeAnimatorController = subAnimators[1];
                    // The animator controller is swapped before the sprite is set; the sprite is
                    // looked up by type with no extra mark.
                    spriteRenderer.sprite = SpritesManager.SpriteFromType(type, ExtraMarkType.None, true);
                    isInvert = false;
                    break;
                case SimpleMarkType.Honey:
                    autoSetTile.ChangeTile(tiles[1]);
                    autoSetTile.enabled = true;
                    spriteRenderer.enabled = false;
                    animator.runtimeAnimatorController = null;
                    isInvert = true;
                    break;
            }
        }
    }
}
