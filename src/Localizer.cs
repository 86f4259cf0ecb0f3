using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

/// <summary>
/// The language texts of the windows. At first use it reads the language file of the current UI
/// culture: LanguageFolder in the program's root folder, named after the culture ("de-DE", else
/// "de") plus DictionaryFileExtension, in the line format StringTableLogWriter writes. Without such
/// a file CurrentTexts is null and the windows keep their own texts.
/// </summary>
internal static class Localizer
{
    /// <summary>The language of the windows' own texts.</summary>
    public const string DefaultLanguageCode = "en";

    public const string DictionaryFileExtension = ".lng";

    /// <summary>The folder of the language files, relative to FileLocator.RootDirectory.</summary>
    public const string LanguageFolder = "Languages";

    static Localizer()
    {
        var culture = CultureInfo.CurrentUICulture;
        var code = new[] { culture.Name, culture.TwoLetterISOLanguageName }.FirstOrDefault(c => File.Exists(LanguageFilePath(c)));
        if (code == null) return;
        LanguageCode = code;
        DictionaryFile = new FileInfo(LanguageFilePath(code));
        CurrentTexts = ReadLanguageFile(DictionaryFile.FullName);
    }

    /// <summary>The loaded language texts by key, or null when no language file was found.</summary>
    public static Dictionary<string, string> CurrentTexts { get; private set; }

    /// <summary>The code of the loaded language, or DefaultLanguageCode when none is loaded.</summary>
    public static string LanguageCode { get; private set; } = DefaultLanguageCode;

    /// <summary>The loaded language file, or null.</summary>
    public static FileInfo DictionaryFile { get; private set; }

    /// <summary>
    /// The text for key in texts. With no texts, no key or no entry it is fallback, or "" when that
    /// is null. Args, when given, are formatted into the text.
    /// </summary>
    public static string GetText(Dictionary<string, string> texts, string key, string fallback, object[] args)
    {
        var text = key != null && texts != null && texts.TryGetValue(key, out var found) ? found : fallback ?? string.Empty;
        return args == null ? text : string.Format(CultureInfo.CurrentCulture, text, args);
    }

    public static string GetLangText(Dictionary<string, string> texts, string key) => GetText(texts, key, null, null);
    public static string GetTranslation(string key, string fallback, object[] args) => GetText(CurrentTexts, key, fallback, args);
    public static string GetLangText(string key) => GetText(CurrentTexts, key, null, null);

    /// <summary>True when the windows show a language other than DefaultLanguageCode (a guess at its meaning).</summary>
    public static bool UsesAlternateLanguage() => LanguageCode != DefaultLanguageCode;

    public static bool IsWindowsPlatform() => Environment.OSVersion.Platform == PlatformID.Win32NT;

    /// <summary>An installed language file's version and last write time (UTC), or null when it is absent.</summary>
    public static InstalledLanguage FindLanguage(string name)
    {
        var file = new FileInfo(LanguageFilePath(name));
        // The line format carries no version, so Version stays null.
        return file.Exists ? new InstalledLanguage { Modified = file.LastWriteTimeUtc } : null;
    }

    /// <summary>Applies the loaded texts to a window that is ILocalizable; without texts it keeps its own.</summary>
    public static void ApplyTo(Form form)
    {
        if (CurrentTexts != null && form is ILocalizable localizable)
            localizable.ApplyTranslations(CurrentTexts);
    }

    /// <summary>Writes the keys and current texts of the given windows to a language template at path.</summary>
    public static void ExportTemplate(string path, IEnumerable<ILocalizable> forms)
    {
        using (var writer = new StringTableLogWriter(path))
            foreach (var form in forms)
                form.ExportTranslations(writer);
    }

    private static string LanguageFilePath(string code) =>
        Path.Combine(FilePath.ToText(FileLocator.RootDirectory), LanguageFolder, code + DictionaryFileExtension);

    /// <summary>
    /// Reads what StringTableLogWriter writes: lines in the format GetString(49) with the key as {0}
    /// and the text as {1}, line breaks stored as "¦". As in the writer, the first text of a key wins.
    /// </summary>
    private static Dictionary<string, string> ReadLanguageFile(string path)
    {
        var line = new Regex("^" + Regex.Escape(ResourceLookup.GetString(49)).Replace(@"\{0}", "(?<key>.*?)").Replace(@"\{1}", "(?<text>.*)") + "$");
        var texts = new Dictionary<string, string>();
        foreach (var match in File.ReadLines(path).Select(l => line.Match(l)))
        {
            var key = match.Groups["key"];
            if (key.Success && !texts.ContainsKey(key.Value))
                texts[key.Value] = match.Groups["text"].Value.Replace("¦", Environment.NewLine);
        }
        return texts;
    }

    internal sealed class InstalledLanguage
    {
        public Version Version;
        public DateTime Modified;
    }
}
