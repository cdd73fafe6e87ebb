/// <summary>
/// Receiver interface.  RuntimeOnly GameInterface.  
/// </summary>
public interface IReceiver : GameInterfaceSource<IReceiver>{
	/// <summary>
	/// Transform that received objects are parented under.
	/// </summary>
	UnityEngine.Transform ParentNodeTransform{ get;}
	
	/// <summary>
	/// Occurs once the IReceivable has been seized.  
	/// To inject other classes or values into the object, unity requires that you do so immediately
	/// rather than on a later time.  To help facilitate that, we recommend creating handles to the desired object and hold
	/// them until you will need them.  IE, don't let go of a gameobject or a movement handle until you need it.
	/// </summary>
	/// <param name="receivable">Receivable.</param>
	void Receive(IReceivable receivable);
	
	/// <summary>
	/// Check this before Receive; per the summary, Receive itself must finish its setup
	/// immediately.
	/// </summary>
	bool CanReceive(IReceivable receivable);
}
