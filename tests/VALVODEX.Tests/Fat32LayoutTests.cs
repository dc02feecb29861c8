/*
 * Writes a FAT32 layout onto a temporary image file and checks it with the fsck.fat tool in
 * read-only (-n) mode. That tool has to be on the path.
 */
using System.Diagnostics;
using System.IO;
using Core.Media.Format;
using Xunit;

namespace VALVODEX.Tests
{
    public class Fat32LayoutTests
    {
        [Fact]
        public void CardImageChecksCleanWithFsckFat()
        {
            var image = Path.GetTempFileName();
            try
            {
                // 30 GB falls in the 16 KB band of GetClusterSize, which fsck reports as 16384
                // bytes per cluster. The 8192 hidden sectors come straight from the firstSector
                // argument.
                const long length = 30L * 1024 * 1024 * 1024;
                using (var stream = new FileStream(image, FileMode.Open, FileAccess.ReadWrite))
                {
                    stream.SetLength(length);
                    Fat32Layout.Write(stream, length, 512, 8192);
                }

                var fsck = Process.Start(new ProcessStartInfo("fsck.fat", "-n -v " + image) { UseShellExecute = false, RedirectStandardOutput = true });
                var output = fsck.StandardOutput.ReadToEnd();
                fsck.WaitForExit();

                Assert.True(fsck.ExitCode == 0, output);
                Assert.Contains("16384 bytes per cluster", output);
                Assert.Contains("8192 hidden sectors", output);
                // The free count written into FSInfo, clusters - 1 with the root cluster taken,
                // has to agree with what fsck counts.
                Assert.DoesNotContain("Free cluster summary", output);
            }
            finally
            {
                File.Delete(image);
            }
        }
    }
}
