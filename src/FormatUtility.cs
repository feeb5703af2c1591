using System.Globalization;

public static class FormatUtility
{
    private static readonly string[] MetricPrefixes = { "", "K", "M", "B", "T" };

    public enum TimeFormat
    {
        HMS,
        MS
    }

    /// <summary>
    /// Short number text with at most one decimal, e.g. 950 gives "950" and 1500 gives "1.5K".
    /// </summary>
    public static string FormatWithMetricPrefix(long value)
    {
        double number = value;
        int prefix = 0;
        while (System.Math.Abs(number) >= 1000 && prefix < MetricPrefixes.Length - 1)
        {
            number /= 1000;
            prefix++;
        }
        return number.ToString("0.#", CultureInfo.InvariantCulture) + MetricPrefixes[prefix];
    }

    public static int ToInt(bool value)
    {
        return value ? 1 : 0;
    }

    /// <summary>
    /// Seconds as "hh:mm:ss" (HMS) or "mm:ss" (MS), with the hours folded into the minutes.
    /// </summary>
    public static string FormatTime(int seconds, TimeFormat format)
    {
        if (format == TimeFormat.HMS)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }
}
