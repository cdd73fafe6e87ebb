// Stand-in of the Unity engine: what Unity's serializer does for scripts. It creates the serialized
// fields it would create (lists, arrays, strings, [Serializable] classes such as UnityEvent and
// AnimationCurve) when a component or ScriptableObject is made, and Instantiate copies serialized
// fields, remapping references to objects inside the cloned hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Flags)) yield return f;
        }

        static bool IsEngineField(FieldInfo f)
        {
            return f.DeclaringType.Assembly == s_Engine;
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableClass(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsInterface && !t.IsAbstract
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Assembly == s_Engine) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            // Unlike Unity's serializer, which refuses a list or array whose element is itself a
            // list or array, this check accepts List<List<T>>, List<T[]> and List<T>[], because
            // the element type is tested only with IsSerializableType.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            return IsSerializableClass(t);
        }

        /// <summary>Fills the serialized fields that are null, as Unity's serializer would.</summary>
        internal static void CreateFields(object obj)
        {
            CreateFields(obj, 0);
        }

        static void CreateFields(object obj, int depth)
        {
            // Fields are filled on the top object and on nested [Serializable] objects down to
            // seven levels under it; deeper objects keep null fields, whereas Unity's serializer
            // goes on to a depth of ten.
            if (depth > 7) return;
            foreach (var f in AllFields(obj.GetType()))
            {
                if (IsEngineField(f) || !IsSerializedField(f)) continue;
                var value = f.GetValue(obj);
                if (value == null)
                {
                    value = Create(f.FieldType);
                    if (value == null) continue;
                    f.SetValue(obj, value);
                }
                if (!f.FieldType.IsValueType && IsSerializableClass(value.GetType())) CreateFields(value, depth + 1);
            }
        }

        static object Create(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (IsSerializableClass(t)) return New(t);
            return null;
        }

        static object New(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Copies what Unity would serialize from one object to another of the same type.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in AllFields(from.GetType()))
            {
                if (IsEngineField(f) ? (f.IsNotSerialized || f.IsLiteral) : !IsSerializedField(f)) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Delegate).IsAssignableFrom(t)) return value;
            if (t.IsArray)
            {
                var source = (Array)value;
                var copy = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.IsValueType)
            {
                if (t.Assembly == s_Engine || !t.IsDefined(typeof(SerializableAttribute), false)) return value;
                var boxed = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(value, boxed, map);
                return boxed;
            }
            if (IsSerializableClass(t) || t.Assembly == s_Engine && t.IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = New(t);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go != null)
            {
                var map = new Dictionary<Object, Object>();
                var pairs = new List<KeyValuePair<Component, Component>>();
                var clone = CloneTree(go, null, map, pairs);
                foreach (var p in pairs) Serialization.CopyFields(p.Key, p.Value, map);
                clone.name = go.name + "(Clone)";
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
                Engine.RefreshHierarchy(clone);
                return map[original];
            }
            Object copy;
            if (original is ScriptableObject)
            {
                var so = (ScriptableObject)Activator.CreateInstance(original.GetType(), true);
                Serialization.CopyFields(original, so, new Dictionary<Object, Object>());
                Engine.Register(so);
                Messages.Send(so, "Awake", null);
                Messages.Send(so, "OnEnable", null);
                copy = so;
            }
            else
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.CopyFields(original, copy, new Dictionary<Object, Object>());
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            var t = go.transform;
            t.m_LocalPosition = source.transform.m_LocalPosition;
            t.m_LocalRotation = source.transform.m_LocalRotation;
            t.m_LocalScale = source.transform.m_LocalScale;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            foreach (var c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in source.transform.m_Children.ToList())
                CloneTree(child.gameObject, t, map, pairs);
            return go;
        }
    }
}
