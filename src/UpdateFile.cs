using System;
using System.Globalization;
using System.Xml.Linq;

/// <summary>
/// One file entry of an <see cref="UpdateManifest"/>. Read from an element whose attributes carry the
/// property names in camel case, for example
/// <c>&lt;file fileName="de.lng" size="1234" sha1="..." modified="2024-05-01T10:00:00Z" kind="Data" /&gt;</c>.
/// Missing attributes give: LocalFileName = FileName, ReplacesSize = -1 (no size condition),
/// Kind = Any, flags false, texts null, Modified = DateTime.MinValue.
/// </summary>
internal sealed class UpdateFile
{
    /// <summary>
    /// Where a file belongs: the data folder, the application folder, or either.
    /// </summary>
    public enum FileKind
    {
        Any,
        Data,
        Application
    }

    /// <summary>The name the server knows the file by (sent back when downloading).</summary>
    public string FileName { get; private set; }

    /// <summary>The name the file is saved under.</summary>
    public string LocalFileName { get; private set; }

    public long Size { get; private set; }

    /// <summary>SHA-1 of the file as hex text.</summary>
    public string Sha1 { get; private set; }

    /// <summary>Only a local file with this SHA-1 is replaced (none when empty).</summary>
    public string ReplacesSha1 { get; private set; }

    /// <summary>Only a local file of this size is replaced; -1 means any size.</summary>
    public long ReplacesSize { get; private set; }

    /// <summary>Last change of the file, UTC.</summary>
    public DateTime Modified { get; private set; }

    public string Version { get; private set; }

    public string Type { get; private set; }

    public FileKind Kind { get; private set; }

    /// <summary>The file is to be deleted rather than downloaded.</summary>
    public bool IsObsolete { get; private set; }

    /// <summary>Download only when a local file already exists.</summary>
    public bool SkipIfMissing { get; private set; }

    /// <summary>The culture name of a language file.</summary>
    public string Culture { get; private set; }

    /// <summary>The file is a zip of the whole application.</summary>
    public bool IsFullPackage { get; private set; }

    public static UpdateFile FromXml(XElement element)
    {
        var fileName = (string)element.Attribute("fileName");
        var modified = (string)element.Attribute("modified");
        var kind = (string)element.Attribute("kind");
        return new UpdateFile
        {
            FileName = fileName,
            LocalFileName = (string)element.Attribute("localFileName") ?? fileName,
            Size = (long?)element.Attribute("size") ?? 0L,
            Sha1 = (string)element.Attribute("sha1"),
            ReplacesSha1 = (string)element.Attribute("replacesSha1"),
            ReplacesSize = (long?)element.Attribute("replacesSize") ?? -1L,
            Modified = modified == null
                ? DateTime.MinValue
                : DateTime.Parse(modified, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal),
            Version = (string)element.Attribute("version"),
            Type = (string)element.Attribute("type"),
            Kind = kind == null ? FileKind.Any : (FileKind)Enum.Parse(typeof(FileKind), kind, true),
            IsObsolete = (bool?)element.Attribute("obsolete") ?? false,
            SkipIfMissing = (bool?)element.Attribute("skipIfMissing") ?? false,
            Culture = (string)element.Attribute("culture"),
            IsFullPackage = (bool?)element.Attribute("fullPackage") ?? false
        };
    }
}
