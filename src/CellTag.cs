/// <summary>
/// Per-cell data bundle; ToString shows Caption through StringExtensions.ToStringOrEmpty.
/// </summary>
internal sealed class CellTag
{
    public string Caption;

    public object Payload;

    public CellMouseNotifier Notifier;

    public object Extra;

    public override string ToString()
    {
        return StringExtensions.ToStringOrEmpty(Caption);
    }

    public static CellTag Default = new CellTag();
}
