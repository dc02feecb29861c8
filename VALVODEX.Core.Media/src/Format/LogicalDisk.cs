using System;
using System.Linq;
using System.Management;

namespace Core.Media.Format
{
    /// <summary>
    /// The volume on a partition (Win32_LogicalDisk).
    /// </summary>
    public class LogicalDisk
    {
        /// <summary>
        /// The drive letter and colon, such as "E:".
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Such as "FAT32"; null on a card with no file system.
        /// </summary>
        public string FileSystem { get; }

        public long Size { get; }

        private LogicalDisk(ManagementObject managementObject)
        {
            this.Name = (string)managementObject["Name"];
            this.FileSystem = (string)managementObject["FileSystem"];
            this.Size = Convert.ToInt64(managementObject["Size"]);
        }

        /// <summary>
        /// Null when the partition has no logical disk.
        /// </summary>
        public static LogicalDisk GetLogicalDisk(DiskPartition diskPartition)
        {
            return diskPartition.ManagementObject.GetRelated("Win32_LogicalDisk").Cast<ManagementObject>()
                .Select(d => new LogicalDisk(d)).FirstOrDefault();
        }
    }
}
