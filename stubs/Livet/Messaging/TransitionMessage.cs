// Stands in for Livet (MVVM for WPF), which the package registry does not serve: only the members this program calls.
using System;

namespace Livet.Messaging
{
    public enum TransitionMode
    {
        /// <summary>ShowDialog: Raise returns when the window has closed.</summary>
        Modal,
        /// <summary>Activates an open window of the type, or shows a new one.</summary>
        NewOrActive
    }

    /// <summary>
    /// Asks the view to open a window of WindowType for ViewModel; the key "Window.Transition.Child"
    /// makes the view's window its owner.
    /// </summary>
    public class TransitionMessage : InteractionMessage
    {
        public TransitionMessage(Type windowType, ViewModel viewModel, TransitionMode mode, string messageKey)
        {
            this.WindowType = windowType;
            this.ViewModel = viewModel;
            this.Mode = mode;
            this.MessageKey = messageKey;
        }

        public Type WindowType { get; }

        public ViewModel ViewModel { get; }

        public TransitionMode Mode { get; }

        public string MessageKey { get; }
    }
}
