/// <summary>
/// Saves state as keyed ints through ISleepSurrogate and reads it back, checked per key, through
/// IWakeSurrogate; ISleepable takes each in turn.
/// </summary>
public interface ISleepSurrogate
{
	void WriteInt(string key, int value);
	void WriteInts(string key, int[] values);
}

public interface IWakeSurrogate
{
	bool CanRetrieveValue(string key);
	T RetrieveValue<T>(string key);
	T[] RetrieveValues<T>(string key);
}

public interface ISleepable
{
	string UniqueID{get;}
	void PrepareForSleep(ISleepSurrogate d);
	void WakeFromSleep(IWakeSurrogate d);
}
