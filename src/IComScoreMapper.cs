/// <summary>
/// Exposes two read-only configuration strings: a C2 customer value and a publisher secret.
/// </summary>
public interface IComScoreMapper {
	string ComScoreCustomerC2 { get; }
	string ComScorePublisherSecret { get; }
}
