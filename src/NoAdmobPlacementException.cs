using System;

/// <summary>
/// No ad was shown for the placement.
/// </summary>
public class NoAdmobPlacementException : Exception
{
	public NoAdmobPlacementException()
	{
	}
}
