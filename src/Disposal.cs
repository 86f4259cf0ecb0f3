using System;

/// <summary>
/// Disposes objects for callers that hold them as plain references.
/// </summary>
internal static class Disposal
{
    public static void Dispose(IDisposable disposable) => disposable?.Dispose();
}
