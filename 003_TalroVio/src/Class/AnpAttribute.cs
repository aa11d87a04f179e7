using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace TalroVio.Class;

//Classe che gestisce gli attributi di AutoCAD
public class AnpAttribute
{
    //Nome
    private string m_csName;
    //Descrizione
    private string m_csText;
    //Punto di inserimento
    private Point3d m_cPosition;
    /// <summary>
    /// Text height defaults to 1 when it is not set.
    /// </summary>
    private double m_dHeightText = 1;


    //Nome
    public string Name
    {
        get { return m_csName; }
        set { m_csName = value; }
    }

    //Descrizione
    public string Text
    {
        get { return m_csText; }
        set { m_csText = value; }
    }

    //Punto di inserimento
    public Point3d Position
    {
        get { return m_cPosition; }
        set { m_cPosition = value; }
    }
    
    //Altezza del testo
    public double HeightText
    {
        get { return m_dHeightText; }
        set { m_dHeightText = value; }
    }


    /// <summary>
    /// Holds name, text, position and text height of one attribute; values are stored as given,
    /// without checks.
    /// </summary>
    public AnpAttribute(Point3d cPosition, string csName, string csText, double dHeightText)
    {
        //Memorizza i valori
        m_cPosition     = cPosition;
        m_csName        = csName;
        m_csText        = csText;
        m_dHeightText   = dHeightText;
    }
}
