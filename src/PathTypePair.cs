/// <summary>
/// A folder together with the kind of update file that belongs in it.
/// </summary>
internal sealed class PathTypePair<P, T>
{
    public PathTypePair(P path, T type)
    {
        Path = path;
        Type = type;
    }

    public P Path { get; }

    public T Type { get; }
}
