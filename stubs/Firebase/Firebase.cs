// Stand-in for the Firebase Unity SDK (Firebase, Firebase.Analytics): a plain analytics service.
// The dependency check answers Available; every event and user property is kept in order in
// FirebaseAnalytics.logged and printed.
using System;
using System.Collections.Generic;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther,
    }

    /// <summary>The finished dependency check. ContinueWith runs its continuation at once, on the caller's thread.</summary>
    public class DependencyTask
    {
        public DependencyStatus Result;

        public void ContinueWith(Action<DependencyTask> continuation) { continuation(this); }
    }

    public class FirebaseApp
    {
        public static DependencyTask CheckAndFixDependenciesAsync()
        {
            return new DependencyTask { Result = DependencyStatus.Available };
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static List<string> logged = new List<string>();
        public static bool collectionEnabled;

        public static void SetAnalyticsCollectionEnabled(bool enabled) { collectionEnabled = enabled; }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Keep("LogEvent " + name + " " + parameterName + "=" + parameterValue);
        }

        public static void SetUserProperty(string name, string property)
        {
            Keep("SetUserProperty " + name + "=" + property);
        }

        static void Keep(string line)
        {
            logged.Add(line);
            Console.WriteLine("[Firebase] " + line);
        }

        public static void Reset()
        {
            logged.Clear();
            collectionEnabled = false;
        }
    }
}
