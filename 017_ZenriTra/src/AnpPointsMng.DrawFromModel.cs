/*
 * Turns entities found in a drawing model into numbered survey points and draws them as one point
 * group. The import methods open a progress bar, collect points from 3D faces, polylines, lines,
 * DBPoints, block references, circles and texts, attach names, codes or elevations through helper
 * methods, and hand the finished list to DrawPoints. DrawPoints sets up a base layer and its
 * _QUOTE, _NOMI and _COD sublayers, draws the entities, wraps them in an AutoCAD group, optionally
 * creates a model, and records the group's settings as XData on a carrier block before closing the
 * progress bar. DrawPoints and ImportPointsFromModel each have a Transaction twin that runs the
 * same steps in the same order through the transaction-based layer, model and XData helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra.Properties;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Internal;
using System.Xml.Linq;

namespace ZenriTra
{
    internal partial class AnpPointsMng
    {

        #region PUNTI
        /// <summary>
        /// Draws a list of points as one group and saves its display settings on the group's block,
        /// returning true once every step has run. It closes Program.AnpProgressBar at the end, so
        /// a caller must open that bar first, as the import methods below do. A null, invalid or
        /// erased cBlockId makes a new group block; a live one means an existing group is being
        /// redrawn, and then only its group handle is replaced.
        /// </summary>
        public static bool DrawPoints(ObjectId cBlockId, ObjectId cGroupId, List<AnpPoint> cPoints, string csLayer,
                                      string csGroupName, double nFontSize, double nNumScale, bool bDrawQuote, bool bDrawNomi, bool bDrawComm,
                                      bool bCreateModel, Int16 nColorIndex, bool bCreateBlock, bool bDrawCoord)
        {
            int nNumPoints = cPoints.Count;
            // Resets the progress bar for the reading phase. The third value uses integer
            // division, so 250 points give 2 and fewer than 100 points give 0.
            Program.ProgressBarChanged(AnpCustomResource.msgLetturaPunti, true, nNumPoints / 100);

            // nColorIndex is an AutoCAD Color Index. It colours the base, _NOMI and _COD layers,
            // while _QUOTE is modified with a null colour.
            Color c_color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, (short)(nColorIndex));
            // LAYER BASE USATO IN TUTTI I CASI
            ObjectId cLayerId;
            // The base layer is created under csLayer and its id is kept, because a new model is
            // built on this layer further down.
            AnpLayerMng.Create(csLayer, true, null, false, out cLayerId);
            AnpLayerMng.Modify(csLayer, false, false, c_color, false);

            // LAYER QUOTE
            ObjectId cLayerIdQuote;
            // Sublayers are named by suffix, so csLayer PUNTI gives PUNTI_QUOTE, PUNTI_NOMI and
            // PUNTI_COD. Each one is made only when its flag asks for that kind of text.
            if (bDrawQuote)
            {
                AnpLayerMng.Create(csLayer + "_QUOTE", true, null, false, out cLayerIdQuote);
                AnpLayerMng.Modify(csLayer + "_QUOTE", false, false, null, false);
            }
            // Names and coordinates share the _NOMI layer, so either flag is enough to create it.
            if (bDrawNomi || bDrawCoord)
            {
                AnpLayerMng.Create(csLayer + "_NOMI", true, null, false, out cLayerIdQuote);
                AnpLayerMng.Modify(csLayer + "_NOMI", false, false, c_color, false);
            }
            if (bDrawComm)
            {
                AnpLayerMng.Create(csLayer + "_COD", true, null, false, out cLayerIdQuote);
                AnpLayerMng.Modify(csLayer + "_COD", false, false, c_color, false);
            }

            // Text height is the font size scaled by nNumScale per thousand. For example, font 2
            // with scale 500 gives nScale 0.5 and a height of 1.0.
            double nHTesto = nFontSize;
            double nScale = nNumScale / 1000;
            nHTesto = nHTesto * nScale;

            List<AcadEntity> CreatedACadEntities = new List<AcadEntity>();
            // Draws every point with the computed text height. Whatever entities this call leaves
            // in CreatedACadEntities become the members of the AutoCAD group made below, so the
            // list must be filled before either branch runs.
            DrawPoints(cPoints, csLayer, bDrawQuote, bDrawNomi, bDrawComm,
                        bCreateBlock, bDrawCoord, nHTesto, ref CreatedACadEntities);

            // The progress value steps through a quarter, a third and a half of the point count,
            // then the full count. For example, 400 points give 100, 133, 200 and 400.
            Program.ProgressBarChanged2(AnpCustomResource.msgUpdatePointGroup, false, (cPoints.Count() / 4));

            // A model named after the group is created only when asked for and only when no model
            // of that name exists, so importing the same group again leaves the first model as it
            // is. The new model holds only the base layer.
            if (bCreateModel)
            {
                string modelName_v2 = csGroupName;
                if (!AnpModelMng.ExistModel(modelName_v2))
                {
                    var cLayer = new AnpLayer(csLayer, cLayerId);
                    var oAnpLayers = new List<AnpLayer>();
                    oAnpLayers.Add(cLayer);
                    AnpModelMng.CreateModel(modelName_v2, oAnpLayers);
                }
            }

            Program.ProgressBarChanged2(AnpCustomResource.msgUpdatePointGroup, false, (cPoints.Count() / 3));

            // A random suffix from 0 to 999 separates block names for groups with the same name.
            // For example, group rilievo with 42 gives ANP_GROUPPOINTS_RILIEVO_42.
            int rndnum = new Random().Next(1000);
            if (cBlockId.IsNull || !cBlockId.IsValid || cBlockId.IsErased)
            {
                // Se il cBlockId non esiste allora viene creato da 0.
                // Corrisponde ad un caricamento punti da modello (da FUORI ANALIST)
                if (AnpBlockMng.CreateBlock("ANP_GROUPPOINTS_" + csGroupName.ToUpper() + "_" + rndnum.ToString(), out cBlockId))
                {
                    // The group's plain name is stored on the block, because the block name itself
                    // carries the upper-cased name plus a random suffix.
                    Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_NAME", csGroupName);

                    // CREAZIONE GRUPPO
                    AcadGroup oGroup = AnpGroupMng.CreateGroup("ANP_POINTS_" + csGroupName, CreatedACadEntities);
                    // The COM group's ObjectID is turned into a managed ObjectId so its handle can
                    // be read. The handle is stored as a decimal string under
                    // ANP_GROUPPOINTS_GPID, which ties the block to its group.
                    ObjectId cGroupIdv2 = new ObjectId(new IntPtr(oGroup.ObjectID));
                    string csHandle = cGroupIdv2.Handle.Value.ToString();
                    Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_GPID", csHandle);

                    // The new group is registered in the document's group list with the same point
                    // list instance that was just drawn.
                    AnpGroupPoints cTemp = new AnpGroupPoints(cBlockId, csGroupName);
                    cTemp.Points = cPoints;
                    Program.AnpDocument.Database.GroupPointsList.Add(cTemp);
                }
            }
            else // CASO IN CUI IL PUNTO E' CREATO O MODIFICATO DA CAD
            {
                // CREAZIONE GRUPPO
                AcadGroup oGroup = AnpGroupMng.CreateGroup("ANP_POINTS_" + csGroupName, CreatedACadEntities);
                // For an existing block, the group is made again from the fresh entities and the
                // block's GPID is overwritten with the new handle. The block's name XData and the
                // document's group list are not touched in this branch.
                cGroupId = new ObjectId(new IntPtr(oGroup.ObjectID));
                string csHandle = cGroupId.Handle.Value.ToString();
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_GPID", csHandle);
            }

            Program.ProgressBarChanged2(AnpCustomResource.msgUpdatePointGroup, false, (cPoints.Count() / 2));

            // AGGIORNAMENTO LISTA PUNTI
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                 "ANP_GROUPPOINTS_HTEXT", nFontSize.ToString());
            // The scale is stored already divided by 1000, while the font size is stored as given.
            // With font 2 and scale 500, the keys hold 2 and 0.5.
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                 "ANP_GROUPPOINTS_STEXT", nScale.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                 "ANP_GROUPPOINTS_COLORINDEX", nColorIndex.ToString());
            // Each drawing flag is stored as 1 or 0, which keeps the group's options on the block
            // next to its text size and colour.
            if (bDrawNomi) Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                                "ANP_GROUPPOINTS_DRAWNOMI", "1");
            else Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                       "ANP_GROUPPOINTS_DRAWNOMI", "0");
            if (bDrawQuote) Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                                 "ANP_GROUPPOINTS_DRAWQUOTE", "1");
            else Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                       "ANP_GROUPPOINTS_DRAWQUOTE", "0");
            if (bDrawComm) Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                                "ANP_GROUPPOINTS_DRAWCOMM", "1");
            else Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                      "ANP_GROUPPOINTS_DRAWCOMM", "0");
            if (bDrawCoord) Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                                "ANP_GROUPPOINTS_DRAWCOORD", "1");
            else Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                      "ANP_GROUPPOINTS_DRAWCOORD", "0");

            // The last progress value equals the full point count, which marks the update phase as
            // finished.
            Program.ProgressBarChanged2(AnpCustomResource.msgUpdatePointGroup, false, (cPoints.Count));

            // The palette is refreshed only after the group list and the XData have been updated.
            // The progress bar opened by the caller is then closed.
            Program.MainPalette.InitializeControl();
            Program.AnpProgressBar.Close();

            return true;
        }
        /// <summary>
        /// Runs the same sequence as DrawPoints, but the layers are created and modified through
        /// the transaction-based layer helpers. Point drawing, grouping, model creation and XData
        /// writing use the same calls as DrawPoints, and the caller's progress bar is again closed
        /// at the end.
        /// </summary>
        public static bool DrawPointsTransaction(ObjectId cBlockId, ObjectId cGroupId, List<AnpPoint> cPoints, string csLayer,
                                      string csGroupName, double nFontSize, double nNumScale, bool bDrawQuote, bool bDrawNomi, bool bDrawComm,
                                      bool bCreateModel, Int16 nColorIndex, bool bCreateBlock, bool bDrawCoord)
        {
            int nNumPoints = cPoints.Count;
            Program.ProgressBarChanged(AnpCustomResource.msgLetturaPunti, true, nNumPoints / 100);

            Color c_color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, (short)(nColorIndex));
            // LAYER BASE USATO IN TUTTI I CASI
            ObjectId cLayerId;
            // The base layer id is kept for the model that may be created below, just as in
            // DrawPoints.
            AnpLayerMng.CreateTransaction(csLayer, true, null, false, out cLayerId);
            AnpLayerMng.ModifyTransaction(csLayer, false, false, c_color, false);

            // LAYER QUOTE
            ObjectId cLayerIdQuote;
            // The same suffix rules apply: _QUOTE for elevations, _NOMI for names or coordinates,
            // and _COD for comments.
            if (bDrawQuote)
            {
                AnpLayerMng.CreateTransaction(csLayer + "_QUOTE", true, null, false, out cLayerIdQuote);
                AnpLayerMng.ModifyTransaction(csLayer + "_QUOTE", false, false, null, false);
            }
            if (bDrawNomi || bDrawCoord)
            {
                AnpLayerMng.CreateTransaction(csLayer + "_NOMI", true, null, false, out cLayerIdQuote);
                AnpLayerMng.ModifyTransaction(csLayer + "_NOMI", false, false, c_color, false);
            }
            if (bDrawComm)
            {
                AnpLayerMng.CreateTransaction(csLayer + "_COD", true, null, false, out cLayerIdQuote);
                AnpLayerMng.ModifyTransaction(csLayer + "_COD", false, false, c_color, false);
            }

            double nHTesto = nFontSize;
            // Text height is again the font size times nNumScale divided by 1000, so font 2 at
            // scale 500 gives 1.0.
            double nScale = nNumScale / 1000;
            nHTesto = nHTesto * nScale;

            List<AcadEntity> CreatedACadEntities = new List<AcadEntity>();
            // The entities gathered here become the group's members in whichever branch runs
            // below.
            DrawPoints(cPoints, csLayer, bDrawQuote, bDrawNomi, bDrawComm,
                        bCreateBlock, bDrawCoord, nHTesto, ref CreatedACadEntities);

            Program.ProgressBarChanged2(AnpCustomResource.msgUpdatePointGroup, false, (cPoints.Count() / 4));

            // The model is created only when asked for and only if no model has the group's name
            // yet.
            if (bCreateModel)
            {
                string modelName_v2 = csGroupName;
                if (!AnpModelMng.ExistModel(modelName_v2))
                {
                    var cLayer = new AnpLayer(csLayer, cLayerId);
                    var oAnpLayers = new List<AnpLayer>();
                    oAnpLayers.Add(cLayer);
                    AnpModelMng.CreateModel(modelName_v2, oAnpLayers);
                }
            }

            Program.ProgressBarChanged2(AnpCustomResource.msgUpdatePointGroup, false, (cPoints.Count() / 3));

            // A random suffix from 0 to 999 is added to the block name, exactly as in DrawPoints.
            int rndnum = new Random().Next(1000);
            // A missing, invalid or erased block leads to a new block, a new group, name and
            // handle XData, and a new entry in the group list. A live block only gets a new group
            // and a new GPID.
            if (cBlockId.IsNull || !cBlockId.IsValid || cBlockId.IsErased)
            {
                // Se il cBlockId non esiste allora viene creato da 0.
                // Corrisponde ad un caricamento punti da modello (da FUORI ANALIST)
                if (AnpBlockMng.CreateBlock("ANP_GROUPPOINTS_" + csGroupName.ToUpper() + "_" + rndnum.ToString(), out cBlockId))
                {
                    Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_NAME", csGroupName);

                    // CREAZIONE GRUPPO
                    AcadGroup oGroup = AnpGroupMng.CreateGroup("ANP_POINTS_" + csGroupName, CreatedACadEntities);
                    ObjectId cGroupIdv2 = new ObjectId(new IntPtr(oGroup.ObjectID));
                    string csHandle = cGroupIdv2.Handle.Value.ToString();
                    Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_GPID", csHandle);

                    AnpGroupPoints cTemp = new AnpGroupPoints(cBlockId, csGroupName);
                    cTemp.Points = cPoints;
                    Program.AnpDocument.Database.GroupPointsList.Add(cTemp);
                }
            }
            else // CASO IN CUI IL PUNTO E' CREATO O MODIFICATO DA CAD
            {
                // CREAZIONE GRUPPO
                AcadGroup oGroup = AnpGroupMng.CreateGroup("ANP_POINTS_" + csGroupName, CreatedACadEntities);
                cGroupId = new ObjectId(new IntPtr(oGroup.ObjectID));
                string csHandle = cGroupId.Handle.Value.ToString();
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_GPID", csHandle);
            }

            Program.ProgressBarChanged2(AnpCustomResource.msgUpdatePointGroup, false, (cPoints.Count() / 2));

            // AGGIORNAMENTO LISTA PUNTI
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                 "ANP_GROUPPOINTS_HTEXT", nFontSize.ToString());
            // As in DrawPoints, the stored scale is the value already divided by 1000.
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                 "ANP_GROUPPOINTS_STEXT", nScale.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                 "ANP_GROUPPOINTS_COLORINDEX", nColorIndex.ToString());
            // Each option is written as 1 or 0 under its own ANP_GROUPPOINTS key.
            if (bDrawNomi) Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                                "ANP_GROUPPOINTS_DRAWNOMI", "1");
            else Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                       "ANP_GROUPPOINTS_DRAWNOMI", "0");
            if (bDrawQuote) Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                                 "ANP_GROUPPOINTS_DRAWQUOTE", "1");
            else Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                       "ANP_GROUPPOINTS_DRAWQUOTE", "0");
            if (bDrawComm) Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                                "ANP_GROUPPOINTS_DRAWCOMM", "1");
            else Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                      "ANP_GROUPPOINTS_DRAWCOMM", "0");
            if (bDrawCoord) Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                                "ANP_GROUPPOINTS_DRAWCOORD", "1");
            else Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName,
                                                      "ANP_GROUPPOINTS_DRAWCOORD", "0");

            Program.ProgressBarChanged2(AnpCustomResource.msgUpdatePointGroup, false, (cPoints.Count));

            // The palette is refreshed before the progress bar opened by the caller is closed.
            Program.MainPalette.InitializeControl();
            Program.AnpProgressBar.Close();

            return true;
        }
        /// <summary>
        /// Builds points only from the model's texts. Each DBText or MText gives a point at its
        /// insertion X and Y, with Z set to the number read from its text. For example, text 12.35
        /// at (100, 200) becomes the point (100, 200, 12.35). Points are named 1, 2, 3 in reading
        /// order, with DBTexts coming before MTexts.
        /// </summary>
        public bool ImportPointsFromModelText(AnpModel cModel, string csLayer, string csGroupName, double nFontSize, double nNumScale,
                                              bool bCeckTesti, bool bCreateModel, Int16 nColorIndex, string csLayerNames, string csLayerCodes,
                                              string csLayerPoints, double dDistPoints)
        {
            // The progress bar is created and shown here, and it is closed inside DrawPoints.
            Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgLetturaPunti, AnpCustomResource.msgLetturaPunti, true, 1, 1);
            Program.AnpProgressBar.Show(Program.MainPalette);

            List<AnpEntity> oAnpEntities;
            AnpModelMng.GetFaces3DFromModel(cModel, out oAnpEntities);

            int i = 1;
            List<AnpPoint> oPoints = new List<AnpPoint>();

            List<DBText> oDBTexts;
            List<MText> oMTexts;
            AnpModelMng.GetTextsFromModel(cModel, out oDBTexts, out oMTexts);

            //Testi
            foreach (DBText TxtEnt in oDBTexts)
            {
                // The text content itself is taken as the elevation, while the text position gives
                // only the plan coordinates.
                double dbZ = AnpCommon.ConvertToDouble(TxtEnt.TextString);
                Point3d BlockPosition = new Point3d(TxtEnt.Position.X, TxtEnt.Position.Y, dbZ);
                AnpPoint oAnpPoint = new AnpPoint(i.ToString(), BlockPosition, AnpPointType.MODELPOINT);
                oPoints.Add(oAnpPoint);
                i++;
            }

            //Testi
            foreach (MText TxtEnt in oMTexts)
            {
                double dbZ = AnpCommon.ConvertToDouble(TxtEnt.Text);
                Point3d BlockPosition = new Point3d(TxtEnt.Location.X, TxtEnt.Location.Y, dbZ);
                AnpPoint oAnpPoint = new AnpPoint(i.ToString(), BlockPosition, AnpPointType.MODELPOINT);
                oPoints.Add(oAnpPoint);
                i++;
            }

            // Names and codes from the given layers are applied first. Positions from
            // csLayerPoints are then applied only when that layer is named, using dDistPoints as
            // the distance. Both helpers receive the list by ref.
            SetNameAndCommAtPoints(csLayerNames, csLayerCodes, ref oPoints);
            if (!string.IsNullOrEmpty(csLayerPoints))
                GetPointsPosition(csLayerPoints, dDistPoints, ref oPoints);

            // Passing ObjectId.Null for the block and the group makes DrawPoints create a new
            // group block. Names and comments are drawn, bCeckTesti decides whether elevations are
            // drawn, and coordinates and block creation are turned off.
            DrawPoints(ObjectId.Null, ObjectId.Null, oPoints, csLayer, csGroupName, nFontSize, nNumScale,
                        bCeckTesti, true, true, bCreateModel,
                        nColorIndex, false, false);

            // Zooms to the drawing extents so the new points come into view, then refreshes the
            // palette.
            AnpPromptMng.SendToAcadCommand("_zoom _e ");
            Program.MainPalette.InitializeControl();
            return true;
        }

        /// <summary>
        /// Collects points from every supported entity kind of the model into one numbered list, in
        /// a fixed order: 3D face vertices, polyline vertices, line end points, DBPoints, block
        /// insertion points, circle centres and, when no names layer is given, text insertion
        /// points. The shared counter i numbers the points 1, 2, 3 across all sources, so each
        /// point's name depends on this order.
        /// </summary>
        public bool ImportPointsFromModel(AnpModel cModel, string csLayer, string csGroupName, double nFontSize, double nNumScale,
                                          bool bCeckTesti, bool bCreateModel, Int16 nColorIndex, string csLayerNames,
                                          string csLayerCodes, bool bIsLibAnalist,
                                          string csLayerQuote, double dDistPoints)
        {
            // Apertura barra di stato
            Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgLetturaPunti, AnpCustomResource.msgLetturaPunti, true, 1, 1);
            Program.AnpProgressBar.Show(Program.MainPalette);

            int i = 1;
            List<AnpPoint> oPoints = new List<AnpPoint>();

            // Punti da 3D
            List<AnpEntity> oAnpEntities;
            AnpModelMng.GetFaces3DFromModel(cModel, out oAnpEntities);
            // Every vertex of each face entity becomes a point, even when faces share vertices.
            foreach (AnpEntity cmd in oAnpEntities)
            {
                foreach (Point3d cBlockPosition in cmd.Points)
                {
                    AnpPoint oAnpPoint = new AnpPoint(i.ToString(), cBlockPosition, AnpPointType.MODELPOINT);
                    oPoints.Add(oAnpPoint);
                    i++;
                }
            }

            // Punti da Polyline
            List<List<Point3d>> oPolylines;
            AnpModelMng.GetPolyLineFromModel(cModel, out oPolylines);
            // Every polyline vertex is added as it is read, with no check against points already
            // in the list.
            foreach (List<Point3d> cPolyPoints in oPolylines)
            {
                foreach (Point3d BlockPosition in cPolyPoints)
                {
                    AnpPoint oAnpPoint = new AnpPoint(i.ToString(), BlockPosition, AnpPointType.MODELPOINT);
                    oPoints.Add(oAnpPoint);
                    i++;
                }
            }

            // Punti da Line
            List<List<Point3d>> oLines;
            AnpModelMng.GetLineFromModel(cModel, out oLines);
            foreach (List<Point3d> cLinesPoints in oLines)
            {
                foreach (Point3d cP in cLinesPoints)
                {
                    // Line points are added only when no earlier point has exactly the same X, Y
                    // and Z. The counter i grows only when a point is added, so names from this
                    // source leave no gaps.
                    if (!oPoints.Any(item => item.Point.X == cP.X && item.Point.Y == cP.Y && item.Point.Z == cP.Z))
                    {
                        AnpPoint oAnpPoint = new AnpPoint(i.ToString(), cP, AnpPointType.MODELPOINT);
                        oPoints.Add(oAnpPoint);
                        i++;
                    }
                }
            }

            // Punti da Point
            List<DBPoint> oDBPoints;
            AnpModelMng.GetPoints3DFromModel(cModel, out oDBPoints);
            foreach (DBPoint PointEnt in oDBPoints)
            {
                AnpPoint oAnpPoint = new AnpPoint(i.ToString(), PointEnt.Position, AnpPointType.MODELPOINT);
                oPoints.Add(oAnpPoint);

                // Points that carry NORRIMEX XData take their name from AN_POINT_NAME, and both
                // their code and comment from AN_POINT_COMM. A missing key leaves that field as it
                // was.
                if (bIsLibAnalist)
                {
                    string csValue;
                    if (Program.AnpDocument.Database.GetXData(PointEnt.ObjectId, "NORRIMEX", "AN_POINT_NAME", out csValue)) oAnpPoint.Name = csValue;
                    if (Program.AnpDocument.Database.GetXData(PointEnt.ObjectId, "NORRIMEX", "AN_POINT_COMM", out csValue))
                    {
                        oAnpPoint.Codice = csValue;
                        oAnpPoint.Commento = csValue;
                    }
                }

                // The counter grows after the XData read, so a point renamed from XData still uses
                // up its number.
                i++;
            }


            // Block Reference
            List<BlockReference> oBlockReferences;
            AnpModelMng.GetBlocksFromModel(cModel, out oBlockReferences);

            // Each block reference contributes its insertion point as one point.
            foreach (BlockReference TxtEnt in oBlockReferences)
            {
                AnpPoint oAnpPoint = new AnpPoint(i.ToString(), TxtEnt.Position, AnpPointType.MODELPOINT);
                oPoints.Add(oAnpPoint);
                i++;
            }

            // Punti da Circle
            List<Circle> oCircles;
            AnpModelMng.GetCirclesFromModel(cModel, out oCircles);
            foreach (Circle CircleEnt in oCircles)
            {
                // Each circle contributes its centre, including its Z, as one point.
                AnpPoint oAnpPoint = new AnpPoint(i.ToString(), CircleEnt.Center, AnpPointType.MODELPOINT);
                oPoints.Add(oAnpPoint);
                i++;
            }

            // Texts become points only when no names layer is given.
            if (string.IsNullOrEmpty(csLayerNames))
            {
                // Punti da Testi (DB + M)
                List<DBText> oDBTexts;
                List<MText> oMTexts;
                AnpModelMng.GetTextsFromModel(cModel, out oDBTexts, out oMTexts);

                foreach (DBText TxtEnt in oDBTexts)
                {
                    AnpPoint oAnpPoint = new AnpPoint(i.ToString(), TxtEnt.Position, AnpPointType.MODELPOINT);
                    oPoints.Add(oAnpPoint);
                    i++;
                }

                foreach (MText TxtEnt in oMTexts)
                {
                    AnpPoint oAnpPoint = new AnpPoint(i.ToString(), TxtEnt.Location, AnpPointType.MODELPOINT);
                    oPoints.Add(oAnpPoint);
                    i++;
                }
            }

            // Distinct uses AnpPoint's default equality and runs after numbering, so any entry it
            // drops leaves its number unused.
            oPoints = oPoints.Distinct().ToList();

            // Per i punti inseriti da nuova versione di analist
            // non vengono passati V_Codice e V_Nome
            if (!bIsLibAnalist)
            {
                SetNameAndCommAtPoints(csLayerNames, csLayerCodes, ref oPoints);
            }

            // Elevations are applied only when csLayerQuote is named, with dDistPoints passed as
            // the distance.
            if (!string.IsNullOrEmpty(csLayerQuote))
                GetPointsQuote(csLayerQuote, dDistPoints, ref oPoints);

            // Unlike the text import, this call does not draw names or comments. Passing
            // ObjectId.Null sends the points to a new group block.
            DrawPoints(ObjectId.Null, ObjectId.Null, oPoints, csLayer, csGroupName, nFontSize, nNumScale,
                        bCeckTesti, false, false, bCreateModel,
                        nColorIndex, false, false);

            // Zooms to the drawing extents and refreshes the palette after the group has been
            // drawn.
            AnpPromptMng.SendToAcadCommand("_zoom _e ");
            Program.MainPalette.InitializeControl();
            return true;
        }
        /// <summary>
        /// Uses the same collection order, numbering, duplicate check and XData reading as
        /// ImportPointsFromModel. Every model and XData read goes through the transaction-based
        /// helpers, and the finished list is drawn through DrawPoints.
        /// </summary>
        public bool ImportPointsFromModelTransaction(AnpModel cModel, string csLayer, string csGroupName, double nFontSize, double nNumScale,
                                          bool bCeckTesti, bool bCreateModel, Int16 nColorIndex, string csLayerNames,
                                          string csLayerCodes, bool bIsLibAnalist,
                                          string csLayerQuote, double dDistPoints)
        {
            // Apertura barra di stato
            Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgLetturaPunti, AnpCustomResource.msgLetturaPunti, true, 1, 1);
            // The progress bar shown here stays open until DrawPoints closes it.
            Program.AnpProgressBar.Show(Program.MainPalette);

            int i = 1;
            List<AnpPoint> oPoints = new List<AnpPoint>();

            // Punti da 3D
            List<AnpEntity> oAnpEntities;
            AnpModelMng.GetFaces3DFromModelTransaction(cModel, out oAnpEntities);
            foreach (AnpEntity cmd in oAnpEntities)
            {
                foreach (Point3d cBlockPosition in cmd.Points)
                {
                    AnpPoint oAnpPoint = new AnpPoint(i.ToString(), cBlockPosition, AnpPointType.MODELPOINT);
                    oPoints.Add(oAnpPoint);
                    i++;
                }
            }

            // Punti da Polyline
            List<List<Point3d>> oPolylines;
            AnpModelMng.GetPolyLineFromModelTransaction(cModel, out oPolylines);
            foreach (List<Point3d> cPolyPoints in oPolylines)
            {
                foreach (Point3d BlockPosition in cPolyPoints)
                {
                    AnpPoint oAnpPoint = new AnpPoint(i.ToString(), BlockPosition, AnpPointType.MODELPOINT);
                    oPoints.Add(oAnpPoint);
                    i++;
                }
            }

            // Punti da Line
            List<List<Point3d>> oLines;
            AnpModelMng.GetLineFromModelTransaction(cModel, out oLines);
            foreach (List<Point3d> cLinesPoints in oLines)
            {
                foreach (Point3d cP in cLinesPoints)
                {
                    // As in the non-transaction version, a line point is skipped when its exact
                    // coordinates are already in the list, and no number is used up for it.
                    if (!oPoints.Any(item => item.Point.X == cP.X && item.Point.Y == cP.Y && item.Point.Z == cP.Z))
                    {
                        AnpPoint oAnpPoint = new AnpPoint(i.ToString(), cP, AnpPointType.MODELPOINT);
                        oPoints.Add(oAnpPoint);
                        i++;
                    }
                }
            }

            // Punti da Point
            List<DBPoint> oDBPoints;
            AnpModelMng.GetPoints3DFromModelTransaction(cModel, out oDBPoints);
            foreach (DBPoint PointEnt in oDBPoints)
            {
                AnpPoint oAnpPoint = new AnpPoint(i.ToString(), PointEnt.Position, AnpPointType.MODELPOINT);
                oPoints.Add(oAnpPoint);

                if (bIsLibAnalist)
                {
                    string csValue;
                    // The NORRIMEX name and comment are read through the transaction-based XData
                    // helper. The comment fills both Codice and Commento.
                    if (Program.AnpDocument.Database.GetXDataTransaction(PointEnt.ObjectId, "NORRIMEX", "AN_POINT_NAME", out csValue)) oAnpPoint.Name = csValue;
                    if (Program.AnpDocument.Database.GetXDataTransaction(PointEnt.ObjectId, "NORRIMEX", "AN_POINT_COMM", out csValue))
                    {
                        oAnpPoint.Codice = csValue;
                        oAnpPoint.Commento = csValue;
                    }
                }

                i++;
            }


            // Block Reference
            List<BlockReference> oBlockReferences;
            AnpModelMng.GetBlocksFromModelTransaction(cModel, out oBlockReferences);

            foreach (BlockReference TxtEnt in oBlockReferences)
            {
                AnpPoint oAnpPoint = new AnpPoint(i.ToString(), TxtEnt.Position, AnpPointType.MODELPOINT);
                oPoints.Add(oAnpPoint);
                i++;
            }

            // Punti da Circle
            List<Circle> oCircles;
            AnpModelMng.GetCirclesFromModelTransaction(cModel, out oCircles);
            foreach (Circle CircleEnt in oCircles)
            {
                AnpPoint oAnpPoint = new AnpPoint(i.ToString(), CircleEnt.Center, AnpPointType.MODELPOINT);
                oPoints.Add(oAnpPoint);
                i++;
            }

            // Texts become points only when no names layer is given.
            if (string.IsNullOrEmpty(csLayerNames))
            {
                // Punti da Testi (DB + M)
                List<DBText> oDBTexts;
                List<MText> oMTexts;
                AnpModelMng.GetTextsFromModelTransaction(cModel, out oDBTexts, out oMTexts);

                foreach (DBText TxtEnt in oDBTexts)
                {
                    AnpPoint oAnpPoint = new AnpPoint(i.ToString(), TxtEnt.Position, AnpPointType.MODELPOINT);
                    oPoints.Add(oAnpPoint);
                    i++;
                }

                foreach (MText TxtEnt in oMTexts)
                {
                    AnpPoint oAnpPoint = new AnpPoint(i.ToString(), TxtEnt.Location, AnpPointType.MODELPOINT);
                    oPoints.Add(oAnpPoint);
                    i++;
                }
            }

            // Entries dropped as equal after numbering leave their numbers unused.
            oPoints = oPoints.Distinct().ToList();

            // Per i punti inseriti da nuova versione di analist
            // non vengono passati V_Codice e V_Nome
            if (!bIsLibAnalist)
            {
                // Names and codes come from layers only for points that are not from the library
                // import.
                SetNameAndCommAtPointsTransaction(csLayerNames, csLayerCodes, ref oPoints);
            }

            if (!string.IsNullOrEmpty(csLayerQuote))
                GetPointsQuoteTransaction(csLayerQuote, dDistPoints, ref oPoints);

            // The points go to a new group block without names, comments or coordinates.
            // bCeckTesti controls whether elevations are drawn.
            DrawPoints(ObjectId.Null, ObjectId.Null, oPoints, csLayer, csGroupName, nFontSize, nNumScale,
                        bCeckTesti, false, false, bCreateModel,
                        nColorIndex, false, false);

            AnpPromptMng.SendToAcadCommand("_zoom _e ");
            Program.MainPalette.InitializeControl();
            return true;
        }
        #endregion

    }
}
