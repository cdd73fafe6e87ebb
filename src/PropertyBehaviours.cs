/*
 * Inspector attributes that only store their constructor arguments in readonly fields.
 * PlayerBehaviour applies ImplementsInterface to FlingHandler and LimitCurve with ranges 0 to 1 to
 * its fling scaling curve.
 */
using System;
using UnityEngine;

public class ExpandObjectAttribute : PropertyAttribute
{
}

public class GenericDispatcherAttribute : PropertyAttribute
{
    public readonly Type DispatchType;
    public GenericDispatcherAttribute( Type t )
    {
        DispatchType = t;
    }
}

public class ImplementsInterfaceAttribute : PropertyAttribute
{
    public readonly Type type;

    public ImplementsInterfaceAttribute( Type t )
    {
        type = t;
    }
}

public class LimitAnimParameter : PropertyAttribute
{
    public readonly LimitAnimParameterType Type;
    public LimitAnimParameter( LimitAnimParameterType type )
    {
        Type = type;
    }
}

public class LimitCurve : PropertyAttribute
{
    public readonly float minTime;
    public readonly float maxTime;
    public readonly float minValue;
    public readonly float maxValue;

    public LimitCurve( float minTime, float maxTime, float minValue, float maxValue )
    {
        this.minTime = minTime;
        this.maxTime = maxTime;
        this.minValue = minValue;
        this.maxValue = maxValue;
    }

    public static LimitCurve unit
    {
        // Returns a new instance on each read, with time and value both limited to 0 to 1.
        get { return new LimitCurve( 0f, 1f, 0f, 1f ); }
    }
}
