/*
 * Keys a WMI disk by its PNP device ID and serial number, and gathers the disk's letters together
 * with the keys of label entries that point at it.
 */
using System.Collections.Generic;
using System.Linq;
using WmiDriveInfo.WmiObjects;


internal static class DriveInfoExtensions
{
	public static string GetKey(this WmiDiskDriveInfo drive)
	{
		if (drive == null)
		{
			return string.Empty;
		}
		return drive.PNPDeviceID + "+" + drive.SerialNumber;
	}

	/// <summary>
	/// An entry matches on an exact key or on a drive letter ignoring case. Its key joins the
	/// letters, with duplicates kept, and the whole list is sorted.
	/// </summary>
	public static IEnumerable<string> GetSortedDriveLetters(this WmiDiskDriveInfo drive, Dictionary<string, string> labels)
	{
		string[] letters = drive.DriveLetters;
		List<string> matched = (from e in labels
			where e.Value == drive.GetKey() || letters.Any(letter => letter.EqualsIgnoreCase(e.Value))
			select e.Key).ToList();
		return from letter in letters.Concat(matched)
			orderby letter
			select letter;
	}
}
