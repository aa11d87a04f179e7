/*
 * Static helpers that link the drawing to a PREGEO installation and to the proposal (proposta)
 * parcels held by Program.EngineMng and Program.Database. Paths come from the PathPregeo setting
 * with EXE or ESTRATTI appended, and an extract image found there is loaded together with a
 * same-named .emp file. Interactive commands loop on selections made through AnMenuController,
 * change the chosen polygons, then redraw through DrawProposta or DrawLibretto so the drawing
 * matches the data. A selection call that reports no result ends the loop. Other routines snap the
 * ends of dividing lines onto extract boundaries and build the rows of the census model grid.
 */
#region Using directives

using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Xml;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

#endregion //

namespace Norrimex
{
    /// <summary>
    /// Has no instance state: every member is static and works on shared state reached through
    /// Program.
    /// </summary>
    public class AnPregeoMng
    {
        /// <summary>
        /// Returns the stored setting unchanged; callers add subfolders by concatenating a
        /// backslash and a folder name.
        /// </summary>
        public static string PathPregeo
        {
            get
            {
                string csPathPregeo = Properties.Settings.Default.PathPregeo;
                return (csPathPregeo);
            }
        }

        /// <summary>
        /// Validity means that an EXE subfolder exists under the configured path. On the first
        /// failure the user is warned and the settings dialog is shown, then the check runs once
        /// more, so the result reflects the setting as it stands after the dialog closes.
        /// </summary>
        public static bool ExistPregeo()
        {
            string csPathPregeo = Properties.Settings.Default.PathPregeo;
            if (!System.IO.Directory.Exists(csPathPregeo + "\\EXE"))
            {
                Program.MessageBox("Attenzione non è definito il percorso di PREGEO.");
                AnPropertyDlg cStartDlg = new AnPropertyDlg();
                Program.ShowDialog(cStartDlg);
            }

            // The setting is read again because the first check may have been followed by the
            // dialog, and only the value read after it decides the return.
            csPathPregeo = Properties.Settings.Default.PathPregeo;
            if (!System.IO.Directory.Exists(csPathPregeo + "\\EXE"))
            {
                return (false);
            }
            return (true);
        }

        public static string PathPregeoExe
        {
            get
            {
                // Built by plain concatenation, so a setting of X yields X\EXE\pregeo.exe; nothing
                // checks that the file exists.
                string csPathPregeo = Properties.Settings.Default.PathPregeo + "\\EXE" + "\\pregeo.exe";
                return (csPathPregeo);
            }
        }

        /// <summary>
        /// Lists extract images in the ESTRATTI folder. Each entry pairs the file name (shown to
        /// the user) with the full path (used later by LoadEstratto). A missing folder gives an
        /// empty list rather than an error.
        /// </summary>
        public static List<AnData> GetEstrattiFromPregeo()
        {
            List<AnData> cNameValueList = new List<AnData>();
            string csEstrattiDir = PathPregeo + "\\ESTRATTI";
            if (!Directory.Exists(csEstrattiDir))
            {
                return (cNameValueList);
            }

            // GetFiles reads only the top level of the folder, so images in subfolders are not
            // listed.
            string[] dirs = Directory.GetFiles(csEstrattiDir);
            foreach (string csEstrattoPath in dirs)
            {
                // The extension is upper-cased before the comparison, so scan.png and SCAN.PNG are
                // both accepted, while any extension other than PNG or TIF is skipped.
                if (System.IO.Path.GetExtension(csEstrattoPath).ToUpper() != ".PNG" &&
                    System.IO.Path.GetExtension(csEstrattoPath).ToUpper() != ".TIF")
                {
                    continue;
                }

                AnData cNameValue = new AnData(System.IO.Path.GetFileName(csEstrattoPath), csEstrattoPath);
                cNameValueList.Add(cNameValue);
            }

            return (cNameValueList);
        }

        /// <summary>
        /// Expects the AnData built by GetEstrattiFromPregeo, whose Value is the image path. The
        /// matching data file must sit beside the image with the same base name and an .emp
        /// extension.
        /// </summary>
        public static bool LoadEstratto(AnData cEstratto)
        {
            string csStralcioPath = cEstratto.Value.ToString();
            string csStralcioName = System.IO.Path.GetFileNameWithoutExtension(csStralcioPath);
            // For example, ESTRATTI\F12.tif gives a base name of F12 and a data path of
            // ESTRATTI\F12.emp.
            string csEmpPath = System.IO.Path.GetDirectoryName(csStralcioPath) + "\\" + csStralcioName + ".emp";
            if (!File.Exists(csEmpPath))
            {
                // Without the .emp file nothing is loaded and the database name is left unchanged.
                return (false);
            }

            // The engine loads the data and the image first, and then the database records the
            // base name as the current extract name.
            Program.EngineMng.LoadEstratto(csEmpPath, csStralcioPath);
            Program.Database.SetAEstrattoName(csStralcioName);

            return (true);
        }

