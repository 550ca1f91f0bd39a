using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RenriLia.Game.Marks;
using RenriLia.Data;


namespace RenriLia.Game.LevelGeneration
{
    /// <summary>
    /// Builds the level grid from pooled cells, then adds ground, slide points and platforms around
    /// them; slide point and platform lists are static, so only one table is live at a time.
    /// </summary>
    public class Table : MonoBehaviour
    {
        /// <summary>
        /// Filled once in Initialize from the pool; the indexer reads and writes this array
        /// directly, so indexes run from 0 to Count - 1.
        /// </summary>
        private GameObject[] cells;

        /// <summary>
        /// Список точек спавна мышек. Мышки спавнятся с первого столбца.
        /// </summary>
        public static List<GameObject> spawnPoints = new List<GameObject>();
        /// <summary>
        /// Static so RemoveSlidePoint and DirectionForSlidePoint can be reached without a table
        /// instance; recreated on every Initialize, so points from an earlier level are dropped.
        /// </summary>
        private static List<GameObject> slidePoints;
        private static List<PlatformMark> platformMarks;

        private GameObject groundPrefab;
        private GameObject slidepointPrefab;

        /// <summary>
        /// Guards MoveMarksOnPlatform against a second run starting while platforms from the first
        /// are still moving.
        /// </summary>
        private bool isMovingMarksOnPlatforms;

        /// <summary>
        /// Общее количество ячеек.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Флаг: идет ли вычисление возможности скольжения сейчас.
        /// </summary>
        public bool isCheckingSlideProbabilities { get; private set; }

        /// <summary>
        /// Отступ, для точек коллайдера, которые будут проверять тэг навешанного рядом слоя.
        /// </summary>
        private static readonly float slidePointShift = 0.2644f;

        /// <summary>
        /// Инициализация таблицы.
        /// </summary>
        /// <param name="poolOfCells">Пул ячеек, которые при создании таблицы будут расставлены в качестве основных наполнителей.</param>
        /// <param name="groundPrefab">Префаб "земли". Земля отрисовывается на месте пропуска генерации одного ряда.</param>
        /// <param name="slidepointPrefab">Префаб точки скольжения. Точка скольжения расставляется на каждую крайнюю ячейку ряда, и точки скольжения встречаются группами.</param>
        /// <param name="platforms">Список платформ.</param>
        public void Initialize(ObjectsPool poolOfCells, GameObject groundPrefab, GameObject slidepointPrefab, List<PlatformMark> platforms)
        {
            // The array is sized to the whole pool, so every pooled cell becomes a table cell,
            // including any the builder never positioned.
            cells = new GameObject[poolOfCells.Count];

            slidePoints = new List<GameObject>();

            for (int i = 0; i < poolOfCells.Count; i++)
            {
                // Each cell is taken from the pool with true, and the cells are renamed by table
                // order, which can differ from the names the pool gave them.
                cells[i] = poolOfCells.GetObject(true);
                cells[i].name = "Cell_" + i;
            }

            Count = cells.Length;

            this.groundPrefab = groundPrefab;
            this.slidepointPrefab = slidepointPrefab;

            // The list is kept as passed, not copied, so changes made by the builder's caller show
            // through here.
            platformMarks = platforms;
        }

        /// <summary>
        /// Создает вспомогательные объекты в "пустые места" между ячейками таблицы.
        /// </summary>
        public void CreateAdditionObjects(MarkCollection markCollection)
        {
            // Ground must exist before slide points are placed, because the slide point check
            // looks for cells and marks by physics overlap around each cell.
            CreateGround(groundPrefab);
            CreateSlidePoints(slidepointPrefab, markCollection);

            foreach (PlatformMark platform in platformMarks)
            {
                // Platforms are initialized only after ground and slide points exist, so they see
                // the finished board.
                platform.Initialize();
            }
        }

        /// <summary>
        /// Создание "земли" в таблице.
        /// </summary>
        /// <param name="groundPrefab">Префаб "земли". Используется, если сгенерированная таблица обнаружит пропуск между рядов.</param>
        private void CreateGround(GameObject groundPrefab)
        {
            // Создаем родительский объект объекта.
            GameObject groundCatalog = new GameObject("Ground");
            // Runs before slide points, and relies on all cells already sitting at their final
            // positions so the overlap test below reflects the real layout.
            groundCatalog.transform.SetParent(LevelGenerator.InGameObjectsCatalog);

            // Перебираем и генерируем "землю" на месте пустого шва между рядов.
            int nameIndex = 0;
            for (int i = 0; i < Count; i++)
            {
                // Получаем координаты потенциальной земли.
                Vector2 potentialGroundPosition = new Vector2(cells[i].transform.position.x, cells[i].transform.position.y - DataManager.instance.rowSize);

                // Проверяем, если высчитаннный отступ занят - пропускаем.
                if (Physics2D.OverlapPoint(potentialGroundPosition, LayerMasks.cellLayer) != null)
                    continue;

                // Если мы дошли до этого момента, значит это "пустое место" в таблице  = земля. Создаем объект.
                GameObject ground = Instantiate(groundPrefab, potentialGroundPosition, Quaternion.identity);

                // A cell with no cell one row below it gets ground there; for cells in the bottom
                // row this places ground under the whole row.
                ground.transform.SetParent(groundCatalog.transform);

                // nameIndex counts only created ground objects, so names stay contiguous even when
                // many cells are skipped.
                ground.name = "Ground_" + nameIndex;
                nameIndex++;
            }
        }

