// Stand-in for LocalNotification, the phone's notifications of src/GameManager.cs. The service is not rebuilt:
// SendNotification keeps the pending notification by id, CancelNotification drops it; nothing is ever shown.
// Left out: title, colour, sound, vibration, lights, icon and execute mode (accepted and dropped), firing, repeats.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public enum NotificationExecuteMode { Inexact }

    public class Notification
    {
        public long delaySeconds;
        public string message;
    }

    public static readonly Dictionary<int, Notification> pending = new Dictionary<int, Notification>();

    public static void SendNotification(int id, long delaySeconds, string title, string message, Color color,
        bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        pending[id] = new Notification { delaySeconds = delaySeconds, message = message };
    }

    public static void CancelNotification(int id)
    {
        pending.Remove(id);
    }
}
