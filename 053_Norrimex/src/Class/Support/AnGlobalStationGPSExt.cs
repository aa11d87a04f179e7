/*
 * Extends AnGlobalStationGPS with a settable selection flag and builds the base with an empty
 * string.
 */
using Norrimex.Class.Utility;
using CalsaVo;

namespace Norrimex.Class.Support
{
  public class AnGlobalStationGPSExt : AnGlobalStationGPS
  {
    /// <summary>
    /// Risulta selezionato
    /// </summary>
    public bool IsChecked { get; set; }

    public AnGlobalStationGPSExt() : base(string.Empty) { }
  }
}
