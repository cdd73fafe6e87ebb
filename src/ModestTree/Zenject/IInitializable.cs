/*
 * Declares a single Initialize call for objects that need setup.
 */
namespace ModestTree.Zenject
{
	public interface IInitializable
	{
		void Initialize();
	}
}
