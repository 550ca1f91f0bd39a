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
            // Subscribed on every Awake and removed in OnDestroy, so a destroyed object is never
            // shifted.
            LevelGenerator.OnLevelGenerationCompleted += CheckForMove;
        }

        private void CheckForMove()
        {
            // Boss and honey-cat levels shift by shift in local space; every other level keeps the
            // original position.
            if (!Level.level.CurrentLevelIsBossOrHoneyCat())
            {
                return;
            }
            transform.Translate(shift, Space.Self);
        }

        private void OnDestroy()
        {
            LevelGenerator.OnLevelGenerationCompleted -= CheckForMove;
        }
    }
}
