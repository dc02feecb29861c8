/*
 * Groups the DriveRecorder, Network and OfflineMode sections, leaving PasswordHistory out.
 */
namespace VALVODEX.Core.Media.Models
{
    public class SettingsFull
    {
        public Network Network { get; set; }
        public DriveRecorder DriveRecorder { get; set; }
        public OfflineMode OfflineMode { get; set; }
    }
}
