/*
 * Holds a named point with latitude and longitude kept both as text and as doubles, plus a local
 * AutoCAD position. Every constructor except the empty one routes through one of two Create
 * overloads, which fill the text and numeric fields together.
 */
using Autodesk.AutoCAD.Geometry;
using System;

namespace ReMap
{
  public class PF
  {
    public string m_csPFName;

    public string m_csLatitude;
    public string m_csLongitude;
    public double m_dLat;
    public double m_dLong;
    public Point3d m_cPositionLocal;

    public static string GetPFName(string csPF, string csFoglio, string csAlleg, string csCod)
    {
      // For example, ("12", "3", "A", "X1") gives "PF12/3A/X1". An empty PF number drops the
      // prefix and gives "/3A/X1".
      string name = !String.IsNullOrEmpty(csPF) ? "PF" + csPF : "";
      return name + "/" + csFoglio + csAlleg + "/" + csCod;
    }

    public PF()
    {
    }

    public PF(string csLat, string csLong, string csNamePf)
    {
      Create(csLat, csLong, csNamePf);
    }

    public PF(string csLat, string csLong)
    {
      // With no name given, the raw latitude and longitude strings are embedded in a default name.
      Create(csLat, csLong, "pf on Lat: " + csLat + " ; Long: " + csLong);
    }

    public PF(double dLat, double dLong, string csNamePf)
    {
      Create(dLat, dLong, csNamePf);
    }

    private void Create(string csLat, string csLong, string csNamePf)
    {
      m_csLatitude = csLat;
      m_csLongitude = csLong;
      // The text is kept as given, and the doubles are parsed from it.
      m_dLat = AnpUtil.ConvertToDouble(csLat);
      m_dLong = AnpUtil.ConvertToDouble(csLong);
      m_csPFName = csNamePf;
    }

    private void Create(double dLat, double dLong, string csNamePf)
    {
      // ToString uses the current culture, so the stored text may use a comma decimal separator.
      // Because this text is never empty, HasLatELong is always true after this overload.
      m_csLatitude = dLat.ToString();
      m_csLongitude = dLong.ToString();
      m_dLat = dLat;
      m_dLong = dLong;
      m_csPFName = csNamePf;
    }

    public bool HasLatELong()
    {
      // Returns true only when both strings are non-empty.
      if (!String.IsNullOrEmpty(m_csLatitude) && !String.IsNullOrEmpty(m_csLongitude))
        return true;

      return false;
    }
  }
}
