// Stand-in for the device's local-notification service, the native side the game hands its reminders
// to. Nothing is shown: what is scheduled stays in Pending until it is cancelled, so a test can read it.
using System.Collections.Generic;

/// <summary>
/// Reminders scheduled on the device, each under its id; scheduling an id again replaces it.
/// </summary>
public static class LocalNotification
{
    public sealed class Scheduled
    {
        public int Id;
        public long DelaySeconds;
        public string Title;
        public string Message;
        public bool Sound;
        public bool Vibrate;
    }

    public static readonly List<Scheduled> Pending = new List<Scheduled>();

    public static void SendNotification(int id, long delaySeconds, string title, string message, bool sound, bool vibrate)
    {
        Pending.RemoveAll(n => n.Id == id);
        Pending.Add(new Scheduled { Id = id, DelaySeconds = delaySeconds, Title = title, Message = message, Sound = sound, Vibrate = vibrate });
    }

    public static void ClearNotifications()
    {
        Pending.Clear();
    }
}
