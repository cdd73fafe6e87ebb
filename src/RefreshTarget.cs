/// <summary>
/// Declares a single Refresh call with no arguments and no result.
/// </summary>
public interface RefreshTarget {
	void Refresh();
}
