/*
 * Plain data types built from linked nodes: double-precision points and rectangles, edges carrying
 * several next and previous links, intersection records, and singly linked lists of local minima
 * and Y values.
 */
namespace Clipper
{
	public class TDoublePoint {
		public TDoublePoint(double _X, double _Y) {X = _X; Y = _Y;}
		public double X {get; set;}
		public double Y {get; set;}
	}
	
	public class TDoubleRect 
    {
        /// <summary>
        /// Stores the four sides as given; nothing checks that left is at most right or that top
        /// and bottom are ordered.
        /// </summary>
        public TDoubleRect(double _left, double _top, double _right, double _bottom) {left = _left; top = _top; right = _right; bottom = _bottom; }
		public double left {get; set;}
		public double top {get; set;}
		public double right {get; set;}
		public double bottom {get; set;}
	}
	
	/// <summary>
	/// One edge keeps bottom and top coordinates, a dx value and winding counts. Its separate link
	/// pairs let the same edge sit in several lists at once.
	/// </summary>
	internal class TEdge {
		internal double x, y;
		internal double xbot, ybot, xtop, ytop; 
		internal double dx, tmpX;
		internal bool nextAtTop;
		internal TPolyType polyType;
		internal TEdgeSide side;                 
		internal int windDelta;
		internal int windCnt;
		internal int windCnt2;
		internal int outIdx;
		internal TEdge next;  
        internal TEdge prev;
		internal TEdge nextInLML;
		internal TEdge nextInAEL;
		internal TEdge prevInAEL;
		internal TEdge nextInSEL;
		internal TEdge prevInSEL;
	};
	
	internal class TIntersectNode {
		internal TEdge edge1, edge2;
		internal TDoublePoint pt;
		internal TIntersectNode next;
        internal TIntersectNode prev;
	};

	/// <summary>
	/// Nodes chained through nextLm, each holding a Y value and a left and right bound edge.
	/// </summary>
	internal class TLocalMinima
	{
		internal double Y;
		internal TEdge leftBound;
		internal TEdge rightBound; 
		internal TLocalMinima nextLm;
	};
	
	internal class TScanbeam
	{
		internal double Y;
		internal TScanbeam nextSb;
	};
	/// <summary>
	/// Doubly linked point node, with a three-state hole marker per point.
	/// </summary>
	internal class TPolyPt
	{
		internal TDoublePoint pt;
		internal TPolyPt next;
		internal TPolyPt prev;
        internal TTriState isHole;
	};
	
}
