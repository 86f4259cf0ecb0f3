using System.IO;

namespace FileSystemWatcher.IO.FileSystem.Watcher
{
    /// <summary>Represents the result of waiting for a change in a watched directory.</summary>
    public struct WaitForChangedResult
    {
        /// <summary>Initializes an instance of the <see cref="WaitForChangedResult"/> struct.</summary>
        /// <param name="changeType">The kinds of changes that occurred to the file or directory.</param>
        /// <param name="name">The name of the file or directory that changed.</param>
        /// <param name="oldName">The original name of the file or directory that was renamed. This parameter is only applicable for <see cref="WatcherChangeTypes.Renamed"/> change types.</param>
        /// <param name="timedOut">Indicates whether the wait timed out.</param>
        internal WaitForChangedResult(WatcherChangeTypes changeType, string? name, string? oldName, bool timedOut)
        {
            // The constructor is internal, but every property has a public setter. Because this is
            // a struct, changing a copy never alters the shared TimedOutResult. That result uses
            // change type 0, which matches no WatcherChangeTypes flag, and null Name and OldName.
            ChangeType = changeType;
            Name = name;
            OldName = oldName;
            TimedOut = timedOut;
        }

        /// <summary>Gets the type of change that occurred.</summary>
        public WatcherChangeTypes ChangeType { get; set; }
        /// <summary>Gets the name of the file or directory that changed.</summary>
        public string? Name { get; set; }
        /// <summary>Gets the original name of the file or directory that was renamed.</summary>
        /// <remarks>This field only applies to rename changes.</remarks>
        public string? OldName { get; set; }
        /// <summary>Gets a value that indicates whether the time-out value elapsed before the change occurred.</summary>
        /// <remarks>The <see cref="WaitForChangedResult"/> will have the <see cref="ChangeType"/>, <see cref="Name"/>, and <see cref="OldName"/> fields not set when a timeout occurs.</remarks>
        public bool TimedOut { get; set; }

        /// <summary>Returns a value that explicitly signifies a time out.</summary>
        internal static readonly WaitForChangedResult TimedOutResult = new WaitForChangedResult(0, null, null, true);
    }
}
