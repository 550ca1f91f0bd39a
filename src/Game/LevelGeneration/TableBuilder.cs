using System.Collections.Generic;
using UnityEngine;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Game.Marks;
using RenriLia.Graphics;
using RenriLia.Debug;


namespace RenriLia.Game.LevelGeneration
{
    /// <summary>
    /// Lays out cells row by row from level settings and adds spawn points, portals, platforms and
    /// walls at the same time; it is a plain class, so it uses Object.Instantiate.
    /// </summary>
    public class TableBuilder
    {
        /// <summary>
        /// Reassigned per row in GenerateTable, so after a build it holds the last row's width, not
        /// the width given to the constructor.
        /// </summary>
        private float areaWidth;
        /// <summary>
        /// Lowered in GenerateTable before the rows are placed, so one builder is meant for one
        /// build.
        /// </summary>
        private float firstRowY;

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="areaWidth">Ширина игровой области.</param>
        /// <param name="firstRowY">Позиция генерации первого ряда.</param>
        public TableBuilder(float areaWidth, float firstRowY)
        {
            this.areaWidth = areaWidth;
            this.firstRowY = firstRowY;
        }

        /// <summary>
        /// Строит и располагает логически таблицу ячеек в указанном игровом пространстве.
        /// </summary>
        /// <param name="table">Таблица для генерации.</param>
        /// <param name="cellPrefab">Префаб ячейки.</param>
        /// <param name="groundPrefab">Префаб ямы.</param>
        /// <param name="spawnpointPrefab">Префаб точки респауна.</param>
        /// <param name="slidepointPrefab">Префаб точки скольжения.</param>
        /// <param name="wallPrefab">Префаб стены.</param>
        /// <param name="portalPrefab">Префаб портала.</param>
        /// <param name="platformPrefabs">Префабы платформ.</param>
        /// <param name="levelSettings">Конфигурация создаваемого уровня.</param>
        /// <param name="tileSystem">Ссылка на TileSystem, чтобы отрисовывать боковые границы таблицы.</param>
        public void GenerateTable(Table table, GameObject cellPrefab, GameObject groundPrefab, GameObject spawnpointPrefab,
            GameObject slidepointPrefab, GameObject wallPrefab, GameObject portalPrefab, GameObject[] platformPrefabs,
            LevelSettings levelSettings, TileSystem tileSystem)
        {
            // Runs first so a missing prefab or more than 9 rows throws before any object is
            // created.
            CheckInputParametres(cellPrefab, groundPrefab, spawnpointPrefab, slidepointPrefab, levelSettings.rowsCount);

            //Получение входных данных.
            var rowsCount = levelSettings.rowsCount;
            // Copies are taken so the lookups below do not change the level settings.
            var exceptCellIndexes = new List<int>(levelSettings.exceptCellIndexes);
            var spawnPointCellIndexes = new List<int>(levelSettings.spawnPointCellIndexes);
            var wallRightIndexes = new List<int>(levelSettings.wallRightIndexes);
            var wallDownIndexes = new List<int>(levelSettings.wallDownIndexes);
            var portalRightIndexes = new List<int>(levelSettings.portalRightIndexes);
            var portalLeftIndexes = new List<int>(levelSettings.portalLeftIndexes);
            var platformIndexes = levelSettings.GetPlatformIndexes();

            // Подсчет размера смещения ряда слева при генерации.
            // Каждый ряд генерируется с шириной 9 ячеек.
            float xShiftFactor = (9 - rowsCount.Length) * DataManager.instance.rowSize;

            // Шаг между рядами и ячейками.
            float rowOffset = DataManager.instance.rowSize;

            // Присваивление параметрам начальных значений для прохода по ряду.
            firstRowY -= xShiftFactor * 0.5f;

            // Создание пула ячеек. Пул ячеек дает нам доступ к пред созданным ячейкам, чтобы мы могли их активировать по мере необходимости, тем самым не создавая лишний раз префабы.
            var poolOfCells = new ObjectsPool(cellPrefab, levelSettings.GetMarksCount(), false, LevelGenerator.PoolsCatalog,
                "Cell_");

            //Очистка списка точек респауна и создание его родительских объектов в игровом пространстве.
            Table.spawnPoints.Clear();
            // Spawn points are cleared here because the list is static and would otherwise keep
            // points from the previous level.
            var spawnpointsCatalog = new GameObject("SpawnPoints");
            var wallsCatalog = new GameObject("Walls");
            var portalsCatalog = new GameObject("Portals");
            var platformsCatalog = new GameObject("Platforms");
            spawnpointsCatalog.transform.SetParent(LevelGenerator.InGameObjectsCatalog);
            wallsCatalog.transform.SetParent(LevelGenerator.InGameObjectsCatalog);
            portalsCatalog.transform.SetParent(LevelGenerator.InGameObjectsCatalog);
            platformsCatalog.transform.SetParent(LevelGenerator.InGameObjectsCatalog);

            // Дополнительные вспомогательные объекты: стены, порталы, точки респауна и платформы.
            var platforms = new List<PlatformMark>();


            // Генерация ряда классическим циклом for, для использования параметра индекса.
            float indentation, areaWidthWithoutShift = areaWidth, xRowPositionForGenerate, xCurrentIndexPosition, yRowPositionForGenerate = firstRowY;
            // cellIndex counts only placed cells and indexes the pool and the portal, wall,
            // platform and spawn lists; slotIndex also counts skipped cells and indexes only
            // exceptCellIndexes.
            int cellIndex = 0, slotIndex = 0;
            for (int rowI = 0; rowI < rowsCount.Length; rowI++)
            {
                // Формирование позиции первого ряда.
                xShiftFactor = (9 - rowsCount[rowI]) * DataManager.instance.rowSize;
                areaWidth = areaWidthWithoutShift - xShiftFactor;
                xRowPositionForGenerate = -areaWidth * 0.5f;

                for (int cellI = 0; cellI < rowsCount[rowI]; cellI++)
                {
                    // Проверка, если текущий  любой количество итераций, которые надо пропустить при построении уровня.
                    for (; exceptCellIndexes.Contains(slotIndex) && cellI != rowsCount[rowI]; cellI++, slotIndex++)
                        ;

                    // Проверка на пропуск ряда.
                    if (cellI == rowsCount[rowI])
                        break;

                    // Position uses cellI, so skipped slots still leave gaps in the row.
                    xCurrentIndexPosition = xRowPositionForGenerate + rowOffset * cellI;

                    // Обращение к пулу за доступной ячейкой и формирование ее положения.
                    poolOfCells[cellIndex].transform.position = new Vector3(xCurrentIndexPosition, yRowPositionForGenerate, 0);

                    // Проверка на необходимость создания точки респауна.
                    if (rowI == 0 || spawnPointCellIndexes.Contains(cellIndex))
                    {
                        // Spawn points sit one rowSize above their cell, which Table checks on the
                        // spawn point layer beside a cell.
                        var spawnPoint = Object.Instantiate(spawnpointPrefab, new Vector3(xCurrentIndexPosition, yRowPositionForGenerate + DataManager.instance.rowSize, 0), Quaternion.identity);
                        spawnPoint.transform.SetParent(spawnpointsCatalog.transform);
                        Table.spawnPoints.Add(spawnPoint);
                    }

                    // Проверка на необходимость постройки порталов.
                    CreatePortals(portalPrefab, portalRightIndexes, portalLeftIndexes,
                        cellIndex, xCurrentIndexPosition, yRowPositionForGenerate, portalsCatalog);

                    // Проверка на необходимость построения платформ.
                    CreatePlatforms(cellIndex, xCurrentIndexPosition, yRowPositionForGenerate, platformPrefabs,
                        platformsCatalog, platformIndexes, ref platforms);

                    // Проверка на необходимость построения стен.
                    CreateWalls(wallPrefab, wallRightIndexes, cellIndex, xCurrentIndexPosition, yRowPositionForGenerate, wallsCatalog, wallDownIndexes);

                    // Переход к следующему элементу.
                    cellIndex++;
                    slotIndex++;
                }

                // Spawn height is taken from the first row before Y moves down for the next row.
                if (rowI == 0)
                    DataManager.instance.SpawnPositionY = yRowPositionForGenerate + DataManager.instance.rowSize;

                // Пересчитываем высоты в материалах из-за управления отрисовкой по MaskTexture.
                MaterialManager.CalculateMaterialHeights();
                // Расчет позиции следующего ряда.
                yRowPositionForGenerate -= rowOffset;

                // Y has already moved down, so one row offset is added back; with 9 rows the
                // centre is the fifth row.
                if (rowI == rowsCount.Length / 2)
                    DataManager.instance.tableCenterPosition = new Vector2(0, yRowPositionForGenerate + rowOffset);
            }

            // Формируем свойства таблицы.
            table.Initialize(poolOfCells, groundPrefab, slidepointPrefab, platforms);
        }

