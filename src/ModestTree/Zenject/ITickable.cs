namespace ModestTree.Zenject
{
	/// <summary>
	/// Declares a single Tick method for objects that are updated repeatedly.
	/// </summary>
	public interface ITickable
	{
		void Tick();
	}
}
