// Stand-in of the Zenject container, written for this game: what a resolution is for.
using System;

namespace ModestTree.Zenject
{
    public class InjectContext
    {
        // The contract type being resolved.
        public Type MemberType { get; set; }

        // The type of the object receiving the value; null when resolved directly.
        public Type ParentType { get; set; }

        // The field, property or parameter receiving the value, if any.
        public string MemberName { get; set; }

        // When true, a missing binding yields null instead of an exception.
        public bool Optional { get; set; }
    }
}
