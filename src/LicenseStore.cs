// Licence side: a stand-in for the licence store, which always refuses. No key format is known here,
// so no key is ever read or accepted; the instance side (the command-console model) lives in
// LicenseStore.Commands.cs.

internal partial class LicenseStore
{
    /// <summary>
    /// The licence in force, or null when there is none. This stand-in never has one.
    /// </summary>
    public static LicenseRecord GetCurrent()
    {
        return null;
    }
}
