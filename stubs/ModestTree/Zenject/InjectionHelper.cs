// Stand-in of the Zenject container, written for this game: member injection of existing objects.
using System;
using System.Reflection;
using UnityEngine;

namespace ModestTree.Zenject
{
    public static class InjectionHelper
    {
        const BindingFlags DeclaredMembers = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void InjectMonoBehaviour(DiContainer container, MonoBehaviour behaviour)
        {
            InjectMembers(container, behaviour);
        }

        // Fills every [Inject] and [InjectOptional] field and property, public or not, of the
        // object's class and its base classes. An optional member with no binding is left as it is.
        internal static void InjectMembers(DiContainer container, object target)
        {
            Type receiver = target.GetType();
            for (Type type = receiver; type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(DeclaredMembers))
                {
                    object value;
                    if (TryResolveMember(container, field, field.FieldType, receiver, out value))
                    {
                        field.SetValue(target, value);
                    }
                }
                foreach (var property in type.GetProperties(DeclaredMembers))
                {
                    object value;
                    if (TryResolveMember(container, property, property.PropertyType, receiver, out value))
                    {
                        property.GetSetMethod(true).Invoke(target, BindingFlags.DoNotWrapExceptions, null, new object[] { value }, null);
                    }
                }
            }
        }

        static bool TryResolveMember(DiContainer container, MemberInfo member, Type memberType, Type receiver, out object value)
        {
            value = null;
            bool optional = member.IsDefined(typeof(InjectOptionalAttribute), false);
            if (!optional && !member.IsDefined(typeof(InjectAttribute), false))
            {
                return false;
            }
            var context = new InjectContext();
            context.ParentType = receiver;
            context.MemberName = member.Name;
            context.Optional = optional;
            value = container.Resolve(memberType, context);
            return value != null || !optional;
        }
    }
}
