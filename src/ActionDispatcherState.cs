/// <summary>
/// Value type with one flag; both default(ActionDispatcherState) and Default have IsPositive false,
/// while the shorthand Dispatch overloads set it true.
/// </summary>
public struct ActionDispatcherState {
	public bool IsPositive;

	public static ActionDispatcherState Default {
		get {
			ActionDispatcherState state = new ActionDispatcherState();
			state.IsPositive = false;
			return state;
		}
	}
}
