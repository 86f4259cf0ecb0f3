/*
 * Wraps a DriveInfo for one drive name and fills its volume name on a background task. The
 * constructor waits at most one second, so a slow or unready drive cannot stall it. IsSolidState
 * is set from outside, as DriveClassifier does.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

internal class DriveEntry
{
	private readonly System.IO.DriveInfo driveInfo;

	private string volumeName;

	private bool isLoaded;

	private bool isSolidState;

	public DriveEntry(string driveName)
	{
		this.volumeName = string.Empty;
		this.driveInfo = new System.IO.DriveInfo(driveName);
		// Exceptions inside the task are swallowed, so an unready or failing drive leaves
		// VolumeName empty and IsLoaded false.
		Task task = Task.Run(delegate()
		{
			try
			{
				if (this.DriveInfo.IsReady)
				{
					this.IsLoaded = true;
					string rawVolumeName = ArchiveReader.GetVolumeName(driveName);
					// Uses the reported volume name with one resource string removed and
					// backslashes trimmed, and falls back to the volume id when that name is
					// empty.
					this.VolumeName = (StringExtensions.HasValue(rawVolumeName) ? StringExtensions.TrimChar(rawVolumeName.Replace(ResourceLookup.GetString(104), string.Empty), '\\') : ArchiveReader.GetVolumeId(driveName));
				}
			}
			catch (Exception)
			{
			}
		});
		try
		{
			// After the timeout the constructor returns while the task may still run, so
			// VolumeName and IsLoaded can change later.
			task.Wait(1000, CancellationToken.None);
		}
		catch (Exception)
		{
		}
	}

	public System.IO.DriveInfo DriveInfo
	{
		get
		{
			return this.driveInfo;
		}
	}

	public string VolumeName
	{
		get
		{
			return this.volumeName;
		}
		private set
		{
			this.volumeName = value;
		}
	}

	public string VolumeLabel
	{
		get
		{
			return this.DriveInfo.VolumeLabel ?? string.Empty;
		}
	}

	public string Name
	{
		get
		{
			return this.DriveInfo.Name;
		}
	}

	public System.IO.DriveType DriveType
	{
		get
		{
			return this.DriveInfo.DriveType;
		}
	}

	public bool IsLoaded
	{
		get
		{
			return this.isLoaded;
		}
		private set
		{
			this.isLoaded = value;
		}
	}

	public bool IsSolidState
	{
		get
		{
			return this.isSolidState;
		}
		set
		{
			this.isSolidState = value;
		}
	}

	public override string ToString()
	{
		return string.Concat(new string[]
		{
			"Name: ",
			this.Name,
			", ",
			string.Format("{0}: {1}", "DriveType", this.DriveType),
			", VolumeName: ",
			this.VolumeName,
			", VolumeLabel: ",
			this.VolumeLabel
		});
	}
}
