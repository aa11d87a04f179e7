/*
 * Builds triangulated surfaces in the drawing from a terrain model's 3D faces. There are two
 * kinds: a projection surface that joins a profile's projected polyline to a border draped on the
 * terrain, and a stepped surface of level treads joined by sloped faces, offset from a border
 * polyline. Both paths build constraint lines and a closed border and triangulate inside it with
 * Triangulate. They can also triangulate the surrounding terrain with the border as a hole through
 * CreateSurfaceWithHole. The created entities are grouped, a model is created or saved over their
 * layers, and the inputs are written as XData under AnpCommon.AppXDataName.
 * CreateSurfaceWithHoleTr cuts the hole with the Fade25DNet library on the mesh files named by
 * csFileTrn, csFileIntObj and csFileExtObj. The stepped path relies on DrawOffsetPolyline for
 * level contours and on GetVinclesIntersect to trim them against the terrain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;


using ZenriTra.Class.AnpManagement;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    partial class AnpTerrainMng
    {
        //-------------------------------------------------------------------
        public bool CreateSurfaceProfileProj(AnpProfile cProfile, Autodesk.AutoCAD.DatabaseServices.ObjectId cPolyBorderId,
                                double dCampionamento, double dAngleGrad, String csModelName, bool bIsProfileModProj)
        {
            //Profile geometry
            var Vertices = AnpPolylineMng.GetPoints3DFromPolyline(cPolyBorderId);
            // Returns false with nothing built when the profile has no usable projected polyline,
            // or when ProjectProfileProjInTerrain, ProjectPolyOnModel or
            // GetIntersectPointsPolyBorder fails. Otherwise it triangulates, groups the faces,
            // writes XData on the profile and returns true. The border points read from
            // cPolyBorderId pass through GetPoints3DNoElevation before they are draped on the
            // model.
            Vertices = AnpPolylineMng.GetPoints3DNoElevation(Vertices);

            // The profile's earlier projection group is emptied first so a rerun replaces its
            // entities; this happens before the polyline check below, so a run that then returns
            // false still leaves the old group cleared.
            if (cProfile.SurfaceProjGroupId.IsValid)
            {
                if (!cProfile.SurfaceProjGroupId.IsErased)
                    AnpGroupMng.ClearGroup(cProfile.SurfaceProjGroupId);
            }
            //Inserisco le condizioni che attualmente non le ha
            if (cProfile.PolylineProjId.IsNull || cProfile.PolylineProjId.IsErased
                || !cProfile.PolylineProjId.IsValid)
            {
                // The user sees the resource message and the method stops before any layer, entity
                // or XData is written.
                System.Windows.Forms.MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgErrNoPolyProj);
                return false;
            }

            // The angle passed on is 90 minus dAngleGrad: an input of 60 becomes 30 degrees, about
            // 0.5236 radians after GetRadianti, and that value is what
            // GetIntersectPointsPolyBorder receives.
            double dAngle = 90.0 - dAngleGrad;

            dAngle = AnpUtil.GetRadianti(dAngle);	//convert to radiants

            //Model fetching            
            AnpModel cModel = null;
            // The model is found by the handle stored on the profile, and its 3D faces are read
            // once; the same face list feeds the boundary intersection and the outer surface with
            // a hole.
            Program.AnpDocument.Database.GetModel(cProfile.ModelHandle, out cModel);
            List<AnpEntity> cFacesList;
            AnpModelMng.GetFaces3DFromModel(cModel, out cFacesList);

            //Main geometry elaboration

            // Fase 1 : Proietta la polilinea del profilo su modello

            List<Point3d> _ProjectedPoly;

            // _ProjectedPoly receives the profile's projection on the terrain, computed with the
            // sampling step dCampionamento; a false result stops the method before any layer is
            // created.
            if (!ProjectProfileProjInTerrain(cProfile, cModel, dCampionamento, out _ProjectedPoly))
            {
                return false;
            }
            
            List<Point3d> Vertices1;
            // When the border cannot be draped on the model nothing further is built.
            if (!ProjectPolyOnModel(cProfile, Vertices, cModel, out Vertices1))
            {
                return false;
            }

            // From here on Vertices holds the draped border, so the border segments and the
            // triangulation border below follow the terrain heights.
            Vertices = Vertices1;


            // Fase 2 : Calcolo i confini di pre-frattura
            List<AnpLine> NewLines;
            // PointsBordo and PointsBordo2 are two point chains filled by
            // GetIntersectPointsPolyBorder; each becomes a run of constraint segments in phase 3.
            List<Point3d> PointsBordo;
            List<Point3d> PointsBordo2;

            // NewLines is created by GetIntersectPointsPolyBorder from the projected polyline, the
            // border, the faces and the angle, and is then extended below with border and chain
            // segments.
            if (!GetIntersectPointsPolyBorder(_ProjectedPoly, Vertices, cFacesList, dAngle, out NewLines, out PointsBordo, out PointsBordo2)
                )
            {
                return false;
            }


            // Fase 3 : Calcolo l insieme di segmenti e triangoli
            for (int i = 1; i < Vertices.Count; i++)
            {
                // Consecutive border points become constraint segments; n points give n-1
                // segments, and no segment from the last point back to the first is added here.
                AnpLine Line = new AnpLine(Vertices[i - 1], Vertices[i]);
                NewLines.Add(Line);
            }

            for (int i = 1; i < PointsBordo.Count; i++)
            {
                // Both chains are walked with the count of PointsBordo, so PointsBordo2 must hold
                // at least as many points; each step adds one segment from each chain.
                AnpLine Line = new AnpLine(PointsBordo[i - 1], PointsBordo[i]);
                NewLines.Add(Line);
                Line = new AnpLine(PointsBordo2[i - 1], PointsBordo2[i]);
                NewLines.Add(Line);
            }


            // Fase 4 : Creo la superficie

            // Creazione layer
            String sNameLayer = "ANP_" + csModelName;
            Autodesk.AutoCAD.DatabaseServices.ObjectId cIdLayer;
            // The inner surface goes on the red layer ANP_ plus the model name, the surrounding
            // terrain on the green layer with _EXT appended; both layer ids are kept for the model
            // saved at the end.
            AnpLayerMng.Create(sNameLayer, true, Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Red),
                        true, out cIdLayer);

            //Faccio creazione del layer per la superficie esterna
            String NameLayerOut = sNameLayer + "_EXT";
            ObjectId cLayerExternalId;
            AnpLayerMng.Create(NameLayerOut, true, Color.FromColor(System.Drawing.Color.Green), true, out cLayerExternalId);




            // A separate AnpTerrainMng instance triangulates the inner surface with Vertices as
            // border and NewLines as constraints, no extra points and no holes, appending its
            // entities to cEnIntList.
            AnpTerrainMng mngSurface = new AnpTerrainMng();
            var cEnIntList = new List<AcadEntity>();
            List<List<Point3d>> Holes = null;

            mngSurface.Triangulate(sNameLayer,
                1, new List<Point3d>(),
                NewLines, Vertices, false, Holes,
                1000.0, true,
                ref cEnIntList, true, false, false);

            // The surrounding terrain is triangulated with Vertices as a hole and appended to the
            // same list, so the group created next holds both inner and outer faces.
            CreateSurfaceWithHole(NameLayerOut, cFacesList, Vertices, ref cEnIntList);

            //Creiamo il gruppo
            AcadGroup cAcadGroup = AnpGroupMng.CreateGroup(cProfile.GroupName + "_SURFPROJ", cEnIntList);

            //Salviamo l'handle.
            Int64 lHandle;
            // The group is recorded on the profile by its handle, written as text under
            // ANP_PROFILE_SURFPROJGPID.
            AnpPromptMng.GetHandleByObjectId(cAcadGroup.ObjectID, out lHandle);
            ObjectId groupId = new ObjectId(new System.IntPtr(cAcadGroup.ObjectID));
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName,
                                "ANP_PROFILE_SURFPROJGPID", lHandle.ToString());

            //Salviamo la pline di input.
            Int64 lHandlePl;
            // The input border polyline's handle goes under ANP_PROFILE_SURFPROJPLID; the sampling
            // step and the angle in degrees, not the converted radians, follow as text.
            AnpPromptMng.GetHandleByObjectId(cPolyBorderId, out lHandlePl);
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName,
                                "ANP_PROFILE_SURFPROJPLID", lHandlePl.ToString());


            //Salviamo campionamento e angolo

            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName,
                    "ANP_PROFILE_SURFPROJCAMP", dCampionamento.ToString());
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName,
                    "ANP_PROFILE_SURFPROJANGLE", dAngleGrad.ToString());

            //Creazione di modello di proiezione da salvare per il profilo
            List<AnpLayer> Layers = new List<AnpLayer>();
            // The model records the inner layer first and the outer _EXT layer second.
            AnpLayer NewLayer = new AnpLayer(sNameLayer, cIdLayer);
            Layers.Add(NewLayer);
            NewLayer = new AnpLayer(NameLayerOut, cLayerExternalId);
            Layers.Add(NewLayer);
            
            AnpModel cModel2;

            // An existing model of this name is overwritten with the new layer list and keeps its
            // own handle; otherwise CreateModel makes a new one and reports its handle.
            bool bModelExist = AnpModelMng.GetModelByName(csModelName, out cModel2);
            Int64 modelHandle = 0;
            if (!bModelExist)
            {
                AnpModelMng.CreateModel(csModelName, Layers, out modelHandle);
            }
            else
            {
                AnpModelMng.SaveModel(csModelName, Layers, cModel2.ObjectId, false);
                //Il modello esisteva ed è stato salvato con il nuovo contenuto
                modelHandle = cModel2.ObjectId.Handle.Value;
            }
            
            
            //Se si tratta di proiezione nel modello relativo al profilo segnalo l'handle del modello creato

            if (bIsProfileModProj)
            {
                // ANP_PROFILE_MODELPROJ gets the model handle only when bIsProfileModProj is set
                // and 0 otherwise, so a value from an earlier run is overwritten either way.
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_MODELPROJ", modelHandle.ToString());
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_MODELPROJ", "0");
            }
            
            return true;
        }


        /// <summary>
        /// Triangulates the terrain outside a closed border and leaves the border area as a hole,
        /// appending the new entities to cEntitiesList. Its points are the distinct face vertices
        /// that AnpUtil.PointInPolygon places outside cPointsBorder, plus all border vertices. The
        /// border segments are the constraint lines, and the border is the only hole, so faces
        /// lying wholly inside the border contribute nothing.
        /// </summary>
        public void CreateSurfaceWithHole(String csLayer, List<AnpEntity> cFacesList,
                                       List<Point3d> cPointsBorder, ref List<AcadEntity> cEntitiesList)
        {
            //Create the vertices of point list 
            var ptsPolyMesh = new List<Point3d>();
            for (int i = 0; i < cFacesList.Count; i++)
                for (int j = 0; j < cFacesList[i].Points.Count; j++)
                {
                    Point3d pLine = cFacesList[i].Points[j];
                    // Contains scans the list, so a repeat of an outside point already kept is
                    // skipped before the polygon test; inside points are never kept, so they are
                    // tested again for every face that shares them.
                    if (!ptsPolyMesh.Contains(pLine))
                    {
                        if (!AnpUtil.PointInPolygon(pLine, cPointsBorder))
                            ptsPolyMesh.Add(pLine);
                    }
                }

            //Creation of lines in PolyMesh
            var linesPolyMesh = new List<AnpLine>();
            List<AnpLine> linesTemp;

            //Begin with well contained lines
            AnpPolylineMng.GetLinesFromPolyline(cPointsBorder, true, out linesTemp);
            // The border segments are constraints so the triangulation follows the hole edge
            // instead of cutting across it.
            linesPolyMesh.AddRange(linesTemp);
            //All vertices must be add in points list that define Polymesh
            for (int i = 0; i < cPointsBorder.Count; i++)
            {
                // Border vertices are added without the duplicate check, so a border point equal
                // to an outside face vertex can appear twice in ptsPolyMesh.
                ptsPolyMesh.Add(cPointsBorder[i]);
            }

            //All vertices must be add in points border list that define Hole in PolyMesh
            var cPointsBorderForPolyMesh = new List<List<Point3d>>();
            // The same border list is the single hole, so the area it encloses is left
            // untriangulated.
            cPointsBorderForPolyMesh.Add(cPointsBorder);


            AnpTerrainMng surface = new AnpTerrainMng();
            // No separate border is passed here; the collected points, constraints and hole alone
            // define the mesh, and its entities are appended through the ref list.
            surface.Triangulate(csLayer,
                94, ptsPolyMesh,
                linesPolyMesh, null, false, cPointsBorderForPolyMesh,
                500.0, true,
                ref cEntitiesList, true, false, false);
        }

        /// <summary>
        /// Fade25DNet variant of the hole cut: loads the mesh in csFileTrn, cuts it along
        /// cPointsBorder, and imports the outside part on csLayer_EXT and the inside part on
        /// csLayer_INT. Returns true when every step completes; any exception, including a zero
        /// mesh handle or a failed OBJ import, becomes false.
        /// </summary>
        public bool CreateSurfaceWithHoleTr(String csLayer, List<Point3d> cPointsBorder, ref List<AcadEntity> cEntitiesList)
        {
            try
            {
                Program.ProgressBarChanged2(ZenriTra.Properties.AnpCustomResource.msgCreaSurface + " ext..", false, 1);

                String csLayerExt = csLayer + "_EXT";
                String csLayerInt = csLayer + "_INT";

                // The mesh file must exist before this call; a zero handle means the library could
                // not load it.
                UIntPtr triangleHandle = Fade25DNet.Fade25DNet.FadeLoadTriangle(csFileTrn);

                if (triangleHandle == UIntPtr.Zero)
                    throw new Exception("Error saving Triangle Mesh");

                // Appending the first point closes the ring before it is sent; this changes the
                // caller's list, which keeps the extra point afterwards.
                cPointsBorder.Add(cPointsBorder[0]);
                // Vertices go one per FadeAddVtx call, in list order, between FadeHoleBegin and
                // FadeHoleProcess.
                Fade25DNet.Fade25DNet.FadeHoleBegin();

                foreach (var pt in cPointsBorder)
                {
                    Fade25DNet.Fade25DNet.FadeAddVtx(pt.X, pt.Y, pt.Z);
                }

                // FadeHoleProcess writes to csFileIntObj and FadeSaveObj to csFileExtObj; those
                // files are then loaded onto the _INT and _EXT layers respectively.
                Fade25DNet.Fade25DNet.FadeHoleProcess(triangleHandle, csFileIntObj, 0);
                Fade25DNet.Fade25DNet.FadeSaveObj(triangleHandle, csFileExtObj);

                String sMessage;
                // Both imports use scale 1.0 at the origin; a status other than Ok turns the
                // returned message into the exception caught below.
                if (AnpObjManager.LoadObjTr(csFileExtObj, false, 1.0, Point3d.Origin, out sMessage, csLayerExt) != AnpCommon.Status.Ok)
                {
                    throw new Exception(sMessage);
                }

                if (AnpObjManager.LoadObjTr(csFileIntObj, false, 1.0, Point3d.Origin, out sMessage, csLayerInt) != AnpCommon.Status.Ok)
                {
                    throw new Exception(sMessage);
                }

                List<DBObject> entities;
                // The 3DFACE entities returned for each layer are added as COM entities, outer
                // layer first, then inner.
                AnpLayerMng.GetEntitiesArrayFromLayerTransaction(csLayerExt, "3DFACE", out entities);
                foreach (DBObject dbo in entities)
                {
                    Entity dboEnt = dbo as Entity;
                    cEntitiesList.Add(dboEnt.AcadObject as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                }

                AnpLayerMng.GetEntitiesArrayFromLayerTransaction(csLayerInt, "3DFACE", out entities);
                foreach (DBObject dbo in entities)
                {
                    Entity dboEnt = dbo as Entity;
                    cEntitiesList.Add(dboEnt.AcadObject as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                }
            }
            catch (Exception e)
            {
                return false;
            }
           
            return true;
        }



        //---------------------
        //Gradoni
        //---------------------
        public void CreaSurfaceGradoni(Autodesk.AutoCAD.DatabaseServices.ObjectId cObjectId, 
                                Autodesk.AutoCAD.DatabaseServices.ObjectId cPolyBorderId, 
                                String csName, AnpModel cModel, double dQuotaStart, double dPedata,double dAlzata, 
                                double dAnglePend, int nNumPedate, 
                                Boolean bCreaVasca, Boolean bQuoteSup, Boolean bCreateSurfExt, Boolean bDrawVincles, Boolean bConvessi)
        {
            // Builds a stepped surface from a border polyline with nNumPedate + 1 levels. Each
            // level is a tread between two offset contours that receive the same elevation, joined
            // to the next level, dAlzata higher or lower, by a sloped face. Contours start at
            // dQuotaStart and are optionally trimmed against cModel's terrain. The triangulated
            // faces are grouped under csName, and the inputs go as XData on cObjectId, or on a new
            // block when cObjectId is not usable. Everything runs between StartUndoMark and
            // EndUndoMark, with a four-step progress bar.
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgCreateSurfGrad,
                                            Properties.AnpCustomResource.msgCreateSurfGradInProgr, true, 4, 0);
            Program.AnpProgressBar.Show(Program.MainPalette);

            //Inizio creazione gradoni

            //1. Cerco polilinea di partenza e tutti i punti
            double dAngle = 90.0 - dAnglePend;
            // dAngle is 90 minus the face angle. With dAnglePend 60 it is 30 degrees, and with
            // dAlzata 5 the horizontal run of one sloped face is dPendenza = 5 * tan(30°) ≈ 2.887.
            dAngle = AnpUtil.GetRadianti(dAngle);	//convert to radiants
            //Calcolo la pendenza in base ai dati
            double dPendenza = dAlzata * Math.Tan(dAngle);
            // A face angle of 90 gives tan(0) = 0; the 0.1 fallback keeps the last contour of one
            // level and the first of the next from sharing an offset distance.
            if (dPendenza == 0) dPendenza = 0.1;
            //2. Disegno le linee su ogni quota
            List<AnpLine> cLinesReg = new List<AnpLine>();
            
            bool bIsClosed = false;
            List<Point3d> cPolLine = AnpPolylineMng.GetPoints3DFromPolyline(cPolyBorderId);
            // Closure is decided on the raw points before flattening and resampling. A closed
            // border adds a closing segment to every offset and skips the side connection lines.
            if (cPolLine[0] == cPolLine[cPolLine.Count-1]) bIsClosed=true;
            cPolLine = AnpPolylineMng.GetPoints3DNoElevation(cPolLine);
            List<AnpPoint> OutPoints;
            // The flattened border is resampled by SplitPoly3DArray and drawn as a temporary
            // polyline that only serves as the offset source; it is erased once all offsets are
            // taken.
            AnpPolylineMng.SplitPoly3DArray(2.5, cPolLine, true, out OutPoints);           
            AnpUtil.GetPoints(OutPoints, out cPolLine);

            AcadPolyline oPolyline = AnpPromptMng.DrawPolyline(cPolLine, "", false, 0.0);
            List<AnpLine> cLinesSx = new List<AnpLine>();
            List<AnpLine> cLinesDx = new List<AnpLine>();

            // Levels step by dAlzata upward when bQuoteSup is set and downward otherwise; dOffSet
            // starts at 0.01, so even the first contour uses a nonzero offset distance.
            double dQuota = dAlzata;
            if (!bQuoteSup) dQuota = -dQuota;

            double dQuotaCurrent = dQuotaStart;
            double dOffSet = 0.01;

            AnpLine cLineIni = null;
            AnpLine cLineEnd = null;

            // After the loop cRegularSx and cRegularDx hold the last level's contours, while
            // cRegularCutSx keeps the first level's inner contour.
            List<AnpLine> cRegularSx = null;
            List<AnpLine> cRegularDx = null;
            List<AnpLine> cRegularCutSx = null;

            // Runs nNumPedate + 1 times. Convex example with dPedata 3 and dPendenza 2.887: level
            // 0 uses offsets 0.01 and 3.01 at dQuotaStart, and level 1 uses 5.897 and 8.897 one
            // step away. Each tread is 3 wide, and the 2.887 gap between levels is the sloped
            // face.
            for (int i = 0; i <= nNumPedate; i++)
            {
                if (!bConvessi)
                {
                    // In the concave case the second contour lies dPedata further toward negative
                    // offsets and dOffSet moves the same way; with bInternal false
                    // DrawOffsetPolyline keeps offsets not shorter than the source.
                    cRegularSx = DrawOffsetPolyline(oPolyline, dOffSet, dQuotaCurrent, ref cLinesReg, bConvessi, bIsClosed);
                    cRegularDx = DrawOffsetPolyline(oPolyline, dOffSet - dPedata, dQuotaCurrent, ref cLinesReg, bConvessi, bIsClosed);
                    dQuotaCurrent += dQuota;
                    dOffSet += (-dPendenza - dPedata);
                }
                else
                {
                    // Convex levels advance toward positive offsets; with bInternal true
                    // DrawOffsetPolyline keeps offsets not longer than the source.
                    cRegularSx = DrawOffsetPolyline(oPolyline, dOffSet, dQuotaCurrent, ref cLinesReg, bConvessi, bIsClosed);
                    cRegularDx = DrawOffsetPolyline(oPolyline, dOffSet + dPedata, dQuotaCurrent, ref cLinesReg, bConvessi, bIsClosed);

                    dQuotaCurrent += dQuota;
                    dOffSet += (dPendenza + dPedata);
                }
                //Disegno i collegamenti della prima parte
                if (cRegularSx.Count > 0 && cRegularDx.Count > 0)
                {
                    // When both contours of a level exist, their first points are joined by a
                    // cross line, and the previous cross line's end is joined to this one's start.
                    // cLinesSx thus becomes a zigzag chain along the start side. A level with a
                    // failed offset adds nothing and the chain skips it.
                    Point3d pIn = cRegularSx[0].PointStart;
                    Point3d pEnd = cRegularDx[0].PointStart;

                    var cLine = new AnpLine(pIn, pEnd);
                    if (cLineIni != null)
                    {
                        var cLineConnect1 = new AnpLine(cLineIni.PointEnd, cLine.PointStart);
                        cLinesSx.Add(cLineConnect1);
                    }
                    cLinesSx.Add(cLine);
                    cLineIni=cLine;
                    //Catturo la prima regular Sx
                    if (i == 0)
                    {
                        // cRegularCutSx is set only if level 0 produced both contours; otherwise
                        // it stays null for the concave border built later.
                        cRegularCutSx = cRegularSx;
                    }

                    //Disegno i collegamenti della seconda parte
                    pIn = cRegularSx[cRegularSx.Count-1].PointEnd;
                    pEnd = cRegularDx[cRegularDx.Count - 1].PointEnd;

                    var cLineb = new AnpLine(pIn, pEnd);
                    if (cLineEnd != null)
                    {
                        var cLineConnect2 = new AnpLine(cLineEnd.PointEnd, cLineb.PointStart);
                        cLinesDx.Add(cLineConnect2);
                    }
                    cLinesDx.Add(cLineb);
                    cLineEnd = cLineb;

                }
            }           

            //Unisco array di linee per triangolazione
            if (!bIsClosed)
            {
                // Only an open border gets the side chains as constraints.
                cLinesReg.AddRange(cLinesSx);
                cLinesReg.AddRange(cLinesDx);
            }

            // For concave steps, the border used from here on is the offset one step past the last
            // tread, taken at elevation 0 and draped later. It replaces the original polyline, and
            // its lines go to a throwaway list, so cLinesReg is untouched.
            if (!bConvessi)
            {
                //In caso di concavi la polilinea di partenza diventa l'offset oltre l'ultima pedata
                List<AnpLine> cLinesOver = new List<AnpLine>();
                DrawOffsetPolyline(oPolyline, dOffSet, 0, ref cLinesOver, false, bIsClosed);
                cPolLine = AnpPolylineMng.GetPoints3dFromLines(cLinesOver);
            }

            //
            //Cancello l'oggetto
            //
            AnpPromptMng.DeleteEntity(new ObjectId(new System.IntPtr(oPolyline.ObjectID)));

            Program.AnpProgressBar.SetProgressBarPrincValue(1);
            Program.ProgressBarChanged(Properties.AnpCustomResource.msgCreateSurfGradInProgr, true, 1);

            //3. Unisco i vertici delle varie curve per creare un'unica polilinea di contenimento

            AnpTerrainMng mngSurface = new AnpTerrainMng();
            List<Point3d> cPointsBorder = null;
            // The border is draped on the model through ProjectPolyOnModel with an unnamed
            // AnpProfile; the draped points start the closed border.
            ProjectPolyOnModel(new AnpProfile(""), cPolLine, cModel, out cPointsBorder);
            if (!bIsClosed)
            {
                // For an open convex border the ring continues from the draped base along the
                // end-side chain, back along the last level's outer contour reversed, and down the
                // start-side chain reversed.
                if (bConvessi)
                {
                    List<Point3d> cFromLineToPoly = AnpPolylineMng.GetPoints3dFromLines(cLinesDx);
                    cPointsBorder.AddRange(cFromLineToPoly);
                    cFromLineToPoly = AnpPolylineMng.GetPoints3dFromLines(cRegularDx);
                    cFromLineToPoly = AnpUtil.InvertList(cFromLineToPoly);
                    cPointsBorder.AddRange(cFromLineToPoly);
                    cFromLineToPoly = AnpPolylineMng.GetPoints3dFromLines(cLinesSx);
                    cFromLineToPoly = AnpUtil.InvertList(cFromLineToPoly);
                    cPointsBorder.AddRange(cFromLineToPoly);
                }
                else
                {
                    // For an open concave border the ring goes from the outermost offset back
                    // along the end-side chain reversed, across the first level's inner contour
                    // reversed, then along the start-side chain.
                    List<Point3d> cFromLineToPoly = AnpPolylineMng.GetPoints3dFromLines(cLinesDx);
                    cFromLineToPoly = AnpUtil.InvertList(cFromLineToPoly);
                    cPointsBorder.AddRange(cFromLineToPoly);
                    cFromLineToPoly = AnpPolylineMng.GetPoints3dFromLines(cRegularCutSx);
                    cFromLineToPoly = AnpUtil.InvertList(cFromLineToPoly);
                    cPointsBorder.AddRange(cFromLineToPoly);
                    cFromLineToPoly = AnpPolylineMng.GetPoints3dFromLines(cLinesSx);
                    cPointsBorder.AddRange(cFromLineToPoly);
                }
            }
            // The ring is closed by repeating its first point unless it already ends there; an
            // empty list stays as it is.
            if (cPointsBorder.Count>0 && cPointsBorder[0] != cPointsBorder[cPointsBorder.Count - 1])
            {
                    cPointsBorder.Add(cPointsBorder[0]);
            }

            Program.AnpProgressBar.SetProgressBarPrincValue(2);
            Program.ProgressBarChanged(Properties.AnpCustomResource.msgCreateSurfGradInProgr, true, 2);

            List<AnpEntity> cFacesList;
            AnpModelMng.GetFaces3DFromModel(cModel, out cFacesList);

            // Unless bCreaVasca is set, constraints are cut to their parts on or under the
            // terrain; with it set every contour and side line is kept whole.
            if (!bCreaVasca)
            {
                //4. Cerco i vincoli intersecanti le facce
                cLinesReg = GetVinclesIntersect(cFacesList, cLinesReg, cPolLine);
            }

            //Creo un layer per memorizzare i vincoli che poi disegnerò a video
            String sLayerVincles = AnpCommon.LayerGradoni + csName.ToUpper() + "_VINCOLI";
            ObjectId cIdConst;
            // The constraint layer is cleared right after creation, so a rerun under the same name
            // replaces the old lines; it is filled only when bDrawVincles is set.
            AnpLayerMng.Create(sLayerVincles, true, null, false, out cIdConst);
            AnpLayerMng.Clear(sLayerVincles, true);

            if (bDrawVincles)
            {
                foreach (var cLine in cLinesReg)
                {
                    AnpPromptMng.DrawLine(cLine.PointStart, cLine.PointEnd, sLayerVincles);
                }
                //Disegno polylinea che contiene tutti i vertici dei vincoli            
                AnpPromptMng.DrawPolyline3D(cPointsBorder, sLayerVincles, false);
            }
            Program.AnpProgressBar.SetProgressBarPrincValue(3);
            Program.ProgressBarChanged(Properties.AnpCustomResource.msgCreateSurfGradInProgr, true, 3);

            // Border segments join the constraints only after the optional drawing, so they appear
            // on the constraint layer only through the separate 3D polyline.
            for (int i = 1; i < cPointsBorder.Count; i++)
            {
                AnpLine Line = new AnpLine(cPointsBorder[i - 1], cPointsBorder[i]);
                cLinesReg.Add(Line);
            }

            //5. Creo la superficie
            String csLayerSurface = AnpCommon.LayerGradoni + csName.ToUpper();
            
            //Faccio creazione del layer per la superficie esterna
            String csLayerSurfaceExt = csLayerSurface + "_EXT";
            ObjectId cLayerExternalId=ObjectId.Null;

            //Creo layer per la superficie
            ObjectId cSuperficieId;
            // Both surface layers are cleared before triangulating, so a rerun with the same name
            // removes the previous faces from them.
            AnpLayerMng.Create(csLayerSurface, true, Color.FromColor(System.Drawing.Color.Red), false, out cSuperficieId);
            AnpLayerMng.Clear(csLayerSurface, true);

            AnpLayerMng.Create(csLayerSurfaceExt, true, Color.FromColor(System.Drawing.Color.Green), true, out cLayerExternalId);
            AnpLayerMng.Clear(csLayerSurfaceExt, true);

            var cEnIntList = new List<AcadEntity>();
            List<List<Point3d>> Holes = null;
            // Triangulate uses cPointsBorder as the outer border and cLinesReg as constraints,
            // with no extra points and no holes.
            mngSurface.Triangulate(csLayerSurface, 1, new List<Point3d>(),
                cLinesReg, cPointsBorder, false, Holes,
                1000.0, true,
                ref cEnIntList, true, false, false);

            Program.AnpProgressBar.SetProgressBarPrincValue(4);
            Program.ProgressBarChanged(Properties.AnpCustomResource.msgCreateSurfGradInProgr, true, 4);

            if (bCreateSurfExt)
            {
                // The surrounding terrain, with the stepped area as a hole, goes on the _EXT layer
                // and into the same entity list, so the group includes it.
                mngSurface.CreateSurfaceWithHole(csLayerSurfaceExt, cFacesList, cPointsBorder, ref cEnIntList);
            }

            //6. Creo un gruppo associato ad un blocco con le polilinee

            if (cObjectId.IsNull || cObjectId.IsErased || !cObjectId.IsValid)
            {
                //then i create the show block 
                int block_id = (new System.Random()).Next(0, 10000000);
                // Without a usable holder object, a new block named from csName plus a random
                // number from 0 to 9,999,999 receives the XData.
                ObjectId cPolyBlockId = ObjectId.Null;

                Int64 blockHandle;
                AnpBlockMng.CreateBlock("ANP_SURFGRADONI_" + csName.ToUpper() + "_" + block_id.ToString(), out cPolyBlockId, out blockHandle);

                cObjectId = cPolyBlockId;
            }

            // A model named csName is created only the first time; later runs leave an existing
            // model's layers unchanged.
            if (!AnpModelMng.ExistModel(csName))
            {
                //Creo un nuovo modello, pronto per quando l'utente vorrà ricalcolare nuovi vincoli.
                //Creazione di modello di proiezione (Model)
                var Layers = new List<AnpLayer>();
                var NewLayer = new AnpLayer(csLayerSurface, cSuperficieId);
                Layers.Add(NewLayer);
                NewLayer = new AnpLayer(csLayerSurface + "_EXT", cLayerExternalId);
                Layers.Add(NewLayer);
                Int64 handleModel;
                AnpModelMng.CreateModel(csName, Layers, out handleModel);
            }
            //Nascondo il modello
            AnpModelMng.HiddenModel(cModel);

            // The group named csName holds every face from both triangulations.
            AcadGroup cAcadGroup = AnpGroupMng.CreateGroup(csName, cEnIntList);

            //Salvo parametri
            //objectid gruppo superficie grado

            ObjectId groupId = new ObjectId(new System.IntPtr(cAcadGroup.ObjectID));
            Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                    "ANP_SURFGRADONI_NAME", csName);

            // Handles are written as the decimal text of their numeric value.
            String sObjectId = groupId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                    "ANP_SURFGRADONI_GPID", sObjectId);

            //objectid modello e contorno base

            String sObjectIdModello = cModel.Handle.ToString();
            Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                    "ANP_SURFGRADONI_MODEL", sObjectIdModello);

            String sObjectIdPoly = cPolyBorderId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                    "ANP_SURFGRADONI_PLID", sObjectIdPoly);

            //quota iniziale e parametri

            Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                    "ANP_SURFGRADONI_QUOTAS", dQuotaStart.ToString());


            // Numbers are written with the default ToString, so the text follows the current
            // culture's number format.
            Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                    "ANP_SURFGRADONI_PEDATA", dPedata.ToString());

            Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                    "ANP_SURFGRADONI_ALZATA", dAlzata.ToString());

            Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                    "ANP_SURFGRADONI_ANGOLO", dAnglePend.ToString());

            Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                    "ANP_SURFGRADONI_NUMPEDATE", nNumPedate.ToString());

            if (bCreaVasca)
            {
                // Each flag is written as the text 1 or 0.
                Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                        "ANP_SURFGRADONI_CREAVASCA", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                        "ANP_SURFGRADONI_CREAVASCA", "0");
            }

            if (bQuoteSup)
            {
                Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                "ANP_SURFGRADONI_QUOTESUP", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                "ANP_SURFGRADONI_QUOTESUP", "0");
            }

            if (bCreateSurfExt)
            {
                Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                "ANP_SURFGRADONI_SURFEXT", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                "ANP_SURFGRADONI_SURFEXT", "0");
            }

            if (bConvessi)
            {
                Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                "ANP_SURFGRADONI_CONVESSI", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cObjectId, ZenriTra.AnpCommon.AppXDataName,
                                "ANP_SURFGRADONI_CONVESSI", "0");
            }

            // The undo mark opened at the start closes only here, after all XData is written.
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            Program.AnpProgressBar.Close();
        }

        /// <summary>
        /// Returns a new list holding the parts of cVincles that lie on or under the terrain of
        /// cFacesOut; cVincles itself is not changed. Terrain heights at each endpoint come from
        /// AnpFacesMng.FindElevation. Lines fully above the terrain are dropped, lines on or under
        /// it are kept, and crossing lines are cut near the crossing. A kept line that continues
        /// the previous one in a straight line is merged with it.
        /// </summary>
        private List<AnpLine> GetVinclesIntersect(List<AnpEntity> cFacesOut, List<AnpLine> cVincles, List<Point3d> cPointsBorder)
        {
            List<AcadEntity> cEntitiesList = new List<AcadEntity>();
            // The progress bar is sized to the line count and advanced once per line.
            Program.ProgressBarChanged(Properties.AnpCustomResource.msgCutVinclesWithTerrain, true, cVincles.Count);

            List<AnpLine> cVinclesUnder = new List<AnpLine>();
            AnpSectionsMng cSectionMng = new AnpSectionsMng();

            AnpLine cLinePrec = null;
            List < AnpLine > deleted_lines = new List<AnpLine>();

            int i = 1;
            foreach (var cLine in cVincles)
            {
                {
                    Program.ProgressBarChanged("", false, i++);
                    // dZ and dZEnd are the line's own heights; dZH and dZHEnd are the terrain
                    // heights under its endpoints.
                    double dZ = cLine.PointStart.Z;
                    double dZH = AnpFacesMng.FindElevation(cFacesOut, cLine.PointStart);
                    double dZEnd = cLine.PointEnd.Z;
                    double dZHEnd = AnpFacesMng.FindElevation(cFacesOut, cLine.PointEnd);

                    //La linea interamente sopra il terreno viene scartata
                    if (!(dZH < dZ && dZHEnd < dZEnd))
                    {
                        // The start may sit up to 0.010 above the terrain, the end only up to
                        // 0.001. Example: an end 0.005 above the terrain fails here and goes to
                        // the cutting branch.
                        if (dZH - dZ >= -0.010 && dZHEnd - dZEnd >= -0.001)
                        {
                            // Merging requires the line to start exactly where the previous kept
                            // line ended, with GetMRetta values within 0.001. The merged line is
                            // added, and the earlier piece, already in cVinclesUnder, is queued in
                            // deleted_lines.
                            if (cLinePrec != null && cLinePrec.PointEnd == cLine.PointStart
                                && Math.Abs(AnpUtil.GetMRetta(cLinePrec.PointEnd, cLinePrec.PointStart) -
                                    AnpUtil.GetMRetta(cLine.PointEnd, cLine.PointStart)) <= 0.001)
                            {
                                var cLine2 = new AnpLine(cLinePrec.PointStart, cLine.PointEnd);
                                cVinclesUnder.Add(cLine2);
                                deleted_lines.Add(cLinePrec); //la precedente va tolta
                                cLinePrec = cLine2;
                            }
                            else
                            {
                                cVinclesUnder.Add(cLine);
                                cLinePrec = cLine;
                            }

                        }
                        else
                        {
                            // The crossing comes from linear interpolation of the vertical gaps:
                            // length 10, start gap 2 and end gap 3 put it at 10 * 2 / 5 = 4, and
                            // the cut is made at 3.9.
                            double dmRetta = Math.Abs(dZH - dZ);
                            double mRettaEnd = Math.Abs(dZHEnd - dZEnd);

                            double totm = dmRetta + mRettaEnd;

                            // This Line is only used to measure the 3D length and find a point
                            // along it; it is not added to the drawing.
                            var cLineCtrl = new Line(cLine.PointStart, cLine.PointEnd);
                            double total_length = cLineCtrl.Length;

                            //L'intersezione avviene sendendo verso il basso
                            if (dZH > dZ)
                            {
                                // Start under, end above: the part from the start to 0.1 before
                                // the crossing is kept, absorbing a collinear previous piece as
                                // above. A crossing closer than 0.1 to the start drops the line.
                                // cLinePrec is not moved here.
                                double oldLength = (total_length * dmRetta) / totm;
                                if (!(oldLength < 0.1))
                                {
                                    if (cLineCtrl.Length > (oldLength - 0.1))
                                    {
                                        Point3d pClosed = cLineCtrl.GetPointAtDist(oldLength - 0.1);
                                        Point3d pdxOrSx = cLine.PointStart;
                                        if (cLinePrec != null && cLinePrec.PointEnd == cLine.PointStart
                                                && Math.Abs(AnpUtil.GetMRetta(cLinePrec.PointEnd, cLinePrec.PointStart) -
                                                AnpUtil.GetMRetta(cLine.PointEnd, cLine.PointStart)) <= 0.001)
                                        {
                                            pdxOrSx = cLinePrec.PointStart;
                                            deleted_lines.Add(cLinePrec); //la precedente va tolta
                                        }

                                        var cLine2 = new AnpLine(pdxOrSx, pClosed);
                                        cVinclesUnder.Add(cLine2);
                                    }
                                    else
                                    {
                                        cVinclesUnder.Add(cLine);
                                    }
                                }
                            }
                            //L'intersezione avviene sendendo verso l'alto
                            else
                            {
                                // Start above, end under: the kept part runs from 0.1 before the
                                // crossing, on the above side, to the end, and becomes the merge
                                // candidate for the next line.
                                double oldLength = (total_length * dmRetta) / totm;
                                if (!(oldLength < 0.1))
                                {
                                    if (cLineCtrl.Length > (oldLength - 0.1))
                                    {

                                        var cLine2 = new AnpLine(cLineCtrl.GetPointAtDist(oldLength - 0.1), cLine.PointEnd);
                                        cVinclesUnder.Add(cLine2);
                                        cLinePrec = cLine2;
                                    }
                                    else
                                    {
                                        cVinclesUnder.Add(cLine);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Remove lines
            foreach (AnpLine line in deleted_lines)
            {
                // Removal waits until the loop ends; List.Remove takes out the first entry equal
                // to each queued line.
                cVinclesUnder.Remove(line);
            }

            foreach (AcadEntity cEntity in cEntitiesList)
            {
                AnpPromptMng.DeleteEntity(cEntity.ObjectID);
            }

            return cVinclesUnder;
        }



        /// <summary>
        /// Offsets the COM polyline by dOffset, turns the offset's vertices into segments at
        /// elevation dQuota through Addvincles, adds them to cVincles, returns them and erases the
        /// offset. When bInternal is true an offset longer than the source is redone with the
        /// opposite sign; when false, a shorter one is. The redone result is used unchecked, and a
        /// failure after the offset returns the segments built so far.
        /// </summary>
        private List<AnpLine> DrawOffsetPolyline(AcadPolyline cPolyline, double dOffset, double dQuota,
                                            ref List<AnpLine> cVincles, bool bInternal, bool bIsClosed)
        {
            var cLines = new List<AnpLine>();

            object[] offsetPolys = null;
            try
            {
                // If Offset throws, an outward call retries with the opposite sign, and a throw
                // from that retry leaves this method; an inward call returns an empty list.
                offsetPolys = (object[])cPolyline.Offset(dOffset);
            }
            catch
            {
                if (!bInternal)
                {
                    offsetPolys = (object[])cPolyline.Offset(-dOffset);
                }
                else
                {
                    return cLines;
                }
            }

            try
            { 
                // Only the first returned entity is used. It is read back as a Polyline2d to
                // compare lengths, and if it is another type the cast gives null and the catch
                // below returns the empty list.
                AcadObject cObject = offsetPolys[0] as AcadObject;
                ObjectId cIdObj = new ObjectId(new System.IntPtr(cObject.ObjectID));
                DBObject cDbObject;
                AnpPromptMng.GetEntityById(cIdObj, out cDbObject);
                var cPolyLine2d = cDbObject as Polyline2d;

                // Example: with bInternal true, a source of length 100 and an offset of length 110
                // means the wrong side, so the offset is erased and redone with -dOffset.
                if ((bInternal && cPolyline.Length < cPolyLine2d.Length)
                    || (!bInternal && cPolyline.Length > cPolyLine2d.Length))
                {
                    AnpPromptMng.DeleteEntity(cIdObj);
                    offsetPolys = (object[])cPolyline.Offset(-dOffset);
                    cObject = offsetPolys[0] as AcadObject;
                    cIdObj = new ObjectId(new System.IntPtr(cObject.ObjectID));
                }

                //Prendo punti da polilinea sx
                List<Point3d> cPointPoly = AnpPolylineMng.GetPoints3DFromPolyline(cIdObj);

                //Disegno linee per array e valuto; trasformo quota (aggiungo) e verifico anche compenetrazione con la superficie
                for (int l = 1; l < cPointPoly.Count; l++)      //dalla seconda in poi
                {
                    // Each consecutive vertex pair becomes one segment, and Addvincles receives
                    // the level's elevation dQuota.
                    Addvincles(cPointPoly[l - 1], cPointPoly[l], dQuota, ref cLines);
                }

                //La linea di "chiusura" 
                if (cPointPoly.Count > 2 & bIsClosed) {
                    Addvincles(cPointPoly[cPointPoly.Count - 1], cPointPoly[0], dQuota, ref cLines);
                }
                
                // The segments are added to the shared list before the offset entity is erased, so
                // cVincles gains the same lines that are returned.
                cVincles.AddRange(cLines);
                AnpPromptMng.DeleteEntity(cIdObj);

                return cLines;

            }
            catch
            {
                return cLines;
            }
        }
    }
}
