/*
 * Formats a card's volume as FAT32. It opens the raw volume through kernel32, then locks and
 * dismounts it. It reads the partition's offset and length and the disk's sector size through
 * device I/O controls, and hands a stream over the same handle to Fat32Layout.Write. FormatFat32
 * reports failure as false and leaves the reason, with the Win32 message, in FormatError, which is
 * only set on failure.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Core.Media.Format
{
    /// <summary>
    /// Formats a card's volume as FAT32. The layout is written here rather than by Windows' own
    /// format, which refuses FAT32 above 32 GB.
    /// </summary>
    public class FormatManager
    {
        private const uint GenericRead = 0x80000000;
        private const uint GenericWrite = 0x40000000;
        private const uint FileShareReadWrite = 3;
        private const uint OpenExisting = 3;
        private const uint FsctlLockVolume = 0x00090018;
        private const uint FsctlDismountVolume = 0x00090020;
        private const uint IoctlDiskGetPartitionInfoEx = 0x00070048;
        private const uint IoctlDiskGetDriveGeometry = 0x00070000;

        private readonly string drivePath;

        /// <summary>
        /// Why the last FormatFat32 failed, for the program's dialog.
        /// </summary>
        public string FormatError { get; private set; }

        /// <param name="drivePath">the volume, such as "E:"</param>
        public FormatManager(string drivePath)
        {
            this.drivePath = drivePath;
        }

        public bool FormatFat32()
        {
            try
            {
                // The \\.\ prefix opens the volume itself, such as \\.\E:, not a file on it.
                using (var handle = CreateFile(@"\\.\" + this.drivePath, GenericRead | GenericWrite, FileShareReadWrite, IntPtr.Zero, OpenExisting, 0, IntPtr.Zero))
                {
                    // CreateFile returns an invalid handle rather than throwing. The parameterless
                    // Win32Exception picks up the last error, which SetLastError = true preserves.
                    if (handle.IsInvalid) throw new Win32Exception();
                    // Locking first keeps other handles from writing to the volume. Dismounting
                    // then drops the file system Windows had mounted, so its cached state is not
                    // written over the new layout.
                    DeviceIoControl(handle, FsctlLockVolume, 0);
                    DeviceIoControl(handle, FsctlDismountVolume, 0);
                    // PARTITION_INFORMATION_EX: StartingOffset at 8, PartitionLength at 16.
                    var partition = DeviceIoControl(handle, IoctlDiskGetPartitionInfoEx, 144);
                    // DISK_GEOMETRY: BytesPerSector at 20.
                    var geometry = DeviceIoControl(handle, IoctlDiskGetDriveGeometry, 24);
                    // The bytes per sector, such as 512. The partition's starting offset is
                    // divided by it to give the hidden sectors below.
                    var sectorSize = BitConverter.ToInt32(geometry, 20);

                    // Closing the stream closes the handle, which releases the lock.
                    using (var stream = new FileStream(handle, FileAccess.ReadWrite, 1))
                    {
                        // The partition length becomes the volume length, and the offset divided
                        // by the sector size becomes the first sector. For example, an offset of
                        // 4194304 bytes on 512-byte sectors puts 8192 hidden sectors in the boot
                        // sector.
                        Fat32Layout.Write(stream, BitConverter.ToInt64(partition, 16), sectorSize, BitConverter.ToInt64(partition, 8) / sectorSize);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Any failure, whether Win32, I/O or layout, ends here as false, with the
                // exception's message appended to a fixed prefix for the dialog.
                this.FormatError = "SDカードのフォーマットに失敗しました" + Environment.NewLine + "(" + e.Message + ")";
                return false;
            }
        }

        /// <summary>
        /// Sends a control code with no input buffer and returns an outputSize-byte buffer for the
        /// caller to read at fixed offsets. The lock and dismount pass 0 because they return no
        /// data. Throws Win32Exception when the call fails.
        /// </summary>
        private static byte[] DeviceIoControl(SafeFileHandle handle, uint controlCode, int outputSize)
        {
            var output = new byte[outputSize];
            int returned;
            if (!DeviceIoControl(handle, controlCode, IntPtr.Zero, 0, output, outputSize, out returned, IntPtr.Zero))
            {
                throw new Win32Exception();
            }
            return output;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint controlCode, IntPtr inBuffer, int inBufferSize, byte[] outBuffer, int outBufferSize, out int bytesReturned, IntPtr overlapped);
    }
}
