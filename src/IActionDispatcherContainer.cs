/*
 * Non-generic serializable subclass of IUnifiedContainer for IActionDispatcher; callers read its
 * Result, which may be null.
 */
using System;

[Serializable]
public class IActionDispatcherContainer : IUnifiedContainer<IActionDispatcher> {
}
