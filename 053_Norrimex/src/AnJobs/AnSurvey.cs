/*
 * Wraps the native survey held by an analistjobs.dll engine. SetEngine must run first, because it
 * stores the engine handle and fetches the survey handle that nearly every other method passes to
 * the DLL. Most native calls return an int: a handle or status of 0 becomes false or null, and any
 * other handle is wrapped in the matching An* object. The list methods empty the caller's list,
 * ask the DLL for a count, and then read the items by position through collectionGetAtIndex,
 * building one wrapper for each type code they recognise.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using GeoCalc;

namespace AnJobs
{
    public class AnSurvey
    {
        /// <summary>
        /// Engine handle set by SetEngine, used only by AddPF, where the fixed point is created on
        /// the engine rather than on the survey.
        /// </summary>
        private int m_hEngine;
        /// <summary>
        /// Survey handle obtained from the engine in SetEngine. As an int field it stays 0 until
        /// then, and that 0 is what every survey call receives if SetEngine has not run.
        /// </summary>
        private int m_hSurvey;

        #region DLL

        /// <summary>
        /// Private static overload named Clear. The public instance Clear() has no parameters, so
        /// overload resolution separates the two.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anSurveyClear",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern void Clear(int hSurvey);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveyDeleteItem",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iSurveyDeleteItem(int hSurvey, int hItem);


        [DllImport("analistjobs.dll", EntryPoint = "anSurveyFindParticella",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int iFindParticella(int hSurvey, string csName);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveyAddPolygon",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iSurveyAddPolygon(int hSurvey, string csName, int nType);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveyAddPolygonal",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        protected static extern int iSurveyAddPolygonal(int hSurvey);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveyAddStationCel",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iSurveyAddStationCel(int hSurvey,string csName,
                    string csCom,double dHStrum);

        /// <summary>
        /// Takes only a position and gives no survey handle. The item's type code comes back
        /// through nType, and the return value is the item's handle.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anCollectionGetAtIndex",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int collectionGetAtIndex(int nPos, out int nType);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveyGetEstrattoItemCount",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int surveyGetEstrattoItemCount(int hSurvey);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveyGetPropostaItemCount",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int surveyGetPropostaItemCount(int hSurvey);


        [DllImport("analistjobs.dll", EntryPoint = "anSurveyGetItemByTypeCount",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int surveyGetItemByTypeCount(int hSurvey, int nType);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveyDeleteSubItemByNameType",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int surveyDeleteSubItemByNameType(int hSurvey,
                    string csName, int nType, string csSubObjName);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveyDeleteItemByNameType",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int surveyDeleteItemByNameType(int hSurvey,
                    string csName, int nType);

        /// <summary>
        /// The StringBuilder receives the generated name in place, and the int result is a status
        /// where 0 means no name was produced.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anSurveyGetNewName",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iSurveyGetNewName(int hSurvey,
                    string csStationName, StringBuilder csNewName);
        
        [DllImport("analistjobs.dll", EntryPoint = "anSurveyGetRiga0",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iSurveyGetRiga0(int hSurvey,
                    StringBuilder csbAnno, StringBuilder csbProt,
                    StringBuilder csbCodCom, StringBuilder csbFoglio,
                    StringBuilder csbMappale, StringBuilder csbTecnico,
                    StringBuilder csbProf, StringBuilder csbProv);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveySetRiga0",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iSurveySetRiga0(int hSurvey,
                    string csbAnno, string csbProt,
                    string csbCodCom, string csbFoglio,
                    string csbMappale, string csbTecnico,
                    string csbProf, string csbProv);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveySetRiga9ex",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iSurveySetRiga9ex(int hSurvey, string csAgg);
        
        [DllImport("analistjobs.dll", EntryPoint = "anSurveyGetRiga9",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iSurveyGetRiga9(int hSurvey,
                    StringBuilder csQuota, StringBuilder csPrecLin,
                    StringBuilder csPrecAng, StringBuilder csEstMedia,
                    StringBuilder csVer, StringBuilder csTipoAgg,
                    StringBuilder csNote);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveySetRiga9",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iSurveySetRiga9(int hSurvey,
                    string csQuota, string csPrecLin,
                    string csPrecAng, string csEstMedia,
                    string csVer, string csTipoAgg,
                    string csNote);

        /// <summary>
        /// Entry point anEngineCreatePF takes the engine handle, not the survey handle, which is
        /// why AddPF passes m_hEngine.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCreatePF",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iSurveyAddPF(int hEngine,
                    string csName, double dNord,
                    double dEst, int nAtt, 
                    string csCom);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveyAddAllineamento",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iSurveyAddAllineamento(int hSurvey,
                    string csName, string csAllineamento, string csComm, double dCorrAng);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveyAddCommento",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iSurveyAddCommento(int hSurvey, string csComm);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveyAddRelazione",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iSurveyAddRelazione(int hSurvey, string csComm);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveyEstrattoClear",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iEstrattoClear(int hSurvey);

        [DllImport("analistjobs.dll", EntryPoint = "anSurveyPropostaClear",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iPropostaClear(int hSurvey);
                
        [DllImport("analistjobs.dll", EntryPoint = "anSurveyEstrattoGetRaster",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int iSurveyEstrattoGetRaster(int hSurvey,
            out double dOrgX, out double dOrgY, out double dScale, out double dRot );


        #endregion


        #region
        /// <summary>
        /// Call this before any other member. Both handles are replaced together on each call with
        /// a nonzero engine.
        /// </summary>
        public void SetEngine(int hEngine)
        { 
            
            // A zero engine is ignored, so the handles from any earlier SetEngine call stay in
            // use.
            if (hEngine == 0)
                return;

            m_hEngine = hEngine;
            // The survey handle is fetched once and cached, and every later survey call uses this
            // cached value.
            m_hSurvey = Analist.iGetSurvey(m_hEngine);
        }
        #endregion

        #region

        
        #region Proprieta' in Riga 0

        /// <summary>
        /// Reads the eight fields of row 0 into strings through eight 256-character buffers that
        /// the native call fills.
        /// </summary>
        public bool GetRiga0(out string csAnno, out string csProt,
                                out string csCodCom, out string csFoglio, 
                                out string csMappale, out string csTecnico,
                                out string csProf, out string csProv)
        {
            
            StringBuilder csbAnno = new StringBuilder(256);
            StringBuilder csbProt = new StringBuilder(256);
            StringBuilder csbCodCom = new StringBuilder(256);
            StringBuilder csbFoglio = new StringBuilder(256);
            StringBuilder csbMappale = new StringBuilder(256);
            StringBuilder csbTecnico = new StringBuilder(256);
            StringBuilder csbProf = new StringBuilder(256);
            StringBuilder csbProv = new StringBuilder(256);
            // The int status from the native call is not examined.
            iSurveyGetRiga0(m_hSurvey, csbAnno, csbProt, csbCodCom, csbFoglio, 
                            csbMappale, csbTecnico, csbProf, csbProv);
            csAnno = csbAnno.ToString();
            csProt = csbProt.ToString();
            csCodCom = csbCodCom.ToString();
            csFoglio = csbFoglio.ToString();
            csMappale = csbMappale.ToString();
            csTecnico = csbTecnico.ToString();
            csProf = csbProf.ToString();
            csProv = csbProv.ToString();

            // This always returns true, whatever the native call reported, so callers cannot
            // detect a failed read through this result.
            return true;
        }

        /// <summary>
        /// A native result of 0 gives false, and any other value, including negatives, gives true.
        /// </summary>
        public bool SetRiga9ex(string csData)
        {
            int nRes = iSurveySetRiga9ex(m_hSurvey, csData);
            if (nRes == 0)
                return false;
            return true;        
        }
        
        /// <summary>
        /// Writes the same eight row-0 fields that GetRiga0 reads, in the same order. Swapping
        /// arguments would store values in the wrong fields, because all eight are strings.
        /// </summary>
        public bool SetRiga0(string csAnno, string csProt,
                             string csCodCom, string csFoglio,
                             string csMappale, string csTecnico,
                             string csProf, string csProv)
        {
            int nRes = iSurveySetRiga0(m_hSurvey, csAnno, csProt,
                             csCodCom, csFoglio, 
                             csMappale,  csTecnico,
                             csProf, csProv);
            // Only 0 counts as failure, and any nonzero result reports success.
            if (nRes == 0)
                return false;
            return true;
        }
        #endregion

        #region Riga Estratto

        /// <summary>
        /// The native return value is discarded, so the caller gets no indication of whether the
        /// extract was emptied.
        /// </summary>
        public void EstrattoClear()
        { 
            iEstrattoClear(m_hSurvey);
        }

        public void PropostaClear()
        {
            iPropostaClear(m_hSurvey);
        }
        #endregion

        #region Riga 5

        /// <summary>
        /// The origin, scale and rotation come back through out parameters. The bool result follows
        /// the native status, where 0 gives false.
        /// </summary>
        public bool EstrattoGetRaster(out double dOrgX, out double dOrgY, 
                                      out double dScale, out double dRot)
        {
            
            int nRes = iSurveyEstrattoGetRaster(m_hSurvey, out dOrgX, out dOrgY, 
                                                out dScale, out dRot);
            if (nRes == 0)
                return false;
            return true;            
        }

        #endregion

        #region Riga 9

        /// <summary>
        /// Works like GetRiga0, but for the seven row-9 fields, each read into its own
        /// 256-character buffer.
        /// </summary>
        public bool GetRiga9(out string csQuota, out string csPrecLin,
                              out string csPrecAng, out string csEstMedia,
                              out string csVer, out string csTipoAgg,
                              out string csNote)
        {

            StringBuilder csbQuota = new StringBuilder(256);
            StringBuilder csbPrecLin = new StringBuilder(256);
            StringBuilder csbPrecAng = new StringBuilder(256);
            StringBuilder csbEstMedia = new StringBuilder(256);
            StringBuilder csbVer = new StringBuilder(256);
            StringBuilder csbTipoAgg = new StringBuilder(256);
            StringBuilder csbNote = new StringBuilder(256);
            iSurveyGetRiga9(m_hSurvey, csbQuota, csbPrecLin, csbPrecAng, 
                            csbEstMedia, csbVer, csbTipoAgg, csbNote);
            
            csQuota = csbQuota.ToString();
            csPrecLin = csbPrecLin.ToString();
            csPrecAng = csbPrecAng.ToString();
            csEstMedia = csbEstMedia.ToString();
            csVer = csbVer.ToString();
            csTipoAgg = csbTipoAgg.ToString();
            csNote = csbNote.ToString();
            
            // This returns true in every case, because the native status from iSurveyGetRiga9 is
            // discarded.
            return true;
        }
        /// <summary>
        /// The argument order matches GetRiga9's outputs, and a native result of 0 gives false.
        /// </summary>
        public bool SetRiga9(string csQuota, string csPrecLin, 
                              string csPrecAng, string csEstMedia,
                              string csVer, string csTipoAgg, string csNote)
        {
            int nRes = iSurveySetRiga9(m_hSurvey, csQuota, 
                                      csPrecLin, csPrecAng, csEstMedia,
                                      csVer, csTipoAgg, csNote);
            if (nRes == 0)
                return false;
            return true;
        }
        #endregion


        #endregion

        //----------------------------------------------------------------------

        #region Metodi

        /// <summary>
        /// Aggiunge una nuova particella
        /// </summary>
        /// <param name="csName"></param>
        /// <param name="nType"></param>
        /// <returns></returns>
        public AnPolygon AddPolygon(string csName, int nType)
        { 
            // A zero handle means nothing was added, and the method then returns null instead of a
            // wrapper.
            int hPolygon = iSurveyAddPolygon(m_hSurvey, csName, nType);
            if(hPolygon == 0)
                return null;

            AnPolygon pPolygon = new AnPolygon(hPolygon);
            return pPolygon;
        }


        /// <summary>
        /// Aggiunge una nuova poligonale
        /// </summary>
        /// <returns></returns>
        public AnPolygonal AddPolygonal()
        {
            // The native call takes no name or type, and a returned handle of 0 gives null.
            int hPolyg = iSurveyAddPolygonal(m_hSurvey);
            if (hPolyg == 0)
                return null;
            AnPolygonal pPolyg = new AnPolygonal(hPolyg);
            return pPolyg;
        }


        /// <summary>
        /// Aggiunger una stazione celerimetrica
        /// </summary>
        /// <param name="csName"></param>
        /// <param name="dHStrum"></param>
        /// <returns></returns>
        public AnStationCel AddStationCel(string csName,string csCom,double dHStrum)
        {
            // The returned handle goes straight into AnStationCel with no zero test, so the caller
            // receives an object in every case.
            int hStatCel = iSurveyAddStationCel(m_hSurvey, csName, csCom, dHStrum);
            AnStationCel pStation = new AnStationCel(hStatCel);
            return pStation;
        }

        /// <summary>
        /// Elimina il sub elemento indicato all'interno di un item
        /// </summary>
        /// <param name="csName"></param>
        /// <param name="nType"></param>
        /// <param name="csSubObjType"></param>
        /// <returns></returns>
        public bool DeleteSubItemByNameType(string csName, int nType, string csSubObjType)
        {
            // The sub-item is chosen by the parent's name and type plus the sub-object's name. A
            // native status of 0 gives false, and any other value gives true.
            int hStatus = surveyDeleteSubItemByNameType(m_hSurvey, csName, nType, csSubObjType);
            if (hStatus == 0)
                return false;
            return true;
        }


        /// <summary>
        /// Elimina l'item indicato dal nome e tipo
        /// </summary>
        /// <param name="csName"></param>
        /// <param name="nType"></param>
        /// <returns></returns>
        public bool DeleteItemByNameType(string csName, int nType)
        {
            // The item is found by name and type code together. A status of 0 gives false, and any
            // nonzero status gives true.
            int hStatus = surveyDeleteItemByNameType(m_hSurvey, csName, nType);
            if (hStatus == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Elimina un dato item
        /// </summary>
        /// <param name="cItem"></param>
        /// <returns></returns>
        public bool DeleteItem(AnObject cItem)
        {
            // cItem must not be null, because its handle is read directly and a null argument
            // throws NullReferenceException. Unlike the other delete methods, only a status of
            // exactly 1 is success, so 2 or -1 give false.
            int hStatus = iSurveyDeleteItem(m_hSurvey, cItem.m_hHandle);
            if (hStatus == 1)
                return true;
            return false;
        }


        /// <summary>
        /// Crea la lista di item compresi nell'estratto del rilievo
        /// E' la lista visualizzata nell'area "Estratto" del manager
        /// </summary>
        /// <param name="cList"></param>
        public void GetEstratto(List<AnObject> cList)
        {
            // The caller's list is emptied first, so on return it holds only this call's results.
            // With a count of 0 it is left empty.
            cList.Clear();
            int nCount = surveyGetEstrattoItemCount(m_hSurvey);
            int nType = 0;
            for (int i = 0; i < nCount; i++)
            { 
                // Positions 0 to nCount-1 are read immediately after the extract count is taken,
                // and the type code of each item comes back through nType.
                int hItem = collectionGetAtIndex(i, out nType);
                // Only type code 256 is kept and wrapped as AnPolygon. Items with any other code
                // are counted but skipped. For example, a count of 3 with codes 256, 2, 256 yields
                // two polygons.
                if (nType == 256)
                {
                    AnPolygon pPolygon = new AnPolygon(hItem);
                    cList.Add(pPolygon);
                }

            }
        }


        /// <summary>
        /// Crea la lista di item compresi nella proposta del rilievo
        /// </summary>
        /// <param name="cList"></param>
        public void GetProposta(List<AnObject> cList)
        {
            cList.Clear();
            int nType = 0;
            // Same pattern as GetEstratto, but the count comes from the proposal, and again only
            // type-256 items are kept.
            int nCount = surveyGetPropostaItemCount(m_hSurvey);
            for (int i = 0; i < nCount; i++)
            {
                int hItem = collectionGetAtIndex(i, out nType);
                if (nType == 256)
                {
                    AnPolygon pPolygon = new AnPolygon(hItem);
                    cList.Add(pPolygon);
                }

            }
        }

        /// <summary>
        /// Crea la lista di elementi di un dato tipo
        /// </summary>
        /// <param name="nType"></param>
        /// <param name="cList"></param>
        public void GetItems(int nType, List<AnObject> cList)
        {
            cList.Clear();
            // The nType argument is used only here for the count. Inside the loop the same
            // variable is overwritten with the type code of each item read.
            int nCount = surveyGetItemByTypeCount(m_hSurvey, nType);
            for (int i = 0; i < nCount; i++)
            {
                // The type code read here decides the wrapper, not the type that was requested. An
                // item whose code matches none of the branches below is skipped.
                int hItem = collectionGetAtIndex(i, out nType);
                // Dispatch by type code: 65536 becomes AnPolygonal, 4 AnStationGPS, 2
                // AnStationCel, 1024 AnStationPF, 8192 AnRelazione, 4096 AnCommento, 256 AnPolygon
                // and 32 AnAllineamento.
                if (nType == 65536)
                {
                    AnPolygonal pPolygonal = new AnPolygonal(hItem);
                    cList.Add(pPolygonal);
                }
                else
                if (nType == 4)
                {
                    AnStationGPS pGps = new AnStationGPS(hItem);
                    cList.Add(pGps);
                }
                else
                if (nType == 2)
                {
                    AnStationCel pCel = new AnStationCel(hItem);
                    cList.Add(pCel);
                }
                else
                if (nType == 1024)
                {
                    AnStationPF pPF = new AnStationPF(hItem);
                    cList.Add(pPF);
                }
                else
                if (nType == 8192)
                {
                    AnRelazione pRelaz = new AnRelazione(hItem);
                    cList.Add(pRelaz);
                }
                else
                if (nType == 4096)
                {
                    AnCommento pComm = new AnCommento(hItem);
                    cList.Add(pComm);
                }
                else
                if (nType == 256)
                {
                    AnPolygon pPolygon = new AnPolygon(hItem);
                    cList.Add(pPolygon);
                }else
                if (nType == 32)
                {
                    AnAllineamento pAlline = new AnAllineamento(hItem);
                    cList.Add(pAlline);
                }
            }
        }

        /// <summary>
        /// Restituisce il numero di item di un dato tipo
        /// </summary>
        /// <param name="nType"></param>
        /// <returns></returns>
        public int GetItemByTypeCount(int nType)
        {
            // This is the same native count that GetItems uses to bound its loop.
            return surveyGetItemByTypeCount(m_hSurvey, nType);
        }

        

        /// <summary>
        /// Restituisce un item in base al numero di ordine
        /// </summary>
        /// <param name="nCount"></param>
        /// <param name="nType"></param>
        /// <returns></returns>
        public int GetItemFromCollection(int nCount, out int nType)
        {
            // Returns the raw handle without a wrapper, and the type code comes back through
            // nType. Converting it to an object is left to the caller.
            return collectionGetAtIndex(nCount, out nType);
        }

        

        /// <summary>
        /// Restituisce un nuovo nome per una stazione da aggiungere in base ad
        /// un nome dato
        /// </summary>
        /// <param name="csStationName"></param>
        /// <param name="csNewName"></param>
        /// <returns></returns>
        public bool GetNewName(string csStationName, out string csNewName)
        {
            // The out string is set to empty first, so a failed call still returns an empty name
            // and not a null one.
            csNewName = string.Empty;
            StringBuilder csBNewName = new StringBuilder(256);
            // The native side writes the proposed name into the 256-character buffer, based on
            // csStationName. A status of 0 means no name was produced.
            int hStatus = iSurveyGetNewName(m_hSurvey, csStationName, csBNewName);
            if (hStatus == 0)
                return false;
            csNewName = csBNewName.ToString();
            return true;
        }

        /// <summary>
        /// Pulisce il rilievo
        /// </summary>
        public void Clear()
        {
            // This calls the private static Clear(int) overload with the cached survey handle.
            Clear(m_hSurvey);
        }


        /// <summary>
        /// Aggiunge un punto fisso
        /// </summary>
        /// <param name="csName"></param>
        /// <param name="dNord"></param>
        /// <param name="dEst"></param>
        /// <param name="nAtt"></param>
        /// <param name="csComm"></param>
        /// <returns></returns>
        public AnPointPF AddPF(string csName, double dNord,double dEst, int nAtt, string csComm)
        { 
            // The point is created through the engine handle, and a zero handle gives null. The
            // returned AnPointPF holds the new handle for later GetData and SetData calls.
            int hPF = iSurveyAddPF(m_hEngine, csName, dNord, dEst, nAtt, csComm);
            if (hPF == 0)
                return null;
            AnPointPF pPF = new AnPointPF(hPF);
            return pPF;
        }


        /// <summary>
        /// Aggiunge una relazione
        /// </summary>
        /// <param name="csComm"></param>
        /// <returns></returns>
        public AnRelazione AddRelazione(string csComm)
        {
            // The text becomes a new relation in the survey, and a zero handle gives null.
            int hRel = iSurveyAddRelazione(m_hSurvey, csComm);
            if (hRel == 0)
                return null;
            AnRelazione pRelaz = new AnRelazione(hRel);
            return pRelaz;
        }


        /// <summary>
        /// Aggiunge un commento
        /// </summary>
        /// <param name="csComm"></param>
        /// <returns></returns>
        public AnCommento AddCommento(string csComm)
        {
            // The text is added as a comment item, and a zero handle gives null.
            int hComm = iSurveyAddCommento(m_hSurvey, csComm);
            if (hComm == 0)
                return null;
            AnCommento pComm = new AnCommento(hComm);
            return pComm;    
        }

        /// <summary>
        /// Aggiunge un nuovo allineamento
        /// </summary>
        /// <param name="csName"></param>
        /// <param name="csAllineamento"></param>
        /// <param name="csComm"></param>
        /// <param name="dCorrAng"></param>
        /// <returns></returns>
        public AnAllineamento AddAllineamento(string csName, string csAllineamento, string csComm, double dCorrAng)
        {
            // The name, alignment text, comment and angular correction go to the DLL unchanged,
            // and a zero handle gives null.
            int hTraccia = iSurveyAddAllineamento(m_hSurvey, csName, csAllineamento, csComm, dCorrAng);
            if (hTraccia == 0)
                return null;
            AnAllineamento pTraccia = new AnAllineamento(hTraccia);
            return pTraccia;
        }


        /// <summary>
        /// Cerca una particella nel rilievo.
        /// </summary>
        /// <param name="csName"></param>
        /// <returns></returns>
        public bool FindParticella(string csName, out AnParticella cPart)
        {
            cPart = null;
            // A null or empty name returns false at once, without calling the DLL, and cPart stays
            // null.
            if (string.IsNullOrEmpty(csName))
                return false;
            // A zero handle means no particella with that name was found. cPart stays null and the
            // result is false.
            int hPart = iFindParticella(m_hSurvey, csName);
            if (hPart == 0)
                return false;
            cPart = new AnParticella(hPart);
            return true;
        }

        

        #endregion
    }
}
