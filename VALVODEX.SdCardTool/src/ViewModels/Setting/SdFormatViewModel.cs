/*
 * Backs a settings window that edits drive-recorder settings, reads them from a removable card,
 * writes them back, and keeps a default copy on the PC under the application folder. Initialize
 * lists the eligible removable drives, fills the combo-box options, loads the PC defaults into
 * Settings and estimates recording time for each card size. Writing is a chain of confirmation
 * dialogs whose OK actions call the next public method by name: CheckPasswordHistory,
 * ConfirmWrite, optionally Format, then CheckWriteToDrive and WriteToDrive. The password history
 * read in CheckPasswordHistory is kept in a field and merged into the settings that WriteToDrive
 * stores. GetSetting and SetSetting convert between screen values and stored settings, scaling
 * acceleration thresholds and hashing the password.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Livet;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Core.Media.Format;
using System.Windows;

using NLog;
using VALVODEX.Core.Media;
using VALVODEX.Core.Media.Models;
using VALVODEX.SdCardTool.Views;

namespace VALVODEX.SdCardTool.ViewModels.Setting
{
    /// <summary>
    /// A Livet ViewModel, so dialogs and window actions go through its Messenger and property
    /// changes go through RaisePropertyChanged.
    /// </summary>
    public class SdFormatViewModel : ViewModel
    {
        /// <summary>
        /// Folder for the PC-side default settings and password. The path is built by plain
        /// concatenation onto the application base directory, and LoadDefaultSettings creates the
        /// folder when it is missing.
        /// </summary>
        private readonly string DefaultSettingFolder = AppDomain.CurrentDomain.BaseDirectory + "settings\\sd";

        #region ContentHeight変更通知プロパティ
        /// <summary>
        /// Every property below follows one pattern: the setter returns early on an equal value, so
        /// a change notification carrying the property's own name is raised only on a real change.
        /// </summary>
        private double _ContentHeight;

        /// <summary>
        /// Height available to the content area, set by Resize from the window height.
        /// </summary>
        public double ContentHeight
        {
            get
            { return _ContentHeight; }
            set
            { 
                if (_ContentHeight == value)
                    return;
                _ContentHeight = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region IsEnabledReadButton変更通知プロパティ
        private bool _IsEnabledReadButton;

        /// <summary>
        /// Enables reading from the card. SelectDrive recomputes it from the selected drive's
        /// CanRead.
        /// </summary>
        public bool IsEnabledReadButton
        {
            get
            { return _IsEnabledReadButton; }
            set
            { 
                if (_IsEnabledReadButton == value)
                    return;
                _IsEnabledReadButton = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region IsEnabledWriteButton変更通知プロパティ
        private bool _IsEnabledWriteButton;

        /// <summary>
        /// Enables writing. SelectDrive and ValidatePassword both set it to true only when the
        /// selected drive can be written and PasswordValidationMessage is null or empty.
        /// </summary>
        public bool IsEnabledWriteButton
        {
            get
            { return _IsEnabledWriteButton; }
            set
            { 
                if (_IsEnabledWriteButton == value)
                    return;
                _IsEnabledWriteButton = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region RemovableDrives変更通知プロパティ
        private ObservableCollection<SelectableDrive> _RemovableDrives;

        /// <summary>
        /// LoadDriveInfo replaces the whole collection on each refresh and always leaves at least
        /// one entry, adding the placeholder when no card qualifies.
        /// </summary>
        public ObservableCollection<SelectableDrive> RemovableDrives
        {
            get
            { return _RemovableDrives; }
            set
            { 
                if (_RemovableDrives == value)
                    return;
                _RemovableDrives = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region SelectedDrive変更通知プロパティ
        private SelectableDrive _SelectedDrive;

        /// <summary>
        /// Setting this does not refresh the button states. SelectDrive has to run afterwards so
        /// that IsEnabledReadButton and IsEnabledWriteButton follow the new selection.
        /// </summary>
        public SelectableDrive SelectedDrive
        {
            get
            { return _SelectedDrive; }
            set
            { 
                if (_SelectedDrive == value)
                    return;
                _SelectedDrive = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region RemovableDrivesFontSize変更通知プロパティ
        private double _RemovableDrivesFontSize;

        /// <summary>
        /// The value is 12 while the list holds only the placeholder message and 20 when real
        /// drives are listed.
        /// </summary>
        public double RemovableDrivesFontSize
        {
            get
            { return _RemovableDrivesFontSize; }
            set
            {
                if (_RemovableDrivesFontSize == value)
                    return;
                _RemovableDrivesFontSize = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region WithFormat変更通知プロパティ
        private bool _WithFormat;

        /// <summary>
        /// When true, ConfirmWrite asks before formatting the card to FAT32 ahead of the write.
        /// When false, the write goes straight to the filesystem check.
        /// </summary>
        public bool WithFormat
        {
            get
            { return _WithFormat; }
            set
            {
                if (_WithFormat == value)
                    return;
                _WithFormat = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Setting変更通知プロパティ
        private SettingsViewModel _Settings;

        /// <summary>
        /// Screen-side copy of every setting. SetSetting replaces the whole object rather than
        /// editing its fields, and GetSetting, ValidatePassword and RefreshRecordingAvailableTime
        /// read from it.
        /// </summary>
        public SettingsViewModel Settings
        {
            get
            { return _Settings; }
            set
            {
                if (_Settings == value)
                    return;
                _Settings = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Pulses変更通知プロパティ
        private ObservableCollection<int> _Pulses;

        /// <summary>
        /// This and the option lists below are the combo-box choices, filled once by
        /// SetupComboBoxItems.
        /// </summary>
        public ObservableCollection<int> Pulses
        {
            get
            { return _Pulses; }
            set
            {
                if (_Pulses == value)
                    return;
                _Pulses = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Signals変更通知プロパティ
        private ObservableCollection<int> _Signals;

        public ObservableCollection<int> Signals
        {
            get
            { return _Signals; }
            set
            {
                if (_Signals == value)
                    return;
                _Signals = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Accelerations変更通知プロパティ
        private ObservableCollection<int> _Accelerations;

        public ObservableCollection<int> Accelerations
        {
            get
            { return _Accelerations; }
            set
            {
                if (_Accelerations == value)
                    return;
                _Accelerations = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Microphones変更通知プロパティ
        private ObservableCollection<int> _Microphones;

        public ObservableCollection<int> Microphones
        {
            get
            { return _Microphones; }
            set
            {
                if (_Microphones == value)
                    return;
                _Microphones = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region FrameRates変更通知プロパティ
        private ObservableCollection<int> _FrameRates;

        public ObservableCollection<int> FrameRates
        {
            get
            { return _FrameRates; }
            set
            {
                if (_FrameRates == value)
                    return;
                _FrameRates = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Resolutions変更通知プロパティ
        private ObservableCollection<string> _Resolutions;

        public ObservableCollection<string> Resolutions
        {
            get
            { return _Resolutions; }
            set
            {
                if (_Resolutions == value)
                    return;
                _Resolutions = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region ResolutionsForEvent変更通知プロパティ
        private ObservableCollection<string> _ResolutionsForEvent;

        public ObservableCollection<string> ResolutionsForEvent
        {
            get
            { return _ResolutionsForEvent; }
            set
            {
                if (_ResolutionsForEvent == value)
                    return;
                _ResolutionsForEvent = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region RecordingAvailableTime32変更通知プロパティ
        private TimeSpan _RecordingAvailableTime32;

        /// <summary>
        /// Estimated recording time on a card of 32 binary gigabytes, filled by
        /// RefreshRecordingAvailableTime. The 64 and 128 properties below do the same for those
        /// capacities.
        /// </summary>
        public TimeSpan RecordingAvailableTime32
        {
            get
            { return _RecordingAvailableTime32; }
            set
            {
                if (_RecordingAvailableTime32 == value)
                    return;
                _RecordingAvailableTime32 = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region RecordingAvailableTime64変更通知プロパティ
        private TimeSpan _RecordingAvailableTime64;

        public TimeSpan RecordingAvailableTime64
        {
            get
            { return _RecordingAvailableTime64; }
            set
            {
                if (_RecordingAvailableTime64 == value)
                    return;
                _RecordingAvailableTime64 = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region RecordingAvailableTime128変更通知プロパティ
        private TimeSpan _RecordingAvailableTime128;

        public TimeSpan RecordingAvailableTime128
        {
            get
            { return _RecordingAvailableTime128; }
            set
            {
                if (_RecordingAvailableTime128 == value)
                    return;
                _RecordingAvailableTime128 = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region PasswordValidationMessage変更通知プロパティ
        private string _PasswordValidationMessage;

        /// <summary>
        /// Message shown for an invalid encryption password. Null or empty means the password is
        /// valid, and that state is one of the conditions for enabling the write button.
        /// </summary>
        public string PasswordValidationMessage
        {
            get
            { return _PasswordValidationMessage; }
            set
            {
                if (_PasswordValidationMessage == value)
                    return;
                _PasswordValidationMessage = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// Class-wide logger for drive detection and for format, read and write outcomes.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Password history read from the card by the latest CheckPasswordHistory, or null when the
        /// card had no settings or could not be read. WriteToDrive appends to it so the card keeps
        /// its earlier entries.
        /// </summary>
        private PasswordHistory lastPasswordHistory;

        /// <summary>
        /// Runs the full Initialize, so creating the view model enumerates drives and reads the PC
        /// defaults at once.
        /// </summary>
        public SdFormatViewModel()
        {
            this.Initialize();
        }

        /// <summary>
        /// The order matters. SelectDrive needs the drive list just loaded, and
        /// RefreshRecordingAvailableTime reads Settings, which only LoadDefaultSettings fills. The
        /// write button state set by SelectDrive is computed again when SetSetting runs
        /// ValidatePassword on the loaded password.
        /// </summary>
        public void Initialize()
        {
            this.LoadDriveInfo();
            this.SelectDrive();
            this.SetupComboBoxItems();
            this.LoadDefaultSettings();
            this.RefreshRecordingAvailableTime();
        }

        /// <summary>
        /// Fixed option lists. The resolution names and frame rates match the cases
        /// GetRecordingSize knows, and the event resolutions leave out FHD.
        /// </summary>
        private void SetupComboBoxItems()
        {
            this.Pulses = new ObservableCollection<int>() { 2, 4, 8, 16 };
            this.Signals = new ObservableCollection<int>() { 1, 0 };
            this.Accelerations = new ObservableCollection<int>();
            // Acceleration thresholds are offered as whole numbers from 30 down to 0, which is 31
            // entries. GetSetting multiplies the chosen value by 0.1, so 30 is stored as 3.0.
            for (var a = 30; a >=0; a--)
            {
                this.Accelerations.Add(a);
            }
            this.Microphones = new ObservableCollection<int>() { 0, 1, 2, 3 };
            this.FrameRates = new ObservableCollection<int>() { 29, 14, 7 };
            this.Resolutions = new ObservableCollection<string>() { "FHD", "HD", "qHD" };
            this.ResolutionsForEvent = new ObservableCollection<string>() { "HD", "qHD"};
        }

        /// <summary>
        /// Closing is requested through the Livet messenger, so the view's window-action trigger
        /// performs the actual close.
        /// </summary>
        public void Close()
        {
            this.Messenger.Raise(new WindowActionMessage(WindowAction.Close));
        }

        /// <summary>
        /// The byte rate is the main camera's rate, plus the sub camera's when EnabledSubCamera is
        /// 1; the sub camera also uses the main FrameRate. For example, FHD at 29 with the sub
        /// camera off gives 1,082,419 bytes per second. Then 32 × 1024³ = 34,359,738,368 bytes
        /// divided by that rate is about 31,743 seconds, roughly 8 h 49 min.
        /// </summary>
        public void RefreshRecordingAvailableTime()
        {
            var bytesPerSecond = this.GetRecordingSize(this.Settings.MainCameraResolution, this.Settings.FrameRate)
                               + (this.Settings.EnabledSubCamera == 1 ? this.GetRecordingSize(this.Settings.SubCameraResolution, this.Settings.FrameRate) : 0);
            // A zero rate means no combination matched, as with an unknown resolution. Returning
            // here avoids dividing by zero and leaves the three times at their previous values.
            if (bytesPerSecond == 0)
            {
                return;
            }

            // Card sizes are taken as binary gigabytes of 1024³ bytes each, and the division is
            // done in double.
            this.RecordingAvailableTime32 = TimeSpan.FromSeconds((32D * (Math.Pow(1024D, 3))) / bytesPerSecond);
            this.RecordingAvailableTime64 = TimeSpan.FromSeconds((64D * (Math.Pow(1024D, 3))) / bytesPerSecond);
            this.RecordingAvailableTime128 = TimeSpan.FromSeconds((128D * (Math.Pow(1024D, 3))) / bytesPerSecond);
        }

        /// <summary>
        /// 解像度及びフレームレートからファイルサイズを計算
        /// </summary>
        /// <param name="resolution"></param>
        /// <param name="frameRate"></param>
        /// <returns>byte/second</returns>
        private int GetRecordingSize(string resolution, int frameRate)
        {
            // Looks the rate up in a fixed table keyed on resolution name and frame rate. Any pair
            // not listed, such as a null resolution or a rate of 30, falls through to 0, which
            // RefreshRecordingAvailableTime treats as unknown.
            switch (resolution)
            {
                case "FHD":
                    switch (frameRate)
                    {
                        case 29:
                            return 1082419;
                        case 14:
                            return 522547;
                        case 7:
                            return 261274;
                    }
                    break;
                
                case "HD":
                    switch (frameRate)
                    {
                        case 29:
                            return 481075;
                        case 14:
                            return 232243;
                        case 7:
                            return 116122;
                    }
                    break;
                
                case "qHD":
                    switch (frameRate)
                    {
                        case 29:
                            return 270605;
                        case 14:
                            return 130637;
                        case 7:
                            return 65318;
                    }
                    break;
                
            }
            return 0;
        }

        /// <summary>
        /// Builds the list fresh on each call, with one entry per removable drive that passes every
        /// check. A drive that fails a check is skipped, and the loop moves on to the next drive.
        /// </summary>
        public void LoadDriveInfo()
        {
            // 検出したリムーバブルドライブのリスト
            var removableDrives = new List<SelectableDrive>();

            // 検出したリムーバブルドライブの数だけループ
            foreach (var removableDiskDrive in DiskDrive.GetRemovableDiskDrives())
            {
                logger.Info(string.Format("Check Removable Media: {0} ...", removableDiskDrive.Name));

                // ドライブを指定してパーティションを取得
                var diskPartitions = DiskPartition.GetDiskPartitions(removableDiskDrive);

                // A drive with no partitions, or with more than one, is skipped, because only a
                // single partition can be mapped to one logical disk here.
                if (!diskPartitions.Any())
                {
                    logger.Error("パーティションが見つかりませんでした");
                    continue;
                }

                if (diskPartitions.Count > 1)
                {
                    logger.Error(string.Format("パーティションが {0} 個見つかりました。", diskPartitions.Count));
                    continue;
                }

                //パーティションを指定して論理ディスクを取得
                var logicalDisk = LogicalDisk.GetLogicalDisk(diskPartitions[0]);

                // A partition without a logical disk is skipped, since SelectableDrive needs the
                // logical disk's name and filesystem.
                if (logicalDisk == null)
                {
                    logger.Error("論理ディスクが見つかりませんでした");
                    continue;
                }

                // 論理ディスクに必要な情報はそろってるので、組み合わせてリスト作成
                logger.Info(string.Format(
                    "Found Logical Disk: {0} fileSystem:{1} size:{2}",
                        logicalDisk.Name, logicalDisk.FileSystem, logicalDisk.Size));

                // 17,179,869,184 is 16 × 1024³. The test uses the physical drive's size and
                // includes the boundary, so a drive of exactly 16 binary gigabytes is also left
                // out.
                if (removableDiskDrive.Size <= 17179869184)
                {
                    // 16GB 以下ならスルー
                    continue;
                }

                // The entry takes its name and filesystem from the logical disk but its size from
                // the whole drive.
                removableDrives.Add(new SelectableDrive(logicalDisk, removableDiskDrive.Size));
            }

            // With no eligible drive, the list shows a single placeholder entry in a smaller font;
            // that entry can be neither read nor written.
            if (!removableDrives.Any())
            {
                removableDrives.Add(SelectableDrive.None);
                this.RemovableDrivesFontSize = 12;
            }
            else
            {
                this.RemovableDrivesFontSize = 20;
            }
            // The old selection is saved before the list is replaced, so that it can be matched by
            // DrivePath against the new entries.
            var selectedDrive = this.SelectedDrive;
            this.RemovableDrives = new ObservableCollection<SelectableDrive>(removableDrives);
            // The drive selected before is selected again as it reads now, so a format's new file
            // system is seen; a drive no longer found stays selected as it was.
            this.SelectedDrive = this.RemovableDrives.FirstOrDefault(d => d.DrivePath != null && d.DrivePath == selectedDrive?.DrivePath) ?? selectedDrive;

            // Only when no selection could be kept and the list has exactly one entry is that
            // entry chosen automatically, and it may be the placeholder.
            if (this.SelectedDrive == null && this.RemovableDrives.Count == 1)
            {
                this.SelectedDrive = this.RemovableDrives.First();
            }
        }

        /// <summary>
        /// ドライブ変更時
        /// </summary>
        public void SelectDrive()
        {
            // CanRead is true only for an entry with a positive size, so the placeholder, whose
            // size is 0, never enables reading.
            this.IsEnabledReadButton = this.SelectedDrive?.CanRead == true;
            // This uses the same write rule as ValidatePassword, so the button state agrees
            // whichever of the two runs last.
            this.IsEnabledWriteButton = this.SelectedDrive?.CanWrite == true && string.IsNullOrEmpty(this.PasswordValidationMessage);
        }

        /// <summary>
        /// 読み込みボタンクリック時
        /// </summary>
        public void ConfirmRead()
        {
            // When OK is pressed, the dialog calls ReadFromDrive by name on this object. nameof
            // keeps that name in step with the method.
            this.ShowMessageDialog(new MessageWindowViewModel
            {
                Message = "SDカードの設定を読み込んで、現在の表示内容を上書きします。よろしいですか？",
                OkLabel = "読み込む",
                OkMethodTarget = this,
                OkMethodName = nameof(this.ReadFromDrive)
            });
        }

        /// <summary>
        /// SDカードから読み込み
        /// </summary>
        public void ReadFromDrive()
        {
            // Three outcomes are told apart: a failure that has already been reported, a card with
            // no settings, and settings that replace the screen values.
            var readSetting = this.GetSettingFromDrive(out var readFailed);
            // A read that failed has already shown its own error dialog.
            if (readFailed)
            {
                return;
            }

            // A null result with no failure means the card holds no settings, which is reported in
            // a dialog with IsVisibleNg off.
            if (readSetting == null)
            {
                this.ShowMessageDialog(new MessageWindowViewModel
                {
                    Message = "このSDカードに設定は書き込まれていません",
                    IsVisibleNg = false
                });
                return;
            }
            // SetSetting overwrites every screen value, including the encryption password, and
            // then revalidates it.
            this.SetSetting(readSetting);
        }

        /// <summary>
        /// SDカードから設定を取得
        /// </summary>
        private SettingsForOffline GetSettingFromDrive(out bool readFailed)
        {
            // readFailed separates the two ways this method returns null. It stays false when the
            // card simply has no settings and becomes true only when an exception was caught.
            readFailed = false;
            try
            {
                // Any exception here, including one from a null SelectedDrive, is caught below and
                // reported as a read failure.
                var settingManager = new SettingManager(this.SelectedDrive.DrivePath);

                if (settingManager.ExistsSettings())
                {
                    return settingManager.GetSettingsForOffline();
                }
            }
            catch (Exception e)
            {
                // The flag is set before the dialog is shown, so callers can skip showing a
                // message of their own.
                readFailed = true;
                logger.Error(e, "SDカードの設定読み込みに失敗しました");
                this.ShowMessageDialog(new MessageWindowViewModel
                {
                    Message = "SDカードの設定読み込みに失敗しました。",
                    DetailMessage = "以下の可能性が考えられます。" + Environment.NewLine
                            + "・SDカードが劣化している、または不良の場合がありますので、別のカードをお試しください" + Environment.NewLine
                            + "・カードリーダーの認識不良の場合がありますので、リーダーの挿し直し等をお試しください" + Environment.NewLine
                            + Environment.NewLine
                            + "(" + e.Message + ")",
                    IsVisibleNg = false
                });
            }
            // Reached when the card has no settings, or after a caught exception.
            return null;
        }

        /// <summary>
        /// SDカードの過去暗号化パスワード履歴チェック
        /// </summary>
        public void CheckPasswordHistory()
        {
            // When reading the card fails, GetSettingFromDrive has already shown an error dialog.
            // The flow still continues to ConfirmWrite, with no history kept from an earlier card.
            var settings = this.GetSettingFromDrive(out _);
            // 保存しておく
            this.lastPasswordHistory = settings?.PasswordHistory;
            if (settings != null)
            {
                // A warning appears only when the card has history entries and the latest one
                // differs from the password now entered. A card with settings but an empty history
                // goes straight on.
                if (this.lastPasswordHistory.ExistsLog())
                {
                    var targetSettings = this.GetSetting();
                    // The comparison uses the SHA-256 hex form that GetSetting produces. This is
                    // the same form WriteToDrive adds to the history.
                    var equalsToLast = this.lastPasswordHistory.EqualsToLatestPassword(targetSettings.OfflineMode.EncryptPassword);
                    if (!equalsToLast)
                    {
                        // 前回と変更になってたら警告
                        this.ShowMessageDialog(new MessageWindowViewModel
                        {
                            Message = "暗号化パスワードが変更されます！ご注意ください",
                            SubMessage = "入力された暗号化パスワードは、このSDカードに前回設定されたパスワードと異なります。設定を上書きしてよろしいですか？",
                            DetailMessage = "パスワード変更前後で、記録された動画の再生に必要なパスワードも変わります。パスワードを変更する場合は、変更前のパスワードおよび変更タイミングを控えておき、解析ソフトでの再生時にはご注意ください。" + Environment.NewLine
                                            + Environment.NewLine
                                            + $"前回のパスワードが設定された時間: {this.lastPasswordHistory.LatestSavedTime: yyyy/MM/dd HH:mm}",
                            OkMethodTarget = this,
                            OkMethodName = nameof(this.ConfirmWrite)
                        });
                        // The rest of the chain runs only through the dialog's OK action, which
                        // calls ConfirmWrite.
                        return;
                    }//前回と同じならスルー
                }//ログが無かったらスルー
            }
            // Reached when the card has no settings, has no history or keeps an unchanged
            // password, and also after a read failure.
            this.ConfirmWrite();
        }

        /// <summary>
        /// 書き込みボタンクリック時
        /// </summary>
        public void ConfirmWrite()
        {
            // Formatting erases the card, so it gets a confirmation of its own even after the
            // password warning was accepted.
            if (WithFormat)
            {
                // フォーマット指示があっても続けるかどうか聞く
                this.ShowMessageDialog(new MessageWindowViewModel
                {
                    Message = "SDカードをフォーマットします",
                    SubMessage = "フォーマットすると、SDカード内のすべてのデータが消去されます。よろしいですか？",
                    OkMethodTarget = this,
                    OkMethodName = nameof(this.Format)
                });
            }
            else
            {
                // Without formatting, the existing filesystem must already be FAT32, and
                // CheckWriteToDrive checks that.
                this.CheckWriteToDrive();
            }
        }

        /// <summary>
        /// フォーマット
        /// </summary>
        public void Format()
        {
            // The busy state starts before formatting. On success it stays on for
            // CheckWriteToDrive and WriteToDrive, which end it; on failure it is released here,
            // before the error dialog.
            WindowService.Current.MainWindow.Waiting();
            
            var formatManager = new FormatManager(this.SelectedDrive.DrivePath);
            
            // FormatFat32 reports success as a bool and leaves its error text in FormatError,
            // which the dialog below shows.
            if (formatManager.FormatFat32())
            {
                this.CheckWriteToDrive();
            }
            else
            {
                WindowService.Current.MainWindow.ReleaseWaiting();
                logger.Error("Format Failed !!!!!!");
                this.ShowMessageDialog(new MessageWindowViewModel
                {
                    Message = formatManager.FormatError,
                    IsVisibleNg = false
                });
            }
        }

        /// <summary>
        /// 書き込み可否をチェック
        /// </summary>
        private void CheckWriteToDrive()
        {
            WindowService.Current.MainWindow.Waiting();
            // Drive information is reloaded because a format can change the filesystem, and
            // LoadDriveInfo selects the same drive again as it reads now.
            this.LoadDriveInfo();
            // CanWrite is always true for a real card and false only for the placeholder entry.
            // The card list clears its selection when the drive chosen is no longer listed.
            if (this.SelectedDrive?.CanWrite != true)
            {
                logger.Error("ドライブ情報が取得できません format:" + this.SelectedDrive?.Name);
                this.ShowMessageDialog(new MessageWindowViewModel
                {
                    Message = "ドライブ情報が取得できませんでした。SDカードの接続をご確認ください",
                    SubMessage = "SDカードの接続が問題ない場合は「フォーマットする」のチェックをONにしてから、書き込みを実行してください。",
                    IsVisibleNg = false
                });
                // Both error branches end the busy state themselves, because WriteToDrive, which
                // would otherwise end it, is not reached.
                WindowService.Current.MainWindow.ReleaseWaiting();
            }
            else if (this.SelectedDrive.IsFat32 == false)
            {
                logger.Error("SDカードのフォーマットが必要です format:" + this.SelectedDrive.FileSystem);
                // A null filesystem name is shown with the unknown label inside the message.
                this.ShowMessageDialog(new MessageWindowViewModel
                {
                    Message = "このSDカードはフォーマットが必要です",
                    SubMessage = "このSDカードのフォーマット形式（" + (this.SelectedDrive.FileSystem ?? "不明") + "）は、本製品に対応していません。「フォーマットする」のチェックをONにしてから、書き込みを実行してください。",
                    IsVisibleNg = false
                });
                WindowService.Current.MainWindow.ReleaseWaiting();
            }
            else
            {
                // The settings are built from the screen only now, after every confirmation has
                // passed.
                this.WriteToDrive(this.GetSetting());
            }
        }

        /// <summary>
        /// SDカードに書き込み
        /// </summary>
        public void WriteToDrive(SettingsForOffline newSetting)
        {
            // The busy state ends at the bottom of the method on both the success path and the
            // failure path.
            WindowService.Current.MainWindow.Waiting();
            try
            {
                // 暗号化パスワード履歴を書き込む
                if (this.lastPasswordHistory != null)
                {
                    newSetting.PasswordHistory = this.lastPasswordHistory;
                }
                // Each write adds one entry with the current local time and the hashed password,
                // which is null when the password is empty.
                newSetting.PasswordHistory.AddSaveLog(DateTime.Now, newSetting.OfflineMode.EncryptPassword);

                var settingManager = new SettingManager(this.SelectedDrive.DrivePath);
                settingManager.SetSettings(newSetting);

                logger.Info("設定の書き込みが完了しました");
                this.ShowMessageDialog(new MessageWindowViewModel
                {
                    Message = "SDカードに設定を書き込みました",
                    IsVisibleNg = false
                });
            }
            catch (Exception e)
            {
                logger.Error(e, "SDカードの設定書き込みに失敗しました");
                this.ShowMessageDialog(new MessageWindowViewModel
                {
                    Message = "SDカードの設定書き込みに失敗しました",
                    DetailMessage = "以下の可能性が考えられます。" + Environment.NewLine
                            + "・SDカードの空き容量が無い、または書き込み禁止になっている場合がありますので、カードをご確認ください" + Environment.NewLine
                            + "・SDカードが劣化している、または不良の場合がありますので、別のカードをお試しください" + Environment.NewLine
                            + "・カードリーダーの認識不良の場合がありますので、リーダーの挿し直し等をお試しください" + Environment.NewLine
                            + Environment.NewLine
                            + "(" + e.Message + ")",
                    IsVisibleNg = false
                });
            }
            WindowService.Current.MainWindow.ReleaseWaiting();
        }

        /// <summary>
        /// 設定初期化ボタン
        /// </summary>
        public void ResetSettings()
        {
            // On OK, LoadDefaultSettings reloads the defaults saved on the PC, not a built-in set
            // of values.
            this.ShowMessageDialog(new MessageWindowViewModel
            {
                Message = "現在の表示内容を上書きします。よろしいですか？",
                OkLabel = "初期化する",
                OkMethodTarget = this,
                OkMethodName = nameof(this.LoadDefaultSettings)
            });
        }

        /// <summary>
        /// 設定をPCに保存
        /// </summary>
        public void SaveDefaultSettings()
        {
            try
            {
                // GetSetting supplies the hashed password and a new empty history. PasswordManager
                // stores the plain password separately below, so that LoadDefaultSettings can show
                // it again.
                var setting = this.GetSetting();

                // The folder is expected to exist already, since LoadDefaultSettings creates it
                // during Initialize.
                var settingManager = new SettingManager(DefaultSettingFolder);
                settingManager.SetSettings(setting);

                var passwordManager = new PasswordManager(DefaultSettingFolder);
                passwordManager.SavePassword(setting.OfflineMode.VisibleEncryptPassword);

                logger.Info("現在の設定内容を既定値としてPCに保存しました");
                this.ShowMessageDialog(new MessageWindowViewModel
                {
                    Message = "現在の設定内容を既定値としてPCに保存しました",
                    IsVisibleNg = false
                });
            }
            catch (Exception e)
            {
                logger.Error(e, string.Format("設定内容のPC保存に失敗しました\n{0}", e));
                this.ShowMessageDialog(new MessageWindowViewModel
                {
                    Message = "設定内容の保存に失敗しました。ディスクの空き容量、書き込み権限に問題がないかご確認くだい。",
                    DetailMessage = e.Message,
                    IsVisibleNg = false
                });
            }
        }

        /// <summary>
        /// 既定の設定をPCから読み込み
        /// </summary>
        public void LoadDefaultSettings()
        {
            try
            {
                //PCに設定が無くてもエラーにしない
                var directoryInfo = new DirectoryInfo(DefaultSettingFolder);
                // DirectoryInfo.Create does nothing when the folder already exists, so it can run
                // on every load.
                directoryInfo.Create();

                var settingManager = new SettingManager(DefaultSettingFolder);
                var passwordManager = new PasswordManager(DefaultSettingFolder);

                var setting = settingManager.GetSettingsForOffline();
                // The password shown on screen comes from PasswordManager and overrides the
                // visible password in the loaded settings.
                setting.OfflineMode.VisibleEncryptPassword = passwordManager.GetPassword();

                this.SetSetting(setting);
            }
            catch (Exception e)
            {
                // On failure, Settings is left as it was and only the error dialog is shown.
                logger.Error(e, string.Format("設定内容の読み込みに失敗しました\n{0}", e));
                this.ShowMessageDialog(new MessageWindowViewModel
                {
                    Message = "設定内容の読み込みに失敗しました。",
                    DetailMessage = e.Message,
                    IsVisibleNg = false
                });
            }
        }

        /// <summary>
        /// 暗号化パスワードのバリデーションチェック
        /// </summary>
        public void ValidatePassword()
        {
            // 最初にエラーチェックをしておく（でもENABLEDは下で）
            if (string.IsNullOrEmpty(this.Settings.EncryptPassword))
            {
                this.PasswordValidationMessage = "入力してください";
            }
            else if (Regex.IsMatch(this.Settings.EncryptPassword, @"[^0-9a-zA-Z!-/:-@[-`{-~\]]"))
            {
                // The pattern flags any character outside digits, letters and the ASCII symbol
                // ranges !-/, :-@, [-` and {-~. Space lies before ! and is rejected as well. For
                // example, "abc 12" and any full-width character produce this message, while
                // "Ab#9" passes.
                this.PasswordValidationMessage = "半角英数字記号で入力してください";
            }
            else
            {
                this.PasswordValidationMessage = null;   // リセット
            }

            // The write button is recomputed here as in SelectDrive, since a password change can
            // enable or disable writing without any change of drive.
            this.IsEnabledWriteButton = this.SelectedDrive?.CanWrite == true && string.IsNullOrEmpty(this.PasswordValidationMessage);
        }

        /// <summary>
        /// 設定値を画面から取得
        /// </summary>
        private SettingsForOffline GetSetting()
        {
            // Screen values become stored values here. Acceleration thresholds are scaled by 0.1,
            // so 25 becomes 2.5. The password is kept both as SHA-256 hex and as entered, and the
            // history starts empty for WriteToDrive to replace or append to.
            return new SettingsForOffline()
            {
                DriveRecorder = new DriveRecorder()
                {
                    Pulse = this.Settings.Pulse,
                    Brake = this.Settings.Brake,
                    Blinker = this.Settings.Blinker,
                    MeterEmpty = this.Settings.MeterEmpty,
                    Event1ThresholdOfAccelerationX = (this.Settings.Event1ThresholdOfAccelerationX) * 0.1,
                    Event1ThresholdOfAccelerationY = (this.Settings.Event1ThresholdOfAccelerationY) * 0.1,
                    Event1ThresholdOfAccelerationZ = (this.Settings.Event1ThresholdOfAccelerationZ) * 0.1,
                    Event1ThresholdOfSpeed = this.Settings.Event1ThresholdOfSpeed,
                    Event2ThresholdOfAccelerationX = (this.Settings.Event2ThresholdOfAccelerationX) * 0.1,
                    Event2ThresholdOfAccelerationY = (this.Settings.Event2ThresholdOfAccelerationY) * 0.1,
                    Event2ThresholdOfAccelerationZ = (this.Settings.Event2ThresholdOfAccelerationZ) * 0.1,
                    EnabledDigitacho = this.Settings.Digitacho,
                    VideoFrameRate = this.Settings.FrameRate,
                    VideoFrameRateForEvent = this.Settings.FrameRateForEvent,
                    MainCameraResolution = this.Settings.MainCameraResolution,
                    MainCameraResolutionForEvent = this.Settings.MainCameraResolutionForEvent,
                    SubCameraResolution = this.Settings.SubCameraResolution,
                    SubCameraResolutionForEvent = this.Settings.SubCameraResolutionForEvent,
                    EnabledSubCamera = this.Settings.EnabledSubCamera,
                    MicrophoneVolume = this.Settings.Microphone,
                    EnabledBuzzer = this.Settings.Buzzer,
                    EnabledLed = this.Settings.Led
                },
                OfflineMode = new OfflineMode
                {
                    EncryptPassword = this.HashString(this.Settings.EncryptPassword),
                    VisibleEncryptPassword = this.Settings.EncryptPassword
                },
                PasswordHistory = new PasswordHistory()
            };
        }

        /// <summary>
        /// 設定値を画面に設定
        /// </summary>
        private void SetSetting(SettingsForOffline setting)
        {
            // This reverses GetSetting. Thresholds are multiplied by 10 and cast to int, which
            // truncates toward zero, so 2.5 becomes 25. The screen password is taken from the
            // visible password.
            this.Settings = new SettingsViewModel()
            {
                Pulse = setting.DriveRecorder.Pulse,
                Brake = setting.DriveRecorder.Brake,
                Blinker = setting.DriveRecorder.Blinker,
                MeterEmpty = setting.DriveRecorder.MeterEmpty,
                Digitacho = setting.DriveRecorder.EnabledDigitacho,
                Event1ThresholdOfAccelerationX = (int)(setting.DriveRecorder.Event1ThresholdOfAccelerationX * 10),
                Event1ThresholdOfAccelerationY = (int)(setting.DriveRecorder.Event1ThresholdOfAccelerationY * 10),
                Event1ThresholdOfAccelerationZ = (int)(setting.DriveRecorder.Event1ThresholdOfAccelerationZ * 10),
                Event1ThresholdOfSpeed = setting.DriveRecorder.Event1ThresholdOfSpeed,
                Event2ThresholdOfAccelerationX = (int)(setting.DriveRecorder.Event2ThresholdOfAccelerationX * 10),
                Event2ThresholdOfAccelerationY = (int)(setting.DriveRecorder.Event2ThresholdOfAccelerationY * 10),
                Event2ThresholdOfAccelerationZ = (int)(setting.DriveRecorder.Event2ThresholdOfAccelerationZ * 10),
                FrameRate = setting.DriveRecorder.VideoFrameRate,
                FrameRateForEvent = setting.DriveRecorder.VideoFrameRateForEvent,
                MainCameraResolution = setting.DriveRecorder.MainCameraResolution,
                MainCameraResolutionForEvent = setting.DriveRecorder.MainCameraResolutionForEvent,
                EnabledSubCamera = setting.DriveRecorder.EnabledSubCamera,
                SubCameraResolution = setting.DriveRecorder.SubCameraResolution,
                SubCameraResolutionForEvent = setting.DriveRecorder.SubCameraResolutionForEvent,
                Microphone = setting.DriveRecorder.MicrophoneVolume,
                Buzzer = setting.DriveRecorder.EnabledBuzzer,
                Led = setting.DriveRecorder.EnabledLed,
                EncryptPassword = setting.OfflineMode.VisibleEncryptPassword
            };
            // Revalidating after the swap keeps PasswordValidationMessage and the write button in
            // line with the password just loaded.
            this.ValidatePassword();
        }

        /// <summary>
        /// 暗号化パスワードをSHA256でハッシュ化
        /// </summary>
        private string HashString(string value)
        {
            // Null or empty input gives null rather than the hash of an empty string.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            // The UTF-8 bytes are hashed with SHA-256, giving 32 bytes that become 64 lowercase
            // hex characters, two per byte. For example, a byte of 10 is written as 0a.
            var sha256 = new SHA256CryptoServiceProvider();
            var bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(value));
            var hex = new StringBuilder();
            foreach (var b in bytes)
            {
                hex.AppendFormat("{0:x2}", b);
            }
            return hex.ToString();
        }

        /// <summary>
        /// メッセージウィンドウを表示
        /// </summary>
        /// <param name="viewModel"></param>
        private void ShowMessageDialog(MessageWindowViewModel viewModel)
        {
            // Opens MessageWindow modally with the given view model, through the messenger key
            // Window.Transition.Child, which the view must handle.
            this.Messenger.Raise(new TransitionMessage(typeof(MessageWindow), viewModel, TransitionMode.Modal, "Window.Transition.Child"));
        }

        /// <summary>
        /// 引き伸ばしメソッド
        /// </summary>
        /// <param name="windowHeight"></param>
        public void Resize(double windowHeight)
        {
            // A fixed 150 is taken from the window height, so a window 750 high gives 600.
            this.ContentHeight = windowHeight - 150;
        }

        /// <summary>
        /// One entry of the drive list: a snapshot of a logical disk's name and filesystem with the
        /// whole drive's size, or the placeholder, which has only a name. Equality is by reference,
        /// so LoadDriveInfo matches entries on DrivePath instead.
        /// </summary>
        public class SelectableDrive
        {
            public string Name { get; }
            public long Size { get; }
            public string FileSystem { get; }
            public string DrivePath { get; }
            public bool CanWrite { get; }
            public bool CanRead { get; }
            /// <summary>
            /// This is an exact, case-sensitive match, so a null filesystem gives false.
            /// </summary>
            public bool IsFat32 => this.FileSystem == "FAT32";
            
            public SelectableDrive(LogicalDisk logicalDisk, long size)
            {
                this.DrivePath = logicalDisk.Name;
                this.Size = size;
                this.FileSystem = logicalDisk.FileSystem;
                // Every real drive counts as writable, and only the placeholder has CanWrite
                // false.
                this.CanWrite = true;
                this.CanRead = this.Size > 0;

                // The size is shown in binary gigabytes to one decimal place. For example, a drive
                // of 31,914,983,424 bytes shows as 29.7G.
                this.Name = this.FileSystem != null
                            ? string.Format("{0}ドライブ（{1:0.0}G）", logicalDisk.Name, this.Size / 1024D / 1024 / 1024)
                            : logicalDisk.Name + "ドライブ（不明）";
            }

            /// <summary>
            /// Sets only the name, so the placeholder has a null path and filesystem and a size of
            /// 0. CanRead, CanWrite and IsFat32 are therefore all false.
            /// </summary>
            private SelectableDrive(string name)
            {
                this.Name = name;
            }

            /// <summary>
            /// Each access builds a new object, so two placeholders are never the same reference.
            /// </summary>
            public static SelectableDrive None { get { return new SelectableDrive("ドライブがありません");} }
        }
    }
}
