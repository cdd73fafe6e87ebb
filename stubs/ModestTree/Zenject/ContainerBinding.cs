// Stand-in of the Zenject container, written for this game: one binding of a contract type.
using System;

namespace ModestTree.Zenject
{
    internal class ContainerBinding
    {
        public readonly Func<object> Provider;

        // null means the binding applies to every receiver.
        public BindingCondition Condition;

        public ContainerBinding(Func<object> provider)
        {
            Provider = provider;
        }
    }
}
