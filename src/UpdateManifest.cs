using System.Linq;
using System.Xml.Linq;

/// <summary>
/// The update server's answer to an update-info request: the files on offer and, when there is one,
/// the application package. Read from
/// <c>&lt;manifest&gt;&lt;application .../&gt;&lt;file .../&gt;...&lt;/manifest&gt;</c>, each element in the
/// form <see cref="UpdateFile.FromXml"/> reads.
/// </summary>
internal sealed class UpdateManifest
{
    public UpdateFile[] Files { get; private set; }

    /// <summary>The application package, or null when the manifest has none.</summary>
    public UpdateFile Application { get; private set; }

    public static UpdateManifest FromXml(XElement root)
    {
        var application = root.Element("application");
        return new UpdateManifest
        {
            Files = root.Elements("file").Select(UpdateFile.FromXml).ToArray(),
            Application = application == null ? null : UpdateFile.FromXml(application)
        };
    }
}
