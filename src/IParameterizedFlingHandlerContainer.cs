/*
 * A serializable IUnifiedContainer that holds a parameterized fling handler, with no type
 * parameter.
 */
using System;

[Serializable]
public class IParameterizedFlingHandlerContainer : IUnifiedContainer<IParameterizedFlingHandler> {
}
