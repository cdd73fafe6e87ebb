/// <summary>
/// Reports a named custom event; every other argument is optional and defaults to null.
/// </summary>
public interface IUpsightAnalyticsService {
	void ReportCustomEvent(string name, string st1 = null, string st2=null,string st3 = null, int? value=null, int? level = null, string jsonData=null);
}
