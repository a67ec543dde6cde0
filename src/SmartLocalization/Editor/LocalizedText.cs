/*
 * Shows the current language's string for localizedKey in the sibling Text and refreshes it
 * whenever LanguageManager reports a language change.
 */
using UnityEngine;
using UnityEngine.UI;
namespace SmartLocalization.Editor
{
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {    
        private Text textObject;
        public string localizedKey = "INSERT_KEY_HERE";

        void Start()
        {
            textObject = GetComponent<Text>();
         
            LanguageManager languageManager = LanguageManager.Instance;
            languageManager.OnChangeLanguage += OnChangeLanguage;
            // Applies the text once now, since the event fires only on later changes.
            OnChangeLanguage(languageManager);              
        }

        void OnDestroy()
        {
            // Unsubscribes only while a manager exists; otherwise there is nothing to detach from.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }

        void OnChangeLanguage(LanguageManager languageManager)
        {
            textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }
}
