// Stand-in for the Windows drive-information library (WMI Win32_DiskPartition): one partition of a
// disk on this machine, read from Linux's /sys/block and /proc/mounts by WmiDriveInfoLoader.
namespace WmiDriveInfo.WmiObjects
{
    /// <summary>
    /// A partition (or a disk mounted whole). Its "drive letters" are the mount points it is mounted at.
    /// </summary>
    public class WmiDiskPartition
    {
        public WmiDiskPartition(string[] driveLetters)
        {
            DriveLetters = driveLetters;
        }

        public string[] DriveLetters { get; }
    }
}
