/*
 * Maps network and licence keys to a Network INI section, with constructors that take the radio
 * number as text and parse it.
 */
namespace VALVODEX.Core.Media.Models
{
    [IniFileSection(Name = "Network")]
    public class Network
    {
        [IniFileProperty(Key = "system.license.code")]
        public string LicenseCode { get; set; }

        [IniFileProperty(Key = "system.companyid")]
        public int CompanyId { get; set; }

        /// <summary>
        /// Nullable so an absent or unparsable radio number stays null instead of becoming 0.
        /// </summary>
        [IniFileProperty(Key = "system.radionumber")]
        public int? RadioNumber { get; set; }

        [IniFileProperty(Key = "system.wifi.ssid")]
        public string WifiSsId { get; set; }

        [IniFileProperty(Key = "system.wifi.encryption.password")]
        public string WifiEncryptionPassword { get; set; }
        
        public Network() { }

        /// <summary>
        /// Leaves LicenseCode null; the other overload sets it.
        /// </summary>
        public Network(int companyId, string radioNumber, string wifiSsId, string wifiEncryptionPassword)
        {
            this.CompanyId = companyId;

            int wifiRadioNumber;
            // TryParse fails on null, empty or non-numeric text, so "12" gives 12 while "abc" or
            // "" leaves RadioNumber null.
            if (int.TryParse(radioNumber, out wifiRadioNumber))
            {
                this.RadioNumber = wifiRadioNumber;
            }

            this.WifiSsId = wifiSsId;
            this.WifiEncryptionPassword = wifiEncryptionPassword;
        }

        /// <summary>
        /// Same as the overload above, but it also sets LicenseCode.
        /// </summary>
        public Network(string licenseCode, int companyId, string radioNumber, string wifiSsId, string wifiEncryptionPassword)
        {
            this.LicenseCode = licenseCode;
            this.CompanyId = companyId;

            int wifiRadioNumber;
            if (int.TryParse(radioNumber, out wifiRadioNumber))
            {
                this.RadioNumber = wifiRadioNumber;
            }

            this.WifiSsId = wifiSsId;
            this.WifiEncryptionPassword = wifiEncryptionPassword;            
        }
    }
}
