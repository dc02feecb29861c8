// Stands in for Livet (MVVM for WPF), which the package registry does not serve: only the members this program calls.
using System.Windows.Threading;

namespace Livet
{
    public static class DispatcherHelper
    {
        public static Dispatcher UIDispatcher { get; set; }
    }
}
