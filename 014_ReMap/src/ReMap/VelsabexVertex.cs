using System;
using VelsabexA=Autodesk.AutoCAD.ApplicationServices;

namespace ReMap
{
  /// <summary>
  /// Vertice
  /// </summary>
  public class VelsabexVertex
  {
    /// <summary>
    /// Nome del vertice
    /// </summary>
    private String m_csName;
    /// <summary>
    /// Quota del vertice
    /// </summary>
    private double m_dQuota;
    /// <summary>
    /// Progressiva del vertice
    /// </summary>
    private double m_dProgressiva;
    /// <summary>
    /// proprietà per la name
    /// </summary>
    public String Name
    {
     get
      {
          return m_csName;
      }
      set
      {
        m_csName = value;
      }
    }
    /// <summary>
    /// proprietà per la Quota
    /// </summary>
    public double Quota
    {
      get
      {
        return m_dQuota;
      }
      set
      {
        m_dQuota = value;
      }
    }
    /// <summary>
    /// Proprietà per la progressiva
    /// </summary>
    public double Progressiva
    {
      get
      {
        return m_dProgressiva;
      }
      set
      {
        m_dProgressiva = value;
      }
    }
    /// <summary>
    /// Costruttore del Vertice
    /// </summary>
    /// <param name="csName"></param>
    /// <param name="dQuota"></param>
    /// <param name="dProgr"></param>
    public VelsabexVertex(String csName, double dQuota, double dProgr)
    {
      m_csName = csName;
      m_dQuota = dQuota;
      m_dProgressiva = dProgr;
    }
    /// <summary>
    /// Restituisce la quota come testo
    /// </summary>
    public String QuotaText
    {
      // Uses the current culture, so the text may use a comma while the setter accepts either
      // separator.
      get
      {
        return m_dQuota.ToString ();
      }
      set
      {
        // Unparsable text sets the value to 0.
        m_dQuota = VelsabexUtil.ConvertToDouble(value);
      }
    }
    /// <summary>
    /// Restituisce la progressiva come testo
    /// </summary>
    public String ProgressivaText
    {
      get
      {
        return m_dProgressiva.ToString ();
      }
      set
      {
        m_dProgressiva = VelsabexUtil.ConvertToDouble (value);
      }
    }
   
  }
}
