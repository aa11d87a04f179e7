namespace GlobalMapperDLLWrapper
{
    using System;
    using System.Runtime.InteropServices;
    /// <summary>
    /// P/Invoke declarations for the native Global Mapper interface library; the path is relative,
    /// so it resolves against the process working directory, not this assembly's folder.
    /// </summary>
    public class GlobalMapperDLL
    {
        /// <summary>
        /// File name of the Global Mapper Interface DLL.
        /// </summary>
        const string DLLFileName = ".\\GlobalMapper\\GlobalMapperInterface.dll";

        /// <summary>
        /// Returns the version of the native SDK as an unsigned integer; the packing of that number
        /// is defined by the native library.
        /// </summary>
        [DllImport(DLLFileName, EntryPoint = "GM_GetSDKVersion")]
        public static extern uint GM_GetSDKVersion();

        /// <summary>
        /// Returns a pointer to a native ANSI string owned by the library; marshal it with
        /// Marshal.PtrToStringAnsi and do not free it from managed code.
        /// </summary>
        [DllImport(DLLFileName, CharSet = CharSet.Ansi, EntryPoint = "GM_GetFilterString")]
        public static extern IntPtr GM_GetFilterString();

        /// <summary>
        /// On success aLayer receives an opaque native handle that must later be passed to
        /// GM_CloseLayer; the handle is only meaningful when the returned code is GM_Error_None.
        /// </summary>
        [DllImport(DLLFileName, EntryPoint = "GM_LoadLayer")]
        public static extern GM_Error_t32 GM_LoadLayer(string aFilename,out IntPtr aLayer, GM_LoadFlags_t32 aLoadFlags);

        /// <summary>
        /// Unloads a previously loaded a map layer, releasing all associated resources.
        /// </summary>
        /// <param name="aLayer">Layer to close</param>
        [DllImport(DLLFileName, EntryPoint = "GM_CloseLayer")]
        public static extern GM_Error_t32 GM_CloseLayer(IntPtr aLayer);

        /// <summary>
        /// Draw a previously loaded map layer into a device context within the specified
        /// bounds.
        /// </summary>
        /// <param name="aDC">Device context (DC) in which to draw layer.</param>
        /// <param name="aLayer">Layer to draw, as returned from GM_LoadLayer().</param>
        /// <param name="aWorldBounds">Ground area of layer to show.</param>
        /// <param name="aLeftPixel">Pixel column in device context where area begins.</param>
        /// <param name="aTopPixel">Pixel row in device context where area begins.</param>
        /// <param name="aPixelWidth">Width of area in device context in pixels.</param>
        /// <param name="aPixelHeight">Height of area in device context, in pixels.</param>
        [DllImport(DLLFileName, EntryPoint = "GM_DrawLayer")]
        public static extern GM_Error_t32 GM_DrawLayer(IntPtr aDC, IntPtr aLayer, ref GM_Rectangle_t aWorldBounds, int aLeftPixel, int aTopPixel, int aPixelWidth, int aPixelHeight);

        /// <summary>
        ///Sets projection that should be used for map layers and showing ground coordinates.
        /// </summary>
        /// <param name="aProj">New projection information.</param>
        [DllImport(DLLFileName, EntryPoint = "GM_SetProjection")]
        public static extern GM_Error_t32 GM_SetProjection(ref GM_Projection_t aProj);

        /// <summary>
        /// Returns the elevation in meters at a given location by attempting to
        /// load the currently loaded elevation layer.
        /// </summary>
        /// <param name="aLayer">layer in memory</param>
        /// <param name="aXCoord">X coordinate of location, in X/Y coordinate space of elevation 
        ///     library.</param>
        /// <param name="aYCoord">Y coordinate of location, in X/Y coordinate space of elevation 
        ///     library.</param>
        /// <param name="aElev">Elevation in meters of point.</param>
        [DllImport(DLLFileName, EntryPoint = "GM_GetLocationElevation")]
        public static extern GM_Error_t32 GM_GetLocationElevation(IntPtr aLayer, double aXCoord, double aYCoord, out float aElev);

        /// <summary>
        /// Get information about a loaded map layer. 
        /// </summary>
        /// <param name="aLayer">Layer to get information about</param>
        [DllImport(DLLFileName, EntryPoint = "GM_GetLayerInfo")]
        public static extern IntPtr GM_GetLayerInfo(IntPtr aLayer);

        /// <summary>
        /// Convert 2D ground coordinates to a pixel row/column using the passed
        /// world and pixel bounding rectangles. 
        /// </summary>
        /// <param name="aGroundX">X ground/projected coordinate.</param>
        /// <param name="aGroundY">Y ground/projected coordinate.</param>
        /// <param name="aPixelX">X pixel column coordinate.</param>
        /// <param name="aPixelY">Y pixel row coordinate.</param>
        /// <param name="aWorldBounds">Area in projected coordinate space.</param>
        /// <param name="aPixelRect">Area in pixel coordinate space/dimensions.</param>
        [DllImport(DLLFileName, EntryPoint = "GM_ConvertCoordGroundToPixel")]
        public static extern GM_Error_t32 GM_ConvertCoordGroundToPixel(double aGroundX, double aGroundY, out int aPixelX, out int aPixelY, IntPtr aWorldBounds, IntPtr aPixelRect);

        /// <summary>
        /// Converts a point in pixel coordinates to ground coordinates, using
        /// the passed world and pixel bounding rectangles.
        /// </summary>
        /// <param name="aPixelX">X pixel column coordinate.</param>
        /// <param name="aPixelY">Y pixel row coordinate.</param>
        /// <param name="aGroundX">X ground/projected coordinate.</param>
        /// <param name="aGroundY">Y ground/projected coordinate.</param>
        /// <param name="aWorldBounds">Area in projected coordinate space.</param>
        /// <param name="aPixelRect">Area in projected coordinate space/dimensions.</param> 
        [DllImport(DLLFileName, EntryPoint = "GM_ConvertCoordPixelToGround")]
        public static extern GM_Error_t32 GM_ConvertCoordPixelToGround(int aPixelX, int aPixelY, out double aGroundX, out double aGroundY, IntPtr aWorldBounds, IntPtr aPixelRect);

        /// <summary>
        /// Projects a point from one coordinate system to another, directly computing the forward 
        /// and inverse projection equations.
        /// </summary>
        /// <param name="aXIn">X input coordinate to be projected.</param>
        /// <param name="aYIn">Y input coordinate to be projected.</param>
        /// <param name="aXOut">X output coordinate.</param>
        /// <param name="aYOut">Y output coordinate.</param>
        /// <param name="aProjIn">Input projection coordinate system.</param>
        /// <param name="aProjOut">Output projection coordinate system.</param>
        [DllImport(DLLFileName, EntryPoint = "GM_ProjectPoint")]
        public static extern GM_Error_t32 GM_ProjectPoint(double aXIn, double aYIn, out double aXOut, out double aYOut, ref GM_Projection_t aProjIn, ref GM_Projection_t aProjOut);

        /// <summary>
        /// Export all or part of the specified layer to a file in the specified data format 
        /// and pixel area.
        /// </summary>
        /// <param name="aFilename">Name of output file to create.</param>
        /// <param name="aFormat">Format of file to export.</param>
        /// <param name="aLayer">Layer to export data from.</param>
        /// <param name="aWorldBounds">Ground/projected world area to export.</param>
        /// <param name="aPixelWidth">Width in pixels of exported raster data.</param>
        /// <param name="aPixelHeight">Height in pixels of exported raster data.</param>
        /// <param name="aFlags">Flags indicating level of blending, gridding, and hypsography shading to perform.</param>
        [DllImport(DLLFileName, EntryPoint = "GM_ExportRaster")]
        public static extern GM_Error_t32 GM_ExportRaster(string aFilename, GM_RasterExportFormat_t32 aFormat, IntPtr aLayer, IntPtr aWorldBounds, uint aPixelWidth, uint aPixelHeight, GM_RasterExportFlags_t32 aFlags);

        /// <summary>
        /// Adds companion world file and/or ungrouped TAB file with registration information 
        /// to image. 
        /// </summary>
        /// <param name="aFilename">Name of previously exported file.</param>
        /// <param name="aPixelWidth">Pixel width of raster image. If zero, will attempt to determine from file itself, if possible.</param>
        [DllImport(DLLFileName, EntryPoint = "GM_SetRegistrationInfo")]
        public static extern GM_Error_t32 GM_SetRegistrationInfo(string aFilename, uint aPixelWidth);

        /// <summary>
        /// Passes a registration key string to the native library; calls that need a registered SDK
        /// may otherwise return GM_Error_NotRegistered.
        /// </summary>
        [DllImport(DLLFileName, EntryPoint = "GM_SetRegistryKey")]
        public static extern GM_Error_t32 GM_SetRegistryKey(string aFilename);

        // detailed error codes
        public enum GM_Error_t32
        {
          /// <summary>
          /// Values are implicit and sequential from zero, so member order must match the native
          /// header exactly; inserting or reordering members changes every following code.
          /// </summary>
          GM_Error_None,
          GM_Error_InvalidLayer,
          GM_Error_InvalidParam,
          GM_Error_LoadError,
          GM_Error_MultipleLayers,
          GM_Error_CollarSetup,
          GM_Error_DrawError,
          GM_Error_ExportError,
          GM_Error_NothingToExport,
          GM_Error_InvalidFormat,
          GM_Error_RectifyError,
          GM_Error_NotSupported,
          GM_Error_NotRegistered,
          GM_Error_NoDataAtLocation,
          GM_Error_OutOfMemory,
          GM_Error_Projection,
          GM_Error_NoProjectionSet,
          GM_Error_ViewShedCalc,
          GM_Error_OperationCanceled,
          GM_Error_TerraServerConnect,
          GM_Error_TerraServerBadTheme,
          GM_Error_GenerateContours,
          GM_Error_NotRasterLayer,
          GM_Error_InvalidPackage,
          GM_Error_InvalidFeatureIndex,
          GM_Error_InvalidDrawStyle,
          GM_Error_InvalidSymbolName,
          GM_Error_SymbolAlreadyCreated,
          GM_Error_MissingFile,
          GM_Error_GPSDataNotValid,
          GM_Error_GPSAlreadyTracking,
          GM_Error_VolumeCalcFailed,
          GM_Error_InvalidHoleIndex,
          GM_Error_InvalidMapIndex,
          GM_Error_3DNotOpen,
          GM_Error_3DLibraryNotFound,
          GM_Error_3DLibraryBadInterface,
          GM_Error_3DCreateError,
          GM_Error_3DSetViewError,

          /// <summary>
          /// Numbering continues sequentially after GM_Error_3DSetViewError with no gap, so these
          /// values depend on the count of members above.
          /// </summary>
          GM_Error_NothingFound,
          GM_Error_SearchError,
          GM_Error_LowMemory,
          GM_Error_NotElevationLayer,
          GM_Error_FileAlreadyInCatalog,
          GM_Error_TypeAlreadyExists,
          GM_Error_DatumAlreadyExists,
          GM_Error_UnknownEllipsoid,
          /// <summary>
          /// Pinned explicitly to 65535 so it stays stable regardless of how many sequential codes
          /// precede it.
          /// </summary>
          GM_Error_NotImplemented = 65535
        }

        /// <summary>
        /// Bit flags that may be combined with bitwise OR when calling GM_LoadLayer; each member
        /// occupies a distinct bit.
        /// </summary>
        public enum GM_LoadFlags_t32
        {
          /// <summary>
          /// Suppresses the native progress display while a layer loads.
          /// </summary>
          GM_LoadFlags_HideProgress = 0x1,
          GM_LoadFlags_NoProjPrompt = 0x2,
          GM_LoadFlags_UseDefaultProj = 0x4,
          GM_LoadFlags_HideWarnings = 0x8,
          GM_LoadFlags_HideUnknownPrompt = 0x10,
          GM_LoadFlags_UseDefaultPos = 0x20,
          /// <summary>
          /// 0x40 hides every prompt at once, covering the narrower prompt flags above.
          /// </summary>
          GM_LoadFlags_HideAllPrompts = 0x40
        }

        // Various flags that can be passed to export functions, bitwise-ORd together
        public enum GM_RasterExportFlags_t32
        {
          /// <summary>
          /// Each flag is a single bit, so several outputs such as a world file and a PRJ file can
          /// be requested in one export call.
          /// </summary>
          GM_ExportFlags_GenWorldFile = 0x1,
          GM_ExportFlags_GenPRJFile = 0x2,
          GM_ExportFlags_GenTABFile = 0x4,
          GM_ExportFlags_Grayscale = 0x8,
          GM_ExportFlags_Palette = 0x10,
          GM_ExportFlags_HideProgress = 0x20,
          GM_ExportFlags_JPGinTIFF = 0x40,
          GM_ExportFlags_FillSmallGaps = 0x80,
          GM_ExportFlags_AllowLossy = 0x100,
          GM_ExportFlags_16BitSamples = 0x200,
          GM_ExportFlags_UseLZW = 0x400,
          GM_ExportFlags_NoTransparent = 0x800
        }

        /// <summary>
        /// Implicitly numbered from zero in this order, which must match the native enumeration.
        /// </summary>
        public enum GM_RasterExportFormat_t32
        {
          GM_Export_GeoTIFF,
          GM_Export_JPG,
          GM_Export_PNG,
          GM_Export_Erdas_Imagine,
          GM_Export_BMP,
          GM_Export_ECW,
          /// <summary>
          /// Count of the formats above rather than a format itself; it stays last so its value
          /// equals the number of real formats.
          /// </summary>
          GM_Export_NumRasterFormats
        }
    }
}