        /// <summary>
        /// Создание точек скольжения в таблице.
        /// </summary>
        /// <param name="slidepointPrefab">Префаб точки скольжения. Создает его на каждую крайнюю ячейку ряда.</param>
        private void CreateSlidePoints(GameObject slidepointPrefab, MarkCollection markCollection)
        {
            // Создаем родительский объект объекта.
            GameObject slidePointCatalog = new GameObject("SlidePoints");
            // Table slide points use ignoreStatic = true, so static marks beside a cell do not
            // block placement at build time.
            slidePointCatalog.transform.SetParent(LevelGenerator.InGameObjectsCatalog);

            // Расставляем очевидные точки по таблице.
            for (int i = 0; i < Count; i++)
            {
                // Получаем позицию ячейки.
                var cellPosition = (Vector2)cells[i].transform.position;

                // Определяем, нужно ли создавать на ней точку скольжения и с какой стороны.
                var checkResult = DirectionForSlidePoint(cellPosition, true);

                // Only Left or Right reach here; the tag set below is what later decides which
                // direction a mark is checked in.
                if (checkResult != Direction.None)
                {
                    // Если мы дошли до этого момента - мы можем создавать точку скольжения.
                    var slidePoint = Instantiate(slidepointPrefab, cellPosition, Quaternion.identity);

                    slidePoint.transform.SetParent(slidePointCatalog.transform);
                    // Slide points are registered before they are tagged, but the list keeps the
                    // same objects, so the tag set next is still seen by later checks.
                    slidePoints.Add(slidePoint);

                    // В зависимости от потенциального направления скольжения - присваиваем префабу тэг.
                    slidePoint.tag = checkResult == Direction.Right ? "SlidePoint_right" : "SlidePoint_left";
                }
            }

            // Расставляем "возможные" точки скольжения, сделанные "своими" у статических фургонов.
            var potentialSlidePoints = markCollection.MarksWhich(mark => mark.isStatic);

            // Every static mark also gets its own slide point, parented to the mark so it moves
            // with it; it carries the prefab's tag, not a left or right one.
            foreach (SimpleMark potentialStaticMark in potentialSlidePoints)
            {
                var slidePoint = Instantiate(slidepointPrefab, potentialStaticMark.thisTransform.position, Quaternion.identity);

                // Parenting to the mark rather than the catalog means destroying the mark also
                // destroys this slide point.
                slidePoint.transform.SetParent(potentialStaticMark.thisTransform);
                slidePoints.Add(slidePoint);

                // The mark keeps a reference so it can later find and remove its own slide point.
                potentialStaticMark.selfSlidePoint = slidePoint;
            }

            // Присваем имя для более удобного обзора в Hierarchy.
            for (int i = 0; i < slidePoints.Count; i++)
            {
                // Names follow list order, so table slide points are numbered first and static
                // mark slide points after them.
                slidePoints[i].name = "SlidePoint_" + i;
            }
        }

