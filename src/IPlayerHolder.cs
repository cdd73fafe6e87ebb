/*
 * Receiver that accepts any receivable: if the receivable allows itself to be seized by this
 * holder, it is seized and its player is destroyed. ParentNodeTransform resolves to this object's
 * root through the scene graph manager.
 */
using UnityEngine;
using k2;

public class IPlayerHolder : MonoBehaviour, GameInterfaceSource<IReceiver>, IReceiver
{
	public void Receive(IReceivable receivable)
	{
		if(receivable.CanBeSiezedBy(this))
		{
			receivable.SeizeWith(this);

			receivable.ReceivableInfo.Player.DoDestroy();
		}
	}
	
	public bool CanReceive(IReceivable receivable)
	{
		// Always true; whether seizing really happens depends on CanBeSiezedBy in Receive.
		return true;
	}
	
	public Transform ParentNodeTransform
	{
		get
		{
			return GameController.Instance.SceneGraphManager.GetRootTransform(this.transform);
		}
	}

	public IReceiver GameInterface
	{
		get
		{
			return this;
		}
	}
}
