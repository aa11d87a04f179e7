/*
 * Three enums with explicit consecutive values starting at zero, naming levels of data discard,
 * overlap processing and chroma subsampling.
 */
namespace CalneDor.Base.Pictures
{
    public enum HdpDataDiscardLevels
    {
        NoData = 0,
        FlexBits = 1,
        HighPass = 2,
        HighPassLowPass = 3
    }

    public enum HdpOverlapProcessingLevels
    {
        NoOverlapProcessing = 0,
        OneLevelProcessing = 1,
        TwoLevelProcessing = 2
    }

    /// <summary>
    /// ChromaDiscarded is this enum's zero default.
    /// </summary>
    public enum HdpSubsamplingLevels
    {
        ChromaDiscarded = 0,
        QuarterChroma = 1,
        HalfChroma = 2,
        ChromaPreserved = 3
    }
}
