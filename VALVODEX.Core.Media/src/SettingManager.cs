/*
 * Reads and writes the settings file setting.ini in the given folder, one INI section model at a
 * time, through IniFileUtil. Each Get method builds a grouping object by reading every section it
 * holds from the same file, passing a freshly built model for each. Each Set method writes the
 * sections of a grouping in separate calls, in the order shown.
 */
using System.IO;
using VALVODEX.Core.Media.Models;

namespace VALVODEX.Core.Media
{
    public class SettingManager
    {
        #region ini file

        private const string FileName = "setting.ini";
        private readonly string settingFilePath;

        public SettingManager(string settingFolderPath)
        {
            this.settingFilePath = settingFolderPath + @"\" + FileName;
        }

        #endregion

        #region Default

        /// <summary>
        /// ドライブレコーダ側の基本設定
        /// </summary>
        public static Settings GetDefault()
        {
            // Network stays null here; only DriveRecorder gets its initial values.
            return new Settings
            {
                DriveRecorder = new DriveRecorder()
            };
        }

        #endregion

        #region Read

        /// <summary>
        /// Only checks that the file exists; it does not check its contents.
        /// </summary>
        public bool ExistsSettings()
        {
            return File.Exists(this.settingFilePath);
        }

        public Settings GetSettings()
        {
            // Each read gets a new model instance that carries the class's initial values, such as
            // Pulse 4.
            return new Settings
            {
                DriveRecorder = IniFileUtil.ReadWithIgnoreSection<DriveRecorder>(this.settingFilePath, new DriveRecorder()),
                Network = IniFileUtil.ReadWithIgnoreSection<Network>(this.settingFilePath, new Network()),
            };
        }

        public SettingsForOffline GetSettingsForOffline()
        {
            return new SettingsForOffline
            {
                DriveRecorder = IniFileUtil.ReadWithIgnoreSection<DriveRecorder>(this.settingFilePath, new DriveRecorder()),
                OfflineMode = IniFileUtil.ReadWithIgnoreSection<OfflineMode>(this.settingFilePath, new OfflineMode()),
                PasswordHistory = IniFileUtil.ReadWithIgnoreSection<PasswordHistory>(this.settingFilePath, new PasswordHistory())
            };
        }
        
        public SettingsFull GetSettingsFull()
        {
            return new SettingsFull
            {
                DriveRecorder = IniFileUtil.ReadWithIgnoreSection<DriveRecorder>(this.settingFilePath, new DriveRecorder()),
                Network = IniFileUtil.ReadWithIgnoreSection<Network>(this.settingFilePath, new Network()),
                OfflineMode = IniFileUtil.ReadWithIgnoreSection<OfflineMode>(this.settingFilePath, new OfflineMode())
            };
        }        

        #endregion

        #region Write

        public void SetSettings(Settings settings)
        {
            // Both properties are passed as they are, and a grouping from GetDefault has a null
            // Network.
            IniFileUtil.WriteWithIgnoreSection(settings.Network, this.settingFilePath);
            IniFileUtil.WriteWithIgnoreSection(settings.DriveRecorder, this.settingFilePath);
        }

        public void SetSettings(SettingsForOffline settings)
        {
            // Writes the three offline sections; Network is not among them.
            IniFileUtil.WriteWithIgnoreSection(settings.DriveRecorder, this.settingFilePath);
            IniFileUtil.WriteWithIgnoreSection(settings.OfflineMode, this.settingFilePath);
            IniFileUtil.WriteWithIgnoreSection(settings.PasswordHistory, this.settingFilePath);
        }

        /// <summary>
        /// Writes every section that SettingsFull holds, DriveRecorder first; PasswordHistory is
        /// not part of it.
        /// </summary>
        public void SetSettingsFull(SettingsFull settings)
        {
            IniFileUtil.WriteWithIgnoreSection(settings.DriveRecorder, this.settingFilePath);
            IniFileUtil.WriteWithIgnoreSection(settings.Network, this.settingFilePath);
            IniFileUtil.WriteWithIgnoreSection(settings.OfflineMode, this.settingFilePath);
        }

        #endregion
    }
}
