/*
 * Builds one cross-section of a model along a plan line and records how it was made, and measures
 * where a project line lies above or below a model line in that section. DrawSectionSingle asks
 * the user for the section line and the plot point when they are missing, and gets the line's
 * intersection points with the model and, if given, the project model through GetSectionsPoints.
 * It creates the section block when needed, draws the section inside a transaction and adds the
 * section name to its group. It then writes the section's settings and handles as XData on the
 * block. DrawSectionProjFromModel and DrawSectionProjFromModelTr turn 3D project points into
 * drawing coordinates measured from a profile start point. DrawHatchSterroRiporto splits the model
 * line into groups at its crossings with the project line, classifies and measures each group, and
 * merges the groups at the end.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;


using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.AutoCAD.Colors;
using System.Drawing.Imaging;
using Newtonsoft.Json;
using ZenriTra;
namespace ZenriTra
{
    public partial class AnpSectionsMng : IDisposable
    {
        #region Funzioni pubbliche

        /// <summary>
        /// Disegna sezioni da profili con altimetria e planimetria insieme
        /// </summary>
        public bool DrawSectionSingle(AnpSection cSection, AnpProfile cProfile, AnpModel cModel, AnpModel cModelProj,ref List<string> cTxtExport)
        {
            //Seleziona linea sezione
            if (cSection.SectionLine == null || !cSection.SectionLine.ObjectId.IsValid || cSection.SectionLine.ObjectId.IsErased)
            {
                // The section line is asked for only when none exists or the stored one is invalid
                // or erased. Any positive return from SelectPoint ends the command with false.
                Point3d cPointFrom;
                if (AnpPromptMng.SelectPoint(out cPointFrom, "\n" + ZenriTra.Properties.AnpCustomResource.msgFromPoint) > 0)
                    return false;
                Point3d cPointTo;
                if (AnpPromptMng.SelectPoint(out cPointTo, cPointFrom, "\n" + ZenriTra.Properties.AnpCustomResource.msgToPoint) > 0)
                    return false;
                Extents3d extPlanimetria;
                // The model must report its extents; without them no height is available for the
                // new line.
                if (!cModel.GetExtentEx(out extPlanimetria)) return false;
                double dz = extPlanimetria.MinPoint.Z;
                // When a project model is given, its lowest Z is also taken into account. For
                // example, a model minimum of 120.5 and a project minimum of 118 give dz = 118.
                if (cModelProj!=null)
                {
                    Extents3d extProj;
                    cModelProj.GetExtentEx(out extProj);
                    dz = extPlanimetria.MinPoint.Z < extProj.MinPoint.Z ? extPlanimetria.MinPoint.Z : extProj.MinPoint.Z;
                }

                // Both picked points are moved to one unit below the lowest Z found, so with dz =
                // 118 the line is drawn at Z 117.
                cPointFrom = new Point3d(cPointFrom.X, cPointFrom.Y, dz - 1); cPointTo = new Point3d(cPointTo.X, cPointTo.Y, dz - 1);
                string csLayerName = AnpCommon.LayerSezioniTracce;
                Color cColor = Color.FromColorIndex(ColorMethod.ByAci, 3);
                ObjectId cLayerId;
                // Makes sure the section trace layer exists, with ACI colour index 3, before the
                // line is drawn on it.
                AnpLayerMng.Create(csLayerName, true, cColor, false, out cLayerId);
                AcadLine cAcadLine = AnpPromptMng.DrawLine(cPointFrom, cPointTo, csLayerName);
                DBObject cDbObj;
                // The COM line's ObjectID is wrapped in an IntPtr to get a managed ObjectId, so
                // the database Line can be stored on the section.
                AnpPromptMng.GetEntityById(new ObjectId(new IntPtr(cAcadLine.ObjectID)), out cDbObj);
                cSection.SectionLine = cDbObj as Line;
                double dLength = cSection.SectionLine.Length;
                // The midpoint of the new line becomes the axis point. For a 40-unit line this is
                // the point 20 units from its start. ProcessAssepointLine is then passed to
                // GetSectionsPoints below.
                Point3d cPoint = cSection.SectionLine.GetPointAtDist(dLength / 2);
                cSection.AssePointLine = cPoint;
                cSection.ProcessAssepointLine = false;
            }
            // Without a valid reference entity the user picks the plot point. Otherwise the start
            // point of the referenced entity, read as a Line, is used.
            if (cSection.PointRefId == null || !cSection.PointRefId.IsValid || cSection.PointRefId.IsErased)
            {
                Point3d cPoint;
                // Here any non-zero prompt result aborts, not only positive ones.
                if (AnpPromptMng.SelectPoint(out cPoint, "\n" + ZenriTra.Properties.AnpCustomResource.msgSelPoinPlot) != 0)
                    return false;
                cSection.PointRef = cPoint;
            }
            else
            {
                DBObject cDbObj;
                if (AnpPromptMng.GetEntityById(cSection.PointRefId, out cDbObj))
                    cSection.PointRef = (cDbObj as Line).StartPoint;
            }
            //Crea punti intersezione
            List<AnpSection> cSectionsList = new List<AnpSection>();
            // GetSectionsPoints works on a list of sections, so the single section is wrapped in
            // one. Its results come back in a hashtable keyed by the section object itself.
            cSectionsList.Add(cSection);
            Hashtable cOutPointsHash;
            if (!GetSectionsPoints(null, cModel, ref cSectionsList, ZenriTra.Properties.AnpCustomResource.msgPBCreaSectionsC, 2, cSection.ProcessAssepointLine, true,false, out cOutPointsHash)) return false;
            List<Point3d> cPointsModelList = (List<Point3d>)cOutPointsHash[cSection];
            // At least two intersection points are needed to draw a section line; with fewer,
            // nothing is drawn and false is returned.
            if (cPointsModelList.Count <= 1) { return false; }
            if (cSection.DrawPointIntersection)
            {
                ObjectId cLayId;
                // The SPOT_SEC layer is created and emptied before drawing, so the points from an
                // earlier run are replaced rather than added to.
                AnpLayerMng.Create("SPOT_SEC", out cLayId);
                AnpLayerMng.Clear("SPOT_SEC", true);
                AnpPromptMng.DrawPoints(cPointsModelList, "SPOT_SEC");
            }
            //creo punti proiezioni modello
            Hashtable cOutPointsHash1 = new Hashtable();
            // Starts as an empty list, so the drawing call always receives a list even when there
            // is no project model.
            List<Point3d> cPointsProjList=new List<Point3d>();
            if (cModelProj != null)
            {
                // The return value of this call is not checked. The project points are read from
                // the second hashtable with the same section key.
                GetSectionsPoints(null, cModelProj, ref cSectionsList, "Creazione Sezioni in corso...", 4, false, true, false,out cOutPointsHash1); //Progetto sopraffondazione
               
                cPointsProjList = (List<Point3d>)cOutPointsHash1[cSection];
            }
           
            // Disegna profilo
            if (cSection.ObjectId == null || !cSection.ObjectId.IsValid || cSection.ObjectId.IsErased)
            {
                // A new block is created only when the section has no valid one, so redrawing
                // reuses the existing block. Its name combines the section name and a random
                // number from 0 to 999, e.g. "ANP_SSECTION_A_417" for section A.
                int nDigit = new Random().Next(1000);
                ObjectId objectId;
                long lID;
                AnpBlockMng.CreateBlock("ANP_SSECTION_" + cSection.Name + "_" + nDigit.ToString(), out objectId, out lID);
                cSection.ObjectId = objectId;
            }
            // The section and project drawing runs between StartTransaction and StopTransaction.
            AnpTransactionMng.StartTransaction();
            DrawSectionAndProjTr(cProfile, ref cSection, cPointsModelList,cPointsProjList,
                cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw, cProfile.Sections.FontSizeDraw, cProfile.Sections.HeightFincheDraw, true,ref cTxtExport);
            AnpTransactionMng.StopTransaction();
            List<ObjectId> cObjIdsSect;
            // Gets the entities in the section's group to zoom to them, so GroupId must point to a
            // group at this point.
            AnpGroupMng.GetGroupEnties(cSection.GroupId, out cObjIdsSect);
            AnpPromptMng.ZoomToEntities(cObjIdsSect.ToArray(),"", 5);

            //Disegna linea di sezione e nome 
            AcadText cAcadText = DrawSecionLineName(cSection.ObjectId, cSection.Name, cSection.SectionLine, 1, 1.50, cSection.InvertName, ref cTxtExport);
            // The section name text joins the same group as the drawn section.
            AnpGroupMng.AddItem(cSection.GroupId, cAcadText as AcadEntity);
            // XData
            // XData nome modello
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_NAME", cSection.Name);
            //XData handle modello topografico
            String cHandleString = cModel.Handle.ToString();
            // Model handles are stored through Handle.ToString().
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_MODEL", cHandleString);
            if (cModelProj != null) //fondazione profilato
            {
                // The project model handle is written only when a project model was used.
                cHandleString = cModelProj.Handle.ToString();
                Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_MODELPROJ", cHandleString);
            }
            //XData handle root dei profili altimetrici e planimetrici della sezione
            ObjectId nGroupId = cSection.GroupId;
            // The group handle is stored as the decimal text of Handle.Value.
            string cHandle = nGroupId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_AGID", cHandle);
            //XData handle riferimento punto
            long lIdRef;
            // Both the reference point and the section line are stored by handle, converted to a
            // long and then to text.
            AnpPromptMng.GetHandleByObjectId(cSection.PointRefId, out lIdRef);
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PNTID", lIdRef.ToString());
            AnpPromptMng.GetHandleByObjectId(cSection.SectionLine.ObjectId, out lIdRef);
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_LINEID", lIdRef.ToString());
            //XData rapporto in scala sezione
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_SCALEX", cProfile.Sections.ScaleX.ToString());
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_SCALEY", cProfile.Sections.ScaleY.ToString());
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_FONT", cProfile.Sections.FontSize.ToString());
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_HFINCHE", cProfile.Sections.HeightFinche.ToString());
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_QUOTARIF", cSection.QuotaRif.ToString());
            // The plan stake flag is stored as "1" or "0".
            if (cProfile.Sections.DrawPicchettiPlan)
            {
                Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PICCHETTI", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PICCHETTI", "0");
            }
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_HEIGHTPICCHETTI", cProfile.Sections.HeightPicchetti.ToString());
            return true;
        }

        /// <summary>
        /// Disegna Sezione di fondazione con la nuova logica di creazione dei punti di fondazioni ( punto iniziale e finale sempre coincidente con quello del modello)
        /// </summary>
        private bool DrawSectionProjFromModel(Point3d cPointPlot, List<Point3d> cPointsProfileList, Point3d cPointModelStart, List<Point3d> cPointsModelProj, Point3d cPointProfileStart, double dScaleY, double dScaleX, string csLayer, short nColorIndex, Line cSectionLine,
            Point3d cPointAsse, Point3d cPointSectAsse, ref List<AcadEntity> cEntitiesList, out ObjectId cPolyProjId)
        {
            // Starts as ObjectId.Null, so a caller that gets false (or a point list shorter than
            // two) receives no polyline id.
            cPolyProjId = ObjectId.Null;
            try
            {
                // The first project point is placed relative to the profile start. Its Y drops by
                // the Z difference divided by dScaleY. Its X moves right by the plan distance
                // divided by dScaleX. For example, model Z 100 and project Z 98 with dScaleY 0.5
                // give Y = start Y − 4.
                Point3d cPointProjStart = cPointsModelProj[0];
                double Dz = cPointModelStart.Z - cPointProjStart.Z;
                double dr = cPointProfileStart.Y - Dz / dScaleY; //quota rastremazione
                // The Line is built with Z 0 so that its Length is the horizontal plan distance
                // only.
                Line cLine = new Line(new Point3d(cPointModelStart.X, cPointModelStart.Y, 0), new Point3d(cPointProjStart.X, cPointProjStart.Y, 0));
                double dl = cLine.Length; //distanza piano orizzontale da modello rastremazione e punto di fondazione iniziale
                double dx0 = cPointProfileStart.X + dl / dScaleX;
                double dz = 0;
                List<double> nDistList = new List<double>();
                List<Point3d> cPointsList = new List<Point3d>();
                cPointSectAsse = Point3d.Origin;
                Point3d cPointProf = new Point3d(dx0, dr, dz);
                List<Point3d> cPointProjList = new List<Point3d>(); cPointProjList.Add(cPointProf);
                double dyMin = cPointProfileStart.Y; // estremerà per disegno asse
                double dyMax = cPointProf.Y;
                cPointsList.Add(cPointProjStart);
                bool cTrovato = false;
                // Each next point is placed from the previous profile point, so X grows by the
                // plan distance between consecutive project points. Y changes by their Z
                // difference. For example, Z going from 98 to 99 with dScaleY 1 raises Y by 1.
                for (int i = 1; i < cPointsModelProj.Count; i++)
                {
                    Point3d cPointProj = cPointsModelProj[i];
                    Dz = cPointProjStart.Z - cPointProj.Z;
                    dz = 0;
                    dr = cPointProf.Y - Dz / dScaleY;
                    cLine = new Line(new Point3d(cPointProjStart.X, cPointProjStart.Y, 0), new Point3d(cPointProj.X, cPointProj.Y, 0));
                    dl = cLine.Length;
                    dx0 = cPointProf.X + dl / dScaleX;
                    Point3d cPointProfNext = new Point3d(dx0, dr, dz);
                    // Only the first match sets the axis point. When the axis equals the first
                    // project point (checked at i == 1), the first profile point is used instead
                    // of the next one.
                    if (cPointProj == cPointAsse || (i == 1 && cPointProjStart == cPointAsse)) //disegna asse a quota sezione
                    {
                        if (!cTrovato)
                        {
                            double dQ = cPointAsse.Z;
                            if (cPointProj == cPointAsse)
                                cPointSectAsse = cPointProfNext;
                            else
                                cPointSectAsse = cPointProf;
                            cTrovato = true;
                            if (cPointSectAsse.Y < dyMin) dyMin = cPointSectAsse.Y;
                            if (cPointSectAsse.Y > dyMax) dyMax = cPointSectAsse.Y;
                        }
                    }
                    cPointProf = cPointProfNext;
                    if (cPointProf.Y < dyMin) dyMin = cPointProf.Y;
                    if (cPointProf.Y > dyMax) dyMax = cPointProf.Y;
                    cPointProjList.Add(cPointProfNext);
                    nDistList.Add(dl);
                    cPointsList.Add(cPointProj);
                    cPointProjStart = cPointProj;
                }
                // A polyline needs two or more profile points; with a single project point nothing
                // is drawn.
                if (cPointProjList.Count > 1)
                {
                    AcadPolyline cAcadPolyline = AnpPromptMng.DrawPolyline(cPointProjList, csLayer, false, 0);
                    cEntitiesList.Add(cAcadPolyline);
                    cPolyProjId = new ObjectId(new IntPtr(cAcadPolyline.ObjectID));
                    // With no axis match, the axis is taken where a vertical line at the middle X
                    // of the polyline crosses it. Here dZ holds that X and dX holds the first
                    // point's Y. First and last X of 10 and 50 give X 30, and the line spans Y ±
                    // 10000 around the first point.
                    if (cPointSectAsse == Point3d.Origin) //ricava l'asse come punto medio della linea base
                    {
                        double dZ = cPointProjList[0].X + (cPointProjList[cPointProjList.Count - 1].X - cPointProjList[0].X) / 2;
                        double dX = cPointProjList[0].Y;
                        Line cLineVert = new Line(new Point3d(dZ, dX - 10000, 0), new Point3d(dZ, dX + 10000, 0));
                        // Only the first intersection found is used.
                        Point3dCollection cPointsC = AnpPolylineMng.IntersectWith(cPolyProjId, cLineVert);
                        if (cPointsC != null && cPointsC.Count > 0)
                            cPointSectAsse = cPointsC[0];
                    }
                }
               
            }
            catch (System.Exception ex)
            {
                // Any exception is reported in the editor and ends the method with false.
                AnpPromptMng.EditorWriteMessage(ex.Message);
                return false;
            }
            return true;
        }
        
         /// <summary>
        /// Vechio Disegno Sezione di fondazione 
        /// </summary>
        private bool DrawSectionProjFromModelTr(Point3d cPointPlot, List<Point3d> cPointsProfileList, Point3d cPointModelStart, List<Point3d> cPointsModelProj, Point3d cPointProfileStart, double dScaleY, double dScaleX, string csLayer, short nColorIndex, Line cSectionLine,
            Point3d cPointAsse, Point3d cPointSectAsse, ref List<AcadEntity> cEntitiesList, out ObjectId cPolyProjId)
        {
            // Computes the same placement and axis as DrawSectionProjFromModel. Only the polyline
            // helper differs: DrawPolylineOneTr here instead of DrawPolyline.
            cPolyProjId = ObjectId.Null;
            try
            {
                // The first point is placed from the model start, using the Z difference scaled by
                // dScaleY and the plan distance scaled by dScaleX.
                Point3d cPointProjStart = cPointsModelProj[0];
                double Dz = cPointModelStart.Z - cPointProjStart.Z;
                double dr = cPointProfileStart.Y - Dz / dScaleY; //quota rastremazione
                Line cLine = new Line(new Point3d(cPointModelStart.X, cPointModelStart.Y, 0), new Point3d(cPointProjStart.X, cPointProjStart.Y, 0));
                double dl = cLine.Length; //distanza piano orizzontale da modello rastremazione e punto di fondazione iniziale
                double dx0 = cPointProfileStart.X + dl / dScaleX;
                double dz = 0;
                List<double> nDistList = new List<double>();
                List<Point3d> cPointsList = new List<Point3d>();
                cPointSectAsse = Point3d.Origin;
                Point3d cPointProf = new Point3d(dx0, dr, dz);
                List<Point3d> cPointProjList = new List<Point3d>(); cPointProjList.Add(cPointProf);
                double dyMin = cPointProfileStart.Y; // estremerà per disegno asse
                double dyMax = cPointProf.Y;
                cPointsList.Add(cPointProjStart);
                bool cTrovato = false;
                // Later points are placed from the previous profile point, in the same way as the
                // first.
                for (int i = 1; i < cPointsModelProj.Count; i++)
                {
                    Point3d cPointProj = cPointsModelProj[i];
                    Dz = cPointProjStart.Z - cPointProj.Z;
                    dz = 0;
                    dr = cPointProf.Y - Dz / dScaleY;
                    cLine = new Line(new Point3d(cPointProjStart.X, cPointProjStart.Y, 0), new Point3d(cPointProj.X, cPointProj.Y, 0));
                    dl = cLine.Length;
                    dx0 = cPointProf.X + dl / dScaleX;
                    Point3d cPointProfNext = new Point3d(dx0, dr, dz);
                    // Only the first point equal to the axis point sets the axis position.
                    if (cPointProj == cPointAsse || (i == 1 && cPointProjStart == cPointAsse)) //disegna asse a quota sezione
                    {
                        if (!cTrovato)
                        {
                            double dQ = cPointAsse.Z;
                            if (cPointProj == cPointAsse)
                                cPointSectAsse = cPointProfNext;
                            else
                                cPointSectAsse = cPointProf;
                            cTrovato = true;
                            if (cPointSectAsse.Y < dyMin) dyMin = cPointSectAsse.Y;
                            if (cPointSectAsse.Y > dyMax) dyMax = cPointSectAsse.Y;
                        }
                    }
                    cPointProf = cPointProfNext;
                    if (cPointProf.Y < dyMin) dyMin = cPointProf.Y;
                    if (cPointProf.Y > dyMax) dyMax = cPointProf.Y;
                    cPointProjList.Add(cPointProfNext);
                    nDistList.Add(dl);
                    cPointsList.Add(cPointProj);
                    cPointProjStart = cPointProj;
                }
                if (cPointProjList.Count > 1)
                {
                    AcadPolyline cAcadPolyline = AnpPromptMng.DrawPolylineOneTr(cPointProjList, csLayer, false, 0);
                    cEntitiesList.Add(cAcadPolyline);
                    cPolyProjId = new ObjectId(new IntPtr(cAcadPolyline.ObjectID));
                    // The fallback axis is the polyline's crossing with a vertical line at the
                    // middle X between its first and last points.
                    if (cPointSectAsse == Point3d.Origin) //ricava l'asse come punto medio della linea base
                    {
                        double dZ = cPointProjList[0].X + (cPointProjList[cPointProjList.Count - 1].X - cPointProjList[0].X) / 2;
                        double dX = cPointProjList[0].Y;
                        Line cLineVert = new Line(new Point3d(dZ, dX - 10000, 0), new Point3d(dZ, dX + 10000, 0));
                        Point3dCollection cPointsC = AnpPolylineMng.IntersectWith(cPolyProjId, cLineVert);
                        if (cPointsC != null && cPointsC.Count > 0)
                            cPointSectAsse = cPointsC[0];
                    }
                }
               
            }
            catch (System.Exception ex)
            {
                // Errors are written to the editor, and the method then returns false.
                AnpPromptMng.EditorWriteMessage(ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Disegna Hatch sterro e riporto
        /// </summary>
        public void DrawHatchSterroRiporto(string cSectionName, List<Point3d> cPointsModelList, List<Point3d> cPointsProjList,ref List<AcadEntity> cEntitiesList, bool bDrawHatch, out List<AnpGroupPoints> cGroupsSterroRiporto, out double dAreaSterro, out double dAreaRiporto)
        {
            // The outputs are set first, so every early return leaves zero areas and an empty
            // group list.
            dAreaSterro = 0;
            dAreaRiporto = 0;
            cGroupsSterroRiporto = new List<AnpGroupPoints>();
            // Both lines need at least two points to be compared.
            if (cPointsModelList.Count < 2 || cPointsProjList.Count < 2) return;
            // When the model starts more than 0.02 to the right of the project, a warning is
            // written but processing goes on.
            if (cPointsModelList[0].X > cPointsProjList[0].X+0.02) AnpPromptMng.EditorWriteMessage(ZenriTra.Properties.AnpCustomResource.msgErrDraw + cSectionName + ZenriTra.Properties.AnpCustomResource.msgErrDraw2); 
            // When both lines end within 0.02 in X, the project's last point is moved to the model
            // end X plus 0.005. A model end at 50.00 and a project end at 49.99 give 50.005.
            if (Math.Abs(cPointsModelList[cPointsModelList.Count-1].X - cPointsProjList[cPointsProjList.Count - 1].X) < 0.02)
            {
                Point3d cPointLast = cPointsProjList[cPointsProjList.Count - 1];
                cPointLast = new Point3d(cPointsModelList[cPointsModelList.Count - 1].X + 0.005, cPointLast.Y, cPointLast.Z);
                cPointsProjList[cPointsProjList.Count - 1] = cPointLast;
            }
            // A vertical project segment (X change ≤ 0.00001) is shifted 0.005 to the right. The
            // list is updated in place, so X values 10, 10, 10 become 10, 10.005, 10. The third
            // point is compared with the shifted 10.005 and stays unchanged.
            for (int i = 1; i < cPointsProjList.Count; i++)
            {
                Point3d cPoint1 = cPointsProjList[i - 1]; Point3d cPoint2 = cPointsProjList[i];
                if (Math.Abs(cPoint1.X - cPoint2.X) <= 0.00001)
                {
                    cPoint2 = new Point3d(cPoint2.X + 0.005, cPoint2.Y, cPoint2.Z);
                    cPointsProjList[i] = cPoint2;
                }
            }

            // A project point within 0.03 in both X and Y of a model point takes that model
            // point's exact coordinates, using the first match. This changes the caller's list.
            for (int i = 0; i < cPointsProjList.Count; i++)
            {
                Point3d cPnt = cPointsProjList[i];
                foreach (Point3d cPnt1 in cPointsModelList)
                {

                    if (Math.Abs(cPnt.X - cPnt1.X) <= 0.03 && Math.Abs(cPnt.Y - cPnt1.Y) <= 0.03)
                    {
                        cPointsProjList[i] = cPnt1;
                        break;
                    }
                }
            }
            List<Point3d> cInterPointsList;
            // Finds where the two lines cross. Without any crossing there is nothing to split, so
            // a warning is written and the method returns.
            AnpPolylineMng.GetIntersectPoints(cPointsModelList, cPointsProjList, true, out cInterPointsList);
            List<AnpPoint> cPointsSectionList;
            if (cInterPointsList.Count == 0)
            {
                AnpPromptMng.EditorWriteMessage(ZenriTra.Properties.AnpCustomResource.msgErrDraw + cSectionName + ZenriTra.Properties.AnpCustomResource.msgErrDraw2);
                return;
            }
            List<AnpPoint> cPointsModel;
            List<AnpPoint> cPointsProj;
            // Model and project points are typed MODELPOINT and crossings are typed SECTIONPOINT.
            // The loop below relies on SECTIONPOINT entries inside cPointsModel after
            // GetPolyAndIntersectionPoints.
            AnpUtil.GetAnpPoints(cPointsModelList, AnpPointType.MODELPOINT, out cPointsModel);
            AnpUtil.GetAnpPoints(cPointsProjList, AnpPointType.MODELPOINT, out cPointsProj);
            AnpUtil.GetAnpPoints(cInterPointsList, AnpPointType.SECTIONPOINT, out cPointsSectionList);
            GetPolyAndIntersectionPoints(cPointsModel, cPointsSectionList, false, out cPointsModel);
            GetPolyAndIntersectionPoints(cPointsProj, cPointsSectionList, false, out cPointsProj);

            List<Point3d> cProfPoints = new List<Point3d>();
            List<Point3d> cPointsProfPoints = new List<Point3d>();
            // Keeps the last model point, from index 1 onward, whose X is below or within 0.02 of
            // the smallest project X. With a project minimum of 5 and model X values 0, 3, 5.01,
            // 8, the result is 5.01.
            double dX = AnpUtil.GetMinPointX(cPointsProjList).X;
            Point3d cStPoint = cPointsModel[0].Point;
            for (int i = 1; i < cPointsModel.Count; i++)
            {

                if (cPointsModel[i].Point.X < dX || Math.Abs(cPointsModel[i].Point.X - dX) <= 0.02)
                {
                    cStPoint = cPointsModel[i].Point;
                }
            }

            AnpPoint cPoint = new AnpPoint("", cStPoint, AnpPointType.SECTIONPOINT);
            Boolean cTrovato = false;
            // Model points before the first crossing are skipped. Each later crossing closes a
            // group that runs from the previous crossing, with the model points in between
            // collected in cProfPoints.
            for (int i = 0; i < cPointsModel.Count; i++)
            {
                AnpPoint cPointI = cPointsModel[i];
                if (!cTrovato)
                {
                    if (cPointI.PointType == AnpPointType.SECTIONPOINT)
                    {
                        cPoint = new AnpPoint("", cPointI.Point, AnpPointType.SECTIONPOINT);
                        cProfPoints.Add(cPointI.Point);
                        cTrovato = true;
                        continue;
                    }
                }
                else
                {
                    cProfPoints.Add(cPointI.Point);
                    if (cPointI.PointType == AnpPointType.SECTIONPOINT) //Traccia poligonale
                    {
                        AnpPoint cPointEnd = cPointI;
                        List<AnpPoint> cFindedPointsList;
                        // Collects the project points lying between the two crossings that bound
                        // the group.
                        List<Point3d> cPointsFindIntProf = AnpUtil.FindPointsInterval(cPoint.Point, cPointEnd.Point, cPointsProj, out cFindedPointsList);
                        int nSterro = GetSterroRiportoValue(cPoint, cPointEnd, cProfPoints,
                            cPointsModel, cPointsProj, cPointsModelList, cPointsProjList, cPointsProfPoints, cPointsFindIntProf, cFindedPointsList, i, false);
                        List<AnpPoint> cModPointsGroupList = new List<AnpPoint>();
                        cModPointsGroupList.Add(cPoint);
                        double dAr = (double)Settings.Default.g_apprAree;
                        foreach (Point3d cPointInt in cPointsFindIntProf)
                        {
                            // When GetSterroRiportoValue returns 0, each project point is tested
                            // against the straight chord between the two crossings. Chord Y minus
                            // point Y above the g_apprAree tolerance gives 2, and below its
                            // negative gives 1. A chord at 12.3 over a point at 12.0 gives 0.3,
                            // and so 2 with a tolerance of 0.01. Once set, the value stays the
                            // same for the rest of the group.
                            if (nSterro == 0)
                            {
                                Line2d cLine = new Line2d(new Point2d(cPointInt.X, cPointInt.Y+1000), new Point2d(cPointInt.X , cPointInt.Y - 1000));
                                Point2d[] cPnt2Arr = new Line2d(new Point2d(cPoint.Point.X, cPoint.Point.Y), new Point2d(cPointEnd.Point.X, cPointEnd.Point.Y)).IntersectWith(cLine);


                                if (cPnt2Arr.Length != 0)
                                {
                                    double dDist = cPnt2Arr[0].Y - cPointInt.Y;
                                    if (dDist > 0.001 && Math.Abs(dDist) > dAr)
                                    {
                                        nSterro = 2;
                                    }
                                    else if (dDist < -0.001 && Math.Abs(dDist) > dAr)
                                    {
                                        nSterro = 1;
                                    }
                                }
                                
                            }
                            AnpPoint cModPoint = new AnpPoint("", cPointInt, AnpPointType.PROFILEPOINT);
                            // Each interior point keeps the value current when it was visited, so
                            // points tested before the value was set stay at 0.
                            cModPoint.SterroRiporto = nSterro;

                            cModPointsGroupList.Add(cModPoint);
                        }
                        cModPointsGroupList.Add(cPointEnd);
                        // A group of just its two crossings lying closer than 0.2 in X and Y is
                        // dropped. It records no group and no area, and the next group starts at
                        // this crossing.
                        if (cModPointsGroupList.Count == 2)
                        {
                            if (Math.Abs(cModPointsGroupList[0].Point.X - cModPointsGroupList[1].Point.X) < 0.2 &&
                                Math.Abs(cModPointsGroupList[0].Point.Y - cModPointsGroupList[1].Point.Y) < 0.2)
                            {
                                /* poligonale AB di due punti AB e regione 0 */
                                cPoint = new AnpPoint(cPointI.Name, cPointI.Point, AnpPointType.PROFILEPOINT);
                                cProfPoints = new List<Point3d>();
                                cProfPoints.Add(cPoint.Point);
                                nSterro = 0;
                                cPointsProfPoints = new List<Point3d>();
                                cPoint = cPointEnd;
                                continue;
                            }
                        }
                        cGroupsSterroRiporto.Add(new AnpGroupPoints(nSterro, cModPointsGroupList));
                        double dArea;
                        // A temporary polyline over cProfPoints gives the group area. Value 2 adds
                        // it to dAreaSterro; any other value, including 0, adds it to
                        // dAreaRiporto.
                        ObjectId cObjEntityId = AnpPromptMng.AddPolyline(cProfPoints, "",   true, out dArea);
                        if (nSterro == 2)
                        {
                            dAreaSterro = dAreaSterro + dArea;
                        }
                        else
                        {
                            dAreaRiporto = dAreaRiporto + dArea;
                        }
                        if (bDrawHatch)
                        {
                            // A hatch is drawn only when hatching is requested and the group has a
                            // non-zero value.
                            if (nSterro != 0)
                            {
                                DrawOffsetHatch(nSterro, ref cEntitiesList, cObjEntityId, false);
                            }
                        }
                        // The temporary polyline is removed after its area and hatch are taken.
                        AnpPromptMng.DeleteEntity(cObjEntityId);
                        cProfPoints = new List<Point3d>();
                        // The next group starts at the crossing that closed this one, with empty
                        // lists and a value of 0.
                        cPoint = cPointI;
                        cProfPoints.Add(cPoint.Point);
                        nSterro = 0;
                        cPointsProfPoints = new List<Point3d>();
                        cPoint = cPointEnd;
                    }
                    else
                    {
                        // Model points between crossings are also collected in cPointsProfPoints
                        // for the GetSterroRiportoValue call.
                        cPointsProfPoints.Add(cPointI.Point);
                    }

                }
            }
            // Merging runs only when at least one group was recorded. GetJoinGroups then replaces
            // the list with the joined groups.
            if (cGroupsSterroRiporto.Count == 0) return;
            //Poligonale chiusa riporto + sterro Disegnati - si verificano i casi di merge dei gruppi  Riporto+Sterro e poi Merge Riporto + GruppoVuoto
            GetJoinGroups(cGroupsSterroRiporto, out cGroupsSterroRiporto);
        }
   
        #endregion
    }
}
