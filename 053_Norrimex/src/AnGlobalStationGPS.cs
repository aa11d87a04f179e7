/*
 * Holds the data of one GPS station or point: name, comment, antenna height, base vertex X/Y/Z,
 * session start and end, frequency, baseline and DOP settings, RMS, geographic position and six
 * covariance terms. Constructors fill it from a name alone, from a name, comment, antenna height
 * and vertex with a list of base points, from a linked point object, or by copying another
 * station. SetRiga6 and GetRiga6 turn a five-field text record into the frequency, baseline and
 * DOP values and back. SetPointGps loads a measured point with its DOP text, and ToString writes
 * the main values as one '|'-separated line.
 */
using System;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Norrimex;
using System.Collections.ObjectModel;
using System.Windows;

using Autodesk.AutoCAD.EditorInput;
using System.Windows.Threading;
using AnJobs;

namespace Norrimex
{
  public partial class AnGlobalStationGPS
  {
    string m_csName;
    string m_csCommento;
    double m_dHAntenna;
    double m_dVertexBX;
    double m_dVertexBY;
    double m_dVertexBZ;

    string m_csDataInizio;
    string m_csDataFine;
    bool m_bIsBaseline;
    bool m_bIsMonoFreq;
    bool m_bIsGDOP;
    /// <summary>
    /// DOP value kept when SetRiga6 finds no single 'name=value' pair; SetPointGps sets 0 in that
    /// case instead.
    /// </summary>
    int m_nValueDOP = 3;

    double m_dRMS;
    /// <summary>
    /// Starts empty rather than null and is only replaced when a comment carries exactly one '@'.
    /// </summary>
    string m_csType = "";
    double m_dLatitudine;
    double m_dLongitudine;
    double m_dAltitudine;
    double m_dCovarianceXX;
    double m_dCovarianceXY;
    double m_dCovarianceXZ;
    double m_dCovarianceYY;
    double m_dCovarianceYZ;
    double m_dCovarianceZZ;
    bool m_bIsSelected;
    /// <summary>
    /// Each instance starts with its own empty list; the seven-argument constructor and the
    /// PointsList setter put the caller's collection in its place, so both sides then see the same
    /// items.
    /// </summary>
    ObservableCollection<AnGlobalStationGPS> m_cPointsList = new ObservableCollection<AnGlobalStationGPS>();
    AnObject m_cPointGps;

    public string Name
    {
      set { m_csName = value; }
      get { return m_csName; }
    }
    public string Commento
    {
      set { m_csCommento = value; }
      get { return m_csCommento; }
    }
    public double HAntenna
    {
      set { m_dHAntenna = value; }
      get { return m_dHAntenna; }
    }
    public double VertexBX
    {
      set { m_dVertexBX = value; }
      get { return m_dVertexBX; }
    }
    public double VertexBY
    {
      set { m_dVertexBY = value; }
      get { return m_dVertexBY; }
    }
    public double VertexBZ
    {
      set { m_dVertexBZ = value; }
      get { return m_dVertexBZ; }
    }

    public string DataInizio
    {
      set { m_csDataInizio = value; }
      get { return m_csDataInizio; }
    }
    public string DataFine
    {
      set { m_csDataFine = value; }
      get { return m_csDataFine; }
    }
    public bool IsBaseline
    {
      set { m_bIsBaseline = value; }
      get { return m_bIsBaseline; }
    }
    public bool IsMonoFreq
    {
      set { m_bIsMonoFreq = value; }
      get { return m_bIsMonoFreq; }
    }
    public bool IsGDOP
    {
      set { m_bIsGDOP = value; }
      get { return m_bIsGDOP; }
    }
    public int ValueDOP
    {
      set { m_nValueDOP = value; }
      get { return m_nValueDOP; }
    }
    public double RMS
    {
      set { m_dRMS = value; }
      get { return m_dRMS; }
    }
    public string Tipologia
    {
      set { m_csType = value; }
      get { return m_csType; }
    }
    public double Latitudine
    {
      set { m_dLatitudine = value; }
      get { return m_dLatitudine; }
    }
    public double Longitudine
    {
      set { m_dLongitudine = value; }
      get { return m_dLongitudine; }
    }
    public double Altitudine
    {
      set { m_dAltitudine = value; }
      get { return m_dAltitudine; }
    }
    public double CovarianceXX
    {
      set { m_dCovarianceXX = value; }
      get { return m_dCovarianceXX; }
    }
    public double CovarianceXY
    {
      set { m_dCovarianceXY = value; }
      get { return m_dCovarianceXY; }
    }
    public double CovarianceXZ
    {
      set { m_dCovarianceXZ = value; }
      get { return m_dCovarianceXZ; }
    }
    public double CovarianceYY
    {
      set { m_dCovarianceYY = value; }
      get { return m_dCovarianceYY; }
    }
    public double CovarianceYZ
    {
      set { m_dCovarianceYZ = value; }
      get { return m_dCovarianceYZ; }
    }
    public double CovarianceZZ
    {
      set { m_dCovarianceZZ = value; }
      get { return m_dCovarianceZZ; }
    }
    public bool IsSelected
    {
      set { m_bIsSelected = value; }
      get { return m_bIsSelected; }
    }
    public ObservableCollection<AnGlobalStationGPS> PointsList
    {
      set { m_cPointsList = value; }
      get { return m_cPointsList; }
    }
    public AnObject AnPointGps
    {
      set { m_cPointGps = value; }
      get { return m_cPointGps; }
    }

