// Stands in for Livet (MVVM for WPF), which the package registry does not serve: only the members this program calls.
using System;
using System.Linq;
using System.Windows;
using Livet.Messaging.Windows;

namespace Livet.Messaging
{
    /// <summary>
    /// The view side of the messages: set Messenger on a view to its view model's messenger, and
    /// the view opens and closes windows as the view model asks.
    /// </summary>
    public static class MessageListener
    {
        public static readonly DependencyProperty MessengerProperty = DependencyProperty.RegisterAttached(
            "Messenger", typeof(InteractionMessenger), typeof(MessageListener), new PropertyMetadata(null, OnMessengerChanged));

        private static readonly DependencyProperty HandlerProperty = DependencyProperty.RegisterAttached(
            "Handler", typeof(Action<InteractionMessage>), typeof(MessageListener));

        public static InteractionMessenger GetMessenger(DependencyObject view) => (InteractionMessenger)view.GetValue(MessengerProperty);

        public static void SetMessenger(DependencyObject view, InteractionMessenger value) => view.SetValue(MessengerProperty, value);

        private static void OnMessengerChanged(DependencyObject view, DependencyPropertyChangedEventArgs e)
        {
            var handler = (Action<InteractionMessage>)view.GetValue(HandlerProperty);
            if (handler == null)
            {
                handler = message => view.Dispatcher.Invoke(() => Act(view, message));
                view.SetValue(HandlerProperty, handler);
            }
            if (e.OldValue != null) ((InteractionMessenger)e.OldValue).Raised -= handler;
            if (e.NewValue != null) ((InteractionMessenger)e.NewValue).Raised += handler;
        }

        private static void Act(DependencyObject view, InteractionMessage message)
        {
            var viewWindow = Window.GetWindow(view);
            // Only Close is acted on here. Livet's window action also maximizes, minimizes,
            // restores and activates windows.
            if ((message as WindowActionMessage)?.Action == WindowAction.Close)
            {
                viewWindow?.Close();
                return;
            }

            var transition = message as TransitionMessage;
            if (transition == null) return;
            if (transition.Mode == TransitionMode.NewOrActive)
            {
                var openWindow = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.GetType() == transition.WindowType);
                if (openWindow != null)
                {
                    openWindow.Activate();
                    return;
                }
            }

            var window = (Window)Activator.CreateInstance(transition.WindowType);
            window.DataContext = transition.ViewModel;
            if (transition.MessageKey == "Window.Transition.Child") window.Owner = viewWindow;
            if (transition.Mode == TransitionMode.Modal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }
    }
}
