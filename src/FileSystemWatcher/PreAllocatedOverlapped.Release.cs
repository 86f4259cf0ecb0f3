/*
 * DeferredDisposableLifetime calls this after the final release; it does nothing.
 */
namespace FileSystemWatcher
{
    public sealed partial class PreAllocatedOverlapped
    {
        void IDeferredDisposable.OnFinalRelease(bool disposed)
        {
        }
    }
}
