namespace VALVODEX.SdCardTool
{
    /// <summary>
    /// This event is raised when the window has been activated
    /// </summary>
    public delegate void WindowActivatedEventHandler();

    /// <summary>
    /// This event is raised when the window has been deactivated.
    /// </summary>
    public delegate void WindowDeactivatedEventHandler();

    /// <summary>
    /// This event is raised when the window got focus.
    /// </summary>
    public delegate void WindowGotFocusEventHandler();

    /// <summary>
    /// This event is raised when the window location changed.
    /// </summary>
    public delegate void WindowLocationChangedEventHandler();

    /// <summary>
    /// This event is raised when the window loses focus.
    /// </summary>
    public delegate void WindowLostFocusEventHandler();

    /// <summary>
    /// This event is raised when the window size changed.
    /// </summary>
    public delegate void WindowSizeChangedEventHandler(double width, double height);
}
