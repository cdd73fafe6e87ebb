// Stand-in of the Zenject container, written for this game: only what SuperInjector and the injected members use.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ModestTree.Zenject
{
    public class DiContainer
    {
        readonly Dictionary<Type, List<ContainerBinding>> bindings = new Dictionary<Type, List<ContainerBinding>>();
        readonly Dictionary<Type, object> singles = new Dictionary<Type, object>();

        // Nothing is registered until To, ToSingle or ToMethod is called, so an eagerly
        // evaluated argument of those calls sees only the bindings made before it.
        public BindingBuilder<TContract> Bind<TContract>()
        {
            return new BindingBuilder<TContract>(this);
        }

        public bool HasBinding<T>()
        {
            return bindings.ContainsKey(typeof(T));
        }

        public T Resolve<T>()
        {
            return Resolve<T>(null);
        }

        public T Resolve<T>(InjectContext context)
        {
            object value = Resolve(typeof(T), context);
            return value == null ? default(T) : (T)value;
        }

        public object Resolve(Type contractType, InjectContext context)
        {
            var ctx = context ?? new InjectContext();
            ctx.MemberType = contractType;
            object value;
            if (!TryResolve(ctx, out value) && !ctx.Optional)
            {
                throw new ZenjectResolveException("Unable to resolve " + contractType.FullName
                    + (ctx.MemberName != null ? " for member '" + ctx.MemberName + "'" : "")
                    + " while injecting into " + (ctx.ParentType != null ? ctx.ParentType.FullName : "(no receiver)")
                    + ": no binding applies.");
            }
            return value;
        }

        // Resolves the IInstaller binding (if any), hands it this container and runs it.
        public void InstallInstallers()
        {
            if (!HasBinding<IInstaller>())
            {
                return;
            }
            var installer = Resolve<IInstaller>();
            installer.Container = this;
            installer.InstallBindings();
        }

        internal ContainerBinding AddBinding(Type contractType, Func<object> provider)
        {
            List<ContainerBinding> list;
            if (!bindings.TryGetValue(contractType, out list))
            {
                list = new List<ContainerBinding>();
                bindings.Add(contractType, list);
            }
            var binding = new ContainerBinding(provider);
            list.Add(binding);
            return binding;
        }

        // A binding whose condition holds for this receiver wins; otherwise the last unconditional one.
        bool TryResolve(InjectContext ctx, out object value)
        {
            value = null;
            List<ContainerBinding> list;
            if (!bindings.TryGetValue(ctx.MemberType, out list))
            {
                return false;
            }
            ContainerBinding matched = null;
            ContainerBinding fallback = null;
            // With several unconditional bindings the last wins here; Zenject's single Resolve
            // throws on multiple matches.
            foreach (var binding in list)
            {
                if (binding.Condition == null)
                {
                    fallback = binding;
                }
                else if (binding.Condition(ctx))
                {
                    matched = binding;
                }
            }
            var chosen = matched ?? fallback;
            if (chosen == null)
            {
                return false;
            }
            value = chosen.Provider();
            return true;
        }

        // One instance per concrete type, made on first use and shared by every ToSingle binding naming it.
        internal object GetSingle(Type concreteType)
        {
            object instance;
            if (singles.TryGetValue(concreteType, out instance))
            {
                return instance;
            }
            instance = Construct(concreteType);
            singles[concreteType] = instance;
            InjectionHelper.InjectMembers(this, instance);
            return instance;
        }

        object Construct(Type concreteType)
        {
            ConstructorInfo[] constructors = concreteType.GetConstructors();
            ConstructorInfo chosen = constructors[0];
            foreach (var constructor in constructors)
            {
                if (constructor.GetParameters().Length > chosen.GetParameters().Length)
                {
                    chosen = constructor;
                }
            }
            ParameterInfo[] parameters = chosen.GetParameters();
            var args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                var ctx = new InjectContext();
                ctx.ParentType = concreteType;
                ctx.MemberName = parameters[i].Name;
                ctx.Optional = parameters[i].IsDefined(typeof(InjectOptionalAttribute), false);
                args[i] = Resolve(parameters[i].ParameterType, ctx);
            }
            return chosen.Invoke(BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
