// Stands in for Livet (MVVM for WPF), which the package registry does not serve: only the members this program calls.
using System;
using Livet.Messaging;

namespace Livet
{
    public abstract class ViewModel : NotificationObject, IDisposable
    {
        public InteractionMessenger Messenger { get; } = new InteractionMessenger();

        /// <summary>
        /// Detaches the views that listen to this view model's messenger.
        /// </summary>
        public void Dispose()
        {
            this.Messenger.Clear();
        }
    }
}