        /// <summary>
        /// Определяет, может ли эта ячейка быть местом для остановки фургона, который спускается с таблицы, или может ли он скатиться дальше с нее.
        /// </summary>
        /// <param name="cellPosition">Позиция проверяемой ячейки.</param>
        /// <param name="ignoreStatic">Флаг игнорирования статических объектов. Используется при создании таблицы.</param>
        public static Direction DirectionForSlidePoint(Vector2 cellPosition, bool ignoreStatic = false)
        {
            // Центрируем позицию на ячейке.
            cellPosition = DirectionMethods.CenterOnCell(cellPosition);

            // All neighbour offsets are whole multiples of rowSize, so the grid step must match
            // the spacing used when the table was built.
            var rowSize = DataManager.instance.rowSize;

            // Формируем позиции смежных ячеек слева, справа и снизу.
            Vector2 mouseDown = new Vector2(cellPosition.x, cellPosition.y - rowSize);

            // Neighbours one step left and right on the same row.
            Vector2 mouseLeft = new Vector2(cellPosition.x - rowSize, cellPosition.y);
            Vector2 mouseRight = new Vector2(cellPosition.x + rowSize, cellPosition.y);

            // These two use cellPosition.y - rowSize, so they lie diagonally below the left and
            // right neighbours.
            Vector2 mouseLeftDown = new Vector2(mouseLeft.x, cellPosition.y - rowSize);
            Vector2 mouseRightDown = new Vector2(mouseRight.x, cellPosition.y - rowSize);

            // Two steps away on the same row; these are used, shifted down by slidePointShift, to
            // find a slide point already placed at that spot.
            Vector2 pointOnMouseLeft = new Vector2(mouseLeft.x - rowSize, cellPosition.y);
            Vector2 pointOnMouseRight = new Vector2(mouseRight.x + rowSize, cellPosition.y);

            // Получаем коллайдеры сверху справа и слева.
            Collider2D cellRight = Physics2D.OverlapPoint(mouseRight, LayerMasks.cellLayer);
            // Null here means there is no cell beside the current one on that side.
            Collider2D cellLeft = Physics2D.OverlapPoint(mouseLeft, LayerMasks.cellLayer);

            // Получение позиции возможных точек под углом.
            Collider2D markRight = Physics2D.OverlapPoint(mouseRight, LayerMasks.markLayer);
            Collider2D markLeft = Physics2D.OverlapPoint(mouseLeft, LayerMasks.markLayer);

            // Получаем позицию на ячейке, чтобы определить, не является ли ячейка пустой.
            Collider2D currentCell = Physics2D.OverlapPoint(cellPosition, LayerMasks.markLayer);

            // Получаем точку с самой правой-верхней позиции.
            Collider2D rightDownSlidePoint = Physics2D.OverlapPoint(pointOnMouseRight + Vector2.down * slidePointShift, LayerMasks.slidePointLayer);
            // Получаем точку с самой левой-верхней позиции.
            Collider2D leftDownSlidePoint = Physics2D.OverlapPoint(pointOnMouseLeft + Vector2.down * slidePointShift, LayerMasks.slidePointLayer);

            // Проверка на отсутствие ячейки правее верхней.
            Collider2D checkPoint = Physics2D.OverlapPoint(mouseRightDown, LayerMasks.cellLayer);
            // Right is tried first, so a cell that qualifies both ways always gets Right; once the
            // lower-left cell exists, a failed right check returns None without trying Left.
            if (checkPoint != null)
            {
                // Проверка на отсутствие ячейки по левому нижнему краю от потенциальной точки скольжения.
                if (cellRight == null || !ignoreStatic && markRight != null && markRight.GetComponent<SimpleMark>().isStatic)
                {
                    // Spawn points sit above the first row, so a spawn point beside the cell
                    // blocks sliding toward it.
                    if (Physics2D.OverlapPoint(mouseRight, LayerMasks.spawnPointsLayer) == null)
                    {
                        // Проверка на наличие ячейки снизу справа от потенциальной точки скольжения.
                        if (Physics2D.OverlapPoint(mouseDown, LayerMasks.cellLayer) != null)
                        {
                            // A left-facing slide point two cells to the right would face this
                            // one, so Right is refused to avoid two points sliding into each
                            // other.
                            if (rightDownSlidePoint == null || !rightDownSlidePoint.CompareTag("SlidePoint_left"))
                            {
                                // A static mark on the current cell never gets a table slide
                                // point.
                                if (currentCell == null || !currentCell.GetComponent<SimpleMark>().isStatic)
                                {
                                    return Direction.Right;
                                }
                            }
                            // This early None means the left side is never checked when the cell
                            // below exists but the right checks fail.
                            return Direction.None;
                        }
                    }
                }
            }

            // Проверка на отсутствие ячейки левее верхней.
            checkPoint = Physics2D.OverlapPoint(mouseLeftDown, LayerMasks.cellLayer);
            // Mirror of the right side check, reached only when the right side did not return.
            if (checkPoint != null)
            {
                // Проверка на отсутствие ячейки по правому нижнему краю от потенциальной точки скольжения.
                if (cellLeft == null || !ignoreStatic && markLeft != null && markLeft.GetComponent<SimpleMark>().isStatic)
                {
                    if (Physics2D.OverlapPoint(mouseLeft, LayerMasks.spawnPointsLayer) == null)
                    {
                        // Проверка на наличие ячейки снизу слева от потенциальной точки скольжения.
                        if (Physics2D.OverlapPoint(mouseDown, LayerMasks.cellLayer) != null)
                        {
                            // A right-facing slide point two cells to the left would face this
                            // one, so Left is refused.
                            if (leftDownSlidePoint == null || !leftDownSlidePoint.CompareTag("SlidePoint_right"))
                            {
                                if (currentCell == null || !currentCell.GetComponent<SimpleMark>().isStatic)
                                {
                                    return Direction.Left;
                                }
                            }
                        }
                    }
                }
            }
            // Returned for cells with no lower diagonal cell on either side, for cells with a
            // neighbour on both sides, and for cells blocked by spawn points or static marks.
            return Direction.None;
        }

