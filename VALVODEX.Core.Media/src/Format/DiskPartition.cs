/*
 * Lists the partitions of a removable drive by following WMI's association from the drive's
 * management object to its Win32_DiskPartition instances. Each one keeps its management object so
 * that LogicalDisk.GetLogicalDisk can follow the next association to the volume.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Core.Media.Format
{
    /// <summary>
    /// A partition of a disk drive (Win32_DiskPartition).
    /// </summary>
    public class DiskPartition
    {
        internal ManagementObject ManagementObject { get; }

        private DiskPartition(ManagementObject managementObject)
        {
            this.ManagementObject = managementObject;
        }

        public static List<DiskPartition> GetDiskPartitions(DiskDrive diskDrive)
        {
            return diskDrive.ManagementObject.GetRelated("Win32_DiskPartition").Cast<ManagementObject>()
                .Select(p => new DiskPartition(p)).ToList();
        }
    }
}
