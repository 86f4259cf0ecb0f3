using System;
using System.Threading;

namespace FileSystemWatcher
{
    public sealed unsafe partial class PreAllocatedOverlapped : IDisposable, IDeferredDisposable
    {
        internal readonly ThreadPoolBoundHandleOverlapped _overlapped;
        private DeferredDisposableLifetime<PreAllocatedOverlapped> _lifetime;

        /// <summary>
        /// Creates an instance that can be reused for asynchronous I/O operations.
        /// </summary>
        /// <param name="callback">The delegate that will be invoked when an asynchronous I/O operation completes.</param>
        /// <param name="state">A managed object that serves as a state object for asynchronous operations.</param>
        /// <param name="pinData">
        /// A managed object to pin that may be necessary for the asynchronous operation to complete,
        /// for example a buffer or buffer list used by the operation.
        /// </param>
        public PreAllocatedOverlapped(IOCompletionCallback callback, object state, object pinData)
        {
            // Only the callback is checked here. State and pinData are handed on unchecked.
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The instance passes itself as the owner, so the overlapped data can refer back to
            // this holder.
            _overlapped = new ThreadPoolBoundHandleOverlapped(callback, state, pinData, this);
        }

        internal bool AddRef() => _lifetime.AddRef(this);
        internal void Release() => _lifetime.Release(this);

        /// <summary>
        /// Frees the memory occupied by the native overlapped structure
        /// allocated through a <see cref="PreAllocatedOverlapped" /> instance.
        /// </summary>
        public void Dispose()
        {
            _lifetime.Dispose(this);
            // This stops the finalizer from running Dispose a second time after an explicit
            // dispose.
            GC.SuppressFinalize(this);
        }

        ~PreAllocatedOverlapped()
        {
            // Nothing is released once runtime shutdown has begun. Objects it depends on may
            // already be finalized.
            if (!Environment.HasShutdownStarted)
            {
                Dispose();
            }
        }
    }
}
