/*
 * Extends Overlapped with a completion callback, its state, data to pin and the owning
 * PreAllocatedOverlapped, all fixed in readonly fields.
 */
using System.Threading;

namespace FileSystemWatcher
{
    /// <summary>
    /// The overlapped data that a <see cref="PreAllocatedOverlapped"/> holds for its I/O.
    /// </summary>
    internal sealed class ThreadPoolBoundHandleOverlapped : Overlapped
    {
        internal readonly IOCompletionCallback UserCallback;
        internal readonly object UserState;
        internal readonly PreAllocatedOverlapped PreAllocated;
        internal readonly object PinData;

        /// <summary>
        /// Only stores its arguments; nothing is pinned or bound here.
        /// </summary>
        public ThreadPoolBoundHandleOverlapped(IOCompletionCallback callback, object state, object pinData, PreAllocatedOverlapped preAllocated)
        {
            UserCallback = callback;
            UserState = state;
            PinData = pinData;
            PreAllocated = preAllocated;
        }
    }
}
