namespace ModestTree.Zenject
{
	/// <summary>
	/// Registers and removes tickable tasks, optionally with an integer priority.
	/// </summary>
	public interface IKernel
	{
		void AddTask(ITickable task);
		void AddTask(ITickable task, int priority);
		void RemoveTask(ITickable task);
	}
}
