// Jobs 1 and 19: the device language is chosen at start, and labels follow a language change.
using System.Globalization;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class LocalisationTests : GameTest
{
    /// <summary>
    /// Scans the TextAsset for the code line by line and returns the text after the first "key=". A
    /// trailing '\r' is trimmed, so files with CRLF endings compare equal. It returns null when no
    /// line matches. Matching on key plus "=" keeps "FirstStart1" from hitting "FirstStart10=...".
    /// </summary>
    static string Table(string code, string key)
    {
        foreach (string line in Resources.Load<TextAsset>("Localization/" + code).text.Split('\n'))
            if (line.StartsWith(key + "="))
                return line.Substring(key.Length + 1).TrimEnd('\r');
        return null;
    }

    /// <summary>
    /// LanguageManager.Instance is shared between tests. The finally block restores the UI culture
    /// and switches back to English even when check throws, so later tests, run one at a time by
    /// GameTest's assembly attribute, start in English.
    /// </summary>
    void Under(string culture, System.Action check)
    {
        CultureInfo before = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try
        {
            check();
        }
        finally
        {
            CultureInfo.CurrentUICulture = before;
            LanguageManager.Instance.ChangeLanguage(new SmartCultureInfo("en"));
        }
    }

    [Fact]
    public void DeviceLanguageIsChosenAtStartAndLabelsFollowAChange()
    {
        Under("uk-UA", () =>
        {
            Launch();
            // Launch under uk-UA must pick the "uk" table for the label.
            Assert.Equal(Table("uk", "PlayButton"), Label("PlayButton").text);
            LanguageManager.Instance.ChangeLanguage(new SmartCultureInfo("en"));
            Assert.Equal(Table("en", "PlayButton"), Label("PlayButton").text);
            Assert.Equal(Table("en", "FirstStart1"), Line("FirstStart1"));
        });
    }

    [Fact]
    public void UnsupportedCultureLeavesEnglish()
    {
        Under("fr-FR", () =>
        {
            // Checked before Launch, so an unsupported culture gives null and the game stays on
            // English.
            Assert.Null(LanguageManager.Instance.GetDeviceCultureIfSupported());
            Launch();
            Assert.Equal(Table("en", "RestartButton"), Label("RestartButton").text);
        });
    }
}
