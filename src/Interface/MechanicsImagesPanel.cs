/*
 * Fills a row of image slots with sprites for the mechanics a level uses. Initialize deactivates
 * every slot, then tests LevelMechanicType as bit flags, filling the next free slot for each flag
 * that both the settings choose to show and usingMechanics contains.
 */
namespace RenriLia.Interface
{
    using RenriLia.Data.Serializable;
    using RenriLia.Game;
    using System;
    using UnityEngine;

    public class MechanicsImagesPanel : MonoBehaviour
    {
        [SerializeField]
        private LevelMechanicsShowingSettings settings;
        [SerializeField]
        private MechanicImage[] imageObjects;

        public void Initialize(LevelMechanicType usingMechanics)
        {
            foreach (var imageObject in imageObjects)
            {
                imageObject.Deactivate();
            }
            int objectsInRow = 0;
            int mechanicDegree = 1;
            // The loop runs once per LevelMechanicType value and tests flags 1, 2, 4 and so on;
            // e.g. with four values and usingMechanics = 5, flags 1 and 4 fill the first two slots
            // if the settings show them.
            for (int i = 0; i < Enum.GetValues(typeof(LevelMechanicType)).Length; i++)
            {
                LevelMechanicType mechanic = (LevelMechanicType)mechanicDegree;
                if (settings.MechanicNeedsToBeShown(mechanic))
                {
                    if ((usingMechanics & mechanic) == mechanic)
                    {
                        // Matches beyond the number of slots are dropped.
                        if (objectsInRow < imageObjects.Length)
                        {
                            imageObjects[objectsInRow++].Initialize(settings.GetSpriteForMechanic(mechanic));
                        }
                    }
                }
                mechanicDegree <<= 1;
            }
        }
    }
}
