/*
 * Holds the objects one level needs. They are handed in together at construction and exposed
 * through properties that only this class can set, so the bundle stays fixed once built.
 */
using System.Collections.Generic;
using RenriLia.Game.Combinations;
using RenriLia.Data.Serializable;
using RenriLia.Game.LevelGeneration;

namespace RenriLia.Data
{
    public class LevelData 
    {
        public LevelData(
            Table table,
            MarkCollection markCollection,
            CombinationFinder combinationFinder, 
            float firstRowY, 
            List<int> startFilteredSimpleTypeList,
            List<int> processFilteredSimpleTypeList,
            int[] starsCost,
            SuperCatAbilityButton superCatAbilityButton,
            LevelSettings levelSettings) 
        {
            this.table = table;
            this.markCollection = markCollection;
            this.combinationFinder = combinationFinder;
            this.firstRowY = firstRowY;
            this.startFilteredSimpleTypeList = startFilteredSimpleTypeList;
            this.processFilteredSimpleTypeList = processFilteredSimpleTypeList;
            // Counted once here. The list is stored by reference, not copied, so later changes to
            // it do not update markTypeCount; a list {0, 2, 5} gives 3. The list must not be null.
            markTypeCount = processFilteredSimpleTypeList.Count;
            // The array is kept as passed, so changes the caller makes to it show through
            // starsCost.
            this.starsCost = starsCost;
            this.superCatAbilityButton = superCatAbilityButton;
            this.levelSettings = levelSettings;
        }

        public SuperCatAbilityButton superCatAbilityButton { get; private set; }
        public Table table { get; private set; }
        public MarkCollection markCollection { get; private set; }
        public CombinationFinder combinationFinder { get; private set; }
        public float firstRowY { get; private set; }
        public int markTypeCount { get; private set; }
        public List<int> startFilteredSimpleTypeList { get; private set; }
        public List<int> processFilteredSimpleTypeList { get; private set; }
        public int[] starsCost { get; private set; }
        public LevelSettings levelSettings { get; private set; }
    }
}
