// Stand-in for the Leanplum SDK: events are written to the log, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace LeanplumSDK
{
    public static class Leanplum
    {
        public static void Track(string eventName) => Log(eventName, string.Empty);

        public static void Track(string eventName, double value) => Log(eventName, " value=" + value);

        public static void Track(string eventName, IDictionary<string, object> parameters)
            => Log(eventName, " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));

        static void Log(string eventName, string rest) => UnityEngine.Debug.Log("Leanplum.Track: " + eventName + rest);
    }
}
