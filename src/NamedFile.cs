/// <summary>
/// An update file together with the language name taken from its file name.
/// </summary>
internal sealed class NamedFile<L, F>
{
    public NamedFile(L lang, F fileInfo)
    {
        Lang = lang;
        FileInfo = fileInfo;
    }

    public L Lang { get; }

    public F FileInfo { get; }
}
