// Stands in for Livet (MVVM for WPF), which the package registry does not serve: only the members this program calls.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Livet
{
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
