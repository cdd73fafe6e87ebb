// Stand-in of the Zenject container, written for this game: marks a member the container fills only if it can.
using System;

namespace ModestTree.Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectOptionalAttribute : Attribute
    {
    }
}