        /// <summary>
        /// Repeatedly asks for two proposal parcels and merges them, redrawing after each merge.
        /// Declining either selection ends the command quietly. A pair the engine cannot merge
        /// shows a message and also ends the command.
        /// </summary>
        internal static void Accorpa()
        {
            // Focus is moved to the drawing so the point prompts that follow go to the active
            // document.
            Program.PromptMng.SetFocusToActiveDocument();
            bool bRet;
            while (true)
            {
                AnJobs.AnPolygon cArea1;
                bRet = AnMenuController.SelectPropostaArea("Selezionare un punto interno alla prima Particella da Accorpare", true,
                    out cArea1);
                if (!bRet)
                {
                    return;
                }

                AnJobs.AnPolygon cArea2;
                bRet = AnMenuController.SelectPropostaArea("Selezionare un punto interno alla seconda Particella da Accorpare", true,
                    out cArea2);
                if (!bRet)
                {
                    return;
                }

                // Two picks count as the same parcel only when the parcel code, the type and the
                // area all match; a difference in any one of them lets the merge be attempted.
                if (cArea1.Particella == cArea2.Particella && 
                    cArea1.Type == cArea2.Type &&
                    cArea1.Area == cArea2.Area)
                {
                    Program.MessageBox("Attenzione le particelle selezionate sono uguali.");
                    // The implied selection is cleared so the next pass does not start with the
                    // parcel just picked.
                    Program.PromptMng.ClearImpliedSelection();
                    continue;
                }

                // A false result is reported to the user as parcels that are not adjacent.
                bRet = Program.EngineMng.AccorpaAreeProposta(cArea1, cArea2);
                if(!bRet)
                {
                    Program.MessageBox("Attenzione le particelle selezionate non sono adiacenti.");
                    return;
                }

                // Redrawing after each merge lets the next pick see the merged outline.
                Program.EngineMng.DrawProposta(true);
            }
        }

        /// <summary>
        /// Tries each polyline in turn until one has an end point named like cP. That polyline's
        /// remaining points are appended to cPointsUnion, and it is removed from cPoliesPoints so a
        /// later call cannot chain it twice.
        /// </summary>
        static bool GetPolylineSucc(AnGlobalPoint cP, 
            ref List<List<AnGlobalPoint>> cPoliesPoints, 
            ref List<AnGlobalPoint> cPointsUnion, out AnGlobalPoint cPointSucc)
        {
            cPointSucc = new AnGlobalPoint();
            for (int i = 0; i < cPoliesPoints.Count; i++)
            {
                bool bRet = GetPolylineSucc(cP, cPoliesPoints[i], ref cPointsUnion, out cPointSucc);
                if (bRet)
                {
                    // Removal happens just before returning, so the loop never continues over the
                    // shortened list.
                    cPoliesPoints.Remove(cPoliesPoints[i]);
                    return (true);
                }
            }
            return (false);
        }

        /// <summary>
        /// Matching is by point name (Nome), not by coordinates. When cP matches the first point,
        /// the rest are appended in order and the successor is the last point. When it matches the
        /// last point, the rest are appended in reverse and the successor is the first point. For
        /// example, with [P1,P2,P3] and cP named P3, P2 and P1 are appended and cPointSucc is P1.
        /// </summary>
        static bool GetPolylineSucc(AnGlobalPoint cP, 
            List<AnGlobalPoint> cPointsBase, 
            ref List<AnGlobalPoint> cPointsUnion, out AnGlobalPoint cPointSucc)
        {
            cPointSucc = new AnGlobalPoint();

            // An empty polyline can never match and leaves cPointSucc at its default value.
            if (cPointsBase.Count == 0)
            {
                return (false);
            }

            if (cPointsBase[0].Nome == cP.Nome)
            {
                cPointSucc = cPointsBase[cPointsBase.Count - 1];
                for (int i = 1; i < cPointsBase.Count; i++)
                {
                    cPointsUnion.Add(cPointsBase[i]);
                }
                return (true);
            }

            if (cPointsBase[cPointsBase.Count - 1].Nome == cP.Nome)
            {
                cPointSucc = cPointsBase[0];
                for (int i = cPointsBase.Count - 2; i >= 0; i--)
                {
                    cPointsUnion.Add(cPointsBase[i]);
                }
                return (true);
            }

            return (false);
        }
        
