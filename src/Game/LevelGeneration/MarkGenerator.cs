/*
 * Creates the marks for a table and rerolls them when the board is unusable. Generate pools one
 * mark per table cell, places mark i on cell i and hands the pool to a new MarkCollection.
 * Regenerate reuses those same marks: it clears their flags and extra types, gives new random
 * types and reapplies the custom entries before relinking neighbors.
 */
using UnityEngine;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Debug;

namespace RenriLia.Game.LevelGeneration
{
    //Generates Marks
    public class MarkGenerator
    {
        public MarkGenerator()
        {
        }

        public MarkCollection Generate(GameObject markPrefab, LevelSettings levelSettings, Table table, 
            ObjectsPool subMarksPool, ObjectsPool placeHoldersPool, MarkTypePair[] customTypeMarkIndexes)
        {
            // Throws when the mark prefab or the table is missing, before any pooling starts.
            if (markPrefab == null || table == null) throw new NotProperInputDataException("Не переданы префабы фишек или объект игрового поля!");

            ObjectsPool markPool = new ObjectsPool(markPrefab, table.Count, false, LevelGenerator.PoolsCatalog, "Mark_");
            for (int i = 0; i < markPool.Count; i++)
            {
                markPool[i].transform.position = table[i].transform.position; //Positioning generic marks even if they are disabled    
            }

            return new MarkCollection(markPool, subMarksPool, placeHoldersPool, levelSettings, customTypeMarkIndexes);
        }

        /// <summary>
        /// Custom entries use the same Index/Length range rule as the MarkCollection constructor,
        /// but only entries with Type 0 or above are reapplied; negative entries are skipped here.
        /// </summary>
        public void Regenerate(MarkCollection markCollection, Table table, MarkTypePair[] customTypeMarkIndexes, System.Collections.Generic.List<int> startFilteredSimpleTypeList)
        {
            //create random types
            for (int i = 0; i < markCollection.Count; i++)
            {
                var mark = markCollection[i];

                mark.SetExtraType(ExtraMarkType.None, true, false);
                mark.ChangeType(SimpleMarkType.None, false, true, startFilteredSimpleTypeList, false);
                mark.isStatic = false;
                mark.isChained = false;
                mark.isBreakable = false;
                mark.isBubbled = false;
            }

            //predefined custom types
            if (customTypeMarkIndexes != null)
            {
                for (int i = 0; i < customTypeMarkIndexes.Length; i++)
                {
                    int markIndex = customTypeMarkIndexes[i].Index;
                    int length = customTypeMarkIndexes[i].Length;
                    do
                    {
                        if (customTypeMarkIndexes[i].Type >= 0)
                        {
                            markCollection[markIndex].ChangeType((SimpleMarkType)customTypeMarkIndexes[i].Type, false, false, null,false);
                            if (customTypeMarkIndexes[i].ExtraType != 0)
                            {
                                markCollection[markIndex].SetExtraType((ExtraMarkType)customTypeMarkIndexes[i].ExtraType, true, false);
                            }
                            markCollection[markIndex].isChained = customTypeMarkIndexes[i].isChained;
                            markCollection[markIndex].isStatic = customTypeMarkIndexes[i].isStatic;
                            markCollection[markIndex].isBreakable = customTypeMarkIndexes[i].isBreakable;
                            markCollection[markIndex].isBubbled = customTypeMarkIndexes[i].isBubbled;
                        }

                        if (length > 1)
                        {
                            markIndex++;
                        }
                    } while (--length > 0);
                }
            }
            // Neighbors are relinked only after all types and flags have been set.
            markCollection.SetAllNeighbors();
        }
    }
}
