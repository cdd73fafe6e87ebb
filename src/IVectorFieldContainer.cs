/*
 * A serializable, non-generic IUnifiedContainer form that holds a vector field.
 */
using System;

[Serializable]
public class IVectorFieldContainer : IUnifiedContainer<IVectorField> {
}
