/*
 * Passes the message window's OK and NG clicks to the MessageWindowViewModel taken from
 * DataContext at each click, which decides what either answer does.
 */
using System.Windows;
using VALVODEX.SdCardTool.ViewModels;

namespace VALVODEX.SdCardTool.Views
{
    public partial class MessageWindow : Window
    {
        public MessageWindow()
        {
            this.InitializeComponent();
        }

        private MessageWindowViewModel ViewModel => (MessageWindowViewModel)this.DataContext;

        private void OnOkClick(object sender, RoutedEventArgs e) => this.ViewModel.Ok();

        private void OnNgClick(object sender, RoutedEventArgs e) => this.ViewModel.Ng();
    }
}
