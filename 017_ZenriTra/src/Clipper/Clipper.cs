/*
 * Enums for the clipper: clip operation, polygon role, fill rule, and internal direction,
 * three-state and edge-side flags.
 */
namespace Clipper {
  internal enum TDirection { dRightToLeft, dLeftToRight };
  public enum TClipType { ctIntersection, ctUnion, ctDifference, ctXor };
  public enum TPolyType { ptSubject, ptClip };
  public enum TPolyFillType { pftEvenOdd, pftNonZero };
  internal enum TTriState { sFalse, sTrue, sUndefined };
  internal enum TEdgeSide { esLeft, esRight };
}
