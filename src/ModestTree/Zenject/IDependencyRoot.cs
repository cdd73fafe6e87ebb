/*
 * A disposable root of a dependency graph, begun by calling Start.
 */
using System;

namespace ModestTree.Zenject
{
	public interface IDependencyRoot : IDisposable
	{
		void Start();
	}
}
