/// <summary>
/// Requests registration for push notifications through a single call.
/// </summary>
public interface IPushNotificationRegistry
{
	void RegisterForPushNotifications();
}
