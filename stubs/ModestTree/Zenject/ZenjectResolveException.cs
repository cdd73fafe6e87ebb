// Stand-in of the Zenject container, written for this game: a required binding could not be resolved.
using System;

namespace ModestTree.Zenject
{
    public class ZenjectResolveException : Exception
    {
        public ZenjectResolveException(string message)
            : base(message)
        {
        }
    }
}