        /// <summary>
        /// Walks the outline of area 1 and splits it where it runs along vertices shared with area
        /// 2, a vertex counting as shared when its name appears in area 2. For [a,b,S1,S2,S3,c,d]
        /// with S1 to S3 shared, A becomes [a,b,S1] and B becomes [S3,c,d], while the inner shared
        /// vertex S2 goes to neither list.
        /// </summary>
        static void SplitPolyline(List<AnGlobalPoint> cArea1PolyPoints, List<AnGlobalPoint> cArea2PolyPoints,
            out List<AnGlobalPoint> cPointsUnionA, out List<AnGlobalPoint> cPointsUnionB) 
        {
            cPointsUnionA = new List<AnGlobalPoint>();
            cPointsUnionB = new List<AnGlobalPoint>();

            // bRet is true while the walk is inside the first shared run, and nCnt becomes 1 once
            // that run has been entered.
            bool bVertInInside;
            bool bRet = false;
            int nCnt = 0;
            for (int i = 0; i < cArea1PolyPoints.Count; i++)
            {
                AnGlobalPoint cP1 = cArea1PolyPoints[i];
                bVertInInside = IsVertexInArea(cP1, cArea2PolyPoints);

                // A vertex is on the boundary if it is not shared, or if it is shared and has an
                // unshared neighbour; the later checks treat the first and last vertices as
                // neighbours so the outline closes.
                bool bP1InBoundary = false;
                if (bVertInInside)
                {
                    if (i < cArea1PolyPoints.Count - 1 && 
                        !IsVertexInArea(cArea1PolyPoints[i + 1], cArea2PolyPoints))  
                    {
                        bP1InBoundary = true;
                    }
                    else if (i > 0 && !IsVertexInArea(cArea1PolyPoints[i - 1], cArea2PolyPoints))  
                    {
                        bP1InBoundary = true;
                    }
                    else if (i == cArea1PolyPoints.Count - 1 && !IsVertexInArea(cArea1PolyPoints[0], cArea2PolyPoints))
                    {
                        bP1InBoundary = true;
                    }
                    else if (i == 0 && cArea1PolyPoints.Count > 1 && !IsVertexInArea(cArea1PolyPoints[1], cArea2PolyPoints))
                    {
                        bP1InBoundary = true;
                    }
                }
                else
                {
                    bP1InBoundary = true;
                }

                // The first shared boundary vertex opens the shared run and closes list A. If A is
                // still empty, because the outline starts on the shared run, the vertex also seeds
                // B.
                if (bVertInInside && bP1InBoundary && nCnt == 0)
                {
                    nCnt++;
                    bRet = true;
                    if (cPointsUnionA.Count == 0)
                    {
                        cPointsUnionA.Add(cP1);
                        cPointsUnionB.Add(cP1);
                    }
                    else
                    {
                        cPointsUnionA.Add(cP1);
                    }
                }
                else if (bVertInInside && bRet)
                {
                    if (i == cArea1PolyPoints.Count - 1 || 
                        !IsVertexInArea(cArea1PolyPoints[i + 1], cArea2PolyPoints))
                    {
                        cPointsUnionB.Add(cP1);
                    }
                }
                else if (!bVertInInside)
                {
                    bRet = false;
                }

                // Before the run, each unshared vertex joins A. After it, each boundary vertex
                // joins B, which places the unshared tail after the vertex that ended the run.
                if (!bRet && nCnt == 0 && bP1InBoundary)
                {
                    cPointsUnionA.Add(cP1);
                }
                else if (!bRet && nCnt > 0)
                {
                    if (bP1InBoundary)
                    {
                        cPointsUnionB.Add(cP1);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search by name; two points with the same Nome count as the same vertex whatever
        /// their coordinates.
        /// </summary>
        static bool IsVertexInArea(AnGlobalPoint cP1, List<AnGlobalPoint> cArea2PolyPoints)
        {
            for (int j = 0; j < cArea2PolyPoints.Count; j++)
            {
                AnGlobalPoint cP2 = cArea2PolyPoints[j];
                if (cP1.Nome == cP2.Nome)
                {
                    return (true);
                }
            }
            return (false);
        }

        /// <summary>
        /// Snaps both ends of every dividing line onto the nearest segment of an extract area when
        /// a close enough intersection exists. Moved points are stored as adapted points and the
        /// rest as excluded points, and then the survey book is redrawn. The excluded list is
        /// returned so the caller can show it.
        /// </summary>
        internal static void AdattaAuto(double dDistMax, out ObservableCollection<AnGlobalPoint> cPointsEsclList)
        {
            cPointsEsclList = new ObservableCollection<AnGlobalPoint>();

            List<AnGlobalArea> cAreeList;
            Program.EngineMng.GetEstrattoStralcioAree(out cAreeList);

            List<List<AnGlobalPoint>> cContornantiList;
            Program.EngineMng.GetContDividenti(out cContornantiList, false);

            List<AnGlobalPoint> cPointsAdattaList = new List<AnGlobalPoint>();
            foreach (List<AnGlobalPoint> cContornanti in cContornantiList)
            {
                // A line with fewer than two points gives no direction to extend, so it is
                // skipped.
                if (cContornanti.Count < 2)
                {
                    continue;
                }

                double dClosesPointX, dClosesPointY;
                // The first end is projected along the direction toward the second point, so the
                // line is extended or shortened along its own course rather than dropped
                // perpendicular onto the boundary.
                AnGlobalPoint cP = cContornanti[0];
                AnJobs.AnPoint3d cPntSucc = cContornanti[1].Position;
                bool bRet = FindAddattaPoints(dDistMax, cAreeList, cP.Position.X, cP.Position.Y, cPntSucc.X, cPntSucc.Y, out dClosesPointX, out dClosesPointY);
                if (!bRet)
                {
                    bool bFound = false;
                    // A point shared by several dividing lines can fail more than once, so the
                    // exclusion list is checked by name to keep one entry per point.
                    foreach (AnGlobalPoint cP2 in cPointsEsclList)
                    {
                        if (cP2.Nome == cP.Nome)
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                    {
                        cPointsEsclList.Add(cP);
                    }
                }
                else
                {
                    // The snapped position is flattened to Z = 0; the adapted list holds this new
                    // position.
                    cP.Position = new AnJobs.AnPoint3d(dClosesPointX, dClosesPointY, 0);
                    cPointsAdattaList.Add(cP);
                }

                // The last end is handled in the same way, using the second-to-last point for the
                // direction.
                AnJobs.AnPoint3d cPntPrec = cContornanti[cContornanti.Count - 2].Position;
                AnGlobalPoint cPoint = cContornanti[cContornanti.Count - 1];
                bRet = FindAddattaPoints(dDistMax, cAreeList, cPoint.Position.X, cPoint.Position.Y, cPntPrec.X, cPntPrec.Y, out dClosesPointX, out dClosesPointY);

                if(!bRet)
                {
                    bool bFound = false;
                    foreach (AnGlobalPoint cP2 in cPointsEsclList)
                    {
                        if (cP2.Nome == cPoint.Nome)
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if(!bFound)
                    {
                        cPointsEsclList.Add(cPoint);
                    }
                }
                else
                {
                    cPoint.Position = new AnJobs.AnPoint3d(dClosesPointX, dClosesPointY, 0);
                    cPointsAdattaList.Add(cPoint);
                }
            }

            // The adapted and excluded lists are both replaced in the database before the redraw,
            // so the drawing shows the result of this run.
            Program.Database.SetAdattaPoints(cPointsAdattaList);
            Program.Database.SetAdattaPointsEsl(cPointsEsclList);
            Program.EngineMng.DrawLibretto(false, true, false);
        }

        /// <summary>
        /// Returns true with the snapped coordinates only when three tests pass. The nearest area
        /// segment must be within dDistMax of the start point, the line from the start toward the
        /// second point must cross that segment's line at a point lying on it within 0.002, and
        /// that crossing must be within dDistMax of the start.
        /// </summary>
        static bool FindAddattaPoints(double dDistMax, 
            List<AnGlobalArea> cAreeList,
            double dPntStartX, double dPntStartY,
            double cDivPntStartSuccX, double cDivPntStartSuccY,
            out double dClosesPointX, out double dClosesPointY)
        {
            dClosesPointX = 0;
            dClosesPointY = 0;

            AnJobs.AnPoint3d cPointA = null;
            AnJobs.AnPoint3d cPointB = null;
            double dPerpendicular;
            double dPercentLen;
            // 99999 is the starting minimum. With no segments at all the minimum stays there and
            // fails the dDistMax test, provided dDistMax is smaller.
            double dDistLineMin = 99999;
            foreach (AnGlobalArea cArea in cAreeList)
            {
                // Segments join consecutive points of each area; no segment is formed from the
                // last point back to the first.
                for (int j = 1; j < cArea.PolyPoints.Count; j++)
                {
                    AnJobs.AnPoint3d cCurrPoint = cArea.PolyPoints[j - 1].Position;
                    AnJobs.AnPoint3d cNextPoint = cArea.PolyPoints[j].Position;

                    AnUtility.GetDistanceFromLine(dPntStartX, dPntStartY,
                        cCurrPoint.X, cCurrPoint.Y, cNextPoint.X, cNextPoint.Y,
                        out dPerpendicular, out dPercentLen);

                    if (dPerpendicular < dDistLineMin)
                    {
                        dDistLineMin = dPerpendicular;
                        cPointA = cCurrPoint;
                        cPointB = cNextPoint;
                    }
                }
            }
            // For example, with dDistMax = 0.5, a nearest segment at 0.3 passes this test, while
            // one at 0.6 ends the search with false.
            if (dDistLineMin > dDistMax)
            {
                return (false);
            }

            // The crossing uses full infinite lines: the dividing direction through the start
            // point and the chosen segment's line.
            AnUtility.GetLineIntersection(dPntStartX, dPntStartY,
                cDivPntStartSuccX, cDivPntStartSuccY, cPointA.X, cPointA.Y, cPointB.X, cPointB.Y, out dClosesPointX, out dClosesPointY);
            // Measuring the crossing against the segment rejects a crossing of the two lines that
            // lies far along the segment's extension instead of on the segment.
            AnUtility.GetDistanceFromLine(dClosesPointX, dClosesPointY,
                cPointA.X, cPointA.Y, cPointB.X, cPointB.Y, out dPerpendicular, out dPercentLen);

            double dDist = AnUtility.GetDistance2d(dPntStartX, dPntStartY, dClosesPointX, dClosesPointY);
            // For example, a crossing 0.4 from the start is accepted when dDistMax is 0.5, while
            // one at 0.7 is rejected even if it lies on the segment.
            if (Math.Abs(dPerpendicular) >= 0.002 || dDist > dDistMax)
            {
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Moves one named point after another by hand until a name prompt or a point pick fails.
        /// </summary>
        internal static void AdattaManuale()
        {
            while (true)
            {
                string csPointName;
                bool bRet = AnMenuController.SelectPointName(out csPointName);
                if (!bRet)
                {
                    return;
                }

                bool bOk = AdattaPoint(csPointName);
                if (!bOk)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Shows the point's current coordinates in the pick prompt, then records the picked
        /// location as an adapted point. It returns false without changing anything when the pick
        /// does not succeed.
        /// </summary>
        internal static bool AdattaPoint(string csPointName)
        {
            // The document lock is held across the database update and the drawing edits below,
            // and is released when the using block ends, including on the early return.
            using (DocumentLock docLock = Program.PromptMng.ActiveDocument.LockDocument())
            {
                double dX, dY, dZ;
                int nStaz;
                // The station number that GetCoord returns is not used here.
                Program.EngineMng.GetCoord(csPointName, out dX, out dY, out dZ, out nStaz);

                AnJobs.AnPoint3d cPoint3d = new AnJobs.AnPoint3d(dX, dY, dZ);
                AnJobs.AnPoint3d cAdattaPoint;

                int nRet = Program.PromptMng.SelectPoint("Selezionare un Punto del disegno:", true,
                    cPoint3d, out cAdattaPoint);
                // Any positive code from SelectPoint counts as no pick; false is returned, which
                // also ends AdattaManuale.
                if (nRet > 0)
                {
                    return (false);
                }

                AnGlobalPoint cNewPoint = new AnGlobalPoint(csPointName, "");
                cNewPoint.Position = new AnJobs.AnPoint3d(cAdattaPoint.X, cAdattaPoint.Y, cAdattaPoint.Z);

                // Adding the point to the adapted list and removing it from the excluded list
                // keeps a point from being listed in both after a manual move.
                Program.Database.AddAdattaPoint(cNewPoint);
                Program.Database.RemoveAdattapointEscl(cNewPoint);

                // Both the point symbol and the station with the same name are moved to the picked
                // location.
                AnDrawMng.MovePoint(csPointName, cAdattaPoint.X, cAdattaPoint.Y, cAdattaPoint.Z, true, false);
                AnDrawMng.MoveStation(csPointName, cAdattaPoint.X, cAdattaPoint.Y, cAdattaPoint.Z, true);

                Program.EngineMng.DrawLibrettoExclusePoints(false, true);
                return (true);
            }
        }

        /// <summary>
        /// Renames a proposal parcel through a dialog and carries the new name into every annexed
        /// area. It returns false if the dialog is cancelled or the engine cannot find the parcel
        /// by its old name.
        /// </summary>
        internal static bool ModifyCodiceArea(AnGlobalArea cAreaSel)
        {
            string csAreaPropName = Program.EngineMng.ProcessAreaName();
            // The suggested name is the engine's next generated name, unless the parcel is already
            // a proposal whose name has no '$'; such a parcel keeps its current name as the
            // suggestion.
            if (cAreaSel.IsProposta && !cAreaSel.Name.Contains("$"))
            {
                csAreaPropName = cAreaSel.Name;
            }

            AnPropAreaDlg cPropDlg = new AnPropAreaDlg(csAreaPropName);
            if (!Program.ShowDialog(cPropDlg))
            {
                return (false);
            }
            csAreaPropName = cPropDlg.NameSel;

            AnGlobalArea cPropArea;
            // The lookup uses the old name, since only the polygon's Particella is changed below.
            bool bRet = Program.EngineMng.GetParticellaPropostaFromName(cAreaSel.Name, out cPropArea);
            if(!bRet)
            {
                return (false);
            }
            cPropArea.AnPolygon.Particella = csAreaPropName;

            // Annexed areas receive the new name both as their parcel and as their proposed mother
            // parcel, so they stay linked to it.
            foreach (AnGlobalArea cAreaAnnessa in cPropArea.AreeAnnesse)
            {
                cAreaAnnessa.AnPolygon.Particella = csAreaPropName;
                cAreaAnnessa.AnPolygon.ParticellaMadrePrp = csAreaPropName;
            }

            Program.EngineMng.DrawProposta(true);
            return (true);
        }

        /// <summary>
        /// Shows the name, mother parcel, area and perimeter of each picked parcel until a pick
        /// returns 0.
        /// </summary>
        internal static void PropostaPropParticelleMng()
        {
            while (true)
            {
                AnGlobalArea cAreaSel;
                int nRet = AnMenuController.SelectPropostaOrEstrattoArea("Selezionare un punto interno ad una Particella",
                    out cAreaSel);
                if (nRet == 0)
                {
                    return;
                }

                string csDescr = "Particella: " + cAreaSel.Name + "\n";
                csDescr += "Part. Madre: " + cAreaSel.AnPolygon.ParticellaMadre + "\n";
                // Area and perimeter are shown with three decimals.
                csDescr += "Area: " + cAreaSel.AnPolygon.Area.ToString("f3") + "\n";
                csDescr += "Perimetro: " + cAreaSel.AnPolygon.Perimetro.ToString("f3");
                Program.MessageBox(csDescr);

            }
        }

        /// <summary>
        /// Renames picked parcels one after another and refreshes the proposal grid after each
        /// rename; a failed pick or rename ends the loop.
        /// </summary>
        internal static void PropostaCodiciMng()
        {
            while (true)
            {
                AnGlobalArea cAreaSel;
                int nRet = AnMenuController.SelectPropostaOrEstrattoArea("Selezionare un punto interno alla Particella da modificare",
                    out cAreaSel);
                if (nRet == 0)
                {
                    return;
                }

                bool bRet = ModifyCodiceArea(cAreaSel);
                if (!bRet)
                {
                    return;
                }

                Commands.FillGrigliaAreeProposta();
            }
        }

        /// <summary>
        /// Deletes one picked proposal polygon: it is cleared, then removed from the survey, then
        /// the proposal is redrawn. Nothing happens if the pick fails.
        /// </summary>
        internal static void AreaDelete()
        {
            AnJobs.AnPolygon cAreaDel;
            bool bRet = AnMenuController.SelectPropostaArea("", true, out cAreaDel);
            if (bRet)
            {
                cAreaDel.Clear();
                Program.EngineMng.Survey.DeleteItem(cAreaDel);         
                Program.EngineMng.DrawProposta(true);
            }
        }

        /// <summary>
        /// Switches picked proposal areas between building and sheet types until a pick returns a
        /// positive code.
        /// </summary>
        internal static void TrasfInFabbricato()
        {
            while(true)
            {
                AnGlobalArea cAreaSel;
                int nRet = AnMenuController.SelectPropostaArea("", true, out cAreaSel);
                if (nRet > 0)
                {
                    return;
                }

                AnJobs.AnPolygon cAreaFabbr = cAreaSel.AnPolygon;
                // Only FABBR_SANA turns into FOGLIO_SANA; every other type, including FOGLIO_SANA,
                // becomes FABBR_SANA.
                if (cAreaFabbr.Type == (int)AnType.FABBR_SANA)
                {
                    cAreaFabbr.Type = (int)AnType.FOGLIO_SANA;
                }
                else
                {
                    cAreaFabbr.Type = (int)AnType.FABBR_SANA;
                }

                Program.EngineMng.DrawProposta(true);
            }
        }

        /// <summary>
        /// Toggles annexation for picked buildings. A plain building is annexed either to the
        /// parcel under its centre point or, when none is found, merged with a parcel the user
        /// picks. An annexed building is given a new name from the dialog and becomes a plain
        /// building again.
        /// </summary>
        internal static void AnnettiFabbricato()
        {
            while (true)
            {
                AnJobs.AnPolygon cFabbr; // Selezioniamo il fabbricato da annettere
                bool bRet = AnMenuController.SelectPropostaArea("Selezionare un punto interno ad un Fabbricato:",
                    false, out cFabbr);
                if (!bRet)
                {
                    return;
                }

                // A non-building pick shows a message and the loop asks again; it does not end the
                // command.
                if(cFabbr.Type != (int)AnType.FABBR_SANA && cFabbr.Type != (int)AnType.FABBR_SANA_ANNESSO)
                {
                    Program.MessageBox("Attenzione la Particella selezionata deve essere di tipo Fabbricato o Fabbricato Annesso!");
                    continue;
                }

                if (cFabbr.Type == (int)AnType.FABBR_SANA)
                {
                    List<AnGlobalArea> cAreaAreas;
                    Program.EngineMng.GetPropostaAree(out cAreaAreas, false);

                    // Facciamo partire l'annessione
                    // 1) Verifichiamo se all'interno del baricentro del fabbricato c'è una particella di proprietà 
                    AnJobs.AnPoint3d cP = new AnJobs.AnPoint3d(cFabbr.GetBary().X, cFabbr.GetBary().Y, 0);

                    AnGlobalArea cAreaSel;
                    // The building's centre point (from GetBary) is looked up among the proposal
                    // areas, with the building's own parcel code also passed to FindArea.
                    bRet = Program.EngineMng.FindArea(cP, cAreaAreas, cFabbr.Particella, out cAreaSel);
                    if (!bRet)
                    {
                        AnJobs.AnPolygon cAreaPoly;
                        bRet = AnMenuController.SelectPropostaArea("Selezionare un punto interno ad una Particella:",
                            true, out cAreaPoly);
                        if (!bRet)
                        {
                            return;
                        }
                        // The fallback parcel must not itself be a building or an annexed
                        // building; a wrong pick ends the command.
                        if (cAreaPoly.Type == (int)AnType.FABBR_SANA || cAreaPoly.Type == (int)AnType.FABBR_SANA_ANNESSO)
                        {
                            Program.MessageBox("Attenzione Particella selezionata non corretta!");
                            return;
                        }
                        // With no parcel under the centre, the building is merged into the picked
                        // parcel instead of being marked as annexed.
                        Program.EngineMng.AccorpaAreeProposta(cFabbr, cAreaPoly);
                    }
                    else
                    {
                        // Annexing keeps the polygon separate but gives it the host parcel's name
                        // as both its parcel and its proposed mother parcel.
                        cFabbr.Type = (int)AnType.FABBR_SANA_ANNESSO;
                        cFabbr.Particella = cAreaSel.Name;

                        // Impostiamo la particella madre
                        cFabbr.ParticellaMadrePrp = cAreaSel.Name;
                    }
                }
                else
                {
                    // Releasing an annexed building needs a name of its own, so the dialog
                    // suggests the engine's next generated name.
                    string csAreaPropName = Program.EngineMng.ProcessAreaName();

                    AnPropAreaDlg cPropDlg = new AnPropAreaDlg(csAreaPropName);
                    if (!Program.ShowDialog(cPropDlg))
                    {
                        return;
                    }
                    csAreaPropName = cPropDlg.NameSel;

                    cFabbr.Type = (int)AnType.FABBR_SANA;
                    cFabbr.Particella = csAreaPropName;
                }

                Program.EngineMng.DrawProposta(true);
            }
        }

        /// <summary>
        /// Builds census model rows from the extract areas, the proposal areas and the chosen
        /// operations. Type 18 with the MAPPALE schema has its own two-row pattern. Otherwise each
        /// visible extract area gets one row per applicable operation, and operation C is expanded
        /// into one row per proposal sub-area, with new names generated as it goes.
        /// </summary>
        internal static void GenerateModelloCensuario(AnData cTipologiaSel, string csSchemaName,
            List<AnGlobalArea> cAreeEstrattoList,
            ref List<AnGlobalArea> cAreePropList,
            List<AnModCensOp> cOperazioniList,
            out ObservableCollection<AnModCensRow> m_cModelCensRows)
        {
            string csAreaPropName = Program.EngineMng.ProcessAreaName();
            // Reads the last character of the generated name, so the name must not be empty; this
            // read happens outside the try block, so an error here is not caught below.
            char cAddendum = csAreaPropName[csAreaPropName.Length - 1];

            m_cModelCensRows = new ObservableCollection<AnModCensRow>();
            double dArea;

            char cAdd = 'A';
            AnModCensRow cModCensRow;
            // In this case each visible proposal area gives an O row (nature SN, quality 3, class
            // 1) followed by a V row (nature SN, quality 282), both carrying the real area, and
            // the extract and operation lists are not used.
            if (cTipologiaSel.Value.ToString() == "18" && csSchemaName == "MAPPALE")
            {
                foreach (var v in cAreePropList)
                {
                    if (!v.Visible)
                    {
                        continue;
                    }

                    cModCensRow = new AnModCensRow(v.Name);
                    cModCensRow.Operazione = "O";
                    cModCensRow.OrigPrinc = v.Name;
                    cModCensRow.OrigSub = "";
                    dArea = v.SuperficieReale;
                    cModCensRow.SetEttari(dArea);
                    cModCensRow.Natura = "SN";
                    cModCensRow.Qualita = "3";
                    cModCensRow.Classe = "1";
                    m_cModelCensRows.Add(cModCensRow);

                    cModCensRow = new AnModCensRow(v.Name);
                    cModCensRow.Operazione = "V";
                    cModCensRow.OrigPrinc = v.Name;
                    cModCensRow.OrigSub = "";
                    cModCensRow.SetEttari(dArea);
                    cModCensRow.Natura = "SN";
                    cModCensRow.Qualita = "282";
                    m_cModelCensRows.Add(cModCensRow);
                }

                return;
            }
            // Any exception while building the rows is shown as a message; the rows added before
            // it remain in the returned collection.
            try
            {
                for (int i = 0; i < cAreeEstrattoList.Count; i++)
                {
                    AnGlobalArea cAreaEstratto = cAreeEstrattoList[i];
                    if (!cAreaEstratto.Visible)
                    {
                        continue;
                    }

                    string csPartEstrattoName = cAreaEstratto.Name;
                    double dValSum = 0;
                    foreach (AnModCensOp cOp in cOperazioniList)
                    {
                        // The first extract area skips operations typed OTHER and every later area
                        // skips those typed ORIG, so ORIG operations apply only to the first area.
                        if (i == 0 && cOp.Type == "OTHER")
                        {
                            continue;
                        }

                        if (i != 0 && cOp.Type == "ORIG")
                        {
                            continue;
                        }

                        // For operation C, each entry of ParticellePropNames carries a name
                        // (Name), an area as text (Value) and a point (Value2) that is used to
                        // find the matching proposal area.
                        if (cOp.Name == "C")
                        {
                            List<AnData> cParticellePropValues = new List<AnData>();
                            // A copy is used because entries are removed below when several of
                            // them fall in the same proposal area.
                            cParticellePropValues.AddRange(cAreaEstratto.ParticellePropNames);

                            double dValCensited = 0;
                            for (int j = 0; j < cParticellePropValues.Count; j++)
                            {
                                AnData cDataValue = cParticellePropValues[j];
                                cModCensRow = new AnModCensRow(csPartEstrattoName);
                                cModCensRow.Operazione = cOp.Name;
                                cModCensRow.OrigSub = "";
                                cModCensRow.Provv = cDataValue.Name;

                                cAdd++;

                                dArea = AnUtility.ConvertToDouble(cDataValue.Value.ToString());
                                dValSum = dArea;

                                // The measured area is scaled by nominal over real area: 500 with
                                // a nominal 1000 and a real 1100 gives about 454.5. A real area of
                                // zero makes this division yield infinity or NaN.
                                double dAreaAtAreaRif = dArea * cAreaEstratto.SuperficieNominale / cAreaEstratto.SuperficieReale;
                                cModCensRow.SetEttari(dAreaAtAreaRif);

                                if (string.IsNullOrEmpty(cAreaEstratto.Natura))
                                {
                                    cModCensRow.Natura = "";
                                }
                                else
                                {
                                    cModCensRow.Natura = cAreaEstratto.Natura;
                                }

                                // Value2 must be an AnPoint2d; any other object makes the as-cast
                                // give null and the following read of X throws, which the catch
                                // reports.
                                AnJobs.AnPoint2d cPoint2d = cDataValue.Value2 as AnJobs.AnPoint2d;
                                AnGlobalArea cSisterAreaProp;
                                bool bFound = Program.EngineMng.FindArea(new AnJobs.AnPoint3d(cPoint2d.X, cPoint2d.Y, 0), 
                                    cAreePropList, out cSisterAreaProp);
                                if (bFound)
                                {
                                    cModCensRow.PartProposta = cSisterAreaProp.Name;
                                    // An exact match between the entry area and the proposal
                                    // area's real area makes that proposal parcel final under its
                                    // own name, with quality and class taken from the extract.
                                    if (dArea == cSisterAreaProp.SuperficieReale)
                                    {
                                        cModCensRow.Definitiva = cSisterAreaProp.Name;
                                        if (cAreaEstratto.Qualita != null)
                                        {
                                            cModCensRow.Qualita = cAreaEstratto.Qualita.Value.ToString();
                                        }

                                        cModCensRow.Classe = cAreaEstratto.Classe;
                                        dValCensited += dArea;

                                        dAreaAtAreaRif = dArea * cAreaEstratto.SuperficieNominale / cAreaEstratto.SuperficieReale;
                                        cModCensRow.SetEttari(dAreaAtAreaRif);
                                        cModCensRow.LottiProvv = "";
                                        cModCensRow.LottiDef = "";
                                    }
                                    else
                                    {
                                        // Otherwise every later entry lying in the same proposal
                                        // area is added into this row's area and removed from the
                                        // copy, so one row covers the whole proposal area.
                                        int nSuccIndex = j + 1;
                                        for (int j1 = nSuccIndex; j1 < cParticellePropValues.Count; j1++)
                                        {
                                            AnData cSuccProp = cParticellePropValues[j1];
                                            AnJobs.AnPoint2d cPoint2dSucc = cSuccProp.Value2 as AnJobs.AnPoint2d;

                                            AnGlobalArea cSuccSisterAreaProp;
                                            bool bSuccFound = Program.EngineMng.FindArea(new AnJobs.AnPoint3d(cPoint2dSucc.X, cPoint2dSucc.Y, 0), 
                                                cAreePropList, out cSuccSisterAreaProp);
                                            if (bSuccFound && cSuccSisterAreaProp.Name == cSisterAreaProp.Name)
                                            {
                                                dArea = dArea + AnUtility.ConvertToDouble(cSuccProp.Value.ToString());
                                                cParticellePropValues.Remove(cSuccProp);
                                                // Stepping the index back after removal re-reads the
                                                // entry that moved into the freed slot.
                                                j1--;
                                            }
                                        }

                                        dValCensited += dArea;

                                        dAreaAtAreaRif = dArea * cAreaEstratto.SuperficieNominale / cAreaEstratto.SuperficieReale;
                                        cModCensRow.SetEttari(dAreaAtAreaRif);

                                        // A new final name is formed by replacing the last
                                        // character with the current suffix letter.
                                        csAreaPropName = csAreaPropName.Substring(0, csAreaPropName.Length - 1) + cAddendum.ToString();
                                        cModCensRow.Definitiva = csAreaPropName;

                                        // After Z the suffix returns to A and the base becomes
                                        // three copies of the next first letter: a name of AAZ
                                        // gives BBB, and the next name is then BBA.
                                        if (cAddendum == 'Z')
                                        {
                                            char cFirst = (csAreaPropName[0]);
                                            cFirst = (char)(cFirst + 1);
                                            csAreaPropName = new string(cFirst, 3);
                                            cAddendum = 'A';
                                        }
                                        else
                                        {
                                            cAddendum++;
                                        }

                                        // Type 16 keeps the proposal name as final, stores its
                                        // upper-cased first letter as Provv and hides the proposal
                                        // area. Other types store that letter and the name as lots
                                        // and keep the area visible.
                                        if(cTipologiaSel.Value.ToString() == "16")
                                        {
                                            cModCensRow.Qualita = "000";
                                            cModCensRow.Classe = "";
                                            cModCensRow.Provv = cSisterAreaProp.Name[0].ToString().ToUpper();

                                            cModCensRow.Definitiva = cSisterAreaProp.Name;
                                            cSisterAreaProp.Visible = false;
                                        }
                                        else
                                        {
                                            cModCensRow.Qualita = "282";
                                            cModCensRow.Classe = "";
                                            cModCensRow.LottiProvv = cSisterAreaProp.Name[0].ToString().ToUpper(); ;
                                            cModCensRow.LottiDef = cSisterAreaProp.Name;
                                            cSisterAreaProp.Visible = true;
                                        }
                                    }

                                    // On the last remaining entry, any area of the extract not yet
                                    // assigned to a row is added to this row, so the rows add up
                                    // to the extract's real area before scaling.
                                    double dSommaEsclusa = cAreaEstratto.SuperficieReale - dValCensited;
                                    if (j == cParticellePropValues.Count - 1 && dSommaEsclusa != 0)
                                    {
                                        dAreaAtAreaRif = (dArea + dSommaEsclusa) * cAreaEstratto.SuperficieNominale / cAreaEstratto.SuperficieReale;
                                        cModCensRow.SetEttari(dAreaAtAreaRif);
                                    }

                                    m_cModelCensRows.Add(cModCensRow);
                                }
                                else
                                {
                                    // Non trovato con la point
                                    AnModCensRow cNextRow = GetRow(csPartEstrattoName, cAreaEstratto, cOp);
                                    // An entry whose point lies in no proposal area falls back to
                                    // a standard row for the extract area.
                                    m_cModelCensRows.Add(cNextRow);
                                }

                            }
                        }
                        else
                        { 
                            AnModCensRow cNextRow = GetRow(csPartEstrattoName, cAreaEstratto, cOp);
                            m_cModelCensRows.Add(cNextRow);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Program.MessageBox(ex.Message);
            }
        }

        /// <summary>
        /// Builds a row for the extract area as a whole. Operation S gets zero hectares and an
        /// empty quality; every other operation copies the nominal area, nature, quality and class
        /// from the extract.
        /// </summary>
        private static AnModCensRow GetRow(string csPartEstrattoName, AnGlobalArea cAreaEstratto, AnModCensOp cOp)
        {
            AnModCensRow cNextRow = new AnModCensRow(csPartEstrattoName);
            cNextRow.Operazione = cOp.Name;
            cNextRow.OrigPrinc = csPartEstrattoName;
            cNextRow.OrigSub = "";
            if (cOp.Name == "S")
            {
                cNextRow.SetEttari(0);
                cNextRow.Qualita = "";
            }
            else
            {
                cNextRow.SetEttari(cAreaEstratto.SuperficieNominale);
                // A null or empty nature is written as an empty string.
                if (string.IsNullOrEmpty(cAreaEstratto.Natura))
                {
                    cNextRow.Natura = "";
                }
                else
                {
                    cNextRow.Natura = cAreaEstratto.Natura;
                }
                if (cAreaEstratto.Qualita != null)
                {
                    cNextRow.Qualita = cAreaEstratto.Qualita.Value.ToString();
                }

                cNextRow.Classe = cAreaEstratto.Classe;
            }
            return (cNextRow);
        }

        /// <summary>
        /// Reads the field help for the census model from an XML file embedded in the assembly.
        /// Each CAMPO element becomes one AnData with its ID attribute as Name, its TITOLO text as
        /// Value and its DESCRIZIONE text as Value2.
        /// </summary>
        internal static void LoadModCensHelp(out List<AnData> cCampiList)
        {
            cCampiList = new List<AnData>();

            // The resource name must match the embedded file exactly; if the stream is null the
            // StreamReader constructor throws.
            var cXmlStreamReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Norrimex.Dll.ModCensRowHelp.xml"));
            var xmlDocument = new XmlDocument();
            xmlDocument.Load(cXmlStreamReader);
            var xmlNodeList = xmlDocument.GetElementsByTagName("CAMPO");
            foreach (XmlNode documentNode in xmlNodeList)
            {
                AnData cNameValue = new AnData("", "");
                cCampiList.Add(cNameValue);
                // Each CAMPO element needs an ID attribute, since the attribute indexer returns
                // null when it is missing.
                string csId = documentNode.Attributes["ID"].InnerText;
                cNameValue.Name = csId;    
                foreach (XmlNode xmlNode in documentNode.ChildNodes)
                {
                    // Other child elements are ignored, and a repeated TITOLO or DESCRIZIONE
                    // overwrites the earlier one.
                    if (xmlNode.Name == "TITOLO")
                    {
                        cNameValue.Value = xmlNode.InnerText;
                    }
                    else if (xmlNode.Name == "DESCRIZIONE")
                    {
                        cNameValue.Value2 = xmlNode.InnerText;
                    }
                }
            }
        }
    }
}
