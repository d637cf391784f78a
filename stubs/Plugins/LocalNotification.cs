// Stand-in for the LocalNotification plug-in (Android local notifications): nothing reaches the
// device; each scheduled notification is kept in Scheduled (readable by tests) and printed, and
// cancelled by id or cleared on request.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification {
    /// <summary>
    /// One scheduled notification; RepeatMs is 0 for a one-time notification.
    /// </summary>
    public record Notification(int Id, long DelayMs, long RepeatMs, string Title, string Message,
        bool Sound, bool Vibrate, bool Lights);

    static readonly List<Notification> _scheduled = new List<Notification>();

    public static IReadOnlyList<Notification> Scheduled => _scheduled;

    public static void SendNotification(int id, long delayMs, string title, string message,
            Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName) {
        Schedule(new Notification(id, delayMs, 0, title, message, sound, vibrate, lights));
    }

    public static void SendRepeatingNotification(int id, long delayMs, long timeoutMs, string title,
            string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon,
            string soundName) {
        Schedule(new Notification(id, delayMs, timeoutMs, title, message, sound, vibrate, lights));
    }

    public static void CancelNotification(int id) {
        _scheduled.RemoveAll(n => n.Id == id);
        Debug.Log("[LocalNotification] cancel " + id);
    }

    public static void ClearNotifications() {
        _scheduled.Clear();
        Debug.Log("[LocalNotification] clear all");
    }

    /// <summary>
    /// A notification replaces the one scheduled under the same id.
    /// </summary>
    static void Schedule(Notification notification) {
        _scheduled.RemoveAll(n => n.Id == notification.Id);
        _scheduled.Add(notification);
        Debug.Log("[LocalNotification] schedule " + notification.Id + " in " + notification.DelayMs + " ms"
            + (notification.RepeatMs > 0 ? ", every " + notification.RepeatMs + " ms" : "")
            + ": \"" + notification.Title + "\" - \"" + notification.Message + "\""
            + " (sound " + notification.Sound + ", vibrate " + notification.Vibrate
            + ", lights " + notification.Lights + ")");
    }
}
