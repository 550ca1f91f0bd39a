/*
 * Static helpers that turn Direction values into opposite, rotated and vector forms, work out a
 * swipe direction from two screen points, and map exploding extra mark kinds to either a set of
 * directions or a list of rectangular blast areas. The direction sets are shared static arrays
 * handed out directly, so every caller gets the same instances. Cell and spawn point checks use 2D
 * physics overlap tests against the layer masks in LayerMasks. Each blast area comes from GetArea
 * as a min/max box scaled by the cell size the caller passes in.
 */
using RenriLia.Data;
using RenriLia.Debug;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RenriLia.Game
{
    public static class DirectionMethods
    {
        /// <summary>
        /// Gives the directions an exploder fires along; Bomb, SuperBomb, every wide exploder and
        /// None fall to the default and return null, so callers must handle null.
        /// </summary>
        public static Direction[] ArrayFromExtraType(ExtraMarkType extraType)
        {
            switch (extraType)
            {
                case ExtraMarkType.HorizontalExploder:
                    return horizontalList;
                case ExtraMarkType.VerticalExploder:
                    return verticalList;
                case ExtraMarkType.BothExploder:
                    return bothList;
                case ExtraMarkType.SuperExploder:
                    return superExploderList;
                case ExtraMarkType.BothExploderAngled:
                    return angledExploderList;
                default:
                    return null;
            }
        }


        /// <summary>
        /// True only for Left and Right; diagonals and None give false.
        /// </summary>
        public static bool isHorizontal(this Direction direction)
        {
            return (direction == Direction.Right || direction == Direction.Left);
        }

        /// <summary>
        /// Возвращает обратное направление
        /// </summary>
        /// <param name="direction">Направление</param>
        public static Direction Inverse(this Direction direction)
        {
            // Each diagonal flips on both axes, so UpLeft becomes DownRight; None and any unlisted
            // value map to None.
            switch (direction)
            {
                case Direction.Down:
                    return Direction.Up;
                case Direction.Up:
                    return Direction.Down;

                case Direction.Left:
                    return Direction.Right;
                case Direction.Right:
                    return Direction.Left;

                case Direction.UpLeft:
                    return Direction.DownRight;
                case Direction.UpRight:
                    return Direction.DownLeft;

                case Direction.DownLeft:
                    return Direction.UpRight;
                case Direction.DownRight:
                    return Direction.UpLeft;

                default:
                    return Direction.None;
            }
        }

        /// <summary>
        /// Поворачиет направление на 90 градусов (в данном случае по часовой стрелке)
        /// </summary>
        /// <param name="direction">Любое направление</param>
        /// <returns>Повёрнутое направление</returns>
        public static Direction Rotate90(this Direction direction)
        {
            // Cardinals turn clockwise Up, Right, Down, Left and back to Up, and diagonals step
            // clockwise UpLeft, UpRight, DownRight, DownLeft and back; anything else gives None.
            switch (direction)
            {
                case Direction.Down:
                    return Direction.Left;
                case Direction.Up:
                    return Direction.Right;
                case Direction.Left:
                    return Direction.Up;
                case Direction.Right:
                    return Direction.Down;
                case Direction.UpLeft:
                    return Direction.UpRight;
                case Direction.UpRight:
                    return Direction.DownRight;
                case Direction.DownLeft:
                    return Direction.UpLeft;
                case Direction.DownRight:
                    return Direction.DownLeft;
                default:
                    return Direction.None;
            }
        }


        /// <summary>
        /// Определяет через разницу между конечной позицией и начальной, и задает направление относительно их позиции
        /// </summary>
        /// <param name="deadZone">Задает размер мертвой зоны. При значении 0 системе мыши(касания) нехватает точности для определения направления</param>
        public static Direction Calculate(Vector2 startPosition, Vector2 endPosition, float deadZone = 0)
        {
            float x = endPosition.x - startPosition.x;
            float y = endPosition.y - startPosition.y;
            float absX = Mathf.Abs(x);
            float absY = Mathf.Abs(y);

            // The longer axis wins and ties go horizontal, so a drag from (0,0) to (3,3) is Right;
            // with deadZone 0.3 a drag of (0.2, -0.5) gives Down, while (0.2, 0.1) gives None
            // because 0.2 is not over 0.3.
            if (absX >= absY)
            {
                // When the horizontal axis dominates but stays inside the dead zone, the vertical
                // axis is not tried, so the result is None.
                if (absX > deadZone)
                    return x > 0 ? Direction.Right : Direction.Left;
            }
            else if (absY > deadZone)
                return y > 0 ? Direction.Up : Direction.Down;

            return Direction.None;
        }

        /// <summary>
        /// Diagonal results are not unit length (about 1.41). None or any unlisted value throws
        /// NotProperInputDataException instead of returning a zero vector.
        /// </summary>
        public static Vector3 ToVector(this Direction direction)
        {
            switch (direction)
            {
                case Direction.Down:
                    return Vector3.down;
                case Direction.Left:
                    return Vector3.left;
                case Direction.Right:
                    return Vector3.right;
                case Direction.Up:
                    return Vector3.up;
                case Direction.UpLeft:
                    return new Vector3(-1, 1);
                case Direction.UpRight:
                    return new Vector3(1, 1);
                case Direction.DownLeft:
                    return new Vector3(-1, -1);
                case Direction.DownRight:
                    return new Vector3(1, -1);

                default:
                    throw new NotProperInputDataException("Метод преобразующий направление в вектор получил недопустимое направление, или не получил никакого!");
            }
        }

        /// <summary>
        /// Callers that loop over All() try the directions in this order, so the order decides
        /// which direction a search reaches first.
        /// </summary>
        private static readonly Direction[] all = new Direction[] { Direction.Right, Direction.Left, Direction.Down, Direction.Up };
        private static readonly Direction[] allWithDiagonal = new Direction[] { Direction.Right, Direction.Left, Direction.Down, Direction.Up, 
                                                Direction.UpLeft, Direction.UpRight, Direction.DownLeft, Direction.DownRight };

        private static readonly Direction[] horizontalList = new Direction[] { Direction.Left, Direction.Right };
        private static readonly Direction[] verticalList = new Direction[] { Direction.Down, Direction.Up };
        /// <summary>
        /// Holds the same four directions as all, but in a different order.
        /// </summary>
        private static readonly Direction[] bothList = new Direction[] { Direction.Down, Direction.Up, Direction.Left, Direction.Right };
        /// <summary>
        /// Holds the same eight directions as allWithDiagonal, with the cardinals in a different
        /// order.
        /// </summary>
        private static readonly Direction[] superExploderList = new Direction[] { Direction.Down, Direction.Up, Direction.Left, Direction.Right, 
                                                            Direction.UpLeft, Direction.UpRight, Direction.DownLeft, Direction.DownRight };
        private static readonly Direction[] angledExploderList = new Direction[] { Direction.UpLeft, Direction.UpRight,
                                                                                    Direction.DownLeft, Direction.DownRight};


        /// <summary>
        /// Returns the shared array, not a copy, so callers must treat it as read-only.
        /// </summary>
        public static Direction[] All()
        {
            return all;
        }

        public static Direction[] AllWithDiagonal()
        {
            return allWithDiagonal;
        }

        /// <summary>
        /// Lazily yields the four cardinals in the same order as All(), skipping the one given.
        /// Passing a diagonal or None skips nothing. The sequence is non-generic, so each item
        /// arrives as an object and a typed foreach casts it back to Direction.
        /// </summary>
        public static IEnumerable AllExcept(Direction exceptDirection)
        {
            if (exceptDirection != Direction.Right)
                yield return Direction.Right;

            if (exceptDirection != Direction.Left)
                yield return Direction.Left;

            if (exceptDirection != Direction.Down)
                yield return Direction.Down;

            if (exceptDirection != Direction.Up)
                yield return Direction.Up;
        }



        /// <summary>
        /// Snaps a point to the transform position of the collider found under it on the cell
        /// layer; if no cell covers the point, the point comes back unchanged.
        /// </summary>
        public static Vector3 CenterOnCell(this Vector3 position)
        {
            Collider2D col = Physics2D.OverlapPoint(position, LayerMasks.cellLayer);
            if (col != null)
                return col.transform.position;
            return position;
        }



        /// <summary>
        /// Widens to Vector3 with z = 0, reuses the Vector3 overload, and drops z again through the
        /// implicit conversion on return.
        /// </summary>
        public static Vector2 CenterOnCell(this Vector2 position)
        {
            Vector3 ver = position;
            return CenterOnCell(ver);
        }

        /// <summary>
        /// True when any collider on the spawn point layer overlaps the position.
        /// </summary>
        public static bool PointHasSpawnPoint(this Vector3 position)
        {
            Collider2D col = Physics2D.OverlapPoint(position, LayerMasks.spawnPointsLayer);
            return (col != null);
        }


        /// <summary>
        /// Builds a box (x, y, x2, y2) centred on the mark that reaches xCount and yCount cells
        /// each way, plus a tenth of a cell of margin. With rowSize 1, xCount 1 and yCount 0 around
        /// (5, 2), the half-sizes are 1.1 and 0.1, giving (3.9, 1.9, 6.1, 2.1): the mark's row one
        /// cell either side, with the small margin keeping the next rows out.
        /// </summary>
        private static Vector4 GetArea(Vector2 markPosition, float rowSize, int xCount, int yCount)
        {
            float bonusX = (rowSize * (xCount + 0.1f));
            float bonusY = (rowSize * (yCount + 0.1f));

            float x = markPosition.x - bonusX;
            float y = markPosition.y - bonusY;

            float x2 = markPosition.x + bonusX;
            float y2 = markPosition.y + bonusY;

            return new Vector4(x, y, x2, y2);
        }



        /// <summary>
        /// Преобразует коробку, получает позиции краёв по отношению к марке
        /// </summary>
        /// <param name="markPosition">Позиция, от которой нужно найти края</param>
        /// <param name="rowSize">Размер полоски или строки, т.к. вычисление по размеру коробки будет не точным при поиске лишь одной строки, длинной в 1 квадрат</param>
        /// <returns>Возвращает List областей, каждая из четырёх значеий (x, y, x2, y2)</returns>
        public static List<Vector4> AreasFromExtraType(ExtraMarkType extraType, Vector3 markPosition, float rowSize)
        {
            List<Vector4> areas = new List<Vector4>();
            // Kinds without a case, None among them, return an empty list rather than null. A
            // reach of 9 makes a strip nine cells each way and one cell thick.
            switch (extraType)
            {
                case ExtraMarkType.VerticalExploder:
                    areas.Add(GetArea(markPosition, rowSize, 0, 9));
                    break;
                case ExtraMarkType.HorizontalExploder:
                    areas.Add(GetArea(markPosition, rowSize, 9, 0));
                    break;
                case ExtraMarkType.BothExploder:
                    areas.Add(GetArea(markPosition, rowSize, 0, 9));
                    areas.Add(GetArea(markPosition, rowSize, 9, 0));
                    break;
                case ExtraMarkType.Bomb:
                    // A reach of 1 each way covers a 3x3 block around the mark.
                    areas.Add(GetArea(markPosition, rowSize, 1, 1));
                    break;
                case ExtraMarkType.SuperBomb:
                    // The two boxes are 5 wide by 3 tall and 3 wide by 5 tall, so together they
                    // cover a 5x5 square without its four corners.
                    areas.Add(GetArea(markPosition, rowSize, 2, 1));
                    areas.Add(GetArea(markPosition, rowSize, 1, 2));
                    break;
                // This kind, like BothExploderAngled below, gets the same row and column strips as
                // BothExploder; its diagonals appear only in the direction sets from
                // ArrayFromExtraType.
                case ExtraMarkType.SuperExploder:
                    areas.Add(GetArea(markPosition, rowSize, 0, 9));
                    areas.Add(GetArea(markPosition, rowSize, 9, 0));
                    break;
                // A cross reach of 1 makes the strip three cells thick.
                case ExtraMarkType.VerticalExploderWide:
                    areas.Add(GetArea(markPosition, rowSize, 1, 9));
                    break;
                case ExtraMarkType.HorizontalExploderWide:
                    areas.Add(GetArea(markPosition, rowSize, 9, 1));
                    break;
                case ExtraMarkType.BothExploderWide:
                    areas.Add(GetArea(markPosition, rowSize, 1, 9));
                    areas.Add(GetArea(markPosition, rowSize, 9, 1));
                    break;
                // A three-wide column paired with a one-cell row.
                case ExtraMarkType.BothExploderWideV:
                    areas.Add(GetArea(markPosition, rowSize, 1, 9));
                    areas.Add(GetArea(markPosition, rowSize, 9, 0));
                    break;
                // A one-cell column paired with a three-tall row.
                case ExtraMarkType.BothExploderWideH:
                    areas.Add(GetArea(markPosition, rowSize, 0, 9));
                    areas.Add(GetArea(markPosition, rowSize, 9, 1));
                    break;
                case ExtraMarkType.BothExploderAngled:
                    areas.Add(GetArea(markPosition, rowSize, 0, 9));
                    areas.Add(GetArea(markPosition, rowSize, 9, 0));
                    break;
            }

            return areas;
        }
    }
}
