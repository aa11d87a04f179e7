/*
 * Records a profile drawing's settings as extended data on its block, so they can be read back
 * later by key. SaveXDATATr writes the linked entities as handle strings, along with the plot
 * point, scales, sheet sizes and on/off flags stored as "1" or "0", all under
 * AnpCommon.AppXDataName. It also stores the block's own handle on the main polyline as a
 * back-link. It then calls SaveFincheProfiloXDATATr, which writes one flag per band and a
 * '$'-joined list of extra bands; SaveFincheProfiloXDATA writes the same keys through SetXData
 * instead of SetXDataTransaction. SavePoint and SavePointOnTr draw a zero-length line as a point
 * marker and store its handle on another object under a key the caller chooses.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Internal;
using System;

namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable
    {
        #region Public Methods
        /// <summary>
        /// Writes every profile setting passed in to the block's extended data as text and returns
        /// nothing; no value is read back or checked against what was stored before. Numbers go
        /// through ToString() with the current culture, so 1.5 may be stored as "1,5" where the
        /// decimal separator is a comma, and any code parsing these keys must use the same culture.
        /// cModel and cFinche are read without null checks, so both must be supplied. cModelProj
        /// and cPolylineProjId are optional and are skipped when absent.
        /// </summary>
        public void SaveXDATATr(
            ObjectId cBlockId,
            string csProfileName,
            AnpModel cModel,
            AnpModel cModelProj,
            ObjectId cPolylineId,
            ObjectId cPolyline2DId,
            ObjectId cAcadGrId,
            ObjectId cPointRefId,
            Point3d cPointPlot,
            ObjectId cPolyProfileId,
            double dScalaX,
            double dScalaY,
            short nColorIndex,
            double nFontSize,
            double dHeightFinche,
            ObjectId cPolylineProjId,
            bool bGetAxePoints,
            bool bCreateBox,
            int nIndexPage,
            double dHeightBox,
            double dWidthBox,
            bool bNumPicchetti,
            bool bDrawPicchetti,
            bool bIntCamp,
            double dIntCamp,
            double dProgrRif,
            double dHTestoPicch,
            AnpProfileFinche cFinche,
            bool bDrawPicchproj,
            bool bProjOnTerrain,
            bool bDrawVertexPlan,
            bool bProfileEnel,
            double dLenghtTitleFinche)
        {
            long nCreteBoxHandle = 0;
            // The block's own handle is fetched first because it is written at the end to the main
            // polyline under ANP_PROFILE_BKID, not to the block itself, so the polyline can find
            // its block just as the block finds the polyline through ANP_PROFILE_PLID.
            AnpPromptMng.GetHandleByObjectIdTransaction(cBlockId, out nCreteBoxHandle);
            // Salvo il nome del profilo sul blocco id
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_NAME", csProfileName);
            // Salvo l'id della polilinea associata al blocco come parametro
            long nHandle4;
            // nHandle4 serves both polylines: each Get overwrites it just before its matching Set,
            // so each get/set pair must stay together or the second polyline's handle would be
            // stored under the first key.
            AnpPromptMng.GetHandleByObjectIdTransaction(cPolylineId, out nHandle4);
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PLID", nHandle4.ToString());

            // Same pattern for the 2D polyline: the value left in nHandle4 by the previous pair is
            // replaced here before ANP_PROFILE_PL2DID is written.
            AnpPromptMng.GetHandleByObjectIdTransaction(cPolyline2DId, out nHandle4);
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PL2DID", nHandle4.ToString());

            // Salvo il modello associato al blocco come parametro
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_MODEL", cModel.Handle.ToString());
            // Salvo il modello proiezioni associato al blocco come parametro
            if (cModelProj != null)
            {
                // When cModelProj is null, this call writes nothing under ANP_PROFILE_MODELPROJ,
                // so code reading the block must cope with that key being missing.
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_MODELPROJ", cModelProj.Handle.ToString());
            }
            // Salvo l'handle al profilo
            long nHandleProfendOLD;
            // The profile polyline's handle goes under ANP_PROFILE_PLPROFILEID through the same
            // helper and write as the polylines above.
            AnpPromptMng.GetHandleByObjectIdTransaction(cPolyProfileId, out nHandleProfendOLD);
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROFILEID", nHandleProfendOLD.ToString());
            // Salvo l'id dell'asse gradonato associato al blocco come parametro
            string csHandleAG = cAcadGrId.Handle.Value.ToString();
            // Unlike the other references, this handle is taken straight from the ObjectId's
            // Handle.Value rather than through GetHandleByObjectIdTransaction; Value is a long, so
            // it is stored in decimal, e.g. a handle shown as 2A in hexadecimal is saved as "42".
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_AGID", csHandleAG);
            // Salvo il punto di plottata
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PNTPLTX", cPointPlot.X.ToString());
            // The plot point is split into one key per coordinate, so restoring it means parsing
            // ANP_PROFILE_PNTPLTX, PNTPLTY and PNTPLTZ and recombining all three into a Point3d.
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PNTPLTY", cPointPlot.Y.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PNTPLTZ", cPointPlot.Z.ToString());
            // Salz l'eliminazione di AG 
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_STREB", "0");
            // Altri parametri
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_COLOR", nColorIndex.ToString());
            // The font size is a double, so a fractional size such as 2.5 is kept as written
            // rather than truncated to an integer.
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FONTSZ", nFontSize.ToString());
            // The band height is stored the same way; like every number here, it carries the
            // current culture's decimal separator.
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_HFINCHE", dHeightFinche.ToString());
            // Salvo l'handle del blocco nella polilinea
            Program.AnpDocument.Database.SetXDataTransaction(cPolylineId, AnpCommon.AppXDataName, "ANP_PROFILE_BKID", nCreteBoxHandle.ToString());

            long nHandle;
            // nHandle is reused below for the projection polyline, so the reference point's handle
            // must be written before that later Get overwrites it.
            AnpPromptMng.GetHandleByObjectIdTransaction(cPointRefId, out nHandle);
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PNT", nHandle.ToString());
            // The horizontal and vertical scales are stored under separate keys, so a profile with
            // different X and Y factors keeps both values exactly as passed in.
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_SCALAX", dScalaX.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_SCALAY", dScalaY.ToString());
            // The title width of the bands is saved along with the scales; it is a double and goes
            // through the same culture-dependent ToString().
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_LTITLEFINCHE", dLenghtTitleFinche.ToString());
            // The projection polyline is the only reference checked before use: if its id is null,
            // invalid or erased, ANP_PROFILE_PLPROJID is skipped entirely, while the other ids
            // passed in are converted without such checks.
            if (cPolylineProjId != ObjectId.Null && cPolylineProjId.IsValid && !cPolylineProjId.IsErased)
            {
                // nHandle is overwritten here; the reference point's value was already saved, so
                // the order of these two writes matters.
                AnpPromptMng.GetHandleByObjectIdTransaction(cPolylineProjId, out nHandle);
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJID", nHandle.ToString());
            }
            // Each boolean option is written in both cases, as "1" for true and "0" for false, so
            // the key is present whichever way the option is set and readers can compare against
            // "1".
            if (bGetAxePoints)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_GETAXEPNTS", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_GETAXEPNTS", "0");
            }
            // The box flag controls no other write here: the sheet index and box width and height
            // further down are written even when bCreateBox is false.
            if (bCreateBox)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_CREATEBOX", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_CREATEBOX", "0");
            }
            // Numbering and drawing of the stakes are separate flags, so a profile can number
            // stakes without drawing them in plan, or the reverse.
            if (bNumPicchetti)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_NUMPICCHETTI", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_NUMPICCHETTI", "0");
            }
            if (bDrawPicchetti)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPLAN", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPLAN", "0");
            }
            if (bDrawVertexPlan)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_VERTICIPLAN", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_VERTICIPLAN", "0");
            }
            // Stakes on the projection get a flag of their own, written even when no projection
            // polyline or projection model was passed.
            if (bDrawPicchproj)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPROJ", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPROJ", "0");
            }
            if (bProjOnTerrain)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PROJONTERRAIN", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PROJONTERRAIN", "0");
            }
            // The sampling switch and the sampling interval are stored independently; dIntCamp is
            // written below whether or not bIntCamp is true.
            if (bIntCamp)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_INTCAMP", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_INTCAMP", "0");
            }
            if (bProfileEnel)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_ENEL", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_ENEL", "0");
            }
            // Because this interval is saved unconditionally, a reader should check
            // ANP_PROFILE_INTCAMP before using it.
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_CAMPIONAMENTO", dIntCamp.ToString());
            // The sheet index is an int, so it is stored without decimals, e.g. 3 becomes "3",
            // while the width and height that follow are doubles.
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOINDEX", nIndexPage.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOW", dWidthBox.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOH", dHeightBox.ToString());
            // The reference chainage is saved as given; for example, 0 is stored as "0".
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PROGRRIF", dProgrRif.ToString());
            // The stake text height is the last plain value written before the band settings.
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_HEIGHTPICCH", dHTestoPicch.ToString());

            // The band flags are written last, through the transactional variant to match every
            // write above; SaveFincheProfiloXDATA is not called from here.
            SaveFincheProfiloXDATATr(cBlockId, cFinche);
        }
        /// <summary>
        /// Writes cFinche's band visibility flags, using the same keys in the same order as
        /// SaveFincheProfiloXDATATr but through SetXData instead of SetXDataTransaction. A band
        /// added to one of the two methods must be added to the other as well, or blocks saved by
        /// one path will lack keys that the other writes. cFinche is read without a null check, so
        /// it must be supplied.
        /// </summary>
        public void SaveFincheProfiloXDATA(ObjectId cBlockId, AnpProfileFinche cFinche)
        {
            // Every band flag becomes "1" or "0" and is written in both branches, so readers can
            // test each key against "1" without handling a third value.
            if (cFinche.ViewFincaPicchetti)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPICCHETTI", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPICCHETTI", "0");
            }
            if (cFinche.ViewFincaPunti)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPUNTI", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPUNTI", "0");
            }
            if (cFinche.ViewFincaDistParz)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPARZ", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPARZ", "0");
            }
            if (cFinche.ViewFincaDistProgr)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGR", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGR", "0");
            }
            // Terrain elevations, slopes and slopes in degrees each have a separate key, so any
            // combination of these bands can be shown.
            if (cFinche.ViewFincaQuoteTerreno)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTETERR", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTETERR", "0");
            }
            if (cFinche.ViewFincaPendenze)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZE", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZE", "0");
            }
            if (cFinche.ViewFincaPendenzeGradi)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRAD", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRAD", "0");
            }
            if (cFinche.ViewFincaDistEttometriche)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTETTOM", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTETTOM", "0");
            }
            // AGGIUNTO 17/05/2023
            if (cFinche.ViewFincaDistanzeIncl)
            {
                // The inclined-distance band and its progressive form below have separate flags
                // that do not depend on the partial and progressive distance flags above.
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTINCLINATE", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTINCLINATE", "0");
            }
            if (cFinche.ViewFincaDistanzeInclProgr)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTINCLINATEPROGR", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTINCLINATEPROGR", "0");
            }
            // 15/03/2024 Finca progr
            if (cFinche.ViewFincaPicchettiProg)
            {
                // The next five keys end in PROG and have properties of their own on cFinche; they
                // do not depend on the base flags written above.
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPICCHETTIPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPICCHETTIPROG", "0");
            }
            if (cFinche.ViewFincaDistProgrProg)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGRPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGRPROG", "0");
            }
            if (cFinche.ViewFincaQuoteProg)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTEPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTEPROG", "0");
            }
            if (cFinche.ViewFincaPendenzeProg)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEPROG", "0");
            }
            if (cFinche.ViewFincaPendenzeGradProg)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRADPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRADPROG", "0");
            }

            // 25/02/2025 Finca Altra progr
            if (cFinche.ViewFincaDistProgrOtherProg)
            {
                // The OTHERPROG group adds four more independent flags for distances, elevations,
                // slopes and slopes in degrees, each under its own key.
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGROTHERPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGROTHERPROG", "0");
            }
            if (cFinche.ViewFincaQuoteOtherProg)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTEOTHERPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTEOTHERPROG", "0");
            }
            if (cFinche.ViewFincaPendenzeOtherProg)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEOTHERPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEOTHERPROG", "0");
            }
            if (cFinche.ViewFincaPendenzeGradOtherProg)
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRADOTHERPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRADOTHERPROG", "0");
            }
            // 12/07/2024
            string csFincheNuove = "";
            // FincheNuove is flattened into one string with a '$' after every entry, so ["A","B"]
            // becomes "A$B$" and an empty list gives "". Splitting on '$' therefore leaves a
            // trailing empty piece to drop, and an entry that contains '$' would come back as two
            // entries.
            foreach (string cF in cFinche.FincheNuove)
            {
                // String concatenation treats a null entry as empty, so a null element adds only
                // "$", e.g. ["A", null] becomes "A$$".
                csFincheNuove = csFincheNuove + cF + "$";
            }
            // The key is written even when the list is empty, in which case it holds an empty
            // value.
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_NOVEFINCHE", csFincheNuove);
        }
        /// <summary>
        /// Transactional twin of SaveFincheProfiloXDATA and called at the end of SaveXDATATr; it
        /// writes the same keys with the same "1"/"0" encoding, each through SetXDataTransaction.
        /// </summary>
        public void SaveFincheProfiloXDATATr(ObjectId cBlockId, AnpProfileFinche cFinche)
        {
            // The key strings here must match SaveFincheProfiloXDATA character for character,
            // since the same reader has to handle blocks saved by either path.
            if (cFinche.ViewFincaPicchetti)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPICCHETTI", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPICCHETTI", "0");
            }
            if (cFinche.ViewFincaPunti)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPUNTI", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPUNTI", "0");
            }
            if (cFinche.ViewFincaDistParz)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPARZ", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPARZ", "0");
            }
            if (cFinche.ViewFincaDistProgr)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGR", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGR", "0");
            }
            if (cFinche.ViewFincaQuoteTerreno)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTETERR", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTETERR", "0");
            }
            if (cFinche.ViewFincaPendenze)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZE", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZE", "0");
            }
            if (cFinche.ViewFincaPendenzeGradi)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRAD", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRAD", "0");
            }
            // The hectometric-distance band is saved as one flag like the others; it shares no key
            // with the distance bands above.
            if (cFinche.ViewFincaDistEttometriche)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTETTOM", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTETTOM", "0");
            }
            // AGGIUNTO 17/05/2023
            if (cFinche.ViewFincaDistanzeIncl)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTINCLINATE", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTINCLINATE", "0");
            }
            if (cFinche.ViewFincaDistanzeInclProgr)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTINCLINATEPROGR", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTINCLINATEPROGR", "0");
            }
            // 15/03/2024 Finca progr
            if (cFinche.ViewFincaPicchettiProg)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPICCHETTIPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPICCHETTIPROG", "0");
            }
            if (cFinche.ViewFincaDistProgrProg)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGRPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGRPROG", "0");
            }
            if (cFinche.ViewFincaQuoteProg)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTEPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTEPROG", "0");
            }
            if (cFinche.ViewFincaPendenzeProg)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEPROG", "0");
            }
            if (cFinche.ViewFincaPendenzeGradProg)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRADPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRADPROG", "0");
            }

            // 25/02/2025 Finca Altra progr
            if (cFinche.ViewFincaDistProgrOtherProg)
            {
                // The OTHERPROG flags go through the transactional writer here, as in the rest of
                // this method.
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGROTHERPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGROTHERPROG", "0");
            }
            if (cFinche.ViewFincaQuoteOtherProg)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTEOTHERPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTEOTHERPROG", "0");
            }
            if (cFinche.ViewFincaPendenzeOtherProg)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEOTHERPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEOTHERPROG", "0");
            }
            if (cFinche.ViewFincaPendenzeGradOtherProg)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRADOTHERPROG", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRADOTHERPROG", "0");
            }

            // 12/07/2024
            string csFincheNuove = "";
            // Same '$' joining as in SaveFincheProfiloXDATA: ["A","B"] becomes "A$B$", and an
            // empty list gives an empty string.
            foreach (string cF in cFinche.FincheNuove)
            {
                csFincheNuove = csFincheNuove + cF + "$";
            }
            // Written even when empty, so both save paths leave the same set of keys on the block.
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_NOVEFINCHE", csFincheNuove);
        }


        #endregion

        #region Private Methods
        /// <summary>
        /// Marks a point by drawing a line that starts and ends at cPoint on layer csLayer, stores
        /// that line's handle under the key csXDATA in cId's extended data, and returns the line.
        /// The document is locked for the whole sequence, and the lock is released when the using
        /// block ends, including through the return inside it.
        /// </summary>
        private AcadEntity SavePoint(string csLayer, ObjectId cId, Point3d cPoint, string csXDATA)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // A line whose start and end are the same coordinate has zero length and marks
                // only that point.
                AcadLine oAcadLine = AnpPromptMng.DrawLine(cPoint, cPoint, csLayer);
                long nHandleLine;
                // The handle is stored instead of the ObjectID because AutoCAD handles persist
                // with the drawing, while ObjectIds are valid only for the current session.
                AnpPromptMng.GetHandleByObjectId(oAcadLine.ObjectID, out nHandleLine);
                // This write uses SetXData, not the transactional writer used in SaveXDATATr.
                Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, csXDATA, nHandleLine.ToString());

                // The line is returned through the general AcadEntity interface, so callers can
                // handle it like any other drawn entity.
                return (AcadEntity)oAcadLine;
            }

        }
        /// <summary>
        /// Does the same steps as SavePoint but does not lock the document itself, so the caller
        /// must already be in a context where the drawing may be modified, such as inside a command
        /// or an existing lock.
        /// </summary>
        private AcadEntity SavePointOnTr(string csLayer, ObjectId cId, Point3d cPoint, string csXDATA)
        {
            AcadLine oAcadLine = AnpPromptMng.DrawLine(cPoint, cPoint, csLayer);
            long nHandleLine;
            AnpPromptMng.GetHandleByObjectId(oAcadLine.ObjectID, out nHandleLine);
            // The marker's handle goes on cId under the caller's key; calling this again with the
            // same key on the same object writes a new marker's handle under that key.
            Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, csXDATA, nHandleLine.ToString());

            return (AcadEntity)oAcadLine;

        }
        #endregion
    }
}
