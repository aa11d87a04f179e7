/*
 * Names the projection surfaces a mosaic can use, plus Custom and Empty.
 */
namespace CalneDor.Stitching
{
    public enum ProjectionType
    {
        Custom,
        Cylindrical,
        Empty,
        Fisheye,
        Planar,
        Spherical,
        Stereographic
    };
}
