using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using ZenriTra.Properties;
using Colors = Autodesk.AutoCAD.Colors;

namespace ZenriTra
{
    class AnpProgressiveMng
    {
        /// <summary>
        /// Marks each whole multiple of the typed interval, starting one interval in rather than at
        /// zero, and returns true once the next multiple passes the curve length. For example, a
        /// length of 25 and an interval of 10 give marks at 10 and 20, and then 30 ends the loop. A
        /// mark at exactly the length is still drawn, because only Length &lt; dDist stops the
        /// loop.
        /// </summary>
        public static bool DrawProgressiveAtIntervallo(Entity cEntity, string csLayerProgr, double dHeightText)
        {
            Polyline3d csPol3d = cEntity as Polyline3d;
            double dDist = 0;

            double dInterval = 0;
            // A prompt return value above 1 aborts; the default offered is 10.
            if (AnpPromptMng.GetValue(10, out dInterval, AnpCustomResource.msgInsertInterval) > 1) return false;
            // A zero or negative interval would never move dDist past the length, so it is
            // refused.
            if (dInterval <= 0) return false;

            while (true)
            {
                dDist += dInterval;
                // The type is tested on every pass, and each supported branch ends in continue, so
                // only the length check or an unsupported type leaves the loop.
                csPol3d = cEntity as Polyline3d;

                if (csPol3d != null)
                {
                    if (csPol3d.Length < dDist)
                        return true;

                    // A failing point or perpendicular lookup prints a message and moves on to the
                    // next interval instead of stopping.
                    try
                    {
                        Point3d p = csPol3d.GetPointAtDist(dDist);
                        Point3d pAx;
                        Autodesk.AutoCAD.Geometry.Vector3d v = AnpPolylineMng.GetPerpAt(csPol3d, p, out pAx);
                        AnpUtil.DrawProgressivaEx(p, v, dDist, csLayerProgr, false, dHeightText);
                    }
                    catch
                    {
                        Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgDistErr);
                    }
                    continue;
                }

                Polyline csPol = cEntity as Polyline;
                if (csPol != null)
                {
                    if (csPol.Length < dDist)
                        return true;

                    try
                    {
                        Point3d p = csPol.GetPointAtDist(dDist);
                        Point3d pAx;
                        Autodesk.AutoCAD.Geometry.Vector3d v = AnpPolylineMng.GetPerpAt(csPol, p, out pAx);
                        AnpUtil.DrawProgressivaEx(p, v, dDist, csLayerProgr, false, dHeightText);
                    }
                    catch
                    {
                        Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgDistErr);
                    }
                    continue;
                }

                Polyline2d csPol2d = cEntity as Polyline2d;
                if (csPol2d != null)
                {
                    if (csPol2d.Length < dDist)
                        return true;

                    try
                    {
                        Point3d p = csPol2d.GetPointAtDist(dDist);
                        Point3d pAx;
                        Autodesk.AutoCAD.Geometry.Vector3d v = AnpPolylineMng.GetPerpAt(csPol2d, p, out pAx);
                        AnpUtil.DrawProgressivaEx(p, v, dDist, csLayerProgr, false, dHeightText);
                    }
                    catch
                    {
                        Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgDistErr);
                    }
                    continue;
                }

