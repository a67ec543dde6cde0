// Stand-in for the Google Analytics plugin (not the service): prints each hit instead of sending it.
using System;

public class GoogleAnalyticsV4
{
    static readonly GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public static GoogleAnalyticsV4 getInstance()
    {
        return instance;
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        Console.WriteLine("[analytics] event " + category + " / " + action + " / " + label + " / " + value);
    }

    public void LogScreen(string title)
    {
        Console.WriteLine("[analytics] screen " + title);
    }
}
