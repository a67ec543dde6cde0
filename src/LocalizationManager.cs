/*
 * On start, switches the localization language to the device culture when the library reports it
 * as supported.
 */
using SmartLocalization;
using UnityEngine;

public class LocalizationManager : MonoBehaviour {

    void Start()
    {
        SmartCultureInfo systemLanguage = LanguageManager.Instance.GetDeviceCultureIfSupported();

        if (LanguageManager.Instance.IsCultureSupported(systemLanguage))
        {
            LanguageManager.Instance.ChangeLanguage(systemLanguage);
        }
    }
}
