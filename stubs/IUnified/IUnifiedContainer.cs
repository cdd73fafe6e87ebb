// Stand-in of the IUnified asset: a serializable reference to an object that implements an interface.
using System;
using UnityEngine;

[Serializable]
public class IUnifiedContainer<TResult> where TResult : class
{
    // Unity serializes only object references, so the result is kept as one; Instantiate copies it.
    [SerializeField]
    UnityEngine.Object ObjectField;

    // A destroyed object reads as null, as Unity's serialized references do.
    public TResult Result
    {
        get { return ObjectField != null ? ObjectField as TResult : null; }
        set { ObjectField = value as UnityEngine.Object; }
    }
}
