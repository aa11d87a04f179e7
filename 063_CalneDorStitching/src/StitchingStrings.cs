// The message, debug-path and XML-name tables that the stitching code reads by name. The texts
// are worked out from the names and the format arguments at their call sites.
using System;
using CalneDor.Base.Pictures;

namespace CalneDor.Stitching
{
	/// <summary>Messages and debug file names of the stitching jobs.</summary>
	internal static class Resources
	{
		public const string Warning_NoFeaturesFound = "No features were found.";
		public const string msgJobHasFailed = "The job has failed.";
		public const string DiagnosticsInvalidMaskMakerType = "Invalid mask maker type: {0}.";
		public const string GlobalTransformEstimationFailedFormat = "The global transform estimation failed: {0}.";
		public const string MaskFeatureFilterMaskNotFoundFormat = "{0}: the mask picture was not found.";
		public const string TransformEstimatorTypeNotSupportedFormat = "The transform estimator type is not supported: {0}.";
		public const string extensionBmp = CommonImageFormats.Bmp;
		public const string filenameImage1 = "{0}SeamImage1-{1}-{2}.bmp";
		public const string filenameImage2 = "{0}SeamImage2-{1}-{2}.bmp";
		public const string filenameImageMask1 = "{0}SeamMask1-{1}-{2}.bmp";
		public const string filenameImageMask2 = "{0}SeamMask2-{1}-{2}.bmp";
		public const string filenameImageMask3 = "{0}SeamMask3-{1}-{2}.bmp";
		public const string filenameImageMask4 = "{0}SeamMask4-{1}-{2}.bmp";
	}

	/// <summary>Names of the XML elements of the workflow data objects.</summary>
	internal static class DataObjectResources
	{
		public const string ElementBitDepth = "BitDepth";
		public const string ElementCameraMatrixInfo = "CameraMatrixInfo";
		public const string ElementCanvasSize = "CanvasSize";
		public const string ElementFocalLength = "FocalLength";
		public const string ElementFov = "Fov";
		public const string ElementFovSize = "FovSize";
		public const string ElementProjectionInfo = "ProjectionInfo";
		public const string ElementRotation = "Rotation";
		public const string ElementSourceCameraMatrixInfo = "SourceCameraMatrixInfo";
		public const string ElementSourceFov = "SourceFov";
		public const string ElementSourceLensDistortionType = "SourceLensDistortionType";
		public const string ElementSourceProjectionInfo = "SourceProjectionInfo";
		public const string ElementTargetFocalLength = "TargetFocalLength";
		public const string ElementTargetFovSize = "TargetFovSize";
		public const string ElementTargetProjectionInfo = "TargetProjectionInfo";
		public const string ElementTransformInfo = "TransformInfo";
	}

	/// <summary>Picture names and debug file patterns of the renderers.</summary>
	internal static class CalneDorResources
	{
		public const string _PictureMask = "Mask";
		public const string _PicturePattern = "{0}Picture{1}.png";
		public const string _PicturePatternUnit = "{0}PictureUnit{1}.png";
		public const string _PicturePlanesPattern = "{0}PicturePlanes{1}.png";
		public const string _PicturePlaneSuffix = CommonImageFormats.Png;
		public const string _PictureSummaryPattern = "Summary";
	}

	/// <summary>Debug file patterns of the mask makers: {0} the debug folder, {1} the node index.</summary>
	internal static class DebugMessages
	{
		public const string ImageDebugPath_S_I = "{0}Image{1}.png";
		public const string ImageMaskDebugPath_S_I = "{0}ImageMask{1}.png";
		public const string ImagePostDebugPath_S_I = "{0}ImagePost{1}.png";
		public const string ImagePreDebugPath_S_I = "{0}ImagePre{1}.png";
		public const string LabelMaskDebugPath_S_I = "{0}LabelMask{1}.png";
		public const string SegmentsDebugPath_S_I = "{0}Segments{1}.png";
	}

	internal static class Messages
	{
		public const string InternalError = "Internal error: unexpected value {0}.";
	}

