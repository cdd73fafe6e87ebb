/*
 * Serializable holder of an angle source; GetGameInterface reads the angle through its Result.
 */
using System;

[Serializable]
public class IAngleSourceContainer : IUnifiedContainer<GameInterfaceSource<IAngle>> {
}
