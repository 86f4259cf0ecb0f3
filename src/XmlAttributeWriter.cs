using System.Globalization;
using System.Xml.Linq;

/// <summary>
/// Writes settings values as XML attributes (invariant culture; booleans as "1" and "0").
/// </summary>
internal static class XmlAttributeWriter
{
    public static void WriteInt(XElement element, string name, int value) => element.SetAttributeValue(name, value.ToString(CultureInfo.InvariantCulture));

    public static void WriteLong(XElement element, string name, long value) => element.SetAttributeValue(name, value.ToString(CultureInfo.InvariantCulture));

    public static void WriteString(XElement element, string name, string value) => element.SetAttributeValue(name, value);

    public static void WriteBool(XElement element, string name, bool value) => element.SetAttributeValue(name, value ? "1" : "0");

    /// <summary>
    /// Writes the value only when it differs from <paramref name="defaultValue"/> (always when that is null).
    /// </summary>
    public static void WriteBoolIfNotDefault(XElement element, string name, bool value, bool? defaultValue)
    {
        if (value != defaultValue)
            WriteBool(element, name, value);
    }
}
