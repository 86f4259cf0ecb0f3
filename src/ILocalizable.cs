using System.Collections.Generic;

/// <summary>
/// A window whose texts come from a language file and go into a language template. Controls carry
/// their language key in Tag.
/// </summary>
internal interface ILocalizable
{
    /// <summary>Sets the controls' texts from the language texts; a key without text keeps the current text.</summary>
    void ApplyTranslations(Dictionary<string, string> texts);

    /// <summary>Writes each control's key and current text to the template.</summary>
    void ExportTranslations(StringTableLogWriter writer);
}
