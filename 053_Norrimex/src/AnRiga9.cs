/*
 * Holds the fields of one row as strings. PrecLin defaults to "10", PrecAng defaults to "100", and
 * everything else starts empty. SetRiga9 replaces all fields at once but keeps the current
 * precisions when the new ones are null or empty. SetTipologia sets only the two update-type
 * fields from an AnData. AnRiga9Dlg reads the properties and writes back through SetRiga9.
 */
using System;

namespace Norrimex
{
  public class AnRiga9
  {
    private string m_csQuota = "";
    private string m_csPrecLin = "10";
    private string m_csPrecAng = "100";
    private string m_csEstMedia = "";
    private string m_csVersion = "";
    private string m_csTipoAgg = "";
    private string m_csTipoAttoAgg = "";
    private string m_csNote = "";

    public string Quota
    {
      get
      {
        return m_csQuota;
      }

      set
      {
        m_csQuota = value;
      }
    }

    public string PrecLin
    {
      get
      {
        return m_csPrecLin;
      }

      set
      {
        m_csPrecLin = value;
      }
    }

    public string PrecAng
    {
      get
      {
        return m_csPrecAng;
      }

      set
      {
        m_csPrecAng = value;
      }
    }

    public string EstMedia
    {
      get
      {
        return m_csEstMedia;
      }

      set
      {
        m_csEstMedia = value;
      }
    }

    public string Version
    {
      get
      {
        return m_csVersion;
      }

      set
      {
        m_csVersion = value;
      }
    }

    public string TipoAgg
    {
      get
      {
        return m_csTipoAgg;
      }

      set
      {
        m_csTipoAgg = value;
      }
    }

    public string TipoAttoAgg
    {
      get
      {
        return m_csTipoAttoAgg;
      }

      set
      {
        m_csTipoAttoAgg = value;
      }
    }

    public string Note
    {
      get
      {
        return m_csNote;
      }

      set
      {
        m_csNote = value;
      }
    }

    public AnRiga9()
    {
      m_csQuota = "";
      m_csPrecLin = "10";
      m_csPrecAng = "100";
      m_csEstMedia = "";
      m_csVersion = "";
      m_csTipoAgg = "";
      m_csTipoAttoAgg = "";
      m_csNote = "";
    }

    /// <summary>
    /// Empty precision arguments leave the initializer defaults "10" and "100" in place, because
    /// SetRiga9 skips them.
    /// </summary>
    public AnRiga9(string csQuota, string csPrecLin, string csPrecAng,
                    string csEstMedia, string csVer, string csTipoAgg,
                    string csTipoAttoAgg, string csNote)
    {
      SetRiga9(csQuota, csPrecLin, csPrecAng,
                    csEstMedia, csVer, csTipoAgg,
                    csTipoAttoAgg, csNote);
    }

    /// <summary>
    /// Quota, average extension, version, both types and note are copied even when null or empty,
    /// unlike the two precisions.
    /// </summary>
    public void SetRiga9(string csQuota, string csPrecLin, string csPrecAng,
                    string csEstMedia, string csVer, string csTipoAgg,
                    string csTipoAttoAgg, string csNote)
    {
      m_csQuota = csQuota;

      if(!string.IsNullOrEmpty(csPrecLin))
        m_csPrecLin = csPrecLin;

      if(!string.IsNullOrEmpty(csPrecAng))
        m_csPrecAng = csPrecAng;

      m_csEstMedia = csEstMedia;
      m_csVersion = csVer;
      m_csTipoAgg = csTipoAgg;
      m_csTipoAttoAgg = csTipoAttoAgg;
      m_csNote = csNote;
    }

    /// <summary>
    /// A Value2 of "P9" marks an update type: its Value becomes TipoAgg and the act type is
    /// cleared. Any other entry counts as an act type. For example, Name "X" with Value "1302"
    /// gives TipoAttoAgg "DettaglioTipoAgg=X" and TipoAgg "13". The 16 prefix is tested first, and
    /// other values stay whole.
    /// </summary>
    public void SetTipologia(AnData cTipologia)
    {
      if(cTipologia.Value2.ToString() == "P9")
      {
        m_csTipoAgg = cTipologia.Value.ToString();
        m_csTipoAttoAgg = "";
      }
      else
      {
        m_csTipoAttoAgg = "DettaglioTipoAgg=" + cTipologia.Name.ToString();
        m_csTipoAgg = cTipologia.Value.ToString();

        if(m_csTipoAgg.StartsWith("16"))
          m_csTipoAgg = "16";
        else if(m_csTipoAgg.StartsWith("13"))
          m_csTipoAgg = "13";
      }
    }

  }
}
