/*
 * A serializable, non-generic IUnifiedContainer form that holds a fling handler.
 */
using System;

[Serializable]
public class IFlingHandlerContainer : IUnifiedContainer<IFlingHandler> {
}
