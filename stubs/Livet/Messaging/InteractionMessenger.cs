// Stands in for Livet (MVVM for WPF), which the package registry does not serve: only the members this program calls.
using System;

namespace Livet.Messaging
{
    /// <summary>
    /// Hands a view model's messages to the views listening to it; Raise returns once they have acted.
    /// </summary>
    public class InteractionMessenger
    {
        internal event Action<InteractionMessage> Raised;

        public void Raise(InteractionMessage message)
        {
            this.Raised?.Invoke(message);
        }

        internal void Clear()
        {
            this.Raised = null;
        }
    }

    public abstract class InteractionMessage
    {
    }
}
