/*
 * A serializable, non-generic IUnifiedContainer form that holds a world zone source.
 */
using System;

[Serializable]
public class IWorldZoneSourceContainer : IUnifiedContainer<IWorldZoneSource> {
}
