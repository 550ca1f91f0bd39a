namespace RenriLia.Interface
{
    using RenriLia.Game.LevelGeneration;
    using UnityEngine;

    public class MoveIfBossMode : MonoBehaviour
    {
        [SerializeField]
        private Vector2 shift;

        private void Awake()
        {
            // Subscribed on every Awake and never removed, so each generation shifts this object
            // again.
            LevelGenerator.OnLevelGenerationCompleted += CheckForMove;
        }

        private void CheckForMove()
        {
            // Boss and honey-cat levels keep the original position; every other level shifts by
            // shift in local space.
            if (Level.level.CurrentLevelIsBossOrHoneyCat())
            {
                return;
            }
            transform.Translate(shift, Space.Self);
        }
    }
}
