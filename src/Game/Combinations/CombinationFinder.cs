using UnityEngine;
using RenriLia.Game.Marks;
using RenriLia.Game.Cats;
using RenriLia.Game.LevelGeneration;
using RenriLia.Data;
using RenriLia.Debug;
using RenriLia.Graphics;
using RenriLia.ScoreSystem;
using RenriLia.Services;
using System.Collections;
using System.Collections.Generic;

namespace RenriLia.Game.Combinations
{
	/// <summary>
	/// Finds matching groups on the board, deletes them as coroutines and searches for swaps that
	/// would create a match. Deletion is guarded by isDeleting and isDeletingAll, so a second call
	/// that arrives while one is running does nothing.
	/// </summary>
	public class CombinationFinder : MonoBehaviour
	{
		public EffectManager effectManager;
		private int bombMadnessStepCount;

		void Awake()
		{
			this.effectManager = this.GetComponent<EffectManager>();
		}

		#region properties

		public bool isDeleting
		{
			get;
			private set;
		}

		public bool isDeletingAll
		{
			get;
			private set;
		}
		public bool FinalMode
		{
			get;
			set;
		}
		public bool BombMadnessMode
		{
			get;
			private set;
		}
		#endregion


		/// <summary>
		/// This is a light-mode check, so the found combination gets no extras, effects or type
		/// appends.
		/// </summary>
		public bool CheckCombinations(MarkCollection markCollection)
		{
			if (this.GetCombination(markCollection, true) != null)
				return true;
			return false;
		}


		/// <summary>
		/// Ищет объединения в колекции марок
		/// </summary>
		/// <param name="markCollection">Колекция марок</param>
		/// <returns>Объеденение, если не найдено объединений - null</returns>
		public Combination GetCombination(MarkCollection markCollection, bool lightMode = false, Combination exceptCombination = null)
		{
			// Search priority per mark: in FinalMode any extra mark, else in BombMadnessMode any
			// bomb, then a mark ready to break, then a 2x2 square. Only after the whole board
			// yields none of these are straight lines tried.
			Combination combination = null;
			SimpleMark mark;

			for (int i = 0; i < markCollection.Count; i++)
			{
				mark = markCollection[i];

				if (this.FinalMode)
				{
					// There is no continue after this call, so when the mark is not an extra the
					// later checks still run on the same mark.
					if (FindAnyExtraMark(exceptCombination, mark, ref combination))
						break;
				}
				else if(this.BombMadnessMode)
				{
					if (FindAnyBomb(exceptCombination, mark, ref combination))
						break;
				}

				if (FindReadyToBreakMark(exceptCombination, mark, ref combination))
					break;

				if (RoundCombination(mark, ref combination))
				{
					// Squares already inside exceptCombination are discarded and the scan goes on.
					// Without this, GetAllCombinations would find the same square forever.
					if (exceptCombination == null || !exceptCombination.Contains(combination))
						break;
					else
						combination = null;
				}

				
			}

			if (combination == null)
			{
				for (int i = 0; i < markCollection.Count; i++)
				{
					mark = markCollection[i];

					if (RecursionCombination(mark, ref combination))
					{
						if (exceptCombination == null || !exceptCombination.Contains(combination))
							break;
						else
							combination = null;
					}
				}
			}

			// Extras run only for a combination that will really be used. Light mode must stay
			// free of side effects because it is only a yes/no probe.
			if (!lightMode)
			{
				if (combination != null)
				{
					DoExtrasCombination(combination);
				}
			}

			return combination;
		}

		/// <summary>
		/// Делает всё то, что нужно, чтобы объединение получило все что положено для анимаций, звуков, эффектов.
		/// </summary>
		/// <param name="combination">Любое возможное объединение, любой длины.</param>
		private void DoExtrasCombination(Combination combination)
		{
			// The order is kept as written: the corner is found before MakeExtra, and UseExtra
			// runs last, after the extra types have been appended.
			combination.FindCorner();
			combination.MakeExtra(this.BombMadnessMode);
			combination.CreatePawEffect(this.effectManager);
			combination.AppendTypes(new SimpleMarkType[] { SimpleMarkType.LightBox, SimpleMarkType.Fodder, SimpleMarkType.Box, SimpleMarkType.TimeMark });
			combination.UseExtra();
		}

