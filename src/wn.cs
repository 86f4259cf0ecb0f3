using System.Buffers;

/// <summary>
/// Shared byte buffers: rent one of at least the asked length, give it back when done.
/// </summary>
internal static class wn
{
    public static byte[] kqg(int minimumLength) => ArrayPool<byte>.Shared.Rent(minimumLength);

    public static void kqi(byte[] buffer, bool clearBuffer) => ArrayPool<byte>.Shared.Return(buffer, clearBuffer);
}
