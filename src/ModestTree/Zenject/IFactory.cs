/*
 * Creates T from constructor arguments; Validate yields resolve errors, given extra types.
 */
using System;
using System.Collections.Generic;

namespace ModestTree.Zenject
{
	public interface IFactory<T>
	{
		T Create(params object[] constructorArgs);
		IEnumerable<ZenjectResolveException> Validate(params Type[] extraType);
	}
}
