using System;
using System.IO;
using System.Text;

namespace Core.Media.Format
{
    /// <summary>
    /// Lays an empty FAT32 file system onto a volume, after Microsoft's FAT32 specification:
    /// the boot sector and FSInfo sector with their backups, both FATs and the root directory cluster.
    /// </summary>
    internal static class Fat32Layout
    {
        private const int ReservedSectors = 32;
        private const int NumberOfFats = 2;
        private const int FsInfoSector = 1;
        private const int BackupBootSector = 6;
        private const int RootCluster = 2;

        /// <param name="stream">the volume, from its first byte</param>
        /// <param name="length">the volume's length in bytes</param>
        /// <param name="sectorSize">bytes per sector</param>
        /// <param name="firstSector">the volume's first sector on the disk (the hidden sectors)</param>
        public static void Write(Stream stream, long length, int sectorSize, long firstSector)
        {
            var totalSectors = length / sectorSize;
            var sectorsPerCluster = Math.Max(1, GetClusterSize(length) / sectorSize);
            // Each FAT sector holds sectorSize / 4 entries, and the two entries before the root
            // cluster are reserved.
            var fatSectors = (totalSectors - ReservedSectors + RootCluster * sectorsPerCluster + sectorSize / 4 * sectorsPerCluster + NumberOfFats - 1)
                           / (sectorSize / 4 * sectorsPerCluster + NumberOfFats);
            var clusters = (totalSectors - ReservedSectors - NumberOfFats * fatSectors) / sectorsPerCluster;

            var boot = new byte[sectorSize];
            new byte[] { 0xEB, 0x58, 0x90 }.CopyTo(boot, 0);
            Encoding.ASCII.GetBytes("MSWIN4.1").CopyTo(boot, 3);
            PutUInt16(boot, 11, sectorSize);
            boot[13] = (byte)sectorsPerCluster;
            PutUInt16(boot, 14, ReservedSectors);
            boot[16] = NumberOfFats;
            boot[21] = 0xF8;
            PutUInt16(boot, 24, 63);
            PutUInt16(boot, 26, 255);
            PutUInt32(boot, 28, firstSector);
            PutUInt32(boot, 32, totalSectors);
            PutUInt32(boot, 36, fatSectors);
            PutUInt32(boot, 44, RootCluster);
            PutUInt16(boot, 48, FsInfoSector);
            PutUInt16(boot, 50, BackupBootSector);
            boot[64] = 0x80;
            boot[66] = 0x29;
            PutUInt32(boot, 67, DateTime.Now.Ticks);
            Encoding.ASCII.GetBytes("NO NAME    FAT32   ").CopyTo(boot, 71);
            PutUInt16(boot, 510, 0xAA55);

            var fsInfo = new byte[sectorSize];
            PutUInt32(fsInfo, 0, 0x41615252);
            PutUInt32(fsInfo, 484, 0x61417272);
            PutUInt32(fsInfo, 488, clusters - 1);
            PutUInt32(fsInfo, 492, RootCluster + 1);
            PutUInt32(fsInfo, 508, 0xAA550000);

            var reserved = new byte[ReservedSectors * sectorSize];
            boot.CopyTo(reserved, 0);
            fsInfo.CopyTo(reserved, FsInfoSector * sectorSize);
            boot.CopyTo(reserved, BackupBootSector * sectorSize);
            fsInfo.CopyTo(reserved, (BackupBootSector + FsInfoSector) * sectorSize);
            stream.Position = 0;
            stream.Write(reserved, 0, reserved.Length);

            var fatStart = new byte[sectorSize];
            PutUInt32(fatStart, 0, 0x0FFFFFF8);
            PutUInt32(fatStart, 4, 0x0FFFFFFF);
            PutUInt32(fatStart, 8, 0x0FFFFFFF);
            for (var fat = 0; fat < NumberOfFats; fat++)
            {
                stream.Write(fatStart, 0, sectorSize);
                WriteZeros(stream, (fatSectors - 1) * sectorSize);
            }
            WriteZeros(stream, (long)sectorsPerCluster * sectorSize);
            stream.Flush();
        }

        /// <summary>
        /// Microsoft's table of FAT32 cluster sizes by volume size.
        /// </summary>
        private static int GetClusterSize(long length)
        {
            if (length <= 260L * 1024 * 1024) return 512;
            if (length <= 8L * 1024 * 1024 * 1024) return 4 * 1024;
            if (length <= 16L * 1024 * 1024 * 1024) return 8 * 1024;
            if (length <= 32L * 1024 * 1024 * 1024) return 16 * 1024;
            return 32 * 1024;
        }

        private static void WriteZeros(Stream stream, long count)
        {
            // A multiple of any sector size, so a volume opened without buffering takes each write.
            var zeros = new byte[1024 * 1024];
            for (; count > 0; count -= zeros.Length)
            {
                stream.Write(zeros, 0, (int)Math.Min(count, zeros.Length));
            }
        }

        private static void PutUInt16(byte[] buffer, int offset, int value)
        {
            BitConverter.GetBytes((ushort)value).CopyTo(buffer, offset);
        }

        private static void PutUInt32(byte[] buffer, int offset, long value)
        {
            BitConverter.GetBytes((uint)value).CopyTo(buffer, offset);
        }
    }
}
