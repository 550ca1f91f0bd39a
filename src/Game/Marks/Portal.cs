/*
 * Pairs each portal with a partner on the same row, so that a mark next to one portal can reach
 * the mark standing at the other. Only Right-facing portals search, and they write the link on
 * both sides. Every Right-facing portal's Initialize must therefore run before
 * GetMarkFromOtherside is used on either side.
 */
using RenriLia.Data;
using UnityEngine;

namespace RenriLia.Game.Marks
{ 
    public class Portal : MonoBehaviour
    {
        Transform thisTransform;

        Portal partnerPortal;
        
        public Direction portalDirection;

        /// <summary>
        /// Shared by all portals and set by the first Initialize from DataManager.instance.rowSize.
        /// </summary>
        private static bool rangeWasSet;
        private static float rowSize;
        private static float rowHalfSize;
        void Awake()
        {
            thisTransform = GetComponent<Transform>();
        }

        public void Initialize()
        {
            if (!rangeWasSet)
            {
                rowSize = DataManager.instance.rowSize;
                rowHalfSize = rowSize * 0.5f;
                rangeWasSet = true;
            }
            
            if (portalDirection == Direction.Right)
            {
                bool targetWasFound = false;

                // The search starts half a row to the left and steps a full row left on each pass.
                // Example: with rowSize 1 and this portal at x 5.5, the points x 4, 3, 2 and
                // onward are probed. The loop ends only when a portal is found.
                Vector2 partnerCheckPosition = thisTransform.position + rowHalfSize * Vector3.left;
                
                while (!targetWasFound)
                {
                    partnerCheckPosition += rowSize * Vector2.left;
                    Collider2D checkCollider = Physics2D.OverlapPoint(partnerCheckPosition, LayerMasks.portalLayer);
                    if (!ReferenceEquals(checkCollider, null))
                    {
                        targetWasFound = true;
                        partnerPortal = checkCollider.GetComponent<Portal>();
                        partnerPortal.partnerPortal = this; //Pair them;
                    }
                }
            }
            
        }

        public SimpleMark GetMarkFromOtherside()
        {
            // Probes the partner's own position on the mark layer and returns null if no mark is
            // there.
            Vector2 aimPosition = partnerPortal.thisTransform.position;
            Collider2D partnerCollider = Physics2D.OverlapPoint(aimPosition, LayerMasks.markLayer);
            if (!ReferenceEquals(partnerCollider, null))
            {
                return partnerCollider.GetComponent<SimpleMark>();
            }

            return null;
        }
    }
}
