// Stand-in for the device's local notification centre (the Android/iOS plug-in behind ISystemNotification): keeps the scheduled notifications in memory.
using System;
using System.Collections.Generic;

public class SystemNotificationImpl : ISystemNotification
{
    public class ScheduledNotification
    {
        public string Title;
        public string Text;
        public string Url;
        public DateTime DueTime;
    }

    /// <summary>
    /// Pending notifications by id; a new one with the same id replaces the old one, as the device does.
    /// </summary>
    public readonly Dictionary<int, ScheduledNotification> Scheduled = new Dictionary<int, ScheduledNotification>();

    public void ShowLocalNotification(int notificationId, string title, string message, string url, long timeout)
    {
        Scheduled[notificationId] = new ScheduledNotification
        {
            Title = title,
            Text = message,
            Url = url,
            DueTime = DateTime.UtcNow.AddMilliseconds(timeout)
        };
    }

    public void ClearAllLocalNotifications()
    {
        Scheduled.Clear();
    }

    public void ClearLocalNotification(int notificationId)
    {
        Scheduled.Remove(notificationId);
    }
}
