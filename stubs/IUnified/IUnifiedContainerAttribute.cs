// Stand-in of the IUnified asset: marks a container field for the inspector; nothing reads it at run time.
using System;

[AttributeUsage(AttributeTargets.Field)]
public class IUnifiedContainerAttribute : Attribute
{
}

namespace k2
{
    [AttributeUsage(AttributeTargets.Field)]
    public class IUnifiedContainerAttribute : Attribute
    {
    }
}
