/*
 * Abstract base for window-level view models. It holds bindable window state (title, size, state,
 * content, status bar, wait flag) and swaps the shown content. It raises Livet transition messages
 * to open windows or modal dialogs, and relays view events into the WindowService singleton. The
 * view binds its window events to WindowSizeChangedCommand and the Process* methods, which fire
 * the matching WindowService events for any subscriber. Waiting and ReleaseWaiting form a pair
 * around long work: the current content is told first when waiting starts and last when it ends.
 */
using VALVODEX.SdCardTool.Views;
using Livet.Commands;
using Livet.Messaging;
using System;
using System.Windows;
using System.Windows.Forms;

namespace VALVODEX.SdCardTool.ViewModels
{
    public abstract class MainWindowViewModelBase : ViewModel
    {
        private ViewModel _Content;
        public virtual ViewModel Content
        {
            get => this._Content;
            set
            {
                if (this._Content != value)
                {
                    this._Content = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        private ViewModel _StatusBar;
        public ViewModel StatusBar
        {
            get => this._StatusBar;
            set
            {
                if (this._StatusBar != value)
                {
                    this._StatusBar = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// This is the content that SwapContent replaces and that Waiting and ReleaseWaiting
        /// notify; Content is a separate property that neither of them touches.
        /// </summary>
        private ViewModel _CurrentContent;
        public ViewModel CurrentContent
        {
            get => this._CurrentContent;
            set
            {
                if (this._CurrentContent == value) return;
                this._CurrentContent = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Fixed by the constructor; MainWindowViewModel passes true.
        /// </summary>
        public bool IsMainWindow { get; }

        private WindowState _WindowState;
        public WindowState WindowState
        {
            get => this._WindowState;
            set
            {
                if (this._WindowState == value) return;
                this._WindowState = value;

                this.RaisePropertyChanged();
            }
        }

        private bool _IsWaiting;
        public bool IsWaiting
        {
            get => this._IsWaiting;
            set
            {
                if (this._IsWaiting == value) return;
                this._IsWaiting = value;
                this.RaisePropertyChanged();
            }
        }

        private string _Title;
        public string Title
        {
            get => this._Title;
            set
            {
                if (this._Title != value)
                {
                    this._Title = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        private double _WindowHeight;
        public double WindowHeight
        {
            get => this._WindowHeight;
            set
            {
                if (this._WindowHeight == value) return;
                this._WindowHeight = value;
                this.RaisePropertyChanged();
            }
        }

        private double _WindowWidth;
        public double WindowWidth
        {
            get => this._WindowWidth;
            set
            {
                if (this._WindowWidth == value) return;
                this._WindowWidth = value;
                this.RaisePropertyChanged();
            }
        }

        protected MainWindowViewModelBase(bool isMainWindow)
        {
            this.Title = "";
            this.IsMainWindow = isMainWindow;
        }

        public void Waiting()
        {
            // The content's hook runs before the flag and the wait cursor are set, so it sees the
            // state from before waiting.
            this.CurrentContent?.StartingWaiting();
            this.IsWaiting = true;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
        }

        public void ReleaseWaiting()
        {
            this.IsWaiting = false;
            // The flag and arrow cursor are restored before the content's hook runs, the reverse
            // of the order in Waiting.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
            this.CurrentContent?.FinishedWaiting();
        }

        public void SwapContent(ViewModel viewModel)
        {
            // The outgoing content is disposed before the new one is assigned, so the view never
            // binds to a disposed replacement.
            CurrentContent?.Dispose();
            this.CurrentContent = viewModel;
        }

        protected void Transition(ViewModel viewModel, Type windowType, TransitionMode mode, bool isOwned)
        {
            // The key selects which Livet messenger trigger in the view handles the message, so it
            // must match a key declared there; owned transitions use the ".Child" key.
            var message = new TransitionMessage(windowType, viewModel, mode, isOwned ? "Window.Transition.Child" : "Window.Transition");
            this.Messenger.Raise(message);
        }

        public void Transition(ViewModel viewModel, Type windowType)
        {
            // Opens a new window or activates an existing one, unowned.
            this.Transition(viewModel, windowType, TransitionMode.NewOrActive, false);
        }

        public void Dialog(ViewModel viewModel, Type windowType)
        {
            // Opens the window modally and owned by the current one, so the call returns only
            // after it closes.
            this.Transition(viewModel, windowType, TransitionMode.Modal, true);
        }

        private ListenerCommand<SizeChangedEventArgs> _windowSizeChangedCommand;
        public ListenerCommand<SizeChangedEventArgs> WindowSizeChangedCommand
        {
            get
            {
                // Created lazily on first access and cached, so every binding gets the same
                // command instance.
                if (_windowSizeChangedCommand == null) _windowSizeChangedCommand = new ListenerCommand<SizeChangedEventArgs>(WindowSizeChanged);
                return _windowSizeChangedCommand;
            }
        }
        
        private void WindowSizeChanged(SizeChangedEventArgs args)
        {
            // Marking the event handled stops further routing; the new width and height then go to
            // WindowService subscribers such as the main view model.
            args.Handled = true;
            WindowService.Current.NotifyWindowSizeChanged(args.NewSize.Width, args.NewSize.Height);
        }

        public void ProcessWindowLocationChanged()
        {
            WindowService.Current.NotifyWindowLocationChanged();
        }

        public void ProcessWindowLostFocus()
        {
            WindowService.Current.NotifyWindowLostFocus();
        }

        public void ProcessWindowGotFocus()
        {
            WindowService.Current.NotifyWindowGotFocus();
        }

        public void ProcessWindowActivated()
        {
            WindowService.Current.NotifyWindowActivated();
        }

        public void ProcessWindowDeactivated()
        {
            WindowService.Current.NotifyWindowDeactivated();
        }
    }
}
