/*
 * Serializable holder of a receiver source; GetGameInterface reads the receiver through its
 * Result.
 */
using System;

[Serializable]
public class IReceiverContainer : IUnifiedContainer<GameInterfaceSource<IReceiver>> {
}
