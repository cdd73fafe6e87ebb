using System.Collections.Generic;

/// <summary>
/// Orders negotiators by Priority; the higher one compares greater.
/// </summary>
public class IChargeAngleNegotiatorComparer : IComparer<IChargeAngleNegotiator>
{
	public int Compare(IChargeAngleNegotiator a, IChargeAngleNegotiator b)
	{
		return a.Priority.CompareTo(b.Priority);
	}
}
