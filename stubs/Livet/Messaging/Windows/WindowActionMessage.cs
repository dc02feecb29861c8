// Stands in for Livet (MVVM for WPF), which the package registry does not serve: only the members this program calls.
namespace Livet.Messaging.Windows
{
    public enum WindowAction
    {
        Close
    }

    public class WindowActionMessage : InteractionMessage
    {
        public WindowActionMessage(WindowAction action)
        {
            this.Action = action;
        }

        public WindowAction Action { get; }
    }
}
