using RenriLia.Data;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Game.Bonuses;
using RenriLia.Game.LevelGeneration;
using RenriLia.Game.Marks;
using RenriLia.InputSystem;
using RenriLia.ScoreSystem;
using RenriLia.Services;
using static RenriLia.Services.AnalyticsParameters;
using RenriLia.Sounds;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RenriLia.Miscellaneous.SuperCats {
	/// <summary>
	/// Управляет способностями котов-помощников
	/// </summary>
	public class SuperCatAbilityManager : MonoBehaviour {
		/// <summary>
		/// Текущая кнопка использования способности
		/// </summary>
		private SuperCatAbilityButton abilityButton;
		/// <summary>
		/// История использования способностей котов-помощников
		/// </summary>
		private SuperCatCatalog history;

		//difficulty changing
		private static int usedCountOnCurrentLevel;

		/// <summary>
		/// Инициализирует менеджер способности
		/// </summary>
		/// <param name="abilityButton">Новая кнопка способности</param>
		public void Initialize (SuperCatAbilityButton abilityButton) {
			//считываем каталог истории
			history = Configurations.GetSuperCatCatalogHistory ();
			// Static, so the counter is shared by every manager instance and survives scene
			// reloads; it is reset only here, at level start.
			usedCountOnCurrentLevel = 0;
			//заносим кнопку и инициализируем ее
			this.abilityButton = abilityButton;
			// With no cat chosen the button is hidden, which also makes FillAbility skip charging.
			var currentType = SuperCatSystem.instance.CurrentCatType;
			if (currentType != SuperCatType.None) {
				abilityButton.Initialize (this, currentType);
			} else {
				//отключаем
				abilityButton.gameObject.SetActive (false);
			}

			//отсылаем аппметрику
			if (DebugControlled.settings.enableAppMetricaEvents) {
				// Sent even when the type is None, so analytics records levels started without a
				// helper cat.
				AppMetricaAnalyticsSystem.instance.SendPickedExtraCatAbilityEvent (currentType);
			}
		}
		/// <summary>
		/// Проверяет можно ли использовать способность и удачно ли использована способность
		/// </summary>
		/// <returns>True если удачно использована способность, False иначе</returns>
		public bool UseAbility () {
			// The usage counter is bumped before the None check, so a None call still increments
			// slot 0 and saves the catalog file.
			var currentType = SuperCatSystem.instance.CurrentCatType;
			//увеличиваем количество использовнаий в каталоге
			history.IncreaseCatTypeCount (currentType);
			if (currentType != SuperCatType.None) {
				if (DebugControlled.settings.enableLogEvents) {
					FirebaseSystem.instance.LogEvent (AnalyticsEventType.UseSuperCat, new UseSuperCatParameter (SerializeManager.levelIndex, currentType).ToArray ());
				}
				if (DebugControlled.settings.enableAppMetricaEvents) {
					AppMetricaAnalyticsSystem.instance.SendUsingExtraCatAbilityEvent (currentType);
				}
				// Clears any pending bonus mode before the ability starts, so a half-chosen bonus
				// cannot combine with the ability.
				BonusManager.SetBonusMode (BonusType.None);
				// True means the effect is done at once. False means a choose-marks mode was
				// opened and the Part2 handler calls FinishAbility later.
				switch (currentType) {
					case SuperCatType.Frank:
						UseFrankAbility ();
						return true;
					case SuperCatType.William:
						UseWilliamAbilityPart1 ();
						return false;
					case SuperCatType.Michael:
						UseMichaelAbilityPart1 ();
						return false;
					case SuperCatType.Hoshi:
						UseHoshiAbilityPart1 ();
						return false;
					case SuperCatType.Emma:
						UseEmmaAbility ();
						return true;
					case SuperCatType.Miley:
						UseMileyAbility ();
						return true;
					case SuperCatType.Ivan:
						UseIvanAbility ();
						return true;
					case SuperCatType.Helga:
						UseHelgaAbility ();
						return true;
					case SuperCatType.Leo:
						UseLeoAbilityPart1 ();
						return false;
				}
				// Reached only for a type with no case, since every listed case returns first.
				SwipeControl.InvokeOnPlayerAction ();
			}

			return false;
		}
		#region AbilityUsings
		/// <summary>
		/// Подготавливает апгрейд первой фишки в двойной цвет для способности Михаила (рыбная ловля)
		/// </summary>
		private void UseMichaelAbilityPart1 () {
			//предлагаем выбрать две фишки
			Level.level.EnableMarkChooseMode (2, true, true, mark => true);
			//получаем выбранные фишки
			SwipeControl.OnMarksChosenInMarkChooseMode += UseMichaelAbilityPart2;
		}
		/// <summary>
		/// Завершает подготовку и выполняет способность Михаила (рыбная ловля)
		/// </summary>
		/// <param name="chosenMarks">Выбранные фишки</param>
		private void UseMichaelAbilityPart2 (List<SimpleMark> chosenMarks) {
			//получаем направление параллельное второй фишке
			var direction = chosenMarks [1].thisTransform.position.y > chosenMarks [0].thisTransform.position.y ? Direction.Right : Direction.Left;
			//непосредственно заменяем фишки
			//ждем выполнения обеих действий
			var successContainer = new Container<bool> ();
			// Rows shift right when the second mark sits higher than the first, otherwise left.
			// The button is finished or broken only after SwitchRows has written its result.
			StartCoroutine (WaitForAndFinishOrNotAllow (Level.level.SwitchRows (chosenMarks [0], direction, successContainer), successContainer));
		}
		/// <summary>
		/// Дожидается выполнения определенного действия, после этого дает отбой 
		/// выполнения способности (или при не удачном выполнении - отменяет выбор)
		/// </summary>
		/// <param name="action">Действие ожидания</param>
		/// <param name="successContainer">Контейнер для наблюдения удачности выполнения</param>
		/// <returns>coroutine.</returns>
		private IEnumerator WaitForAndFinishOrNotAllow (IEnumerator action, Container<bool> successContainer) {
			// The success flag must be read after the action ends; the container is filled inside
			// the coroutine.
			yield return StartCoroutine (action);
			if (successContainer.Value) {
				abilityButton.FinishAbility ();
			} else {
				SoundSystem.instance.PlaySoundUnscaled (Sound.NotAllow);
				BreakAbilityMode ();
			}
		}
		/// <summary>
		/// Подготавливает апгрейд одной из фишек с +1 статусом для подготовки к способности Лео
		/// </summary>
		private void UseLeoAbilityPart1 () {
			//предлагаем выбрать одну фишку
			Level.level.EnableMarkChooseMode (1, false, false, mark => mark.isApplyForPawBonus);
			//получаем выбранные фишки
			SwipeControl.OnMarksChosenInMarkChooseMode += UseLeoAbilityPart2;
		}
		/// <summary>
		/// Завершает подготовку и выполняет способность для апгрейда одной из фишек с +1 статусом
		/// </summary>
		/// <param name="chosenMarks"></param>
		private void UseLeoAbilityPart2 (List<SimpleMark> chosenMarks) {
			// Only the first chosen mark is used, since choose mode asked for exactly one.
			StartCoroutine (Level.level.swipeControl.UseAngledExploder (chosenMarks [0]));
			abilityButton.FinishAbility ();
		}
		/// <summary>
		/// Активирует на уровне режим бобовой кухни (Хельга)
		/// </summary>
		private void UseHelgaAbility () {
			Level.level.EnableBombMadnessFor (SuperCatSystem.instance.settings.helgaCountStepsForBombMadness);
		}
		/// <summary>
		/// Активирует на уровне режим робота (Майли)
		/// </summary>
		private void UseMileyAbility () {
			Level.level.EnableBotFor (SuperCatSystem.instance.settings.mileyCountStepsForBot);
		}
		/// <summary>
		/// Активирует режим (Иван)
		/// </summary>
		private void UseIvanAbility () {
			Level.level.EnableMultiplyingScoreFor (SuperCatSystem.instance.settings.ivanScoreMultiplier, SuperCatSystem.instance.settings.ivanCountStepsForDoubleScore);
		}
		/// <summary>
		/// Активирует случайный бонус (Эмма)
		/// </summary>
		private void UseEmmaAbility () {
			Level.level.UseRandomBonusOnRandomMark (SuperCatSystem.instance.settings.emmaAbilityProbabilityCurve);
		}
		/// <summary>
		/// Подготавливает взрыв двух случайных фишек для способности Вильяма (взорви две фишки)
		/// </summary>
		private void UseWilliamAbilityPart1 () {
			//предлагаем выбрать две фишки
			Level.level.EnableMarkChooseMode (2, false, false, mark => mark.isApplyForPawBonus);
			//получаем выбранные фишки
			SwipeControl.OnMarksChosenInMarkChooseMode += UseWilliamAbilityPart2;
		}
		/// <summary>
		/// Завершает подготовку и выполняет взрыв выбранных фишек для способности Вильяма
		/// </summary>
		/// <param name="chosenMarks">Выбранные фишки</param>
		private void UseWilliamAbilityPart2 (List<SimpleMark> chosenMarks) {
			//непосредственно заменяем фишки
			StartCoroutine (Level.level.swipeControl.ExplodeMarks (chosenMarks));
			// Finishes right after starting the explosion and does not wait for it, unlike the
			// Michael path.
			abilityButton.FinishAbility ();
		}
		/// <summary>
		/// Подготавливает взаимную замену фишек для способности Хоши
		/// </summary>
		private void UseHoshiAbilityPart1 () {
			//предлагаем выбрать две фишки
			Level.level.EnableMarkChooseMode (2, false, false, mark => !mark.isStatic);
			//получаем выбранные фишки
			SwipeControl.OnMarksChosenInMarkChooseMode += UseHoshiAbilityPart2;
		}
		/// <summary>
		/// Завершает подготовку и выполняет взаимное смещение способности Хоши
		/// </summary>
		/// <param name="chosenMarks">Выбранные фишки</param>
		private void UseHoshiAbilityPart2 (List<SimpleMark> chosenMarks) {
			//непосредственно заменяем фишки
			var successContainer = new Container<bool> ();
			// The flag is read right after StartCoroutine. It holds a result only if SwitchMarks
			// sets it before its first yield; otherwise this branch sees false.
			StartCoroutine (Level.level.SwitchMarks (chosenMarks [0], chosenMarks [1], successContainer));

			if (successContainer.Value) {
				abilityButton.FinishAbility ();
			} else {
				SoundSystem.instance.PlaySoundUnscaled (Sound.NotAllow);
				BreakAbilityMode ();
			}
		}
		/// <summary>
		/// Эффект способности Фрэнка (burn)
		/// </summary>
		private void UseFrankAbility () {
			// The move check starts right after the coroutine begins, not after it ends.
			StartCoroutine (Level.level.FridgeRetypingCoroutine ());
			Level.level.StartMoveChecking ();
		}
		#endregion
		/// <summary>
		/// Заполняет шкалу способности если она активна
		/// </summary>
		/// <param name="scoreContainer">Заполняющий контейнер</param>
		public void FillAbility (ScoreContainer scoreContainer) {
			// Charging is skipped while the button is inactive, for example when no cat is chosen.
			if (abilityButton.gameObject.activeInHierarchy) {
				abilityButton.Fill (scoreContainer.scorePoints);
			}
		}

		/// <summary>
		/// Прерывает режим выполнения способности
		/// </summary>
		public void BreakAbilityMode () {
			abilityButton.BreakAbilityMode ();
		}
		/// <summary>
		/// Эффект способности Хоши (transfailure)
		/// </summary>
		private void UseOldHoshiAbility () {
			Level.level.MovePlatforms ();
			Level.level.StartMoveChecking ();
		}

		/// <summary>
		/// Read-only access to the static per-level counter; IncrementUsedCount is the only writer
		/// besides the reset in Initialize.
		/// </summary>
		public static int SuperCatUsedCountOnCurrentLevel () {
			return usedCountOnCurrentLevel;
		}

		public static void IncrementUsedCount () {
			usedCountOnCurrentLevel++;
		}
	}
}
