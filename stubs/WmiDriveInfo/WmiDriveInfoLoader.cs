// Stand-in for the Windows drive-information library (its WMI loader). It reports THIS machine's disks
// from what Linux offers: /sys/block/* for the disks, their partitions, rotation and serial, and
// /proc/mounts for the mount points that play the part of drive letters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Mono.Unix;
using WmiDriveInfo.WmiObjects;

namespace WmiDriveInfo
{
    public static class WmiDriveInfoLoader
    {
        private const string BlockFolder = "/sys/block";

        private static readonly Lazy<Task<WmiDiskDriveInfo[]>> Disks =
            new Lazy<Task<WmiDiskDriveInfo[]>>(() => Task.Run(() => ReadDisks()));

        /// <summary>
        /// Starts reading the disks once; later calls return the same task.
        /// </summary>
        public static Task<WmiDiskDriveInfo[]> LoadHddInfoAsync() => Disks.Value;

        /// <summary>
        /// The mount points on solid-state disks (waits for the load).
        /// </summary>
        public static IList<string> GetKnownSsdDriveLetters()
        {
            return LoadHddInfoAsync().Result.Where(d => d.IsSsd).SelectMany(d => d.DriveLetters).ToList();
        }

        private static WmiDiskDriveInfo[] ReadDisks()
        {
            if (!Directory.Exists(BlockFolder))
            {
                return new WmiDiskDriveInfo[0];
            }

            // Device name ("sda1") -> mount points. /proc/mounts writes blanks and the like as octal escapes.
            var mounts = File.ReadAllLines("/proc/mounts")
                             .Select(line => line.Split(' '))
                             .Where(f => f.Length > 1 && f[0].StartsWith("/dev/", StringComparison.Ordinal))
                             .ToLookup(f => f[0].Substring(5),
                                       f => Regex.Replace(f[1], @"\\([0-7]{3})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 8)).ToString()));

            var disks = new List<WmiDiskDriveInfo>();
            foreach (var diskFolder in Directory.GetDirectories(BlockFolder))
            {
                var name = Path.GetFileName(diskFolder);
                // The disk itself counts as a partition when it is mounted whole.
                var partitions = new List<WmiDiskPartition> { new WmiDiskPartition(mounts[name].ToArray()) };
                partitions.AddRange(Directory.GetDirectories(diskFolder)
                                             .Where(d => File.Exists(Path.Combine(d, "partition")))
                                             .Select(d => new WmiDiskPartition(mounts[Path.GetFileName(d)].ToArray())));
                disks.Add(new WmiDiskDriveInfo
                {
                    PNPDeviceID = new UnixSymbolicLinkInfo(diskFolder).ContentsPath.Replace("../", string.Empty),
                    SerialNumber = ReadFirst(diskFolder, "device/serial", "serial", "device/wwid", "wwid"),
                    IsSsd = ReadFirst(diskFolder, "queue/rotational") == "0",
                    IsVirtual = !Directory.Exists(Path.Combine(diskFolder, "device")),
                    DiskPartitions = partitions.ToArray()
                });
            }

            return disks.ToArray();
        }

        /// <summary>
        /// The trimmed text of the first of the files that exists, or an empty string.
        /// </summary>
        private static string ReadFirst(string folder, params string[] files)
        {
            var path = files.Select(f => Path.Combine(folder, f)).FirstOrDefault(File.Exists);
            return path == null ? string.Empty : File.ReadAllText(path).Trim();
        }
    }
}