    /// <summary>
    /// Only the name is set; everything else keeps its field default, including a DOP value of 3
    /// and an empty type.
    /// </summary>
    public AnGlobalStationGPS(string csName)
    {
      m_csName = csName;
    }

    ///<summary>
    ///AnGlobalStationGPS
    ///</summary>
    ///<param name="csName">Nome punto</param>
    ///<param name="csComm">Commento</param>
    ///<param name="dHAntenna">Altezza antenna</param>
    ///<param name="dBX">Vertice base X</param>
    ///<param name="dBY">Vertice base Y</param>
    ///<param name="dBZ">Vertice base Z</param>
    ///<param name="cPointsList">Lista punti di base</param>
    public AnGlobalStationGPS(string csName, string csComm, double dHAntenna,
                              double dBX, double dBY, double dBZ,
                              ObservableCollection<AnGlobalStationGPS> cPointsList)
    {
      m_csName = csName;
      // Text after a single '@' is the type: "Pillar 3@BASE" gives comment "Pillar 3" and type
      // "BASE". With no '@' the whole text is the comment; with two or more, the type stays empty
      // and only the text before the first '@' is kept. A null comment throws.
      string[] acStr = csComm.Split('@');
      m_csCommento = acStr[0];
      if (acStr.Length == 2)
        m_csType = acStr[1];
      m_dHAntenna = dHAntenna;
      m_dVertexBX = dBX;
      m_dVertexBY = dBY;
      m_dVertexBZ = dBZ;
      m_cPointsList = cPointsList;
    }

    ///<summary>
    ///Punto da collegare ai punti della sessione Gps.
    ///</summary>
    ///<param name="csName">Nome file rtk</param>
    ///<param name="csComm">Commento</param>
    ///<param name="cPointGps">Object punto rtk</param>
    public AnGlobalStationGPS(string csName, string csComm, AnPointGPS cPointGps)
    {
      // The comment is stored whole here, with no '@' split, so the type stays empty.
      m_csName = csName;
      m_csCommento = csComm;
      m_cPointGps = cPointGps;
    }

    /// <summary>
    /// Copies name, comment, vertex, antenna height, DOP settings and covariances only. RMS, type,
    /// dates, baseline and frequency flags, geographic position and the linked object keep their
    /// defaults, and PointsList is a new empty list, not the source's.
    /// </summary>
    public AnGlobalStationGPS(AnGlobalStationGPS cPnGps)
    {
      this.Name = cPnGps.Name;
      this.Commento = cPnGps.Commento;
      this.VertexBX = cPnGps.VertexBX;
      this.VertexBY = cPnGps.VertexBY;
      this.VertexBZ = cPnGps.VertexBZ;
      this.HAntenna = cPnGps.HAntenna;
      this.IsGDOP = cPnGps.IsGDOP;
      this.ValueDOP = cPnGps.ValueDOP;
      this.CovarianceXX = cPnGps.CovarianceXX;
      this.CovarianceXY = cPnGps.CovarianceXY;
      this.CovarianceXZ = cPnGps.CovarianceXZ;
      this.CovarianceYY = cPnGps.CovarianceYY;
      this.CovarianceYZ = cPnGps.CovarianceYZ;
      this.CovarianceZZ = cPnGps.CovarianceZZ;
    }