        /// <summary>
        /// Доплогическая генерация порталов для таблицы.
        /// </summary>
        /// <param name="portalPrefab">Префаб порталов.</param>
        /// <param name="portalRightIndexes">Индексы таблицы, где каждый создается портал направленный вправо.</param>
        /// <param name="portalLeftIndexes">Индексы таблицы, где каждый создается портал направленный влево.</param>
        /// <param name="cellIndex">Текущая ячейка, проверку под имеющиесе порталы в которой будет производиться.</param>
        /// <param name="yPos">Позиция ячейки по оси Y.</param>
        /// <param name="xPos">Позиция ячейки по оси X.</param>
        /// <param name="portalsCatalog">Каталог в иерархии для удобного сортирования порталов по каталогам.</param> 
        private void CreatePortals(GameObject portalPrefab, List<int> portalRightIndexes, List<int> portalLeftIndexes, int cellIndex,
            float xPos, float yPos, GameObject portalsCatalog)
        {
            // Portals are initialized only after both directions are created, so a cell with both
            // sees the other.
            var portalsList = new List<Portal>();

            if (portalRightIndexes.Contains(cellIndex))
            {
                // Right and left lists are checked separately, so one cell index can hold two
                // portals facing opposite ways.
                Portal portal = Object.Instantiate(portalPrefab, new Vector3(xPos, yPos, 0), Quaternion.identity).GetComponent<Portal>();
                portal.portalDirection = Direction.Right;
                portalsList.Add(portal);

                portal.transform.SetParent(portalsCatalog.transform);
            }
            if (portalLeftIndexes.Contains(cellIndex))
            {
                Portal portal = Object.Instantiate(portalPrefab, new Vector3(xPos, yPos, 0), Quaternion.identity).GetComponent<Portal>();
                // A left portal is the same prefab turned 180 degrees.
                portal.transform.Rotate(0, 0, 180);
                portal.portalDirection = Direction.Left;
                portalsList.Add(portal);

                portal.transform.SetParent(portalsCatalog.transform);
            }

            foreach (Portal portal in portalsList)
            {
                portal.Initialize();
            }
        }

