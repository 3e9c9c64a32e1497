// Stand-in for the analytics service: it writes each event and its values to the log.
using UnityEngine;

namespace Services
{
    public static class Analytics
    {
        /// <summary>An event with its values given as name, value, name, value...</summary>
        public static void Report(string name, params object[] values)
        {
            string text = "[Analytics] " + name;
            for (int i = 0; i + 1 < values.Length; i += 2)
            {
                text += " " + values[i] + "=" + values[i + 1];
            }
            Debug.Log(text);
        }
    }
}
