using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Text;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using System.Reflection;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;
using System.Globalization;

using Oref = System.Reflection.BindingFlags;
using Sys = System.Reflection.Assembly;
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = System.Exception;

namespace ZenriTra
{
    // Membri di AnpPromptMng che i chiamanti di ZenriTra usano e che stanno nella copia della stessa classe
    // in 008_MasterMap (src/MasterMap/AnpPromptMng.cs): selezioni, richieste di valori e disegno di base.
    public partial class AnpPromptMng
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SetFocus(IntPtr hwnd);

        /// <summary>
        /// The main window handle of the host application, for the Win32 SetFocus call.
        /// </summary>
        public static IntPtr GetAutocadWinHandle()
        {
            return Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle;
        }

        public static void SetFocusToActiveDocument()
        {
            // Moves keyboard focus to the host main window so the prompts that follow receive
            // typed input.
            SetFocus(GetAutocadWinHandle());
        }

        /// <summary>
        /// Prompts for a single pick. Returns 0 on success with cEntity set, 1 on error, and 2 on
        /// cancel or empty selection. csType is a DXF type filter; empty means any type.
        /// </summary>
        public static int SelectEntity(out Entity cEntity, string csType, string csPrompt)
        {
            cEntity = null;

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                // An existing pickfirst selection is cleared first, so the prompt never
                // auto-accepts objects that were already highlighted.
                ClearImpliedSelection();
                SetFocusToActiveDocument();

                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nSelect a single entity";
                else
                    csPrompt = "\n" + csPrompt;

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptSelectionOptions cOptionSel = new PromptSelectionOptions();
                cOptionSel.MessageForAdding = csPrompt;
                cOptionSel.SingleOnly = true;

                PromptSelectionResult cSelectionRes;
                if (!string.IsNullOrEmpty(csType))
                {
                    var filterlist = new TypedValue[1] { new TypedValue((int)DxfCode.Start, csType) };
                    SelectionFilter cFilter = new SelectionFilter(filterlist);
                    cSelectionRes = cEditor.GetSelection(cOptionSel, cFilter);
                }
                else
                {
                    cSelectionRes = cEditor.GetSelection(cOptionSel);
                }

                if (cSelectionRes.Status == PromptStatus.Error)
                    return 1; // error

                if (cSelectionRes.Status == PromptStatus.Cancel)
                    return 2; // cancel
                SelectionSet cSelection = cSelectionRes.Value;
                if (cSelection == null)
                    return 2;   //the selection is nothing                  

                Database cDatabase = Program.AnpDocument.ActiveDatabase;

                using (Transaction trans = cDatabase.TransactionManager.StartTransaction())
                {
                    try
                    {

                        ObjectId[] idArray = cSelection.GetObjectIds();
                        foreach (ObjectId id in idArray)
                        {
                            // true in the third argument opens the object even if it is erased.
                            // Only the first id is used, and the transaction is committed before
                            // returning it for reading.
                            cEntity = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                            trans.Commit();
                            return 0;
                        }
                    }
                    catch
                    {
                        return 1;
                    }
                }
            }
            return 2;
        } // bool SelectEntity(out Entity cEntity)

        /// <summary>
        /// Multi-pick version of SelectEntity with the same 0/1/2 return codes. Duplicates are not
        /// allowed, so each picked id appears once.
        /// </summary>
        public static int SelectEntities(string csType, string csPrompt, out ObjectId[] cEntitiesId)
        {
            cEntitiesId = new ObjectId[0];

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AnpUtil.AcSetFocus();

                ClearImpliedSelection();

                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nSelect a single entity";
                else
                    csPrompt = "\n" + csPrompt;

                PromptSelectionOptions cOptionSel = new PromptSelectionOptions();
                cOptionSel.MessageForAdding = csPrompt;
                cOptionSel.SingleOnly = false;
                cOptionSel.AllowDuplicates = false;

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptSelectionResult cSelectionRes;
                if (!string.IsNullOrEmpty(csType))
                {
                    var filterlist = new TypedValue[1] { new TypedValue((int)DxfCode.Start, csType) };
                    SelectionFilter cFilter = new SelectionFilter(filterlist);
                    cSelectionRes = cEditor.GetSelection(cOptionSel, cFilter);
                }
                else
                {
                    cSelectionRes = cEditor.GetSelection(cOptionSel);
                }

                if (cSelectionRes.Status == PromptStatus.Error)
                {
                    return 1; // errore
                }

                if (cSelectionRes.Status == PromptStatus.Cancel)
                {
                    return 2; // cancel
                }

                SelectionSet cSelection = cSelectionRes.Value;
                if (cSelection == null)
                    return 2;   //The selection is nothing

                try
                {
                    cEntitiesId = cSelection.GetObjectIds();
                    return 0;
                }
                catch (Exception ex)
                {
                    Editor cErrorEditor = Program.AnpDocument.ActiveEditor;
                    cErrorEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                    return 1;
                }
            }
        } // SelectEntities

        /// <summary>
        /// Rubber-band rectangle prompt from cBasePoint. Returns 0 ok, 1 error, 2 cancel, 3 when
        /// the user presses Enter with no point.
        /// </summary>
        public static int SelectCorner(string csPrompt, Autodesk.AutoCAD.Geometry.Point3d cBasePoint, out Autodesk.AutoCAD.Geometry.Point3d cPointEnd)
        {
            cPointEnd = Autodesk.AutoCAD.Geometry.Point3d.Origin;

            AnpUtil.AcSetFocus();

            if (string.IsNullOrEmpty(csPrompt))
                csPrompt = "\nA Punto: ";
            else
                csPrompt = "\n" + csPrompt;

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptCornerOptions cPrPointOpt = new PromptCornerOptions(csPrompt, cBasePoint);
                PromptPointResult cRES = cEditor.GetCorner(cPrPointOpt);

                if (cRES.Status == PromptStatus.Error)
                    return 1;//error

                if (cRES.Status == PromptStatus.Cancel)
                    return 2;//cancel

                if (cRES.Status == PromptStatus.None)
                    return 3;// none

                cPointEnd = cRES.Value;
                return 0;
            }
        }

        /// <summary>
        /// Returns 0 with the point, 1 on error or a destroyed document, 2 on cancel, and 3 on
        /// Enter with no point (AllowNone). cPoint stays at the origin on anything but 0.
        /// </summary>
        public static int SelectPoint(out Point3d cPoint, string csPrompt)
        {
            AnpUtil.AcSetFocus();

            if (string.IsNullOrEmpty(csPrompt))
                csPrompt = "\nSelect a single point";
            else
                csPrompt = "\n" + csPrompt;

            cPoint = Point3d.Origin;

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            SetFocusToActiveDocument();

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                PromptPointOptions cPrPointOpt = new PromptPointOptions(csPrompt);
                cPrPointOpt.AllowNone = true;

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptPointResult cRES = cEditor.GetPoint(cPrPointOpt);

                if (cRES.Status == PromptStatus.Error)
                {
                    return 1; // error
                }
                if (cRES.Status == PromptStatus.Cancel)
                {
                    return 2;  //cancel
                }
                if (cRES.Status == PromptStatus.None)
                {
                    return 3;  //none
                }

                cPoint = cRES.Value;
                return 0;
            }
        }

        /// <summary>
        /// Always draws a rubber-band line from cBasePoint. Return codes as in the other
        /// SelectPoint overloads.
        /// </summary>
        public static int SelectPoint(out Point3d cPoint, Point3d cBasePoint, string csPrompt)
        {
            AnpUtil.AcSetFocus();

            if (string.IsNullOrEmpty(csPrompt))
                csPrompt = "\nSelect a single point";
            else
                csPrompt = "\n" + csPrompt;

            cPoint = Point3d.Origin;

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                PromptPointOptions cPrPointOpt = new PromptPointOptions(csPrompt);
                cPrPointOpt.AllowNone = true;
                cPrPointOpt.BasePoint = cBasePoint;
                cPrPointOpt.UseBasePoint = true;

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptPointResult cRES = cEditor.GetPoint(cPrPointOpt);

                if (cRES.Status == PromptStatus.Error)
                    return 1; // error
                if (cRES.Status == PromptStatus.Cancel)
                    return 2; //cancel
                if (cRES.Status == PromptStatus.None)
                    return 3; //none

                cPoint = cRES.Value;
                return 0;
            }
        }

        /// <summary>
        /// AllowNone with a default means Enter accepts dDefaultValue. Returns 0, 1 on error, 2 on
        /// cancel. Unlike the point prompts, no newline is prepended to a caller's prompt.
        /// </summary>
        public static int GetValue(double dDefaultValue, out double cValue, string csPrompt)
        {
            cValue = 0;

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            AnpUtil.AcSetFocus();
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nInsert a value";

                PromptDoubleOptions cOption = new PromptDoubleOptions(csPrompt);
                cOption.DefaultValue = dDefaultValue;
                cOption.AllowNone = true;

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptDoubleResult cRES = cEditor.GetDouble(cOption);

                if (cRES.Status == PromptStatus.Error)
                    return 1; // error

                if (cRES.Status == PromptStatus.Cancel)
                    return 2; // cancel

                cValue = cRES.Value;
                return 0;
            }
        }

        /// <summary>
        /// Returns 0 with the typed text, 1 on error, 2 on cancel. Enter accepts csDefault.
        /// </summary>
        public static int GetText(out string cText, string csPrompt, string csDefault)
        {
            cText = "";

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            AnpUtil.AcSetFocus();

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nInsert a value";

                PromptStringOptions cOption = new PromptStringOptions(csPrompt);
                cOption.DefaultValue = csDefault;

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptResult cRES = cEditor.GetString(cOption);

                if (cRES.Status == PromptStatus.Error)
                    return 1; // error

                if (cRES.Status == PromptStatus.Cancel)
                    return 2; // cancel

                cText = cRES.StringResult;
                return 0;
            }
        }

        /// <summary>
        /// The angle comes back in radians, whatever the drawing's angle units are. Enter with
        /// nothing typed is not reported separately.
        /// </summary>
        public static int GetAngle(out double cValue, string csPrompt)
        {
            cValue = 0;

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            AnpUtil.AcSetFocus();
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nInsert a value";

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptDoubleResult cRES = cEditor.GetAngle(csPrompt);

                if (cRES.Status == PromptStatus.Error)
                    return 1; // error

                if (cRES.Status == PromptStatus.Cancel)
                    return 2; // cancel

                cValue = cRES.Value;
                return 0;
            }
        }

        /// <summary>
        /// Repeats the pick after an error, with a message, until the user picks an entity or
        /// cancels. Accepts both lightweight and heavy polylines.
        /// </summary>
        public static bool SelectPolyline(out Entity cPolyline)
        {
            while (true)
            {
                int nRc = SelectEntity(out cPolyline, "LWPOLYLINE,POLYLINE", AnpCustomResource.msgSelPolyline);
                if (nRc == 1)
                    Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFindZero);
                else if (nRc == 2)
                    return false;
                else
                    break;
            }
            return true;
        }

        /// <summary>
        /// Seleziona un'entità
        /// </summary>
        /// <param name="cEntity">entità selezionata</param>
        /// <param name="csType">tipo di entità da selezionare</param>
        /// <param name="csDescrizione"> prompt con la descrizione dell'entità da selezionare</param>
        /// <returns>false se la selezione è stata annullata</returns>
        public static bool SelectEntityM(out Entity cEntity, string csType, string csDescrizione)
        {
            while (true)
            {
                int nRc = SelectEntity(out cEntity, csType, csDescrizione);
                if (nRc == 1)
                    Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFindZero);
                else if (nRc == 2)
                    return false;
                else
                    break;
            }
            return true;
        }

        /// <summary>
        /// Same loop as SelectPolyline, but only lightweight polylines are accepted.
        /// </summary>
        public static bool SelectPolyline2d(out Entity cPolyline)
        {
            while (true)
            {
                int nRc = SelectEntity(out cPolyline, "LWPOLYLINE", AnpCustomResource.msgSelPolyline);
                if (nRc == 1)
                    Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFindZero);
                else if (nRc == 2)
                    return false;
                else
                    break;
            }
            return true;
        }

        /// <summary>
        /// Returns null with fewer than 2 points. The closing step assumes a polyline was created.
        /// </summary>
        public static Acad3DPolyline DrawPolyline3D(List<Point3d> cPoints, string csLayerName, bool bLayerIsHidden, bool bIsClosed)
        {
            Acad3DPolyline cLine = DrawPolyline3D(cPoints, csLayerName, bLayerIsHidden);
            cLine.Closed = bIsClosed;
            return cLine;
        }

        public static Acad3DPolyline DrawPolyline3D(List<Point3d> cPoints, string csLayerName, bool bLayerIsHidden)
        {
            // Fewer than two points cannot form a polyline, so null is returned.
            if (cPoints.Count < 2) return null;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                ArrayList cPointsL = new ArrayList();
                foreach (Point3d cPoint in cPoints)
                {
                    double[] cP = new double[] { cPoint.X, cPoint.Y, cPoint.Z };
                    cPointsL.Add(cP);
                }
                return DrawPolyline3D(cPointsL, csLayerName, bLayerIsHidden);
            }
        }

        public static Acad3DPolyline DrawPolyline3D(List<Point3d> cPoints, string csLayerName, bool bLayerIsHidden, short nColorIndex)
        {
            if (cPoints.Count < 2) return null;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                ArrayList cPointsL = new ArrayList();
                foreach (Point3d cPoint in cPoints)
                {
                    double[] cP = new double[] { cPoint.X, cPoint.Y, cPoint.Z };
                    cPointsL.Add(cP);
                }
                Acad3DPolyline lineA = DrawPolyline3D(cPointsL, csLayerName, bLayerIsHidden);
                lineA.color = (ACAD_COLOR)nColorIndex;

                return lineA;
            }
        }

        /// <summary>
        /// Each ArrayList item must be a double[3]. An item with a different length shifts every
        /// coordinate after it, or overruns the flat array.
        /// </summary>
        public static Acad3DPolyline DrawPolyline3D(ArrayList cPointsLine, string csLayerName, bool bLayerIsHidden)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            if (cPointsLine.Count < 2)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                // Flattened as x0,y0,z0,x1,…, the layout the COM Add3DPoly expects. For example, 4
                // vertices give 12 doubles.
                double[] points = new double[(cPointsLine.Count) * 3];
                int i = 0;
                foreach (double[] value in cPointsLine)
                {
                    foreach (double d in value)
                    {
                        points[i] = d;
                        i++;
                    }
                }

                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                Acad3DPolyline line = acDataBase.ModelSpace.Add3DPoly(points);

                if (!String.IsNullOrEmpty(csLayerName))
                    line.Layer = csLayerName;

                return line;
            }
        }

        /// <summary>
        /// Builds a simple 3D polyline in the caller's transaction and block table record. The
        /// caller commits. An error is shown in a dialog and on the command line.
        /// </summary>
        public static bool InsertPolyline(List<Point3d> cPointsList, bool bClosed, string csLayer, Database cCurDB, BlockTableRecord btr, out ObjectId cBlockRefId)
        {
            cBlockRefId = ObjectId.Null;

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            try
            {
                Point3dCollection cPoint3dCollection = new Point3dCollection(cPointsList.ToArray());

                Polyline3d poly3d = new Polyline3d(Poly3dType.SimplePoly, cPoint3dCollection, bClosed);

                if (!String.IsNullOrEmpty(csLayer))
                    poly3d.Layer = csLayer;

                btr.AppendEntity(poly3d);
                cCurDB.TransactionManager.AddNewlyCreatedDBObject(poly3d, true);

                cBlockRefId = poly3d.ObjectId;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each array must hold X, Y and Z. Errors are written to the command line, and the line is
        /// not returned.
        /// </summary>
        public static void DrawLine(double[] cPoint1, double[] cPoint2)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return;

            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                    AcadLine line = acDataBase.ModelSpace.AddLine(cPoint1, cPoint2);
                    // ByLayer makes the line follow its layer's linetype.
                    line.Linetype = "ByLayer";
                }
            }
            catch (Exception ex)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage(ex.Message);
            }
        }

        public static AcadLine DrawLine(Point3d cPointStart, Point3d cPointEnd, string csLayerName)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            try
            {
                double[] start = new double[] { cPointStart.X, cPointStart.Y, cPointStart.Z };
                double[] end = new double[] { cPointEnd.X, cPointEnd.Y, cPointEnd.Z };


                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                    AcadLine line = acDataBase.ModelSpace.AddLine(start, end);
                    line.Linetype = "ByLayer";
                    if (!String.IsNullOrEmpty(csLayerName))
                    {
                        line.Layer = csLayerName;
                    }

                    return line;
                }
            }
            catch (Exception ex)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage(ex.Message);
                return null;
            }
        }

        public static AcadLine DrawLine(Point3d cPointStart, Point3d cPointEnd, string csLayerName, short nColorIndex)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            // Nothing is drawn on a locked current layer, because the COM add would fail there.
            if (AnpLayerMng.IsCurrentLayerLocked())
                return null;

            try
            {
                double[] start = new double[] { cPointStart.X, cPointStart.Y, cPointStart.Z };
                double[] end = new double[] { cPointEnd.X, cPointEnd.Y, cPointEnd.Z };

                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                    AcadLine line = acDataBase.ModelSpace.AddLine(start, end);
                    line.Linetype = "ByLayer";
                    if (!String.IsNullOrEmpty(csLayerName))
                    {
                        ObjectId nId;
                        // Makes sure the named layer exists before it is assigned. Assigning a
                        // missing layer throws.
                        AnpLayerMng.Create(csLayerName, true, null, false, out nId);
                        line.Layer = csLayerName;
                    }

                    line.color = (ACAD_COLOR)nColorIndex;

                    return line;
                }
            }
            catch (Exception ex)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage(ex.Message);
                return null;
            }
        }

        public static void DrawLine(string csCurLayer, double[] cPoint1, double[] cPoint2)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return;

            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                    AcadLine line = acDataBase.ModelSpace.AddLine(cPoint1, cPoint2);
                    line.Linetype = "ByLayer";
                    if (!String.IsNullOrEmpty(csCurLayer)) line.Layer = csCurLayer;
                }
            }
            catch (Exception ex)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Managed table placed in the caller's transaction and block table record. The caller
        /// commits.
        /// </summary>
        public static Table InsertTable(Point3d cPointStart, string csLayerName, int numRows, int numCols, double nRowH, double nRowsW, BlockTableRecord btr, Database cCurDB)
        {

            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            try
            {
                Table acTbl = new Table();
                acTbl.InsertColumns(0, nRowsW, numCols);
                acTbl.InsertRows(0, nRowH, numRows);

                acTbl.Position = cPointStart;
                if (!String.IsNullOrEmpty(csLayerName))
                    acTbl.Layer = csLayerName;

                btr.AppendEntity(acTbl);
                cCurDB.TransactionManager.AddNewlyCreatedDBObject(acTbl, true);
                return acTbl;

            }
            catch (Exception ex)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage(ex.Message);
                return null;
            }
        }

        public static AcadPoint DrawPoint(Point3d cPoint)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadPoint oPoint = acDataBase.ModelSpace.AddPoint(new double[] { cPoint.X, cPoint.Y, cPoint.Z });
                return oPoint;
            }
        }

        public static AcadPoint DrawPoint(Point3d cPoint, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadPoint oPoint = acDataBase.ModelSpace.AddPoint(new double[] { cPoint.X, cPoint.Y, cPoint.Z });
                if (!String.IsNullOrEmpty(csLayer)) oPoint.Layer = csLayer;
                return oPoint;
            }
        }

        /// <summary>
        /// cPoint is created before any check, so it is non-null even when false is returned.
        /// </summary>
        public static bool InsertPoint(Point3d cPointIn, string csLayer, Database cCurDB, BlockTableRecord btr, out DBPoint cPoint)
        {

            cPoint = new DBPoint(cPointIn);

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            try
            {
                if (!String.IsNullOrEmpty(csLayer)) cPoint.Layer = csLayer;
                btr.AppendEntity(cPoint);
                cCurDB.TransactionManager.AddNewlyCreatedDBObject(cPoint, true);
            }
            catch (Exception ex)
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// The text must not belong to a database yet. The caller commits.
        /// </summary>
        public static bool InsertText(Database cCurDB, BlockTableRecord btr, ref DBText cText)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            try
            {
                btr.AppendEntity(cText);
                cCurDB.TransactionManager.AddNewlyCreatedDBObject(cText, true);
            }
            catch (Exception ex)
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
            return true;
        }
    }
}
