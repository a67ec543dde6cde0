// Shared set-up: the scene as the start builds it, on a fresh PlayerPrefs file, with what the stand-ins print captured.
using System;
using System.IO;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
    protected Scene scene;

    protected GameTest()
    {
        PlayerPrefs.FilePath = prefs;
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
    }

    protected string Printed { get { return output.ToString(); } }

    protected static string Line(string key)
    {
        return LanguageManager.Instance.GetTextValue(key);
    }

    // Builds the scene again on the same PlayerPrefs file, as a new run of the game would.
    protected void Launch(bool animated = false)
    {
        PlayerPrefs.FilePath = prefs;
        scene = Scene.Build(animated);
        scene.Intro();
    }

    protected void Play(int level = 0, bool animated = false)
    {
        if (level > 0)
            PlayerPrefs.SetInt(PrefsTags.SAVED_LEVEL, level);
        Launch(animated);
        scene.Press("OnStartButtonClick");
    }

    protected void Swipes(string directions)
    {
        foreach (char d in directions)
            scene.Swipe(d);
    }

    // The last unit of energy is spent on the next cell.
    protected void Discharge(char direction)
    {
        scene.cube.charge = 1;
        scene.Swipe(direction);
    }

    protected Text Label(string name)
    {
        foreach (Text text in scene.ui.GetComponentsInChildren<Text>(true))
            if (text.name == name)
                return text;
        return null;
    }

    protected void AssertCell(int x, int z)
    {
        Assert.Equal(new IntVector2(x, z), scene.control.coordinates);
    }
}
