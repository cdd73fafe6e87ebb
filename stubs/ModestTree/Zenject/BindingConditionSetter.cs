// Stand-in of the Zenject container, written for this game: limits a binding to some receivers.
using System;

namespace ModestTree.Zenject
{
    public class BindingConditionSetter
    {
        readonly ContainerBinding binding;

        internal BindingConditionSetter(ContainerBinding binding)
        {
            this.binding = binding;
        }

        public void WhenInjectedInto<T>()
        {
            WhenInjectedInto(typeof(T));
        }

        // The receiver is the object being injected, or the class under construction; no receiver never matches.
        public void WhenInjectedInto(params Type[] receivers)
        {
            binding.Condition = context =>
            {
                if (context.ParentType == null)
                {
                    return false;
                }
                foreach (var receiver in receivers)
                {
                    if (receiver.IsAssignableFrom(context.ParentType))
                    {
                        return true;
                    }
                }
                return false;
            };
        }
    }
}