                // Reached only when the entity is none of the three polyline types.
                Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgErrObjectSel);
                return false;
            }
        }

        /// <summary>
        /// Keeps prompting for distances and marks each one until the prompt returns above 1. Both
        /// exits return false, so this method never returns true.
        /// </summary>
        public static bool DrawProgressivaAtDistance(Entity cEntity, string csLayerProgr, double dHeightText)
        {
            Polyline3d csPol3d = cEntity as Polyline3d;
            // A 3D polyline is swapped for the result of GetPoly3dNoElevation before any distance
            // is read, so all distances are measured on that curve.
            if (csPol3d != null)
                cEntity = AnpPolylineMng.GetPoly3dNoElevation( csPol3d);
            
             while (true)
            {
                double dDist = 0;
                if (AnpPromptMng.GetValue(0, out dDist, AnpCustomResource.msgInsValue) > 1) return false;

                csPol3d = cEntity as Polyline3d;
                if (csPol3d != null)
                {
                    try
                    {
                         // A distance outside the curve makes GetPointAtDist throw; the message is
                         // shown and the next distance is asked for.
                         AnpUtil.DrawProgressiva(csPol3d.GetPointAtDist(dDist), dDist, csLayerProgr, true, dHeightText);
                    }
                    catch
                    {
                        Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgDistErr);
                    }
                    continue;
                }

                Polyline csPol = cEntity as Polyline;
                if (csPol != null)
                {
                    try
                    {
                        AnpUtil.DrawProgressiva(csPol.GetPointAtDist(dDist), dDist, csLayerProgr, true, dHeightText);
                    }
                    catch
                    {
                        Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgDistErr);
                    }
                    continue;
                }

                Polyline2d csPol2d = cEntity as Polyline2d;
                if (csPol2d != null)
                {
                    try
                    {
                        AnpUtil.DrawProgressiva(csPol2d.GetPointAtDist(dDist), dDist, csLayerProgr, true, dHeightText);
                    }
                    catch
                    {
                        Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgDistErr);
                    }
                    continue;
                }

                Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgErrObjectSel);
                return false;
            }
        }

        /// <summary>
        /// The entity's points are turned into a new Polyline once, before any pick. For each
        /// picked point, GetPerpAt returns the direction and the foot point on that polyline, and
        /// the mark carries the distance along it to the foot point. A cancelled pick returns
        /// false, which is the only exit.
        /// </summary>
        public static bool DrawProgressivaAtPoint(Entity cEntity, string csLayerProgr, double dHeightText)
        {
            Polyline csPol = AnpPolylineMng.GetPolyline( AnpPolylineMng.GetPoints3DNoElevation( AnpPolylineMng.GetPoints3DFromPolyline(cEntity.ObjectId)));
            
            while (true)
            {
                Point3d p;
                if (AnpPromptMng.SelectPoint(out p, "\n" +  AnpCustomResource.msgSelPoint) != 0) return false;

                try
                {
                    // Any failure in finding the foot point or its distance prints a message, and
                    // the next point is asked for.
                    Autodesk.AutoCAD.Geometry.Vector3d v = AnpPolylineMng.GetPerpAt(csPol, p, out Point3d pint);
                    double dDist = csPol.GetDistAtPoint(pint);
                    AnpUtil.DrawProgressivaEx(pint, v, dDist, csLayerProgr, false, dHeightText);
                }
                catch
                {
                    Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFindZero);
                }
            }
        }

        /// <summary>
        /// Returns false on a non-drawable current layer or a cancelled prompt; otherwise it
        /// returns whatever the chosen drawing method returns.
        /// </summary>
        public static bool DrawProgressivaPolilinea()
        {
            if (!AnpPromptMng.IsCurrentLayerDrawable())
                return false;

            ObjectId cLayerProgr;
            string csLayerProgr = AnpCommon.LayerProgressive;
            AnpLayerMng.Create(csLayerProgr, true, null, false, out cLayerProgr);

            int nRet;
            string csOpt = "";
           do
            {
                nRet = AnpPromptMng.GetText(out csOpt, AnpCustomResource.msgSelOptions, "P");
                if (nRet > 0) return false;
            } while (csOpt.ToUpper() != "P" && csOpt.ToUpper() != "D" && csOpt.ToUpper() != "I");

            Entity cEntity;
             // A return of 1 prints a message and repeats the selection; 2 aborts after the loop,
             // and any other value continues with the selected entity.
             while(true)
            {           
            nRet = AnpPromptMng.SelectEntity(out cEntity, "LWPOLYLINE,POLYLINE",  AnpCustomResource.msgSelPolyline, "");
            if (nRet != 1) break;
                Program.AnpDocument.ActiveEditor.WriteMessage( AnpCustomResource.msgFindZero);
            }
            if (nRet == 2) return false;

            double  dHeight;
            // The stored height is offered as the default, and the answer is saved so the next run
            // offers it again.
            AnpPromptMng.GetValue(Settings.Default.g_nTextHeightProgressive, out dHeight, AnpCustomResource.msgInsertHText);

            Settings.Default.g_nTextHeightProgressive = dHeight;
            Settings.Default.Save();

            // The option loop admits only P, D or I, so the final fall-through handles I.
            if (csOpt.ToUpper() == "D") return AnpProgressiveMng.DrawProgressivaAtDistance(cEntity, csLayerProgr, dHeight);
            if (csOpt.ToUpper() == "P") return AnpProgressiveMng.DrawProgressivaAtPoint(cEntity, csLayerProgr, dHeight);
            return AnpProgressiveMng.DrawProgressiveAtIntervallo(cEntity, csLayerProgr, dHeight);
        }

        /// <summary>
        /// After confirmation, collects lines, circles, texts, lightweight polylines and points on
        /// the layer. Only those tagged with ANP_PROGRESSIVE xdata are deleted, so other drawing on
        /// the same layer is kept.
        /// </summary>
        internal static void DeleteProgressive()
        {
            if (MessageBox.Show(AnpCustomResource.msgSureDelProgr, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No)
                return;

            ObjectId[] ids;
            // When the lookup reports failure, nothing is deleted.
            if (!AnpLayerMng.GetEntIdArrayFromLayer(AnpCommon.LayerProgressive, "LINE,CIRCLE,TEXT,LWPOLYLINE,POINT", out ids))
                return;

            foreach (ObjectId id in ids)
            {
                string cs;
                bool brez = Program.AnpDocument.Database.GetXData(id, AnpCommon.AppXDataName, "ANP_PROGRESSIVE", out cs);

                if (!brez) continue;

                AnpPromptMng.DeleteEntity(id);
            }
        }
    }

}
