using System;

/// <summary>
/// The user closed the ad.
/// </summary>
public class UserClosedAdException : Exception
{
	public UserClosedAdException()
	{
	}
}
