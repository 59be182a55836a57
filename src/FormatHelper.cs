/*
 * Turns counts and times into display strings with fixed separators, clamping negative times to
 * zero.
 */
using System;
using System.Globalization;

public static class FormatHelper {
    /// <summary>
    /// Comma grouping and a period decimal, whatever the device culture.
    /// </summary>
    public static readonly NumberFormatInfo numberFormatter = new NumberFormatInfo { NumberGroupSeparator = ",", NumberDecimalSeparator = "." };

    /// <summary>
    /// 59 gives "0:59", 3725 gives "1:02:05".
    /// </summary>
    public static string FormatSeconds(int seconds) {
        if (seconds < 0) seconds = 0;
        TimeSpan span = TimeSpan.FromSeconds(seconds);
        // Hours come from TotalHours, so 90000 s shows 25:00:00 rather than rolling over into
        // days.
        if (span.TotalHours >= 1) return string.Format("{0}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
        return string.Format("{0}:{1:00}", span.Minutes, span.Seconds);
    }

    /// <summary>
    /// 12345 ms gives "12.345" with showMillis, "12" without; 75000 ms gives "1:15.000".
    /// </summary>
    public static string FormatTimeMillis(int millis, bool showMillis) {
        if (millis < 0) millis = 0;
        int seconds = millis / 1000;
        // Minutes are unpadded and never roll into hours: 3725000 ms gives 62:05 before the
        // millis.
        string text = seconds >= 60 ? string.Format("{0}:{1:00}", seconds / 60, seconds % 60) : seconds.ToString();
        return showMillis ? text + "." + (millis % 1000).ToString("000") : text;
    }

    public static string IntToOrdinal(int number) {
        int lastTwo = number % 100;
        // 11, 12 and 13 in the last two digits take "th": 112 gives 112th, while 22 gives 22nd.
        string suffix = lastTwo >= 11 && lastTwo <= 13 ? "th" : (number % 10) switch { 1 => "st", 2 => "nd", 3 => "rd", _ => "th" };
        return number + suffix;
    }
}
