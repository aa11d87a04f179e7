using System.Collections.Generic;
using Melbelix.RTK.Processing;

namespace Melbelix.RTK.Models
{
    /// <summary>
    /// What one processing run produced: every output file with its kind (solution .anls, RINEX,
    /// SLAM base data...).
    /// </summary>
    public class GnssResult
    {
        public List<GnssOutputFile> OutputFiles { get; set; } = new List<GnssOutputFile>();
    }
}
