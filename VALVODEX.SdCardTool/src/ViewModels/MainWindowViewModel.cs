/*
 * View model for the main window. It sets the title from the executable's product version and
 * holds bindable state for the header, the selected tab and config, and download notifications. It
 * shows the SD format screen as its content. The constructor subscribes to WindowService size
 * changes and passes the new height to the current SdFormatViewModel. Initialize uses
 * WindowService.Current.MainWindow, which WindowService.New assigns after showing the window, so
 * it must run after that.
 */
using VALVODEX.SdCardTool.ViewModels.Setting;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using Path = System.IO.Path;
using MessageBox = System.Windows.MessageBox;

namespace VALVODEX.SdCardTool.ViewModels
{
    public class MainWindowViewModel : MainWindowViewModelBase
    {
        private string _ContentHeaderTitle;
        public string ContentHeaderTitle
        {
            get => this._ContentHeaderTitle;
            set
            {
                // Each setter returns early on an equal value, so PropertyChanged fires only on a
                // real change.
                if (this._ContentHeaderTitle == value) return;
                this._ContentHeaderTitle = value;
                this.RaisePropertyChanged();
            }
        }

        private int _SelectedTabIndex = 0;
        public int SelectedTabIndex
        {
            get => this._SelectedTabIndex;
            set
            {
                if (this._SelectedTabIndex == value) return;
                this._SelectedTabIndex = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts at -1, the value a WPF selector uses for no selection.
        /// </summary>
        private int _SelectedConfigIndex = -1;
        public int SelectedConfigIndex
        {
            get => this._SelectedConfigIndex;
            set
            {
                if (this._SelectedConfigIndex == value) return;
                this._SelectedConfigIndex = value;
                this.RaisePropertyChanged();
            }
        }

        private bool _IsOpenDownloadNotification;
        public bool IsOpenDownloadNotification
        {
            get => this._IsOpenDownloadNotification;
            set
            {
                if (this._IsOpenDownloadNotification == value) return;
                this._IsOpenDownloadNotification = value;
                this.RaisePropertyChanged();
            }
        }

        private bool _IsDownloading;
        public bool IsDownloading
        {
            get => this._IsDownloading;
            set
            {
                if (this._IsDownloading == value) return;
                this._IsDownloading = value;
                this.RaisePropertyChanged();
            }
        }

        public MainWindowViewModel() : base(true)
        {
            var fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            this.Title = $"ドライブレコーダー 4 設定ツール v{fileVersion.ProductVersion}";

            // The handler reads whatever WindowService holds as the main window at event time, not
            // necessarily this instance. The null-conditionals skip it when there is no main
            // window or content. The cast throws if the current content is some other view model
            // type.
            WindowService.Current.OnWindowSizeChanged += (width, height) =>
            {
                ((SdFormatViewModel)WindowService.Current.MainWindow?.CurrentContent)?.Resize(height);
            };
        }

        public void Initialize()
        {
            WindowService.Current.MainWindow.SwapContent(new SdFormatViewModel());
            // Caps the height at 728 or at the primary screen height, whichever is smaller; a
            // 720-high screen gives 720.
            this.WindowHeight = Math.Min(SystemParameters.PrimaryScreenHeight, 728);
        }

        public void JumpToSupportPage()
        {
            // Process.Start hands the address to the shell, which opens it in the default browser.
            System.Diagnostics.Process.Start("https://help.example/hc/ja");
        }

        public void JumpToManualPage()
        {
            System.Diagnostics.Process.Start("https://help.example/hc/ja/articles/manual");
        }
    }
}