		/// <summary>
		/// Ищет помеченную на разрушение марку
		/// </summary>
		/// <param name="mark">Любая марка</param>
		/// <returns>Если нашла, то True</returns>
		private static bool FindReadyToBreakMark(Combination exceptCombination, SimpleMark mark, ref Combination combination)
		{
			if (mark.isReadyToBreak)
			{
				if (mark.isBreakable || mark.isBubbled)
				{
					if (exceptCombination == null || !exceptCombination.Contains(mark))
					{
						// A single-mark combination lets a marked-for-break mark be removed on its
						// own, without any match.
						combination = new Combination(new[] { mark }, Direction.None, false);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Ищет любую марку со спец свойством - "со свойством"
		/// </summary>
		/// <param name="mark">Любая марка</param>
		/// <returns>Если нашла, то True</returns>
		private static bool FindAnyExtraMark(Combination exceptCombination, SimpleMark mark, ref Combination combination)
		{
			if (mark.extraType != ExtraMarkType.None)
			{
				if (exceptCombination == null || !exceptCombination.Contains(mark))
				{
					if (mark.extraType == ExtraMarkType.RenriLia)
						combination = new Combination(new[] { mark, mark.neighbors.Any }, Direction.None, false);
					else
						combination = new Combination(new[] { mark }, Direction.None, false);

					return true;
				}
			}
			return false;
		}

		private static bool FindAnyBomb(Combination exceptCombination, SimpleMark mark, ref Combination combination)
		{
			if (mark.extraType == ExtraMarkType.Bomb)
			{
				if (exceptCombination == null || !exceptCombination.Contains(mark))
				{
					combination = new Combination(new[] { mark }, Direction.None, false);
					return true;
				}
			}
			return false;
		}



		/// <summary>
		/// Ищет ВСЕ возможные объединения в колекции марок
		/// </summary>
		/// <param name="markCollection">Колекция марок</param>
		/// <returns>Объединение</returns>
		public Combination GetAllCombinations(MarkCollection markCollection)
		{
			// Each pass excludes everything gathered so far, so the loop ends once every match is
			// in allCombinations. If nothing matches, the result is an empty combination, not
			// null.
			Combination allCombinations = new Combination();
			Combination combination = this.GetCombination(markCollection, false);
			while (combination != null)
			{
				combination.MarkAsAbleToMakeInvertSub();
				allCombinations.Append(combination);
				combination = this.GetCombination(markCollection, false, allCombinations);
			}

			// The combo multiplier is applied once to the merged result, not to each single match.
			allCombinations.MultiplyCosts(Level.GetComboMultiplier());

			if (Level.ComboExtraRequest)
			{
				// With an empty result, Random.Range(0, 0) returns 0.
				Level.ComboExtraRequestIndex = Random.Range(0, allCombinations.Length);
				Level.ComboExtraRequestCounter = 0;
			}
			
			return allCombinations;
		}


		/// <summary>
		/// Корутина. 
		/// Очищает визуально и на уровне данных марки, а затем запускает их респавн.
		/// Считает все очки, которые дает объединение.
		/// </summary>
		/// <param name="combination">Объединение марок</param>
		/// <param name="scoreContainer">Контейнер для подсчета очков один на уровень</param>
		private IEnumerator DeleteCombination(Combination combination, ScoreSystem.ScoreContainer scoreContainer, Bar bar, 
			bool controlNeighborsType = true, IEnumerator funcBetweenDieAndReplace = null)
		{
			// Re-entry is ignored and no queueing happens, so a second deletion started during the
			// first is dropped silently.
			if(!this.isDeleting)
			{
				this.isDeleting = true;
				if (combination != null)
				{
					if (combination.Length >= AchievementsSystem.instance.settings.LotMarksDestroyedCount)
						AchievementsSystem.instance.OpenAchievement(AchievementType.LotMarksDestroyed);

					combination.CheckForSounds();

					SimpleMarkType autoComboFilledType = SimpleMarkType.None;

					List<SimpleMark> deletableCombination = new List<SimpleMark>();

					// Picks the last mark that will actually die right now. The coroutine waits
					// only on that mark's Die and starts the others in parallel. Example: for
					// length 5 where index 4 is chained, awaitIndex becomes 3. Index 0 is never
					// checked, so it is the fallback.
					int awaitIndex = combination.Length - 1; 
					while (awaitIndex > 0 && (!combination[awaitIndex].canDestroyedNow || combination[awaitIndex].isChained || combination[awaitIndex].isPackage || combination[awaitIndex].lifes > 1))
						awaitIndex--;

					// UseSub must run before the invert check because it fills
					// autoComboFilledType.
					combination.UseSub(scoreContainer, ref autoComboFilledType);

					bool needToCreateInvert = !(autoComboFilledType == SimpleMarkType.None);
					bar.CreateFlyingMeals(combination, needToCreateInvert);

					for (int i = 0; i < combination.Length; i++)
					{
						if (combination[i].extraType != ExtraMarkType.None && combination[i].isHot)
						{
							scoreContainer.Add(combination[i].type, 1, combination[i].costInPoints);
						}

						// Flying timers are created only while time still matters: never in final
						// mode and never after the timer is up.
						if (!this.FinalMode && !StepManager.TimerIsUp)
						{
							if (combination[i].type == SimpleMarkType.TimeMark)
							{
								bar.CreateFlyingTimer(combination[i]);
							}
						}

						// Chained and package marks are not killed here, they only lose the chain
						// or fill the package, so they stay on the board.
						if (combination[i].isChained)
						{
							combination[i].Unchain();
						}
						else if (combination[i].isPackage)
						{
							combination[i].FulfilPackage(scoreContainer);
						}
						else
						{
							if (needToCreateInvert)
							{
								combination[i].MakeInvertSub(scoreContainer, autoComboFilledType);
							}

							if (combination[i].canDestroyedNow)
							{
								if (i == awaitIndex)
								{
									deletableCombination.Add(combination[i]);
									yield return StartCoroutine(combination[i].Die(scoreContainer, controlNeighborsType));
								}
								else
								{
									deletableCombination.Add(combination[i]);
									StartCoroutine(combination[i].Die(scoreContainer, controlNeighborsType));
								}


							}
							
							
						}
					}

					

					// Runs after the deaths and before the refill, so bubbles fly before the new
					// marks spawn.
					if (funcBetweenDieAndReplace != null)
					{
						yield return funcBetweenDieAndReplace;
					}

					// Only marks that died are respawned, but the placeholders of all marks are
					// cleared.
					for (int i = 0; i < deletableCombination.Count; i++)
						deletableCombination[i].FindNewPlace();

					for (int i = 0; i < combination.Length; i++)
						combination[i].DeleteSelfPlaceHolder();
				}
				// The fall sound plays even when the combination is null.
				Sounds.SoundSystem.instance.PlaySound(Sounds.Sound.Fall);
				this.isDeleting = false;
			}
		}

		/// <summary>
		/// Корутина.
		/// Очищает визуально и на уровне данных марки, а затем запускает их респавн.
		/// Считает все очки, которые дают объединения.
		/// </summary>
		/// <param name="markCollection">Колекция марок</param>
		/// <param name="scoreContainer">Контейнер для подсчета очков один на уровень</param>
		public IEnumerator DeleteAllCombinations(MarkCollection markCollection, ScoreSystem.ScoreContainer scoreContainer, Bar bar)
		{
			if (!isDeletingAll)
			{
				// This flag guards separately from isDeleting because DeleteCombination's own
				// guard would silently skip the work.
				this.isDeletingAll = true;
				Combination allCombinations = this.GetAllCombinations(markCollection);

				yield return 
					StartCoroutine(this.DeleteCombination(allCombinations, scoreContainer, bar, 
					true, BubbleMarkFlyingCoroutine(markCollection)));

				this.isDeletingAll = false;
			}
			
		}

		public IEnumerator DeleteCustomCombination(MarkCollection markCollection, Combination customCombination,
			ScoreSystem.ScoreContainer scoreContainer, Bar bar)
		{
			yield return StartCoroutine(this.DeleteCombination(customCombination, scoreContainer, bar, 
				true, BubbleMarkFlyingCoroutine(markCollection)));
		}

		

		private IEnumerator BubbleMarkFlyingCoroutine(MarkCollection markCollection)
		{
			if (!markCollection.hasBubbledMarks())
				yield break;

			yield return StartCoroutine(markCollection.StartFlyOfBubbles());
		}

		

		#region MatchableConsequences
		/// <summary>
		/// Удалить все ингридиенты в колекции марок
		/// </summary>
		/// <param name="markCollection">Колекция марок</param>
		public void DeleteAllSubMarks(MarkCollection markCollection, ScoreSystem.ScoreContainer scoreContainer)
		{
			
			for (int i = 0; i < markCollection.Count; i++)
			{
				markCollection[i].UseSub(scoreContainer);
			}
			
		}

		/// <summary>
		/// Ищет есть ли возможность сделать объединение в колекции марок
		/// </summary>
		/// <param name="markCollection">Колекция марок</param>
		/// <param name="swapDirection">Направление от марки, в которую нужно переместить марку, для того, чтобы объединить 3 марки</param>
		/// <param name="preferTypes">Допустимые типы марок, если null - любые марки</param>
		public Combination GetPreCombination(MarkCollection markCollection, bool randomStart, ref Direction swapDirection,
			List<SimpleMarkType> preferTypes = null)
		{
			SimpleMark markThis;
			Combination foundPreCombination = new Combination();

			// Mix reorders the collection in place, which makes the hint random. The randomStart
			// argument is not used here.
			markCollection.Mix();


			for (int i = 0; i < markCollection.Count; i++)
			{
				markThis = markCollection[i];

				
				if (CheckPreCombinationsPartA(markThis, ref foundPreCombination, ref swapDirection, true)||
					CheckPreCombinationsPartB(markThis, ref foundPreCombination, ref swapDirection, true))
				{
					if (preferTypes == null)
						return foundPreCombination;
					else if(foundPreCombination.ContainsAtLeastOneType(preferTypes, true))
					{
						return foundPreCombination;
					}
				}

			}
			// foundPreCombination holds the last match that failed the type filter. It is returned
			// when no preferred one exists, so a hint is still given.
			if(foundPreCombination.Length > 0)
			{
				return foundPreCombination;
			}

			swapDirection = Direction.None;
			return null;
		}

		public SimpleMark GetCustomExtraMark(MarkCollection markCollection, ExtraMarkType extraType, bool randomStart)
		{
			SimpleMark markThis;
			// Wrapping search: scans from baseStart to the end, then restarts at 0 and stops
			// before baseStart, so each mark is visited once.
			int baseStart = 0, lastValue = markCollection.Count;

			if (randomStart)
				baseStart = Random.Range(0, markCollection.Count);

			for (int i = baseStart; i < lastValue; i++)
			{
				markThis = markCollection[i];


				if (markThis.extraType == extraType)
					return markThis;

				if (baseStart != 0 && i == markCollection.Count - 1)
				{
					// -1 is used because the loop's i++ makes the next index 0.
					i = -1;
					lastValue = baseStart;
				}
			}
			return null;
		}


		/// <summary>
		/// Возвращает есть ли возможность сделать хоть одно объединение (либо перемещение с последующем объединением)
		/// </summary>
		/// <param name="markCollection">Коллекция марок</param>
		/// <returns>Есть ли возможность</returns>
		public bool CheckPreCombinations(MarkCollection markCollection)
		{
			Combination foundPreCombination = new Combination();
			Direction swapDirection = Direction.None;
			SimpleMark markThis;

			for (int i = 0; i < markCollection.Count; i++)
			{
				markThis = markCollection[i];

				// An interactive bomb or RenriLia counts as a move by itself, since it can be
				// triggered without a match.
				bool isBomb = markThis.isInteractive && (markThis.extraType == ExtraMarkType.Bomb ||
													markThis.extraType == ExtraMarkType.RenriLia);

				if (isBomb ||
					CheckPreCombinationsPartA(markThis, ref foundPreCombination, ref swapDirection) ||
					CheckPreCombinationsPartB(markThis, ref foundPreCombination, ref swapDirection))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Проверить марку есть ли возможность сделать объединение (либо перемещение с последующем объединением).
		/// Вещи, которые начинают проверку с первого соседа, в каком-то определённом направлении
		/// </summary>
		/// <param name="mark">Марка</param>
		/// <param name="foundPreCombination">Сюда будет передано объединение, если оно будет найдено</param>
		/// <param name="swapDirection">Сюда будет передано направление, если будет найдено объединение с перемещением в это нправление</param>
		/// <param name="GetCombination">Если True - найденное объединение и направление записываются в параметры</param>
		/// <returns>Есть ли возможность сделать объединение</returns>
		private bool CheckPreCombinationsPartA(SimpleMark mark, ref Combination foundPreCombination, 
											ref Direction swapDirection, bool GetCombination = false)
		{
			if (mark.isNotMatchable)
				return false;

			// Pattern: two same marks in a line, then a gap cell. A third same mark beside the
			// gap, on a side other than back towards the pair, can be swapped into the gap.
			for (int i = 0; i < DirectionMethods.All().Length; i++)
			{
				Direction direction = DirectionMethods.All()[i];
				if (mark.NeighborIsSame(direction))
				{
					SimpleMark neighbor = mark.neighbors.FromDirection(direction);

					// A non-matchable neighbour stops this direction. It does not stop the whole
					// mark.
					if (neighbor.isNotMatchable)
						continue;

					SimpleMark neighborsNeighbor = neighbor.neighbors.FromDirection(direction);
					if (neighborsNeighbor != null && neighborsNeighbor.isInteractive)
					{
						foreach (Direction dir in DirectionMethods.AllExcept(direction.Inverse()))
						{
							SimpleMark thridMark = neighborsNeighbor.neighbors.FromDirection(dir);
							if (thridMark != null && thridMark.isInteractive && !thridMark.isNotMatchable)
							{
								if (thridMark.type == mark.type &&
									!neighborsNeighbor.ThereIsWall(dir))
								{
									if (GetCombination)
									{
										foundPreCombination = new Combination();
										foundPreCombination.Add(mark, mark.neighbors.FromDirection(direction), thridMark);
										// The swap direction points from the gap towards the third
										// mark, inverted so that it is relative to the moving
										// mark.
										swapDirection = dir.Inverse();
									}
									return true;
								}
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Проверить марку есть ли возможность сделать объединение (либо перемещение с последующем объединением).
		/// Вещи, которые начинают проверку с любого из соседей
		/// </summary>
		/// <param name="mark">Марка</param>
		/// <param name="foundPreCombination">Сюда будет передано объединение, если оно будет найдено</param>
		/// <param name="swapDirection">Сюда будет передано направление, если будет найдено объединение с перемещением в это нправление</param>
		/// <param name="GetCombination">Если True - найденное объединение и направление записываются в параметры</param>
		/// <returns>Есть ли возможность сделать объединение</returns>
		private bool CheckPreCombinationsPartB(SimpleMark mark, ref Combination foundPreCombination,
								ref Direction swapDirection, bool GetCombination = false)
		{
			// Pattern: two same-type marks diagonal to this one on the same side, with the cell
			// between them being the target into which this mark would move.
			if (!mark.isInteractive || mark.isNotMatchable)
				return false;

			bool
				sameUpLeft = false,
				sameUpRight = false,
				sameDownLeft = false,
				sameDownRight = false;

			SimpleMark up = mark.neighbors.Up;
			if (up != null)
			{
				if (mark.TypeIsSameAndMatchable(up.neighbors.Left))
					sameUpLeft = true;
				if (mark.TypeIsSameAndMatchable(up.neighbors.Right))
					sameUpRight = true;
			}
			SimpleMark down = mark.neighbors.Bottom;
			if (down != null)
			{
				if (mark.TypeIsSameAndMatchable(down.neighbors.Left))
					sameDownLeft = true;
				if (mark.TypeIsSameAndMatchable(down.neighbors.Right))
					sameDownRight = true;
			}

			// A side counts when its pattern holds and its middle cell can be swapped into.
			bool
				canSwapUp = sameUpLeft && sameUpRight && up.isInteractive && !mark.ThereIsWall(Direction.Up),
				canSwapLeft = sameUpLeft && sameDownLeft && mark.neighbors.Left && mark.neighbors.Left.isInteractive && !mark.ThereIsWall(Direction.Left),
				canSwapRight = sameDownRight && sameUpRight && mark.neighbors.Right && mark.neighbors.Right.isInteractive && !mark.ThereIsWall(Direction.Right),
				canSwapDown = sameDownRight && sameDownLeft && down.isInteractive && !mark.ThereIsWall(Direction.Down);

			if (canSwapUp || canSwapLeft || canSwapRight || canSwapDown)
			{
				if (!GetCombination)
					return true;

				// When several sides can be swapped into, this branch order decides the hint.
				if (canSwapUp)
				{
					foundPreCombination = new Combination();
					foundPreCombination.Add(up.neighbors.Left, up.neighbors.Right, mark);
					swapDirection = Direction.Up;
				}
				else if (canSwapLeft)
				{
					foundPreCombination = new Combination();
					foundPreCombination.Add(up.neighbors.Left, down.neighbors.Left, mark);
					swapDirection = Direction.Left;
				}
				else if (canSwapRight)
				{
					foundPreCombination = new Combination();
					foundPreCombination.Add(up.neighbors.Right, down.neighbors.Right, mark);
					swapDirection = Direction.Right;
				}
				else if (canSwapDown)
				{
					foundPreCombination = new Combination();
					foundPreCombination.Add(down.neighbors.Left, down.neighbors.Right, mark);
					swapDirection = Direction.Down;
				}
				return true;
			}

			return false;
		}
		#endregion


		#region BombMadness
		public void EnableBombMadnessMode(int stepCount)
		{
			this.bombMadnessStepCount = stepCount;
			this.BombMadnessMode = true;
		}
		/// <summary>
		/// Returns true while madness continues. At zero the mode ends. A step count of 0 or less
		/// never reaches 0 on decrement, so the mode stays on.
		/// </summary>
		public bool DecrementStepCountForBombMadnessMode()
		{
			this.bombMadnessStepCount--;
			bool isOver = (this.bombMadnessStepCount == 0);
			if (isOver)
				this.BombMadnessMode = false;
			return !isOver;
		}

		#endregion

		#region Algoritms

		/// <summary>
		/// Проверка объединения марок, образующих квадрат 2x2:
		/// |М|П|
		/// |Н|Д|
		/// Где все одного типа.
		/// </summary>
		/// <param name="mark">Любая марка</param>
		/// <param name="foundedCombination">Объединение, в случае если оно было бы найдено - то оно было бы записано сюда</param>
		/// <returns>Было ли найдено объединение</returns>
		private bool RoundCombination(SimpleMark mark, ref Combination foundedCombination)
		{
			SimpleMark right = mark.neighbors.Right;
			if (mark.TypeIsSameAndMatchable(right))
			{
				SimpleMark rightBottom = right.neighbors.Bottom;
				SimpleMark bottom = mark.neighbors.Bottom;
				// All four squares are compared pairwise around the ring, so a null neighbour
				// fails the check through TypeIsSameAndMatchable.
				if (right.TypeIsSameAndMatchable(rightBottom) &&
					rightBottom.TypeIsSameAndMatchable(bottom) &&
					bottom.TypeIsSameAndMatchable(mark))
				{
					SimpleMark[] combinatedMarks = { mark, right, rightBottom, bottom };
					foundedCombination = new Combination(combinatedMarks, Direction.None, true);
					for (int i = 0; i < combinatedMarks.Length; i++)
						combinatedMarks[i].AddSameTypeNeighbors(ref foundedCombination);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Проверка объединения трёх марок в линию, вправо или вниз от марки.
		/// Где все одного типа.
		/// </summary>
		/// <param name="mark">Любая марка</param>
		/// <param name="foundedCombination">Объединение, в случае если оно было бы найдено - то оно было бы записано сюда</param>
		/// <returns>Было ли найдено объединение</returns>
		private bool RecursionCombination(SimpleMark mark, ref Combination foundedCombination)
		{
			SimpleMark thirdMark = null;
			SimpleMark[] combinatedMarks = null;
			
			if (isLineInDirection(mark, ref combinatedMarks, ref thirdMark, Direction.Right) ||
				isLineInDirection(mark, ref combinatedMarks, ref thirdMark, Direction.Down)
				)
			{
				// The direction is always Right, even for a vertical line found going Down.
				foundedCombination = new Combination(combinatedMarks, Direction.Right, false);
				for (int i = 0; i < combinatedMarks.Length; i++)
					combinatedMarks[i].AddSameTypeNeighbors(ref foundedCombination);
				return true;
			}

			return false;
		}

		private bool isLineInDirection(SimpleMark mark, ref SimpleMark[] combinatedMarks, ref SimpleMark thirdMark, Direction direction)
		{
			SimpleMark neighbor = mark.neighbors.FromDirection(direction);

			if (mark.TypeIsSameAndMatchable(neighbor))
			{
				thirdMark = neighbor.neighbors.FromDirection(direction);
				if (neighbor.TypeIsSameAndMatchable(thirdMark))
				{
					if (mark.TypeIsSameAndMatchable(thirdMark))
					{
						combinatedMarks = new[] { mark, neighbor, thirdMark };
						return true;
					}
				}
			}
			return false;
		}

		#endregion

	}
}
