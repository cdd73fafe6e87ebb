// Stand-in of the Zenject container, written for this game: the binder returned by DiContainer.Bind<TContract>().
using System;

namespace ModestTree.Zenject
{
    public class BindingBuilder<TContract>
    {
        readonly DiContainer container;

        public BindingBuilder(DiContainer container)
        {
            this.container = container;
        }

        public BindingConditionSetter ToSingle<TConcrete>() where TConcrete : TContract
        {
            return new BindingConditionSetter(container.AddBinding(typeof(TContract), () => container.GetSingle(typeof(TConcrete))));
        }

        public BindingConditionSetter To<TConcrete>(TConcrete instance) where TConcrete : TContract
        {
            return new BindingConditionSetter(container.AddBinding(typeof(TContract), () => instance));
        }

        // The method runs on every resolution.
        public BindingConditionSetter ToMethod(Func<DiContainer, TContract> method)
        {
            return new BindingConditionSetter(container.AddBinding(typeof(TContract), () => method(container)));
        }
    }
}
