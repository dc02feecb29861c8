/*
 * Groups the DriveRecorder, OfflineMode and PasswordHistory sections, leaving Network out.
 */
namespace VALVODEX.Core.Media.Models
{
    public class SettingsForOffline
    {
        public DriveRecorder DriveRecorder { get; set; }
       
        public OfflineMode OfflineMode { get; set; }

        public PasswordHistory PasswordHistory { get; set; }
    }
}
