/*
 * Lists the machine's logical drives and marks each as solid-state. A drive counts when its WMI
 * disk reports SSD or, failing that, when the scan profile overrides its volume name. GetDrives
 * builds the entries and asks GetDriveFlags for each, with GetVolumeFlags as the fallback.
 */
using System;
using System.IO;
using System.Linq;

#nullable enable

internal class DriveClassifier
{
	private readonly WmiDriveInfo.WmiObjects.WmiDiskDriveInfo[] wmiDrives;

	public DriveClassifier(WmiDriveInfo.WmiObjects.WmiDiskDriveInfo[] wmiDrives)
	{
		this.wmiDrives = wmiDrives;
	}

	public DriveEntry[] GetDrives()
	{
		DriveEntry[] drives = (from driveName in Directory.GetLogicalDrives()
					  select new DriveEntry(driveName)).ToArray();
		foreach (DriveEntry drive in drives)
		{
			global::System.ValueTuple<bool, bool> flags = this.GetDriveFlags(drive);
			bool isSsd = flags.Item1;
			bool matchesProfile = flags.Item2;
			drive.IsSolidState = (isSsd || matchesProfile);
		}
		return drives;
	}

	public global::System.ValueTuple<bool, bool> GetDriveFlags(DriveEntry drive)
	{
		char letter = drive.Name.First();
		// Matches a disk when the first character of any partition's drive letter equals the first
		// character of the drive name, so a name starting with C picks the disk holding a C
		// partition.
		WmiDriveInfo.WmiObjects.WmiDiskDriveInfo? wmiDiskDriveInfo = (from disk in this.wmiDrives
																	 where disk.DiskPartitions.SelectMany(partition => partition.DriveLetters).Any(driveLetter => driveLetter.FirstOrDefault() == letter)
																	 select disk).FirstOrDefault();
		if (wmiDiskDriveInfo != null && wmiDiskDriveInfo.IsSsd)
		{
			return new global::System.ValueTuple<bool, bool>(true, false);
		}
		// Reached when no disk matches or the matched disk is not SSD, so the first flag is always
		// false here.
		return DriveClassifier.GetVolumeFlags(drive.VolumeName);
	}

	private static global::System.ValueTuple<bool, bool> GetVolumeFlags(string volumeName)
	{
		if (StringExtensions.HasValue(volumeName))
		{
			bool isOverridden = SearchSettings.Instance.ScanProfile.IsSsdOverridden(volumeName);
			return new global::System.ValueTuple<bool, bool>(false, isOverridden);
		}
		return new global::System.ValueTuple<bool, bool>(false, false);
	}
}
