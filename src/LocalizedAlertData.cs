/// <summary>
/// Holds the title, message and cancel message text of an alert.
/// </summary>
public struct LocalizedAlertData
{
	public string title;
	public string message;
	public string cancelMessage;
}
