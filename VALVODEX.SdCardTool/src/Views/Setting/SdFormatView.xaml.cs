/*
 * Routes the SD card format view's drive list, buttons and text changes to the SdFormatViewModel
 * in DataContext. The selection, opening and text handlers can fire while the view is being built,
 * so they use ?. and do nothing then. The button handlers assume the view model is present. The
 * write button first checks the password history rather than writing.
 */
using System.Windows;
using System.Windows.Controls;
using VALVODEX.SdCardTool.ViewModels.Setting;

namespace VALVODEX.SdCardTool.Views.Setting
{
    public partial class SdFormatView : UserControl
    {
        public SdFormatView()
        {
            this.InitializeComponent();
        }

        // Null while the view is still being built and has no view model yet.
        private SdFormatViewModel ViewModel => this.DataContext as SdFormatViewModel;

        private void OnDrivesOpened(object sender, System.EventArgs e) => this.ViewModel?.LoadDriveInfo();

        private void OnDriveSelected(object sender, SelectionChangedEventArgs e) => this.ViewModel?.SelectDrive();

        private void OnReadClick(object sender, RoutedEventArgs e) => this.ViewModel.ConfirmRead();

        private void OnWriteClick(object sender, RoutedEventArgs e) => this.ViewModel.CheckPasswordHistory();

        private void OnResetClick(object sender, RoutedEventArgs e) => this.ViewModel.ResetSettings();

        private void OnSaveDefaultClick(object sender, RoutedEventArgs e) => this.ViewModel.SaveDefaultSettings();

        private void OnCloseClick(object sender, RoutedEventArgs e) => this.ViewModel.Close();

        private void OnRecordingChanged(object sender, SelectionChangedEventArgs e) => this.ViewModel?.RefreshRecordingAvailableTime();

        private void OnPasswordChanged(object sender, TextChangedEventArgs e) => this.ViewModel?.ValidatePassword();
    }
}
