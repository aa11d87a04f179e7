using System;
using System.Collections.Generic;

namespace ReMap
{
    /// <summary>
    /// Pairs the KML writer with the list of objects to export, as passed to SgKMZHelper.Create.
    /// </summary>
    class SgKMLInfo
    {
        /*
    // ************************************************************************
    // CKMLFileMng
    //
    /// <summary>
    /// funzioni helper per la creazione del formato KML
    /// </summary>
    // ************************************************************************
    */
        public SgKMLHelper CKMLFileMng
        {
            get { return m_cKMLFileMng; }
        }
        /*
    // ************************************************************************
    // CList
    //
    /// <summary>
    /// lista degli oggetti estratti dall'autocad e da scrivere nel file kml
    /// </summary>
    // ************************************************************************
    */
        public List<SgCadObject> CList
        {
            get { return m_cList; }
        }
        /*
    // ************************************************************************
    // Variabili di classe
    //
    /// <summary>
    /// ------- non documentabili --------
    /// </summary>
    // ************************************************************************
    */
        private SgKMLHelper m_cKMLFileMng = null;
        private List<SgCadObject> m_cList = null;        
        /*
    // ************************************************************************
    // SgKMLInfo
    //
    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="cKMLFileMng">funzioni helper per la creazione del formato KML</param>
    /// <param name="cList">lista degli oggetti estratti</param>
    // ************************************************************************
    */
        public SgKMLInfo(ref SgKMLHelper cKMLFileMng, ref List<SgCadObject> cList)
        {
            // porto le variabili ricevute come parametri come campi di classe
            if (cKMLFileMng == null) throw new Exception("cKMLFileMng is null");
            if (cList == null) throw new Exception("cList is null");

            m_cKMLFileMng = cKMLFileMng;
            m_cList = cList;
        }
    }
}
