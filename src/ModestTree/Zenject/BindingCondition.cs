/*
 * Decides from an InjectContext whether a binding applies, returning true if so.
 */
namespace ModestTree.Zenject
{
	public delegate bool BindingCondition(InjectContext c);
}
