/*
 * Names where one image of a pair lies against the other: diagonal, horizontal or vertical, each
 * with or without a side, or Unknown.
 */
using CalneDor.Base;

using MathNet.Numerics.LinearAlgebra.Double;

namespace CalneDor.Stitching
{
    public enum PairDirection
    {
        Diagonal, DiagonalBottomLeft, DiagonalBottomRight, DiagonalTopLeft, DiagonalTopRight,
        Horizontal, HorizontalLeft, HorizontalRight,
        Unknown,
        Vertical, VerticalBottom, VerticalTop
    };
}
