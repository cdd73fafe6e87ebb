/// <summary>
/// Serialized generator.
/// </summary>
public interface SerializedGenerator<T> {
	/// <summary>
	/// Returns whether host was changed, so callers can skip saving when it was not.
	/// </summary>
	bool ApplyModifiedProperties(T host);
}
