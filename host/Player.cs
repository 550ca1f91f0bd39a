// The Unity player's part: engine settings (data folder, layers, collision matrix), the scene builders,
// the frames, and the commands a person gives through the screen (tap, swipe) or the console (frames, show).
using System;
using System.IO;
using System.Linq;
using System.Text;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Game;
using RenriLia.Game.LevelGeneration;
using RenriLia.Game.Marks;
using RenriLia.ScoreSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RenriLia.Host
{
    public static class Player
    {
        public const string FirstScene = "Authorization";

        /// <summary>The project's layers, by number, as the game's code and LayerMasks.cs expect them.</summary>
        static readonly string[] layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Marks", "Ground", "SubMarks", "Wall", "SpawnPoint", "SlidePoint", "Portal", "", "Platform"
        };

        /// <summary>
        /// The collision matrix: falling marks (layer 8) stop on marks, the ground and walls, pass through
        /// cells, sub-marks, spawn points, portals and platforms, and enter the slide points' triggers.
        /// </summary>
        static readonly int[] marksPassThrough = { 0, 1, 2, 4, 5, 10, 12, 14, 16 };

        /// <summary>Engine settings and scene builders; the data folder comes from UNITY_PERSISTENT_DATA_PATH.</summary>
        public static void Setup()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Directory.GetCurrentDirectory(), ".data"));
            for (int i = 0; i < layers.Length; i++)
                if (layers[i] != "")
                    LayerMask.SetLayerName(i, layers[i]);
            foreach (int layer in marksPassThrough)
                Physics2D.IgnoreLayerCollision(8, layer, true);
            Physics2D.autoSimulation = true;
            Scenes.Register();
            Server.Start();
        }

        /// <summary>Runs frames; what a finger or a key gave lasts one frame.</summary>
        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Frame();
                Input.ClearFrame();
            }
        }

        /// <summary>
        /// Loads the first scene and runs frames until the game waits for the player: a button is there
        /// to press (the map, the ship's dialog, the sign-in timeout prompt), and the scene has settled.
        /// </summary>
        public static void Boot()
        {
            if (Scenes.Has(FirstScene))
                SceneManager.LoadNow(FirstScene, LoadSceneMode.Single);
            Engine.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.isActiveAndEnabled && b.interactable), 3000);
            Frames(50);
        }

        public static void Quit()
        {
            Engine.Quit();
        }

        /// <summary>Runs one command line; false on quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            switch (words[0])
            {
                case "quit":
                    return false;
                case "frames":
                    Frames(int.Parse(words[1]));
                    break;
                case "tap":
                    int tapIndex = words.Length > 2 && int.TryParse(words[words.Length - 1], out int tapAt) && tapAt >= 0 ? tapAt : -1;
                    string tapName = string.Join(" ", words.Skip(1).Take(words.Length - (tapIndex >= 0 ? 2 : 1)));
                    output.WriteLine(Tap(tapName, tapIndex) ? "ok" : "no such button: " + string.Join(" ", words.Skip(1)));
                    break;
                case "hold":
                    string held = string.Join(" ", words.Skip(1).SkipLast(1));
                    output.WriteLine(Tap(held, -1, int.Parse(words[words.Length - 1])) ? "ok" : "no such button: " + held);
                    break;
                case "swipe":
                    output.WriteLine(Swipe(int.Parse(words[1]), int.Parse(words[2]), words[3]) ? "ok" : "no board");
                    break;
                case "touch":
                    output.WriteLine(Touch(int.Parse(words[1]), int.Parse(words[2])) ? "ok" : "no board");
                    break;
                case "show":
                    output.Write(Show());
                    break;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
            return true;
        }

        /// <summary>
        /// What a finger does on the object named name: down and up on its pointer handlers (such as
        /// ButtonLongPress), held for the given frames, then a press of its button when that is active and
        /// interactable. With an index, on the active object of that name at that place (from 0) among them.
        /// </summary>
        public static bool Tap(string name, int index = -1, int frames = 1)
        {
            GameObject target = index < 0 ? null : UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).ElementAtOrDefault(index);
            if (index >= 0 && target == null)
                return false;
            Button button = UnityEngine.Object.FindObjectsOfType<Button>()
                .FirstOrDefault(b => b.name == name && b.isActiveAndEnabled && b.interactable && (target == null || b.gameObject == target));
            MonoBehaviour[] handlers = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
                .Where(b => b.name == name && b.isActiveAndEnabled && (b is IPointerDownHandler || b is IPointerUpHandler))
                .Where(b => (button == null || b.gameObject == button.gameObject) && (target == null || b.gameObject == target)).ToArray();
            if (button == null && handlers.Length == 0)
                return false;
            var pointer = new PointerEventData(EventSystem.current);
            foreach (IPointerDownHandler handler in handlers.OfType<IPointerDownHandler>())
                handler.OnPointerDown(pointer);
            if (handlers.Length > 0)
                Frames(frames);
            foreach (IPointerUpHandler handler in handlers.OfType<IPointerUpHandler>())
                handler.OnPointerUp(pointer);
            if (button != null)
                button.Press();
            Frames(1);
            return true;
        }

        /// <summary>
        /// A finger that begins on the board cell in column x of row y (rows counted from the top, as the
        /// level file lists them) and moves one cell up, down, left or right: Began, Moved, Ended over frames.
        /// </summary>
        public static bool Swipe(int x, int y, string direction)
        {
            if (!Cell(x, y, out Vector3 cell))
                return false;
            Vector3 step = ((Direction)Enum.Parse(typeof(Direction), direction, true)).ToVector() * DataManager.instance.rowSize;
            Vector2 from = ToScreen(cell), to = ToScreen(cell + step);
            Input.SetTouches(new Touch(from, Vector2.zero, TouchPhase.Began));
            Frames(1);
            Input.SetTouches(new Touch(to, to - from, TouchPhase.Moved));
            Frames(1);
            Input.SetTouches(new Touch(to, Vector2.zero, TouchPhase.Ended));
            Frames(1);
            return true;
        }

        /// <summary>A finger that touches the board cell in column x of row y (counted as in Swipe) and lifts without moving.</summary>
        public static bool Touch(int x, int y)
        {
            if (!Cell(x, y, out Vector3 cell))
                return false;
            Vector2 at = ToScreen(cell);
            Input.SetTouches(new Touch(at, Vector2.zero, TouchPhase.Began));
            Frames(1);
            Input.SetTouches(new Touch(at, Vector2.zero, TouchPhase.Ended));
            Frames(1);
            return true;
        }

        /// <summary>Where the board cell in column x of row y stands in the world; false with no board or no such cell.</summary>
        static bool Cell(int x, int y, out Vector3 cell)
        {
            cell = Vector3.zero;
            Table table = UnityEngine.Object.FindObjectOfType<Table>();
            if (table == null || Level.level == null || Camera.main == null)
                return false;
            int index = TableIndex(Configurations.GetLevelSettings(SerializeManager.levelIndex), x, y);
            if (index < 0)
                return false;
            cell = table[index].transform.position;
            return true;
        }

        /// <summary>
        /// The table's index of the cell in column x of row y, as TableBuilder lays cells out: counted
        /// over all places of the rows, with the level's excepted places left out; -1 where there is none.
        /// </summary>
        static int TableIndex(LevelSettings settings, int x, int y)
        {
            int place = settings.rowsCount.Take(y).Sum() + x;
            if (y >= settings.rowsCount.Length || x >= settings.rowsCount[y] || settings.exceptCellIndexes.Contains(place))
                return -1;
            return place - settings.exceptCellIndexes.Count(e => e < place);
        }

        static Vector2 ToScreen(Vector3 world)
        {
            Vector3 viewport = Camera.main.WorldToViewportPoint(world);
            return new Vector2(viewport.x * Screen.width, viewport.y * Screen.height);
        }

        /// <summary>What the screen shows: the active objects of the loaded scenes with their texts (a hidden image or text left out, a button that takes no press marked).</summary>
        public static string Show()
        {
            var text = new StringBuilder();
            foreach (string scene in SceneManager.LoadedSceneNames)
                text.AppendLine("scene " + scene);
            foreach (GameObject root in GameObject.FindObjectsOfType<Transform>().Select(t => t.root.gameObject).Distinct())
                ShowObject(root.transform, 0, text);
            if (Level.level != null && Level.level.markCollection != null)
                ShowBoard(text);
            return text.ToString();
        }

        /// <summary>The board row by row, each cell the number of its mark's type (with its extra after a slash), "." when empty or no cell.</summary>
        static void ShowBoard(StringBuilder text)
        {
            Table table = UnityEngine.Object.FindObjectOfType<Table>();
            LevelSettings settings = Configurations.GetLevelSettings(SerializeManager.levelIndex);
            int[] rows = settings.rowsCount;
            text.AppendLine("board");
            for (int y = 0; y < rows.Length; y++)
            {
                var cells = new string[rows[y]];
                for (int x = 0; x < rows[y]; x++)
                {
                    int index = TableIndex(settings, x, y);
                    Collider2D found = index >= 0 ? Physics2D.OverlapPoint(table[index].transform.position, LayerMasks.markLayer) : null;
                    SimpleMark mark = found == null ? null : found.GetComponent<SimpleMark>();
                    cells[x] = mark == null ? "." : (int)mark.type + (mark.extraType == ExtraMarkType.None ? "" : "/" + mark.extraType);
                }
                text.AppendLine(string.Join(" ", cells));
            }
            text.AppendLine("score " + Level.level.scoreManager.GetScoreCount());
            text.AppendLine(Level.isTimeMode ? "seconds left " + StepManager.numStepsOrSeconds : "steps left " + StepManager.numSteps);
        }

        static void ShowObject(Transform t, int depth, StringBuilder text)
        {
            Graphic graphic = t.GetComponent<Graphic>();
            if (!t.gameObject.activeInHierarchy || (graphic != null && !graphic.enabled && t.childCount == 0))
                return;
            Text label = t.GetComponent<Text>();
            Button button = t.GetComponent<Button>();
            text.Append(new string(' ', depth * 2)).Append(t.name);
            if (label != null && !string.IsNullOrEmpty(label.text))
                text.Append(": ").Append(label.text);
            if (button != null && !button.interactable)
                text.Append(" (locked)");
            text.AppendLine();
            for (int i = 0; i < t.childCount; i++)
                ShowObject(t.GetChild(i), depth + 1, text);
        }
    }
}
