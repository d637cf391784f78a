/*
 * Log verbosity levels from Error to Verbose, and the notification delegate used when localization
 * changes.
 */
namespace GameFramework {
    public enum LogLevel {
        Error,
        Warning,
        Info,
        Debug,
        Verbose
    }

    public delegate void OnLocalizeNotification();
}
