/// <summary>
/// Holds one zero-length array per element type, shared by all callers.
/// </summary>
public static class EmptyArray<T>
{
    public static readonly T[] Empty = new T[0];
}
