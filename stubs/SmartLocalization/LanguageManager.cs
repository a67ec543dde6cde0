// Small working replacement for the SmartLocalization asset, written from its callers: Key=Text tables in Resources/Localization/<code>.txt.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;

        public SmartCultureInfo(string languageCode)
        {
            this.languageCode = languageCode;
        }
    }

    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager
    {
        static LanguageManager instance;
        Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public static bool HasInstance { get { return instance != null; } }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.Load("en");
                }
                return instance;
            }
        }

        static TextAsset Table(string code)
        {
            return Resources.Load<TextAsset>("Localization/" + code);
        }

        void Load(string code)
        {
            texts.Clear();
            foreach (string line in Table(code).text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r');
            }
        }

        public string GetTextValue(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }

        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            SmartCultureInfo culture = new SmartCultureInfo(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            return IsCultureSupported(culture) ? culture : null;
        }

        public bool IsCultureSupported(SmartCultureInfo culture)
        {
            return culture != null && Table(culture.languageCode) != null;
        }

        public void ChangeLanguage(SmartCultureInfo culture)
        {
            Load(culture.languageCode);
            if (OnChangeLanguage != null)
                OnChangeLanguage(this);
        }
    }
}
