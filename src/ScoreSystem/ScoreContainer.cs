/*
 * Holds one score tally: a point total plus a count per SimpleMarkType, stored in an array indexed
 * by the enum's integer value and sized to the number of enum members. Tallies are combined with
 * Append, adjusted with Add, scaled with MultiplyScore, and turned into OrderPair entries for the
 * marks with a positive count.
 */
using System;
using System.Collections.Generic;
using RenriLia.Game;
using RenriLia.Game.Cats;
using UnityEngine;

namespace RenriLia.ScoreSystem
{
    public class ScoreContainer
    {
        public int scorePoints { get; private set; }

        public int[] MarksScores { get; private set; }

        public ScoreContainer() : this(0, null)
        {
        }

        /// <summary>
        /// Pairs with the same key are summed, so (A, 2) and (A, 3) give a count of 5; a key whose
        /// integer value falls outside the array throws.
        /// </summary>
        public ScoreContainer(int scorePoints, params KeyValuePair<SimpleMarkType, int>[] mealPairs)
        {
            var marksValues = Enum.GetValues(typeof(SimpleMarkType));
            MarksScores = new int[marksValues.Length];

            if (mealPairs != null)
            {
                for (int i = 0; i < mealPairs.Length; i++)
                {
                    var mealPair = mealPairs[i];
                    MarksScores[(int)mealPair.Key] += mealPair.Value;
                }
            }

            this.scorePoints = scorePoints;
        }

        public void Append(ScoreContainer container)
        {
            // Both containers size their arrays from the same enum, so the indices line up one to
            // one.
            for (int i = 0; i < container.MarksScores.Length; i++)
            {
                Add(i, container.MarksScores[i]);
            }
            this.scorePoints += container.scorePoints;
        }

        public void Add(SimpleMarkType markType, int count = 0, int scorePoints = 0)
        {
            Add((int)markType, count, scorePoints);
        }

        public void Add(int markType, int count = 0, int scorePoints = 0)
        {
            this.MarksScores[markType] += count;
            this.scorePoints += scorePoints;
        }
        
        public void MultiplyScore(float multiplier)
        {
            // Mathf.RoundToInt rounds halves to the even integer, e.g. 15 points times 1.5 gives
            // 22.5 and becomes 22.
            scorePoints = Mathf.RoundToInt(scorePoints * multiplier);
        }

        public OrderPair[] ToOrderPairs()
        {
            List<OrderPair> orderPairs = new List<OrderPair>();

            for (int i = 0; i < MarksScores.Length; i++)
            {
                int markScores = MarksScores[i];
                if (markScores > 0)
                {
                    orderPairs.Add(new OrderPair((SimpleMarkType)i, markScores, false, false, false, false, false));
                }
            }

            return orderPairs.ToArray();
        }
    }
}
