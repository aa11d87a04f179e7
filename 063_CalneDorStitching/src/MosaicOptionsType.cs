
/*
 * Names the two kinds of mosaic options, Direct and Feature.
 */
namespace CalneDor.Stitching
{
    public enum MosaicOptionsType
    {
        Direct,
        Feature
    };
}