        /// <summary>
        /// Догенерация стен для таблицы.
        /// </summary>
        /// <param name="wallPrefab">Префаб стены.</param>
        /// <param name="wallRightIndexes">Индексы, на которых необходимо догенерировать стену справа.</param>
        /// <param name="cellIndex">Ячейка, на которой по индексу массивов r или d необходимо догенерировать стену.</param>
        /// <param name="xPos">Позиция ячейки по оси X.</param>
        /// <param name="yPos">Позиция ячейки по оси Y.</param>
        /// <param name="wallsCatalog">Каталог в иерархии для удобного сортирования стен по каталогам.</param>
        /// <param name="wallDownIndexes">Индексы, на которых необходимо догенерировать стену снизу.</param>
        private static void CreateWalls(GameObject wallPrefab, List<int> wallRightIndexes, int cellIndex, float xPos,
            float yPos, GameObject wallsCatalog, List<int> wallDownIndexes)
        {
            if (wallRightIndexes.Contains(cellIndex))
            {
                // A right wall uses the prefab as is; a down wall is the same prefab turned -90
                // degrees, and one cell can have both.
                GameObject wall = Object.Instantiate(wallPrefab, new Vector3(xPos, yPos, 0), Quaternion.identity);
                wall.transform.SetParent(wallsCatalog.transform);
            }
            if (wallDownIndexes.Contains(cellIndex))
            {
                GameObject wall = Object.Instantiate(wallPrefab, new Vector3(xPos, yPos, 0), Quaternion.identity);
                wall.transform.Rotate(0, 0, -90);
                wall.transform.SetParent(wallsCatalog.transform);
            }
        }

