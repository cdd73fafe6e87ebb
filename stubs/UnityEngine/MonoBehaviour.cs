// Stand-in of the Unity engine: only what the game's code uses.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Messages.Find(GetType(), methodName);
            // This stub throws when no method has the name. Unity only logs this message as an
            // error and does not throw.
            if (method == null)
                throw new ArgumentException("Coroutine '" + methodName + "' couldn't be started!");
            var args = method.GetParameters().Length == 0 ? null : new[] { value };
            var routine = (IEnumerator)method.Invoke(this, args);
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
