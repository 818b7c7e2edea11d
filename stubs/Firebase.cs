// Stand-in for Firebase Analytics (event logging): own code written from what src/ calls, not the
// real library. Events are kept in a list and printed; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    /// <summary>One logged event. Parameter and Value are null for an event without a parameter.</summary>
    public record LoggedEvent(string Name, string Parameter, string Value);

    public static class FirebaseAnalytics
    {
        /// <summary>Stand-in: every event logged, oldest first. Tests may clear it.</summary>
        public static readonly List<LoggedEvent> StandInEvents = new List<LoggedEvent>();

        public static void LogEvent(string name)
        {
            Record(new LoggedEvent(name, null, null));
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Record(new LoggedEvent(name, parameterName, parameterValue.ToString()));
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Record(new LoggedEvent(name, parameterName, parameterValue));
        }

        static void Record(LoggedEvent logged)
        {
            StandInEvents.Add(logged);
            Debug.Log("Firebase event: " + logged.Name + (logged.Parameter == null ? string.Empty : " " + logged.Parameter + "=" + logged.Value));
        }
    }
}