        /// <summary>
        /// Геренирация непроходных платформ.
        /// </summary>
        /// <param name="cellIndex">Ячейка, на которой по индексу массивов необходимо догенерировать платформу.</param>
        /// <param name="xPos">Позиция ячейки по оси X.</param>
        /// <param name="yPos">Позиция ячейки по оси Y.</param>
        /// <param name="platformPrefabs">Префабы платформ.</param>
        /// <param name="platformCatalog">Каталог в иерархии для удобного сортирования стен по каталогам.</param> 
        /// <param name="platformIndexes">Индексы, на которых необходимо догенерировать платформы.</param>
        /// <param name="platforms">Список генерируемых платформ.</param>
        private static void CreatePlatforms(int cellIndex, float xPos, float yPos, GameObject[] platformPrefabs,
            GameObject platformCatalog, List<List<int>> platformIndexes, ref List<PlatformMark> platforms)
        {
            // Stays null when the index is in no list, and then nothing is added.
            GameObject platform = null;

            // Пилы
            if (platformIndexes[0].Contains(cellIndex))
            {
                platform = Object.Instantiate(platformPrefabs[0], new Vector3(xPos, yPos, 0), Quaternion.identity);
            }
            else if (platformIndexes[1].Contains(cellIndex))
            {
                platform = Object.Instantiate(platformPrefabs[0], new Vector3(xPos, yPos, 0), Quaternion.identity);
                platform.transform.Rotate(0, 0, 180);
            }
            else if (platformIndexes[2].Contains(cellIndex))
            {
                platform = Object.Instantiate(platformPrefabs[0], new Vector3(xPos, yPos, 0), Quaternion.identity);
                platform.transform.Rotate(0, 0, 90);
            }
            else if (platformIndexes[3].Contains(cellIndex))
            {
                platform = Object.Instantiate(platformPrefabs[0], new Vector3(xPos, yPos, 0), Quaternion.identity);
                platform.transform.Rotate(0, 0, -90);
            }

            // Ракеты
            else if (platformIndexes[4].Contains(cellIndex))
            {
                platform = Object.Instantiate(platformPrefabs[1], new Vector3(xPos, yPos, 0), Quaternion.identity);
            }
            else if (platformIndexes[5].Contains(cellIndex))
            {
                platform = Object.Instantiate(platformPrefabs[1], new Vector3(xPos, yPos, 0), Quaternion.identity);
                platform.transform.Rotate(0, 0, 180);
            }
            else if (platformIndexes[6].Contains(cellIndex))
            {
                platform = Object.Instantiate(platformPrefabs[1], new Vector3(xPos, yPos, 0), Quaternion.identity);
                platform.transform.Rotate(0, 0, 90);
            }
            else if (platformIndexes[7].Contains(cellIndex))
            {
                platform = Object.Instantiate(platformPrefabs[1], new Vector3(xPos, yPos, 0), Quaternion.identity);
                platform.transform.Rotate(0, 0, -90);
            }

            // Ловушка
            // Царапающаяся ловушка
            else if (platformIndexes[8].Contains(cellIndex))
            {
                platform = Object.Instantiate(platformPrefabs[2], new Vector3(xPos, yPos, 0), Quaternion.identity);
            }
            else if (platformIndexes[9].Contains(cellIndex))
            {
                platform = Object.Instantiate(platformPrefabs[2], new Vector3(xPos, yPos, 0), Quaternion.identity);
                platform.transform.Rotate(0, 0, 180);
            }
            else if (platformIndexes[10].Contains(cellIndex))
            {
                platform = Object.Instantiate(platformPrefabs[2], new Vector3(xPos, yPos, 0), Quaternion.identity);
                platform.transform.Rotate(0, 0, 90);
            }
            else if (platformIndexes[11].Contains(cellIndex))
            {
                platform = Object.Instantiate(platformPrefabs[2], new Vector3(xPos, yPos, 0), Quaternion.identity);
                platform.transform.Rotate(0, 0, -90);
            }

            // Only the first matching list counts; an index listed twice still makes one platform.
            if (platform != null)
            {
                platform.transform.SetParent(platformCatalog.transform);
                // The platform prefab must carry a PlatformMark, or a null entry is added and
                // fails later in Initialize.
                platforms.Add(platform.GetComponent<PlatformMark>());
            }
        }

        /// <summary>
        /// Проверяет входные данные.
        /// </summary>
        /// <param name="cellPrefab">Префаб ячейки.</param>
        /// <param name="rowsCount">Кол-во рядов.</param>
        /// <exception cref="NotProperInputDataException">Кидает исключеке, если одна из проверок не пройдена.</exception>
        private static void CheckInputParametres(GameObject cellPrefab, GameObject groundPrefab, GameObject spawnpointPrefab, GameObject slidepointPrefab, int[] rowsCount)
        {
            // At most 9 rows fit the 9 cell width used for centring; an empty array passes this
            // check.
            if (cellPrefab == null || rowsCount == null || rowsCount.Length > 9)
                throw new NotProperInputDataException("Отсутствуют префабы ячеек, или передан неверный массив рядов!");
            else if (groundPrefab == null)
                throw new NotProperInputDataException("Не передан префаб \"земли\"!");
            else if (spawnpointPrefab == null)
                throw new NotProperInputDataException("Не передан префаб точки респауна!");
            else if (slidepointPrefab == null)
                throw new NotProperInputDataException("Не передан префаб точки скольжения!");
        }
    }
}
