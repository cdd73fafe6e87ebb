/*
 * Stores the builder, length, offset and depth last used by a LineStampGenerator. UpdateInfo
 * copies any differing value in and returns true when at least one differed.
 */
using UnityEngine;

public class LineStampGeneratorInfo : Regenerator<LineStampGenerator>
{
    public Object Builder;
	public float Depth;
	public float Length = 1.0f;
	public float Offset = -0.5f;
    public override bool UpdateInfo(LineStampGenerator host)
    {
        bool rebuild = false;
	    this.CompareReferenceEquals(ref Builder, host.builder, ref rebuild);
        this.CompareFloat(ref Length, host.length, ref rebuild);
        this.CompareFloat(ref Offset, host.offset, ref rebuild);
        this.CompareFloat(ref Depth, host.Depth, ref rebuild);
        if (rebuild)
            return true;
        return false;
    }
}
