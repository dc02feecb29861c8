using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Core.Media.Format
{
    /// <summary>
    /// A removable physical disk, as Windows reports it through WMI (Win32_DiskDrive).
    /// </summary>
    public class DiskDrive
    {
        internal ManagementObject ManagementObject { get; }

        public string Name { get; }

        /// <summary>
        /// The physical size in bytes; 0 for a reader with no card.
        /// </summary>
        public long Size { get; }

        private DiskDrive(ManagementObject managementObject)
        {
            this.ManagementObject = managementObject;
            this.Name = (string)managementObject["Name"];
            this.Size = Convert.ToInt64(managementObject["Size"]);
        }

        public static IEnumerable<DiskDrive> GetRemovableDiskDrives()
        {
            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE MediaType = 'Removable Media'"))
            {
                return searcher.Get().Cast<ManagementObject>().Select(d => new DiskDrive(d)).ToList();
            }
        }
    }
}
