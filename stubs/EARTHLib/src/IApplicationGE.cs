// Plain stand-in for the Google Earth COM type library (EARTHLib): the members 017_ZenriTra's Google Earth
// import reads, written from its callers. No Google Earth instance can be had here, so nothing implements it.
namespace EARTHLib
{
    /// <summary>
    /// The running Google Earth application.
    /// </summary>
    public interface IApplicationGE
    {
        /// <summary>Percent of the view's data streamed so far (0-100).</summary>
        int StreamingProgressPercentage { get; }

        /// <summary>Vertical exaggeration of the terrain.</summary>
        double ElevationExaggeration { get; set; }

        /// <summary>Handle of the render window.</summary>
        int GetRenderHwnd();

        /// <summary>Point of the terrain under the normalised screen position (-1..1 on each axis).</summary>
        PointOnTerrainGE GetPointOnTerrainFromScreenCoords(double screen_x, double screen_y);

        /// <summary>Saves the current view as an image file.</summary>
        void SaveScreenShot(string fileName, int quality);
    }

    /// <summary>
    /// A point of the terrain, in degrees and metres.
    /// </summary>
    public interface PointOnTerrainGE
    {
        double Latitude { get; }
        double Longitude { get; }
        double Altitude { get; }
    }
}
