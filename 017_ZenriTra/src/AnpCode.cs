using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace ZenriTra;

//Classe che gestisce il codice
public class AnpCode
{
    //Gruppo
    private string m_csGroup;
    //Nome
    private string m_csName;
    //Descrizione
    private string m_csDescription;
    //Blocco di AutoCAD disegnato quando il punto ha questo codice
    private string m_csDwgBlock;



    //Gruppo
    public string Group
    {
        get { return m_csGroup; }
        set { m_csGroup = value; }
    }


    //Nome
    public string Name
    {
        get { return m_csName; }
        set { m_csName = value; }
    }


    //Descrizione
    public string Description
    {
        get { return m_csDescription; }
        set { m_csDescription = value; }
    }

    //Blocco di AutoCAD disegnato quando il punto ha questo codice
    public string DwgBlockName
    {
        get { return m_csDwgBlock; }
        set { m_csDwgBlock = value; }
    }


    //Restituisce il percorso del file DWG in cui è memorizzato questo punto
    public string GetFileDwgPath()
    {
        // A code with no block name has no drawing file, so an empty path is returned.
        if (string.IsNullOrEmpty(DwgBlockName))
        {
            return "";
        }
        // Example: block "TREE" gives the codes folder followed by "\TREE.dwg".
        return AnpCommon.FilesDwgCodesFolderPath + "\\" + DwgBlockName + ".dwg";
    }


    //Costruttore
    public AnpCode(string csName, string csDescription)
    {
        // The group starts empty so that a code created without a group never has a null group.
        m_csGroup = "";
        //Memorizza il nome
        m_csName = csName;
        //Memorizza la descrizione
        m_csDescription = csDescription;
    }

    /// <summary>
    /// Code that belongs to a named group.
    /// </summary>
    public AnpCode(string csGroup, string csName, string csDescription)
    {
        //Memorizza il nome
        m_csName = csName;
        //Memorizza la descrizione
        m_csDescription = csDescription;
        m_csGroup = csGroup;
    }
}
