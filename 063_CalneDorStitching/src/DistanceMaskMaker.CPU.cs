/*
 * Holds one labelled edge as an immutable value: an index plus flags for start, end, closed,
 * horizontal, inner and border. The shared None value uses index -1, which IsUnassigned tests for.
 */
using System;

internal struct LabelEdge {
	public readonly Int32 Index;

	public readonly Boolean IsBorder;
	public readonly Boolean IsInner;

	public readonly Boolean IsStart;
	public readonly Boolean IsEnd;
	public readonly Boolean IsClosed;
	public readonly Boolean IsHorizontal;

	
	public Boolean IsEndpoint {
		// True when exactly one of IsStart and IsEnd is set, so an edge flagged as both counts as
		// no endpoint.
		get { return IsStart ^ IsEnd; }
	}

	public Boolean IsUnassigned { 
		get { return Index == (-1); }
	}

	public static readonly LabelEdge None = new LabelEdge(-1);

	public LabelEdge(Int32 index, Boolean isStart, Boolean isEnd, Boolean isClosed, Boolean isHorizontal, Boolean isInner, Boolean isBorder) 
	{ Index = index; IsStart = isStart; IsEnd = isEnd; IsClosed = isClosed; IsHorizontal = isHorizontal; IsInner = isInner; IsBorder = isBorder; }
	public LabelEdge(Int32 index) 
		: this(index, false, false, false, false, false, false) { }
}
