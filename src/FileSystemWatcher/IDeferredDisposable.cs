namespace FileSystemWatcher
{
    /// <summary>
    /// An object whose release is deferred until its last reference is let go.
    /// </summary>
    internal interface IDeferredDisposable
    {
        void OnFinalRelease(bool disposed);
    }
}
