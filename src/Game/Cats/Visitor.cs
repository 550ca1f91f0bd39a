/*
 * Runs one cat visitor at a bar table. Inititalize binds the visitor to an Order and a Plate,
 * picks a sprite package, claims a sorting slot and spawns an order counter Text under the
 * BarCanvas. Arriving flying food goes through OnFlyingFoodReachedAction, which lowers the shown
 * count and plays the feed animation. Feed applies a meal to the order and, once the order is
 * complete, starts the Leave coroutine. Leave frees the table slot, raises a stored fed-visitor
 * count, waits for any meal still in flight, plays the joy animation and then raises
 * OnVisitorLeft. The used sprite indices and the three table slot flags are static, shared by all
 * visitors and reset when any visitor is destroyed.
 */
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Services;
using RenriLia.Sounds;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace RenriLia.Game.Cats
{
    public class Visitor : MonoBehaviour
    {
        public delegate void VisitorLeft(object sender);

        /// <summary>
        /// Animator parameter hashes are computed once and shared by every instance, so animator
        /// calls pass ints instead of strings.
        /// </summary>
        private static int animSpeedParameter = Animator.StringToHash("SpeedMultiplier");

        private static readonly int triggerFeed = Animator.StringToHash("Feed");

        private static readonly int triggerSad = Animator.StringToHash("Sad");

        private static readonly int triggerJoy = Animator.StringToHash("Joy");

        /// <summary>
        /// Indices into the array from SpritesManager.GetVisitorSpritesPackages that are already
        /// handed out, so random cats differ until every package has been used.
        /// </summary>
        private static List<int> usedCats = new List<int>();

        /// <summary>
        /// One flag per table position. A seated visitor's sorting order equals the index of the
        /// slot it claimed, and Leave uses that to free the slot.
        /// </summary>
        private static bool[] visitorsOnTableMatrix = new bool[]{false,false,false};

        /// <summary>
        /// Sorting order given to visitors that find all three slots taken. It is decremented on
        /// each use, so they get -1, -2 and so on.
        /// </summary>
        public static int lastOutOfTableOrderIndex = -1;

        [SerializeField]
        private GameObject OrderCounterText;

        [SerializeField]
        private Transform orderCounterTextPlace;
        private VisitorSpritesPackage sprites;
        protected SpriteRenderer spriteRenderer;
        protected SpriteRenderer pawsSpriteRenderer;
        protected SpriteRenderer bubbleTypeSpriteRenderer;
        public Animator animator;

        [HideInInspector]
        public bool isAwaiting;
        [HideInInspector]
        public int waitStepNumber;

        /// <summary>
        /// Shared by all visitors and looked up by name on the first Inititalize only.
        /// </summary>
        private static Transform canvasTransform;

        /// <summary>
        /// Records whether an earlier Feed fulfilled part of the order. The FastFeed achievement
        /// can only open while this is false.
        /// </summary>
        private bool wasFedAtLeastOne;

        /// <summary>
        /// Stops FeedAnimate from restarting the feed animation while one is still playing.
        /// </summary>
        private bool isFeedAnimating;

        /// <summary>
        /// When false, Leave leaves the plate active after the visitor goes.
        /// </summary>
        public bool needToBeDeactivatedAfterLeave = true;

        public virtual UnityEngine.UI.Text orderCounterText { get; set; }
        public virtual Transform thisTransform { get; set; }
        public virtual Plate plate { get; set; }
        public virtual Order order { get; private set; }
        public virtual event Visitor.VisitorLeft OnVisitorLeft;

        [HideInInspector]
        public virtual GameObject AwaitingFlyingMeal { get; set; }

        private void Awake()
        {
            thisTransform = transform;
        }

        /// <summary>
        /// Call this once before anything else. It finds child renderers by GameObject name, so the
        /// prefab needs children named VisitorSprite, MarkSprite and Paws. Sprites come from
        /// customSprites if given, else business, honey or boss packages, else a random one. The
        /// order needs at least one entry because order[0] is read.
        /// </summary>
        public virtual void Inititalize(Order order, Plate plate, VisitorSpritesPackage customSprites = null)
        {
            SpriteRenderer[] childRenderers = this.gameObject.GetComponentsInChildren<SpriteRenderer>(true);
            for (int i = 0; i < childRenderers.Length; i++)
            {
                string name = childRenderers[i].gameObject.name;
                if (name == "VisitorSprite")
                {
                    this.spriteRenderer = childRenderers[i];
                }
                else if (name == "MarkSprite")
                {
                    this.bubbleTypeSpriteRenderer = childRenderers[i];
                }
                else if (name == "Paws")
                {
                    this.pawsSpriteRenderer = childRenderers[i];
                }
            }
            this.order = order;
            this.plate = plate;
            // A cake as the first order item turns the plate into a platter.
            if (plate != null && order[0].Type == SimpleMarkType.Cake)
            {
                plate.ChangeViewToPlatter();
            }
            if (customSprites != null)
            {
                this.sprites = customSprites;
            }
            else if (order.isBusinessCat)
            {
                this.TakeBusinessCatSprites();
            }
            else if (order.isHoneyCat)
            {
                this.TakeHoneyCatSprites();
            }
            else if (order.isBoss)
            {
                this.TakeCurrentCityBossSprites();
            }
            else
            {
                this.TakeRandomCatSprites();
            }
            // Claims a table slot. The returned index becomes the sorting order of both body and
            // paws.
            this.SetSortingOrder(this.GetSortingOrder());
            // The coroutine yields at once. It resumes only after the counter Text below is
            // created, and then shows the text that PlaceOrderCounterText hid.
            base.StartCoroutine(this.WaitForInitAnimation());
            this.animator = base.GetComponent<Animator>();
            // A random speed between 0.8 and 1.2 keeps visitors from animating in step.
            this.animator.SetFloat(Visitor.animSpeedParameter, UnityEngine.Random.Range(0.8f, 1.2f));
            if (this.plate != null)
            {
                this.plate.gameObject.SetActive(true);
            }
            if (Visitor.canvasTransform == null)
            {
                Visitor.canvasTransform = GameObject.Find("BarCanvas").transform;
            }
            if (!order.isBoss)
            {
                this.bubbleTypeSpriteRenderer.sprite = SpritesManager.OrderSpriteFromType(order.GetFirstType());
                this.pawsSpriteRenderer.sprite = this.sprites.spritePaws;
            }
            // The counter is a separate UI object parented to the canvas with worldPositionStays
            // false. That is why it is placed by hand and hidden in OnDisable.
            GameObject counterTextObject = UnityEngine.Object.Instantiate<GameObject>(this.OrderCounterText);
            counterTextObject.transform.SetParent(Visitor.canvasTransform, false);
            this.orderCounterText = counterTextObject.GetComponent<UnityEngine.UI.Text>();
            this.PlaceOrderCounterText();
            // Shows the count of the first order item. DecrementOrderCounter later lowers this
            // number by parsing the text.
            this.orderCounterText.text = order.GetFirstValue().ToString();
            // An invert order needs a non-null plate, because the plate is deactivated here
            // without a check.
            if (order.isBoss || order.isInvertOrder)
            {
                this.HideOrderBubble();
                if (order.isInvertOrder)
                {
                    this.plate.gameObject.SetActive(false);
                }
                this.orderCounterText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The paws renderer may be missing, but the body renderer must exist.
        /// </summary>
        public void SetSortingOrder(int sortingOrder)
        {
            if (this.pawsSpriteRenderer != null)
            {
                this.pawsSpriteRenderer.sortingOrder = sortingOrder;
            }
            this.spriteRenderer.sortingOrder = sortingOrder;
        }

        private void TakeCurrentCityBossSprites()
        {
            this.sprites = SpritesManager.GetCurrentCityBossSpritesPackage();
        }

        /// <summary>
        /// Draws random indices until it finds one not in usedCats. Once usedCats has as many
        /// entries as there are packages, the loop stops after the first draw, so repeats are
        /// allowed. For example, with 5 packages all used, whatever index comes up is taken and
        /// added again.
        /// </summary>
        private void TakeRandomCatSprites()
        {
            VisitorSpritesPackage[] visitorSpritesPackages = SpritesManager.GetVisitorSpritesPackages();
            int packageIndex;

            do
            {
                packageIndex = UnityEngine.Random.Range(0, visitorSpritesPackages.Length);
                if (Visitor.usedCats.Count >= visitorSpritesPackages.Length)
                {
                    break;
                }
            } while (Visitor.usedCats.Contains(packageIndex));
            Visitor.usedCats.Add(packageIndex);
            this.sprites = visitorSpritesPackages[packageIndex];
        }

        private void TakeBusinessCatSprites()
        {
            this.sprites = SpritesManager.GetBusinessCatSpritesPackage();
        }

        private void TakeHoneyCatSprites()
        {
            this.sprites = SpritesManager.GetHoneyCatSpritesPackage();
        }

        private void TakeBirthdayCatSprites()
        {
            this.sprites = SpritesManager.GetBirthdayCatSpritesPackage();
        }

        /// <summary>
        /// Returns the first free slot index from 0 to 2 and marks it taken. When all three are
        /// taken, it returns lastOutOfTableOrderIndex and then decrements it, so the fourth visitor
        /// gets -1 and the fifth gets -2.
        /// </summary>
        private int GetSortingOrder()
        {
            for (int i = 0; i < Visitor.visitorsOnTableMatrix.Length; i++)
            {
                if (!Visitor.visitorsOnTableMatrix[i])
                {
                    Visitor.visitorsOnTableMatrix[i] = true;
                    return i;
                }
            }
            return Visitor.lastOutOfTableOrderIndex--;
        }

        /// <summary>
        /// Deactivates the parent object of the mark sprite along with the counter text.
        /// </summary>
        public void HideOrderBubble()
        {
            this.bubbleTypeSpriteRenderer.transform.parent.gameObject.SetActive(false);
            this.orderCounterText.gameObject.SetActive(false);
        }

        public void HidePaws()
        {
            this.pawsSpriteRenderer.gameObject.SetActive(false);
        }

        private IEnumerator WaitForInitAnimation()
        {
            yield return RenriLia.Data.WaitInstructions.WaitInitAnimation;
            if (this.orderCounterText != null)
            {
                this.orderCounterText.enabled = true;
            }
        }

        /// <summary>
        /// Moves the canvas text to the marker transform's world position and keeps it hidden until
        /// WaitForInitAnimation enables it.
        /// </summary>
        public virtual void PlaceOrderCounterText()
        {
            this.orderCounterText.transform.position = this.orderCounterTextPlace.position;
            this.orderCounterText.enabled = false;
        }

        /// <summary>
        /// The counter text is not a child of the visitor, so disabling the visitor does not hide
        /// it by itself.
        /// </summary>
        private void OnDisable()
        {
            if (this.orderCounterText != null)
            {
                this.orderCounterText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns true when the visitor will leave, either because this meal completed the order
        /// or because there is no order. In both cases Leave starts. FastFeed opens when the order
        /// becomes complete and no earlier call fulfilled anything, except for cake orders.
        /// </summary>
        public virtual bool Feed(OrderPair meal)
        {
            bool result = false;
            if (this.order != null)
            {
                bool wasFulfilled = this.order.Fulfill(meal);
                result = this.isFed();
                if (!this.wasFedAtLeastOne)
                {
                    if (result && !this.order.isCakeOrder)
                    {
                        AchievementsSystem.instance.OpenAchievement(AchievementType.FastFeed);
                    }
                    else
                    {
                        this.wasFedAtLeastOne = wasFulfilled;
                    }
                }
            }
            if (result || this.order == null)
            {
                base.StartCoroutine(this.Leave());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing while a feed animation runs or while the visitor is leaving.
        /// </summary>
        public virtual void FeedAnimate()
        {
            if (!this.isFeedAnimating && !this.isLeaving)
            {
                base.StartCoroutine(this.FeedAnimateCoroutine());
            }
        }

        private IEnumerator FeedAnimateCoroutine()
        {
            this.isFeedAnimating = true;
            this.animator.SetTrigger(Visitor.triggerFeed);
            // Clears a pending Sad trigger so it does not fire after the feed animation.
            this.animator.ResetTrigger(Visitor.triggerSad);
            yield return RenriLia.Data.WaitInstructions.WaitFeedAnimation;
            this.isFeedAnimating = false;
        }

        public virtual void SadAnimate()
        {
            this.animator.SetTrigger(Visitor.triggerSad);
        }

        public virtual void ResetWaitStepNumber()
        {
            this.waitStepNumber = 0;
        }

        public virtual bool isNeeds(SimpleMarkType typeOfMeal)
        {
            return this.order.Contains(typeOfMeal);
        }

        /// <summary>
        /// A visitor with no order counts as fed.
        /// </summary>
        public bool isFed()
        {
            return this.order == null || this.order.isCompleted();
        }

        public virtual bool isLeaving { get; protected set; }

        /// <summary>
        /// Frees the table slot, using the paws sorting order as the slot index. Negative orders
        /// belong to overflow visitors, which hold no slot.
        /// </summary>
        protected virtual IEnumerator Leave()
        {
            if (this.pawsSpriteRenderer != null && this.pawsSpriteRenderer.sortingOrder >= 0)
            {
                Visitor.visitorsOnTableMatrix[this.pawsSpriteRenderer.sortingOrder] = false;
            }
            // The count is kept in PlayerPrefs across sessions. The achievement check uses
            // equality, so it fires only when the count reaches exactly the configured number.
            PlayerPrefs.SetInt("VisitorsFedCount", PlayerPrefs.GetInt("VisitorsFedCount", 0) + 1);
            if (PlayerPrefs.GetInt("VisitorsFedCount") == AchievementsSystem.instance.settings.CatFeedCount)
            {
                AchievementsSystem.instance.OpenAchievement(AchievementType.CatsFeed);
            }
            this.isLeaving = true;
            this.isAwaiting = true;
            // Waits one frame at a time so the visitor does not leave before its last meal lands.
            while (this.AwaitingFlyingMeal != null)
            {
                yield return null;
            }
            this.orderCounterText.enabled = false;
            this.animator.SetTrigger(Visitor.triggerJoy);
            yield return RenriLia.Data.WaitInstructions.WaitLeaveAnimation;
            if (this.plate != null && this.needToBeDeactivatedAfterLeave)
            {
                this.plate.gameObject.SetActive(false);
            }
            // Raised only after the leave animation and after the plate is hidden.
            if (this.OnVisitorLeft != null)
            {
                this.OnVisitorLeft(this);
            }
            this.isLeaving = false;
        }

        public void SetSadSprite()
        {
            this.spriteRenderer.sprite = this.sprites.spriteSad;
        }

        public void SetJoySprite()
        {
            this.spriteRenderer.sprite = this.sprites.spriteJoy;
        }

        public void SetPleasantSprite()
        {
            this.spriteRenderer.sprite = this.sprites.spritePleasant;
        }

        /// <summary>
        /// Destroying any visitor resets the shared sprite list and slot flags for every visitor.
        /// </summary>
        private void OnDestroy()
        {
            Visitor.usedCats = new List<int>();
            Visitor.visitorsOnTableMatrix = new bool[]{
                false,
                false,
                false
            };
        }

        /// <summary>
        /// Works from the number on screen, not from the order. If the text is not an integer,
        /// TryParse yields 0 and the text becomes -1.
        /// </summary>
        private void DecrementOrderCounter()
        {
            SoundSystem.instance.PlaySound(RenriLia.Sounds.Sound.Click);
            int shownCount;
            int.TryParse(this.orderCounterText.text, out shownCount);
            this.orderCounterText.text = (shownCount - 1).ToString();
        }

        public virtual Vector3 GetPositionForFlyingFood()
        {
            return this.plate.aimForFlyingFood.position;
        }

        /// <summary>
        /// Only the awaited meal clears AwaitingFlyingMeal, but every arriving meal lowers the
        /// counter. The plate is crowded at most once.
        /// </summary>
        public virtual void OnFlyingFoodReachedAction(GameObject flyGameObject, SimpleMarkType type)
        {
            if (this.AwaitingFlyingMeal == flyGameObject)
            {
                this.AwaitingFlyingMeal = null;
            }
            this.DecrementOrderCounter();
            if (this.plate != null && !this.plate.isCrowded)
            {
                this.plate.Crowd(type, this.order.isBoss);
            }
            this.FeedAnimate();
        }
    }
}