        /// <summary>
        /// Запускает проверку ячеек на наличие у них потенциального направления скольжения и их отсутствием нерешаемой ситуации.
        /// </summary>
        public IEnumerator StartSlideProbabilities()
        {
            // Проверяем, не идет ли сейчас вычисление.
            if (isCheckingSlideProbabilities)
                yield break;
            // Set before any yield so a second call during the run exits at once instead of
            // running the checks twice.
            isCheckingSlideProbabilities = true;

            // Запускаем вычисление возможности скольжения на каждой точке скольжения.
            for (int i = slidePoints.Count - 1; i >= 0; i--)
            {
                // Получаем фургон, который находится сейчас на точке скольжения.
                Collider2D markOnSlidePoint = Physics2D.OverlapPoint(slidePoints[i].transform.position, LayerMasks.markLayer);

                // Пропускаем, если SlidePoint пустая.
                if (markOnSlidePoint == null || markOnSlidePoint.tag == "PlaceHolder")
                    continue;

                // В зависимости от его тэга проверяем его направление.
                if (slidePoints[i].CompareTag("SlidePoint_left"))
                {
                    // Запускаем процесс вычисления на провяемом фургоне.
                    yield return StartCoroutine(markOnSlidePoint.GetComponent<SimpleMark>().CheckSlideProbability(slidePoints[i].transform.position, Direction.Left));
                }
                else if (slidePoints[i].CompareTag("SlidePoint_right"))
                {
                    // Запускаем процесс вычисления на провяемом фургоне.
                    yield return StartCoroutine(markOnSlidePoint.GetComponent<SimpleMark>().CheckSlideProbability(slidePoints[i].transform.position, Direction.Right));
                }
            }

            // If the coroutine is stopped early this flag stays true and every later call returns
            // at once.
            isCheckingSlideProbabilities = false;
        }

        /// <summary>
        /// Удаляет точку скольжения на будущее вычисление возможности движения.
        /// </summary>
        /// <param name="slidePointGameObject">Точка скольжения.</param>
        public static void RemoveSlidePoint(GameObject slidePointGameObject)
        {
            // Removed from the list before destroying, so no later check finds a destroyed object
            // through the list.
            slidePoints.Remove(slidePointGameObject);
            Destroy(slidePointGameObject);
        }

        /// <summary>
        /// Возвращает, имеются ли на уровне активные платформы.
        /// </summary>
        public bool HasPlatforms()
        {
            // platformMarks is static and set only in Initialize, so this needs Initialize to have
            // run first.
            return platformMarks.Count > 0;
        }

        /// <summary>
        /// Запуск перемещения платформ между ячеек.
        /// </summary>
        public IEnumerator MoveMarksOnPlatform()
        {
            // Проверяем, не идет ли сейчас вычисление.
            if (isMovingMarksOnPlatforms)
                yield break;
            // Set before the first yield so a repeat call while platforms move does nothing.
            isMovingMarksOnPlatforms = true;

            // Запускаем движение на каждой платформе.
            for (int i = 0; i < platformMarks.Count; i++)
            {
                var platform = platformMarks[i];
                // All platforms are started together, not one after another; the loop below waits
                // for all of them.
                StartCoroutine(platform.Move());
            }

            // Ожидаем завершения действия на всех дочерних платформах.
            var hasMoving = true;
            while (hasMoving)
            {
                // Waits at least once before checking, so platforms have a chance to set isMoving
                // before it is read.
                yield return WaitInstructions.WaitForChecking;

                // Проверяем, есть ли еще движущиеся платформы.
                hasMoving = false;
                for (int i = 0; i < platformMarks.Count; i++)
                {
                    if (platformMarks[i].isMoving)
                    {
                        hasMoving = true;
                        break;
                    }
                }
            }

            // Cleared only after every platform reports it has stopped.
            isMovingMarksOnPlatforms = false;
        }

        // ~~~ ИНДЕКСАТОР ТАБЛИЦЫ ~~~ //
        // Преврашает скрипт в массив ячеек. //

        /// <summary>
        /// Преврашает эту таблицу в массив ячеек.
        /// </summary>
        /// <param name="index">Индекс ячейки в массиве.</param>
        /// <returns>Ячейка (gameobject) под соответствующим индексом.</returns>
        public GameObject this[int index]
        {
            // No bounds check of its own; an index outside 0 to Count - 1 throws from the array.
            get { return cells[index]; }
            set { cells[index] = value; }
        }
    }
}
