/*
 * Serializable IUnifiedContainer specialisation that holds an IPromiseDispatcher value.
 */
using System;

using UnityEngine;

[Serializable]
public class IPromiseDispatcherContainer : IUnifiedContainer<IPromiseDispatcher> {
}
