using System.Globalization;

/// <summary>
/// Formats numbers for display.
/// </summary>
internal static class NumberFormatter
{
    private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB", "PB" };

    /// <summary>
    /// A byte count as text in the largest fitting unit, for example 1536 as "1.5 KB".
    /// </summary>
    public static string FormatByteSize(long bytes)
    {
        double value = bytes;
        int unit = 0;
        while ((value >= 1024 || value <= -1024) && unit < Units.Length - 1)
        {
            value /= 1024;
            unit++;
        }

        return value.ToString(unit == 0 ? "0" : "0.##", CultureInfo.CurrentCulture) + " " + Units[unit];
    }
}
