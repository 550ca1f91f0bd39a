/*
 * Routes debug behaviour through one static DebugSettings object that each scene instance copies
 * from its inspector field in Awake. Every static helper reads that shared object, so an Awake (or
 * RefreshStatic) must run before any of them is called. Log filters string messages by a "Tag :"
 * marker against the consoleMode flags and a list of excluded words, and it sends the messages
 * that pass to the Unity console and, optionally, to Crashlytics. The other helpers only act when
 * their own setting is on: culling UI layers, scaling time, drawing gizmo lines and tinting
 * sprites as hints.
 */
using Fabric.Crashlytics;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Game;
using RenriLia.Game.Marks;
using RenriLia.Interface;

using UnityEngine;

namespace RenriLia.Debug {
	public class DebugControlled : MonoBehaviour 
	{
		/// <summary>
		/// Prepended to every message that Log lets through, but not to LogError output.
		/// </summary>
		private const string prefixString = "CA_Debug : ";
		/// <summary>
		/// Shared copy read by all static methods; it stays unset until some instance runs
		/// RefreshStatic.
		/// </summary>
		public static DebugSettings settings; //static instance
		public DebugSettings Settings; //settings from inspector
		
		#region MonoBehaviorMethods

		void Awake () 
		{
			RefreshStatic();
		}

		#endregion

		public void SwitchAutoPlayer()
		{
			// Acts on the static copy, so this affects whatever settings the last RefreshStatic
			// installed.
			settings.autoPlayMode = !settings.autoPlayMode;
		}
		
		public void RefreshStatic()
		{
			settings = Settings;
		}

		public static void HideUILayers (Camera camera) {
			if (settings.hideUI)
			{
				// Replaces the whole mask, so the camera renders only these named layers and drops
				// every other layer, UI included; with hideUI off the mask is left untouched.
				camera.cullingMask = LayerMask.GetMask("Marks", "SubMarks", "Ground", "SpawnPoint", "SlidePoint", "Ignore Raycast");
			}
		}
		
		public static void SetTimeScale()
		{
			Time.timeScale = settings.timeScale;
		}

		/// <summary>
		/// Warning log
		/// </summary>
		public static void LogWarning (object message) {
			// Warnings go through the same console switch and tag filtering as plain logs.
			Log(message, true);
		}
		 
		/// <summary>
		/// Error log
		/// </summary>
		public static void LogError (object message) {
			// Unlike Log, this ignores enableConsole and the tag filter and adds no prefix, so
			// errors always reach the Unity console.
			UnityEngine.Debug.LogError(message);
			if (settings.enableCrashlyticsLog)
			{
				Crashlytics.Log(message.ToString());
			}
		}
		 
