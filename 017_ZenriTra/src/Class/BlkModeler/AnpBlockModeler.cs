/*
 * Creates section helpers on the CLOUD_SEC layer and uses them to place blocks, and also offers
 * two commands that move a picked entity in 3D. AddLineSec draws a line and tags it with SetXData
 * entries for its Z value, its own handle and a normal vector. AddPivotSec draws a small circle
 * tagged with that same handle. ApplyBlock comes after both: from a chosen block reference and
 * pivot circle it follows the handle back to the line, inserts a copy of the block along it and
 * rotates it about the stored normal. Flat3D and Flat3D1P use none of the section data. Errors
 * caught in the first three methods go to LastError and return Status.Error.
 */
using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using System.Collections.Generic;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Colors;

namespace ZenriTra.Class.BlkModeler
{
    class AnpBlockModeler
    {
        /// <summary>
        /// Shared by AddLineSec, AddPivotSec and ApplyBlock, whose catch blocks overwrite it; a
        /// later success does not clear it, so read it only right after a call that returned
        /// Status.Error.
        /// </summary>
        public static string LastError = string.Empty;
        /// <summary>
        /// Serves both as the layer name for the new line, circle and block and as the second
        /// argument of every SetXData and GetXData call here, so renaming it also changes where the
        /// tags are stored and looked up.
        /// </summary>
        public static string LayerSec = "CLOUD_SEC";

