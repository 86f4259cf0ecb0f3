/// <summary>
/// Returns true only for a non-null record whose flz call returns true; a null record gives false
/// without that call.
/// </summary>
internal static class ValidationExtensions
{
	public static bool IsValid([ValueFlag(true)] this LicenseRecord arg0)
	{
		return arg0 != null && arg0.flz();
	}
}
