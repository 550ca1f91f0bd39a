/*
 * Moves the mark standing on a platform's cell one row along the platform's local right axis. It
 * either slides the mark there or, when a portal lies on that side, hands it to the mark's portal
 * swap. Initialize fixes the target cell, the direction and the portal flag once. The Move
 * coroutine later acts on whatever mark is on the cell, with isMoving true while it runs.
 */
using System.Collections;
using RenriLia.Data;
using UnityEngine;

namespace RenriLia.Game.Marks
{
    public class PlatformMark : MonoBehaviour
    {
        //Cashed components...
        Transform thisTransform;

        bool isPortalHere;
        
        /// <summary>
        /// Shared by all platforms and read from DataManager.instance on the first Initialize only.
        /// </summary>
        private static bool   speedsWereSet = false;
        private static float  platformSpeed;
        private static float  doubledPlatformSpeed;
        private static float rowSize;
        
        Vector3   aimPosition;
        Direction direction;           

        public bool isMoving;
        
        void Awake()
        {
            //Initializing all cashed components...
            thisTransform = GetComponent<Transform>();
        }
        /// <summary>
        /// Must run after marks and portals are placed and paired. The aim is taken from the
        /// platform's own cell; the portal check is made once here, and only if a mark stands on
        /// the cell.
        /// </summary>
        public void Initialize()
        {
            if (!speedsWereSet)
            {
                platformSpeed = DataManager.instance.commonSettings.platformSpeed;
                doubledPlatformSpeed = platformSpeed * 2;
                rowSize = DataManager.instance.rowSize;
                speedsWereSet = true;
            }
            Collider2D checkCollider = Physics2D.OverlapPoint(thisTransform.position, LayerMasks.markLayer);

            // thisTransform.right follows the platform's rotation; CenterOnCell snaps the point
            // one row away to a cell centre.
            aimPosition = DirectionMethods.CenterOnCell(thisTransform.position + thisTransform.right * rowSize);
            direction = DirectionMethods.Calculate(thisTransform.position, aimPosition, 0f);

            // Because HasPortal answers only for Right and Left, a platform aimed up or down never
            // sets isPortalHere.
            if (checkCollider != null)
            {
                SimpleMark currentParentMark = checkCollider.GetComponent<SimpleMark>();

                SimpleMark portalMark = currentParentMark.neighbors.GetMarkFromPortal(direction);

                if (!ReferenceEquals(portalMark, null))
                {
                    isPortalHere = true;
                }
            }
        }
        public IEnumerator Move()
        {
            var cellCollider = Physics2D.OverlapPoint(thisTransform.position, LayerMasks.markLayer);
            if (cellCollider != null)
            {
                isMoving = true;
                SimpleMark mark = cellCollider.GetComponent<SimpleMark>();

                if(isPortalHere)
                {
                    SimpleMark markFromPortal = mark.neighbors.GetMarkFromPortal(direction);
                    // The portal swap is given double the platform speed.
                    yield return StartCoroutine(mark.PortalSwapOneSide(markFromPortal, direction, doubledPlatformSpeed));
                }
                else
                {
                    // The mark is kinematic while this coroutine drives its position and is
                    // released after the final snap.
                    mark.SetKinematic(true);
                    mark.isFalling = true;
                    
                    // Stops once within about 0.045 units (squared distance 0.002), then snaps
                    // exactly. Example: platformSpeed 2 at 60 frames per second moves the mark
                    // about 0.033 units per frame.
                    while ((mark.thisTransform.position - aimPosition).sqrMagnitude > 0.002f)
                    {
                        mark.thisTransform.position = Vector3.MoveTowards(mark.thisTransform.position, aimPosition, Time.deltaTime * platformSpeed);
                        yield return null;
                    }
                    mark.thisTransform.position = aimPosition;
                    
                    mark.SetKinematic(false);
                }
            }

            // Also reached when no mark is on the cell, in which case isMoving was never set true.
            isMoving = false;
        }
    }
}