    /// <summary>
    /// Fields are compared case-insensitively; each flag is only ever set to true here, so a flag
    /// that is already true stays true whatever the fields say.
    /// </summary>
    public void SetRiga6(string csFld1, string csFld2,
                         string csFld3, string csFld4, string csFld5)
    {
      // L1(Monofreq) or L2(Bifreq)
      if (csFld1.ToUpper() == "L1")
        m_bIsMonoFreq = true;
      // Data Start
      m_csDataInizio = csFld2;
      // Data End
      m_csDataFine = csFld3;
      // RTK or BAS
      if (csFld4.ToUpper() == "BAS")
        m_bIsBaseline = true;

      // DOP
      if (csFld5.ToUpper().StartsWith("GDOP"))
        m_bIsGDOP = true;

      // Text after '=' becomes the DOP number, cast to int so any fraction is dropped toward zero:
      // if ConvertToDouble gives 4.7 for "GDOP=4.7", the value stored is 4. Without exactly one
      // '=', the previous value, default 3, is kept.
      string[] acStr = csFld5.Split('=');
      if (acStr.Length == 2)
        m_nValueDOP = (int)AnUtility.ConvertToDouble(acStr[1]);

      return;
    }

    /// <summary>
    /// Inverse of SetRiga6, but normalised: anything not stored as mono-frequency comes back as
    /// "L2", anything not baseline as "RTK", and a non-GDOP value as "PDOP=n". Lowercase or other
    /// input therefore does not come back verbatim.
    /// </summary>
    public void GetRiga6(out string csFld1, out string csFld2,
                         out string csFld3, out string csFld4, out string csFld5)
    {
      if (m_bIsMonoFreq)
        csFld1 = "L1";
      else
        csFld1 = "L2";
      csFld2 = m_csDataInizio;
      csFld3 = m_csDataFine;
      if (m_bIsBaseline)
        csFld4 = "BAS";
      else
        csFld4 = "RTK";
      if (m_bIsGDOP)
      {
        csFld5 = "GDOP=" + m_nValueDOP.ToString();
      }
      else
      {
        csFld5 = "PDOP=" + m_nValueDOP.ToString();
      }
    }

    /// <summary>
    /// Gives the same text as the fifth field of GetRiga6.
    /// </summary>
    public string GetDOPString()
    {
      string csRet;
      if (m_bIsGDOP)
      {
        csRet = "GDOP=" + m_nValueDOP;
      }
      else
      {
        csRet = "PDOP=" + m_nValueDOP;
      }
      return csRet;
    }

    ///<summary>
    ///SetPointGps
    ///</summary>
    ///<param name="csName">Nome punto</param>
    ///<param name="csComm">Commento</param>
    ///<param name="dX">Coordinata X</param>
    ///<param name="dY">Coordinata Y</param>
    ///<param name="dZ">Coordinata Z</param>
    ///<param name="dHAnt">Altezza antenna</param>
    ///<param name="dRMS">RMS punto</param>
    ///<param name="csDOP">Valore DOP</param>
    public void SetPointGps(string csName, string csComm, double dX, double dY, double dZ,
                            double dHAnt, double dRMS, string csDOP)
    {
      m_csName = csName;
      // As in the seven-argument constructor, the type is only overwritten when the comment has
      // exactly one '@', so an earlier type otherwise survives.
      string[] acStr = csComm.Split('@');
      m_csCommento = acStr[0];
      if (acStr.Length == 2)
        m_csType = acStr[1];
      m_dVertexBX = dX;
      m_dVertexBY = dY;
      m_dVertexBZ = dZ;
      m_dHAntenna = dHAnt;
      m_dRMS = dRMS;

      // Unlike SetRiga6, this also clears the GDOP flag and, without exactly one '=', sets the DOP
      // value to 0, so earlier DOP settings never carry over.
      if (csDOP.ToUpper().StartsWith("GDOP"))
        m_bIsGDOP = true;
      else
        m_bIsGDOP = false;

      string[] acDOP = csDOP.Split('=');
      if (acDOP.Length == 2)
        m_nValueDOP = (int)AnUtility.ConvertToDouble(acDOP[1]);
      else
        m_nValueDOP = 0;
    }

    ///<summary>
    ///ToString
    ///</summary>
    ///<returns>Riga con i campi separati da '|'.</returns>
    public override string ToString()
    {
      // Order is name, comment, X, Y, Z, antenna height, RMS, GDOP flag (written True or False),
      // DOP value, then the six covariances. Numbers use the current culture's default formatting.
      // Type, dates, baseline and frequency flags, and geographic position are left out.
      string csCoord = m_csName + "|" + m_csCommento + "|" +
                       m_dVertexBX + "|" + m_dVertexBY + "|" + m_dVertexBZ + "|" +
                       m_dHAntenna + "|" + m_dRMS + "|" + m_bIsGDOP + "|" + m_nValueDOP + "|" +
                       m_dCovarianceXX + "|" + m_dCovarianceXY + "|" + m_dCovarianceXZ + "|" +
                       m_dCovarianceYY + "|" + m_dCovarianceYZ + "|" + m_dCovarianceZZ
      ;
      return csCoord;
    }
  }
}
