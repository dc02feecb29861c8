/*
 * Groups the Network and DriveRecorder sections so they are read and written together.
 */
namespace VALVODEX.Core.Media.Models
{
    public class Settings
    {
        public Network Network { get; set; }
        public DriveRecorder DriveRecorder { get; set; }
    }
}
