using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using TalroVio.Class.AcadUtility;

namespace TalroVio.Class;

//Classe che gestisce un punto
public class AnpPoint : System.IDisposable
{
    //Punto
    private Point3d m_cPoint;
    //Nome del punto
    private string m_csName = "";
    //Indice numerico calcolati a partire dal nome (che può contenere delle lettere)
    private int m_nIndex;
    //Contatore del numero di punti di cui è stato letto il nome
    private int m_NumPoint;
    //Codice
    private string m_csCodice = "";
    //Gruppo di oggetti a cui appartiene il punto (ad esempio "Muro Nord" o "Muro Sud")
    private string m_csGroupName = "";
    //Commento
    private string m_csCommento;
    //Codice del punto
    private AnpCode m_cCode;
    //Indice del colore
    private short m_nColorIndex = -1;
    //Punto svitato
    private Point3d m_cPointOld;
    //ObjectId del punto di AutoCAD
    private ObjectId m_cObjectId;
    //Punto selezionato
    private bool m_bIsSelected = true;
    //Tipi di punti
    private AnpPointType m_cPointType;
    //Sterro o riporto
    private int m_nSterroRiporto;
    //Angolo superiore
    private double m_dAngleSup = 45;
    //Angolo inferiore
    private double m_dAngleInf = 45;
    //Picchetto
    private string m_csPicchetto;
    //Punto di profilo sulla sezione
    private Point3d m_cProfileSectPoint;
    //Differenza di quota rispetto alla superficie di riferimento
    private double m_dDiffQuota;
    //Quota proiettata sulla superficie di progetto
    private double m_dQuotaProj;
    //ObjectId dell'etichetta di AutoCAD con la quota
    private ObjectId m_cTextQuota;
    //ObjectId dell'etichetta di AutoCAD con il nome
    private ObjectId m_cNomeObjectId;
    //ObjectId dell'etichetta di AutoCAD con il codice
    private ObjectId m_cCodeObjectId;



    //Nome del punto
    public string Name
    {
        get { return m_csName; }
        set { m_csName = value; }
    }


    //Punto
    public Point3d Point
    {
        get { return m_cPoint; }
        set { m_cPoint = value; }
    }

