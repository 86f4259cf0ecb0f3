using System.Collections.Generic;

/// <summary>
/// Joins settings lists into one attribute text (read back with Split(';')).
/// </summary>
internal static class ug
{
    public static string kaz(IEnumerable<string> items) => string.Join(";", items);
}
