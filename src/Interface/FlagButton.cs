/*
 * Toggle button that swaps a child image named "Sprite" between an on sprite and an off sprite. It
 * can load its first state from PlayerPrefs and save each toggle back, logging an analytics event
 * when logging is enabled. Some PrefsName values also push the state into the sound, music or
 * auto-sync settings. ChangeState flips the state.
 */
using static RenriLia.Services.AnalyticsParameters;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Services;
using UnityEngine;

namespace RenriLia.Interface
{
	public class FlagButton : MonoBehaviour
	{
		[SerializeField]
		private Sprite SpriteOn;
		[SerializeField]
		private Sprite SpriteOff;
		[SerializeField]
		private bool writeInPrefs;
		[SerializeField]
		private bool readFromPrefs;
		[SerializeField]
		private string PrefsName;
		[SerializeField]
		private bool defaultValue;

        [SerializeField] private AnalyticsEventType eventType;

        private UnityEngine.UI.Image spriteImage;
		/// <summary>
		/// Starts as true when readFromPrefs is off; Awake then leaves the sprite unchanged.
		/// </summary>
		private bool isOn = true;

		private void Awake()
		{
			if (object.ReferenceEquals(spriteImage, null))
			{
				if (writeInPrefs == true || readFromPrefs == true)
				{
					if (PrefsName == null)
						throw new NotProperInputDataException("Имя переменной конфигурации не задано, но установлен флаг записи/чтения!");
				}

				// Inactive children are searched too; if several are named "Sprite", the last one
				// found wins.
				foreach (var item in base.gameObject.GetComponentsInChildren<UnityEngine.UI.Image>(true))
				{
					if (item.name == "Sprite")
						spriteImage = item;
				}

				if (readFromPrefs == true)
				{
					// The state is stored as 1 or 0; a missing key falls back to defaultValue.
					isOn = PlayerPrefs.GetInt(PrefsName, defaultValue ? 1 : 0) == 1;
					// Passing false skips the write and the event, but the switch below still
					// applies the loaded state to sound, music or sync.
					SetStateSprite(rewrite: false);
				}
			}
		}

		private void SetStateSprite(bool rewrite = true)
		{
			if (isOn == false)
			{
				spriteImage.sprite = SpriteOff;
			}
			else
			{
				spriteImage.sprite = SpriteOn;
			}

			// Запись, если есть куда писать, и нам это разрешили. Это потому, что в Start иногда возникают исключения, если там писать
			if (rewrite == true && writeInPrefs == true)
            {
                if (DebugControlled.settings.enableLogEvents)
                    FirebaseSystem.instance.LogEvent(eventType, new OpenParameter(ParameterValue, isOn ? 1 : 0));
                PlayerPrefs.SetInt(PrefsName, isOn ? 1 : 0);
			}

			// Runs whether or not rewrite is set; any other name, or null, changes nothing.
			switch (PrefsName)
			{
				case "SoundOn":
					Sounds.SoundSystem.instance.SoundOn = isOn;
					break;
				case "MusicOn":
					Sounds.SoundSystem.instance.MusicOn = isOn;
					break;
				case "IsAutoSynchActive":
					Miscellaneous.AutoSynchronization.instance.AutoSyncSettings.IsActive = isOn;
					break;
				default:
					break;
			}
		}

		public void ChangeState()
		{
			isOn = !isOn;
			SetStateSprite();
        }
	}
}
