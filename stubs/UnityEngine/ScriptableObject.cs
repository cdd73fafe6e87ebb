// Stand-in of the Unity engine: only what the game's code uses.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.CreateFields(instance);
            Engine.Register(instance);
            Messages.Send(instance, "Awake", null);
            Messages.Send(instance, "OnEnable", null);
            return instance;
        }
    }
}
