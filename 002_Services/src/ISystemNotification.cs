/*
 * Local notification contract: show by id, clear one id, or clear all.
 */
using UnityEngine;

public interface ISystemNotification
{
	void ShowLocalNotification(int notificationId, string title, string message, string url, long timeout);
	void ClearAllLocalNotifications();
	void ClearLocalNotification(int notificationId);
}
