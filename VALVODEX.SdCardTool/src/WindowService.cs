/*
 * Process-wide singleton that tracks the current main window's view model and its Window, and
 * creates new windows from a view model and a Window type. It re-raises view events (size,
 * location, focus, activation) as plain events, so view models can subscribe without holding a
 * view. The New overload that takes a MainWindowViewModelBase replaces the main window and hides
 * or closes the previous one. The overload that takes a plain ViewModel opens a secondary window
 * and leaves the main window as it is. Transition and Dialog delegate to the main view model's
 * Livet messaging, so MainWindow must be set first.
 */
using VALVODEX.SdCardTool.ViewModels;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace VALVODEX.SdCardTool
{
    public class WindowService : Livet.NotificationObject
    {
        /// <summary>
        /// Created once at type initialization; the constructor is private, so this is the only
        /// instance.
        /// </summary>
        public static WindowService Current { get; } = new WindowService();

        public MainWindowViewModelBase MainWindow { get; set; }

        public Window MainView { get; private set; }

        public event WindowSizeChangedEventHandler OnWindowSizeChanged;

        /// <summary>
        /// With no subscribers the null-conditional makes each Notify method do nothing.
        /// </summary>
        internal void NotifyWindowSizeChanged(double width, double height) => OnWindowSizeChanged?.Invoke(width, height);

        public event WindowLocationChangedEventHandler OnWindowLocationChanged;

        internal void NotifyWindowLocationChanged() => OnWindowLocationChanged?.Invoke();

        public event WindowLostFocusEventHandler OnWindowLostFocus;

        internal void NotifyWindowLostFocus() => OnWindowLostFocus?.Invoke();

        public event WindowGotFocusEventHandler OnWindowGotFocus;

        internal void NotifyWindowGotFocus() => OnWindowGotFocus?.Invoke();

        public event WindowActivatedEventHandler OnWindowActivated;

        internal void NotifyWindowActivated() => OnWindowActivated?.Invoke();

        public event WindowDeactivatedEventHandler OnWindowDeactivated;

        internal void NotifyWindowDeactivated() => OnWindowDeactivated?.Invoke();

        private WindowService() { }

        public void Initialize() { }

        public void ShowMainWindow()
        {
            this.MainView.Show();
            // Setting the view model's state restores a main window that is bound to it and was
            // minimized by New.
            this.MainWindow.WindowState = WindowState.Normal;
            this.MainView.Activate();
        }

        public void Transition(ViewModel viewModel, Type windowType) => this.MainWindow.Transition(viewModel, windowType);

        public void Dialog(ViewModel viewModel, Type windowType, bool async = false, WindowStartupLocation location = WindowStartupLocation.CenterScreen, double left = 0.0, double top = 0.0, double maxWidth = 0, double maxHeight = 0)
        {
            // With async set, the dialog call is queued on a thread-pool thread and this method
            // returns at once without waiting for it.
            if (async)
            {
                Task.Run(() =>
                {
                    this.MainWindow.Dialog(viewModel, windowType);
                });
            }
            else
            {
                this.MainWindow.Dialog(viewModel, windowType);
            }
        }

        public void New(MainWindowViewModelBase viewModel, Type windowType, bool closeMainWindow = false, WindowStartupLocation location = WindowStartupLocation.CenterScreen, double left = 0.0, double top = 0.0, double maxWidth = 0.0, double maxHeight = 0.0)
        {
            // windowType must be a Window subclass with a public parameterless constructor;
            // otherwise CreateInstance or the cast throws.
            Window newWindow = (System.Windows.Window)Activator.CreateInstance(windowType);
            newWindow.DataContext = viewModel;
            newWindow.WindowStartupLocation = location;
            // Left and Top apply only with Manual placement, and here they are absolute screen
            // coordinates.
            if (location == WindowStartupLocation.Manual)
            {
                newWindow.Left = left;
                newWindow.Top = top;
            }
            newWindow.Show();
            // On the first call no main window exists yet, so nothing is hidden or closed.
            if (this.MainWindow != null)
            {
                if (closeMainWindow)
                {
                    this.MainView.Close();
                }
                else
                {
                    this.MainView.Hide();
                    this.MainView.WindowState = WindowState.Normal; //Plugin等の最小化によって状態の復帰を行わないMainを動かしているとWindowStateがMinimizedのままなので戻しておく
                }
            }

            // Zero or a negative value leaves the window's default maximum unchanged.
            if (maxHeight > 0) newWindow.MaxHeight = maxHeight;
            if (maxWidth > 0) newWindow.MaxWidth = maxWidth;
            // The new window becomes the main window only after it is shown and the old one has
            // been dealt with.
            this.MainWindow = viewModel;
            this.MainView = newWindow;
        }

        public void New(ViewModel viewModel, Type windowType, bool hideMainWindow = false, WindowStartupLocation location = WindowStartupLocation.CenterOwner, double left = 0, double top = 0) 
        {
            Window newWindow = (System.Windows.Window)Activator.CreateInstance(windowType);
            newWindow.DataContext = viewModel;
            newWindow.WindowStartupLocation = location;
            if (location == WindowStartupLocation.Manual)
            {
                // Offsets are relative to the main view; a main window at Left 100 with left 20
                // puts the new one at 120.
                newWindow.Left = this.MainView.Left + left;
                newWindow.Top = this.MainView.Top + top;
            }
            // The main window owns the new one so that CenterOwner centres it there; a main window
            // that is hidden and minimized below would minimize the windows it owns, so it owns none then.
            if (!hideMainWindow) newWindow.Owner = this.MainView;
            newWindow.Show();
            if (hideMainWindow)
            {
                this.MainView.Hide();
                // The main view stays hidden and minimized until ShowMainWindow shows it and
                // restores it to normal.
                this.MainView.WindowState = WindowState.Minimized;
            }
        }
    }
}
