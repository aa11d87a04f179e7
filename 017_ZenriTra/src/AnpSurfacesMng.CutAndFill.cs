/*
 * Computes cut and fill volumes between a terrain model and a project model, draws the cut and
 * fill areas, and stores the results as extended data on a block. Both public methods follow the
 * same path. Each model is turned into a volume context and passed on through AnpPromptMng,
 * Fade25DNet computes the volume, and then areas, totals and cut/fill triangles are read back from
 * that library's state. The plain pair opens and ends its own transaction for drawing, while the
 * Tr pair works inside the transaction held by AnpTransactionMng. The drawing helpers read
 * triangles left by CFCalcVolume, so they only have data after that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenriTra.Class.Spianamenti;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using ZenriTra.Class;
using Fade25DNet;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
namespace ZenriTra
{
    /// <summary>
    /// Classe per la gestione delle superfici
    /// </summary>
    internal partial class AnpSurfacesMng
    {
        /// <summary>
        /// Funzione che calcola lo sterro e il riporto
        /// </summary>
        public AnpCommon.Status VolumeCutAndFill(CutAndFillContext cContex)
        {
            AnpCommon.Status s;
            try
            {
                // CFCreate runs before the input check, so it is called even when the method then
                // returns InvalidInput.
                Fade25DNet.Fade25DNet.CFCreate();
                // Both models are required. A null context or a null model returns InvalidInput at
                // once, without throwing and before anything is converted or drawn.
                if (cContex == null || cContex.Model == null || cContex.ModelProjet == null)
                {
                    Error = "Invalid input";
                    s = AnpCommon.Status.InvalidInput;
                    return s;
                }

                //Creazione aree sterro e riporto
                if (AnpFacesMng.TrasformFaces3dInPolyFaceMesh(cContex.Model, out VolumeContext cVContex, cContex.BorderId) != AnpCommon.Status.Ok)
                    throw new Exception("Error on create volume context");
                // The terrain model and the project model are each converted into their own
                // VolumeContext, and both receive the same BorderId. A non-Ok status from either
                // becomes an exception and so ends in Status.Error.
                if (AnpFacesMng.TrasformFaces3dInPolyFaceMesh(cContex.ModelProjet, out VolumeContext cPrjContex, cContex.BorderId) != AnpCommon.Status.Ok)
                    throw new Exception("Error on create volume project context");

                // The terrain context goes through CreateVolumeContext and the project context
                // through CreateProjectVolumeContext. Both must return Ok before CFCalcVolume is
                // reached.
                if (AnpPromptMng.CreateVolumeContext(cVContex) != AnpCommon.Status.Ok)
                    throw new Exception("Error on create volume context");
                if (AnpPromptMng.CreateProjectVolumeContext(cPrjContex) != AnpCommon.Status.Ok)
                    throw new Exception("Error on create volume project context");

                //chiamata calcolo volume
                Program.ProgressBarChanged(Properties.AnpCustomResource.msgCalcVol, true, 1);
                // DetailFileName is passed to the calculation and is later saved as
                // ANP_VOLUME_DETAILS_FILENAME. Any result other than SUCCESS skips everything
                // below, so no areas, hatches or XData are written.
                if (Fade25DNet.Fade25DNet.CFCalcVolume(cContex.DetailFileName) != Fade25DNet.Status.SUCCESS)
                    throw new Exception("Error on calculate volume");

                Program.ProgressBarChanged(Properties.AnpCustomResource.msgCalcVol, false, 1);

                //calcolo area 2D
                cContex.Area2D = Fade25DNet.Fade25DNet.CFGetArea2D();

                //calcolo le aree 2D di base e di progetto
                cContex.TerrainArea2D = Fade25DNet.Fade25DNet.CFGetBeforeArea2D();
                // These three areas are read from the library's state after the calculation, not
                // computed here. They are stored later under the AREA2D, TERRAIN_AREA2D and
                // PROJECT_AREA2D keys.
                cContex.ProjectArea2D = Fade25DNet.Fade25DNet.CFGetAfterArea2D();

                //recupero riporto e sterro
                double totPositive = 0;
                double totNegative = 0;
                List<CFTriangleDetailRow> triangles;
                // The cut and fill totals come from CPVReportMng, which is given the volume name
                // and the NumTriangle flag.
                CPVReportMng.CFTrianglesDetailsTr(cContex.VolName, out totPositive, out totNegative, out triangles, cContex.NumTriangle);
                
                // The totals are stored as magnitudes: the positive total becomes VolScavo and the
                // negative one becomes VolRiporto. For example, totPositive 125.4 and totNegative
                // -80.2 give VolScavo 125.4 and VolRiporto 80.2.
                cContex.VolScavo = Math.Abs(totPositive);
                cContex.VolRiporto = Math.Abs(totNegative);
                Program.AnpProgressBar.SetProgressBarPrincValue(3);
               
                //disegna areea sterro e riporto
                if (cContex.DrawHatch)
                {
                    // The progress message is opened and closed back to back before drawing
                    // starts, so it does not stay up while the hatches are drawn.
                    Program.ProgressBarChanged(Properties.AnpCustomResource.msgDisAreeSterroRip, true, 1);
                    Program.ProgressBarChanged(Properties.AnpCustomResource.msgDisAreeSterroRip, false, 1);
                    // The layer prefix is the upper-cased volume name, so "lotto1" draws on
                    // LOTTO1_STERRO and LOTTO1_RIPORTO. The returned status is not checked: a
                    // drawing failure only sets LastError, and the XData below is still written.
                    DrawAreeSterroERiporto2D(cContex.VolName.ToUpper(), cContex);
                }



                // A new block is created when the context has no usable object, meaning a null id,
                // an erased object or an invalid id. A valid existing id is reused, so running
                // again writes the XData onto the same block.
                if (ObjectId.Null == cContex.ObjectId || cContex.ObjectId.IsErased == true || cContex.ObjectId.IsValid == false)
                {
                    // The random suffix lies in 0 to 9999999 and is appended to the block name.
                    // For VolName "lotto1" and x = 4821 the name is ANP_VOLUME_LOTTO1_4821.
                    int x = new Random().Next(10000000);
                    ObjectId objId = ObjectId.Null;
                    long id;
                    AnpBlockMng.CreateBlock("ANP_VOLUME_" + cContex.VolName.ToUpper() + "_" + x, out objId, out id);
                    cContex.ObjectId = objId;
                }

                //Salva XData
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_TAG", cContex.Type.ToString());
                // Every value is written as a string under AnpCommon.AppXDataName, one call per
                // key. The target is cContex.ObjectId, which is why the block is created before
                // this point.
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_NAME", cContex.VolName);
                // POLYID, PASSOX, PASSOY and the later PRINTRPT and ISHORIZ keys get fixed values
                // in this cut and fill path, not values from the context.
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_POLYID", string.Empty);
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOX", "0");
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOY", "0");
                // The models are stored by Handle as text. A handle, unlike an ObjectId, stays the
                // same across drawing sessions, so these strings can identify the models after the
                // drawing is reopened.
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_MODELHANDLE", cContex.Model.Handle.ToString());

                if (cContex.ModelProjet != null)
                    Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_MODELPROJHANDLE", cContex.ModelProjet.Handle.ToString());

                // Boolean options are stored as "1" or "0". DrawHatch and NumTriangle are the only
                // context flags saved this way.
                if (cContex.DrawHatch)
                    Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWAREE", "1");
                else
                    Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWAREE", "0");

                if (cContex.NumTriangle == true)
                    Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWTRIANGLES", "1");
                else
                    Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWTRIANGLES", "0");

                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PRINTRPT", "0");
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_ISHORIZ", "0");
                // Numbers are written with double.ToString(), which formats with the current
                // culture. A machine using a comma as decimal separator stores 80,2 instead of
                // 80.2, so code reading these keys must parse them with the same culture.
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_QUOTABASE", cContex.QuotaHoriz.ToString());
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_RIPORTO", cContex.VolRiporto.ToString());
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_SCAVO", cContex.VolScavo.ToString());
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_AREA2D", cContex.Area2D.ToString());
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_TERRAIN_AREA2D", cContex.TerrainArea2D.ToString());
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PROJECT_AREA2D", cContex.ProjectArea2D.ToString());
                // The detail file name is saved exactly as it was passed to CFCalcVolume.
                Program.AnpDocument.Database.SetXData(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DETAILS_FILENAME", cContex.DetailFileName);

              

                ///Finish
                s = AnpCommon.Status.Ok;
            }
            catch (Exception excp)
            {
                // Every exception from the steps above ends here, including those thrown for
                // non-Ok statuses. Only the message is kept, in Error, and the status becomes
                // Error.
                Error = excp.Message;
                s = AnpCommon.Status.Error;
            }

            return s;
        }

        /// <summary>
        /// Funzione che calcola lo sterro e il riporto all'interno della transazione corrente
        /// </summary>
        public AnpCommon.Status VolumeCutAndFillTr(CutAndFillContext cContex)
        {
            AnpCommon.Status s;
            try
            {
                // Same flow as VolumeCutAndFill, but block creation, drawing and XData all go
                // through the Tr helpers and the transaction held by AnpTransactionMng. The caller
                // must open that transaction first and end it afterwards.
                Fade25DNet.Fade25DNet.CFCreate();
                if (cContex == null || cContex.Model == null || cContex.ModelProjet == null)
                {
                    Error = "Invalid input";
                    s = AnpCommon.Status.InvalidInput;
                    return s;
                }

                //Creazione aree sterro e riporto
                if (AnpFacesMng.TrasformFaces3dInPolyFaceMeshTr(cContex.Model, out VolumeContext cVContex) != AnpCommon.Status.Ok)
                    throw new Exception("Error on create volume context");
                // The Tr conversion is called without a BorderId for both models.
                if (AnpFacesMng.TrasformFaces3dInPolyFaceMeshTr(cContex.ModelProjet, out VolumeContext cPrjContex) != AnpCommon.Status.Ok)
                    throw new Exception("Error on create volume project context");

                // The statuses of these two calls are not checked, so a non-Ok result here does
                // not stop the run. Only exceptions reach the catch block.
                AnpPromptMng.CreateVolumeContext(cVContex);
                AnpPromptMng.CreateProjectVolumeContext(cPrjContex);

                //chiamata calcolo volume
                Program.ProgressBarChanged(Properties.AnpCustomResource.msgCalcVol, true, 1);
                // As in the plain version, any status other than SUCCESS ends the run with
                // Status.Error before areas, hatches or XData are produced.
                if (Fade25DNet.Fade25DNet.CFCalcVolume(cContex.DetailFileName) != Fade25DNet.Status.SUCCESS)
                    throw new Exception("Error on calculate volume");

                Program.ProgressBarChanged(Properties.AnpCustomResource.msgCalcVol, false, 1);

                //calcolo area 2D
                cContex.Area2D = Fade25DNet.Fade25DNet.CFGetArea2D();

                //calcolo le aree 2D di base e di progetto
                cContex.TerrainArea2D = Fade25DNet.Fade25DNet.CFGetBeforeArea2D();
                cContex.ProjectArea2D = Fade25DNet.Fade25DNet.CFGetAfterArea2D();

                //recupero riporto e sterro
                double totPositive = 0;
                double totNegative = 0;
                List<CFTriangleDetailRow> triangles;
                // The totals come from the same CPVReportMng call as in the plain version, and the
                // sign rule for VolScavo and VolRiporto below is the same.
                CPVReportMng.CFTrianglesDetailsTr(cContex.VolName, out totPositive, out totNegative, out triangles, cContex.NumTriangle);

                cContex.VolScavo = Math.Abs(totPositive);
                cContex.VolRiporto = Math.Abs(totNegative);
                Program.AnpProgressBar.SetProgressBarPrincValue(3);

                //disegna areea sterro e riporto
                if (cContex.DrawHatch)
                {
                    Program.ProgressBarChanged(Properties.AnpCustomResource.msgDisAreeSterroRip, true, 1);
                    Program.ProgressBarChanged(Properties.AnpCustomResource.msgDisAreeSterroRip, false, 1);
                    // Drawing runs inside the caller's transaction. If it fails, only LastError
                    // records the error, nothing is rolled back here, and the run continues to the
                    // XData.
                    DrawAreeSterroERiporto2DTr(cContex.VolName.ToUpper(), cContex);
                }

                // The reuse-or-create rule matches the plain version, but CreateBlockTr adds the
                // block within the current transaction.
                if (ObjectId.Null == cContex.ObjectId || cContex.ObjectId.IsErased == true || cContex.ObjectId.IsValid == false)
                {
                    int x = new Random().Next(10000000);
                    ObjectId objId = ObjectId.Null;
                    long id;
                    AnpBlockMng.CreateBlockTr("ANP_VOLUME_" + cContex.VolName.ToUpper() + "_" + x, out objId, out id);
                    cContex.ObjectId = objId;
                }

                //Salva XData
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_TAG", cContex.Type.ToString());
                // The keys and values match VolumeCutAndFill one for one; only SetXDataTransaction
                // replaces SetXData. Keep both lists in step when one changes.
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_NAME", cContex.VolName);
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_POLYID", string.Empty);
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOX", "0");
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOY", "0");
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_MODELHANDLE", cContex.Model.Handle.ToString());

                if (cContex.ModelProjet != null)
                    Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_MODELPROJHANDLE", cContex.ModelProjet.Handle.ToString());

                if (cContex.DrawHatch)
                    Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWAREE", "1");
                else
                    Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWAREE", "0");

                if (cContex.NumTriangle == true)
                    Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWTRIANGLES", "1");
                else
                    Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWTRIANGLES", "0");

                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PRINTRPT", "0");
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_ISHORIZ", "0");
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_QUOTABASE", cContex.QuotaHoriz.ToString());
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_RIPORTO", cContex.VolRiporto.ToString());
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_SCAVO", cContex.VolScavo.ToString());
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_AREA2D", cContex.Area2D.ToString());
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_TERRAIN_AREA2D", cContex.TerrainArea2D.ToString());
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PROJECT_AREA2D", cContex.ProjectArea2D.ToString());
                Program.AnpDocument.Database.SetXDataTransaction(cContex.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DETAILS_FILENAME", cContex.DetailFileName);

                ///Finish
                s = AnpCommon.Status.Ok;
            }
            catch (Exception excp)
            {
                // Only Error is set here. The caller's transaction is left open, so objects added
                // before the exception remain in it until the caller ends it.
                Error = excp.Message;
                s = AnpCommon.Status.Error;
            }

            return s;
        }

        /// <summary>
        /// Disegna e numera i triangoli del volume
        /// </summary>
        private AnpCommon.Status DrawNumberTriangle(string csVolumeName)
        {
            try
            {
                Matrix3d ucsToWcs, wcsToUcs;
                // ucsToWcs places every face and label, which are built as UCS points from the
                // flattened triangle coordinates.
                AnpUtil.GetViewPortMatrix(out ucsToWcs, out wcsToUcs);

                //creo i layer
                ObjectId LrTestiId;
                string lTestiName = csVolumeName;
                // Layer names come from the upper-cased volume name: "lotto1" gives LOTTO1_TESTI
                // for the numbers and LOTTO1_TR for the faces. Clear is called on each layer right
                // after Create.
                lTestiName = string.Concat(lTestiName.ToUpper(), "_TESTI");
                AnpLayerMng.Create(lTestiName, out LrTestiId);
                AnpLayerMng.Clear(lTestiName, true);

                ObjectId LrTrId;
                string lTrName = csVolumeName;
                lTrName = string.Concat(lTrName.ToUpper(), "_TR");
                AnpLayerMng.Create(lTrName, out LrTrId);
                AnpLayerMng.Clear(lTrName, true);

                //recupero i triangoli
                List<CFTriangleDetailRow> triangles;
                double totPositive, totNegative;
                // This reads the triangles with CFTrianglesDetails, not the Tr variant, and passes
                // false where the volume methods pass NumTriangle.
                CPVReportMng.CFTrianglesDetails(csVolumeName, out totPositive, out totNegative, out triangles, false);

                Point3d V1, V2, V3, P1, P2, P3, textPos;
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                // The document is locked and a transaction is opened around the whole loop. Block
                // table and model space are opened for write inside it, and Commit is reached only
                // after every triangle has been drawn.
                using (DocumentLock docLock = doc.LockDocument())
                {
                    using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                    {
                        using (BlockTable bt = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForWrite))
                        {
                            using (BlockTableRecord btr = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite))
                            {
                                // Numbers start at 1 and follow the order of the triangle list, so
                                // triangle i is labelled i + 1.
                                int number = 1;
                                //per ogni triangolo
                                for (int i = 0; i < triangles.Count; i++)
                                {
                                    CFTriangleDetailRow row = triangles[i];
                                    V1 = row.V1;
                                    V2 = row.V2;
                                    V3 = row.V3;
                                    // Each vertex is flattened to z = 0, so faces and labels lie
                                    // in one plane whatever the triangle heights. The face is then
                                    // drawn with P1 repeated as its fourth corner, which turns the
                                    // three points into a four-corner face.
                                    P1 = new Point3d(V1.X, V1.Y, 0);
                                    P2 = new Point3d(V2.X, V2.Y, 0);
                                    P3 = new Point3d(V3.X, V3.Y, 0);

                                    //disegna la faccia
                                    AnpPromptMng.DrawFace(lTrName, P1.TransformBy(ucsToWcs), P2.TransformBy(ucsToWcs), P3.TransformBy(ucsToWcs), P1.TransformBy(ucsToWcs));

                                    //scrive il numero nel baricentro
                                    textPos = AnpUtil.GetBaricentro(P1, P2, P3);
                                    // The label is shifted 0.3 left and 0.3 down from the point
                                    // returned by GetBaricentro and drawn with a size argument of
                                    // 0.7. A barycentre at (10, 5) puts the text at (9.7, 4.7)
                                    // before the UCS to WCS transform.
                                    textPos = new Point3d(textPos.X - 0.3, textPos.Y - 0.3, 0);
                                    AnpPromptMng.DrawText(number.ToString(), textPos.TransformBy(ucsToWcs), 0.7, lTestiName);
                                    number++;
                                }
                            }
                        }
                        tr.Commit();
                    }
                }

                return AnpCommon.Status.Ok;
            }
            catch (Exception)
            {
                // Any exception returns Error without recording a message, and the transaction is
                // disposed without Commit.
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Disegna le aree di sterro e riporto
        /// </summary>
        private AnpCommon.Status DrawAreeSterroERiporto2D(string csLayer, CutAndFillContext cContex)
        {
            try
            {

                // This method opens its own transaction through AnpTransactionMng. StopTransaction
                // ends it on success and RollbackTransaction ends it on any exception; the Tr
                // variant relies on the caller's transaction instead.
                AnpTransactionMng.StartTransaction();

                //creo i layer
                ObjectId LrSterroId;
                Color cSterroColor = Color.FromColorIndex(ColorMethod.ByLayer, AnpCommon.ColorSterroIndex);
                // Layer names append _STERRO and _RIPORTO to csLayer, which callers pass
                // upper-cased. Each layer gets its colour index from AnpCommon, and ClearTr is
                // called on it before the new hatches are drawn.
                string lSterroName = csLayer + "_STERRO";
                AnpLayerMng.CreateLayerTr(lSterroName, cSterroColor.ColorIndex, out LrSterroId);
                AnpLayerMng.ClearTr(lSterroName, true);

                ObjectId LrRiportoId;
                string lRiportoName = csLayer + "_RIPORTO";
                Color cRiportoColor = Color.FromColorIndex(ColorMethod.ByLayer, AnpCommon.ColorRiportoIndex);
                AnpLayerMng.CreateLayerTr(lRiportoName, cRiportoColor.ColorIndex, out LrRiportoId);
                AnpLayerMng.ClearTr(lRiportoName, true);

                //disegna le aree di sterro
                int TrCtSterro = Fade25DNet.Fade25DNet.CFGetCutTrianglesCount();
                // The counts and vertices come from the state left by the last CFCalcVolume, so
                // this must run after that call. With zero triangles of one kind, that loop is
                // skipped and nothing is drawn on its layer.
                int TrCtRiporto = Fade25DNet.Fade25DNet.CFGetFillTrianglesCount();

                Point3d Vertex1, Vertex2, Vertex3;
                // x, y and z are shared ref buffers refilled by each vertex call. z is discarded,
                // so the areas are drawn flat at elevation 0.
                double x = 0.0; double y = 0.0; double z = 0.0;

                //per ogni triangolo 
                for (Int32 i = 0; i < TrCtSterro; i++)
                {
                    //recupero i tre vertici del triangolo
                    Fade25DNet.Fade25DNet.CFGetVtxCutTriangleAt(i, 0, ref x, ref y, ref z);
                    // Vertex indices 0, 1 and 2 of triangle i give its three corners in the order
                    // the library returns them.
                    Vertex1 = new Point3d(x, y, 0);

                    Fade25DNet.Fade25DNet.CFGetVtxCutTriangleAt(i, 1, ref x, ref y, ref z);
                    Vertex2 = new Point3d(x, y, 0);

                    Fade25DNet.Fade25DNet.CFGetVtxCutTriangleAt(i, 2, ref x, ref y, ref z);
                    Vertex3 = new Point3d(x, y, 0);

                    //disegna il poligono
                    ObjectId plId = AnpPromptMng.DrawPolylineTransaction(new List<Point3d>() { Vertex1, Vertex2, Vertex3 }, lSterroName, true, 0);
                    // The closed polyline serves only as the boundary for the hatch and is deleted
                    // right after, so only the hatch remains on the layer.
                    AnpPromptMng.DrawHatchTransaction(plId, lSterroName, cSterroColor, true, false, 0);
                    //cancella l'oggetto
                    AnpPromptMng.DeleteEntityTr(plId);
                }

                //per ogni triangolo 
                for (Int32 i = 0; i < TrCtRiporto; i++)
                {
                    //recupero i tre vertici del triangolo
                    Fade25DNet.Fade25DNet.CFGetVtxFillTriangleAt(i, 0, ref x, ref y, ref z);
                    Vertex1 = new Point3d(x, y, 0);

                    Fade25DNet.Fade25DNet.CFGetVtxFillTriangleAt(i, 1, ref x, ref y, ref z);
                    Vertex2 = new Point3d(x, y, 0);

                    Fade25DNet.Fade25DNet.CFGetVtxFillTriangleAt(i, 2, ref x, ref y, ref z);
                    Vertex3 = new Point3d(x, y, 0);

                    //disegna il poligono
                   ObjectId plId = AnpPromptMng.DrawPolylineTransaction(new List<Point3d>() { Vertex1, Vertex2, Vertex3 }, lRiportoName, true, 0);
                    // The fill loop repeats the cut loop with the fill getters, the RIPORTO layer
                    // and its colour.
                    AnpPromptMng.DrawHatchTransaction(plId, lRiportoName, cRiportoColor, true, false, 0);
                    //cancella l'oggetto
                    AnpPromptMng.DeleteEntityTr(plId);
                }

                AnpTransactionMng.StopTransaction();

                return AnpCommon.Status.Ok;
            }
            catch (Exception excp)
            {
                // On failure RollbackTransaction is called for the whole drawing, and the message
                // goes to LastError, not Error.
                AnpTransactionMng.RollbackTransaction();
                LastError = excp.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Disegna le aree di sterro e riporto all'interno della transazione corrente
        /// </summary>
        private AnpCommon.Status DrawAreeSterroERiporto2DTr(string csLayer, CutAndFillContext cContex)
        {
            try
            {
                //creo i layer
                ObjectId LrSterroId;
                Color cSterroColor = Color.FromColorIndex(ColorMethod.ByLayer, AnpCommon.ColorSterroIndex);
                string lSterroName = csLayer + "_STERRO";
                // Layers are created with CreateTransaction, which receives the Color object
                // itself rather than its index as in the plain version.
                AnpLayerMng.CreateTransaction(lSterroName, true, cSterroColor, false, out LrSterroId);
                AnpLayerMng.ClearTr(lSterroName, true);

                ObjectId LrRiportoId;
                string lRiportoName = csLayer + "_RIPORTO";
                Color cRiportoColor = Color.FromColorIndex(ColorMethod.ByLayer, AnpCommon.ColorRiportoIndex);
                AnpLayerMng.CreateTransaction(lRiportoName, true, cRiportoColor, false, out LrRiportoId);
                AnpLayerMng.ClearTr(lRiportoName, true);

                int TrCtSterro = Fade25DNet.Fade25DNet.CFGetCutTrianglesCount();
                int TrCtRiporto = Fade25DNet.Fade25DNet.CFGetFillTrianglesCount();

                Point3d Vertex1, Vertex2, Vertex3;
                double x = 0.0; double y = 0.0; double z = 0.0;

                // Model space is opened for write from the shared AnpTransactionMng transaction
                // and block table, then passed to DrawHatch together with that transaction. No
                // transaction is started, committed or rolled back in this method.
                using (BlockTableRecord btr = (BlockTableRecord)AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite))
                {
                    // plId is reused for every triangle. Each time it holds the boundary polyline,
                    // which is deleted once its hatch is drawn.
                    ObjectId plId = ObjectId.Null;

                    //per ogni triangolo di sterro
                    for (Int32 i = 0; i < TrCtSterro; i++)
                    {
                        //recupero i tre vertici del triangolo
                        Fade25DNet.Fade25DNet.CFGetVtxCutTriangleAt(i, 0, ref x, ref y, ref z);
                        Vertex1 = new Point3d(x, y, 0);

                        Fade25DNet.Fade25DNet.CFGetVtxCutTriangleAt(i, 1, ref x, ref y, ref z);
                        Vertex2 = new Point3d(x, y, 0);

                        Fade25DNet.Fade25DNet.CFGetVtxCutTriangleAt(i, 2, ref x, ref y, ref z);
                        Vertex3 = new Point3d(x, y, 0);

                        //disegna il poligono e il tratteggio
                        plId = AnpPromptMng.DrawPolylineTransaction(new List<Point3d>() { Vertex1, Vertex2, Vertex3 }, lSterroName, true, 0);
                        // DrawHatch here receives the layer but no colour, unlike
                        // DrawHatchTransaction in the plain version.
                        AnpPromptMng.DrawHatch(plId, lSterroName, true, AnpTransactionMng.m_ta, btr);
                        //cancella l'oggetto
                        AnpPromptMng.DeleteEntityTr(plId);
                    }

                    //per ogni triangolo di riporto
                    for (Int32 i = 0; i < TrCtRiporto; i++)
                    {
                        //recupero i tre vertici del triangolo
                        Fade25DNet.Fade25DNet.CFGetVtxFillTriangleAt(i, 0, ref x, ref y, ref z);
                        Vertex1 = new Point3d(x, y, 0);

                        Fade25DNet.Fade25DNet.CFGetVtxFillTriangleAt(i, 1, ref x, ref y, ref z);
                        Vertex2 = new Point3d(x, y, 0);

                        Fade25DNet.Fade25DNet.CFGetVtxFillTriangleAt(i, 2, ref x, ref y, ref z);
                        Vertex3 = new Point3d(x, y, 0);

                        //disegna il poligono e il tratteggio
                        plId = AnpPromptMng.DrawPolylineTransaction(new List<Point3d>() { Vertex1, Vertex2, Vertex3 }, lRiportoName, true, 0);
                        // Same steps as the cut loop, using the fill triangles and the RIPORTO
                        // layer.
                        AnpPromptMng.DrawHatch(plId, lRiportoName, true, AnpTransactionMng.m_ta, btr);
                        //cancella l'oggetto
                        AnpPromptMng.DeleteEntityTr(plId);
                    }
                }

                return AnpCommon.Status.Ok;
            }
            catch (Exception excp)
            {
                // On failure only LastError is set. Nothing is rolled back here, so objects
                // already added stay in the caller's transaction.
                LastError = excp.Message;
                return AnpCommon.Status.Error;
            }
        }
    }
}
