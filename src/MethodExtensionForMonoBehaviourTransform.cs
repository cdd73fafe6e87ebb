/*
 * Extension helpers for Unity components that fetch or create components, restart coroutines by
 * name and attach consumers already subscribed to dispatcher containers. They also find the
 * nearest Collider2D on an object or its ancestors and put a PhysicsZoneHandler on it.
 */
using System;
using UnityEngine;

public static class MethodExtensionForMonoBehaviourTransform
{
    public static T GetOrAddComponent<T>(this UnityEngine.Component child) where T : Component {
        T retComp = child.GetComponent<T>();
        if(retComp == null) {
            retComp = child.gameObject.AddComponent<T>();
        }
        return retComp;
    }

    /// <summary>
    /// Only the cached reference is checked, and the GameObject's components are not searched. When
    /// the reference is null, a new component is added and stored back through ref so later calls
    /// reuse it.
    /// </summary>
    public static T GetOrAddComponentReference<T>(this UnityEngine.Component child, ref T reference) where T : Component {
        T retComp = reference;
        if (retComp == null) {
            retComp = child.gameObject.AddComponent<T> ();
            reference = retComp;
        }
        return retComp;
    }

    /// <summary>
    /// Stopping by name first cancels a running instance, so the coroutine restarts instead of
    /// running twice in parallel.
    /// </summary>
    public static void RescheduleCoroutine(this UnityEngine.MonoBehaviour child, string methodName) {
        child.StopCoroutine (methodName);
        child.StartCoroutine (methodName);
    }

    public static void RescheduleCoroutine(this UnityEngine.MonoBehaviour child, string methodName, object value) {
        child.StopCoroutine (methodName);
        child.StartCoroutine (methodName, value);
    }

    public static ActionConsumer AddConsumerListeningToAll(this UnityEngine.MonoBehaviour c, System.Collections.Generic.IEnumerable<IActionDispatcherContainer> ListenTo) {
        ActionConsumer retCon = c.gameObject.AddComponent<ActionConsumer> ();
        retCon.ListenToAll (ListenTo);
        return retCon;
    }

    public static PlayerActionConsumer AddConsumerListeningToAll(this UnityEngine.MonoBehaviour c, System.Collections.Generic.IEnumerable<IPlayerActionDispatcherContainer> ListenTo) {
        PlayerActionConsumer retCon = c.gameObject.AddComponent<PlayerActionConsumer> ();
        retCon.ListenToAll (ListenTo);
        return retCon;
    }

    public static BooleanConsumer AddConsumerListeningToAll(this UnityEngine.MonoBehaviour c, System.Collections.Generic.IEnumerable<IBooleanDispatcherContainer> ListenTo) {
        BooleanConsumer retCon = c.gameObject.AddComponent<BooleanConsumer> ();
        retCon.ListenToAll (ListenTo);
        return retCon;
    }

    public static PhysicsZoneHandler GetOrAddPhysicsZoneHandler(this Component c, bool optional = false) {
        Transform transform = c.transform;
        var collider = transform.gameObject.GetComponent(typeof(Collider2D)) as Collider2D;
        // Walks up the hierarchy until a Collider2D is found or the root is passed. For example,
        // with no collider on c but one on its parent, the handler goes on the parent's
        // GameObject.
        while(transform != null && (collider == null)) {
            collider = transform.gameObject.GetComponent(typeof(Collider2D)) as Collider2D;
            transform = transform.parent;
        }
        if(collider != null) {
            return GetOrAddComponent<PhysicsZoneHandler>(collider);
        } else if(!optional) {
            throw new ArgumentException("No Collider2D exists on this game object or any of its parents");
        }
        return null;
    }
}
