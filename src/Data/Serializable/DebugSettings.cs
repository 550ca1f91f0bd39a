/*
 * Editor-created asset of developer switches: logging filters, editor visualisation aids, event
 * sending switches, test level selection, a cheat button and a few gameplay toggles. The Header
 * and Space attributes only group fields in the inspector and change no behaviour. On a new asset
 * only enableLogEvents, pauseOnUnfocus and prompterEnabled start true, and timeScale starts at 1.
 * Every other field has no initializer, so logging, asserts, screenshots and the other event
 * switches all begin off.
 */
using RenriLia.Game;
using RenriLia.Miscellaneous.Attributes;
using UnityEngine;

namespace RenriLia.Data.Serializable
{
    [CreateAssetMenu(menuName = "Game Settings/Debug Settings")]
    public class DebugSettings : ScriptableObject
    {
        [Header("Logging")]
        [Tooltip("Какие сообщения отладки необходимо записывать в логи")]
        [BitMask(typeof(ConsoleMode))]
        public ConsoleMode consoleMode;

        [Tooltip("Включить логгирование")]
        public bool enableConsole;

        [Tooltip("Включить утверждения")]
        public bool enableAsserts;

        [Tooltip("Включить логгирование Crashlytics")]
        public bool enableCrashlyticsLog;

        [Tooltip("Сообщения с какими словами необходимо пропускать и не записывать в логи")]
        public string[] consoleExceptWords;

        [Tooltip("Делать ли после каждой проверки фишек скриншот (сохраняется в persistentDataPath)")]
        public bool makeScreenshots;

        [Header("Visualisation")]
        [Space(10)]
        [Tooltip("Спрятать весь интерфейс на игровой сцене")]
        public bool hideUI;

        [Tooltip("В окне Scene редактора отображать связи фишек (соседей)")]
        public bool showNeighbors;

        [Tooltip("Выделять фишки с определенными флагами(настраивается в коде) цветом и прозрачностью")]
        public bool alphaHints;

        [Tooltip("В окне Scene показывать траектории падения фишек (для тестирования механики разбиваемых фишек)")]
        public bool showFallingLines;

        [Tooltip("Показывать следы за летящей едой (для анализа траектории ее полета)")]
        public bool showFlyingMealTrail;

        /// <summary>
        /// This field, enableD2DEvents and enableLogEvents are independent switches, one per event
        /// destination; only enableLogEvents is on by default.
        /// </summary>
        [Tooltip("Включить отправку событий Appmetrica")]
        public bool enableAppMetricaEvents;

        [Tooltip("Включить отправку событий devtodev")]
        public bool enableD2DEvents;

        [Tooltip("Моментальная отправка событий (актуально для Firebase). Если данный флаг выключен, отправка происходит только во время загрузки уровней и карты")]
        public bool fastEventSending;

        [Tooltip("Останавливать обновление счетчика очков для финального режима (чтобы можно было увидеть сколько очков игрок набрал до его начала)")]
        public bool stopUpdateScoreOnFinish;

        [Tooltip("Включить автоигру")]
        public bool autoPlayMode;

        [Tooltip("Включить симуляцию тача (для игры в редакторе)")]
        public bool touchSimulate;

        [Header("Testing")]
        [Space(10)]
        [Tooltip("Индексы тестовых уровней")]
        public int[] testLevelIndexes;

        [Tooltip("Включить тестовые уровни")]
        public bool testLevelOn;

        [Tooltip("Автоотправка событий о тестировании")]
        public bool autoSendTestingDatas;

        [Header("Cheat Button")]
        [Space(10)]
        [Tooltip("Включить чит-кнопку")]
        public bool cheatButtonOn;

        [Header("Misc")]
        [Space(10)]
        [Tooltip("Кривая скорости накручивания счетчика рыбок в зависимости от их количества (маленькая награда медленно накручивает счетчик, большая - быстро, чтобы игроку не пришлось долго ждать)")]
        public AnimationCurve coinsUpdateSpeedCurve;

        [Header("Events")]
        [Space(10)]
        [Tooltip("Включить отправку событий Firebase")]
        public bool enableLogEvents = true;

        [Header("Game Settings")]
        [Space(10)]
        [Tooltip("Включать игровую паузу если приложение теряет фокус (например звонок телефона)")]
        public bool pauseOnUnfocus = true;

        [Tooltip("Включить подсказчика комбинаций")]
        public bool prompterEnabled = true;

        [Tooltip("Множитель скорости течения времени")]
        public float timeScale = 1;
    }
}
