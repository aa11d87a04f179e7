namespace Norrimex
{
  public partial class AnGlobalStationGPS
  {
    /// <summary>
    /// Latitudine in gradi, primi e secondi sessagesimali (12°30'36.00").
    /// </summary>
    public string LatSess
    {
      get { return AnConvertAngle.DegToDms(m_dLatitudine); }
    }

    /// <summary>
    /// Longitudine in gradi, primi e secondi sessagesimali.
    /// </summary>
    public string LongSess
    {
      get { return AnConvertAngle.DegToDms(m_dLongitudine); }
    }
  }
}
