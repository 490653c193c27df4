/*
 * Schedules device local notifications for chest unlocks, the free chest, the 21:00 ticket
 * reminder and two inactivity reminders, each under a fixed integer ID. Initialize must run before
 * any scheduling call, since it supplies the user state and the platform notification
 * implementation. For every notification it schedules, a coroutine keyed by the same ID also
 * clears that notification 5 seconds before it is due. That only happens while the coroutine keeps
 * running. Scheduling an ID again stops the previous coroutine for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Chest;
using Model.User;
using UnityEngine;
using Type = Chest.Type;

namespace Services.NotificationService
{
    public class LocalNotificationService : MonoSingleton<LocalNotificationService>
    {
        // Только если таймаут на уведомления больше этого таймаута, то создаем куратину на отмену
        // в противном случае все равно нотификации не будет, потому что оверрайдится прошлая
        private const int StopNotificationTimeout = 5000;
        
        /// <summary>
        /// Milliseconds, matching the timeout unit passed to Notification.
        /// </summary>
        private const long Minute = 60000;
        private const long Hour = 60 * Minute;
        
        /// <summary>
        /// Fixed IDs, so scheduling the same kind again targets the same notification.
        /// </summary>
        private const int LocalNotificationChestFreeId          = 1;
        private const int LocalNotificationTicketsExpireId      = 2;
        private const int LocalNotificationTimeout21HoursId     = 3;
        private const int LocalNotificationTimeout113HoursId    = 4;
        private const int LocalNotificationChestWoodenReadyId   = 5;
        private const int LocalNotificationChestBronzeReadyId   = 6;
        private const int LocalNotificationChestSilverReadyId   = 7;
        private const int LocalNotificationChestGoldReadyId     = 8;
        private const int LocalNotificationChestDiamondReadyId  = 9;

        private UserState _userState;

        private ISystemNotification _systemNotification;
        
        /// <summary>
        /// At most one cancel coroutine per notification ID.
        /// </summary>
        private readonly IDictionary<int, Coroutine> _coroutines = new Dictionary<int, Coroutine>();
        
        public void Initialize(UserState userState)
        {
            _userState = userState;
            
            _systemNotification = new SystemNotificationImpl();
        }

        /// <summary>
        /// Clears everything on the device first, then schedules all four groups again from the
        /// current user state.
        /// </summary>
        public void InitialSetupNotifications()
        {
            _systemNotification.ClearAllLocalNotifications();
            
            SetupTimeoutNotifications();
            SetupPurchasedChestsNotifications();
            SetupFreeChestNotification();
            SetupTicketNotification();
        }

        /// <summary>
        /// Uses local time. Before 21:00 it schedules for 21:00 today; for example, at 18:30 the
        /// timeout is 2.5 h = 9,000,000 ms. From 21:00 on, nothing is scheduled.
        /// </summary>
        private void SetupTicketNotification()
        {
            var now = DateTime.Now;
            if (now.Hour < 21)
            {
                var ticketDateTime = new DateTime(now.Year, now.Month, now.Day, 21, 0, 0);
                var timeSpan = ticketDateTime.Subtract(DateTime.Now);
                Notification(LocalNotificationTicketsExpireId, "local_notification_tickets_expire", (long)timeSpan.TotalMilliseconds);
            }
        }

        private void SetupFreeChestNotification()
        {
            // With no recorded free chest time it counts from now, giving a notification 6 hours
            // ahead.
            var chestDateTime = _userState.UserTimersState.FreeChestTime ?? DateTime.UtcNow;
            FreeChestReadyNotification(chestDateTime);
        }

        /// <summary>
        /// The time is compared with UtcNow, so callers pass UTC. Times already past schedule
        /// nothing. The cast applies before the multiply, so 3600.7 s becomes 3,600,000 ms.
        /// </summary>
        public void FreeChestReadyNotification(DateTime chestDateTime)
        {
            var duration = new TimeSpan(6, 0, 0);
            var freeChestDateTime = chestDateTime.Add(duration);
            var timeSpan = freeChestDateTime.Subtract(DateTime.UtcNow);
            if (timeSpan.TotalSeconds > 0)
            {
                Notification(LocalNotificationChestFreeId, "local_notification_chest_free", (long)timeSpan.TotalSeconds * 1000);
            }
        }

        private void SetupPurchasedChestsNotifications()
        {
            // Only chests currently unlocking get a ready notification.
            foreach (var chestState in _userState.PurchasedChestState.Chests)
            {
                if (chestState.ChestState == ChestMeta.State.UNLOCKING)
                {
                    ChestReadyNotification(chestState.ChestType, chestState.GetChestDateTime());
                }
            }
        }
        
        /// <summary>
        /// Ready time is the start time plus only the Hours and Minutes of the chest's duration.
        /// Two chests of the same type share one ID, so the later call takes over that ID's cancel
        /// coroutine.
        /// </summary>
        public void ChestReadyNotification(Type chestType, DateTime chestDateTime)
        {
            var notificationId = GetNotificationIdByChestType(chestType);
            var duration = ChestMeta.GetDuration(chestType);
            var durationDateTime = new TimeSpan(duration.Hours, duration.Minutes, 0);
            var dateTime = chestDateTime.Add(durationDateTime);
            var timeSpan = dateTime.Subtract(DateTime.UtcNow);
            if (timeSpan.TotalSeconds > 0)
            {
                Notification(notificationId, "local_notification_chest_ready", (long)timeSpan.TotalSeconds * 1000);
            }
        }

        /// <summary>
        /// Any chest type outside these five throws rather than getting an ID.
        /// </summary>
        private static int GetNotificationIdByChestType(Type chestType)
        {
            switch (chestType)
            {
                case Type.chest_wooden:
                    return LocalNotificationChestWoodenReadyId;
                case Type.chest_bronze:
                    return LocalNotificationChestBronzeReadyId;
                case Type.chest_silver:
                    return LocalNotificationChestSilverReadyId;
                case Type.chest_gold:
                    return LocalNotificationChestGoldReadyId;
                case Type.chest_diamond:
                    return LocalNotificationChestDiamondReadyId;
                default:
                    throw new ArgumentOutOfRangeException(nameof(chestType), chestType, null);
            }
        }

        /// <summary>
        /// Scheduled on every setup, so both are counted from the latest setup: 21 h = 75,600,000
        /// ms.
        /// </summary>
        private void SetupTimeoutNotifications()
        {
            Notification(LocalNotificationTimeout21HoursId, "local_notification_timeout_21_hours", 21 * Hour);
            Notification(LocalNotificationTimeout113HoursId, "local_notification_timeout_113_hours", 113 * Hour); // 4 days 17 hours
        }

        /// <summary>
        /// Timeouts of 5000 ms or less are skipped entirely. For example, 21 h gives a cancel
        /// coroutine that waits (75,600,000 − 5000) / 1000 = 75,595 s.
        /// </summary>
        private void Notification(int id, string message, long timeout)
        {
            if (timeout > StopNotificationTimeout)
            {
                if (_coroutines.TryGetValue(id, out var coroutine))
                {
                    StopCoroutine(coroutine);
                }
                
                _systemNotification.ShowLocalNotification(id, "local_notification_title", message, null, timeout);

                var seconds = (int) ((timeout - StopNotificationTimeout) / 1000);
                _coroutines[id] = StartCoroutine(CancelLocalNotification(id, seconds));
            }
        }

        /// <summary>
        /// Real-time wait, so it is unaffected by Time.timeScale.
        /// </summary>
        private IEnumerator CancelLocalNotification(int id, int seconds)
        {
            yield return new WaitForSecondsRealtime(seconds);
            _systemNotification.ClearLocalNotification(id);
        }
    }
}
