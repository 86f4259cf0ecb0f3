// Stand-in for the licence check, which always refuses: no key is ever accepted.

internal static class LicenseValidator
{
    /// <summary>
    /// Whether a valid licence is present: true only for a licence in force.
    /// </summary>
    public static bool Validate()
    {
        return ValidationExtensions.IsValid(LicenseStore.GetCurrent());
    }
}
