using System.Collections.Generic;

namespace ModestTree.Zenject
{
	/// <summary>
	/// Receives a DiContainer through a setter, installs bindings, and validates sub-graphs.
	/// </summary>
	public interface IInstaller
	{
		DiContainer Container { set; }
		void InstallBindings();
		IEnumerable<ZenjectResolveException> ValidateSubGraphs();
    }
}
