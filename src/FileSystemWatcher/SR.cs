/*
 * Supplies exception and error message texts by looking each key up in the "System" resources of
 * the assembly that holds System.IO.FileSystemWatcher, and falling back to a built-in English
 * template when that lookup fails. CheckAll reports what every message currently resolves to.
 */
using System.Linq;
using System.Resources;
using System.Reflection;
using System;

namespace FileSystemWatcher
{
    public static class SR
    {
        /// <summary>
        /// Created once when the type initializes and shared by every property; lookups follow the
        /// current UI culture.
        /// </summary>
        private static ResourceManager rm = new ResourceManager("System", typeof(System.IO.FileSystemWatcher).Assembly);
        /// <summary>
        /// Each property is expression-bodied, so every read repeats the resource lookup rather
        /// than caching the text.
        /// </summary>
        public static string InvalidDirName => GetString("InvalidDirName", "The directory name {0} is invalid.");
        public static string InvalidDirName_NotExists => GetString("InvalidDirName_NotExists", "The directory name '{0}' does not exist.");
        public static string InvalidEnumArgument => GetString("InvalidEnumArgument", "The value of argument '{0}' ({1}) is invalid for Enum type '{2}'.");
        public static string BufferSizeTooLarge => GetString("BufferSizeTooLarge", "The specified buffer size is too large. FileSystemWatcher cannot allocate {0} bytes for the internal buffer.");
        public static string FSW_BufferOverflow => GetString("FSW_BufferOverflow", "Too many changes at once in directory:{0}.");
        public static string FSW_IOError => GetString("FSW_IOError", "Error reading the {0} directory.");
        public static string Argument_InvalidHandle => GetString("Argument_InvalidHandle", "Invalid handle.");
        public static string Argument_AlreadyBoundOrSyncHandle => GetString("Argument_AlreadyBoundOrSyncHandle", "'handle' has already been bound to the thread pool, or was not opened for asynchronous I/O.");
        public static string Argument_PreAllocatedAlreadyAllocated => GetString("Argument_PreAllocatedAlreadyAllocated", "'preAllocated' is already in use.");
        public static string Argument_NativeOverlappedWrongBoundHandle => GetString("Argument_NativeOverlappedWrongBoundHandle", "'overlapped' was not allocated by this ThreadPoolBoundHandle instance.");
        public static string Argument_NativeOverlappedAlreadyFree => GetString("Argument_NativeOverlappedAlreadyFree", "'overlapped' has already been freed.");
        public static string InvalidOperation_NativeOverlappedReused => GetString("InvalidOperation_NativeOverlappedReused", "NativeOverlapped cannot be reused for multiple operations.");

        private static string GetString(string key, string @default)
        {
            try
            {
                // A key absent from the resources gives null, so the default is returned. For
                // example, Argument_InvalidHandle then yields "Invalid handle.".
                return rm.GetString(key) ?? @default;
            }
            catch (Exception)
            {
                // Any lookup failure, such as a missing resource set, also falls back to the
                // default, so reading a message never throws.
                return @default;
            }
        }

        public static string[] CheckAll()
        {
            // GetValue(null) works because a static class has only static properties. Each entry
            // reads like "Argument_InvalidHandle: Invalid handle.".
            return typeof(SR).GetProperties().Select(x => x.Name + ": " + x.GetValue(null)).ToArray();
        }
    }
}