	internal static class ExceptionMessages
	{
		public const string UnknownRecognizerType = "Unknown recognizer type: {0}.";
		public const string UnsupportedValue_I = "Unsupported value: {0}.";
	}

	internal static class ErrorMessages
	{
		public const string ParametersIncorrect = "The parameters are incorrect (version {0}, expected {1}).";
	}

	internal static class StitchingResources
	{
		public const string ExceptionNotYetImplemented = "Not yet implemented.";
		public const string ExceptionUnsupportedConstructorRenderer = "The renderer does not support this mode: {0}.";
	}

	internal static class StitchingLocalizableStrings
	{
		public const string XmlName = Exposure.XmlName;
		public const string UnrecognizedPhotometricErrorMetricExceptionMessage = "Unrecognized photometric error metric: {0}.";
	}

	/// <summary>
	/// The stitching part's named strings; numbered strings come from the base string table.
	/// </summary>
	internal static class ResourceStrings
	{
		public const string ErrorUnsupportedGridOrientation = "Unsupported grid orientation: {0}.";
		public const string Recognizer_BaseEstimatorType_not_recognized = "The estimator type is not recognized: {0}.";
		public const string Recognizer_Format_Correspondences = "Correspondences{0}-{1}-{2}.png";
		public const string Recognizer_Format_Edges = "Edges{0}.png";
		public const string SensorSizeToString = "{0}: {1} x {2} {3}";
		public const string State_SensorSizeEmpty = "The sensor size is empty.";

		public static string GetString(int id)
		{
			return global::ResourceStrings.GetString(id);
		}
	}

	/// <summary>
	/// The numbered string table; its strings are kept hidden and read through the base string
	/// table.
	/// </summary>
	internal static class StringTable
	{
		public static string GetString(int id)
		{
			return global::ResourceStrings.GetString(id);
		}
	}

	/// <summary>Suffixes of the correspondence debug pictures before and after RANSAC.</summary>
	internal static class Native
	{
		public const string RANSAC_STARTING = "RansacStart";
		public const string RANSAC_ENDING = "RansacEnd";
	}

	/// <summary>Constants shared by the projections.</summary>
	public static class Stitching
	{
		public const double Pi = Math.PI;
		public const double HalfPi = Math.PI / 2.0;
	}
}

namespace CalneDor.Stitching
{
	/// <summary>Messages of the mosaic parts and the segment-cut debug file patterns.</summary>
	internal static class Strings
	{
		public const string Error = "The mask could not be computed.";
		public const string ImageFormatPng = CalneDor.Base.Pictures.CommonImageFormats.Png;
		public const string BitDepthNotSupported = "Bit depth is not supported: {0}.";
		public const string PlanesNotSupported = "Number of planes is not supported: {0}.";
		public const string DebugPathSegmentCutImage = "{0}SegmentCutImage{1}-{2}.png";
		public const string DebugPathSegmentCutCanvas = "{0}SegmentCutCanvas{1}-{2}.png";
		public const string DebugPathSegmentCutOverlapMask = "{0}SegmentCutOverlapMask{1}-{2}.png";
		public const string DebugPathSegmentCutCompound = "{0}SegmentCutCompound{1}-{2}.png";
		public const string DebugPathSegmentCutEdgeMap = "{0}SegmentCutEdgeMap{1}-{2}.png";
		public const string DebugPathSegmentCutOriginalImage = "{0}SegmentCutOriginal{1}-{2}.png";
		public const string DebugPathSegmentCutSegmentedImage = "{0}SegmentCutSegmented{1}-{2}.png";
		public const string DebugPathSegmentCutLabelsText = "Labels";
		public const string DebugPathSegmentCutFilledLabelsText = "FilledLabels";
		public const string DebugPathSegmentCutLabelText = "{0}SegmentCutLabels{1}-{2}-{3}.png";
	}
}

namespace CalneDor.Strings
{
	/// <summary>Messages of the path finders and local estimators.</summary>
	internal static class Strings
	{
		public const string Mosaic_UnknownPathType = "Unknown path type: {0}.";
		public const string Mosaic_UnknownErrorMetric = "Unknown error metric: {0}.";
	}
}
