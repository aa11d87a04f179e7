/*
 * Plain data holders: one records an input file's name, type label and full path, and the other
 * pairs an output file's path with a data-type tag.
 */
namespace Melbelix.RTK.Processing
{
    public class GnssInputFile
    {
        public string Name { get; set; }

        public string FileType { get; set; }

        public string FullPath { get; set; }
    }

    public class GnssOutputFile
    {
        public enum eDataType
        {
            NONE,
            ANLS,
            ANLZ,
            BASE_OBS,
            BASE_NAV,
            ROVER_OBS,
            ROVER_NAV,
            SLAM
        }
        /// <summary>
        /// A new instance is tagged ANLS rather than NONE until the caller sets DataType.
        /// </summary>
        public eDataType DataType { get; set; } = eDataType.ANLS;
        public string Path { get; set; } = string.Empty;
    }
}
