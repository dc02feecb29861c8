/*
 * Holds the recording password INI key, plus a second password that has no Key and is flagged
 * Ignore.
 */
namespace VALVODEX.Core.Media.Models
{
    public class OfflineMode
    {
        [IniFileProperty(Key = "rec.encryption.password")]
        public string EncryptPassword { get; set; }

        [IniFileProperty(Ignore = true)]
        public string VisibleEncryptPassword { get; set; }
    }
}
