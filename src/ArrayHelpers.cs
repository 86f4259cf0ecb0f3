/// <summary>
/// Returns params arrays unchanged and exposes one shared one-element array, the same instance on
/// every access.
/// </summary>
internal static class ArrayHelpers
{
    private static readonly object?[] placeholderArray = new object?[1];

    public static object?[] PlaceholderArray => placeholderArray;

    public static object[] WrapObjects(params object[] items) => items;

    public static T[] WrapItems<T>(params T[] items) => items;
}