    /// <summary>
    /// Two points are equal when their coordinates are exactly equal; name and code are ignored, so
    /// points at the same place count as duplicates in sets and dictionaries.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is AnpPoint other && other.Point.Equals(Point);
    }

    public override int GetHashCode()
    {
        // The hash comes from the coordinates only, as Equals does, so points that are equal
        // always share a hash.
        return Point.GetHashCode();
    }


    //Indice numerico calcolato a partire dal nome
    public int Index
    {
        get
        {
            // The index is recomputed from the name on every read, so a value set earlier is
            // overwritten.
            m_nIndex = (int)AnpCommon.ConvertToDouble(m_csName);
            // A name that converts to 0 gives 999999999, so such points sort after the numbered
            // ones; a name of "0" is treated the same way.
            if (m_nIndex == 0)
            {
                return 999999999;
            }
            else
            {
                return m_nIndex;
            }
        }
        set { m_nIndex = value; }
    }


    //Contatore del numero di punti di cui è stato letto il nome
    public int NumPoint
    {
        get { return m_NumPoint; }
        set { m_NumPoint = value; }
    }


    //Codice
    public string Codice
    {
        get { return m_csCodice; }
        set { m_csCodice = value; }
    }


    //Commento
    public string Commento
    {
        get { return m_csCommento; }
        set { m_csCommento = value; }
    }


    //Codice del punto
    public AnpCode Code
    {
        get { return m_cCode; }
        set { m_cCode = value; }
    }


    //Gruppo di oggetti a cui appartiene il punto (ad esempio "Muro Nord" o "Muro Sud")
    public string GroupName
    {
        get { return m_csGroupName; }
        set { m_csGroupName = value; }
    }


    //Punto svitato
    public Point3d PointLocal
    {
        get { return m_cPointOld; }
        set { m_cPointOld = value; }
    }


    //ObjectId del punto di AutoCAD
    public ObjectId ObjectId
    {
        get { return m_cObjectId; }
        set { m_cObjectId = value; }
    }


    //Tipi di punti
    internal AnpPointType PointType
    {
        get { return m_cPointType; }
        set { m_cPointType = value; }
    }

    //Sterro o riporto
    public int SterroRiporto
    {
        get { return m_nSterroRiporto; }
        set { m_nSterroRiporto = value; }
    }


    //Picchetto
    public string Picchetto
    {
        get { return m_csPicchetto; }
        set { m_csPicchetto = value; }
    }


    //Punto di profilo sulla sezione
    public Point3d ProfileSectPoint
    {
        get { return m_cProfileSectPoint; }
        set { m_cProfileSectPoint = value; }
    }


    //Differenza di quota rispetto alla superficie di riferimento
    public double DiffQuota
    {
        get { return m_dDiffQuota; }
        set { m_dDiffQuota = value; }
    }

    //Indice del colore
    public short ColorIndex
    {
        get { return m_nColorIndex; }
        set { m_nColorIndex = value; }
    }
    

    //Punto selezionato
    public bool IsSelected
    {
        get { return m_bIsSelected; }
        set { m_bIsSelected = value; }
    }


    //Coordinata x del punto
    public double X
    {
        // X, Y and Z are rounded to 3 decimals when read but stored at full precision; 1.23456
        // reads as 1.235.
        get { return System.Math.Round(m_cPoint.X, 3); }
        set { m_cPoint = new Point3d(value, m_cPoint.Y, m_cPoint.Z); }
    }

    //Coordinata y del punto
    public double Y
    {
        get { return System.Math.Round(m_cPoint.Y, 3); }
        set { m_cPoint = new Point3d(m_cPoint.X, value, m_cPoint.Z); }
    }
    
    //Coordinata z del punto
    public double Z
    {
        get { return System.Math.Round(m_cPoint.Z, 3); }
        set { m_cPoint = new Point3d(m_cPoint.X, m_cPoint.Y, value); }
    }
    

    /// <summary>
    /// An exact zero is written as "0.000"; other values use the current culture and drop trailing
    /// zeros, so 1.5 gives "1.5".
    /// </summary>
    public string TextX
    {
        get 
        {
            if (m_cPoint.X == 0)
            {
                return "0.000";
            }
            return System.Math.Round(m_cPoint.X, 3).ToString();
        }
    }


    public string TextY
    {
        get
        {
            if (m_cPoint.Y == 0)
            {
                return "0.000";
            }
            return System.Math.Round(m_cPoint.Y, 3).ToString();
        }
    }


    public string TextZ
    {
        get 
        {
            if (m_cPoint.Z == 0)
            {
                return "0.000";
            }
            return System.Math.Round(m_cPoint.Z, 3).ToString();
        }
        set
        {
            // The text is converted with AnpCommon.ConvertToDouble, so any parsing rule for bad
            // input comes from there.
            double dZ = AnpCommon.ConvertToDouble(value);
            m_cPoint = new Point3d(m_cPoint.X, m_cPoint.Y, dZ);
        }
    }


    //Quota proiettata sulla superficie di progetto
    public double QuotaProj
    {
        get { return m_dQuotaProj; }
        set { m_dQuotaProj = value; }
    }
    


    //ObjectId dell'etichetta di AutoCAD con la quota
    public ObjectId QuotaObjectId
    {
        get { return m_cTextQuota; }
        set { m_cTextQuota = value; }
    }


    //ObjectId dell'etichetta di AutoCAD con il nome
    public ObjectId NomeObjectId
    {
        get { return m_cNomeObjectId; }
        set { m_cNomeObjectId = value; }
    }

    //ObjectId dell'etichetta di AutoCAD con il codice
    public ObjectId CodeObjectId
    {
        get { return m_cCodeObjectId; }
        set { m_cCodeObjectId = value; }
    }

    //Angolo superiore
    public double AngleSup
    {
        get { return m_dAngleSup; }
        set { m_dAngleSup = value; }
    }


    //Angolo inferiore
    public double AngleInf
    {
        get { return m_dAngleInf; }
        set { m_dAngleInf = value; }
    }



    /// <summary>
    /// The position is also kept as the local point, so both start out equal.
    /// </summary>
    public AnpPoint(string csName, Point3d cPoint, AnpPointType cPointType)
    {
        //Memorizza il nome
        m_csName = csName;
        //Memorizza la posizione
        m_cPoint = cPoint;
        //Memorizza la posizione del punto senza eccentricità
        m_cPointOld = cPoint;
        //Memorizza il tipo di punto
        m_cPointType = cPointType;
    }

    public AnpPoint(string csName, Point3d cPoint, AnpPointType cPointType, string csDescr)
    {
        //Memorizza il nome
        m_csName = csName;
        //Memorizza la posizione
        m_cPoint = cPoint;
        //Memorizza la posizione del punto senza eccentricità
        m_cPointOld = cPoint;
        //Memorizza il tipo di punto
        m_cPointType = cPointType;
        
        m_csCodice = csDescr;
    }

    /// <summary>
    /// Only the profile section point is set; the name stays empty and the code stays empty.
    /// </summary>
    public AnpPoint(Point3d cProfileSectPoint)
    {
        //Memorizza la posizione
        m_cProfileSectPoint = cProfileSectPoint;
    }

    public AnpPoint() { }

    public void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    public bool IsPointInPolygon(List<Point3d> cVertex)
    {
        return AnpUtil.PointInPolygon(Point, cVertex);
    }

    /// <summary>
    /// Only a flag is set; the point holds no resources to release.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
    }

    ~AnpPoint()
    {
        this.Dispose(false);
    }

    private bool disposed;
}