		/// <summary>
		/// Main log method
		/// </summary>
		public static void Log (object message, bool isWarning = false) {

			// With the console switch off, nothing is logged, not even to Crashlytics.
			if (!settings.enableConsole)
			{
				return;
			}

			if (message is string) {

				bool showFlag = false;

				string sOfMessage = (string)message;

				// The first test passes every string when consoleMode equals exactly this union of
				// flags; RemoteConfig is not in the union, so a mode that also has RemoteConfig
				// falls through to the per-tag tests. Each later clause pairs a tag with its flag,
				// e.g. "Bar : moved" passes when the Bar bit is set.
				if (settings.consoleMode == (ConsoleMode.SimpleMark | ConsoleMode.Level | ConsoleMode.CombinationFinder | ConsoleMode.SwipeControl
				                             | ConsoleMode.Combination | ConsoleMode.LevelGenerator | ConsoleMode.Visitor | ConsoleMode.Bar
				                             | ConsoleMode.PauseMenu | ConsoleMode.DataManager | ConsoleMode.SubMark | ConsoleMode.SwapMethods
				                             | ConsoleMode.Table | ConsoleMode.Prompter | ConsoleMode.AutoPlayer | ConsoleMode.LifeController
				                             | ConsoleMode.SerializeManager | ConsoleMode.MapLevel | ConsoleMode.FirebaseSystem | ConsoleMode.SlideMethods
				                             | ConsoleMode.AuthMethods | ConsoleMode.Database | ConsoleMode.AchievementsSystem | ConsoleMode.Facebook)
				    || sOfMessage.Contains("SimpleMark :") && (settings.consoleMode & ConsoleMode.SimpleMark) == ConsoleMode.SimpleMark
				    || sOfMessage.StartsWith("Level :") && (settings.consoleMode & ConsoleMode.Level) == ConsoleMode.Level
				    || sOfMessage.Contains("CombinationFinder :") && (settings.consoleMode & ConsoleMode.CombinationFinder) == ConsoleMode.CombinationFinder
				    || sOfMessage.Contains("SwipeControl :") && (settings.consoleMode & ConsoleMode.SwipeControl) == ConsoleMode.SwipeControl
				    || sOfMessage.Contains("Combination :") && (settings.consoleMode & ConsoleMode.Combination) == ConsoleMode.Combination
				    || sOfMessage.Contains("LevelGenerator :") && (settings.consoleMode & ConsoleMode.LevelGenerator) == ConsoleMode.LevelGenerator
				    || sOfMessage.Contains("Visitor :") && (settings.consoleMode & ConsoleMode.Visitor) == ConsoleMode.Visitor
				    || sOfMessage.Contains("Bar :") && (settings.consoleMode & ConsoleMode.Bar) == ConsoleMode.Bar
				    || sOfMessage.Contains("PauseMenu :") && (settings.consoleMode & ConsoleMode.PauseMenu) == ConsoleMode.PauseMenu
				    || sOfMessage.Contains("DataManager :") && (settings.consoleMode & ConsoleMode.DataManager) == ConsoleMode.DataManager
				    || sOfMessage.Contains("SubMark :") && (settings.consoleMode & ConsoleMode.SubMark) == ConsoleMode.SubMark
				    || sOfMessage.Contains("SwapMethods :") && (settings.consoleMode & ConsoleMode.SwapMethods) == ConsoleMode.SwapMethods
				    || sOfMessage.Contains("Table :") && (settings.consoleMode & ConsoleMode.Table) == ConsoleMode.Table
				    || sOfMessage.Contains("Prompter :") && (settings.consoleMode & ConsoleMode.Prompter) == ConsoleMode.Prompter
				    || sOfMessage.Contains("AutoPlayer :") && (settings.consoleMode & ConsoleMode.AutoPlayer) == ConsoleMode.AutoPlayer
				    || sOfMessage.Contains("LifeController :") && (settings.consoleMode & ConsoleMode.LifeController) == ConsoleMode.LifeController
				    || sOfMessage.Contains("SerializeManager :") && (settings.consoleMode & ConsoleMode.SerializeManager) == ConsoleMode.SerializeManager
				    || sOfMessage.Contains("MapLevel :") && (settings.consoleMode & ConsoleMode.MapLevel) == ConsoleMode.MapLevel
				    || sOfMessage.Contains("FirebaseSystem :") && (settings.consoleMode & ConsoleMode.FirebaseSystem) == ConsoleMode.FirebaseSystem
				    || sOfMessage.Contains("SlideMethods :") && (settings.consoleMode & ConsoleMode.SlideMethods) == ConsoleMode.SlideMethods
				    || sOfMessage.Contains("AuthMethods :") && (settings.consoleMode & ConsoleMode.AuthMethods) == ConsoleMode.AuthMethods
				    || sOfMessage.Contains("Database :") && (settings.consoleMode & ConsoleMode.Database) == ConsoleMode.Database
				    || sOfMessage.Contains("AchievementsSystem :") && (settings.consoleMode & ConsoleMode.AchievementsSystem) == ConsoleMode.AchievementsSystem
				    || sOfMessage.Contains("Facebook :") && (settings.consoleMode & ConsoleMode.Facebook) == ConsoleMode.Facebook
				    || sOfMessage.Contains("RemoteConfig :") && (settings.consoleMode & ConsoleMode.RemoteConfig) == ConsoleMode.RemoteConfig)
				{
					showFlag = true;

					// Any excluded word found anywhere in the text suppresses it, e.g.
					// consoleExceptWords ["moved"] hides "Bar : moved" even when the Bar flag is
					// on.
					for (int i = 0; i < settings.consoleExceptWords.Length; i++)
					{
						if (sOfMessage.Contains(settings.consoleExceptWords[i]))
						{
							showFlag = false;
							break;
						}
					}
				}

				if (showFlag)
				{
					message = prefixString + message;
					
					if (settings.enableCrashlyticsLog)
					{
						Crashlytics.Log(message.ToString());
					}

					if (isWarning)
					{
						UnityEngine.Debug.LogWarning(message);
					}
					else
					{
						UnityEngine.Debug.Log(message);
					}
				}
			}
			
			else
			{
				// Non-string messages skip both tag and excluded-word filtering and are always
				// logged once the console is enabled.
				message = prefixString + message;
				
				if (settings.enableCrashlyticsLog)
				{
					Crashlytics.Log(message.ToString());
				}

				if (isWarning)
				{
					UnityEngine.Debug.LogWarning(message);
				}
				else
				{
					UnityEngine.Debug.Log(message);
				}
			}
		}
		
		public static void DrawLine (Vector3 start, Vector3 end, Color color) {
			if (settings.showNeighbors)
			{
				UnityEngine.Debug.DrawLine(start, end, color);
			}
		}

		public static void AlphaHint (SpriteRenderer spriteRenderer, bool condition, Color color) {
			if (!settings.alphaHints)
			{ 
				return;
			}

			if (condition) {
				if (color == Color.black)
				{
					// Black works as a mode switch rather than a colour: with the condition true
					// the sprite keeps its colour and drops to half alpha.
					spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0.5f);
				}
				else
				{
					// Any other colour tints the sprite's RGB while its current alpha is kept.
					spriteRenderer.color = new Color(color.r, color.g, color.b, spriteRenderer.color.a);
				}
			} else {
				if (color == Color.black)
				{
					// Black with the condition false restores full opacity.
					spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1);
				}
				else
				{
					// Clears a tint back to white and keeps alpha, undoing the branch above.
					spriteRenderer.color = new Color(1, 1, 1, spriteRenderer.color.a);
				}
			}
		}

		public static void DrawFallingLines (SimpleMark mark, float fallingStartHeight, Color color) {
			if (settings.showFallingLines)
			{
				// Draws a vertical line from the start height straight down to the mark, at the
				// mark's x and z.
				Vector3 topPoint = new Vector3(mark.thisTransform.position.x, fallingStartHeight, mark.thisTransform.position.z);
				UnityEngine.Debug.DrawLine(topPoint, mark.thisTransform.position, color);
			}
		}

		public static void ShowDebugUI()
		{
			MapReferences.instance.debugUI.SetActive(true);
		}
	}
}
