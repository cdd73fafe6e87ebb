using System;

public static class ExceptionExtensions
{
	/// <summary>
	/// Every error is worth an alert except the player's own cancel.
	/// </summary>
	public static bool ShouldAlertUserAboutException(this Exception exception)
	{
		return !(exception is PurchaseCancelledException);
	}
}
