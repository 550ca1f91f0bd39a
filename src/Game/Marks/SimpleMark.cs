using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using RenriLia.Data;
using RenriLia.Sounds;
using RenriLia.Game.Combinations;
using RenriLia.Game.LevelGeneration;
using RenriLia.ScoreSystem;
using RenriLia.Services;
using RenriLia.Graphics;
using RenriLia.Debug;

namespace RenriLia.Game.Marks
{
	public class SimpleMark : Mark, IDieable, ISwapable
	{
		#region static fields

		private static readonly int
			triggerIdle
				= Animator.StringToHash("Idle"),
			triggerExtraSize
				= Animator.StringToHash("ExtraSize"),
			triggerPingPongSize
				= Animator.StringToHash("PingPongSize"),
			triggerPingPongSizeForSimple
				= Animator.StringToHash("PingPongSizeForSimple"),
			triggerDie
				= Animator.StringToHash("Die"),
			triggerFodderSize1
				= Animator.StringToHash("FodderSize1"),
			triggerFodderSize2
				= Animator.StringToHash("FodderSize2"),
			triggerFodderSize3
				= Animator.StringToHash("FodderSize3"),
			triggerLoopPingPongSize
				= Animator.StringToHash("LoopPingPongSize"),
			triggerLoop_V_PingPongSize
				= Animator.StringToHash("Loop_V_PingPongSize"),
			triggerLoop_H_PingPongSize
				= Animator.StringToHash("Loop_H_PingPongSize"),
			triggerLoop_VH_PingPongSize
				= Animator.StringToHash("Loop_VH_PingPongSize");

		/// <summary>
		/// Смещение вниз от центра клетки, по которому ищется точка слайда
		/// </summary>
		private static float slidePointShift = 0.2644f;

		/// <summary>
		/// Фишки, которые будут использоваться при появлении на поле новых фишек
		/// </summary>
		private static List<int> filteredSimpleTypeList = null;

		/// <summary>
		/// Массив с вероятностями (в процентах), с которым может появиться фишка определенного типа на поле
		/// </summary>
		private static int[] probabilityModifiers = null;

		private static bool[] icelist;

		private static float bubbleFlyingSpeed;

		private static bool useProbabilityModifiers
			= false;

		private static Material[] partMaterials = null;

		private SimpleMark simpleNeighbor;

		public SimpleMarkType type;

		public ExtraMarkType extraType;

		public ExtraMarkType nextExtraType;

		/// <summary>
		/// Разбита ли уже эта метка
		/// </summary>
		public bool isBeaten = false;

		/// <summary>
		/// Генерирует ли эта фишка область
		/// </summary>
		public bool subGeneratingMark = false;

		/// <summary>
		/// Может ли эта метка быть изменена временно
		/// </summary>
		public bool isTemporarilyChangeable = false;

		public bool
			isReadyToBreak; // флаг используется для анимации разбивания лопнувшей цепи (мигания)

		/// <summary>
		/// Прогрессивный уровень роста фишки
		/// </summary>
		public static int
			growingMaxLevel = 4;

		public bool extraAble = true;

		public bool subDeletableMark = true;

		public int lifes = 1;

		public int growingLevel = 1;

		#endregion

		#region non-static fields

		protected SpriteRenderer
			countRenderer; //если фишку нужно разбить несколько раз (например, ящик), то отображает, сколько ударов еще нужно для её разбивания

		protected SpriteRenderer
			chainSpriteRenderer; //спрайт для цепи - для дополнительного подсвечивания, когда цепь нужно разбить

		private GameObject
			selfPlaceHolder = null; //заглушка из-за которой происходит слайд

		private ParticleSystem
			partPS = null; //анимация частиц обломков при соединении фишки

		private ParticleSystemRenderer
			partPSRenderer = null;

		private ParticleSystem
			extraPS = null; //анимация частиц, после соединения экстра-фигуры

		private ParticleSystem
			lightPS = null; //анимация частиц, после соединения экстра-фигуры

		/// <summary>
		/// Высота клетки, которую занимает одна метка
		/// </summary>
		private static float rowSize;

		private static Vector2 boxSize;

		private int lastSpawnIndex; //указатель на последнюю занятую точку появления фишки на поле

		/// <summary>
		/// Изначальный счетчик фодедра
		/// </summary>
		private int packageFulnessCounter;

		private static int
			LengthFallingRegistration; // если фишка обнаружена в состоянии падения spawmPosition раз, то она считается двигающейся

		private static float beatHeight;
		private static float rowSizeHalf;
		private static float rowSizeSmall;
		private static float rowSizeLarge;

		private int
			movingCounter; // если фишка обнаружена в состоянии падения spawmPosition раз, то она считается двигающейся

		private float fallingStartHeight;

		private bool
			hasDiedNow; // флаг, указывающий, что эта метка только что умерла и её нужно переместить в случайное место

		/// <summary>
		/// КОСТЫЛЬ
		/// </summary>
		public GameObject selfSlidePoint;

		public Vector2 AimPoint;

		/// <summary>
		/// Показывает, содержит ли текущий уровень области. Устанавливается при генерации уровня и действует до перезагрузки уровня. <para />
		/// Если данное поле ложно, то проверки наличия области у фишки всегда возвращают false
		/// </summary>
		public static bool levelContainsSubMarks = false;

		/// <summary>
		/// Содержит ли уровень стены
		/// </summary>
		public static bool levelContainsWalls = false;

		public int costInPoints { get; set; }

		/// <summary>
		/// Возвращает тип области, расположенный поверх этой фишки. Если фишка не содержит области - возвращает SimpleMarkType.None
		/// </summary>
		public SimpleMarkType subType {
			get {
				Collider2D
					subCollider;

				if (HasSub(out subCollider)) {
					return subCollider.GetComponent<SubMark>().type;
				}

				return SimpleMarkType.None;
			}
		}

		public bool isHot { get; set; }

		//флаг, указывающий, была ли вызвана анимация увеличения размеров
		public bool isExtraHot { get; set; }

		public bool isFalling { get; set; }

		public bool isFallingLast { get; set; }

		/// <summary>
		/// Может ли фишка быть взорвана? (она может либо быть горячей, без возможности её разбить, либо не быть горячей и разбиться может на любой стадии)
		/// </summary>
		public bool canDestroyedNow {
			get {
				return (extraType == ExtraMarkType.None) || (isHot == false);
			}
		}

		public int ExtraLivesCount = 1;

		public bool isCheckingSlideProbability { get; private set; }

		public bool isDying { get; private set; }

		public bool isMakingSlide { get; private set; }

		public bool isSliding { get; private set; }

		//Можно ли использовать для замены
		public bool isChangeAble {
			get {
				return
					extraType == ExtraMarkType.None
					&& ((!isBlockType) || isBreakable || isBox)
					&& filteredSimpleTypeList.Contains((int)type);
			}
		}

		public bool isSwaping { get; set; }

		public bool isBlockType {
			get {
				return isChained || isNotMatchable;
			}
		}

		public bool isNotMatchable {
			get {
				return isBox || type == SimpleMarkType.TimeMark || isBreakable || isPackage || isBubbled
					|| isGrowing;
			}
		}

		public bool isBox {
			get {
				return type == SimpleMarkType.LightBox || type == SimpleMarkType.Box;
			}
		}

		public bool isInteractive {
			get {
				return (!isChained) && (!isPackage) && (!isBubbled);
			}
		}

		public bool isNotFullPackage {
			get {
				return isPackage && packageFulnessCounter > 1;
			}
		}

		/// <summary>
		/// Возвращает true, если фишка файл
		/// </summary>
		public bool isPackage {
			get {
				return type == SimpleMarkType.Fodder;
			}
		}

		/// <summary>
		/// Возвращает true, если фишка требует большего кол-во ударов для разбивания (например, ящик)
		/// </summary>
		public bool isLongLife {
			get {
				return type == SimpleMarkType.Box;
			}
		}

		/// <summary>
		/// Возвращает true, если фишка должна постоянно увеличиваться в размерах
		/// </summary>
		public bool isGrowing {
			get {
				return type == SimpleMarkType.Cake;
			}
		}

		/// <summary>
		/// Возвращает true, если фишку нельзя разбить без разбивания стекла
		/// </summary>
		public bool isBreakable { get; set; }

		/// <summary>
		/// Возвращает true, если фишка внутри пузыря
		/// </summary>
		public bool isBubbled { get; set; }

		public bool isDieByExtra { get { return !isBreakable && !isBubbled && !isGrowing; } }

		//флаги, которые устанавливаются, если для успешного запуска анимации разбитие меток необходимо запустить одну из анимаций
		public bool needLightPSPlay { get; set; }

		public bool needExtraPSPlay { get; set; }

		public bool needBombPSPlay { get; set; }

		public bool isExtraAble {
			get {
				return ExtraAbleType(type) && !isBreakable && !isBubbled;
			}
		}

		public bool isApplyForBombBonus {
			get {
				return !isChained && !isPackage && !isBubbled && !isBreakable && !isGrowing
					&& !(extraType == ExtraMarkType.RenriLia);
			}
		}

		public bool isApplyForRenriLiaBonus {
			get {
				return (!isBlockType) || isChained;
			}
		}

		public bool isApplyForPawBonus {
			get {
				return (extraType != ExtraMarkType.RenriLia || isChained) && (!isBubbled && !isBreakable) && !isGrowing;
			}
		}

		#endregion

		#region monos

		//Это нужно для того, чтобы можно было получить элемент массива, независимо от того, есть он там или нет.
		//Если из фишки нужно только получить значение, а фишки нет, то нужно вызывать DummySimpleMark.field или что-то аналогичное
		public static SimpleMark DummySimpleMark { get { return new SimpleMark(); } }

