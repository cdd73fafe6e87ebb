/*
 * Keeps one component's values by key and returns them cast to the requested type.
 */
using System.Collections.Generic;
using System.Linq;

public class SerializerComponentHandle : ISleepSurrogate, IWakeSurrogate {

    public SerializerComponentHandle(SerializerFileHandle h, string guid) { }

    public void WriteInt(string key, int value) {
        values[key] = value;
    }

    public void WriteInts(string key, int[] values) {
        // Stores a copy, so later changes to the caller's array don't alter the saved data;
        // RetrieveValues returns the stored array itself.
        this.values[key] = values.ToArray<int>();
    }

    private Dictionary<string, object> values = new Dictionary<string, object>();


    #region IWakeSurrogate

    public bool CanRetrieveValue(string key) {
        return values.ContainsKey(key);
    }

    public T RetrieveValue<T>(string key) {
        if (!CanRetrieveValue(key)) {
            throw new KeyNotFoundException();
        }

        // Unboxing needs the exact type: a value from WriteInt reads back as int but throws
        // InvalidCastException when read as long.
        return (T) values[key];
    }


    public T[] RetrieveValues<T>(string key) {
        if (!CanRetrieveValue(key)) {
            throw new KeyNotFoundException();
        }

        return (T[]) values[key];
    }

    #endregion
}
