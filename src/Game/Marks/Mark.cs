/*
 * Base for board pieces. Initialize caches components, stores the pools and the collection, loads
 * shared movement thresholds, and starts a repeating CheckMoving poll. CheckMoving compares
 * vertical positions between polls: a drop of at least isMovingThreshold sets isMoving and calls
 * the overridable OnMovingStart, and LengthNoMovingRegistration near-still polls clear it.
 * SetKinematic and the material methods switch physics mode and sprite material.
 */
using UnityEngine;
using RenriLia.Graphics;
using RenriLia.Data;
using RenriLia.Game.LevelGeneration;

namespace RenriLia.Game.Marks
{
	public abstract class Mark : MonoBehaviour {

		public Neighbors neighbors;
		[HideInInspector] public SpriteRenderer spriteRenderer;
		[HideInInspector] public Animator animator;

		protected float lastPositionY;
		protected ObjectsPool subMarksPool;
        protected ObjectsPool placeHoldersPool;								// Передается после инциализации
		protected MarkCollection markCollection;
		private Collider2D selfCollider;
		protected Rigidbody2D rgbody2d;
		[HideInInspector] public Transform thisTransform;
		[HideInInspector] public Transform spriteTransform;

        public bool isMoving { get; protected set; }
        /// <summary>
        /// Comparing squared speed with 10 means a speed above about 3.16 units per second.
        /// </summary>
        public bool IsSpeedGreaterThreshold { get { return rgbody2d.velocity.sqrMagnitude > 10f; } }
		public bool isAbleToMakeInvertSub { get; set; }
        public bool isStatic { get; set; }
        public bool isChained { get; set; }
		public bool isCustomized { get; protected set; } 
		public static float isMovingThreshold;

        /// <summary>
        /// Порог коллебаний по Y за один кадр  для определения движения марки
        /// </summary>
        public static float isNoMovingThreshold;

        /// <summary>
        /// Количество кадров, в течении которых разница координат по Y должна быть меньше isNoMovingThreshold
        /// </summary>
        public static int LengthNoMovingRegistration;

        /// <summary>
        /// Счётчик кадров в течении которых наблюдается незначительный сдвиг по Y
        /// </summary>
        private int frameCounter;




        public virtual void Initialize(MarkCollection markCollection, ObjectsPool subMarksPool, ObjectsPool placeHoldersPool, 
			System.Collections.Generic.List<int> filteredSimpleTypeList, int[] probabilityModifiers, bool[] iceList)
		{
			selfCollider = GetComponent<Collider2D>();
			rgbody2d = GetComponent<Rigidbody2D>();
			animator = GetComponent<Animator>();
			thisTransform = transform;
			// If several children are named "Sprite", the last one wins; if none is, reading
			// spriteRenderer.transform below fails.
			SpriteRenderer[] renderer = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
			foreach (var r in renderer)
			{
				if (r.gameObject.name == "Sprite")
				{
					spriteRenderer = r;
				}
			}
			spriteTransform = spriteRenderer.transform;
			lastPositionY = thisTransform.position.y;
			this.subMarksPool = subMarksPool;
			this.markCollection = markCollection;
            this.placeHoldersPool = placeHoldersPool;

            // The shared static thresholds are loaded by the first mark to initialize, detected by
            // LengthNoMovingRegistration still being 0; if that setting is itself 0, every mark
            // reloads them.
            if (LengthNoMovingRegistration == 0)
            {
                isMovingThreshold = DataManager.instance.commonSettings.isMovingThreshold;
                isNoMovingThreshold = DataManager.instance.commonSettings.isNoMovingThreshold;
                LengthNoMovingRegistration = DataManager.instance.commonSettings.LengthNoMovingRegistration;
            }
			// The method is invoked by its name string, so renaming CheckMoving stops the polling
			// without a compile error.
			InvokeRepeating("CheckMoving", 0, DataManager.instance.commonSettings.MarkChecksPeriod);
		}

		private void CheckMoving() 
		{
			if (!isMoving)
			{
				// Only a downward move starts movement, e.g. with a threshold of 0.05, falling
				// from 3.0 to 2.9 gives 0.1 and starts it.
				if ((lastPositionY - thisTransform.position.y) >= isMovingThreshold)
				{
					isMoving = true;
					OnMovingStart(lastPositionY);
				}
			}
			else
			{
				// Stopping uses the absolute change, so small moves in either direction count as
				// still.
				if (Mathf.Abs(lastPositionY - thisTransform.position.y) < isNoMovingThreshold)
				{
					// frameCounter counts polls and is reset only when movement ends, so still
					// polls add up even when larger moves come between them.
					if (++frameCounter == LengthNoMovingRegistration)
					{
						isMoving = false;
						frameCounter = 0;
					}
				}
			}
			// Updated on every poll, so each comparison is between two successive polls.
			lastPositionY = thisTransform.position.y;
		}

		protected virtual void OnMovingStart(float lastPosY){}

        public void SetKinematic(bool value)
        {
			// Does nothing until Initialize has cached the Rigidbody2D.
			if (rgbody2d != null)
			{
                rgbody2d.velocity = Vector2.zero;
                rgbody2d.isKinematic = value;
                // A kinematic mark also gets a trigger collider, so it passes through other bodies
                // without a physical collision response.
                selfCollider.isTrigger = value;
			}
        }

        public void SetFullMaterial()
        {
            spriteRenderer.material = MaterialManager.GetFullMaterial();
        }

        public void SetHorizontalHidingMaterial(float xPos, bool hideFromRight)
        {
            spriteRenderer.material = MaterialManager.GetHorizontalMaterial(xPos, hideFromRight);
        }
    }
}
