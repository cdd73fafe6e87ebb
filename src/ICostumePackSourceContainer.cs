/*
 * A serializable, non-generic IUnifiedContainer form that holds a costume pack source.
 */
using System;

[Serializable]
public class ICostumePackSourceContainer : IUnifiedContainer<ICostumePackSource> {
}
