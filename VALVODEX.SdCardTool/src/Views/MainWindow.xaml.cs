/*
 * Forwards the main window's events to its MainWindowViewModel, which is read from DataContext on
 * each event. Initialize runs on ContentRendered, so the view model starts only once the window
 * has first drawn. The size change goes through a command carrying the event args; the other
 * events call view model methods directly.
 */
using System;
using System.Windows;
using VALVODEX.SdCardTool.ViewModels;

namespace VALVODEX.SdCardTool.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// A direct cast, so any of these events arriving before DataContext holds this view model
        /// throws.
        /// </summary>
        private MainWindowViewModel ViewModel => (MainWindowViewModel)this.DataContext;

        private void OnContentRendered(object sender, EventArgs e) => this.ViewModel.Initialize();

        private void OnSizeChanged(object sender, SizeChangedEventArgs e) => this.ViewModel.WindowSizeChangedCommand.Execute(e);

        private void OnLocationChanged(object sender, EventArgs e) => this.ViewModel.ProcessWindowLocationChanged();

        private void OnGotFocus(object sender, RoutedEventArgs e) => this.ViewModel.ProcessWindowGotFocus();

        private void OnLostFocus(object sender, RoutedEventArgs e) => this.ViewModel.ProcessWindowLostFocus();

        private void OnActivated(object sender, EventArgs e) => this.ViewModel.ProcessWindowActivated();

        private void OnDeactivated(object sender, EventArgs e) => this.ViewModel.ProcessWindowDeactivated();

        private void OnSupportClick(object sender, RoutedEventArgs e) => this.ViewModel.JumpToSupportPage();

        private void OnManualClick(object sender, RoutedEventArgs e) => this.ViewModel.JumpToManualPage();
    }
}
