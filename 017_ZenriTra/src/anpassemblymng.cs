/*
 * Builds 3D surfaces along a polyline from a cross-section profile, and creates and lists the
 * drawing objects that define such sections. At each vertex a section line is laid perpendicular
 * to the segment, reaching a fixed offset to each side. Each pair of neighbouring sections gets a
 * strip of 3D faces, made by projecting every profile point onto both. CreateSezioneTipo places a
 * section template from a DWG file and tags a new block with extended data linking its layer,
 * group and point. GetSubAssembliyNames gathers names stored in polylines' extended data.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Colors;
using System.IO;
using ZenriTra.Properties;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Runtime;

namespace ZenriTra
{
    class AnpAssemblyMng
    {
        /// <summary>
        /// cPointsPoly is changed in place: a closing vertex equal to the first is removed. The
        /// list also supplies the axis points handed to DrawSurface, while section lines are
        /// computed on aPoints.
        /// </summary>
        static public void CreateSurfaceAssembly(List<Point3d> cPointsPoly, List<Point3d> cPointsBase, Point3d cPointAsseSect, bool bIsClose)
        {
            // Point3d.Origin marks "no previous section", so a section endpoint lying exactly at
            // the origin counts as missing too.
            Point3d cPointSectT0S = Point3d.Origin;
            Point3d cPointSectT0E = Point3d.Origin;

            Point3d cPointSectT1S = Point3d.Origin;
            Point3d cPointSectT1E = Point3d.Origin;

            if (cPointsPoly[0] == cPointsPoly[cPointsPoly.Count - 1])
            {
                cPointsPoly.RemoveAt(cPointsPoly.Count - 1);
            }

            List<Point3d> aPoints = AnpPolylineMng.GetPoints3DNoElevation(cPointsPoly);
            int iCount = aPoints.Count;

            List<AcadEntity> aEntitiesList = new List<AcadEntity>();

            Point3d cPointTemp = aPoints[0];

            for (int i = 1; i < iCount; i++)
			{
                Point3d cPointStart = aPoints[i];

                // Section at vertex i, perpendicular to segment i-1 to i. On failure both outputs
                // stay at the origin, so after the shift below the next vertex finds no previous
                // section and its strip is skipped as well.
                bool bSectOk = DrawSectionLine(cPointTemp, cPointStart, cPointStart, out cPointSectT1S, out cPointSectT1E);

                // The first vertex has no incoming segment, so its section is taken perpendicular
                // to the first segment at point 0, and strip 0–1 is drawn here. The check below
                // skips it because T0 is still at the origin.
                if (i == 1 && bSectOk)
                {
                    Point3d cPointSectT2S;
                    Point3d cPointSectT2E;

                    if (DrawSectionLine(cPointTemp, cPointTemp, cPointStart, out cPointSectT2S, out cPointSectT2E))
                        DrawSurface("", cPointsBase, cPointSectT2S, cPointSectT2E, cPointsPoly[0], cPointAsseSect,
                                                     cPointSectT1S, cPointSectT1E, cPointsPoly[1], cPointAsseSect,
                                                     ref aEntitiesList);
		        }

                // From the second segment on, a strip joins the previous vertex's section to this
                // one. With 3 points, i=1 draws strip 0–1 and i=2 draws strip 1–2.
                if (bSectOk && cPointSectT0S != Point3d.Origin && cPointSectT0E != Point3d.Origin)
                {
                    DrawSurface("", cPointsBase, cPointSectT0S, cPointSectT0E, cPointsPoly[i - 1], cPointAsseSect,
                                                 cPointSectT1S, cPointSectT1E, cPointsPoly[i], cPointAsseSect,
                                                 ref aEntitiesList);
                }

                cPointSectT0S = cPointSectT1S;
                cPointSectT0E = cPointSectT1E;

                cPointTemp = cPointStart;
            }

            // A closed outline gets one more strip, from the last vertex's section to a section at
            // point 0, pairing the last polyline point with the first.
            if (bIsClose)
            {
                cPointSectT0S = cPointSectT1S;
                cPointSectT0E = cPointSectT1E;

                if (DrawSectionLine(aPoints[0], aPoints[0], aPoints[1], out cPointSectT1S, out cPointSectT1E)
                    && cPointSectT0S != Point3d.Origin && cPointSectT0E != Point3d.Origin)
                    DrawSurface("", cPointsBase, cPointSectT0S, cPointSectT0E, cPointsPoly[cPointsPoly.Count - 1], cPointAsseSect,
                                                 cPointSectT1S, cPointSectT1E, cPointsPoly[0], cPointAsseSect,
                                                 ref aEntitiesList);
            }
		}

        /// <summary>
        /// Returns a section line through cPointCenter, perpendicular to the segment's line and
        /// ending 50 units to each side of it. The start lies on the positive offset and the end on
        /// the negative one, both at Z 0. Any failure or exception gives false, with both points at
        /// the origin.
        /// </summary>
        static bool DrawSectionLine(Point3d cPointSegStart, Point3d cPointCenter, Point3d cPointSegEnd, 
                                    out Point3d cPointSezStart, out Point3d cPointSezEnd)
        {
            cPointSezStart = Point3d.Origin;
            cPointSezEnd = Point3d.Origin;

            try
            {
                ObjectId oLId;
                AnpLayerMng.Create(AnpCommon.LayerSezioniTracce, true, null, false, out oLId);

                double dOffset = 50;

                Line cLine0 = new Line(cPointSegStart, cPointSegEnd);

                double dX = cPointSegEnd.X - cPointSegStart.X;

                // A zero run and a zero slope are both nudged to 0.001, so that dY/dX and the
                // perpendicular slope -1/dOldAlfa stay finite. A horizontal segment therefore gets
                // a nearly vertical section, with slope -1000.
                if (dX == 0)
                {
                    dX = 0.001;
                }

                double dY = (cPointSegEnd.Y - cPointSegStart.Y);

                double dOldAlfa = dY / dX;

                if (dOldAlfa == 0)
                {
                    dOldAlfa = 0.001;
                }

                double dCenterX = cPointCenter.X;
                double dCenterY = cPointCenter.Y;

                // Two points on the perpendicular through the centre, 60 units left and right in
                // X. For a 45° segment centred at (0,0) they are (-60,60) and (60,-60). They only
                // fix the direction; the real ends come from the offset intersections.
                double dxMinus = dCenterX - 10 - dOffset;
                double dyMinus = -1 / dOldAlfa * (dxMinus - cPointCenter.X) + dCenterY;

                Point3d cPointMinus = new Point3d(dxMinus, dyMinus, 0);

                double dxPlus = dCenterX + 10 + dOffset;
                double dyPlus = -1 / dOldAlfa * (dxPlus - cPointCenter.X) + dCenterY;

                Point3d cPointPlus = new Point3d(dxPlus, dyPlus, 0);

                Line cLineSez = new Line(cPointPlus, cPointMinus);

                DBObjectCollection cColOffset = new DBObjectCollection();
        	    DBObjectCollection cColOffset1 = new DBObjectCollection();
		
		        cColOffset = cLine0.GetOffsetCurves(-dOffset);				
		        cColOffset1 = cLine0.GetOffsetCurves(dOffset);
		
                if (cColOffset1 != null && cColOffset != null && cColOffset1.Count > 0 && cColOffset.Count > 0)
                {
                    Line cLinePlus = cColOffset1[0] as Line;
                    Line cLineMinus = cColOffset[0] as Line;

                    if (cLinePlus != null && cLineMinus != null)
                    {
                        // A vertical plane through the perpendicular, its third point raised
                        // 100000 in Z. Each offset line, extended as an unbounded Line3d, is cut
                        // with it to find where the section meets the ±50 offsets.
                        BoundedPlane cPlane = new BoundedPlane(cLineSez.EndPoint, cLineSez.StartPoint,
                            new Point3d(cLineSez.EndPoint.X, cLineSez.EndPoint.Y, cLineSez.EndPoint.Z + 100000));

					    Point3d[] aPts = null;
					    Point3d[] aPts1 = null;

					    Line3d cLine = new Line3d(cLinePlus.StartPoint, cLinePlus.EndPoint);

					    aPts = cPlane.IntersectWith(cLine);
					
					    Line3d cLine1 = new Line3d(cLineMinus.StartPoint, cLineMinus.EndPoint);

					    aPts1 = cPlane.IntersectWith(cLine1);
					
					    if (aPts != null && aPts.Length > 0 && aPts1 != null && aPts1.Length > 0)
					    {
						    cPointSezStart = aPts[0];
						    cPointSezEnd = aPts1[0];
						
						    cPointSezStart = new Point3d(cPointSezStart.X, cPointSezStart.Y, 0);
						    cPointSezEnd = new Point3d(cPointSezEnd.X, cPointSezEnd.Y, 0);

                            return true;
					    }
                    }                
                }

                return false;
            }
            catch
            {
                return false;
            }
	    }

        /// <summary>
        /// Maps a profile point into 3D at a section. Its X distance from cAssePointSection is laid
        /// off from cAssePointLine along the section's direction. Its height above
        /// cAssePointSection becomes Z above cAssePointLine; the middle Z term is zero.
        /// </summary>
        public static Point3d ProjectPointOnSurface(Point3d cPoint, Point3d cSectStartPoint, Point3d cSectEndPoint,
												    Point3d cAssePointLine, Point3d cAssePointSection)
		{
		    double dY;
		    double dX;
            double dZ;

		    bool bPositiveY = false;
		    bool bPositiveX = false;

            if (cSectStartPoint.X < cSectEndPoint.X)
		    {
			    bPositiveX = true;
		    }

		    if (cSectStartPoint.Y < cSectEndPoint.Y)
		    {
			    bPositiveY = true;
		    }

            Point3d cPoint2 = cSectEndPoint;

            double dDistCampioneX = cPoint.X - cAssePointSection.X;

            // The halving cancels once divided by dLength, so dDX and dDY use unit-direction
            // components, with signs taken from start-to-end order. Example: start (-50,0), end
            // (50,0), axis line point (0,0,10), axis section (5,2) and point (8,3) give offset 3,
            // direction (1,0) and result (3,0,11). If the end matches the axis point in X and Y,
            // dLength is zero and the coordinates are not finite.
            double dDistX = Math.Abs(cPoint2.X - cAssePointLine.X) * 0.5;
            double dDistY = Math.Abs(cPoint2.Y - cAssePointLine.Y) * 0.5;

            double dLength = Math.Sqrt(dDistX * dDistX + dDistY * dDistY);

            if (!bPositiveX)
            {
                dDistX = -dDistX;
            }

            if (!bPositiveY)
            {
                dDistY = -dDistY;
            }

            double dDX = dDistX * dDistCampioneX / dLength;
            double dDY = dDistY * dDistCampioneX / dLength;

		    dX = cAssePointLine.X + dDX;
		    dY = cAssePointLine.Y + dDY;
		
		    dZ = cAssePointLine.Z + (cAssePointSection.Y - cAssePointSection.Y) + (cPoint.Y - cAssePointSection.Y);

            return new Point3d(dX, dY, dZ);
	    }

        /// <summary>
        /// Each consecutive pair of profile points forms a quad between the two sections: PP1-PP2
        /// on the first and PP3-PP4 on the second. It is drawn as two triangular faces whose fourth
        /// vertex repeats the first. A profile with fewer than two points draws nothing.
        /// </summary>
        static void DrawSurface(string csLayer, List<Point3d> cPointsBase, Point3d cStartP1, Point3d cEndP1, Point3d cAsseLineP1, Point3d cAsseSectP1, 
                                                Point3d cStartP2, Point3d cEndP2, Point3d cAsseLineP2, Point3d cAsseSectP2, 
                                                ref List<AcadEntity> cEntitiesList)
        {
            for (int i = 0; i < cPointsBase.Count - 1; i++)
            {
                Point3d cBP1 = cPointsBase[i];
                Point3d cBP2 = cPointsBase[i + 1];

                Point3d cPP1 = ProjectPointOnSurface(cBP1, cStartP1, cEndP1, cAsseLineP1, cAsseSectP1);
                Point3d cPP2 = ProjectPointOnSurface(cBP2, cStartP1, cEndP1, cAsseLineP1, cAsseSectP1);

                Point3d cPP3 = ProjectPointOnSurface(cBP1, cStartP2, cEndP2, cAsseLineP2, cAsseSectP2);
                Point3d cPP4 = ProjectPointOnSurface(cBP2, cStartP2, cEndP2, cAsseLineP2, cAsseSectP2);

                Acad3DFace cFace = AnpPromptMng.DrawFace(csLayer, cPP1, cPP2, cPP3, cPP1);
                cEntitiesList.Add(cFace as AcadEntity);

                cFace = AnpPromptMng.DrawFace(csLayer, cPP2, cPP4, cPP3, cPP2);
                cEntitiesList.Add(cFace as AcadEntity);                
            }
        }

		/// <summary>
		/// Returns false only when the point prompt does not return 0. The picked point, flattened
		/// to Z 0, is the template's insertion point, the centre of a small marker circle and the
		/// position of a point entity.
		/// </summary>
		public static bool CreateSezioneTipo(string csName, string csFilePath)
		{
            Point3d cPStart;

            if (AnpPromptMng.SelectPoint(out cPStart, "\n" + AnpCustomResource.msgSelPoinPlot) != 0)
            {
                return false;
            }

            cPStart = new Point3d(cPStart.X, cPStart.Y, 0);

            List<AcadEntity> aEntitiesList = new List<AcadEntity>();

            AcadCircle cCircle = AnpPromptMng.DrawCircle(cPStart, 0.25, "", 3);
            aEntitiesList.Add(cCircle as AcadEntity);

            string csNomeLayer =AnpCommon.LayerSezioni + "_" + csName.ToUpper();

            ObjectId oLId;
            AnpLayerMng.Create(csNomeLayer, true, null, false, out oLId);

            List<ObjectId> oListIds;
            ObjectId oId;

            // The template DWG goes on a layer named from LayerSezioni and the upper-cased name.
            // Each returned entity id is resolved to its object and gathered for the group.
            AnpBlockMng.InsertBlk(cPStart, Path.GetFileName(csFilePath), csFilePath, 
                                  csNomeLayer, 0, 1, true, out oId, out oListIds);

            foreach (ObjectId oRId in oListIds)
            {
                DBObject cObj;
                AnpPromptMng.GetEntityById(oRId, out cObj);
                aEntitiesList.Add(cObj.AcadObject as AcadEntity);
            }

            AcadPoint cPoint = AnpPromptMng.DrawPoint(cPStart, csNomeLayer);
            aEntitiesList.Add(cPoint as AcadEntity);

            // A random number below 10000000 keeps block names for the same section name apart;
            // clashes are not checked.
            int iRandom = new Random().Next(10000000);

            string csBlockName = "ANP_ASSEMBLY" + csName.ToUpper() + "_" + iRandom.ToString();
            ObjectId oIdBlock = ObjectId.Null;
            long lLocatorBlock;
            AnpBlockMng.CreateBlock(csBlockName, out oIdBlock, out lLocatorBlock);
            oId = oIdBlock;

            AcadGroup cGroup = AnpGroupMng.CreateGroup(csName, aEntitiesList);
            ObjectId oGroupId = new ObjectId(new IntPtr(cGroup.ObjectID));

            // The extended data sits on the new block's id. Both handles are stored as decimal
            // text, the point's converted from its hexadecimal string.
            Program.AnpDocument.Database.SetXData(oId, AnpCommon.AppXDataName, "ANP_ASSEMBLY_NAME", csName);
            Program.AnpDocument.Database.SetXData(oId, AnpCommon.AppXDataName, "ANP_ASSEMBLY_LAYERNAME", csNomeLayer);

            string csGPID = oGroupId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(oId, AnpCommon.AppXDataName, "ANP_ASSEMBLY_GPID", csGPID); 

            long lPID = Convert.ToInt64(cPoint.Handle, 16);
            Program.AnpDocument.Database.SetXData(oId, AnpCommon.AppXDataName, "ANP_ASSEMBLY_PNTID", lPID.ToString());

            AnpPromptMng.ZoomToPoint(cPStart);

            return true;
        }

        /// <summary>
        /// Collects distinct values of ANP_SECTION_POLYPROJNAME from polylines on the sub-assembly
        /// layer, skipping the value POLYPROJ. The names are sorted by culture-sensitive string
        /// comparison.
        /// </summary>
        public static void GetSubAssembliyNames(out List<string> csNamesList)
        {
            csNamesList = new List<string>();

            List<DBObject> cEntitiesList;
            AnpLayerMng.GetEntitiesArrayFromLayer(AnpCommon.LayerSubAssembly, "LWPOLYLINE,POLYLINE", out cEntitiesList);

            string sXData;

            foreach (DBObject cEntity in cEntitiesList)
            {
                if (Program.AnpDocument.Database.GetXData(cEntity.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJNAME", out sXData))
                {
                    if (sXData != "POLYPROJ")
                    {
                        if (!csNamesList.Contains(sXData))
                        {
                            csNamesList.Add(sXData);
                        }
                    }
                }
            }

            csNamesList.Sort(delegate(string cNum1, string cNum2)
            {
                return cNum1.CompareTo(cNum2);
            });
        }
    }
}
