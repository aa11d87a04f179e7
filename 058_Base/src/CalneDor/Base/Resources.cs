namespace CalneDor.Base
{
    // The message texts of CalneDor.Base, by the resource classes that the code reads them from.
    // The resource files themselves are not in the repository; these are their plainest form:
    // the keys the code reads, with texts worked out from the names and the format arguments.

    /// <summary>
    /// Messages of the codecs, picture providers and picture data.
    /// </summary>
    internal static class Resources
    {
        // Passed to PluginManager.AddPlugin as the plugin's assembly path: the built-in codecs
        // come from the application's own assembly, which AddPlugin names "default".
        internal const string CODECS_PLUGIN_CATEGORY = "default";
        internal const string CODECS_HASH_FORMAT_UNKNOWN_F1 = "The image format '{0}' is unknown.";
        internal const string CODECS_HASH_CODEC_UNKNOWN_F1 = "The image codec '{0}' is unknown.";
        internal const string CODECS_ADD_DUPLICATED_ID_F1 = "An image format with the id '{0}' is already registered.";
        internal const string CODECS_DECODE_NEXISTING_F1 = "The codec '{0}' cannot decode files.";
        internal const string CODECS_DECODE_FILE_F3 = "The codec '{0}' failed to decode the file '{1}' (format '{2}').";
        internal const string CODECS_DECODE_STREAM_F1 = "The codec '{0}' cannot decode streams.";
        internal const string CODECS_ENCODE_NWRITE_F1 = "The codec '{0}' cannot encode.";
        internal const string CODECS_ENCODE_STREAM_F2 = "The codec '{0}' cannot encode the format '{1}' to a stream.";
        internal const string CODECS_ENCODE_FILE_F3 = "The codec '{0}' failed to encode the file '{1}' (format '{2}').";
        internal const string CODECS_ENCODE_NEXISTING_F1 = "The codec '{0}' cannot encode files.";
        internal const string CODECS_UNSUPPORTED_BITDEPTH_F1 = "The bit depth {0} is not supported for encoding.";
        internal const string Error_PictureDataInvalidBitDepthEnum1 = "The picture data has an invalid bit depth: {0}.";
        internal const string ItemAlreadyContained = "The picture provider already holds an item with index {0} and context '{1}'.";
        internal const string ScaleCannotBeZero = "The scale cannot be zero.";

        internal static class Localized
        {
            internal const string thresholdingMode = "The thresholding mode {0} is not supported.";
        }
    }

    /// <summary>
    /// Messages of the picture data and the image utilities.
    /// </summary>
    internal static class Strings
    {
        internal const string Error_ColorModelNotSupported = "The color model of bit depth {0} is not supported.";
        internal const string Exception_InvalidSource = "The source picture data at location {0} is not valid.";
        internal const string Exception_PictureDataNotYetSupported = "Picture data of bit depth {0} is not supported yet.";
        internal const string UnknownEnumValue = "Unknown value: {0}.";
    }

    /// <summary>
    /// Messages of the precondition checks.
    /// </summary>
    internal static class CalneDorResources
    {
        internal const string ExceptionMessage_NotSupportedDouble = "The GPU device does not support double precision.";
        internal const string ExceptionMessage_UnsupportedBitDepth = "The bit depth {0} is not supported.";
        internal const string ExceptionMessage_UnsupportedColorSpace = "The color space {0} is not supported.";
        internal const string ExceptionMessage_UnsupportedPlanes = "{0} planes are not supported.";
    }

    /// <summary>
    /// Messages of the colors.
    /// </summary>
    internal static class Localize
    {
        internal const string ColorToStringFormat = "{0} [{1}; {2}; {3}]";
        internal const string UnknownValue = "Unknown value: {0}.";
        internal const string UnsignedFloatingPointNotSupportedWith = "Unsigned floating point values are not supported with bit depth {0}.";
    }

    /// <summary>
    /// Messages of the graph algorithms.
    /// </summary>
    internal static class Localization
    {
        internal const string InvalidAlgorithmType = "The max-flow algorithm type {0} is not valid.";
        internal const string ShowProgressAdoptionStage = "Adoption stage";
        internal const string ShowProgressAdoptionStageIteration = "Adoption stage, iteration {0}, node {1}";
        internal const string ShowProgressAugmentationStage = "Augmentation stage";
        internal const string ShowProgressTreeGrowStage = "Tree grow stage";
    }

    /// <summary>
    /// Messages of the picture jobs.
    /// </summary>
    internal static class CoreStrings
    {
        internal const string PreferredResolutionNotSupportedTemplate = "The preferred resolution {0} is not supported.";
        internal const string PreferredSizeNotSupportedTemplate = "The preferred size {0} is not supported.";
    }

    /// <summary>
    /// Messages of the spatial picture operations.
    /// </summary>
    internal static class Res
    {
        internal const string EXP_PictureInvalid = "The picture is not valid.";
        internal const string EXP_PictureResizingFailed = "Resizing the picture failed: {0} ({1})";
        internal const string EXP_PictureResizingFailedNoInfo = "Resizing the picture failed: {0}";
    }

    /// <summary>
    /// Messages of the picture properties.
    /// </summary>
    internal static class Errors
    {
        internal const string PictureDomainIsNotSupported = "The picture domain {0} is not supported.";
    }

    /// <summary>
    /// Messages of the convolution kernels.
    /// </summary>
    internal static class Localizable
    {
        internal const string CViewConvolutionKernelTypeX = "The convolution kernel type {0} is not supported.";
    }

    /// <summary>
    /// Messages of the interpolations.
    /// </summary>
    internal static class Labels
    {
        internal const string CannotHandleInterpType = "The interpolation type {0} cannot be handled.";
    }
}
