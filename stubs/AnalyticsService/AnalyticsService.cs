// Stand-in for the analytics service: events are only logged.
using UnityEngine;

public static class AnalyticsService
{
    public static void LogEvent(string name) => Debug.Log("Analytics " + name);
    public static void LogEvent(string name, string parameter, int value) => Debug.Log("Analytics " + name + " " + parameter + "=" + value);
}
