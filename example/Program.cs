// The start: builds the scene, plays the intro and reads one command a line from standard input.
using System;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

public static class Program
{
    const string Help = "commands: swipe n|e|s|w, tap2, press NAME, wait SECONDS, generate WIDTH HEIGHT, quit";

    public static void Main(string[] args)
    {
        // A "--prefs" followed by a path redirects PlayerPrefs storage. A trailing "--prefs" with
        // nothing after it is ignored because of the bounds check.
        int prefs = Array.IndexOf(args, "--prefs");
        if (prefs >= 0 && prefs + 1 < args.Length)
            PlayerPrefs.FilePath = args[prefs + 1];
        // "--animated" anywhere in the arguments picks the animated cube control instead of the
        // smooth one.
        Scene scene = Scene.Build(Array.IndexOf(args, "--animated") >= 0);
        scene.Intro();
        Console.WriteLine(Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Null separators split on any whitespace. Dropping empty entries turns a blank or
            // all-space line into zero words, which the loop skips.
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
                continue;
            if (w[0] == "quit")
                break;
            if (!Run(scene, w))
                Console.WriteLine("? unknown command or bad argument: " + line.Trim());
            Console.WriteLine(scene.State());
        }
    }

    static bool Run(Scene scene, string[] w)
    {
        // These are out targets for the TryParse calls in the branches below.
        float seconds;
        int width, height;
        // Each branch also checks the word count, so extra or missing arguments make the command
        // unknown. A swipe direction must be exactly one of the letters n, e, s or w, so "swipe
        // ne" fails. A wait time is parsed with the invariant culture, so "0.5" reads the same in
        // any locale, and negative times are rejected. For generate, both sizes must lie from 2 to
        // 100. IncludeFields makes the JSON output contain public fields as well as properties.
        if (w[0] == "swipe" && w.Length == 2 && w[1].Length == 1 && "nesw".Contains(w[1]))
            scene.Swipe(w[1][0]);
        else if (w[0] == "tap2" && w.Length == 1)
            scene.DoubleTap();
        else if (w[0] == "press" && w.Length == 2 && Array.IndexOf(Scene.Buttons, w[1]) >= 0)
            scene.Press(w[1]);
        else if (w[0] == "wait" && w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0)
            Engine.Run(seconds);
        else if (w[0] == "generate" && w.Length == 3 && int.TryParse(w[1], out width) && int.TryParse(w[2], out height)
            && width >= 2 && height >= 2 && width <= 100 && height <= 100)
            Console.WriteLine(JsonSerializer.Serialize(scene.Generate(width, height), new JsonSerializerOptions { IncludeFields = true }));
        else
            return false;
        // True means the command was accepted and has run. False makes Main print the
        // unknown-command line, and Main prints the state line in both cases.
        return true;
    }
}