		public override void Initialize(MarkCollection markCollection, ObjectsPool subMarksPool,
			ObjectsPool placeHoldersPool, List<int> filteredSimpleTypeList, int[] probabilityModifiers, bool[] icelist)
		{
			FindParticleSystems();

			base.Initialize(markCollection, subMarksPool, placeHoldersPool, filteredSimpleTypeList, probabilityModifiers,
				icelist);

			neighbors = new Neighbors(this);

			foreach (SpriteRenderer renderer in gameObject.GetComponentsInChildren<SpriteRenderer>(true)) {
				if (renderer.name == "numberSprite") {
					countRenderer = renderer;
				}

				if (renderer.name == "chainSprite") {
					chainSpriteRenderer = renderer;
				}
			}

			costInPoints = DataManager.instance.commonSettings.DefaultSimpleMarkCost;

			packageFulnessCounter = DataManager.instance.commonSettings.FodderLifesCount;

			// The shared static settings are filled only while filteredSimpleTypeList is null, so
			// only the first mark to initialise sets them. OnDestroy clears the list, which makes
			// the next Initialize read the settings again.
			if (SimpleMark.filteredSimpleTypeList == null) {
				rowSize = DataManager.instance.rowSize;

				LengthFallingRegistration
					= DataManager.instance.commonSettings.LengthFallingRegistration;

				beatHeight = DataManager.instance.commonSettings.beatHeightMultiplier * DataManager.instance.rowSize;

				rowSizeHalf = rowSize * 0.5f;
				rowSizeSmall = rowSize * 0.4f;
				rowSizeLarge = rowSize * 1.2f;

				boxSize = new Vector2(rowSize, rowSize);

				SimpleMark.filteredSimpleTypeList = filteredSimpleTypeList;

				SimpleMark.probabilityModifiers = probabilityModifiers;

				SimpleMark.icelist = icelist; //для проверки на лёд

				bubbleFlyingSpeed = DataManager.instance.commonSettings.bubbleFlyingSpeed;

				// Weighted spawning is switched on only if some modifier is below 100. When every
				// modifier is 100 or more, SetRandomType skips the rejection loop completely.
				for (int i = 0; i < probabilityModifiers.Length; i++) {
					if (probabilityModifiers[i] < 100) {
						useProbabilityModifiers = true;
						break;
					}
				}
			}

			// This line sits outside the first-time guard, so it runs for every mark and every
			// mark overwrites the shared static array.
			partMaterials = SpritesManager.GetPartMaterials();

			lastSpawnIndex = 0;

			// The half-period first delay places the falling check half a period after
			// initialisation. From then on it repeats once every MarkChecksPeriod.
			InvokeRepeating("CheckFalling", DataManager.instance.commonSettings.MarkChecksPeriod * 0.5f,
				DataManager.instance.commonSettings.MarkChecksPeriod);
		}

		private void FindParticleSystems()
		{
			foreach (ParticleSystem particlesystem in GetComponentsInChildren<ParticleSystem>()) {
				if (particlesystem.name == "PartPS") {
					partPS = particlesystem;
					partPSRenderer = partPS.GetComponent<ParticleSystemRenderer>();
				} else if (particlesystem.name == "ExtraPS") {
					extraPS = particlesystem;
				} else if (particlesystem.name == "LightPS") {
					lightPS = particlesystem;
				}
			}
		}

		private void CheckFalling()
		{
			if (isMoving == false)
				movingCounter = 0;
			if ((isMoving == false) || isSwaping || isFalling) {
				return;
			}

			// A mark counts as falling only after LengthFallingRegistration checks in a row find
			// it moving; a check that finds it still resets the counter. Example: with a period of
			// 0.1 and a length of 3, a mark that keeps moving is flagged about 0.25 s after the
			// first check.
			if ((movingCounter += 1) >= LengthFallingRegistration) {
				movingCounter = 0;
				isFalling = true;
				Vector2 pointBelow
					= new Vector2(thisTransform.position.x, thisTransform.position.y - rowSize);
				//если фишка по прежнему или уже падает, и под ней нет ни одной точки, то считаем эту фишку последней, которая падает
				Collider2D
					col = Physics2D.OverlapPoint(pointBelow, LayerMasks.markLayer);
				// No mark one row below means this is the lowest falling mark in its column.
				// OnCollisionEnter2D uses that flag to measure the length of the fall.
				if (!col) {
					isFallingLast = true;
				}
			}
		}

		protected override void OnMovingStart(float lastPosY)
		{
			fallingStartHeight = lastPosY;
		}

		#endregion

		#region animations

		public void ResetSpritePosition()
		{
			spriteTransform.localPosition = Vector3.zero;
		}

		public void ResetAnimationToExtraSize()
		{
			animator.ResetTrigger(triggerIdle);
			animator.ResetTrigger(triggerDie);
			animator.ResetTrigger(triggerPingPongSizeForSimple);

			animator.SetTrigger(triggerExtraSize);

			//если фишка не является комбо фишкой есть возможность, что фишка должна пульсировать
			if (!isChained) {
				//хардкод комбо фишек - бомба аннигилятор
				if (extraType == ExtraMarkType.Bomb) {
					animator.SetTrigger(triggerLoopPingPongSize);
				} else if (extraType == ExtraMarkType.VerticalExploder) {
					animator.SetTrigger(triggerLoop_V_PingPongSize);
				} else if (extraType == ExtraMarkType.HorizontalExploder) {
					animator.SetTrigger(triggerLoop_H_PingPongSize);
				} else if (extraType == ExtraMarkType.BothExploder) {
					animator.SetTrigger(triggerLoop_VH_PingPongSize);
				}
			}
		}

		public void ResetAnimationToIdle()
		{
			animator.ResetTrigger(triggerDie);
			animator.ResetTrigger(triggerExtraSize);
			animator.ResetTrigger(triggerPingPongSizeForSimple);

			animator.ResetTrigger(triggerLoopPingPongSize);
			animator.ResetTrigger(triggerLoop_V_PingPongSize);
			animator.ResetTrigger(triggerLoop_H_PingPongSize);
			animator.ResetTrigger(triggerLoop_VH_PingPongSize);

			animator.SetTrigger(triggerIdle);
		}

		public void ResetAnimationToFodder(int value)
		{
			// Only values 0, 1 and 2 have an animation. Any other value leaves the animator as it
			// is.
			switch (value) {
				case 0:
					animator.SetTrigger(triggerFodderSize3);
					break;
				case 1:
					animator.SetTrigger(triggerFodderSize2);
					break;
				case 2:
					animator.SetTrigger(triggerFodderSize1);
					break;
			}
		}

		public IEnumerator PingPongSizeAnimate(int count)
		{
			// The sprite is raised by one sorting step while it pulses and lowered again at the
			// end. If the coroutine is stopped part way, the sprite stays one step higher.
			++spriteRenderer.sortingOrder;

			while (count-- > 0) {
				animator.ResetTrigger(triggerExtraSize);
				animator.ResetTrigger(triggerIdle);

				if (extraType != ExtraMarkType.None) {
					animator.SetTrigger(triggerPingPongSize);
				} else {
					animator.SetTrigger(triggerPingPongSizeForSimple);
				}

				yield return WaitInstructions.WaitPingPongAnimate;
			}

			// After its last pulse a bomb goes back to its looping pulse. Other extra types stay
			// in whatever state the last trigger left them.
			if (extraType == ExtraMarkType.Bomb) {
				animator.ResetTrigger(triggerPingPongSizeForSimple);
				animator.SetTrigger(triggerLoopPingPongSize);
			}

			--spriteRenderer.sortingOrder;
		}

		/// <summary>
		/// Запускает анимацию разбивания метки
		/// </summary>
		private IEnumerator DieAnimation()
		{
			PlayDieEffect();
			animator.SetTrigger(triggerDie);

			yield return WaitInstructions.WaitDieAnimation;
		}

		#endregion

		#region set methods

		/// <summary>
		/// Устанавливает тип экстра фишки
		/// </summary>
		/// <param name="extraType">Тип экстра-фишки</param>
		/// <param name="changeSprite">Нужно ли менять спрайт у основания фишки?</param>
		public void SetExtraType(ExtraMarkType extraType, bool changeSprite = true, bool eventTookExtra = false)
		{
			// Setting an extra type raises the sorting order so extra pieces draw above ordinary
			// ones, and it also sets the extra cost. Setting None is effective only when the mark
			// currently has an extra, and then it restores the base sprite, cost and order.
			if (extraType != ExtraMarkType.None) {
				//если установлен тип экстра-фишки - повышает её среди всех остальных фишек, отдает приоритет для уничтожения и проигрывает соответствующую анимацию
				this.extraType = extraType;

				if (changeSprite && (spriteRenderer != null)) {
					spriteRenderer.sprite
						= SpritesManager.SpriteFromType(type, extraType);

					ResetAnimationToExtraSize();
				}

				//задаем классно-определенную фишку экстра (или любую другую)
				costInPoints = DataManager.instance.commonSettings.DefaultExtraSimpleMarkCost;

				if (spriteRenderer != null) {
					spriteRenderer.sortingOrder = 2;
				}

				if (chainSpriteRenderer != null) {
					chainSpriteRenderer.sortingOrder = 3;
				}

				// Becoming a RenriLia extra also changes the base type to Special. TypeIsSame
				// never matches Special, so the mark leaves normal matching.
				if (extraType == ExtraMarkType.RenriLia) {
					type = SimpleMarkType.Special;
				}
			} else if (this.extraType != ExtraMarkType.None) {
				//если удаляется тип экстра-фишки - все сбрасываем до дефолтного
				if (changeSprite == true) {
					spriteRenderer.sprite
						= SpritesManager.SpriteFromType(type);
				}

				//задаем классно-определенную фишку обычную (или любую другую)
				costInPoints = DataManager.instance.commonSettings.DefaultSimpleMarkCost;

				this.extraType = extraType;

				ResetAnimationToIdle();

				// This branch touches both renderers without a null check, unlike the branch
				// above, so it assumes both renderers exist.
				spriteRenderer.sortingOrder = 0;

				chainSpriteRenderer.sortingOrder = 1;
			}
		}

		#endregion

		/// <summary>
		/// Количество жизней фишки (изначально 1)
		/// </summary>
		private void SetExtraLivesCount(int value)
		{
			ExtraLivesCount = value;

			if (countRenderer != null) {
				if (value > 1) {
					countRenderer.enabled = true;
					countRenderer.sprite = Resources.Load<Sprite>("count" + value);
				} else {
					countRenderer.enabled = false;
				}
			}
		}

		public void CalculateExtraLivesCount()
		{
			SetExtraLivesCount(1);
		}

		#region extra