        /// <summary>
        /// On success csLineSecHandle holds the handle's numeric value as a decimal string, because
        /// Handle.Value is a long and is formatted with ToString; a handle of hex 2A1 gives "673".
        /// The same string must be passed to AddPivotSec so the pivot can be linked back to this
        /// line.
        /// </summary>
        public static AnpCommon.Status AddLineSec(
            Point3d cPoint,
            Point3d cPointTo,
            double dZSec,
            Vector3d cNorm,
            out string csLineSecHandle)
        {
            // Assigned before the try so the out parameter has a value even when an exception
            // happens before the handle is read.
            csLineSecHandle = string.Empty;

            try
            {


                // add cloud_sec layer 
                Autodesk.AutoCAD.DatabaseServices.ObjectId layerClsId;
                Color layerColor = Color.FromColorIndex(ColorMethod.ByColor, 3);
                AnpLayerMng.Create(LayerSec, false, layerColor, false, out layerClsId);


                // Draw a line first

                Autodesk.AutoCAD.DatabaseServices.ObjectId id;
                AnpPromptMng.AddLine2D(cPoint, cPointTo, LayerSec, out id);

                // ZORG keeps the section elevation as text made by double.ToString, so the decimal
                // separator follows the current culture.
                Program.AnpDocument.Database.SetXData(id, LayerSec, "ZORG", dZSec.ToString());
                csLineSecHandle = id.Handle.Value.ToString();
                // The line stores its own handle under LINE_SEC, the same tag the pivot circle
                // gets, so both entities carry a matching key.
                Program.AnpDocument.Database.SetXData(id, LayerSec, "LINE_SEC", csLineSecHandle);

                // Norm 
                string csNrm = cNorm.ToString();
                // ApplyBlock reads this text back by removing parentheses and splitting on commas
                // into three numbers, so the vector's string form must keep that shape.
                Program.AnpDocument.Database.SetXData(id, LayerSec, "NORM_SEC", csNrm);

                return AnpCommon.Status.Ok;

            }
            catch (System.Exception Ex)
            {
                LastError = Ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// The 0.1 radius circle is only a marker; its LINE_SEC tag is what ApplyBlock uses to find
        /// the section line when the user picks this circle.
        /// </summary>
        internal static AnpCommon.Status AddPivotSec(Point3d cPointPlot, string csLineSecHandle)
        {
            try
            {

                ObjectId objectIdPivot;

                AnpPromptMng.AddCircle(cPointPlot, 0.1, LayerSec, out objectIdPivot);


                Program.AnpDocument.Database.SetXData(objectIdPivot, LayerSec, "LINE_SEC", csLineSecHandle);
                return AnpCommon.Status.Ok;

            }
            catch (System.Exception Ex)
            {
                LastError = Ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Asks for a block reference and then a pivot circle. It maps the block's planar offset
        /// from the pivot onto the tagged section line and inserts the block there at scale 1. It
        /// then rotates the new block about the stored normal by the original block's rotation.
        /// </summary>
        internal static AnpCommon.Status ApplyBlock()
        {
            string csVal = string.Empty;

            try
            {
                Entity entBlock = null;
                Entity entPivot = null;

                // Selection step: 0 waits for the block, 1 waits for the pivot, 2 means both were
                // picked.
                int dStatus = 0;

                bool blnSelecting = true;

                while (blnSelecting == true)
                {

                    // A failed or cancelled prompt at either step ends the loop without advancing,
                    // so dStatus is 2 only when both selections succeeded.
                    switch (dStatus)
                    {
                        case 0:
                            if (AnpPromptMng.SelectEntity(out entBlock, "", ZenriTra.Properties.AnpCustomResource.msgBlockSel, "") == (int)AnpCommon.Ret_OK)
                            {
                                ++dStatus;
                            }
                            else
                            {
                                blnSelecting = false;
                            }
                            break;
                        case 1:
                            if (AnpPromptMng.SelectEntity(out entPivot, "", ZenriTra.Properties.AnpCustomResource.msgPivotSel, "") == (int)AnpCommon.Ret_OK)
                            {
                                ++dStatus;
                                blnSelecting = false;
                            }
                            else
                            {
                                blnSelecting = false;
                            }
                            break;
                    }

                }

                if (dStatus != 2)
                {
                    return AnpCommon.Status.Error;
                }

                string csHandle;

                // The pivot's LINE_SEC value is the decimal handle string that AddLineSec wrote,
                // which GetEntityByHandle turns back into the section line.
                Program.AnpDocument.Database.GetXData(entPivot.ObjectId, LayerSec, "LINE_SEC", out csHandle);


                DBObject dBObject;

                bool blnStatus = AnpPromptMng.GetEntityByHandle(csHandle, out dBObject);

                if (blnStatus != true)
                {
                    throw new System.Exception("Entity not found");
                }


                blnStatus = Program.AnpDocument.Database.GetXData(dBObject.ObjectId, LayerSec, "NORM_SEC", out csVal);


                if (blnStatus != true)
                {
                    throw new System.Exception("NORM_SEC tag not found");
                }

                // Worked example: "(0,0,1)" becomes "0,0,1" and splits into three parts; the code
                // uses only the first three parts.
                csVal = csVal.Replace("(", "");
                csVal = csVal.Replace(")", "");

                string[] arrPoint;

                arrPoint = csVal.Split(',');

                Vector3d vector = new Vector3d(Convert.ToDouble(arrPoint[0]), Convert.ToDouble(arrPoint[1]), Convert.ToDouble(arrPoint[2]));

                // Scaled to unit length so the offset of 10 used for pt2 is measured in drawing
                // units along the normal.
                vector = vector.GetNormal();

                Line line = dBObject as Line;
                Point3d ptLine1stPnt = line.StartPoint;
                Point3d ptLineLastPnt = line.EndPoint;

                BlockReference blkref = entBlock as BlockReference;
                Circle circle = entPivot as Circle;

                // The block's X offset from the pivot becomes a distance along the section line,
                // and its Y offset becomes the insertion Z. Example: block at (12,5), pivot at
                // (10,2), line length 8: dDeltaX 2, dDeltaY 3, dParam 0.25, so the insert point
                // lies a quarter of the way along the line at Z 3.
                double dDeltaX = blkref.Position.X - circle.Center.X;
                double dDeltaY = blkref.Position.Y - circle.Center.Y;

                LineSegment2d lineSeg2d = AnpUtil.CreateLineSeg(line.StartPoint, line.EndPoint);
                double dLineLength = lineSeg2d.Length;
                // BaryComb interpolates from the segment start toward its end, so a negative
                // offset or one longer than the line gives a point beyond the ends.
                double dParam = dDeltaX / dLineLength;
                Point2d ptOnLine = lineSeg2d.BaryComb(dParam);

                Point3d ptInsert = new Point3d(ptOnLine.X, ptOnLine.Y, dDeltaY);


                // The insertion angle follows the line's start-to-end direction from
                // AnpUtil.GetAzimut.
                double dAngle = AnpUtil.GetAzimut(ptLine1stPnt, ptLineLastPnt);
                ObjectId newObjId;
                List<ObjectId> objIdSubEnts;

                if (AnpBlockMng.InsertBlk(
                    ptInsert,
                    blkref.Name,
                    string.Empty,
                    LayerSec,
                    dAngle,
                    1.0, // In this case scale is fixed
                    false,
                    out newObjId,
                    out objIdSubEnts) != true)
                {
                    throw new System.Exception("Error inserting block " + blkref.Name);
                }

                // Together with ptInsert this second point defines the rotation axis, parallel to
                // the stored normal and passing through the insert point.
                Point3d pt2 = ptInsert + (vector * 10);

                double dVerse = 1.0;

                // The initial 1.0 is replaced by the ccw result, which scales blkref.Rotation
                // below, so its sign decides which way the block turns about the axis.
                dVerse = AnpUtil.ccw(ptLineLastPnt, ptLine1stPnt, pt2);

                // Turns the inserted block by the source block's rotation about the normal axis,
                // on top of the azimuth angle used at insertion.
                AnpPromptMng.Rotate3DByEntityId(newObjId, ptInsert, pt2, dVerse * blkref.Rotation);

                return AnpCommon.Status.Ok;
            }
            catch (System.Exception Ex)
            {
                LastError = Ex.Message;
                return AnpCommon.Status.Error;
            }
        }
        /// <summary>
        /// Returns a copy of c with only Z replaced; X and Y are kept.
        /// </summary>
        private static Point3d SetZ(Point3d c, double dZ)
        {
            Point3d cNewP = new Point3d(c.X, c.Y, dZ);
            return cNewP;
        }

        /// <summary>
        /// Moves destpt2 along the ray from destpt1 so it ends dLen1 away from destpt1, keeping the
        /// direction. Example: destpt1 (0,0,0), destpt2 (3,4,0), dLen1 10: length 5, param 2,
        /// result (6,8,0). The result is both written back through ref and returned.
        /// </summary>
        private static Point3d ApplyLen(double dLen1, Point3d destpt1, ref Point3d destpt2)
        {

            LineSegment3d lineSeg3d = new LineSegment3d(destpt1, destpt2);
            double dLineLength = lineSeg3d.Length;
            double dParam = dLen1 / dLineLength;
            destpt2 = lineSeg3d.BaryComb(dParam);
            return destpt2;
        }


        /// <summary>
        /// Prompts for one entity and three points, builds a plane through the first point with a
        /// normal from the three picks, and transforms the entity with WorldToPlane so that plane
        /// maps onto the world XY plane.
        /// </summary>
        public static void Flat3D()
        {
            AnpPromptMng.SetFocusToActiveDocument();
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = doc.Database;
                Editor ed = doc.Editor;
                PromptEntityResult preEnt = ed.GetEntity(
                    new PromptEntityOptions(
                        ZenriTra.Properties.AnpCustomResource.msgSelEntities
                    )
                );

                // Every prompt returns early on cancel, so the entity is changed only after all
                // three points are given.
                if (preEnt.Status != PromptStatus.OK) return;

                ObjectId idEnt = preEnt.ObjectId;

                Matrix3d ucs = ed.CurrentUserCoordinateSystem;

                Point3d worldP1 = Point3d.Origin;
                Point3d prjPt1 = Point3d.Origin;
                Point3d worldP2 = Point3d.Origin;
                Point3d prjPt2 = Point3d.Origin;
                Point3d worldP3 = Point3d.Origin;
                Point3d prjPt3 = Point3d.Origin;



                PromptPointResult ppr = ed.GetPoint(
                    new PromptPointOptions(
                        ZenriTra.Properties.AnpCustomResource.msgSelectPoint+"[1]"
                    )
                );

                if (ppr.Status != PromptStatus.OK) return;

                // GetPoint returns UCS coordinates; the UCS matrix converts them to world
                // coordinates so all later geometry is in WCS.
                worldP1 = ppr.Value.TransformBy(ucs);
                prjPt1 = new Point3d(worldP1.X, worldP1.Y, worldP1.Z);



                // Transient lines use TransientDrawingMode.Main with subdrawing mode 128 and an
                // empty viewport list.
                IntegerCollection intCol = new IntegerCollection();
                // A new instance of the Line class, here just to demonstrate the transient graphics
                Line ln1 = new Line(worldP1, prjPt1);

                // Pass the instance of the class to the AddTransient() method           
                TransientManager.CurrentTransientManager.AddTransient(
                    ln1,
                    TransientDrawingMode.Main,
                    128,
                    intCol
                );



                PromptPointResult ppr2 = ed.GetPoint(
                    new PromptPointOptions(
                    ZenriTra.Properties.AnpCustomResource.msgSelectPoint + "[2]"
                    )
                );
                if (ppr2.Status != PromptStatus.OK) return;
                worldP2 = ppr2.Value.TransformBy(ucs);
                prjPt2 = new Point3d(worldP2.X, worldP2.Y, worldP2.Z);


                Line ln2 = new Line(worldP2, prjPt2);

                // Another call to AddTransient()
                TransientManager.CurrentTransientManager.AddTransient(
                    ln2,
                    TransientDrawingMode.Main,
                    128,
                    intCol
                );


                PromptPointResult ppr3 = ed.GetPoint(
                    new PromptPointOptions(
                        ZenriTra.Properties.AnpCustomResource.msgSelectPoint
                    )
                );
                if (ppr3.Status != PromptStatus.OK) return;

                worldP3 = ppr3.Value.TransformBy(ucs);
                prjPt3 = new Point3d(worldP3.X, worldP3.Y, worldP3.Z);

                double dZ = 0;

                // When point 1 is the lowest, points 2 and 3 are flattened to its Z and then
                // pushed along their flat direction so their distances from point 1 equal the true
                // 3D distances. Example: P1 (0,0,0), P2 (3,4,12): flat (3,4,0) is stretched to
                // length 13, giving (3,7.8) to (7.8,10.4,0).
                if (worldP1.Z <= worldP2.Z && worldP1.Z <= worldP3.Z)
                {
                    dZ = worldP1.Z;

                    prjPt1 = SetZ(worldP1, dZ);
                    prjPt2 = SetZ(worldP2, dZ);
                    prjPt3 = SetZ(worldP3, dZ);

                    double dLen1 = worldP1.DistanceTo(worldP2);
                    double dLen2 = worldP1.DistanceTo(worldP3);

                    ApplyLen(dLen1, prjPt1, ref prjPt2);
                    ApplyLen(dLen2, prjPt1, ref prjPt3);
                }
                else if (worldP2.Z <= worldP1.Z && worldP2.Z <= worldP3.Z)
                {
                    dZ = worldP2.Z;
                }
                else if (worldP3.Z <= worldP1.Z && worldP3.Z <= worldP2.Z)
                {
                    dZ = worldP3.Z;
                }

                Line ln3 = new Line(worldP3, prjPt3);

                // Another call to AddTransient()
                TransientManager.CurrentTransientManager.AddTransient(
                    ln3,
                    TransientDrawingMode.Main,
                    128,
                    intCol
                );

                try
                {
                    Autodesk.AutoCAD.Geometry.Vector3d vXAxis = (worldP2 - worldP1).GetNormal();
                    Autodesk.AutoCAD.Geometry.Vector3d vYAxis = (worldP3 - worldP1).GetNormal();
                    Autodesk.AutoCAD.Geometry.Vector3d vZAxis;

                    // The ccw result picks the cross-product order, which sets which side of the
                    // plane the normal points to; GetNormal is needed because the two axes are
                    // generally not perpendicular.
                    if (AnpUtil.ccw(worldP1, worldP2, worldP3) > 0)
                    {
                        vZAxis = vXAxis.CrossProduct(vYAxis).GetNormal();
                    }
                    else
                    {
                        vZAxis = vYAxis.CrossProduct(vXAxis).GetNormal();
                    }

                    using (Transaction tr = (db.TransactionManager.StartTransaction()))
                    {
                        Entity ent = tr.GetObject(idEnt, OpenMode.ForWrite) as Entity;
                        // The plane passes through prjPt1, which equals worldP1 in every branch,
                        // so geometry on the picked plane ends with Z 0.
                        Matrix3d wtp = Matrix3d.WorldToPlane(new Plane(prjPt1, vZAxis));

                        ent.TransformBy(wtp);

                        tr.Commit();
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    ed.WriteMessage(ex.Message);
                }
                return;
            }
        }

        /// <summary>
        /// Shifts the picked entity only along world Z so that the picked point's height becomes
        /// dQuota; X and Y are not changed.
        /// </summary>
        public static void Flat3D1P(double dQuota = 0)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = doc.Database;
                Editor ed = doc.Editor;
                PromptEntityResult preEnt = ed.GetEntity(
                    new PromptEntityOptions(
                        ZenriTra.Properties.AnpCustomResource.msgSelEntities
                    )
                );

                if (preEnt.Status != PromptStatus.OK) return;

                ObjectId idEnt = preEnt.ObjectId;

                Matrix3d ucs = ed.CurrentUserCoordinateSystem;

                Point3d worldP1 = Point3d.Origin;

                

                PromptPointResult ppr = ed.GetPoint(
                    new PromptPointOptions(
                        ZenriTra.Properties.AnpCustomResource.msgSelectPoint + "[1]"
                    )
                );

                if (ppr.Status != PromptStatus.OK) return;

                worldP1 = ppr.Value.TransformBy(ucs);
                try
                {
                    using (Transaction tr = (db.TransactionManager.StartTransaction()))
                    {
                        Entity ent = tr.GetObject(idEnt, OpenMode.ForWrite) as Entity;
                        // Example: picked point at Z 12.5 with dQuota 0 gives a displacement of
                        // (0,0,-12.5).
                        Matrix3d trans = Matrix3d.Displacement(new Vector3d(0, 0, dQuota - worldP1.Z));

                        ent.TransformBy(trans);

                        tr.Commit();
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    ed.WriteMessage(ex.Message);
                }
                return;
            }
        }
    }
}
