/*
 * Keeps links from one mark to the marks directly right, left, above and below it. It finds each
 * one by probing the mark layer with Physics2D.OverlapPoint one row size away from the mark's
 * position. Each successful probe also writes the reverse link into the found mark's own
 * Neighbors, so two marks end up paired after only one probe. Diagonal and fallback lookups are
 * not stored but worked out on demand by following two links. Portals are found by probing the
 * portal layer half a row to the left or right, and the portal's partner gives the mark on the far
 * side.
 */
using System.Collections;
using RenriLia.Data;
using UnityEngine;

namespace RenriLia.Game.Marks
{
    public class Neighbors
    {
        readonly GameObject thisObject;
        
        /// <summary>
        /// These are shared by every instance and filled by the first constructor from
        /// DataManager.instance.rowSize. The row size must therefore be final before any Neighbors
        /// is built, because later changes are not picked up.
        /// </summary>
        private static  bool  rangesWereSet;
        private static float checkingRange;
        private static float halfCheckingRange;
        
        readonly Transform thisTransform;
        readonly SimpleMark thisMark;
        Collider2D leftCol;
        Collider2D rightCol;
        Collider2D upCol;
        Collider2D downCol;

        public Neighbors(SimpleMark thisMark)
        {
            if (!rangesWereSet)
            {
                checkingRange = DataManager.instance.rowSize;
                halfCheckingRange = checkingRange * 0.5f;
                rangesWereSet = true;
            }
            
            this.thisMark = thisMark;
            thisObject    = thisMark.gameObject;
            thisTransform = thisObject.transform;
        }
        
        //PROPERTIES
        public SimpleMark Bottom { get; private set; }
        public SimpleMark Left { get; private set; }
        public SimpleMark Right { get; private set; }
        public SimpleMark Up { get; private set; }
        
        /// <summary>
        /// Unity's bool conversion on SimpleMark treats a destroyed mark like null. The path
        /// through Up is tried first; if Up exists but has no Left, the result is null and the path
        /// through Left is not tried.
        /// </summary>
        public SimpleMark UpLeft => Up ? Up.neighbors.Left : (Left ? Left.neighbors.Up : null);
        public SimpleMark UpRight => Up ? Up.neighbors.Right : (Right ? Right.neighbors.Up : null);
        public SimpleMark BottomLeft => Bottom ? Bottom.neighbors.Left : (Left ? Left.neighbors.Bottom : null);
        public SimpleMark BottomRight => Bottom ? Bottom.neighbors.Right : (Right ? Right.neighbors.Bottom : null);

        public SimpleMark AnyFromRightSide => Right ? Right : (AnyFromRightDiagonal ? AnyFromRightDiagonal : null);
        public SimpleMark AnyFromLeftSide => Left ? Left : (AnyFromLeftDiagonal ? AnyFromLeftDiagonal : null);
        public SimpleMark AnyFromUpSide => Up ? Up : (AnyFromUpDiagonal ? AnyFromUpDiagonal : null);
        public SimpleMark AnyFromBottomSide => Bottom ? Bottom : (AnyFromBottomDiagonal ? AnyFromBottomDiagonal : null);

        public SimpleMark AnyFromLeftDiagonal => UpLeft ? UpLeft : (BottomLeft ? BottomLeft : null);
        public SimpleMark AnyFromRightDiagonal => UpRight ? UpRight : (BottomRight ? BottomRight : null);
        public SimpleMark AnyFromUpDiagonal => UpRight ? UpRight : (UpLeft ? UpLeft : null);
        public SimpleMark AnyFromBottomDiagonal => BottomRight ? BottomRight : (BottomLeft ? BottomLeft : null);
        
        /// <summary>
        /// Unlike the other lookups, this uses ReferenceEquals, so a destroyed but still referenced
        /// mark can be returned. The order checked is Right, Bottom, Left, Up.
        /// </summary>
        public SimpleMark Any => !ReferenceEquals(Right, null) ? Right : (!ReferenceEquals(Bottom, null) ? Bottom : (!ReferenceEquals(Left,null) ? Left : (!ReferenceEquals(Up, null) ? Up : null)));
        
        /// <summary>
        /// The non-generic enumerator lets foreach walk the present orthogonal neighbours in the
        /// order Bottom, Left, Right, Up, skipping empty or destroyed ones; items come out as
        /// object.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            if (Bottom)
                yield return Bottom;
            if (Left)
                yield return Left;
            if (Right)
                yield return Right;
            if (Up)
                yield return Up;
        }

        public void ResetNeighbors()
        {
            Right  = null;
            Left   = null;
            Up     = null;
            Bottom = null;
        }
        
        /// <summary>
        /// Probes only to the right and below. Each probe also sets the found mark's Left or Up, so
        /// running this over every mark links all four sides with half the probes.
        /// </summary>
        public void SetNeighborsHalf()
        {
            if (ReferenceEquals(Right, null))
                SetRight();
            if (ReferenceEquals(Bottom, null))
                SetBottom();
        }

        /// <summary>
        /// Only empty slots are probed and filled links are kept, so call ResetNeighbors first to
        /// re-query after marks move.
        /// </summary>
        public void SetNeighbors()
        {
            if (ReferenceEquals(Right, null))
                SetRight();
            if (ReferenceEquals(Left, null))
                SetLeft();
            if (ReferenceEquals(Up, null))
                SetUp();
            if (ReferenceEquals(Bottom, null))
                SetBottom();
        }