		/// <summary>
		/// Собирает фишки, которые разбивает эта экстра-фишка, и сбрасывает её экстра-тип
		/// </summary>
		public Combination GetExtraCombination(SimpleMarkType combinationMarksType)
		{
			Combination
				combination = new Combination();

			switch (extraType) {
				case ExtraMarkType.VerticalExploder:
				case ExtraMarkType.HorizontalExploder:
				case ExtraMarkType.VerticalExploderWide:
				case ExtraMarkType.HorizontalExploderWide:
					UseExtraExploderBox(combination);
					break;
				case ExtraMarkType.BothExploder:
				case ExtraMarkType.BothExploderWide:
				case ExtraMarkType.BothExploderWideV:
				case ExtraMarkType.BothExploderWideH:
					UseExtraExploderBox(combination);
					break;
				case ExtraMarkType.SuperExploder:
					Level.level.combinationFinder.effectManager.PlayTextEffect(TextEffectType.WonderPurr);
					UseSuperExploder(combination);
					break;
				case ExtraMarkType.BothExploderAngled:
					UseSuperExploder(combination);
					break;
				case ExtraMarkType.Bomb:
				case ExtraMarkType.SuperBomb:
					if (extraType == ExtraMarkType.SuperBomb) {
						EffectManager
							.instance.ShowMarkEffect(thisTransform.position, MarkEffectType.SuperBombDestroy);
					}

					UseExtraBombBox(combination);

					// Bomb uses are counted across sessions in PlayerPrefs. The achievement opens
					// only when the count equals the target exactly, which happens once.
					PlayerPrefs.SetInt("BombUsedCount", PlayerPrefs.GetInt("BombUsedCount", 0) + 1);

					if (PlayerPrefs.GetInt("BombUsedCount") == AchievementsSystem.instance.settings.BombUsedCount) {
						AchievementsSystem.instance.OpenAchievement(AchievementType.BombUsed);
					}
					break;
				case ExtraMarkType.RenriLia:
					UseExtraAngel(combinationMarksType, combination);
					break;
			}

			// The extra type is cleared after the area is gathered, so the same extra can never go
			// off twice.
			extraType = ExtraMarkType.None;

			return combination;
		}

		private void UseExtraBombBox(Combination outCombination)
		{
			needBombPSPlay = true;
			needLightPSPlay = true;

			SoundSystem.instance.PlaySound(Sound.UseBomb);

			List<Vector4>
				areas = DirectionMethods.AreasFromExtraType(extraType, thisTransform.position, rowSize);

			for (int i = 0; i < areas.Count; ++i) {
				Vector4
					area = areas[i];

				Vector2
					pointA = new Vector2(area.x, area.y),
					pointB = new Vector2(area.z, area.w);

				// Only colliders whose Z value lies between -1 and 1 are collected.
				foreach (Collider2D collider in Physics2D.OverlapAreaAll(pointA, pointB, LayerMasks.markLayer, -1f, 1f)) {
					SimpleMark
						mark = collider.GetComponent<SimpleMark>();

					if (!ReferenceEquals(mark, null)) {
						outCombination.AddByExtra(mark);
						mark.needLightPSPlay = true;
					}
				}
			}
		}

		private void UseSuperExploder(Combination outCombination)
		{
			needExtraPSPlay = true;
			needLightPSPlay = true;

			SoundSystem.instance.PlaySound(Sound.UseExploder);

			foreach (Direction direction in DirectionMethods.ArrayFromExtraType(extraType)) {
				Vector2
					step = DirectionMethods.ToVector(direction);

				Vector2
					point = thisTransform.position;

				point += step * rowSize;

				Collider2D
					col = Physics2D.OverlapPoint(point, LayerMasks.markLayer);

				// The ray walks from the mark outward in each direction. It stops at fixed world
				// bounds: an absolute X below 3.15, and a Y between -4.3 and 1.6.
				while (Mathf.Abs(point.x) < 3.15f && point.y < 1.6f && point.y > -4.3f) {
					if (!ReferenceEquals(col, null)) {
						SimpleMark
							mark = col.GetComponent<SimpleMark>();

						if (!ReferenceEquals(mark, null)) {
							outCombination.AddByExtra(mark);
							mark.needExtraPSPlay = true;
							mark.needLightPSPlay = true;
						}
					}

					point += step * rowSize;
					col = Physics2D.OverlapPoint(point, LayerMasks.markLayer);
				}
			}
		}

		private void UseExtraExploderBox(Combination outCombination)
		{
			needExtraPSPlay = true;
			needLightPSPlay = true;

			SoundSystem.instance.PlaySound(Sound.UseExploder);

			List<Vector4>
				areas = DirectionMethods.AreasFromExtraType(extraType, thisTransform.position, rowSize);

			for (int i = 0; i < areas.Count; ++i) {
				Vector4
					area = areas[i];

				Vector2
					pointA = new Vector2(area.x, area.y),
					pointB = new Vector2(area.z, area.w);

				foreach (Collider2D collider in Physics2D.OverlapAreaAll(pointA, pointB, LayerMasks.markLayer, -1f, 1f)) {
					SimpleMark
						mark = collider.GetComponent<SimpleMark>();

					if (!ReferenceEquals(mark, null)) {
						outCombination.AddByExtra(mark);
						mark.needExtraPSPlay = true;
						mark.needLightPSPlay = true;
					}
				}
			}
		}

		private void UseExtraAngel(SimpleMarkType combinationMarksType, Combination outCombination)
		{
			needLightPSPlay = true;

			SoundSystem.instance.PlaySoundUnscaled(Sound.UseAngel);

			// Every mark of the combination type that accepts the RenriLia bonus is added,
			// anywhere on the board, not just marks near this one.
			foreach (SimpleMark mark in markCollection.AllMarksOfType(combinationMarksType, m => m.isApplyForRenriLiaBonus)) {
				outCombination.AddByExtra(mark);
				mark.needLightPSPlay = true;

				EffectManager
					.instance.ShowMarkEffect(mark.thisTransform.position, MarkEffectType.RenriLiaBonus);
			}
		}

		private void UseExtraBomb(Combination outCombination)
		{
			needBombPSPlay = true;

			SimpleMark
				up = neighbors.Up,
				bottom = neighbors.Bottom,
				left = neighbors.Left,
				right = neighbors.Right;

			SoundSystem.instance.PlaySound(Sound.UseBomb);

			if (!ReferenceEquals(up, null)) {
				outCombination.AddByExtra(up);
				// Diagonal neighbours are added through the orthogonal ones and may be null.
				// Corners can be reached from two sides, so AddByExtra must accept null marks and
				// repeated marks.
				outCombination.AddByExtra(up.neighbors.Left);
				outCombination.AddByExtra(up.neighbors.Right);

				if (extraType == ExtraMarkType.SuperBomb) {
					outCombination.AddByExtra(up.neighbors.Up);

					if (!ReferenceEquals(up.neighbors.Left, null)) {
						outCombination.AddByExtra(up.neighbors.Left.neighbors.Up);
					}

					if (!ReferenceEquals(up.neighbors.Right, null)) {
						outCombination.AddByExtra(up.neighbors.Right.neighbors.Up);
					}
				}
			}

			if (!ReferenceEquals(bottom, null)) {
				outCombination.AddByExtra(bottom);
				outCombination.AddByExtra(bottom.neighbors.Left);
				outCombination.AddByExtra(bottom.neighbors.Right);

				if (extraType == ExtraMarkType.SuperBomb) {
					outCombination.AddByExtra(bottom.neighbors.Bottom);

					if (!ReferenceEquals(bottom.neighbors.Left, null)) {
						outCombination.AddByExtra(bottom.neighbors.Left.neighbors.Bottom);
					}

					if (!ReferenceEquals(bottom.neighbors.Right, null)) {
						outCombination.AddByExtra(bottom.neighbors.Right.neighbors.Bottom);
					}
				}
			}

			if (!ReferenceEquals(right, null)) {
				outCombination.AddByExtra(right);
				outCombination.AddByExtra(right.neighbors.Up);
				outCombination.AddByExtra(right.neighbors.Bottom);

				if (extraType == ExtraMarkType.SuperBomb) {
					outCombination.AddByExtra(right.neighbors.Right);

					if (!ReferenceEquals(right.neighbors.Up, null)) {
						outCombination.AddByExtra(right.neighbors.Up.neighbors.Right);
					}

					if (!ReferenceEquals(right.neighbors.Bottom, null)) {
						outCombination.AddByExtra(right.neighbors.Bottom.neighbors.Right);
					}
				}
			}

			if (!ReferenceEquals(left, null)) {
				outCombination.AddByExtra(left);
				outCombination.AddByExtra(left.neighbors.Up);
				outCombination.AddByExtra(left.neighbors.Bottom);

				if (extraType == ExtraMarkType.SuperBomb) {
					outCombination.AddByExtra(left.neighbors.Left);

					if (!ReferenceEquals(left.neighbors.Up, null)) {
						outCombination.AddByExtra(left.neighbors.Up.neighbors.Left);
					}

					if (!ReferenceEquals(left.neighbors.Bottom, null)) {
						outCombination.AddByExtra(left.neighbors.Bottom.neighbors.Left);
					}
				}
			}

			// Every collected mark, this one included if it was added, gets the light effect flag.
			foreach (SimpleMark mark in outCombination) {
				mark.needLightPSPlay = true;
			}
		}

		#endregion

