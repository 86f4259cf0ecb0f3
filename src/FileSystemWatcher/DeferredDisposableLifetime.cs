using System;
using System.Threading;

namespace FileSystemWatcher
{
    /// <summary>
    /// Counts the references to an object; the object is released once it is disposed and its last
    /// reference is let go.
    /// </summary>
    internal struct DeferredDisposableLifetime<T> where T : class, IDeferredDisposable
    {
        // The number of references while alive; once disposed, -1 less that number.
        private int _count;

        public bool AddRef(T obj)
        {
            while (true)
            {
                int oldCount = Volatile.Read(ref _count);
                if (oldCount < 0)
                    throw new ObjectDisposedException(typeof(T).ToString());
                if (Interlocked.CompareExchange(ref _count, oldCount + 1, oldCount) == oldCount)
                    return true;
            }
        }

        public void Release(T obj) => Change(obj, release: true);

        public void Dispose(T obj) => Change(obj, release: false);

        private void Change(T obj, bool release)
        {
            while (true)
            {
                int oldCount = Volatile.Read(ref _count);
                if (!release && oldCount < 0)
                    return;
                int newCount = !release ? -1 - oldCount : oldCount < 0 ? oldCount + 1 : oldCount - 1;
                if (Interlocked.CompareExchange(ref _count, newCount, oldCount) == oldCount)
                {
                    if (newCount == -1)
                        obj.OnFinalRelease(disposed: true);
                    return;
                }
            }
        }
    }
}
