/*
 * Extracts the geometry of a corridor baseline and turns it into drawing objects and surfaces.
 * GetCorridorSurfaces locks the document and hands one baseline to BaseLine_Process, which walks
 * its regions. For each region, Region_Process samples every station's assembly links into shape
 * objects and records the outermost points on each side, and CreateBaseLineRegionSurface stitches
 * neighbouring stations together with 3D faces on layers named per link group. When the region's
 * assembly carries a target subassembly, or pasting is switched on, AddBoundPolyline,
 * CreateCorridorSurface and AddCorridorToSurface build a temporary TIN from the edge points, then
 * push hide boundaries and optionally pasted data into the target surface. The corridor name set
 * through Corridor prefixes every generated name, and the subassembly XML table is loaded once
 * into a DataSet shared by the colour lookup and the target test.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AECC.Interop.UiRoadway;
using Autodesk.AECC.Interop.Roadway;
using Autodesk.AECC.Interop.Land;
using System.Data;

namespace Virtual
{
    internal class RensavikCorridorMng
    {

        #region Declaration

        /// <summary>
        /// Corridor being processed; assigning it through the Corridor property also copies its
        /// name into m_csName, which every generated name depends on.
        /// </summary>
        private AeccCorridor m_cCorridor               = null;
        /// <summary>
        /// Surface that receives the hide boundaries and, when pasting is on, the temporary
        /// corridor TIN of each qualifying region.
        /// </summary>
        private AeccSurface m_cSurfaceTarget           = null;
        /// <summary>
        /// Prefix for every layer, surface, boundary and XData string built here; it stays empty
        /// until Corridor is assigned, because neither constructor sets it.
        /// </summary>
        private string m_csName                        = "";
        /// <summary>
        /// When true, BaseLine_Process ends by drawing the filtered main feature lines as 3D
        /// polylines, once per baseline.
        /// </summary>
        private bool m_bCreatePolyLine                 = false;
        /// <summary>
        /// When true, every region goes through the temporary TIN path and the TIN is pasted into
        /// the target, even when VerifyRegionTarget finds no target subassembly.
        /// </summary>
        private bool m_bPasteSurfaces                  = false;

        /// <summary>
        /// COM application handles, filled by GetCivilConnection the first time the AeccDocument or
        /// AeccRoadDocument getter finds them null.
        /// </summary>
        private IAeccApplication m_cAeccApp            = null;
        private IAeccDocument m_cAeccDoc               = null;
        private IAeccRoadwayApplication m_cAeccRoadApp = null;
        private IAeccRoadwayDocument m_cAeccRoadDoc    = null;
        
        /// <summary>
        /// Subassembly table read from the XML file on first use by either GetSubAssemblyColor or
        /// VerifyRegionTarget and reused afterwards; only its first table is consulted, through the
        /// NAME, COLOR and TARGET columns.
        /// </summary>
        private DataSet m_cCodesDataSet                =null;
        #endregion

        #region Properties

        public String Name
        {
            get
            {
                return this.m_csName;
            }
        }

        public AeccCorridor Corridor
        {
            get
            {
                return m_cCorridor;
            }
            set
            {
                // A null value throws here, since the name is read from the corridor straight
                // away.
                m_cCorridor = value;
                m_csName = m_cCorridor.Name;
            }
        }

        public AeccSurface SurfaceTarget
        {
            get
            {
                return m_cSurfaceTarget;
            }
            set
            {
                m_cSurfaceTarget = value;
            }
        }
        
        #endregion

        public RensavikCorridorMng()
		{
		}

        /// <summary>
        /// Stores the target surface and the two switches only; Corridor must still be assigned
        /// before processing so that Name, and with it every generated layer and surface name,
        /// carries the corridor prefix.
        /// </summary>
        public RensavikCorridorMng(AeccSurface cSurfaceTarget, bool bCreatePolyLine, bool bPasteSurfaces)
        {
            m_cSurfaceTarget    = cSurfaceTarget;
            m_bCreatePolyLine   = bCreatePolyLine;
            m_bPasteSurfaces    = bPasteSurfaces;
        }

        /// <summary>
        /// Processes one baseline; numBaseLine is used only in progress messages and in layer,
        /// surface and boundary names, so each baseline of a corridor needs its own number to keep
        /// those names apart.
        /// </summary>
        public bool GetCorridorSurfaces(IAeccBaseline cBaseLine, int numBaseLine)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }


            Document document = Program.LandDocument.ActiveDocument;
            // The lock is held across the whole baseline run, so every drawing change made by the
            // nested calls, including their own locks, happens inside it.
            using (document.LockDocument())
            {
                // An exception escaping any region stops the remaining regions and the polyline
                // step; objects already created stay in the drawing and the caller only gets false
                // after the message box.
                try
                {
                    this.BaseLine_Process(cBaseLine, numBaseLine);
                    return true;
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return false;
                }
            }
        }

        #region Polyline Creation

        // Aggiunge le polilinee per ogni single point object nell'area del corridoio.
        public void CreatePolyLinesFromFeatureLines(IAeccBaseline cBaseLine, int num_baseLine)
        {
            #region Layer Creation

            // A single fixed layer collects the polylines of every baseline and corridor; they are
            // told apart only by their XData tag.
            string csLayerFeatLines = "RENSAVIK-PLC-POLYCORR";

            ObjectId coLayerId;
            RensavikLayerMngr cLayerMng = new RensavikLayerMngr();
            cLayerMng.Create(csLayerFeatLines, true, Color.FromColorIndex(ColorMethod.ByLayer, 7), false, out coLayerId);
            #endregion

            // Only the main baseline feature lines are read; each collection item is itself a list
            // of feature lines indexed from zero.
            AeccBaselineFeatureLines cMainBaseLineFeatureLines = cBaseLine.MainBaselineFeatureLines;
            AeccFeatureLinesCol cMainBaseLineFeatureLinesCol   = cMainBaseLineFeatureLines.FeatureLinesCol;

            ArrayList cLinee = new ArrayList();
            int numMaxPoint  = 0;
            
            foreach (AeccFeatureLines cSingleFeatureLines in cMainBaseLineFeatureLinesCol)
            {
                // Here we iterate on each single alignment of the baseline
                for (int num_SingleFeatureLine = 0; num_SingleFeatureLine < cSingleFeatureLines.Count; num_SingleFeatureLine++)
                {
                    //Here we iterate on each single point object of the alignment <**CODICE**>
                    try
                    {
                        // Any exception while reading one feature line skips just that line, so
                        // the result list only holds lines that were read completely.
                        ArrayList cPointsLine = new ArrayList();

                        AeccFeatureLine cFeature  = cSingleFeatureLines.Item(num_SingleFeatureLine);
                        // Feature lines whose code contains "_Sub" are dropped before any of their
                        // points are read.
                        if (cFeature.CodeName.Contains("_Sub"))
                            continue;
                        AeccFeatureLinePoints cFeatureLinePoints = cFeature.FeatureLinePoints;
                        RensavikFeatureLine cFeatureLine = new RensavikFeatureLine();
                        // The name is the code plus the line's position inside its own collection,
                        // e.g. code "K" at position 0 gives "K_0".
                        cFeatureLine.Name = cFeature.CodeName + "_" + num_SingleFeatureLine.ToString();
                        cFeatureLine.Code = cFeature.CodeName;
                        ArrayList cCoordsFeatl = new ArrayList();
                        // This running maximum is overwritten after the loop by
                        // GetNumMaxPointsInFeatLines, so it plays no part in the filtering.
                        if (cFeatureLinePoints.Count > numMaxPoint)
                            numMaxPoint = cFeatureLinePoints.Count;
                        for (int num_FeatureLinePoint = 0; num_FeatureLinePoint < cFeatureLinePoints.Count; num_FeatureLinePoint++)
                        {
                            //Here we iterate on each single point of the single point object
                            AeccFeatureLinePoint cFeatlPoint = cFeatureLinePoints.Item(num_FeatureLinePoint);
                            double[] csdCoords               = (double[])cFeatlPoint.XYZ;

                            cPointsLine.Add(csdCoords);

                            cCoordsFeatl.Add(cFeatlPoint.XYZ);

                            // The third point (index 2) is the reference point that GetConfrMetod
                            // and GetFeatureLinesPrincipal compare; a line with fewer than three
                            // points never assigns it here.
                            if (num_FeatureLinePoint == 2)
                            {
                                cFeatureLine.PuntoStartRifX = csdCoords[0];
                                cFeatureLine.PuntoStartRifY = csdCoords[1];
                                cFeatureLine.PuntoStartRifZ = csdCoords[2];
                            }
                        }
                        cFeatureLine.Points = cPointsLine;
                        cLinee.Add(cFeatureLine);
                    }
                    catch
                    {
                        continue;
                    }
                }
            }

            // The threshold is the most frequent point count, not the largest one: lines shorter
            // than it are dropped later, longer ones are kept.
            numMaxPoint = GetNumMaxPointsInFeatLines(cLinee);

            // Decides once for the whole set whether the duplicate tests compare reference X or
            // reference Y.
            bool bMet = GetConfrMetod(cLinee);
            ArrayList cLineePrincList;
            GetFeatureLinesPrincipal(bMet,cLinee, numMaxPoint,out cLineePrincList);

            foreach (RensavikFeatureLine feature in cLineePrincList)
            {
                Autodesk.AutoCAD.Interop.Common.Acad3DPolyline cBoundaryPolyline = this.CreatePolyLine(feature.Points, csLayerFeatLines);
                // The COM ObjectID is wrapped as an ObjectId so the XData helper can address the
                // new polyline; the tag value is Name, a space, then the feature line name.
                ObjectId oId = new ObjectId(new IntPtr(cBoundaryPolyline.ObjectID));
                Program.LandDocument.Database.SetXData(oId,"VIRTUAL","POLYCORR", Name + " " + feature.Name);
            }
        }
        #endregion

        #region Processing BaseLine
        /// <summary>
        /// Esegue la processizzazione di un singolo Baseline
        /// </summary>
        /// <param name="cBaseLine">Baseline corrente del corrdioio</param>
        /// <returns></returns>
        private void BaseLine_Process(IAeccBaseline cBaseLine, int numBaseLine)
        {
            // Region numbers start at 1 in enumeration order and end up in layer, surface and
            // boundary names.
            AeccBaselineRegions cBaselineRegions = cBaseLine.BaselineRegions;
            int num_Region = 0;
            foreach (AeccBaselineRegion cBaselineRegion in cBaselineRegions)
            {
                num_Region++;

                string csMessage = RensavikCustomResource.lblExtractData + " Corridor - " + this.Name + " - BaseLine " + numBaseLine.ToString() + " - Region " + num_Region.ToString();
                // The progress message names corridor, baseline and region so the user can follow
                // which region is being extracted.
                Program.LandDocument.StepEvent(csMessage, false);
                ArrayList cBaselineRegionStations;
                ArrayList cPointsLineStart;
                ArrayList cPointsLineEnd;
                // The station list and the two edge lists come back in step, one entry per sampled
                // station; stations after an assembly error are missing from all three.
                this.Region_Process(cBaseLine, cBaselineRegion,
                                out cBaselineRegionStations,
                                out cPointsLineStart,
                                out cPointsLineEnd);

                // Faces are drawn for every region, whatever the target test below decides.
                this.CreateBaseLineRegionSurface(numBaseLine, num_Region, cBaselineRegionStations);

                // The temporary TIN path runs when the region's assembly holds a subassembly
                // flagged as target in the XML table, or always when pasting is on.
                if (VerifyRegionTarget(cBaselineRegion) || m_bPasteSurfaces)
                {
                    Autodesk.AutoCAD.Interop.Common.Acad3DPolyline cBoundary3DPolyLine;
                    Autodesk.AutoCAD.Interop.Common.Acad3DPolyline cBoundary3DPolyLineRotate;

                    // Gives one closed outline, or for a looping edge two closed rings with the
                    // longer as main; both stay null if building fails, and the following steps
                    // then log or absorb their own errors.
                    AddBoundPolyline(cPointsLineStart, cPointsLineEnd, out cBoundary3DPolyLine, out cBoundary3DPolyLineRotate);

                    AeccTinSurface cCorrSurface;
                    this.CreateCorridorSurface(cPointsLineStart, cPointsLineEnd, cBoundary3DPolyLine, cBoundary3DPolyLineRotate,
                                                numBaseLine, num_Region, out cCorrSurface);

                    // This is the last use of the boundary polylines and the temporary TIN, which
                    // are deleted right after, so it has to run before the deletes.
                    this.AddCorridorToSurface(cCorrSurface, cBoundary3DPolyLine, cBoundary3DPolyLineRotate,numBaseLine,num_Region);

                    try
                    {
                        // The boundary polylines are only helpers for the surface boundaries and
                        // are removed from model space once used.
                        if (cBoundary3DPolyLine != null)
                        {
                            cBoundary3DPolyLine.Delete();
                        }

                        if (cBoundary3DPolyLineRotate != null)
                        {
                            cBoundary3DPolyLineRotate.Delete();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Editor ed = Program.LandDocument.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    }
                    //Elimino la superficie temporanea
                    try
                    {
                        // cCorrSurface is null when creation failed, so the empty catch also
                        // covers that case.
                        cCorrSurface.Delete();
                    }
                    catch { }
                }
                Program.LandDocument.StepEvent("", true);
            }
            // Feature-line polylines are built once per baseline, after all regions have been
            // processed.
            if (m_bCreatePolyLine) CreatePolyLinesFromFeatureLines(cBaseLine, numBaseLine);
        }

        /// <summary>
        /// Ritorna il documento attivo in generico Aecc Document
        /// </summary>
        public IAeccDocument AeccDocument
        {
            get
            {
                // Connects on first use; the active document is read again on every call, so the
                // property follows a change of active document.
                if (m_cAeccApp == null)
                    this.GetCivilConnection();

                m_cAeccDoc = (IAeccDocument)m_cAeccApp.ActiveDocument;
                return m_cAeccDoc;
            }
        }

        public IAeccRoadwayDocument AeccRoadDocument
        {
            get
            {
                // Same lazy connection as AeccDocument, returning the roadway view of the active
                // document that supplies corridors and the road state.
                if (m_cAeccRoadApp == null)
                    this.GetCivilConnection();

                m_cAeccRoadDoc = (IAeccRoadwayDocument)m_cAeccRoadApp.ActiveDocument;
                return m_cAeccRoadDoc;
            }
        }
        /// <summary>
        /// Ottiene  la connessione con le librerie di Aecc
        /// </summary>
        /// <returns></returns>
        public bool GetCivilConnection()
        {
            // Returns false without connecting when there is no active document.
            Document document = Program.LandDocument.ActiveDocument;
            if (document == null)
            {
                MessageBox.Show("Nessun Documento trovato!");
                return false;
            }

            using (document.LockDocument())
            {
                try
                {
                    // Both COM application objects are fetched from the host application by
                    // ProgID; any failure returns false, leaving whichever field was not yet
                    // assigned unchanged.
                    Autodesk.AutoCAD.Interop.AcadApplication acad = (Autodesk.AutoCAD.Interop.AcadApplication)
                        Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
                    m_cAeccApp=(IAeccApplication)
                        acad.GetInterfaceObject("AeccXUiLand.AeccApplication.7.0");
                    m_cAeccRoadApp=
                        (IAeccRoadwayApplication)acad.GetInterfaceObject("AeccXUiRoadway.AeccRoadwayApplication.7.0");
                }
                catch{ return false; }
            }
            return true;
        }
        
        /// <summary>
        /// Ottiene le proprietà di una regione tra due estremi devsetazione.
        /// </summary>
        /// <param name="cBaseLine"></param>
        /// <param name="cBaselineRegion"></param>
        /// <param name="cBaselineRegionStations"></param>
        /// <param name="cPointsLineStart"></param>
        /// <param name="cPointsLineEnd"></param>
        private void Region_Process(IAeccBaseline cBaseLine,
                                    AeccBaselineRegion cBaselineRegion,
                                    out ArrayList cBaselineRegionStations,
                                    out ArrayList cPointsLineStart,
                                    out ArrayList cPointsLineEnd)
        {
            String csName;
            double dX                   = 0.0;
            double dY                   = 0.0;
            double dZ                   = 0.0;

            cBaselineRegionStations     = new ArrayList();
            cPointsLineStart            = new ArrayList();
            cPointsLineEnd              = new ArrayList();

            // The road state supplies the station/offset/elevation to XYZ conversion; alignment
            // and profile come from the baseline being processed.
            AeccRoadwayState cAeccRoadState   = this.AeccRoadDocument.RoadwayState;
            AeccAlignment cAeccAlign          = cBaseLine.Alignment;
            AeccProfile cAeccProfile          = cBaseLine.Profile;
            AeccAppliedAssemblies cAccAppliedAssemblies = cBaselineRegion.AppliedAssemblies;
            // Stations are taken in sorted order, so consecutive entries of the output lists are
            // neighbouring cross sections, which CreateBaseLineRegionSurface and AddBoundPolyline
            // rely on.
            double[] stations                 = cBaselineRegion.GetSortedStations();
            
            // Cleared by the first link that throws; the station in progress is still recorded,
            // and the loop returns at the start of the next station.
            bool bRuningAssemblyGeneration = true;

            foreach(double station in stations)
            {
                if (!bRuningAssemblyGeneration)
                { 
                    return;
                }

                // Largest positive and most negative offset seen at this station; both start at
                // zero, so only points lying strictly off the baseline on either side can replace
                // them.
                double USpan = 0;
                double LSpan = 0;
                double[] scoLTP = new double[3];
                double[] scoRTP = new double[3];

                // A new shape manager per station is added to the result before its links are
                // read, so a station whose links fail still appears in the list.
                AeccAppliedAssembly AppliedAssemblyValue = cBaseLine.get_AppliedAssembly(station);
                RensavikShapeMng cStationShapeMng = new RensavikShapeMng();
                cStationShapeMng.Station = station;
                cBaselineRegionStations.Add(cStationShapeMng);

                // Set once a point has been read at this station; it decides whether a later link
                // error is shown to the user.
                int numCatchLine = 0;
                foreach (AeccCalculatedLink AppliedCalculatedLinkValue in AppliedAssemblyValue.GetLinks())
                {
                    try
                    {
                        AeccSubassembly AppliedSubassemblyValue = AppliedCalculatedLinkValue.SubassemblyBelongedTo.SubassemblyDbEntity;

                        csName = AppliedSubassemblyValue.Name;
                        RensavikShape cShapeType = new RensavikShape();
                        cShapeType.Name = csName;

                        try
                        {
                            // The subassembly type is the second dot-separated part of the .NET
                            // class name; without a dot it is not assigned, and a failure sets it
                            // to an empty string.
                            string[] cSubAssemblyNameClassArray = AppliedSubassemblyValue.DotNetClassName.Split('.');
                            if (cSubAssemblyNameClassArray.Length > 1)
                            {
                                cShapeType.SubAssemblyType = cSubAssemblyNameClassArray[1];
                            }
                        }
                        catch
                        {
                            cShapeType.SubAssemblyType = "";
                        }

                        cStationShapeMng.AddShape(cShapeType);

                        RensavikShapeLink cShapeTypeLink = new RensavikShapeLink();
                        // Each calculated link becomes one shape holding one link whose points are
                        // added below in calculated order.
                        cShapeType.AddShapeLink(cShapeTypeLink);
                        //Ciclo su tutti i link del Assembly

                        foreach (AeccCalculatedPoint AppliedCalculatedPointValue in
                            AppliedCalculatedLinkValue.CalculatedPoints)
                        {
                            numCatchLine = 1;
                            // The point comes back relative to the baseline as station, offset and
                            // elevation; SoeToXyz converts it, and the profile elevation at that
                            // station is added to the Z it returns.
                            double[] sco = AppliedCalculatedPointValue.GetStationOffsetElevationToBaseline() as double[];
                            double elevationAlign = cAeccProfile.ElevationAt(sco[0]);
                            cAeccRoadState.SoeToXyz(cAeccAlign, sco[0], sco[1], sco[2], ref dX, ref dY, ref dZ);
                            RensavikShapePoint cShapPoint = new RensavikShapePoint(dX, dY, dZ + elevationAlign);
                            cShapeTypeLink.AddShapePoint(cShapPoint);

                            // Offsets are measured from the baseline and start at zero. The
                            // greatest positive offset is taken as one edge and the most negative
                            // as the other. If a station has no point on a side, that side takes
                            // the baseline point at that station.
                            if (USpan < sco[1])
                            {
                                USpan = sco[1];
                                double[] scoAppoggioLTP = { dX, dY, dZ + elevationAlign };
                                scoLTP = scoAppoggioLTP;
                            }

                            if (LSpan > sco[1])
                            {
                                LSpan = sco[1];
                                double[] scoAppoggioRTP = { dX, dY, dZ + elevationAlign };
                                scoRTP = scoAppoggioRTP;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Only an error after a point was read shows a message; in either case the
                        // remaining links of this station and all later stations of the region are
                        // abandoned.
                        if (numCatchLine == 1) MessageBox.Show(ex.Message + " " + RensavikCustomResource.msgErrorRegionExtract);
                        bRuningAssemblyGeneration = false;
                        break;
                    }
                }
                // Example: offsets -3.5, 0 and 4.2 give USpan 4.2 and LSpan -3.5 and keep both
                // captured points; if no offset is negative, LSpan stays 0 and that edge falls
                // back to the baseline point at offset 0.
                if (USpan == 0 || LSpan == 0)
                {
                    double elevationBase = cAeccProfile.ElevationAt(station);
                    cAeccRoadState.SoeToXyz(cAeccAlign, station, 0.0, 0.0, ref dX, ref dY, ref dZ);
                    double[] scoBase = { dX, dY, dZ + elevationBase };
                    if (USpan == 0) scoLTP = scoBase;
                    if (LSpan == 0) scoRTP = scoBase;
                }
                // Start and end lists always grow together, one XYZ triplet each per station,
                // which AddBoundPolyline and CreateCorridorSurface rely on.
                cPointsLineStart.Add(scoLTP);
                cPointsLineEnd.Add(scoRTP);
            }
            return;
        }
        
        /// <summary>
        /// Genera la/e superficie/i triangolate sulla/e quale/i verrà/verranno applicato/i il corridoio.
        /// </summary>
        /// <param name="numBaseLine"></param>
        /// <param name="numRegion"></param>
        /// <param name="cBaselineRegionStation"></param>
        private void CreateBaseLineRegionSurface(int numBaseLine, int numRegion, ArrayList cBaselineRegionStation)
        {
            //Dobbiamo generare le triangle faces e aggiungerli al group
            int numPointStation = cBaselineRegionStation.Count;

            // At least two stations are needed to form a strip of faces.
            if (numPointStation <= 1)
                return;

            RensavikLayerMngr cLayerMng = new RensavikLayerMngr();
            string csLayerName = "";

            // Ciclo su tutte le stazioni del corridoio
            for (int i = 0; i < numPointStation - 1; i++)
            {
                RensavikShapePoint v1TempPlusDx    = null;
                RensavikShapePoint v1TempPlusSx    = null;

                RensavikShapePoint v3TempPlusDx    = null;
                RensavikShapePoint v3TempPlusSx    = null;


                // Each pass pairs station i with station i+1, so n stations give n-1 strips.
                RensavikShapeMng cShapeNoized      = (RensavikShapeMng)cBaselineRegionStation[i];
                RensavikShapeMng cShapeNoized_dx   = (RensavikShapeMng)cBaselineRegionStation[i + 1];

                // Link groups are keyed by '|'-joined strings; the same key at both stations is
                // what allows their links to be stitched together.
                Hashtable cProStationsShape   = cShapeNoized.GetLinkGroups();
                Hashtable cDevStationsShape   = cShapeNoized_dx.GetLinkGroups();

                foreach(string ckey in cProStationsShape.Keys)
                {
                    string[] tempkeyDx = ckey.Split('|');

                    // The first key part names the layer and the last part picks the colour; e.g.
                    // corridor "C", baseline 1, region 2 and key "A|B" give layer
                    // "RENSAVIK-SURF-CORR-C1.2_A", coloured by the row whose NAME starts "B".
                    string sTempStartDx = tempkeyDx[0];
                    string sTempEndDx   = tempkeyDx[tempkeyDx.Length - 1];

                    csLayerName = "RENSAVIK-SURF-CORR-" + this.Name + numBaseLine.ToString() + "." + numRegion.ToString() + "_" + sTempStartDx;

                    string csTempColor;
                    GetSubAssemblyColor(sTempEndDx, out csTempColor);

                    // The colour string from the XML table is converted here, with RGB 181,176,166
                    // handed over as the second colour argument.
                    Color colorDx = RensavikCommon.GetColorFromString(csTempColor, Color.FromRgb(181, 176, 166));
                    ObjectId cLayID;
                    // The layer is created and tagged for every key of station i, even when the
                    // next station lacks that key and nothing is drawn on it.
                    cLayerMng.Create(csLayerName, false, colorDx, true, out cLayID);

                    if(cLayID != ObjectId.Null)
                    {
                        // Two XData entries mark the layer as a corridor surface layer; the second
                        // always carries "1".
                        Program.LandDocument.Database.SetXData(cLayID,
                         "VIRTUAL", "CORRIDORSURFACE", csLayerName);

                        Program.LandDocument.Database.SetXData(cLayID,
                         "VIRTUAL", "CORRIDORSURFACEOK", "1");
                    }

                    ArrayList cShapeTypeDx = (ArrayList)cProStationsShape[ckey];

                    if (cDevStationsShape.Contains(ckey))
                    {
                        ArrayList cShapeTypeSx = (ArrayList)cDevStationsShape[ckey];
                        int num_shapeTypeDx = cShapeTypeDx.Count;
                        int num_shapeTypeSx = cShapeTypeSx.Count;

                        RensavikShapeLink v2tempDx = null, v4tempDx;

                        // After the swap cShapeTypeDx is the shorter list, so k runs over the
                        // longer one.
                        if (num_shapeTypeDx > num_shapeTypeSx)
                        {
                            ArrayList cShapeTypeSs = cShapeTypeDx;
                            cShapeTypeDx = cShapeTypeSx;
                            cShapeTypeSx = cShapeTypeSs;
                            int num_shapeTypeSs = num_shapeTypeDx;
                            num_shapeTypeDx = num_shapeTypeSx;
                            num_shapeTypeSx = num_shapeTypeSs;
                        }

                        for (int k = 0; k < num_shapeTypeSx; k++)
                        {
                            // Past the end of the shorter list, v2tempDx keeps the last link it
                            // held, so the extra links of the other station are all paired with
                            // that link.
                            if (k < num_shapeTypeDx)
                            {
                                v2tempDx = (RensavikShapeLink)cShapeTypeDx[k];
                                v4tempDx = (RensavikShapeLink)cShapeTypeSx[k];
                            }
                            else
                            {
                                v4tempDx = (RensavikShapeLink)cShapeTypeSx[k];
                            }


                            int num_ShapePointsDx = v2tempDx.PointList.Count;
                            int num_ShapePointsSx = v4tempDx.PointList.Count;

                            // The strip length follows the point count of the v2tempDx link, and
                            // matching points share the same index j at both stations.
                            for (int j = 0; j < num_ShapePointsDx - 1; j++)
                            {
                                v1TempPlusDx = v2tempDx.PointList[j];
                                v3TempPlusDx = v4tempDx.PointList[j];

                                v1TempPlusSx = v2tempDx.PointList[j + 1];
                                v3TempPlusSx = v4tempDx.PointList[j + 1];

                                // Each quad between points j and j+1 becomes two triangles, the
                                // fourth vertex repeating the first; with a0,a1 on one station and
                                // b0,b1 on the next, the faces are (a0,b0,a1) and (a1,b0,b1).
                                RensavikPromptMng.DrawFace(csLayerName, v1TempPlusDx.xyz, v3TempPlusDx.xyz, v1TempPlusSx.xyz, v1TempPlusDx.xyz);
                                RensavikPromptMng.DrawFace(csLayerName, v1TempPlusSx.xyz, v3TempPlusDx.xyz, v3TempPlusSx.xyz, v1TempPlusSx.xyz);
                            }
                        }
                    }
                }
            }
        }
        

        private void AddCorridorToSurface(AeccTinSurface cCorrSurface
                                    , Autodesk.AutoCAD.Interop.Common.Acad3DPolyline cBoundary3DPolyLine
                                    , Autodesk.AutoCAD.Interop.Common.Acad3DPolyline cBoundary3DPolyLineRotate
                                    , int numBaseLine, int numRegion)
        {
            // The temporary TIN is pasted into the target before any boundary is added to it.
            if(m_bPasteSurfaces)
                this.PasteSurfaces(this.m_cSurfaceTarget, cCorrSurface);

            if (cBoundary3DPolyLine != null)
            {
                string csName;
                string csNameRotate;
                // Names carry corridor, baseline and region so each region adds its own pair of
                // boundaries to the target.
                csName       = this.Name + "_BoundHide_" + numBaseLine.ToString() + "_" + numRegion.ToString();
                csNameRotate = this.Name + "_Bound_Rotate_" + numBaseLine.ToString() + "_" + numRegion.ToString();

                try
                {
                    // The main outline becomes a hide boundary on the target; a failure only shows
                    // a message, so the second ring is still tried.
                    this.m_cSurfaceTarget.Boundaries.Add(cBoundary3DPolyLine, csName, AeccBoundaryType.aeccBoundaryHide, true, 1);
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

                try
                {
                    if (cBoundary3DPolyLineRotate != null)
                    {
                        // The second ring exists only when AddBoundPolyline found a looping edge;
                        // it is added as a hide boundary as well.
                        this.m_cSurfaceTarget.Boundaries.Add(cBoundary3DPolyLineRotate, csNameRotate, AeccBoundaryType.aeccBoundaryHide, true, 1);
                    }
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void PasteSurfaces(AeccSurface cSurfaceTarget, AeccTinSurface cSurfaceCorr)
        {
            // Only a TIN target can receive pasted data; any other surface type, or a missing
            // corridor surface, is left untouched.
            if (!(cSurfaceTarget is AeccTinSurface))
                return;

            if (cSurfaceCorr == null) return;
            
            try
            {
                ((AeccTinSurface)cSurfaceTarget).PasteSurface(cSurfaceCorr);
            }
            catch (System.Exception ex)
            {
                // Paste errors are written to the command line and processing continues with the
                // boundaries.
                Editor ed = Program.LandDocument.ActiveEditor;
                ed.WriteMessage("Unexpected Error: " + ex.ToString());
            }
        }

        public bool GetSubAssemblyColor(string csSubAssName, out string csColor)
        {
            // csColor is empty whenever false is returned, either because the file is absent or
            // because no row matches.
            csColor = ""; 
            if (!File.Exists(RensavikCommon.SubAssembliesXMLPathName))
            {
                return false;
            }

            // The table is read once and shared with VerifyRegionTarget, so changes to the XML
            // file are not seen by this instance afterwards.
            if (m_cCodesDataSet == null)
            {
                m_cCodesDataSet = new DataSet();
                m_cCodesDataSet.ReadXml(RensavikCommon.SubAssembliesXMLPathName);
            }
            DataTable dt;
            dt = m_cCodesDataSet.Tables[0];
            // Rows are tried in table order and the first whose NAME begins the given name wins,
            // so a shorter NAME placed before a longer one shadows it.
            foreach (DataRow rowEle in dt.Rows)
            {
                string sName = rowEle["NAME"].ToString();
                if (csSubAssName.StartsWith(sName))
                {
                    csColor = rowEle["COLOR"].ToString();
                    return true;
                }
            }
            return false;
        }

        public bool VerifyRegionTarget(AeccBaselineRegion cRegion)
        {
            // Without the XML file no region counts as a target, so only m_bPasteSurfaces can
            // start the temporary TIN path.
            if (!File.Exists(RensavikCommon.SubAssembliesXMLPathName))
            {
                return false;
            }

            if (m_cCodesDataSet == null)
            {
                m_cCodesDataSet = new DataSet();
                m_cCodesDataSet.ReadXml(RensavikCommon.SubAssembliesXMLPathName);
            }
            DataTable dt;
            dt = m_cCodesDataSet.Tables[0];

            // Scans every subassembly in the drawing and keeps only those attached to this
            // region's assembly.
            AeccAssembly cAssemblyAeccSel = cRegion.AssemblyDbEntity;
            ObjectId[] ids;
            RensavikPromptMng.GetSubAssemblies(out ids);
            foreach (ObjectId id in ids)
            {
                AeccSubassembly cSubAssemblyAec;
                RensavikPromptMng.GetAeccSubAssemblyById(id, out cSubAssemblyAec);
                if (cSubAssemblyAec != null)
                {
                    try
                    {
                        // Subassemblies not attached to any assembly are skipped.
                        if (cSubAssemblyAec.Assembly == null)
                            continue;

                        if (cAssemblyAeccSel == cSubAssemblyAec.Assembly)
                        {
                            string csName = "";

                            try
                            {
                                // The class type, the second dot-separated part of the class name,
                                // is matched against NAME prefixes; the first matching row with
                                // TARGET "1" makes the region a target and returns at once.
                                string[] cSubAssemblyNameClassArray = cSubAssemblyAec.DotNetClassName.Split('.');
                                if (cSubAssemblyNameClassArray.Length > 1)
                                {
                                    csName = cSubAssemblyNameClassArray[1];
                                }
                            }
                            catch
                            {
                                // A subassembly whose class name cannot be read is skipped.
                                continue;
                            }

                            foreach (DataRow rowEle in dt.Rows)
                            {
                                string sName = rowEle["NAME"].ToString();
                                if (csName.StartsWith(sName))
                                {
                                    string csTarget = rowEle["TARGET"].ToString();
                                    if (csTarget == "1")
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // An error on one subassembly is logged and the scan moves on to the next.
                        Editor ed = Program.LandDocument.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    }
                    
                }
            }
            return false;
        }

        private int GetNumMaxPointsInFeatLines(ArrayList cLinee)
        {
            // Counts how many lines share each point count and returns the most common count, ties
            // going to the larger count; e.g. counts 10, 10, 12, 12, 5 give 12, and an empty list
            // gives 0.
            Hashtable ht= new Hashtable();
            int hsNumPoints = 0;
            int numLinesCounted;
            foreach (RensavikFeatureLine cLinea in cLinee)
            {
                hsNumPoints= cLinea.Points.Count;
                if (ht.ContainsKey(hsNumPoints))
                {
                    numLinesCounted = (int)ht[hsNumPoints];
                    numLinesCounted++;
                    ht[hsNumPoints] = numLinesCounted;
                }
                else
                {
                    ht.Add(hsNumPoints,1);
                }
            }
            int numPoints = 0;
            int numCounter = 0;
            int numLines;
            foreach (int intPoints in ht.Keys)
	        {
                numLines = (int)ht[intPoints];
                if (numLines > numCounter)
                {
                    numPoints = intPoints;
                    numCounter = numLines;
                }
                else
                {
                    // On a tie in frequency the larger point count wins, which makes the result
                    // independent of Hashtable key order.
                    if (numLines == numCounter)
                    {
                        if (intPoints > numPoints)
                            numPoints = intPoints;
                    }
                }
	        }
            return numPoints;
        }

        private void GetFeatureLinesPrincipal(bool bMet, ArrayList cLinee, int numMaxPoint, out ArrayList cLineePrincList)
        {
            cLineePrincList = new ArrayList();
            // Removals go to a copy while the loops read another list, so a line already removed
            // can still cause another line to be removed.
            cLineePrincList.AddRange(cLinee);

            foreach (RensavikFeatureLine cLinea in cLinee)
            {
                // Lines shorter than the threshold are dropped; lines with more points stay.
                if (cLinea.Points.Count < numMaxPoint)
                {
                    cLineePrincList.Remove(cLinea); 
                }
            }
            // The parameter is rebound to a snapshot of the survivors; the caller's list is not
            // changed.
            cLinee = new ArrayList();
            cLinee.AddRange(cLineePrincList);
            for (int k = 0; k < cLinee.Count; k++)
            {
                RensavikFeatureLine cLinea1 = (RensavikFeatureLine)cLinee[k];
                for (int t = k + 1; t < cLinee.Count; t++)
                {
                    RensavikFeatureLine cLinea2 = (RensavikFeatureLine)cLinee[t];
                    string sCode1 = cLinea1.Code;
                    string sCode2 = cLinea2.Code;
                    // Only the part before the first '_' is compared, so codes "A_1" and "A_2"
                    // count as the same code.
                    string[] sCodePart1 = sCode1.Split('_');
                    if (sCodePart1.Length > 0)
                        sCode1 = sCodePart1[0];
                    string[] sCodePart2 = sCode2.Split('_');
                    if (sCodePart2.Length > 0)
                        sCode2 = sCodePart2[0];
                    if (sCode1 != sCode2)
                    {
                        // Different codes: the later line is removed when its reference point
                        // matches the earlier one on the chosen axis and on Z, both rounded to two
                        // decimals; e.g. X 10.004 and 10.001 both round to 10.00.
                        if (bMet == true)
                        {
                            if (Math.Round(cLinea1.PuntoStartRifX, 2) == Math.Round(cLinea2.PuntoStartRifX, 2) && Math.Round(cLinea1.PuntoStartRifZ, 2) == Math.Round(cLinea2.PuntoStartRifZ, 2))
                            {
                                cLineePrincList.Remove(cLinea2);
                            }
                        }
                        else
                        {
                            if (Math.Round(cLinea1.PuntoStartRifY, 2) == Math.Round(cLinea2.PuntoStartRifY, 2) && Math.Round(cLinea1.PuntoStartRifZ, 2) == Math.Round(cLinea2.PuntoStartRifZ, 2))
                            {
                                cLineePrincList.Remove(cLinea2);
                            }
                        }
                    }
                    else
                    {
                        // Same code and same chosen coordinate: the line with the lower reference
                        // Z is removed, and on equal Z the later one goes; removing a line already
                        // gone does nothing.
                        if (bMet == true)
                        {
                            if (Math.Round(cLinea1.PuntoStartRifX, 2) == Math.Round(cLinea2.PuntoStartRifX, 2))
                            {
                                if (cLinea1.PuntoStartRifZ < cLinea2.PuntoStartRifZ)
                                {
                                    cLineePrincList.Remove(cLinea1);
                                }
                                else
                                {
                                    cLineePrincList.Remove(cLinea2);
                                }
                            }
                        }
                        else
                        {
                            if (Math.Round(cLinea1.PuntoStartRifY, 2) == Math.Round(cLinea2.PuntoStartRifY, 2))
                            {
                                if (cLinea1.PuntoStartRifZ < cLinea2.PuntoStartRifZ)
                                {
                                    cLineePrincList.Remove(cLinea1);
                                }
                                else
                                {
                                    cLineePrincList.Remove(cLinea2);
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool GetConfrMetod(ArrayList cLineePrincList)
        {
            // Counts lines whose reference X, rounded to two decimals, equals that of some later
            // line, each line counted at most once.
            int numPositiveConf= 0;
            for (int k = 0; k < cLineePrincList.Count; k++)
            {
                RensavikFeatureLine cLinea1 = (RensavikFeatureLine)cLineePrincList[k];
                for (int t = k + 1; t < cLineePrincList.Count; t++)
                {
                    RensavikFeatureLine cLinea2 = (RensavikFeatureLine)cLineePrincList[t];

                    if (Math.Round(cLinea1.PuntoStartRifX, 2) == Math.Round(cLinea2.PuntoStartRifX, 2))
                    {
                        numPositiveConf++;
                        break;
                    }
                }
            }
            // Reaching half the count plus one (integer division) means X does not separate the
            // lines, and false selects the Y comparison; e.g. 5 lines need 3 hits, while an empty
            // list gives true.
            if (numPositiveConf >= ((cLineePrincList.Count / 2) + 1))
            {
                return false;
            }
            return true; 
        }
        
        private bool CreateCorridorSurface(ArrayList cPointsLineStart, 
                                            ArrayList cPointsLineEnd,
                                            Autodesk.AutoCAD.Interop.Common.Acad3DPolyline c3DPolyBoundary,
                                            Autodesk.AutoCAD.Interop.Common.Acad3DPolyline c3DPolyBoundaryRotate,
                                            int numBaseLine, int numRegion, 
                                            out AeccTinSurface cCorridorSurface)
        {
            cCorridorSurface = null;
            string csCorridorSurfaceName;
            // Surface name is corridor, baseline and region, e.g. "C_1_2", so rerunning a region
            // replaces its earlier surface.
            csCorridorSurfaceName = this.Name + "_" + numBaseLine.ToString() + "_" + numRegion.ToString();

            #region Elimino Surface con lo stesso Nome

            // An existing TIN with the same name is deleted first; only the first match is
            // removed.
            ObjectId[] surfaceIds;
            RensavikPromptMng.GetTINSurfaces(out surfaceIds);
            foreach (ObjectId objId in surfaceIds)
            {
                AeccSurface surAcie;
                RensavikPromptMng.GetAeccSurfaceById(objId, out surAcie);
                if (surAcie.Name == csCorridorSurfaceName)
                {
                    surAcie.Delete();
                    break;
                }
            }
            #endregion

            AeccTinCreationData cAeccTinCreationData = new AeccTinCreationData();

            try
            {
                // Layer, style and description are fixed; the surface is temporary and deleted by
                // BaseLine_Process after use.
                cAeccTinCreationData.BaseLayer = "0";
                cAeccTinCreationData.Layer = "0";
                cAeccTinCreationData.Description = "Corridor Surface";
                cAeccTinCreationData.Style = "Standard";
                cAeccTinCreationData.Name = csCorridorSurfaceName;

                cCorridorSurface = (AeccTinSurface)this.AeccDocument.Surfaces.AddTinSurface(cAeccTinCreationData);

                //Nome della superficie
                cCorridorSurface.Name = cAeccTinCreationData.Name;
                // UseAddPoint is switched on before the point files are added to the definition.
                cCorridorSurface.DefinitionProperties.UseAddPoint = true;
            }
            catch(System.Exception ex)
            {
                Editor ed = Program.LandDocument.ActiveEditor;
                ed.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }

            try
            {
                #region Creo un file con i punti delle collezioni su file e Inserisco le PointsFile

                ArrayList AppoggioLinee = cPointsLineStart;
                // Edge points go to a fixed file in the assembly folder, overwritten on each call;
                // each line is the point number from 1, then X, Y and Z formatted with en-GB so
                // the decimal separator is a dot, e.g. "1 1234.5 678.25 12.3 ".
                StreamWriter sw1 = new StreamWriter(RensavikCommon.ExecutingAssemblyFolderPath + "Temp1.txt");
                for (int nPoint = 1; nPoint <= AppoggioLinee.Count; nPoint++)
                {
                    double[] AppoggioTemp = (double[])AppoggioLinee[nPoint - 1];
                    sw1.WriteLine(nPoint.ToString() + " " + AppoggioTemp[0].ToString(CultureInfo.CreateSpecificCulture("en-GB")) + " " + AppoggioTemp[1].ToString(CultureInfo.CreateSpecificCulture("en-GB")) + " " + AppoggioTemp[2].ToString(CultureInfo.CreateSpecificCulture("en-GB")) + " ");
                }
                sw1.Close();
                string csFileFormat = RensavikCommon.SurfaceFileFormat;
                // The file is imported with the point file format held in
                // RensavikCommon.SurfaceFileFormat, which has to match the number-then-XYZ layout
                // written above.
                cCorridorSurface.PointFiles.Add(RensavikCommon.ExecutingAssemblyFolderPath + "Temp1.txt", csFileFormat, false, false, false);
                #endregion
            }
            catch (System.Exception ex)
            {
                Editor ed = Program.LandDocument.ActiveEditor;
                ed.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }


            try
            {
                ArrayList AppoggioLinee2 = cPointsLineEnd;
                // The second edge goes to its own file, with numbering restarting at 1.
                StreamWriter sw2 = new StreamWriter(RensavikCommon.ExecutingAssemblyFolderPath + "Temp2.txt");
                for (int nPoint = 1; nPoint <= AppoggioLinee2.Count; nPoint++)
                {
                    double[] AppoggioTemp2 = (double[])AppoggioLinee2[nPoint - 1];

                    sw2.WriteLine(nPoint.ToString() + " " + AppoggioTemp2[0].ToString(CultureInfo.CreateSpecificCulture("en-GB")) + " " + AppoggioTemp2[1].ToString(CultureInfo.CreateSpecificCulture("en-GB")) + " " + AppoggioTemp2[2].ToString(CultureInfo.CreateSpecificCulture("en-GB")) + " ");
                }
                sw2.Close();

                string csFileFormat = RensavikCommon.SurfaceFileFormat;
                cCorridorSurface.PointFiles.Add(RensavikCommon.ExecutingAssemblyFolderPath + "Temp2.txt", csFileFormat, false, false, false);
            }
            catch (System.Exception ex)
            {
                Editor ed = Program.LandDocument.ActiveEditor;
                ed.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }

            string csBoundaryName= "";
            // The boundary name has no region number; the surface itself is already named per
            // region.
            csBoundaryName = this.Name + "_bound_" + numBaseLine.ToString();
            try
            {
                // The main outline clips the surface data to the corridor strip, so triangles
                // bridging outside the edges are dropped.
                cCorridorSurface.Boundaries.Add(c3DPolyBoundary, csBoundaryName, AeccBoundaryType.aeccBoundaryDataClip, true, 1.00);
            }
            catch (System.Exception ex)
            {
                Editor ed = Program.LandDocument.ActiveEditor;
                ed.WriteMessage("Unexpected Error: " + ex.ToString());
            }

            try
            {
                if (c3DPolyBoundaryRotate != null)
                {
                    // The second ring, present only for a looping edge, hides its interior on the
                    // temporary surface.
                    cCorridorSurface.Boundaries.Add(c3DPolyBoundaryRotate, csBoundaryName + "_Rotate", AeccBoundaryType.aeccBoundaryHide, true, 1.00);
                }
            }
            catch (System.Exception ex)
            {
                Editor ed = Program.LandDocument.ActiveEditor;
                ed.WriteMessage("Unexpected Error: " + ex.ToString());
            }

            // Returns true even when a boundary could not be added; those errors are only logged.
            return true;
        }

        private Autodesk.AutoCAD.Interop.Common.Acad3DPolyline CreatePolyLine(ArrayList cPointsLine, string csLayerName)
        {
            // Returns null when the document is gone, before any lock is taken.
            if (Program.LandDocument.DocumentDestroyed)
            {
                return null;
            }
            Document document = Program.LandDocument.ActiveDocument;
            using (document.LockDocument())
            {
                // Flattens the XYZ triplets into one array of three doubles per point, the form
                // Add3DPoly takes; e.g. two points give six values.
                double[] Indice3DPollyLine = new double[cPointsLine.Count * 3];
                int nIndex = 0;

                foreach (double[] AppoggioIndice3DPollyLine in cPointsLine)
                {
                    foreach (double valIndice in AppoggioIndice3DPollyLine)
                    {
                        Indice3DPollyLine[nIndex] = valIndice;
                        nIndex++;
                    }
                }

                AcadDatabase cAcadDb            = Program.LandDocument.ActiveAcadDatabase;
                Acad3DPolyline cBoundary3DPoly  = cAcadDb.ModelSpace.Add3DPoly(Indice3DPollyLine);

                // An empty layer name leaves the polyline on whatever layer it was created on.
                if (!string.IsNullOrEmpty(csLayerName))
                {
                    cBoundary3DPoly.Layer = csLayerName;
                }
                return cBoundary3DPoly;
            }
        }

        private bool AddBoundPolyline(ArrayList cPointsLineStart, 
                                    ArrayList cPointsLineEnd,
                                    out Autodesk.AutoCAD.Interop.Common.Acad3DPolyline c3DPolyBoundary,
                                    out Autodesk.AutoCAD.Interop.Common.Acad3DPolyline c3DPolyBoundaryRotate)
        {
            c3DPolyBoundary = null;
            c3DPolyBoundaryRotate = null;
            // Both outputs are set to null first, so every early or failed return hands back
            // nulls.
            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }
            Document document = Program.LandDocument.ActiveDocument;
            using (document.LockDocument())
            {
                try
                {
                    double[] Indice3DPollyLinesx = (double[])cPointsLineStart[0];
                    double[] Indice3DPollyLinedx = (double[])cPointsLineStart[cPointsLineStart.Count - 1];
                    // Compares the first and last start points in X and Y rounded to one decimal;
                    // if they coincide, the start edge closes on itself and the region runs round
                    // a loop.
                    if ((Math.Round(Indice3DPollyLinesx[0], 1) == Math.Round(Indice3DPollyLinedx[0], 1)) && (Math.Round(Indice3DPollyLinesx[1], 1) == Math.Round(Indice3DPollyLinedx[1], 1)))
                    {
                        // Each ring gets one extra triplet repeating its first point so the
                        // polyline closes.
                        double[] Indice3DPollyLinesx1 = new double[cPointsLineStart.Count * 3 + 3];
                        int nIndex = 0;

                        foreach (double[] AppoggioIndice3DPollyLine1 in cPointsLineStart)
                        {
                            foreach (double val in AppoggioIndice3DPollyLine1)
                            {
                                Indice3DPollyLinesx1[nIndex] = val;
                                nIndex++;
                            }
                        }
                        double[] AppoggioIndice3DPollyLine11 = (double[])cPointsLineStart[0];
                        foreach (double val in AppoggioIndice3DPollyLine11)
                        {
                            Indice3DPollyLinesx1[nIndex] = val;
                            nIndex++;
                        }


                        AcadDatabase cAcadDb = Program.LandDocument.ActiveAcadDatabase;
                        Acad3DPolyline cBoundaryPolylineSinistra = cAcadDb.ModelSpace.Add3DPoly(Indice3DPollyLinesx1);


                        double[] Indice3DPollyLinedx1 = new double[cPointsLineEnd.Count * 3 + 3];

                        nIndex = 0;

                        foreach (double[] AppoggioIndice3DPollyLine2 in cPointsLineEnd)
                        {
                            foreach (double val in AppoggioIndice3DPollyLine2)
                            {
                                Indice3DPollyLinedx1[nIndex] = val;
                                nIndex++;
                            }
                        }
                        double[] AppoggioIndice3DPollyLine21 = (double[])cPointsLineEnd[0];
                        foreach (double val in AppoggioIndice3DPollyLine21)
                        {
                            Indice3DPollyLinedx1[nIndex] = val;
                            nIndex++;
                        }

                        Acad3DPolyline cBoundaryPolylineDestra = cAcadDb.ModelSpace.Add3DPoly(Indice3DPollyLinedx1);

                        // The longer ring becomes the main boundary and the shorter one the
                        // second, inner ring.
                        if (cBoundaryPolylineSinistra.Length > cBoundaryPolylineDestra.Length)
                        {
                            c3DPolyBoundary = cBoundaryPolylineSinistra;
                            c3DPolyBoundaryRotate = cBoundaryPolylineDestra;
                        }
                        else
                        {
                            c3DPolyBoundary = cBoundaryPolylineDestra;
                            c3DPolyBoundaryRotate = cBoundaryPolylineSinistra;
                        }
                    }
                    else
                    {
                        // Otherwise one outline runs along the start edge, back along the end edge
                        // in reverse, and returns to the first point; e.g. L0 L1 L2, then R2 R1
                        // R0, then L0: 21 values for three stations.
                        double[] Indice3DPollyLinedx1 = new double[cPointsLineStart.Count * 3 + cPointsLineEnd.Count * 3 + 3];

                        int nIndex = 0;
                        foreach (double[] AppoggioIndice3DPollyLinedx1 in cPointsLineStart)
                        {
                            foreach (double val in AppoggioIndice3DPollyLinedx1)
                            {
                                Indice3DPollyLinedx1[nIndex] = val;
                                nIndex++;
                            }
                        }

                        int cPointsLineEndCount = cPointsLineEnd.Count;
                        for (int t = cPointsLineEndCount - 1; t >= 0; t--)
                        {
                            double[] AppoggioIndice3DPollyLine21 = (double[])cPointsLineEnd[t];
                            foreach (double val in AppoggioIndice3DPollyLine21)
                            {
                                Indice3DPollyLinedx1[nIndex] = val;
                                nIndex++;
                            }
                        }

                        double[] AppoggioIndice3DPollyLine = (double[])cPointsLineStart[0];
                        foreach (double val in AppoggioIndice3DPollyLine)
                        {
                            Indice3DPollyLinedx1[nIndex] = val;
                            nIndex++;
                        }

                        AcadDatabase cAcadDb = Program.LandDocument.ActiveAcadDatabase;
                        c3DPolyBoundary = cAcadDb.ModelSpace.Add3DPoly(Indice3DPollyLinedx1);
                    }
                    return true;
                }
                catch
                {
                    // Any exception, e.g. from empty edge lists, ends here with false.
                    return false;
                }
            }
        }

        /// <summary>
        /// Ottiene tutti livelli di Baseline di un corridoio.
        /// </summary>
        /// <param name="cCorridorsBaseLines"></param>
        public void GetCorridorsBaseLines(out ArrayList cCorridorsBaseLines)
        {
            // Lists baselines of every corridor in the drawing, not only the assigned one;
            // numbering restarts at 1 per corridor, e.g. "Road_baseLine_2".
            cCorridorsBaseLines = new ArrayList();

            IAeccRoadwayDocument cRoadDoc = this.AeccRoadDocument;
            // No roadway document means an empty list rather than an exception.
            if (cRoadDoc == null)
                return;

            foreach (AeccCorridor cCorridorValue in cRoadDoc.Corridors)
            {                               
                int num_baseline = 0;
                foreach (IAeccBaseline cBaseLineValue in cCorridorValue.Baselines)
                {
                    num_baseline++;
                    RensavikBaseLine cBaseLine = new RensavikBaseLine();

                    cBaseLine.Name = cCorridorValue.Name + "_baseLine_" + num_baseline.ToString();

                    cBaseLine.AecBaseLine = cBaseLineValue;
                    cBaseLine.Corridor    = cCorridorValue;

                    cCorridorsBaseLines.Add(cBaseLine);
                }
            }
        }
        #endregion
        
        #region Metodi Static

        /// <summary>
        /// Metodo che estrapola dal civil tutte le superfici TIN generate.
        /// </summary>
        /// <returns></returns>
        public List<RensavikSurface> GetCivilSurface()
        {
            List<RensavikSurface> surfaceList = new List<RensavikSurface>();
            ObjectId[] ids;
            // Finds TIN surfaces by their DXF entity type name; a failed search gives an empty
            // list and ids that cannot be resolved are skipped.
            bool bResult = RensavikPromptMng.GetEntitiesIdByType("AECC_TIN_SURFACE", out ids);
            if (bResult)
            {
                AeccSurface surface;
                RensavikSurface surf;
                foreach (ObjectId id in ids)
                {
                    bResult = RensavikPromptMng.GetAeccSurfaceById(id, out surface);
                    if (bResult)
                    {
                        surf = new RensavikSurface(surface.Name, surface.Layer, surface.ObjectID, RensavikSurfaceType.CVL3D_SURFACE);
                        surfaceList.Add(surf);
                    }
                }
            }
            return surfaceList;
        }


        #endregion

        public void Dispose()
        {
            // Releases nothing; it only tells the garbage collector to skip finalisation for this
            // instance.
            GC.SuppressFinalize(this);
        }
    }
}