		/// <summary>
		/// Устанавливает следующий экстра-тип, если он задан. Возвращает true, если фишка стала экстра-фишкой вместо разбивания
		/// </summary>
		private bool SetNextExtraType()
		{
			if (nextExtraType != ExtraMarkType.None) {
				SetExtraType(nextExtraType, true, true);
				nextExtraType = ExtraMarkType.None;

				isDying = false;
				isHot = false;
				isExtraHot = false;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Запускает анимаацию роста прогрессивной фишки
		/// </summary>
		public void StartGrowing(SimpleMark otherMark, ref bool markIsReadyToDie)
		{
			// Levels add up. Example: with a maximum of 4, merging level 3 into level 2 gives 5,
			// which is over the limit, so markIsReadyToDie is set and the other mark shows the top
			// cake sprite.
			growingLevel += otherMark.growingLevel;

			if (growingLevel > growingMaxLevel) {
				markIsReadyToDie = true;
				otherMark.spriteRenderer.sprite
					= SpritesManager.CakeSprite(growingMaxLevel);
			} else {
				StartCoroutine(PingPongSizeAnimate(1));

				spriteRenderer.sprite
					= SpritesManager.CakeSprite(growingLevel);
			}
		}

		/// <summary>
		/// Проверяет возможность добавления соседей
		/// </summary>
		public void AddSameTypeNeighbors(ref Combination combination)
		{
			foreach (SimpleMark neighbor in neighbors) {
				simpleNeighbor = neighbor;

				//слева фишка такой же и комбинируется, и ни одной фишки в столбце из комбинации найденной не было
				if (TypeIsSameAndMatchable(simpleNeighbor) && !combination.Contains(neighbor)) {
					combination.Add(neighbor);

					simpleNeighbor.AddSameTypeNeighbors(ref combination);
				}
			}
		}

		//Проверяет, совпадает ли сосед с соседом этой фишки, находящийся по переданной стороне с определенной стороны от этого соседа
		public bool NeighborIsSameAndMatchable(Direction direction)
		{
			SimpleMark
				focusMark = neighbors.FromDirection(direction);

			return TypeIsSameAndMatchable(focusMark);
		}

		public bool NeighborIsSame(Direction direction)
		{
			SimpleMark
				focusMark = neighbors.FromDirection(direction);

			return TypeIsSame(focusMark);
		}

		/// <summary>
		/// Проверяет, совпадает ли по типу и комбинируется переданная фишка с этой фишкой
		/// </summary>
		/// <param name="mark"></param>
		/// <returns></returns>
		public bool TypeIsSameAndMatchable(SimpleMark mark)
		{
			if (ReferenceEquals(mark, null)) {
				return false;
			}

			return TypeIsSame(mark) && !isNotMatchable && !mark.isNotMatchable;
		}

		public bool TypeIsSame(SimpleMark mark)
		{
			if (ReferenceEquals(mark, null)) {
				return false;
			}

			// Special never matches anything, not even another Special.
			return type == mark.type && (type != SimpleMarkType.Special);
		}

		public bool TwoNeighborsIsSame(Direction direction)
		{
			SimpleMark
				focusMark = neighbors.FromDirection(direction);

			return TypeIsSameAndMatchable(focusMark) && focusMark.NeighborIsSameAndMatchable(direction);
		}

		public bool TwoSideNeighborsIsSame(Direction direction)
		{
			return NeighborIsSameAndMatchable(direction) && NeighborIsSameAndMatchable(DirectionMethods.Inverse(direction));
		}

		/// <summary>
		/// Поиск фишек в двух соседних клетках, которые могут принадлежать комбинации
		/// </summary>
		public Combination GetNearMarksOfType(params SimpleMarkType[] findTypes)
		{
			Combination
				combination = new Combination();

			for (int i = 0; i < DirectionMethods.All().Length; ++i) {
				Direction
					direction = DirectionMethods.All()[i];

				SimpleMark
					neighbor = neighbors.FromDirection(direction);

				if (neighbor != null) {
					for (int j = 0; j < findTypes.Length; ++j) {
						if ((neighbor.type == findTypes[j])) {
							combination.Add(neighbor);
						}
					}
				}
			}

			return combination;
		}

		public bool AdjacentByRowTo(SimpleMark otherMark)
		{
			float
				delta = Mathf.Abs(otherMark.thisTransform.position.y - thisTransform.position.y);

			// Neighbour by row means a vertical gap of 0.9 to 1.1 rows. Example: with a rowSize of
			// 0.7, the gap must be between 0.63 and 0.77.
			return delta < rowSize * 1.1f && delta > rowSize * 0.9f;
		}

		public List<SimpleMark> GetAllMarksFromRow()
		{
			Vector2
				center = new Vector2(0, thisTransform.position.y);

			// The box spans a fixed width of 6.3 centred on x = 0, so it covers the whole row only
			// for boards inside that width.
			Collider2D[]
				marksOnRow = Physics2D.OverlapBoxAll(center, new Vector2(6.3f, 0.1f), 0f,
					LayerMasks.markLayer);

			List<SimpleMark>
				output = new List<SimpleMark>();

			for (int i = 0; i < marksOnRow.Length; ++i) {
				output.Add(marksOnRow[i].GetComponent<SimpleMark>());
			}

			return output;
		}
		#region dying

		/// <summary>
		/// Запускает разбивание метки
		/// </summary>
		/// <param name="scoreContainer">Объект, в котором необходимо сохранить информацию о сброшенных фишках</param>
		public IEnumerator Die(ScoreContainer scoreContainer, bool ControlNeighborsType = true)
		{
			if (!isDying) {
				if (isLongLife) {
					// A long-life mark, which here means a Box, loses one life per hit and keeps
					// its place until lifes reaches 0. The sprite shows how many lives remain, and
					// the pending particle flags are cleared so later effects do not replay them.
					if (--lifes > 0) {
						spriteRenderer.sprite
							= SpritesManager.SpriteFromType(type, ExtraMarkType.None, false, lifes);

						needBombPSPlay = needExtraPSPlay = false;

						yield break;
					}
				}

				// isDying guards against a second Die call while the death animation is still
				// running. Die checks the flag on entry, so a repeat call does nothing.
				isDying = true;

				// The score is written before the next-extra check. A mark that turns into an
				// extra piece instead of dying is still counted.
				WriteScoreInContainer(scoreContainer);

				if (subGeneratingMark) {
					MakeSub(type);
				}

				// A pending nextExtraType turns this mark into an extra piece in place of dying.
				// SetNextExtraType also clears isDying, so the mark stays on the board.
				if (SetNextExtraType()) {
					yield break;
				}

				yield return StartCoroutine(DieAnimation());

				// After the animation the mark is parked far off the board rather than destroyed,
				// and the same object is reused. hasDiedNow tells FindNewPlace to respawn it
				// later.
				GoToTempPlace();

				ResetSpriteProperties();
				ResetAnimationToIdle();

				ResetMarkProperties();

				// The new type is drawn at random while the mark is still parked off-board. It is
				// not placed until FindNewPlace runs.
				ChangeType(SimpleMarkType.None, ControlNeighborsType, useProbabilityModifiers);

				hasDiedNow = true;
				isDying = false;
			}
		}

		/// <summary>
		/// Перенести метку без создания возле неё заглушки, ничего не ставит на её место
		/// </summary>
		private void GoToTempPlace()
		{
			// The parking spot is far outside the board, so overlap probes on the board never see
			// this mark.
			thisTransform.position = new Vector2(999f, 999f);
		}

		public void MakeInvertSub(ScoreContainer scoreContainer, SimpleMarkType autoSubMarkType)
		{
			if (!isBlockType && isAbleToMakeInvertSub && !HasSub()) {
				MakeSub(autoSubMarkType);

				WriteScoreInContainer(scoreContainer, autoSubMarkType);
			}
		}

		private void ResetSpriteProperties()
		{
			spriteRenderer.sortingOrder = 0;

			ResetSpritePosition();

			spriteRenderer.enabled = true;
		}

		/// <summary>
		/// Проиграть эффекты разбивания. ! пытается запустить анимацию дыма
		/// </summary>
		private void PlayDieEffect()
		{
			EffectManager
				.instance.ShowMarkEffect(thisTransform.position, MarkEffectType.SimpleMarkDestroy);

			//создаем анимацию осколками
			if (isBreakable) {
				DropParticles(PartSystemType.Ice);
			}

			if (type == SimpleMarkType.LightBox) {
				EffectManager
					.instance.ShowMarkEffect(thisTransform.position, MarkEffectType.BoxDestroy);

				DropParticles(PartSystemType.Cartboard);
			} else if (type == SimpleMarkType.Box) {
				EffectManager
					.instance.ShowMarkEffect(thisTransform.position, MarkEffectType.BoxDestroy);

				DropParticles(PartSystemType.Wood);
			}

			if (isBubbled) {
				EffectManager
					.instance.ShowMarkEffect(thisTransform.position, MarkEffectType.BubbleDestroy);
			} else if (needExtraPSPlay) {
				EffectManager
					.instance.ShowMarkEffect(thisTransform.position, MarkEffectType.ExtraExploder);

				needExtraPSPlay = false;
			}
			if (needBombPSPlay) {
				EffectManager
					.instance.ShowMarkEffect(thisTransform.position, MarkEffectType.BombDestroy);

				needBombPSPlay = false;
			}

			if (needLightPSPlay) {
				needLightPSPlay = false;
			}
		}

		private void DropParticles(PartSystemType partSystemType)
		{
			// The particle material is picked by PartSystemType value, so partMaterials needs an
			// entry for every value used.
			partPSRenderer.material = partMaterials[(int)partSystemType];
			partPS.Play();
		}

		private void ResetMarkProperties()
		{
			extraType = ExtraMarkType.None;

			isHot = false;
			isExtraHot = false;

			ExtraLivesCount = 1;

			countRenderer.enabled = false;

			isMoving = true;

			isAbleToMakeInvertSub = false;

			isChained = false;
			if (isStatic) {
				Unstatic();
			}

			isReadyToBreak = false;

			isBreakable = false;

			growingLevel = 1;

			if (isBubbled) //когда разбиваем фишку, которая внутри пузыря, а пузырь не дошел до цели - убираем флаги, которые будут мешать фишки разбиться
			{
				// Gravity is restored here because CheckIsBubbled set it to 0 while the bubble
				// floated.
				rgbody2d.gravityScale = 3f;
				markCollection.DeleteFromBubbleList(this);
				isBubbled = false;
			}

			lifes = 1;
			costInPoints = DataManager.instance.commonSettings.DefaultSimpleMarkCost;
		}

		/// <summary>
		/// Перенести метку в случайное место (если она только что умерла). Необходимо вызывать после того, как фишка упала
		/// </summary>
		public void FindNewPlace()
		{
			// This does something only once per death. The flag is cleared right away, so repeat
			// calls before the next death return early.
			if (!hasDiedNow) {
				return;
			}

			hasDiedNow = false;

			//ищем место, в котором гарантированно есть клетка
			Vector3
				spawnPosition = FindSpawnPoint();

			//получаем первую точку, в которой будет располагаться фишка, а также устанавливаем фишке дефолтное положение

			spriteRenderer.material
				= MaterialManager.GetMaterialFromHeight(spawnPosition.y);

			//передаем в последний аргумент true, если хочется, чтобы появление фишек на уровне всегда было беспорядочным
			FindFreePlaceAbove(spawnPosition, out spawnPosition, false, false);

			// The spawn point is shifted up past any marks stacked there, so the respawned mark
			// lands above the column and falls in from there.
			thisTransform.position = spawnPosition; //новая позиция

			fallingStartHeight = spawnPosition.y;

			rgbody2d.WakeUp();
		}

		#endregion

		private void WriteScoreInContainer(ScoreContainer scoreContainer,
			SimpleMarkType autoType = SimpleMarkType.None)
		{
			if (scoreContainer != null) {
				if (autoType == SimpleMarkType.None) {
					// A growing cake adds no score until its level goes past growingMaxLevel.
					if (isGrowing && growingLevel <= growingMaxLevel) {
						return;
					}

					//если фишка создает область, то хочу, чтобы она НЕ записывалась в счет выполнения задачи. Поэтому пишем 0. Хотя кол-во очков за эту фишку нужно записать
					int
						countForTask = (subGeneratingMark) ? 0 : 1;

					scoreContainer.Add(type, countForTask, costInPoints);
				} else {
					scoreContainer.Add(autoType, 1, 0);
				}
			}
		}

		private Vector3 FindSpawnPoint()
		{
			int
				nowIndex = -1;

			//тип фишки на точке последнего спавна этой фишки
			Vector3
				spawnPosition = Table.spawnPoints[lastSpawnIndex].transform.position;

			//порверка, будет ли вообще создана фишка в точке последнего спавна?
			Vector2
				pointBelowSpawn = new Vector2(spawnPosition.x, spawnPosition.y - rowSize);

			// Spawn points are tried starting from the last one used. Each candidate is tested one
			// row below itself, and lastSpawnIndex is skipped when the scan reaches it.
			while (!RecursiveFindFreePlace(pointBelowSpawn, true, true)) {
				if ((++nowIndex) == lastSpawnIndex) {
					++nowIndex;
				}

				// When every spawn point fails, the loop stops and the last point tried is
				// returned, even though it has no free place.
				if (nowIndex == Table.spawnPoints.Count) {
					break;
				}

				spawnPosition = Table.spawnPoints[nowIndex].transform.position;

				pointBelowSpawn = new Vector2(spawnPosition.x, spawnPosition.y - rowSize);
			}

			// The remembered index changes only when a point other than the last one was chosen.
			// It is never set to Count.
			if (nowIndex != -1 && nowIndex < Table.spawnPoints.Count) {
				lastSpawnIndex = nowIndex;
			}

			return spawnPosition;
		}

		/// <param name="stopIfNotFirst">Искать место выше только если это первая фишка в столбце? (не искать место если фишка не первая в столбце)</param>
		private bool FindFreePlaceAbove(Vector3 point, out Vector3 result, bool stopIfNotFirst = false,
			bool findLast = false)
		{
			Collider2D
				col = Physics2D.OverlapPoint(point, LayerMasks.markLayer);

			// With stopIfNotFirst, an occupied start point returns false and a result of
			// Vector3.zero. Callers must check the return value before using the result.
			if (stopIfNotFirst && (col != null)) {
				result = Vector3.zero;
				return false;
			}

			if (findLast) {
				Collider2D
					cellCol = Physics2D.OverlapPoint(point, LayerMasks.cellLayer);

				// findLast walks up through empty board cells and stops at the highest empty cell
				// that is still on the board. When the step lands on a mark or off the board, the
				// loop steps back down and leaves. Without findLast, the search simply rises past
				// occupied points, with no check against the board's edge.
				while (col == null && cellCol != null) {
					point.y += rowSize;
					col = Physics2D.OverlapPoint(point, LayerMasks.markLayer);
					cellCol = Physics2D.OverlapPoint(point, LayerMasks.cellLayer);

					if (col != null || cellCol == null) {
						point.y -= rowSize;
					}
				}
			} else {
				while (col != null) {
					point.y += rowSize;
					col = Physics2D.OverlapPoint(point, LayerMasks.markLayer);
				}
			}

			result = point;

			return true;
		}

		private void SetRandomType(bool useProbabilityModifiers, List<int> customTypeList)
		{
			List<int>
				typeList = ReferenceEquals(customTypeList, null) ? filteredSimpleTypeList : customTypeList;

			SimpleMarkType
				drawnType = (SimpleMarkType)typeList[UnityEngine.Random.Range(0, typeList.Count)];

			// Rejection sampling: a candidate type survives with probability modifiers[type]/100,
			// so a modifier of 100 always accepts, 50 keeps half the draws and 0 rejects every
			// draw. If every type in the list has modifier 0 and modifiers are in use, this loop
			// never ends.
			while (useProbabilityModifiers && (UnityEngine.Random.Range(0, 100) >= probabilityModifiers[(int)drawnType])) {
				drawnType = (SimpleMarkType)typeList[UnityEngine.Random.Range(0, typeList.Count)];
			}

			type = drawnType;
		}

		/// <summary>
		/// Изменить тип фишки и подстроиться под уже имеющиеся
		/// </summary>
		/// <param name="customType"></param>
		public void ChangeType(SimpleMarkType customType = SimpleMarkType.None, bool ControlNeighborsType = true,
			bool useProbabilityModifiers = true, List<int> customTypeList = null, bool setTemporarilyChangeable = false)
		{
			if (Level.ComboExtraRequest) {
				// The counter goes up on every ChangeType call while a combo request is pending.
				// Only the call whose count equals ComboExtraRequestIndex becomes the combo extra
				// piece, and that call returns before the normal type logic runs.
				if (Level.ComboExtraRequestCounter++ == Level.ComboExtraRequestIndex) {
					SetComboExtraType(useProbabilityModifiers, customTypeList);
					return;
				}
			}

			if (customType == SimpleMarkType.None) {
				isCustomized = false;

				SetRandomType(useProbabilityModifiers, customTypeList);
			} else {
				isCustomized = true;

				type = customType;
			}

			if (ControlNeighborsType && (UnityEngine.Random.value <= DataManager.instance.commonSettings.ControlTypeProbability)) {
				foreach (SimpleMark mark in neighbors) {
					//для каждого соседа - если тип его совпадает с типом фишки - перегенерируем её
					while (mark.type == type) {
						SetRandomType(useProbabilityModifiers, customTypeList);
					}
				}
			}

			spriteRenderer.sprite
				= SpritesManager.SpriteFromType(type);

			extraAble = isExtraAble;

			subGeneratingMark = (type == SimpleMarkType.Yogurt);

			subDeletableMark = (type != SimpleMarkType.LightBox) && (type != SimpleMarkType.Box)
				&& (type != SimpleMarkType.TimeMark);

			// icelist is indexed by the numeric value of the type, so it must have an entry for
			// every value in SimpleMarkType.
			if (icelist[(int)type]) // Та же механика, что и для SubMark - ICE
			{
				isBreakable = true;
				CheckIsBreakable();
			} else {
				isBreakable = false;
			}

			// A Box starts with boxLifesCount lives. Every other type gets exactly one.
			lifes = isLongLife ? DataManager.instance.commonSettings.boxLifesCount : 1;

			if (setTemporarilyChangeable) {
				isTemporarilyChangeable = true;
			}
		}

		private void SetComboExtraType(bool useProbabilityModifiers, List<int> customTypeList)
		{
			do {
				// Redraws until the type can carry an extra and is not an ice type. If no type in
				// the list meets both conditions, this loop never ends.
				SetRandomType(useProbabilityModifiers, customTypeList);
			} while (!isExtraAble || icelist[(int)type]);

			// The request is cleared only when a level exists. Without one, the type is still
			// redrawn but no extra is set, and the request stays pending.
			if(Level.level != null) {
				SetExtraType(Level.level.BombMadnessModeIsEnabled ? ExtraMarkType.Bomb : ExtraMarkType.BothExploder, true, false);
				Level.ComboExtraRequest = false;
				Level.ComboExtraRequestCounter = 0;
			}
		}

		private void OnCollisionEnter2D(Collision2D collision)
		{
			//если фишка столкнулась и при этом она выше, значит она приземлилась, поэтому можно проверять комбинации
			if (collision.gameObject.transform.position.y < thisTransform.position.y) {
				if (isFallingLast) {
					isFallingLast = false;

					float
						fallingLength = fallingStartHeight - thisTransform.position.y;

					// A landing from at least beatHeight, which is beatHeightMultiplier times
					// rowSize, marks the piece as beaten. Example: with a multiplier of 2 and a
					// rowSize of 0.7, a fall of 1.4 or more counts.
					if (fallingLength >= beatHeight) {
						isBeaten = true;
					}
				}

				if (Level.level != null) {
					Level.level.StartMoveChecking();
				} else {
					throw new LevelNotInitException("Уровень еще не инициализирован, но сделана попытка начать проверку на наличие двигающихся фишек!");
				}
			}
		}
		/// <summary>
		/// Удаляет заглушки передвижения [если есть], оставленные этой фишкой
		/// </summary>
		public void DeleteSelfPlaceHolder()
		{
			if (!ReferenceEquals(selfPlaceHolder, null)) {
				selfPlaceHolder.SetActive(false);
				selfPlaceHolder = null;
			}
		}

		#region Ice
		public void CheckIsBreakable()
		{
			if (!isBreakable) {
				return;
			}

			spriteRenderer.sprite
				= SpritesManager.SpriteFromType(type, ExtraMarkType.None, false, 0, true);
		}

		#endregion
		// CHECK BUBBLE - не нужно использовать в Update()
		#region Bubble

		public void CheckIsBubbled(ref List<SimpleMark> bubbleList)
		{
			if (!isBubbled) //если фишка не во взрывоопасном пузыре - не делать ничего и улетать сразу
			{
				return;
			}

			bubbleList.Add(this);

			rgbody2d.gravityScale = 0f;

			spriteRenderer.sprite
				= SpritesManager.SpriteFromType(type, ExtraMarkType.None, false, 0, false, true);
		}

		public bool isBubbleFlying { get; private set; }

		public void StartBubbleFly(Container<int> flyingBubblesCount)
		{
			StartCoroutine(BubbleFlying(flyingBubblesCount));
		}

		private IEnumerator BubbleFlying(Container<int> flyingBubblesCount)
		{
			isBubbleFlying = true;
			// The shared counter goes up when the flight starts and down when it ends, so callers
			// can wait until it is back to 0.
			++flyingBubblesCount.Value;

			Vector3
				pointAbove = thisTransform.position + rowSize * Vector3.up;

			Vector3
				endPosition;

			bool hasPlaceAbove = FindFreePlaceAbove(pointAbove, out endPosition, true, true);

			if (hasPlaceAbove && !DirectionMethods.PointHasSpawnPoint(endPosition)) {
				selfSlidePoint.SetActive(false);
				endPosition = DirectionMethods.CenterOnCell(endPosition);
				// The float uses MoveTowards per frame at bubbleFlyingSpeed units per second. The
				// end point is a cell centre that has no spawn point.
				while ((thisTransform.position - (endPosition)).sqrMagnitude > 0.002f) {
					thisTransform.position = Vector3.MoveTowards(thisTransform.position, endPosition,
						(Time.deltaTime) * bubbleFlyingSpeed);

					yield return null;
				}

				thisTransform.position = endPosition;
			}

			//пометить как готовая к разбитию
			if ((DataManager.instance.SpawnPositionY - thisTransform.position.y) <= rowSize + 0.01f) {
				isReadyToBreak = true;
			}

			//stop flying bubbles
			--flyingBubblesCount.Value;

			isBubbleFlying = false;
		}

		#endregion

		#region SubMark
		#region feature 2.1 - STATIC
		/// <summary>
		/// Проверяет состояние фишки, является ли она статичным и в зависимости от состояния выполняет дополнительные действия
		/// </summary>
		public void CheckIsStatic()
		{
			// Fodder and bubbled marks always become static. Other marks become static only if
			// isStatic is already set.
			if (!isStatic && !isPackage && !isBubbled) //фишки файлы всегда статичны
			{
				return;
			}

			isStatic = true;

			rgbody2d.bodyType = RigidbodyType2D.Static;

			//Так должно быть - SlidePointeDisabled
			selfSlidePoint = null;
			tag = "StaticMark";
		}

		/// <summary>
		/// Проверяет возможность выполнения слайда у статичной фишки и активирует точку слайда, если это необходимо
		/// </summary>
		public void RecheckSlidePoint()
		{
			if (ReferenceEquals(selfSlidePoint, null)) {
				return;
			}

			Vector2
				leftPoint = thisTransform.position + rowSize * Vector3.left,
				rightPoint = thisTransform.position + rowSize * Vector3.right;

			Collider2D
				leftCol = Physics2D.OverlapPoint(leftPoint, LayerMasks.cellLayer),
				rightCol = Physics2D.OverlapPoint(rightPoint, LayerMasks.cellLayer);

			// The slide point is put in the cell beside this mark. It is tagged with the direction
			// a falling mark must slide to get past this mark, and the left side is checked first.
			if ((leftCol != null) && (Table.DirectionForSlidePoint(leftPoint) == Direction.Right)) {
				selfSlidePoint.transform.position = DirectionMethods.CenterOnCell(leftPoint);
				selfSlidePoint.tag = "SlidePoint_right";
				selfSlidePoint.SetActive(true);
			} else if ((rightCol != null) && (Table.DirectionForSlidePoint(rightPoint) == Direction.Left)) {
				selfSlidePoint.transform.position = DirectionMethods.CenterOnCell(rightPoint);
				selfSlidePoint.tag = "SlidePoint_left";
				selfSlidePoint.SetActive(true);
			} else {
				selfSlidePoint.tag = "SlidePoint";
				selfSlidePoint.SetActive(false);
			}
		}

		/// <summary>
		/// Отключает точку появления слайда у статичной фишки
		/// </summary>
		public void DisableSlidePoint()
		{
			if (ReferenceEquals(selfSlidePoint, null)) {
				return;
			}

			selfSlidePoint.SetActive(false);
		}
		#endregion

		#region feature 2.2.CHAIN

		public void CheckIsChained()
		{
			if (!isChained) //если фишка не закована в цепь - завершить
			{
				return;
			}

			chainSpriteRenderer.enabled = true;
		}

		public void Unchain()
		{
			isChained = false;

			chainSpriteRenderer.enabled = false;
			isReadyToBreak = false;

			EffectManager
				.instance.ShowMarkEffect(thisTransform.position, MarkEffectType.ChainDestroy);

			DropParticles(PartSystemType.Chain);

			// A freed bomb restarts its looping pulse, which does not play while it is chained.
			if (extraType == ExtraMarkType.Bomb) {
                ResetAnimationToExtraSize();
            }

            if (isStatic)
            {
                Unstatic();
            }
		}
		#endregion

		public void Unstatic()
		{
			isStatic = false;

			// Becoming dynamic gives the mark back to physics. Its slide point is removed from the
			// table.
			rgbody2d.bodyType = RigidbodyType2D.Dynamic;
			tag = "SimpleMark";

			if (!ReferenceEquals(selfSlidePoint, null)) {
				Table.RemoveSlidePoint(selfSlidePoint);
			}
		}
		#endregion

		#region fodder
		public void FulfilPackage(ScoreContainer scoreContainer)
		{
			// The counter counts down toward 0. Each step shows a fuller sprite and the matching
			// fodder animation trigger.
			if (packageFulnessCounter > 0)
			{
				--packageFulnessCounter;

				spriteRenderer.sprite
					= SpritesManager.SpriteFromType(type, ExtraMarkType.None, false, packageFulnessCounter);

				ResetAnimationToFodder(packageFulnessCounter);
			}

			// Reaching 0 pays countPerFodder items, with costInPoints for each item, and then
			// refills the counter. It refills to 3, not to FodderLifesCount from the settings.
			if (packageFulnessCounter == 0) {
				int
					fodderItemsCount = DataManager.instance.commonSettings.countPerFodder;

				packageFulnessCounter = 3;

				scoreContainer.Add(type, fodderItemsCount, costInPoints * fodderItemsCount);

				DropParticles(PartSystemType.Fodder);

				ResetAnimationToFodder(0);
			}
		}
		#endregion

		/// <summary>
		/// Возвращает true, если переданный тип может быть экстра фишкой
		/// </summary>
		public static bool ExtraAbleType(SimpleMarkType type)
		{
			return type != SimpleMarkType.LightBox && type != SimpleMarkType.Waffle && type != SimpleMarkType.Yogurt
				   && type != SimpleMarkType.Special && type != SimpleMarkType.Honey && type != SimpleMarkType.Fodder
				   && type != SimpleMarkType.Box && type != SimpleMarkType.TimeMark && type != SimpleMarkType.Cake
				   && type != SimpleMarkType.None;
		}

		/// <summary>
		/// Возвращает true, если переданный тип подходит для механики разбивании льда
		/// </summary>
		public static bool BreakAbleType(SimpleMarkType type)
		{
			return ExtraAbleType(type) || type == SimpleMarkType.Yogurt;
		}

		public static bool BubbleAbleType(SimpleMarkType type)
		{
			return ExtraAbleType(type);
		}

		#region event subscribers

		private void OnDestroy()
		{
			// Clearing the shared list when any single mark is destroyed forces the next
			// Initialize to reload every static setting. Until that happens, isChangeAble and
			// SetRandomType would read a null list.
			filteredSimpleTypeList = null;
		}
		#endregion

		#region sub task

		#region trigger

		public void OnTriggerEnter2D(Collider2D collision)
		{
			if (isStatic)
			{
				return;
			}

			if (collision.CompareTag("SlidePoint_left")) {
				StartCoroutine(
					CheckSlideProbability(collision.gameObject.transform.position, Direction.Left)
				);
			}

			if (collision.CompareTag("SlidePoint_right")) {
				StartCoroutine(
					CheckSlideProbability(collision.gameObject.transform.position, Direction.Right)
				);
			}
		}
		#endregion

		public IEnumerator CheckSlideProbability(Vector2 slidePointPosition, Direction slideDirection)
		{
			if (isStatic) {
				yield break;
			}

			isCheckingSlideProbability = true;

			int
				sideMultiplier = (slideDirection == Direction.Right) ? 1 : -1;

			Vector2
				bottomPoint = new Vector2(slidePointPosition.x, slidePointPosition.y - rowSize);

			Collider2D
				bottomCol = Physics2D.OverlapPoint(bottomPoint, LayerMasks.markLayer);

			if (bottomCol != null) {
				yield return null;

				Vector2
					aimPoint = new Vector2(bottomPoint.x + rowSize * sideMultiplier, bottomPoint.y),
					downSidePoint = aimPoint;

				// A slide happens only if a free place is found down the side column and none is
				// found under the mark's own column. In the second search, slides are not
				// followed.
				if (RecursiveFindFreePlace(downSidePoint)
					&& !RecursiveFindFreePlace(bottomPoint, false, true, false)
					) {
					isCheckingSlideProbability = false;

					// Slides for one mark run one at a time. A later request waits for the current
					// slide to finish.
					while (isMakingSlide)
					{ 
						yield return null;
					}

					yield return StartCoroutine(MakeDiagonalSlide(slidePointPosition, aimPoint,
						DataManager.instance.commonSettings.slideSpeed));
				}
			}

			isCheckingSlideProbability = false;
		}

		/// <param name="point">position of starting of search (position of aim cell)</param>
		/// <param name="placeHold"> requires to place place holder at fist encountered cell </param>
		/// <param name="RecursiveSlide"> requires to make diagonal slides while searching whether there is free place </param>
		/// <returns></returns>
		private bool RecursiveFindFreePlace(Vector2 point, bool placeHold = false, bool writeInConsole = true, bool RecursiveSlide = true)
		{
			point = DirectionMethods.CenterOnCell(point);

			// Walks down the column one cell at a time while it stays on the board. The first
			// empty cell wins, and placeHold then holds that cell with a placeholder. Slide points
			// found on the way branch diagonally, one cell down and one cell sideways.
			while (Physics2D.OverlapPoint(point, LayerMasks.cellLayer) != null) {
				Collider2D
					col = Physics2D.OverlapPoint(point, LayerMasks.markLayer);

				if (col == null) {
					if (placeHold && (selfPlaceHolder == null)) {
						selfPlaceHolder = placeHoldersPool.GetObject();
						selfPlaceHolder.transform.position = point;
					}

					return true;
				} else if (RecursiveSlide) {
					Vector2
						slidePointProbe = point + Vector2.down * slidePointShift;

					Collider2D
						slidePointCol = Physics2D.OverlapPoint(slidePointProbe, LayerMasks.slidePointLayer);

					if (slidePointCol != null) {
						if (slidePointCol.CompareTag("SlidePoint_left")
							&& RecursiveFindFreePlace(new Vector2(point.x - rowSize, point.y - rowSize), placeHold))
						{
							return true;
						}

						if (slidePointCol.CompareTag("SlidePoint_right")
							&& RecursiveFindFreePlace(new Vector2(point.x + rowSize, point.y - rowSize), placeHold))
						{
							return true;
						}
					}
				}

				// A static mark blocks the column and the search stops. col is not null here,
				// because the empty case returned above.
				if (col.CompareTag("StaticMark")) {
					return false;
				}

				point.y -= rowSize;
			}

			return false;
		}

		IEnumerator MakeDiagonalSlide(Vector2 slidePointPosition, Vector3 aimPoint, float speed)
		{
			AimPoint = aimPoint;

			isMakingSlide = true;

			Vector2
				bottomPoint = new Vector2(slidePointPosition.x, slidePointPosition.y - rowSize);

			Collider2D
				bottomCol = Physics2D.OverlapPoint(bottomPoint, LayerMasks.markLayer);

			Vector2
				aimProbeSize = new Vector2(.15f, .15f);

			if (bottomCol != null) {
				SimpleMark bottomMark = bottomCol.GetComponent<SimpleMark>();

				float timer = 0f;

				string
					interruptCause = null;

				// Waits while the target cell is taken or the mark below is still moving fast. It
				// gives up if this mark drifts off target or 2.5 s pass.
				while (Physics2D.OverlapBox(aimPoint, aimProbeSize, 0f, LayerMasks.markLayer) != null || bottomMark.IsSpeedGreaterThreshold) {
					if ((thisTransform.position.y - aimPoint.y) < rowSizeSmall) {
						interruptCause = "Во время ожидания освобождения места фишка упала слишком низко";
					} else if (Mathf.Abs(thisTransform.position.x - aimPoint.x) > rowSizeLarge) {
						interruptCause = "Во время ожидания освобождения места фишка оказалась слишком далеко от цели по горизонтали";
					} else if (Mathf.Abs(thisTransform.position.y - aimPoint.y) > rowSizeLarge) {
						interruptCause = "Во время ожидания освобождения места фишка оказалась слишком далеко от цели по вертикали";
					} else if (timer > 2.5f) {
						interruptCause = "Истекло время ожидания";
					}

					if (interruptCause != null) {
						interruptCause = null;
						isMakingSlide = false;
						AimPoint = new Vector2(-999f, -999f);
						timer = 0f;

						yield break;
					}

					timer += Time.deltaTime;

					yield return null;
				}

				if (Physics2D.OverlapBox(aimPoint, aimProbeSize, 0f, LayerMasks.markLayer) == null) {
					float
						distance = Mathf.Abs(Vector2.Distance(thisTransform.position, aimPoint));

					interruptCause = null;

					if ((thisTransform.position.y - aimPoint.y) < rowSizeSmall) {
						interruptCause = "При непосредственной проверке фишка оказалась слишком низко";
					}

					// The slide is made only when the mark is 0.5 to 1.75 rows from the target, is
					// not too low, and still has a mark beneath its start.
					if (distance < rowSizeHalf) {
						interruptCause = "При непосредственной проверке расстояние между фишкой и целью было слишком маленьким";
					}

					if (distance > rowSize * 1.75f) {
						interruptCause = "При непосредственной проверке расстояние между фишкой и целью было слишком большим";
					}

					if (Physics2D.OverlapPoint(bottomPoint, LayerMasks.markLayer) == null) {
						interruptCause = "При непосредственной проверке не была найдена фишка снизу";
					}

					if (interruptCause == null) {
						isMoving = true;

						isSliding = true;

						// The down neighbour is cleared before the kinematic move, so the slide is
						// not tied to the mark it leaves.
						neighbors.StraightSet(Direction.Down, null);

						SetKinematic(true);

						while ((thisTransform.position - aimPoint).sqrMagnitude > 0.005f) {
							thisTransform.position = Vector3.MoveTowards(thisTransform.position, aimPoint,
								Time.deltaTime * speed);

							yield return null;
						}

						thisTransform.position = aimPoint;

						SetKinematic(false);

						isSliding = false;

						fallingStartHeight = thisTransform.position.y;

						// If the start column is now empty underneath, this mark is marked as the
						// lowest faller, so its landing height is measured.
						if (ReferenceEquals(Physics2D.OverlapPoint(bottomPoint, LayerMasks.markLayer), null)) {
							isFallingLast = true;
						}
					}
				}
			}

			// The aim point is reset to a far value meaning no slide is under way. The early-exit
			// path above does the same.
			isMakingSlide = false;
			AimPoint = new Vector2(-999f, -999f);
		}

		public void UseSub(ScoreContainer scoreContainer, ref SimpleMarkType foundAutoComboFilled, ref bool isWaffle)
		{
			if (!levelContainsSubMarks) {
				return;
			}

			Collider2D
				SubCollider = null;

			// This overload leaves chained marks' sub areas alone. The overload without the ref
			// arguments ignores chains.
			if ((!isChained) && subDeletableMark && HasSub(out SubCollider)) {
				SubMark
					sub = SubCollider.GetComponent<SubMark>();

				if (!isWaffle && sub.type == SimpleMarkType.Waffle) {
					isWaffle = true;
				}

				// Only the first invert sub found is reported. Invert subs are also never added to
				// the score.
				if (foundAutoComboFilled == SimpleMarkType.None && sub.isInvert) {
					foundAutoComboFilled = sub.type;
				}

				if (!sub.isInvert && !ReferenceEquals(scoreContainer, null)) {
					scoreContainer.Add(sub.type, 1, sub.costInPoints);
				}

				StartCoroutine(sub.Die());
			}
		}

		public void UseSub(ScoreContainer scoreContainer)
		{
			if (!levelContainsSubMarks) {
				return;
			}

			Collider2D
				SubCollider = null;

			if (subDeletableMark && HasSub(out SubCollider)) {
				SubMark
					sub = SubCollider.GetComponent<SubMark>();

				if (!sub.isInvert && !ReferenceEquals(scoreContainer, null)) {
					scoreContainer.Add(sub.type, 1, sub.costInPoints);
				}

				StartCoroutine(sub.Die());
			}
		}

		/// <summary>
		/// Проверяет, содержит ли фишка определенную область. Если уровень не содержит областей - false
		/// </summary>
		/// <returns></returns>
		public bool HasSub(out Collider2D SubCollider)
		{
			if (!levelContainsSubMarks) {
				SubCollider = null;
				return false;
			}

			SubCollider = Physics2D.OverlapPoint(thisTransform.position, LayerMasks.subMarkLayer);

			if (SubCollider != null) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Проверяет, содержит ли фишка область. Возвращает true, если фишка содержит область, false если не содержит. Если по какой-либо причине нельзя определить содержит ли фишка область - false
		/// </summary>
		/// <returns></returns>
		public bool HasSub()
		{
			if (!levelContainsSubMarks) {
				return false;
			}

			Collider2D
				col = Physics2D.OverlapPoint(thisTransform.position, LayerMasks.subMarkLayer);

			if (col != null) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Проверяет, содержит ли фишка не инвертную область. Возвращает true, если фишка содержит НЕ ИНВЕРТНУЮ область, false если не содержит или содержит ИНВЕРТНУЮ область. Если по какой-либо причине нельзя определить содержит ли фишка область - false
		/// </summary>
		/// <returns></returns>
		public bool HasNotInvertSub()
		{
			Collider2D
				SubCollider = null;

			if (HasSub(out SubCollider)) {
				return !SubCollider.GetComponent<SubMark>().isInvert;
			}

			return false;
		}

		/// <param name="specifePosition">Установить ли наверняка указанную позицию?</param>
		/// <param name="specifiedPosition">Позиция (если включен специальный флаг указания позиции)</param>
		public void MakeSub(SimpleMarkType type, bool specifePosition = false, Vector2 specifiedPosition = new Vector2())
		{
			GameObject subPlaceHolder = subMarksPool.GetObject();

			SubMark
				sub = subPlaceHolder.GetComponent<SubMark>();

			Collider2D
				col = Physics2D.OverlapPoint(thisTransform.position, LayerMasks.cellLayer);

			if (!specifePosition) {
				// col is the board cell under this mark. If the mark is not over a cell, col is
				// null and this line throws.
				sub.thisTransform.position = col.transform.position;
			} else {
				sub.thisTransform.position = specifiedPosition;
			}

			sub.ChangeType(type);
		}
		#endregion

		#region non-portal methods
		public IEnumerator SmoothSwap(Direction direction, float speed)
		{
			SimpleMark
				aim = null;

			if (!SwapIsPossible(direction, out aim)) {
				yield break;
			}

			Vector3
				targetOne = aim.thisTransform.position,
				targetTwo = thisTransform.position;

			SetKinematic(true);

			aim.SetKinematic(true);

			float
				distance = Vector3.Distance(aim.thisTransform.position, targetTwo), lastDistance = 1f;

			// The loop also stops when the distance stops getting smaller, which ends it once the
			// move overshoots or stalls. In the whole-object swap, lastDistance starts at 1, so a
			// gap of one unit or more ends the loop before any movement.
			while (distance > 0.001f && lastDistance > distance) {
				lastDistance = distance;

				aim.thisTransform.position = Vector3.MoveTowards(aim.thisTransform.position, targetTwo,
					Time.deltaTime * speed);
				thisTransform.position
					= Vector3.MoveTowards(thisTransform.position, targetOne, Time.deltaTime * speed);

				distance = Vector3.Distance(aim.thisTransform.position, targetTwo);

				yield return null;
			}

			SetKinematic(false);

			aim.SetKinematic(false);

			neighbors.RefreshWith(aim);
		}

		public IEnumerator SmoothHalfSwap(Direction direction, float speed)
		{
			SimpleMark
				aim = null;

			if (!SwapIsPossible(direction, out aim)) {
				yield break;
			}

			Vector3
				targetOne = aim.spriteTransform.position;

			float
				distance = Vector3.Distance(spriteTransform.position, targetOne), lastDistance = 1f;

			while (distance > 0.001f && lastDistance > distance) {
				lastDistance = distance;

				spriteTransform.position = Vector3.MoveTowards(spriteTransform.position, targetOne,
					Time.deltaTime * speed);

				distance = Vector3.Distance(spriteTransform.position, targetOne);

				yield return null;
			}
		}
		#endregion

		/// <summary>
		/// КОРУТИНА!
		/// Смещает текущую фишку и фишку в указанном направлении порталами - т.е. обмен происходит так, будто текущая фишка стоит пройдя сквозь стену на место фишки, а фишка уходит по одну и ту же сторону за пределы поля
		/// </summary>
		public IEnumerator PortalSwap(SimpleMark aim, Direction direction, float speed)
		{
			SoundSystem.instance.PlaySound(Sound.PortalMove);

			bool
				isRightDirection = (direction == Direction.Right);

			int
				directionMultiplier = isRightDirection ? 1 : -1;

			Vector3
				startOne = thisTransform.position,
				startTwo = aim.thisTransform.position;

			EffectManager
				.instance.ShowMarkEffect(startOne, MarkEffectType.Portal);

			EffectManager
				.instance.ShowMarkEffect(startTwo, MarkEffectType.Portal, 180);

			SetHorizontalHidingMaterial(DirectionMethods.CenterOnCell(startOne).x, isRightDirection);
			aim.SetHorizontalHidingMaterial(DirectionMethods.CenterOnCell(startTwo).x, !isRightDirection);

			Vector3
				targetOne = startOne + rowSize * directionMultiplier * Vector3.right,
				targetTwo = startTwo + rowSize * directionMultiplier * Vector3.left;

			SetKinematic(true);

			aim.SetKinematic(true);

			float
				distance = Vector3.Distance(aim.thisTransform.position, targetTwo),
				lastDistance = 999f;

			while (distance > 0.001f && lastDistance > distance) {
				lastDistance = distance;

				aim.thisTransform.position = Vector3.MoveTowards(aim.thisTransform.position, targetTwo,
					Time.deltaTime * speed);

				thisTransform.position
					= Vector3.MoveTowards(thisTransform.position, targetOne, Time.deltaTime * speed);

				distance = Vector3.Distance(aim.thisTransform.position, targetTwo);

				yield return null;
			}

			// Halfway through, each mark jumps to the far side of the other's start, so it seems
			// to leave through one edge and come back in through the other. The materials are
			// flipped so the clipped side matches.
			thisTransform.position = targetTwo;
			aim.thisTransform.position = targetOne;

			targetTwo = startOne;
			targetOne = startTwo;

			SetHorizontalHidingMaterial(DirectionMethods.CenterOnCell(targetOne).x, !isRightDirection);
			aim.SetHorizontalHidingMaterial(DirectionMethods.CenterOnCell(targetTwo).x, isRightDirection);

			distance = Vector3.Distance(aim.thisTransform.position, targetTwo);

			lastDistance = 999f;

			while (distance > 0.001f && lastDistance > distance) {
				lastDistance = distance;

				aim.thisTransform.position = Vector3.MoveTowards(aim.thisTransform.position, targetTwo,
					Time.deltaTime * speed);

				thisTransform.position
					= Vector3.MoveTowards(thisTransform.position, targetOne, Time.deltaTime * speed);

				distance = Vector3.Distance(aim.thisTransform.position, targetTwo);

				yield return null;
			}

			aim.thisTransform.position = targetTwo;
			thisTransform.position = targetOne;

			SetFullMaterial();

			aim.SetFullMaterial();

			SetKinematic(false);

			aim.SetKinematic(false);

			neighbors.RefreshWith(aim);
		}

		/// <param name="distance">Расстояние, которое необходимо пройти одной из фишек фишке при перемещении</param>
		/// <param name="latencyInMiddle">Задеражка в секундах, когда фишки проходят полное расстояние</param>
		public IEnumerator InterruptedSmoothSwap(SimpleMark aim, Direction direction, float speed, float distance,
			float latencyInMiddle)
		{
			Vector3
				firstPositionOne = thisTransform.position,
				firstPositionTwo = aim.thisTransform.position;

			// Marks more than 1.2 rows apart are not animated.
			if ((Vector2.Distance(firstPositionOne, firstPositionTwo) > rowSizeLarge)) {
				yield break;
			}

			Vector3
				targetOne = thisTransform.position + DirectionMethods.ToVector(direction) * distance,
				targetTwo = aim.thisTransform.position - DirectionMethods.ToVector(direction) * distance;

			Transform
				aimRendererTransform = aim.spriteTransform,
				thisRendererTransform = spriteTransform;

			float
				nowDistance = Vector3.Distance(aimRendererTransform.position, targetTwo),
				lastDistance = 1f;

			while (nowDistance > 0.001f && lastDistance > nowDistance) {
				lastDistance = nowDistance;

				aimRendererTransform.position = Vector3.MoveTowards(aimRendererTransform.position, targetTwo,
					Time.deltaTime * speed);

				thisRendererTransform.position
					= Vector3.MoveTowards(thisRendererTransform.position, targetOne, Time.deltaTime * speed);

				nowDistance = Vector3.Distance(aimRendererTransform.position, targetTwo);

				yield return null;
			}

			// This only moves the sprite transforms, out and back. The marks' real positions never
			// change.
			yield return new WaitForSeconds(latencyInMiddle);

			nowDistance = Vector3.Distance(aimRendererTransform.position, firstPositionTwo);

			lastDistance = 1f;

			while (nowDistance > 0.001f && lastDistance > nowDistance) {
				lastDistance = nowDistance;

				aimRendererTransform.position = Vector3.MoveTowards(aimRendererTransform.position,
					firstPositionTwo, Time.deltaTime * speed);

				thisRendererTransform.position
					= Vector3.MoveTowards(thisRendererTransform.position, firstPositionOne, Time.deltaTime * speed);

				nowDistance = Vector3.Distance(aimRendererTransform.position, firstPositionTwo);

				yield return null;
			}
		}

		public IEnumerator PortalInterruptedSmoothSwap(SimpleMark aim, Direction direction, float speed, float distance,
			float latencyInMiddle)
		{
			bool
				isRightDirection = (direction == Direction.Right);

			SetHorizontalHidingMaterial(DirectionMethods.CenterOnCell(thisTransform.position).x, isRightDirection);
			aim.SetHorizontalHidingMaterial(DirectionMethods.CenterOnCell(aim.thisTransform.position).x, !isRightDirection);

			yield return InterruptedSmoothSwap(aim, direction, speed, distance, latencyInMiddle);

			SetFullMaterial();
			aim.SetFullMaterial();
		}

		public IEnumerator InterruptedSmoothSwap(Direction direction, float speed, float distance, float latencyInMiddle)
		{
			SimpleMark
				aim = null;

			if (!SwapIsPossible(direction, out aim)) {
				yield break;
			}

			yield return StartCoroutine(
				InterruptedSmoothSwap(aim, direction, speed, distance, latencyInMiddle)
			);
		}

		/// <param name="ControlCustom"> В случае с автогенерациями - нужно учитывать вычисление типа </param>
		public bool Swap(SimpleMark aimMark, Direction direction, bool ControlCustom = false, bool checkIsSwaping = false)
        {
            // The isSwaping check is optional. Interactivity and walls are always checked.
            if (checkIsSwaping && !NotSwapingWith(aimMark)) {
				return false;
			}

			if (!isInteractive || !aimMark.isInteractive) {
				return false;
			}

			if (ThereIsWall(direction)) {
				return false;
			}

			Vector3
				positionOne = thisTransform.position;

			// With ControlCustom, a customized target refuses the swap. Without it, any target
			// swaps.
			if (!ControlCustom || !aimMark.isCustomized)
			{
				thisTransform.position = aimMark.thisTransform.position;
				aimMark.thisTransform.position = positionOne;

				neighbors.RefreshWith(aimMark);

				return true;
			}

			return false;
		}

		public bool Swap(Direction direction, bool ControlCustom = false, bool checkIsSwaping = false)
		{
			SimpleMark
				aim = null;

			if (!SwapIsPossible(direction, out aim)) {
				return false;
			}

			return Swap(aim, direction, ControlCustom, checkIsSwaping);
		}

		/// <summary>
		/// Проверяет, если от этой фишки до фишки в переданном направлении стена. При отсутствии - возвращает false
		/// </summary>
		public bool ThereIsWall(Direction direction)
		{
			if (!levelContainsWalls) {
				return false;
			}

			//выделяем одну точку между фишками и определяем, есть ли в ней стена - это означает, что при перемещении двух фишек они столкнутся со стеной
			Vector2
				halfwayPoint = GetHalfDistancePointFromDirection(direction);

			// A wall sits halfway between the two cell centres, so only that midpoint is probed.
			if (Physics2D.OverlapPoint(halfwayPoint, LayerMasks.wallLayer)) {
				return true;
			}

			return false;
		}

		private Vector2 GetHalfDistancePointFromDirection(Direction direction)
		{
			Vector2
				halfwayPoint;

			switch (direction) {
				case Direction.Right:
					halfwayPoint = new Vector2(thisTransform.position.x + rowSizeHalf, thisTransform.position.y);
					break;
				case Direction.Left:
					halfwayPoint = new Vector2(thisTransform.position.x - rowSizeHalf, thisTransform.position.y);
					break;
				case Direction.Up:
					halfwayPoint = new Vector2(thisTransform.position.x, thisTransform.position.y + rowSizeHalf);
					break;
				case Direction.Down:
					halfwayPoint = new Vector2(thisTransform.position.x, thisTransform.position.y - rowSizeHalf);
					break;
				default:
					throw new Exception("Неверное направление для поиска точки!");
			}

			return halfwayPoint;
		}

		public bool SwapExcept(Direction exceptDirection = Direction.None, bool ControlCustom = false)
		{
			// Fixed order: left, right, down, up. The first direction that succeeds wins.
			if (exceptDirection != Direction.Left) {
				if (Swap(Direction.Left, ControlCustom)) {
					return true;
				}
			}

			if (exceptDirection != Direction.Right) {
				if (Swap(Direction.Right, ControlCustom)) {
					return true;
				}
			}

			if (exceptDirection != Direction.Down) {
				if (Swap(Direction.Down, ControlCustom)) {
					return true;
				}
			}

			if (exceptDirection != Direction.Up) {
				if (Swap(Direction.Up, ControlCustom)) {
					return true;
				}
			}

			return false;
		}

		public bool SwapHorizontal(bool ControlCustom = false)
		{
			if (Swap(Direction.Left, ControlCustom)) {
				return true;
			}

			if (Swap(Direction.Right, ControlCustom)) {
				return true;
			}

			return false;
		}

		public bool SwapVertical(bool ControlCustom = false)
		{
			if (Swap(Direction.Down, ControlCustom)) {
				return true;
			}

			if (Swap(Direction.Up, ControlCustom)) {
				return true;
			}

			return false;
		}

		private bool SwapIsPossible(Direction direction, out SimpleMark aim)
		{
			aim = neighbors.FromDirection(direction);

			return aim != null;
		}

		private bool NotSwapingWith(SimpleMark aim)
		{
			return !isSwaping && !aim.isSwaping;
		}

		private bool SwapIsPossible(Direction direction)
		{
			SimpleMark
				aim = neighbors.FromDirection(direction);

			return aim != null;
		}

		/// <summary>
		/// КОРУТИНА!
		/// Смещает текущую фишку и фишку в указанном направлении порталами - т.е. обмен происходит так, будто текущая фишка стоит на месте фишки, которую переместили а фишка уходит по одну и ту же сторону за пределы поля
		/// </summary>
		public IEnumerator PortalSwapOneSide(SimpleMark aim, Direction direction, float speed)
		{
			SoundSystem.instance.PlaySound(Sound.PortalMove);

			bool
				isRightDirection = (direction == Direction.Right);

			int
				directionMultiplier = isRightDirection ? 1 : -1;

			Vector3
				startOne = thisTransform.position,
				startTwo = aim.thisTransform.position;

			SetHorizontalHidingMaterial(DirectionMethods.CenterOnCell(startOne).x, isRightDirection);

			Vector3
				targetOne = startOne + rowSize * directionMultiplier * Vector3.right,
				targetTwo = startTwo + rowSize * directionMultiplier * Vector3.left;

			SetKinematic(true);

			float
				distance = Vector3.Distance(thisTransform.position, targetOne), lastDistance = 999f;

			while (distance > 0.001f && lastDistance > distance) {
				lastDistance = distance;

				thisTransform.position
					= Vector3.MoveTowards(thisTransform.position, targetOne, Time.deltaTime * speed);

				distance = Vector3.Distance(thisTransform.position, targetOne);

				yield return null;
			}

			// This mark alone crosses the portal and reappears one row past its partner's start,
			// then moves onto the partner's cell. The partner is not moved here.
			thisTransform.position = targetTwo;

			targetOne = DirectionMethods.CenterOnCell(startTwo);

			SetHorizontalHidingMaterial(DirectionMethods.CenterOnCell(targetOne).x, !isRightDirection);

			distance = Vector3.Distance(thisTransform.position, targetOne);
			lastDistance = 999f;

			while (distance > 0.001f && lastDistance > distance) {
				lastDistance = distance;

				thisTransform.position = Vector3.MoveTowards(thisTransform.position, targetOne,
					Time.deltaTime * speed);

				distance = Vector3.Distance(thisTransform.position, targetOne);

				yield return null;
			}

			thisTransform.position = targetOne;

			SetFullMaterial();

			SetKinematic(false);

			// Neighbours are rebuilt from scratch, because only this mark moved.
			neighbors.SetNeighbors();
		}
	}
}
