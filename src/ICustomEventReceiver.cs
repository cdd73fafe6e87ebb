/// <summary>
/// Receives named custom events with an origin point; registration and subscription checks are
/// separate calls.
/// </summary>
public interface ICustomEventReceiver
{
	void CheckForIllegalCustomEvents();
	void ReceiveEvent( string customEventName, UnityEngine.Vector3 originPoint );
	bool SubscribesToEvent( string customEventName );
	void RegisterReceiver();
	void UnregisterReceiver();
}
