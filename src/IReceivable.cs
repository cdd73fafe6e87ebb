/// <summary>
/// Can be seized by player.
/// </summary>
public interface IReceivable : GameInterfaceSource<IReceivable>{
	
	/// <summary>
	/// Describes what the receiver gets when it seizes this object.
	/// </summary>
	IReceivableInfo ReceivableInfo {
		get;
	}
	
	/// <summary>
	/// Seizes this receivable with the given receiver.
	/// </summary>
	/// <param name="r">The receiver.</param>
	void SeizeWith(IReceiver r);
	
	/// <summary>
	/// Determines whether the given receiver can seize this receivable.
	/// </summary>
	/// <param name="r">The receiver.</param>
	bool CanBeSiezedBy(IReceiver r);
}
