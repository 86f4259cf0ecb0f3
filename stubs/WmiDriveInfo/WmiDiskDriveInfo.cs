// Stand-in for the Windows drive-information library (WMI Win32_DiskDrive): one physical disk of this
// machine, read from Linux's /sys/block by WmiDriveInfoLoader.
using System.Linq;

namespace WmiDriveInfo.WmiObjects
{
    /// <summary>
    /// A disk: PNPDeviceID is its sysfs device path, SerialNumber its serial or WWID (empty if the
    /// kernel gives none), IsSsd means not rotational, IsVirtual means it has no backing device (loop, zram, dm).
    /// </summary>
    public class WmiDiskDriveInfo
    {
        public string PNPDeviceID { get; set; }

        public string SerialNumber { get; set; }

        public bool IsSsd { get; set; }

        public bool IsVirtual { get; set; }

        public WmiDiskPartition[] DiskPartitions { get; set; }

        /// <summary>
        /// The mount points of all partitions of the disk.
        /// </summary>
        public string[] DriveLetters => DiskPartitions.SelectMany(p => p.DriveLetters).ToArray();
    }
}
