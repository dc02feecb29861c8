/*
 * Holds the text, button labels and button visibility for a message dialog, along with the
 * callbacks its two buttons trigger. Callers fill the properties before the dialog is shown, and
 * the view binds to them and calls Ok or Ng. Both buttons share one private Callback. It picks
 * between two Livet binders depending on whether a parameter was given, so one dialog can call
 * back with or without an argument.
 */
using System;
using Livet.Behaviors;
using Livet.Messaging.Windows;
using Livet.Messaging;

namespace VALVODEX.SdCardTool.ViewModels
{
    /// <summary>
    /// Message dialog model with OK and cancel buttons. Each button first closes the window, then
    /// runs its Action, then a named method on a target object.
    /// </summary>
    public class MessageWindowViewModel : ViewModel
    {
        /// <summary>
        /// Used for callbacks with no parameter; the other binder handles calls that pass one
        /// argument.
        /// </summary>
        private readonly MethodBinder _binder = new MethodBinder();
        private readonly MethodBinderWithArgument _binderWithArgument = new MethodBinderWithArgument();

        public void Initialize()
        {

        }

        private string _Title;
        public string Title
        {
            get => this._Title;
            set
            {
                if (this._Title == value) return;
                this._Title = value;
                this.RaisePropertyChanged();
            }
        }

        private string _Message;
        public string Message
        {
            get => this._Message;
            set
            {
                if (this._Message == value) return;
                this._Message = value;
                this.RaisePropertyChanged();
            }
        }

        private string _SubMessage;
        public string SubMessage
        {
            get => this._SubMessage;
            set
            {
                if (this._SubMessage == value) return;
                this._SubMessage = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Derived flags such as this raise no change event of their own when the message changes,
        /// so bound views may not refresh.
        /// </summary>
        public bool HasSubMessage => !string.IsNullOrEmpty(this.SubMessage);

        /// <summary>
        /// Default caption for the detail section, kept unless a caller sets another.
        /// </summary>
        private string _DetailLabel = "詳細";
        public string DetailLabel
        {
            get => this._DetailLabel;
            set
            {
                if (this._DetailLabel == value) return;
                this._DetailLabel = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// True only when DetailMessage holds at least one character, so null and empty both count
        /// as no detail.
        /// </summary>
        public bool HasDetail => !string.IsNullOrEmpty(this.DetailMessage);

        private string _DetailMessage;
        public string DetailMessage
        {
            get => this._DetailMessage;
            set
            {
                if (this._DetailMessage == value) return;
                this._DetailMessage = value;
                this.RaisePropertyChanged();
            }
        }

        #region OkButton

        private string _OkLabel = "OK";
        public string OkLabel
        {
            get => this._OkLabel;
            set
            {
                if (this._OkLabel == value) return;
                this._OkLabel = value;
                this.RaisePropertyChanged();
            }
        }
        private bool _IsVisibleOk = true;
        public bool IsVisibleOk
        {
            get => this._IsVisibleOk;
            set
            {
                if (this._IsVisibleOk == value) return;
                this._IsVisibleOk = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Name, target and parameter together select the method that Ok runs after OkAction; the
        /// method is looked up by this name on the target when the button is pressed.
        /// </summary>
        public string OkMethodName { get; set; }
        public object OkMethodTarget { get; set; }
        public object OkMethodParameter { get; set; }
        #endregion

        /// <summary>
        /// May be set alone or together with the named method; when both are set, both run.
        /// </summary>
        public Action OkAction { get; set; }

        #region NgButton

        private string _NgLabel = "キャンセル";
        public string NgLabel
        {
            get => this._NgLabel;
            set
            {
                if (this._NgLabel == value) return;
                this._NgLabel = value;
                this.RaisePropertyChanged();
            }
        }

        private bool _IsVisibleNg = true;
        public bool IsVisibleNg
        {
            get => this._IsVisibleNg;
            set
            {
                if (this._IsVisibleNg == value) return;
                this._IsVisibleNg = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Same roles as the Ok trio, used by Ng.
        /// </summary>
        public string NgMethodName { get; set; }
        public object NgMethodTarget { get; set; }
        public object NgMethodParameter { get; set; }
        #endregion

        public Action NgAction { get; set; }



        public void Ok()
        {
            this.Messenger.Raise(new WindowActionMessage(WindowAction.Close));

            // If OkAction throws, the window has already been told to close and the named method
            // is not called.
            this.OkAction?.Invoke();
            this.Callback(this.OkMethodTarget, this.OkMethodName, this.OkMethodParameter);
        }

        public void Ng()
        {
            this.Messenger.Raise(new WindowActionMessage(WindowAction.Close));

            // Same order as Ok: the window closes first, then NgAction runs, then the named
            // method.
            this.NgAction?.Invoke();
            this.Callback(this.NgMethodTarget, this.NgMethodName, this.NgMethodParameter);
        }


        /// <summary>
        /// Does nothing unless both the method name and the target are given; a null parameter
        /// calls the method without an argument.
        /// </summary>
        private void Callback(Object target, String method, object parameter)
        {
            // An empty name counts as missing, so a dialog with no configured target just closes.
            if (String.IsNullOrEmpty(method) || target == null)
                return;

            if (parameter == null)
            {
                this._binder.Invoke(target, method);
                return;
            }
            // A non-null parameter, such as 5, is passed as the single argument, so the named
            // method must take one parameter of a fitting type.
            this._binderWithArgument.Invoke(target, method, parameter);
        }
    }
}
