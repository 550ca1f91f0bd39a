/*
 * Persistent singleton that keeps the active language's texts in a dictionary. The language
 * travels as an index, 0 for English and 1 for Russian, stored in PlayerPrefs under
 * ChoosenLanguageIndex; on first run it comes from the system language or the Inspector override.
 * Loading maps the index to a language, picks the ENG or RUS folder under Resources/Localization
 * and merges every JSON file there for GetLocalizedValue.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RenriLia.Data.Localization 
{
    public class LocalizationManager : MonoBehaviour
    {
        [SerializeField] private bool overrideLocalization = false;
        [SerializeField, ConditionalField(nameof(overrideLocalization))] 
        private SystemLanguage overrideLocIndex;

        public static LocalizationManager instance;

        private Dictionary<string, string> localizedText;
        private SystemLanguage currentLang;
        private string missingTextString = "%NOTFOUND%";

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }

            else if (instance != this)
            {
                // A later copy is destroyed and returns at once, so only the first instance loads
                // texts and survives scene changes.
                DestroyImmediate(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);

            LoadLocalizedText();
        }

        public void LoadLocalizedText()
        {
            SystemLanguage lang = GetLanguageByIndex(GetCurrentLocalizationIndex());
            ChangeLanguage(lang);
        }

        public void ChangeLanguage(SystemLanguage lang)
        {
            // A new dictionary per call drops the previous language's texts. Keys must be unique
            // across all files of a folder, since Dictionary.Add throws on a repeat.
            localizedText = new Dictionary<string, string>();

            currentLang = lang;

            // Saving here makes every language change, by either overload, the choice read back on
            // the next launch.
            PlayerPrefs.SetInt("ChoosenLanguageIndex", GetLocalizationIndexByLang(lang));

            string langFolder;
            // Belarusian and Ukrainian share the RUS folder, and any other language falls back to
            // ENG, matching the index mapping below.
            switch (lang)
            {
                case SystemLanguage.English:
                    langFolder = "ENG";
                    break;
                case SystemLanguage.Russian:
                case SystemLanguage.Belarusian:
                case SystemLanguage.Ukrainian:
                    langFolder = "RUS";
                    break;
                default:
                    langFolder = "ENG";
                    break;
            }

            TextAsset[] textAssets = Resources.LoadAll<TextAsset>("Localization/" + langFolder);

            for (int i = 0; i < textAssets.Length; i++)
            {
                string dataAsJson = textAssets[i].text;
                LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);

                for (int j = 0; j < loadedData.items.Length; j++)
                {
                    localizedText.Add(loadedData.items[j].key, loadedData.items[j].value);
                }
            }
        }

        public string GetLocalizedValue(string key)
        {
            string result = missingTextString;
            // A missing key returns the placeholder string rather than throwing, so untranslated
            // text shows up in the UI.
            if (localizedText.ContainsKey(key))
            {
                result = localizedText[key];
            }

            return result;
        }

        public int GetSystemLocalizationIndex()
        {
            // The Inspector override, when enabled, replaces the device language for first-run
            // detection.
            SystemLanguage language = overrideLocalization ? overrideLocIndex : Application.systemLanguage;
            return GetLocalizationIndexByLang(language); 
        }

        private int GetLocalizationIndexByLang(SystemLanguage lang) 
        {
            switch (lang)
            {
                case SystemLanguage.Russian:
                case SystemLanguage.Belarusian:
                case SystemLanguage.Ukrainian:
                {
                    return 1;
                }
                default:
                {
                    return 0;
                }
            }
        }

        public int GetCurrentLocalizationIndex() 
        {
            // Once a choice is stored, the system language is no longer consulted. A first run on
            // a Ukrainian device stores 1, and that stays even if the device language changes.
            if (PlayerPrefs.HasKey("ChoosenLanguageIndex"))
            {
                return PlayerPrefs.GetInt("ChoosenLanguageIndex");
            }

            int systemLocalizationIndex = GetSystemLocalizationIndex();

            PlayerPrefs.SetInt("ChoosenLanguageIndex", systemLocalizationIndex);

            return systemLocalizationIndex;
        }

        public SystemLanguage GetLanguageByIndex(int languageId) 
        {
            switch (languageId)
            {
                case 0: {return SystemLanguage.English;}
                case 1: {return SystemLanguage.Russian;}
            }

            // Any index other than 0 or 1 falls back to English.
            return SystemLanguage.English;
        }

        public void ChangeLanguage(int languageId) 
        {
            SystemLanguage newLang = GetLanguageByIndex(languageId);

            ChangeLanguage(newLang);
        }

        public bool CurrentLanguageIs(int languageId) 
        {
            return currentLang == GetLanguageByIndex(languageId);
        }
    }
}
