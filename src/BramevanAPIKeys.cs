/// <summary>
/// The comScore values, from the shipped key settings (ApiKeys).
/// </summary>
public class BramevanAPIKeys : IComScoreMapper
{
	public string ComScoreCustomerC2 { get { return ApiKeys.Get("ComScoreCustomerC2"); } }
	public string ComScorePublisherSecret { get { return ApiKeys.Get("ComScorePublisherSecret"); } }
}
