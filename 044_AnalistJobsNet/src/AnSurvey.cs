/*
 * Wraps a native survey held by the analistjobs.dll engine behind managed methods that add,
 * delete, reorder, list and find survey items and read or write the Riga0 and Riga9 header fields.
 * SetEngine stores the engine handle and fetches the survey handle from it, and every other method
 * passes one of those two handles to a native entry point, so SetEngine must run first. Until then
 * both handles are UIntPtr.Zero. Item handles coming back from native code are wrapped in AnObject
 * subclasses picked by a numeric type code. Most native results are turned into bool, either as
 * zero for failure or as exactly 1 for success.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace AnJobs
{
    public class AnSurvey
    {
        #region Native

        /// <summary>
        /// Every entry point uses the Cdecl calling convention with ExactSpelling, so the export
        /// names must match exactly, and strings are marshaled as UTF-16 pointers because of
        /// CharSet.Unicode.
        /// </summary>
        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveyClear", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static private extern void Clear(UIntPtr hSurvey);

        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveyInsertItemAfter", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern Int32 iSurveyInsertItemAfter(UIntPtr hSurvey, UIntPtr hItemBase, UIntPtr hItem);

        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveyRemoveItem", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern Int32 iSurveyRemoveItem(UIntPtr hSurvey, UIntPtr hItem);

        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveyDeleteItem", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern Int32 iSurveyDeleteItem(UIntPtr hSurvey, UIntPtr hItem);

        [DllImport("analistjobs.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "anSurveyFindParticella", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static private extern UIntPtr iFindParticella(UIntPtr hSurvey, [MarshalAs(UnmanagedType.LPWStr)] string csName);

        [DllImport("analistjobs.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "anSurveyAddPolygon", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern UIntPtr iSurveyAddPolygon(UIntPtr hSurvey, [MarshalAs(UnmanagedType.LPWStr)] string csName, int nType);

        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveyAddPolygonal", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static protected extern UIntPtr iSurveyAddPolygonal(UIntPtr hSurvey);

        [DllImport("analistjobs.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "anSurveyAddStationCel", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern public UIntPtr iSurveyAddStationCel(UIntPtr hSurvey, [MarshalAs(UnmanagedType.LPWStr)] String csName, [MarshalAs(UnmanagedType.LPWStr)] String csCom, double dHStrum);

        [DllImport("analistjobs.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "anSurveyAddStationGps", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern public UIntPtr iSurveyAddStationGps(UIntPtr hSurvey, [MarshalAs(UnmanagedType.LPWStr)] String csName, double dHStrum, double dX, double dY, double dZ, [MarshalAs(UnmanagedType.LPWStr)] String csCom);

        /// <summary>
        /// Takes only an index and an out type code, with no survey handle. Each listing loop below
        /// calls it straight after a count call, with no other native call in between.
        /// </summary>
        [DllImport("analistjobs.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "anCollectionGetAtIndex", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern public UIntPtr collectionGetAtIndex(Int32 nPos, out Int32 nType);

        [DllImport("analistjobs.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "anSurveyGetEstrattoItemCount", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern public Int32 surveyGetEstrattoItemCount(UIntPtr hSurvey);

        [DllImport("analistjobs.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "anSurveyGetPropostaItemCount", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern public Int32 surveyGetPropostaItemCount(UIntPtr hSurvey);

        [DllImport("analistjobs.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "anSurveyGetItemByTypeCount", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern public Int32 surveyGetItemByTypeCount(UIntPtr hSurvey, Int32 nType);

        [DllImport("analistjobs.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "anSurveyDeleteSubItemByNameType", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern public Int32 surveyDeleteSubItemByNameType(UIntPtr hSurvey, [MarshalAs(UnmanagedType.LPWStr)] String csName, Int32 nType, [MarshalAs(UnmanagedType.LPWStr)] String csSubObjName);

        [DllImport("analistjobs.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "anSurveyDeleteItemByNameType", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern public Int32 surveyDeleteItemByNameType(UIntPtr hSurvey, [MarshalAs(UnmanagedType.LPWStr)] String csName, Int32 nType);

        /// <summary>
        /// The StringBuilder is marshaled as a writable UTF-16 buffer of its current capacity,
        /// which GetNewName sets to 256 characters.
        /// </summary>
        [DllImport("analistjobs.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "anSurveyGetNewName", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern public Int32 iSurveyGetNewName(UIntPtr hSurvey, [MarshalAs(UnmanagedType.LPWStr)] string csStationName, StringBuilder csNewName);

        /// <summary>
        /// Eight out-buffers in the order year, prot, cod com, foglio, mappale, tecnico, prof,
        /// prov. GetRiga0 allocates each one at 256 characters.
        /// </summary>
        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveyGetRiga0", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern Int32 iSurveyGetRiga0(UIntPtr hSurvey, StringBuilder csbAnno, StringBuilder csbProt, StringBuilder csbCodCom , StringBuilder csbFoglio , StringBuilder csbMappale, StringBuilder csbTecnico, StringBuilder csbProf, StringBuilder csbProv);

        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveySetRiga0", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern Int32 iSurveySetRiga0(UIntPtr hSurvey, string csbAnno, string csbProt, string csbCodCom, string csbFoglio, string csbMappale, string csbTecnico, string csbProf, string csbProv);

        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveySetRiga9ex", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern Int32 iSurveySetRiga9ex(UIntPtr hSurvey, string csAgg);

        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveyGetRiga9", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern Int32 iSurveyGetRiga9(UIntPtr hSurvey, StringBuilder csQuota, StringBuilder csPrecLin, StringBuilder csPrecAng, StringBuilder csEstMedia, StringBuilder csVer, StringBuilder csTipoAgg, StringBuilder csNote);

        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveySetRiga9", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern Int32 iSurveySetRiga9(UIntPtr hSurvey, string csQuota, string csPrecLin, string csPrecAng, string csEstMedia, string csVer, string csTipoAgg, string csNote);

        /// <summary>
        /// Binds to an engine export, not a survey export, so AddPF passes the engine handle here
        /// rather than the survey handle.
        /// </summary>
        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anEngineCreatePF", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern UIntPtr iSurveyAddPF(UIntPtr hEngine, [MarshalAs(UnmanagedType.LPWStr)] string csName, double dNord, double dEst, Int32 nAtt, [MarshalAs(UnmanagedType.LPWStr)] string csCom);

        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveyAddAllineamento", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern UIntPtr iSurveyAddAllineamento(UIntPtr hSurvey, [MarshalAs(UnmanagedType.LPWStr)] string csName, [MarshalAs(UnmanagedType.LPWStr)] string csAllineamento, [MarshalAs(UnmanagedType.LPWStr)] string csComm, double dCorrAng);

        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveyAddCommento", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern UIntPtr iSurveyAddCommento(UIntPtr hSurvey, [MarshalAs(UnmanagedType.LPWStr)] string csComm);

        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveyAddRelazione", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern UIntPtr iSurveyAddRelazione(UIntPtr hSurvey, [MarshalAs(UnmanagedType.LPWStr)] string csComm);

        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveyEstrattoClear", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern Int32 iEstrattoClear(UIntPtr hSurvey);

        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveyPropostaClear", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static public extern Int32 iPropostaClear(UIntPtr hSurvey);

        /// <summary>
        /// Fills four doubles through out parameters and returns a status code, which
        /// EstrattoGetRaster turns into a bool.
        /// </summary>
        [DllImport("analistjobs.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="anSurveyEstrattoGetRaster", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern Int32 iSurveyEstrattoGetRaster(UIntPtr hSurvey, out double dOrgX, out double dOrgY, out double dScale, out double dRot);
        #endregion
        #region Public Methods

        public void SetEngine( UIntPtr hEngine) 
        {
            // A zero engine handle is ignored, so both stored handles keep their previous values,
            // or stay zero if SetEngine never succeeded.
            if (hEngine == UIntPtr.Zero) return;
            m_hEngine = hEngine;
            // The survey handle is derived from the engine and stored. All survey-level calls
            // below depend on it.
            m_hSurvey = Analist.iGetSurvey(m_hEngine);
        }

        public bool GetRiga0(out String csAnno, out String csProt, out String csCodCom, out String csFoglio, out String csMappale, out String csTecnico, out String csProf, out String csProv)
        {
            // Each buffer is given a capacity of 256 characters, and that capacity is the space
            // the native side gets to write each field into.
            StringBuilder csbAnno = new StringBuilder(256);
            StringBuilder csbProt = new StringBuilder(256);
            StringBuilder csbCodCom = new StringBuilder(256);
            StringBuilder csbFoglio = new StringBuilder(256);
            StringBuilder csbMapp = new StringBuilder(256);
            StringBuilder csbTecnico = new StringBuilder(256);
            StringBuilder csbProf = new StringBuilder(256);
            StringBuilder csbProv = new StringBuilder(256);
    
            // The native status code is discarded, so this method reports true whatever happened.
            // Buffers the native side left untouched come back as empty strings.
            iSurveyGetRiga0(m_hSurvey, csbAnno, csbProt, csbCodCom, csbFoglio, csbMapp, csbTecnico, csbProf, csbProv);

            csAnno = csbAnno.ToString();
            csProt = csbProt.ToString();
            csCodCom = csbCodCom.ToString();
            csFoglio = csbFoglio.ToString();
            csMappale = csbMapp.ToString();
            csTecnico = csbTecnico.ToString();
            csProf = csbProf.ToString();
            csProv = csbProv.ToString();
            return true;
        }

        public bool SetRiga9ex(String csData)
        {
            // Any non-zero status counts as success here, unlike DeleteItem, RemoveItem and
            // InsertItemAfter, which accept only 1.
            if (iSurveySetRiga9ex(m_hSurvey, csData) == 0) return false;
            return true;
        }

        public bool SetRiga0(String csAnno, String csProt, String csCodCom, String csFoglio, String csMappale, String csTecnico, String csProf, String csProv)
        {
            // The eight strings go across in the same field order as the GetRiga0 buffers. A zero
            // status becomes false.
            if (iSurveySetRiga0(m_hSurvey, csAnno, csProt, csCodCom, csFoglio, csMappale, csTecnico, csProf, csProv) == 0) return false;
            return true;
        }

        public void EstrattoClear()
        {
            // The native status is dropped, so callers cannot tell whether the clear succeeded.
            iEstrattoClear(m_hSurvey);
        }

        public void PropostaClear()
        {
            iPropostaClear(m_hSurvey);
        }

        public bool EstrattoGetRaster(out double dOrgX, out double dOrgY, out double dScale, out double dRot)
        {
            // The out values are whatever the native side wrote. They are returned even when the
            // status is zero, so callers should only use them after a true result.
            int nRes = iSurveyEstrattoGetRaster(m_hSurvey, out dOrgX, out dOrgY, out dScale, out dRot);
            if (nRes == 0) return false;
            return true;
        }

        public bool GetRiga9(out String csQuota, out String csPrecLin, out String csPrecAng, out String csEstMedia, out String csVer, out String csTipoAgg, out String csNote)
        {
            // The Riga9 buffers also have 256 characters each. As in GetRiga0, the native status
            // is ignored and the method returns true.
            StringBuilder csbQuota = new StringBuilder(256);
            StringBuilder csbPrecLin = new StringBuilder(256);
            StringBuilder csbPrecAng = new StringBuilder(256);
            StringBuilder csbEstMedia = new StringBuilder(256);
            StringBuilder csbVer = new StringBuilder(256);
            StringBuilder csbTipoAgg = new StringBuilder(256);
            StringBuilder csbNote = new StringBuilder(256);
    
            iSurveyGetRiga9(m_hSurvey, csbQuota, csbPrecLin, csbPrecAng, csbEstMedia, csbVer, csbTipoAgg, csbNote);

            csQuota = csbQuota.ToString();
	        csPrecLin = csbPrecLin.ToString();
	        csPrecAng = csbPrecAng.ToString();
	        csEstMedia = csbEstMedia.ToString();
	        csVer = csbVer.ToString();
            csTipoAgg = csbTipoAgg.ToString();
	        csNote = csbNote.ToString();
	        return true;
        }

        public bool SetRiga9(String csQuota, String csPrecLin, String csPrecAng, String csEstMedia, String csVer, String csTipoAgg, String csNote)
        {
            if(iSurveySetRiga9(m_hSurvey, csQuota, csPrecLin, csPrecAng, csEstMedia, csVer, csTipoAgg, csNote) == 0) return false;
            return true;
        }

        public AnPolygon AddPolygon( String csName, Int32 nType)
        {
            // nType is passed through unchanged. A zero handle means the native add failed, and
            // the caller gets null instead of a wrapper.
            UIntPtr hPoly = iSurveyAddPolygon(m_hSurvey, csName, nType);
            if (hPoly == UIntPtr.Zero) return null;
            AnPolygon cPoly = new AnPolygon(hPoly);
            return cPoly;
        }

        public AnPolygonal AddPolygonal()
        {
            UIntPtr hPoly = iSurveyAddPolygonal(m_hSurvey);
	        if(hPoly == UIntPtr.Zero) return null;
            AnPolygonal cPoly = new AnPolygonal(hPoly);
	        return cPoly;
        }

        public AnStationCel AddStationCel(String csName, String csCom, double dHStrum)
        {
            UIntPtr hStation = UIntPtr.Zero;
	        // The handle is wrapped without a zero check, unlike AddPolygon, so the caller always
	        // gets a non-null AnStationCel even when the native call returned UIntPtr.Zero.
	        hStation = iSurveyAddStationCel(m_hSurvey, csName, csCom, dHStrum);
            AnStationCel cSta = new AnStationCel(hStation);
	        return cSta;
        }

        public AnStationGPS AddStationGps(String csName, double dHStrum, double dX, double dY, double dZ, String csCom)
        {
            UIntPtr hStation = UIntPtr.Zero;
	        // As with AddStationCel, there is no zero check, so the returned AnStationGPS may wrap
	        // UIntPtr.Zero. Note that the argument order puts the comment last here, but second in
	        // AddStationCel.
	        hStation = iSurveyAddStationGps(m_hSurvey, csName, dHStrum, dX, dY, dZ, csCom);
	        AnStationGPS cSta = new AnStationGPS(hStation);
	        return cSta;
        }

        public bool DeleteSubItemByNameType(String csName, Int32 nType, String csSubObjType)
        {
            // csSubObjType is sent as the sub-object name argument of the native call. Zero means
            // nothing was deleted or the call failed.
            if (surveyDeleteSubItemByNameType(m_hSurvey, csName, nType, csSubObjType) == 0) return false;
            return true;
        }

        public bool DeleteItemByNameType(String csName, Int32 nType)
        {
            if (surveyDeleteItemByNameType(m_hSurvey, csName, nType) == 0) return false;
            return true;
        }

        public bool DeleteItem(AnObject cItem)
        {
            // Only a status of exactly 1 counts as success. For example, a status of 2 gives false
            // here, though SetRiga0 would treat it as true. Passing a null cItem throws before the
            // native call.
            if (iSurveyDeleteItem(m_hSurvey, cItem.m_hHandle) == 1) return true;
            return false;
        }

        public bool RemoveItem(AnObject cItem)
        {
            // This is a separate native operation from DeleteItem, with the same rule of 1 for
            // success. It reads the handle through the m_hHandle field.
            if (iSurveyRemoveItem(m_hSurvey, cItem.m_hHandle) == 1) return true;
            return false;
        }

        public bool InsertItemAfter(AnObject cItemBase , AnObject cItem)
        {
            // Both items are read through the Handle property rather than m_hHandle. cItem is
            // placed after cItemBase, and success again requires exactly 1.
            if (iSurveyInsertItemAfter(m_hSurvey, cItemBase.Handle, cItem.Handle) == 1) return true;
            return false;
        }

        public void GetEstratto(List<AnObject> cList)
        {
            // The list is emptied first, so items from an earlier call never mix with this result.
            cList.Clear();
            int nCount;
            int nType = 0;

            // The count call comes immediately before the indexed lookups, which take no survey
            // handle of their own.
            nCount = surveyGetEstrattoItemCount(m_hSurvey);
	        for (int i=0; i < nCount; i++)
	        {
                UIntPtr hItem = collectionGetAtIndex(i, out nType);
		        // Only items whose type code is 0x100 (ANAL_POLITICO) become AnPolygon wrappers,
		        // and all others are skipped. For example, a count of 5 where two lookups report
		        // 0x100 leaves two entries in cList.
		        if (nType == 0x100)		/* ANAL_POLITICO */
		        {
                    AnPolygon cPoly = new AnPolygon(hItem);
                    cList.Add(cPoly);
		        }
	        }
        }

        public void GetProposta(List<AnObject> cList)
        {
            // This mirrors GetEstratto but counts with the Proposta call. The same 0x100 filter
            // applies, so cList can hold fewer entries than nCount.
            cList.Clear();
            int nType = 0;

	        int nCount = surveyGetPropostaItemCount(m_hSurvey);
	        for (int i=0; i < nCount; i++)
	        {
                UIntPtr hItem = collectionGetAtIndex(i, out nType);
		        if (nType == 0x100)		/* ANAL_POLITICO */
		        {
                    AnPolygon cPoly = new AnPolygon(hItem);
                    cList.Add(cPoly);
		        }
	        }
        }

        public void GetItems(int nType, List<AnObject> cList)
        {
            cList.Clear();
	        // The caller's nType is only used for this count. The lookups inside the loop
	        // overwrite the same variable through their out parameter.
	        int nCount = surveyGetItemByTypeCount(m_hSurvey, nType);

	        for (int nIndex=0; nIndex < nCount; nIndex++)
	        {
                // After this call nType holds the type code reported for this index. The if-chain
                // below maps each known code to its wrapper class.
                UIntPtr hItem = collectionGetAtIndex(nIndex, out nType);
		        // Codes that match none of the eight branches add nothing, so cList may end up
		        // shorter than nCount.
		        if (nType == 0x10000)	// ANAL_POLYGONAL
		        {
                    AnPolygonal cPoly = new AnPolygonal(hItem);
                    cList.Add(cPoly);
		        }
		        else if (nType == 0x4)	// ANAL_GPS
		        {
                    // With a count of 3 where every lookup reports 0x4, the list ends up holding
                    // three AnStationGPS objects.
                    AnStationGPS cPoly = new AnStationGPS(hItem);
                    cList.Add(cPoly);
		        }
		        else if (nType == 0x2)	// ANAL_CEL
		        {
                    AnStationCel cPoly = new AnStationCel(hItem);
                    cList.Add(cPoly);
		        }
		        else if (nType == 0x400)	// ANAL_ANAL_PF
		        {
                    AnStationPF cPoly = new AnStationPF(hItem);
                    cList.Add(cPoly);
		        }
		        else if (nType == 0x2000)	// ANAL_RELAZIONE
		        {
                    AnRelazione cPoly = new AnRelazione(hItem);
                    cList.Add(cPoly);
		        }
		        else if (nType == 0x1000)	// ANAL_COMMENTO
		        {
                    AnCommento cPoly = new AnCommento(hItem);
                    cList.Add(cPoly);
		        }
		        else if (nType == 0x100)	// ANAL_POLITICO
		        {
                    AnPolygon cPoly = new AnPolygon(hItem);
                    cList.Add(cPoly);
		        }
		        else if (nType == 0x20)	// ANAL_ALL
		        {
                    AnAllineamento cPoly = new AnAllineamento(hItem);
                    cList.Add(cPoly);
		        }
            }
        }

        public Int32 GetItemByTypeCount(int nType)
        {
            // This is the same count GetItems uses, exposed so callers can drive
            // GetItemFromCollection themselves.
            return surveyGetItemByTypeCount(m_hSurvey, nType);
        }

        public UIntPtr GetItemFromCollection(int nCount, out int nType)
        {
            // nCount is passed as the index. To walk a collection, call GetItemByTypeCount first
            // and then loop from 0 up to that count minus one.
            return collectionGetAtIndex(nCount, out nType);
        }

        public bool GetNewName(String csStationName, out String csNewName)
        {
            // csNewName is assigned before the native call so that the out parameter is set even
            // when the method returns false.
            csNewName = String.Empty;
            StringBuilder csbName = new StringBuilder(256);

            // The suggested name is written into a buffer of 256 characters. A zero status leaves
            // csNewName empty and returns false.
            if (iSurveyGetNewName(m_hSurvey, csStationName, csbName) == 0) return false;
            csNewName = csbName.ToString();
            return true;
        }

        public void Clear()
        {
            // This resolves to the static native Clear(UIntPtr) overload by its signature, so
            // there is no recursion into this method.
            Clear(m_hSurvey);
        }

        public AnPointPF AddPF( string csName , double dNord , double dEst , int nAtt , string csComm )
        {
            UIntPtr hPF = UIntPtr.Zero;
            // This uses the engine handle rather than the survey handle, so only SetEngine is
            // needed and the survey handle plays no part.
            hPF = iSurveyAddPF(m_hEngine, csName, dNord, dEst, nAtt, csComm);
            if (hPF == UIntPtr.Zero) return null;
            AnPointPF cPF = new AnPointPF(hPF);
            return cPF;
        }

        public AnRelazione AddRelazione(string csComm)
        {
            UIntPtr hRel = UIntPtr.Zero;
            // A zero handle gives null. Otherwise the native item is wrapped, and the wrapper
            // refers to the same native item rather than a copy.
            hRel = iSurveyAddRelazione(m_hSurvey, csComm);
            if (hRel == UIntPtr.Zero) return null;
            AnRelazione cRel = new AnRelazione(hRel);
            return cRel;
        }

        public AnCommento AddCommento(string csComm)
        {
            UIntPtr hComm = UIntPtr.Zero;
            // This follows the same pattern as AddRelazione but uses a different native entry
            // point. A zero handle gives null.
            hComm = iSurveyAddCommento(m_hSurvey, csComm);
            if (hComm == UIntPtr.Zero) return null;
            AnCommento cComm = new AnCommento(hComm);
            return cComm;
        }

        public AnAllineamento AddAllineamento( string csName , string csAllineamento , string csComm , double dCorrAng )
        {
            UIntPtr hPF = UIntPtr.Zero;
            // The local variable name hPF is reused, but the handle is an allineamento. dCorrAng
            // is passed through unchanged, and a zero handle gives null.
            hPF = iSurveyAddAllineamento(m_hSurvey, csName, csAllineamento, csComm, dCorrAng);
            if (hPF == UIntPtr.Zero) return null;
            AnAllineamento cAll = new AnAllineamento(hPF);
            return cAll;
        }

        public bool FindParticella( string csName, out AnParticella cPart)
        {
            // cPart is set to null first, so every false return leaves it null.
            cPart = null;

            // Null and empty names are rejected without calling native code.
            if (String.IsNullOrEmpty(csName)) return false;

            // A zero handle means no match was found. Otherwise the found handle is wrapped in a
            // new AnParticella.
            UIntPtr hPart = iFindParticella(m_hSurvey, csName);
            if (hPart == UIntPtr.Zero) return false;
            cPart = new AnParticella(hPart);
            return true;
        }

        #endregion
        #region Private Fields
        /// <summary>
        /// The engine handle set by SetEngine. It is used directly only by AddPF.
        /// </summary>
        UIntPtr m_hEngine = UIntPtr.Zero;
        /// <summary>
        /// The survey handle obtained from the engine. It stays UIntPtr.Zero until a non-zero
        /// engine handle is passed to SetEngine.
        /// </summary>
        UIntPtr m_hSurvey = UIntPtr.Zero;
        #endregion
    }
}
