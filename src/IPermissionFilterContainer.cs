/*
 * A serializable, non-generic IUnifiedContainer form that holds a permission filter.
 */
using System;

[Serializable]
public class IPermissionFilterContainer : IUnifiedContainer<IPermissionFilter> {
}
