using System.Collections.Generic;
using System.Linq;
using WmiDriveInfo.WmiObjects;


internal static class DriveInfoExtensions
{
	/// <summary>
	/// The key is PNPDeviceID and SerialNumber joined by "+". A null drive gives an empty key.
	/// </summary>
	public static string GetKey(this WmiDiskDriveInfo arg0)
	{
		if (arg0 == null)
		{
			return string.Empty;
		}
		return arg0.PNPDeviceID + "+" + arg0.SerialNumber;
	}

	/// <summary>
	/// Adds the dictionary keys whose value is this drive's key or one of its letters, then sorts
	/// them together with the drive's letters. Duplicates are kept.
	/// </summary>
	public static IEnumerable<string> GetSortedDriveLetters(this WmiDiskDriveInfo arg0, Dictionary<string, string> arg1)
	{
		string[] letters = arg0.DriveLetters;
		List<string> matched = (from e in arg1
			where e.Value == arg0.GetKey() || letters.Any(c => c.EqualsIgnoreCase(e.Value))
			select e.Key).ToList();
		return from i in letters.Concat(matched)
			orderby i
			select i;
	}
}
