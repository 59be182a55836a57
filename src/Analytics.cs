/*
 * Merges parameters under an event name until that event is reported, then writes it as one log
 * line.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pending events gather parameters under their name until they are reported; reports go to the log.
/// </summary>
public static class Analytics {
    private static readonly Dictionary<string, Dictionary<string, object>> pending = new Dictionary<string, Dictionary<string, object>>();

    public static void AddPendingEvent(string eventName, Dictionary<string, object> parameters) {
        Dictionary<string, object> gathered;
        if (!pending.TryGetValue(eventName, out gathered)) pending[eventName] = gathered = new Dictionary<string, object>();
        // A later value for the same key overwrites the earlier one.
        foreach (KeyValuePair<string, object> pair in parameters) gathered[pair.Key] = pair.Value;
    }

    public static void ReportPendingEvent(string eventName) {
        Dictionary<string, object> gathered;
        // An unknown name does nothing; removing the event first makes a second report a no-op.
        if (!pending.TryGetValue(eventName, out gathered)) return;
        pending.Remove(eventName);
        ReportEvent(eventName, gathered);
    }

    public static void ReportEvent(string eventName, Dictionary<string, object> parameters) {
        // Example: race with level=3 and car=a logs "[Analytics] race {level=3, car=a}".
        string text = string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
        Debug.Log("[Analytics] " + eventName + " {" + text + "}");
    }
}