        /// <summary>
        /// Writes one link without probing and without touching the other mark; directions outside
        /// the four cases are ignored.
        /// </summary>
        public void StraightSet(Direction direction, SimpleMark value)
        {
            switch (direction)
            {
                case Direction.Right:
                    Right = value;
                    break;
                case Direction.Left:
                    Left = value;
                    break;
                case Direction.Down:
                    Bottom = value;
                    break;
                case Direction.Up:
                    Up = value;
                    break;
            }
        }

        public SimpleMark FromDirection(Direction direction)
        {
            switch (direction)
            {
                case Direction.Right:
                    return Right;
                case Direction.Left:
                    return Left;
                case Direction.Down:
                    return Bottom;
                case Direction.Up:
                    return Up;
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Both marks are cleared before either one probes. Links that this mark's probes write
        /// into aim through StraightSet are then kept, because aim's SetNeighbors only fills empty
        /// slots.
        /// </summary>
        public void RefreshWith(SimpleMark aim)
        {
            aim.neighbors.ResetNeighbors();
            ResetNeighbors();
            SetNeighbors();
            aim.neighbors.SetNeighbors();
        }

        public bool isNeighborFor(SimpleMark mark)
        {
            // Without this check, an empty side (which gives null) would match a null argument and
            // report true.
            if (ReferenceEquals(mark, null))
                return false;
            // Casts 0 to 3 to Direction; any value FromDirection does not handle gives null and
            // cannot match.
            for (int i = 0; i < 4; i++)
            {
                if (ReferenceEquals(FromDirection((Direction) i), mark))
                    return true;
            }

            return false;
        }
        
        void SetRight()
        {
            // Example: with rowSize 1 and the mark at (3, 2), the point (4, 2) is probed.
            Vector2 rightCheckPosition = new Vector2(thisTransform.position.x + checkingRange, thisTransform.position.y);
            rightCol = Physics2D.OverlapPoint(rightCheckPosition, LayerMasks.markLayer);
            if (!ReferenceEquals(rightCol, null))
            {
                // The reverse link makes the found mark point back at this one without a second
                // probe.
                Right = rightCol.GetComponent<SimpleMark>();
                Right.neighbors.StraightSet(Direction.Left, thisMark);
            }
        }
        
        void SetLeft()
        {
            Vector2 leftCheckPosition = new Vector2(thisTransform.position.x - checkingRange, thisTransform.position.y);
            leftCol = Physics2D.OverlapPoint(leftCheckPosition, LayerMasks.markLayer);
            if (!ReferenceEquals(leftCol, null))
            {
                Left = leftCol.GetComponent<SimpleMark>();
                Left.neighbors.StraightSet(Direction.Right, thisMark);
            }
        }
        
        void SetUp()
        {
            Vector2 upCheckPosition = new Vector2(thisTransform.position.x, thisTransform.position.y + checkingRange);
            upCol = Physics2D.OverlapPoint(upCheckPosition, LayerMasks.markLayer);
            if (!ReferenceEquals(upCol, null))
            {
                Up = upCol.GetComponent<SimpleMark>();
                Up.neighbors.StraightSet(Direction.Down, thisMark);
            }
        }

        void SetBottom()
        {
            Vector2 bottomCheckPosition = new Vector2(thisTransform.position.x, thisTransform.position.y - checkingRange);
            downCol = Physics2D.OverlapPoint(bottomCheckPosition, LayerMasks.markLayer);
            if (!ReferenceEquals(downCol, null))
            {
                Bottom = downCol.GetComponent<SimpleMark>();
                Bottom.neighbors.StraightSet(Direction.Up, thisMark);
            }
        }

        /// <summary>
        /// Only Right and Left are checked; any other direction reports no portal. The probe point
        /// lies half a row from the mark, between it and the next cell.
        /// </summary>
        public bool HasPortal(Direction direction, out Portal portal)
        {
            Vector3 portalVector;

            switch (direction)
            {
                case Direction.Right:
                    portalVector = Vector3.right;
                    break;
                case Direction.Left:
                    portalVector = Vector3.left;
                    break;
                default:
                    portal = null;
                    return false;
            }

            // Example: with rowSize 1 and the mark at (3, 2), Right probes the point (3.5, 2).
            Vector2 portalPositionToCheck = thisTransform.position + halfCheckingRange * portalVector;
            Collider2D portalCollider     = Physics2D.OverlapPoint(portalPositionToCheck, LayerMasks.portalLayer);

            if (!ReferenceEquals(portalCollider, null))
            {
                portal = portalCollider.GetComponent<Portal>();
                return true;
            }

            portal = null;
            return false;
        }

        /// <summary>
        /// Returns null when there is no portal on that side or when no mark stands at the partner
        /// portal.
        /// </summary>
        public SimpleMark GetMarkFromPortal(Direction direction)
        {
            if (HasPortal(direction, out var portal))
            {
                return portal.GetMarkFromOtherside();
            }

            return null;
        }

        /// <summary>
        /// The direction from this mark to the other one is inverted to get the side of this mark
        /// facing it. The two are companions only when that side's portal leads to exactly
        /// otherMark.
        /// </summary>
        public bool isPortalCompanion(SimpleMark otherMark)
        {
            Direction directionFromThisToOtherMark =
                DirectionMethods.Calculate(thisTransform.position, otherMark.thisTransform.position, 0f);
            Direction directionFromOtherMarkToThis = DirectionMethods.Inverse(directionFromThisToOtherMark);
            return ReferenceEquals(GetMarkFromPortal(directionFromOtherMarkToThis), otherMark);

        }
    }
}
