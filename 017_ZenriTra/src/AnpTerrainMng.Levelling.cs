/*
 * Builds a levelling cut on a terrain model in the AutoCAD drawing from a polygon of points.
 * Spianamento and SpianamentoTransaction follow the same path. They pick the terrain faces near
 * the polygon, or two flat faces at the base elevation when the levelling is inverse. They pass
 * these to CreateSpianamentoPoly3D(Tr) to build the slope geometry, clear the previous group and
 * optionally build a projection surface through CreateSpianamentoProj. Finally they group every
 * created entity and store the parameters as XData on the levelling object. Spianamento also cuts
 * a surface hole, makes a ground model and can compute volumes with CalcVolume, while the
 * transaction variant commits or rolls back as one unit. GetPrecModelPoint and GetSuccModelPoint
 * search a point list cyclically for the nearest model point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Interop.Common;
using System.IO;

using ZenriTra;
using ZenriTra.Properties;
using ZenriTra.Class;
using ZenriTra.SurfaceMngr;
using ZenteTix;

namespace ZenriTra
{
    internal partial class AnpTerrainMng
    {
        /// <summary>
        /// Runs the non-transactional levelling. cPolyPoints is the caller's outline and may have
        /// its Z values overwritten. Each step works directly on the drawing, so when a later step
        /// fails the earlier changes stay in place and only the exception message is reported.
        /// </summary>
        public void Spianamento(AnpSpianamento cSpianamento, List<Point3d> cPolyPoints, AnpModel cModelSel, List<AnpProgrAngle> cProgrAnglesList)
        {
            // Every failure, including the explicit "Failed ..." exceptions thrown below, ends in
            // the catch, which writes the message and returns normally.
            try
            {
                //Creazione layer
                string nomelayerSpianamenti = AnpCommon.LayerSpianamenti;
                // layerId is only filled by Create and is not read afterwards in this method.
                ObjectId layerId = new ObjectId();
                // The shared levelling layer is created only when it is missing, so repeated runs
                // reuse it.
                if (AnpLayerMng.Exist(nomelayerSpianamenti) == false)
                {
                    AnpLayerMng.Create(nomelayerSpianamenti, true, null, false, out layerId);
                }

                //center line angle
                double angle = cSpianamento.AngleS;
                // Only an exact 90 is replaced, so a value such as 89.9 passes through unchanged.
                // The XData written later stores the original AngleS, not 89.5.
                if (angle == 90)
                {
                    angle = 89.5;
                }
                // Same rule for the end angle: an exact 90 becomes 89.5 for geometry, while AngleE
                // is stored unchanged.
                double angles = cSpianamento.AngleE;
                if (angles == 90)
                {
                    angles = 89.5;
                }

                //campionamento
                double camp = cSpianamento.Campionamento;
                // Inverse levellings use a sampling value of 0 for geometry, but the original
                // Campionamento is still written to XData.
                if (cSpianamento.IsInverse)
                {
                    camp = 0;
                }

                //spianamento orizzontale
                if (cSpianamento.SpianamentoOrizz && !cSpianamento.IsInverse)
                {
                    for (int i = 0; i < cPolyPoints.Count; i++)
                    {
                        Point3d pt = cPolyPoints[i];
                        cPolyPoints[i] = new Point3d(pt.X, pt.Y, cSpianamento.QuotaBase);
                    }
                }

                //entità modellazione
                List<AnpEntity> terrainEntities = new List<AnpEntity>();
                // Loads all faces of the selected model; the list created on the line above is
                // replaced by the out parameter.
                AnpModelMng.GetFaces3DFromModel(cModelSel, out terrainEntities);

                //geometria poly scavo
                double minphX = AnpUtil.GetMinPointX(cPolyPoints).X;
                double minphY = AnpUtil.GetMinPointY(cPolyPoints).Y;
                double maxpvX = AnpUtil.GetMaxPointX(cPolyPoints).X;
                double maxpvY = AnpUtil.GetMaxPointY(cPolyPoints).Y;

                // Holds the faces that are handed to the slope builder; which faces go in depends
                // on the inverse flag.
                List<AnpEntity> entitiesOnTerrain = new List<AnpEntity>();

                //spianamento inverso
                if (cSpianamento.IsInverse)
                {
                    // For an inverse levelling, the terrain is ignored and replaced by a flat
                    // plane at QuotaBase. With the extents 0..50 × 0..20, the plane spans X
                    // -1000..1050 and Y -1000..1020.
                    terrainEntities = new List<AnpEntity>();

                    // The first triangle is top-left, bottom-left, bottom-right. Its fourth point
                    // repeats the first, so the face is a triangle stored with four vertices.
                    AnpEntity face3Do = new AnpEntity();
                    face3Do.EntityType = AnpEntityType.FACE;
                    face3Do.Points = new List<Point3d>();
                    face3Do.Points.Add(new Point3d(minphX - 1000, maxpvY + 1000, cSpianamento.QuotaBase));
                    face3Do.Points.Add(new Point3d(minphX - 1000, minphY - 1000, cSpianamento.QuotaBase));
                    face3Do.Points.Add(new Point3d(maxpvX + 1000, minphY - 1000, cSpianamento.QuotaBase));
                    face3Do.Points.Add(new Point3d(minphX - 1000, maxpvY + 1000, cSpianamento.QuotaBase));
                    terrainEntities.Add(face3Do);

                    // The second triangle is top-left, top-right, bottom-right. Together with the
                    // first it covers the whole enlarged rectangle.
                    face3Do = new AnpEntity();
                    face3Do.EntityType = AnpEntityType.FACE;
                    face3Do.Points = new List<Point3d>();
                    face3Do.Points.Add(new Point3d(minphX - 1000, maxpvY + 1000, cSpianamento.QuotaBase));
                    face3Do.Points.Add(new Point3d(maxpvX + 1000, maxpvY + 1000, cSpianamento.QuotaBase));
                    face3Do.Points.Add(new Point3d(maxpvX + 1000, minphY - 1000, cSpianamento.QuotaBase));
                    face3Do.Points.Add(new Point3d(minphX - 1000, maxpvY + 1000, cSpianamento.QuotaBase));
                    terrainEntities.Add(face3Do);

                    entitiesOnTerrain = terrainEntities;
                }
                else
                {
                    // Non-inverse path: a rectangle at Z=0 enlarged by 100 on each side of the
                    // outline extents acts as a coarse filter. With extents 0..50 × 0..20, it
                    // spans X -100..150 and Y -100..120.
                    List<Point3d> boundingbox = new List<Point3d>();
                    boundingbox.Add(new Point3d(minphX - 100, maxpvY + 100, 0));
                    boundingbox.Add(new Point3d(minphX - 100, minphY - 100, 0));
                    boundingbox.Add(new Point3d(maxpvX + 100, minphY - 100, 0));
                    boundingbox.Add(new Point3d(maxpvX + 100, maxpvY + 100, 0));
                    foreach (AnpEntity var in terrainEntities)
                    {
                        // A face is kept only if the centroid of its first three vertices falls
                        // inside the rectangle. Each face therefore needs at least three points,
                        // and a large face whose centroid lies outside is dropped even if it
                        // overlaps the outline.
                        if (AnpUtil.PointInPolygon(AnpUtil.GetBaricentro(var.Points[0], var.Points[1], var.Points[2]), boundingbox))
                        {
                            entitiesOnTerrain.Add(var);
                        }
                    }
                }

                // Collects every entity created for this levelling; it is filled by the slope and
                // projection steps and becomes the group below.
                List<AcadEntity> cEntitiesList = new List<AcadEntity>();

                // Builds the 3D slope geometry on the selected faces. It returns the computed
                // polyline points, the border polyline id and the hatch lines that later constrain
                // the projection triangulation.
                CreateSpianamentoPoly3D(nomelayerSpianamenti, cPolyPoints, entitiesOnTerrain, angle, angles, camp,
                    true, true, ref cEntitiesList, out List<Point3d> cPointsPoly, out List<Point3d> cPointsPolySb,
                    AnpCustomResource.msgCreazioneSpianamento, cSpianamento.IsInverse, out List<AnpLine> hatchLines,
                    cProgrAnglesList, out ObjectId idPolySb);

                //cancellazione sbancamento e modelli se esistono
                if (AnpPromptMng.GetEntityById(cSpianamento.GroupId, out DBObject cTempEnt))
                {
                    // If the stored group id still resolves to an object, the entities of the
                    // earlier run are cleared before new ones are grouped.
                    AnpGroupMng.ClearGroup((Group)cTempEnt, false);
                }

                // Starts from the stored projection model handle; CreateSpianamentoProj may
                // replace it, and the final value is saved in XData.
                long nModelProjHandle = cSpianamento.ModelProjHandle;
                // Each levelling has its own layer, named from the shared layer name plus the
                // upper-cased levelling name. For example, a levelling named "p1" uses the suffix
                // "_P1".
                string sLayerSpianamento = AnpCommon.LayerSpianamenti + "_" + cSpianamento.Name.ToUpper();
                List<ObjectId> cIdPolyList = new List<ObjectId>();
                cIdPolyList.Add(idPolySb);

                // The host layer is derived from the terrain model name and the ground layer from
                // the levelling name. The ground layer name is also used as the ground model's
                // name.
                string sLayerinterno = cModelSel.Name + "_HOST";
                string sLayerGround = cSpianamento.Name + "_TER";
                // The host overload is used only when the host layer exists and the levelling has
                // no group yet. GroupId is still the old value here, so a re-run with an existing
                // group takes the else branch.
                if (AnpLayerMng.Exist(sLayerinterno) && cSpianamento.GroupId == ObjectId.Null)
                {
                    if (!SurfaceMngr.AnpSurfaceMngr.SurfaceHole(cIdPolyList, cModelSel.Name, sLayerinterno, sLayerGround, true, false))
                    {
                        throw new Exception("Failed SurfaceHoleHost");
                    }
                }
                else
                {
                    if (!SurfaceMngr.AnpSurfaceMngr.SurfaceHole(cIdPolyList, cModelSel, sLayerinterno, sLayerGround, false))
                    {
                        throw new Exception("Failed SurfaceHole");
                    }
                }

                // The ground model is created on first use and reused on later runs.
                if (!AnpModelMng.ExistModel(sLayerGround))
                {
                    if (!AnpModelMng.CreateModel(sLayerGround, sLayerGround))
                    {
                        throw new Exception("Failed CreateModel");
                    }
                }

                //creazione proiezione
                if (!cSpianamento.CreateModelProj)
                {
                    // Without a projection, leftover polylines and 3D faces on the per-levelling
                    // layer are deleted, and only when that layer exists.
                    if (AnpLayerMng.GetLayerFromName(sLayerSpianamento, out AnpLayer cSpianamentoLayer))
                    {
                        AnpLayerMng.DeleteEntities(sLayerSpianamento, "LWPOLYLINE,POLYLINE,3DFACE");
                    }
                }
                else
                {
                    // Note the argument order: the outline goes in as cPointsPoly and the computed
                    // polyline as cPointsPolySb.
                    CreateSpianamentoProj(
                            cModelSel,
                            ref nModelProjHandle,
                            cSpianamento.Name,
                            cPolyPoints,
                            cPointsPoly,
                            cSpianamento.ColorProjIndex,
                            ref cEntitiesList,
                            cSpianamento.IsInverse,
                            cSpianamento.CreateSurfExtern,
                            hatchLines
                        );
                }

                //STEP4: terminate procedure
                AnpModelMng.HiddenModel(cModelSel);

                //computo
                if (cSpianamento.CalcVolume)
                {
                    // The volume is computed against the ground model named sLayerGround, after
                    // the terrain model has been hidden and before the ground layer is hidden.
                    if (!CalcVolume(cSpianamento, sLayerGround))
                    {
                        throw new Exception("Failed CalcVolume");
                    }
                }

                // Hide layers
                if (!AnpLayerMng.SetVisibility(sLayerGround, false, true))
                {
                    // A failure here stops the run before the group and XData are written,
                    // although the geometry has already been created.
                    throw new Exception("Failed SetVisibility layer: " + sLayerGround);
                }

                // The progress bar is closed before grouping, so grouping and XData writing happen
                // after it disappears.
                Program.AnpProgressBar.Close();

                // The COM group's ObjectID is turned into a managed ObjectId and stored on the
                // levelling. The next run reads it back through GroupId to clear these entities.
                AcadGroup cGrScavo = AnpGroupMng.CreateGroup(cSpianamento.Name, cEntitiesList);
                ObjectId id = new ObjectId(new IntPtr(cGrScavo.ObjectID));
                cSpianamento.GroupId = id;

                // Each parameter is stored under its own XData key. Flags are written as "1" or
                // "0", and numbers as ToString() text in the current culture.
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_NAME", cSpianamento.Name);
                // The group is stored by its handle value written as a decimal string, not by the
                // ObjectId.
                string sGroupId = id.Handle.Value.ToString();
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_GPID", sGroupId);
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_ANGLES", cSpianamento.AngleS.ToString());
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_ANGLEE", cSpianamento.AngleE.ToString());
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_CAMP", cSpianamento.Campionamento.ToString());
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_MODEL", cModelSel.Handle.ToString());
                // The same out variable is reused: first it holds the source polyline handle, then
                // the border polyline handle.
                AnpPromptMng.GetHandleByObjectId(cSpianamento.PolyId, out long ConTwHandle);
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_POLYID", ConTwHandle.ToString());
                AnpPromptMng.GetHandleByObjectId(idPolySb, out ConTwHandle);
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_POLYBORDERID", ConTwHandle.ToString());
                if (cSpianamento.CreateModelProj)
                {
                    Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_CREATEMPJ", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_CREATEMPJ", "0");
                }
                // This is the handle value after CreateSpianamentoProj may have updated it; when
                // no projection was made, it is the value the levelling already had.
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_MODELPRJ", nModelProjHandle.ToString());
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_COLORMODELPRJ", cSpianamento.ColorProjIndex.ToString());
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_LAYERNAME", sLayerSpianamento);
                if (cSpianamento.SpianamentoOrizz)
                {
                    Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_SPORIZZONTALE", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_SPORIZZONTALE", "0");
                }
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_QUOTABASE", cSpianamento.QuotaBase.ToString());
                if (cSpianamento.IsInverse)
                {
                    Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_INVERSE", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_INVERSE", "0");
                }
                if (cSpianamento.CreateSurfExtern)
                {
                    Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_SURFEXT", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_SURFEXT", "0");
                }
                if (cSpianamento.CalcVolume)
                {
                    Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_CALCVOL", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_CALCVOL", "0");
                }
            }
            catch (Exception ex)
            {
                // Only the message is shown; the drawing is left as far as the run got.
                AnpPromptMng.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Computes cut and fill between the ground model named csInternaLayer and the model named
        /// after the levelling. It returns false for null or empty input, a missing model, a non-Ok
        /// status or any exception. For a levelling named "P1", results go to layer "P1_VOL" and
        /// details to "P1.dat" in the drawing folder.
        /// </summary>
        private static bool CalcVolume(AnpSpianamento cSpianamento, string csInternaLayer)
        {
            try
            {
                if (cSpianamento == null)
                    return false;

                if (string.IsNullOrEmpty(csInternaLayer))
                    return false;

                if (!AnpModelMng.GetModelByName(csInternaLayer, out AnpModel cInternaModel))
                {
                    return false;
                }

                // A model with the levelling's exact name must exist; CreateSpianamentoProj can
                // create it. Without that model, this method returns false and Spianamento throws
                // "Failed CalcVolume".
                if (!AnpModelMng.GetModelByName(cSpianamento.Name, out AnpModel cScavoModel))
                {
                    return false;
                }

                // Configures a sloped, non-horizontal comparison with no hatch and no triangle
                // numbering, and asks the volume step to create a model.
                CutAndFillContext cComputoCtx = new CutAndFillContext();
                cComputoCtx.Model = cInternaModel;
                cComputoCtx.ModelProjet = cScavoModel;
                cComputoCtx.DrawHatch = false;
                cComputoCtx.NumTriangle = false;
                cComputoCtx.VolName = cSpianamento.Name;
                cComputoCtx.Layer = cSpianamento.Name + "_VOL";
                cComputoCtx.IsHorizontal = false;
                cComputoCtx.QuotaHoriz = 0;
                cComputoCtx.CreateModel = true;
                cComputoCtx.Type = AnpVolumeType.DEFAULT;

                string dwgPath = AnpPromptMng.GetDwgPath();
                // The detail file sits in the drawing's folder and is named after the levelling.
                cComputoCtx.DetailFileName = Path.Combine(dwgPath, cSpianamento.Name + ".dat");

                AnpSurfacesMng cSurfaceMngr = new AnpSurfacesMng();
                // Any status other than Ok counts as failure; exceptions thrown by the volume step
                // are caught below and also give false.
                if (cSurfaceMngr.VolumeCutAndFill(cComputoCtx) != AnpCommon.Status.Ok)
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            { return false; }
        }

        /// <summary>
        /// Transactional variant of Spianamento using the Tr helpers. It does not cut a surface
        /// hole, create the ground model, compute volumes or hide the ground layer, yet it still
        /// writes the CALCVOL flag. All changes commit together at the end or roll back on any
        /// exception.
        /// </summary>
        public void SpianamentoTransaction(AnpSpianamento cSpianamento, List<Point3d> cPolyPoints, AnpModel cModelSel, List<AnpProgrAngle> cProgrAnglesList)
        {
            try
            {
                // The transaction must be open before any Tr helper is called; every step below
                // runs inside it.
                AnpTransactionMng.StartTransaction();
                //Creazione layer
                string nomelayerSpianamenti = AnpCommon.LayerSpianamenti;
                ObjectId layerId = new ObjectId();
                // The layer is requested without an existence check.
                AnpLayerMng.CreateTransaction(nomelayerSpianamenti, true, null, false, out layerId);
                //center line angle
                double angle = cSpianamento.AngleS;
                // Same exact-90 replacement as in Spianamento; the stored XData keeps the original
                // angle.
                if (angle == 90)
                {
                    angle = 89.5;
                }
                double angles = cSpianamento.AngleE;
                if (angles == 90)
                {
                    angles = 89.5;
                }
                //campionamento
                double camp = cSpianamento.Campionamento;
                // Inverse levellings again use sampling 0 for geometry only.
                if (cSpianamento.IsInverse)
                {
                    camp = 0;
                }

                //spianamento orizzontale
                if (cSpianamento.SpianamentoOrizz && !cSpianamento.IsInverse)
                {
                    for (int i = 0; i < cPolyPoints.Count; i++)
                    {
                        Point3d pt = cPolyPoints[i];
                        cPolyPoints[i] = new Point3d(pt.X, pt.Y, cSpianamento.QuotaBase);
                    }
                }

                //entità modellazione
                List<AnpEntity> terrainEntities = new List<AnpEntity>();
                // Reads the model's faces within the open transaction.
                AnpModelMng.GetFaces3DFromModelTransaction(cModelSel, out terrainEntities);

                //geometria poly scavo
                double minphX = AnpUtil.GetMinPointX(cPolyPoints).X;
                double minphY = AnpUtil.GetMinPointY(cPolyPoints).Y;
                double maxpvX = AnpUtil.GetMaxPointX(cPolyPoints).X;
                double maxpvY = AnpUtil.GetMaxPointY(cPolyPoints).Y;

                List<AnpEntity> entitiesOnTerrain = new List<AnpEntity>();

                //spianamento inverso
                if (cSpianamento.IsInverse)
                {
                    // Inverse: two triangles at QuotaBase covering the outline extents enlarged by
                    // 1000, built the same way as in Spianamento.
                    terrainEntities = new List<AnpEntity>();

                    AnpEntity face3Do = new AnpEntity();
                    face3Do.EntityType = AnpEntityType.FACE;
                    face3Do.Points = new List<Point3d>();
                    face3Do.Points.Add(new Point3d(minphX - 1000, maxpvY + 1000, cSpianamento.QuotaBase));
                    face3Do.Points.Add(new Point3d(minphX - 1000, minphY - 1000, cSpianamento.QuotaBase));
                    face3Do.Points.Add(new Point3d(maxpvX + 1000, minphY - 1000, cSpianamento.QuotaBase));
                    face3Do.Points.Add(new Point3d(minphX - 1000, maxpvY + 1000, cSpianamento.QuotaBase));
                    terrainEntities.Add(face3Do);

                    face3Do = new AnpEntity();
                    face3Do.EntityType = AnpEntityType.FACE;
                    face3Do.Points = new List<Point3d>();
                    face3Do.Points.Add(new Point3d(minphX - 1000, maxpvY + 1000, cSpianamento.QuotaBase));
                    face3Do.Points.Add(new Point3d(maxpvX + 1000, maxpvY + 1000, cSpianamento.QuotaBase));
                    face3Do.Points.Add(new Point3d(maxpvX + 1000, minphY - 1000, cSpianamento.QuotaBase));
                    face3Do.Points.Add(new Point3d(minphX - 1000, maxpvY + 1000, cSpianamento.QuotaBase));
                    terrainEntities.Add(face3Do);

                    entitiesOnTerrain = terrainEntities;
                }
                else
                {
                    // Non-inverse: keeps faces whose first-three-vertex centroid lies in the
                    // extents enlarged by 100.
                    List<Point3d> boundingbox = new List<Point3d>();
                    boundingbox.Add(new Point3d(minphX - 100, maxpvY + 100, 0));
                    boundingbox.Add(new Point3d(minphX - 100, minphY - 100, 0));
                    boundingbox.Add(new Point3d(maxpvX + 100, minphY - 100, 0));
                    boundingbox.Add(new Point3d(maxpvX + 100, maxpvY + 100, 0));
                    foreach (AnpEntity var in terrainEntities)
                    {
                        if (AnpUtil.PointInPolygon(AnpUtil.GetBaricentro(var.Points[0], var.Points[1], var.Points[2]), boundingbox))
                        {
                            entitiesOnTerrain.Add(var);
                        }
                    }
                }

                List<AcadEntity> cEntitiesList = new List<AcadEntity>();
                // Transactional slope builder; its outputs play the same roles as in Spianamento.
                CreateSpianamentoPoly3DTr(nomelayerSpianamenti,
                    cPolyPoints,
                    entitiesOnTerrain, angle, angles, camp, true, true,
                    ref cEntitiesList,
                    out List<Point3d> cPointsPoly, out List<Point3d> cPointsPolySb,
                    AnpCustomResource.msgCreazioneSpianamento,
                    cSpianamento.IsInverse, out List<AnpLine> hatchLines,
                    cProgrAnglesList,
                    out ObjectId idPolySb);

                //cancellazione sbancamento e modelli se esistono
                DBObject cTempEnt;
                // The previous group's entities are cleared inside the transaction, so a rollback
                // restores them.
                if (AnpPromptMng.GetEntityByIdTr(cSpianamento.GroupId, out cTempEnt))
                {
                    AnpGroupMng.ClearGroupTr((Group)cTempEnt, false);
                }

                long nModelProjHandle = cSpianamento.ModelProjHandle;
                string sLayerSpianamento = AnpCommon.LayerSpianamenti + "_" + cSpianamento.Name.ToUpper();

                //creazione proiezione
                if (!cSpianamento.CreateModelProj)
                {
                    // Without a projection, old polylines and 3D faces on the per-levelling layer
                    // are removed if the layer exists.
                    if (AnpLayerMng.GetLayerFromNameTransaction(sLayerSpianamento, out AnpLayer cSpianamentoLayer))
                    {
                        AnpLayerMng.DeleteEntitiesTr(sLayerSpianamento, "LWPOLYLINE,POLYLINE,3DFACE");
                    }
                }
                else
                {
                    // As in Spianamento, the outline is passed first and the computed polyline
                    // second.
                    CreateSpianamentoProjTr(
                            cModelSel,
                            ref nModelProjHandle,
                            cSpianamento.Name,
                            cPolyPoints,
                            cPointsPoly,
                            cSpianamento.ColorProjIndex,
                            ref cEntitiesList,
                            cSpianamento.IsInverse,
                            cSpianamento.CreateSurfExtern,
                            hatchLines
                        );
                }

                //STEP4: terminate procedure
                AnpModelMng.HiddenModelTr(cModelSel);

                // The progress bar is closed before grouping and XData writing.
                Program.AnpProgressBar.Close();

                // The group is created inside the transaction and its id is stored on the
                // levelling for the next run.
                AcadGroup cGrScavo = AnpGroupMng.CreateGroupTransaction(cSpianamento.Name, cEntitiesList);
                ObjectId id = new ObjectId(new IntPtr(cGrScavo.ObjectID));
                cSpianamento.GroupId = id;

                // Same XData keys and "1"/"0" flag encoding as Spianamento, written through the
                // transactional setter.
                Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_NAME", cSpianamento.Name);
                string sGroupId = id.Handle.Value.ToString();
                Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_GPID", sGroupId);
                Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_ANGLES", cSpianamento.AngleS.ToString());
                Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_ANGLEE", cSpianamento.AngleE.ToString());
                Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_CAMP", cSpianamento.Campionamento.ToString());
                Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_MODEL", cModelSel.Handle.ToString());
                // The out variable is reused for the source polyline and then for the border
                // polyline.
                AnpPromptMng.GetHandleByObjectIdTransaction(cSpianamento.PolyId, out long ConTwHandle);
                Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_POLYID", ConTwHandle.ToString());
                AnpPromptMng.GetHandleByObjectIdTransaction(idPolySb, out ConTwHandle);
                Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_POLYBORDERID", ConTwHandle.ToString());
                if (cSpianamento.CreateModelProj)
                {
                    Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_CREATEMPJ", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_CREATEMPJ", "0");
                }
                Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_MODELPRJ", nModelProjHandle.ToString());
                Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_COLORMODELPRJ", cSpianamento.ColorProjIndex.ToString());
                Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_LAYERNAME", sLayerSpianamento);
                if (cSpianamento.SpianamentoOrizz)
                {
                    Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_SPORIZZONTALE", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_SPORIZZONTALE", "0");
                }
                Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_QUOTABASE", cSpianamento.QuotaBase.ToString());
                if (cSpianamento.IsInverse)
                {
                    Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_INVERSE", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_INVERSE", "0");
                }
                if (cSpianamento.CreateSurfExtern)
                {
                    Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_SURFEXT", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_SURFEXT", "0");
                }
                if (cSpianamento.CalcVolume)
                {
                    Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_CALCVOL", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXDataTransaction(cSpianamento.ObjectId, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_CALCVOL", "0");
                }

                // The commit happens only after every XData entry is written, so a failure at any
                // point leaves none of the run's changes.
                AnpTransactionMng.StopTransaction();
            }
            catch (Exception ex)
            {
                // The rollback comes before the message is written, discarding everything done
                // since StartTransaction.
                AnpTransactionMng.RollbackTransaction();
                AnpPromptMng.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Looks backward from index for the nearest MODELPOINT and wraps around to the end; the
        /// point at index itself is never examined. With 5 points, index 2 and a model point only
        /// at 4, it scans 1 and 0, then 4, and returns point 4. With no model point at all it
        /// returns cPoints[0], which throws on an empty list.
        /// </summary>
        private AnpPoint GetPrecModelPoint(List<AnpPoint> cPoints, int index)
        {
            int Count = cPoints.Count;
            for (int i = index - 1; i >= 0; i--)
            {
                AnpPoint cPoint = cPoints[i];
                if (cPoint.PointType == AnpPointType.MODELPOINT)
                {
                    return cPoint;
                }
            }
            // The wrap-around scan runs from the last element down to index+1.
            for (int i = Count - 1; i > index; i--)
            {
                AnpPoint cPoint = cPoints[i];
                if (cPoint.PointType == AnpPointType.MODELPOINT)
                {
                    return cPoint;
                }
            }
            return cPoints[0];
        }

        /// <summary>
        /// Looks forward from index for the nearest MODELPOINT and wraps around to the start,
        /// skipping index itself. With 5 points, index 3 and a model point only at 1, it scans 4,
        /// then 0 and 1, and returns point 1. With no model point it returns the last element.
        /// </summary>
        private AnpPoint GetSuccModelPoint(List<AnpPoint> cPoints, int index)
        {
            int Count = cPoints.Count;
            for (int i = index + 1; i < Count; i++)
            {
                AnpPoint cPoint = cPoints[i];
                if (cPoint.PointType == AnpPointType.MODELPOINT)
                {
                    return cPoint;
                }
            }
            // The wrap-around scan runs from the first element up to index-1.
            for (int i = 0; i < index; i++)
            {
                AnpPoint cPoint = cPoints[i];
                if (cPoint.PointType == AnpPointType.MODELPOINT)
                {
                    return cPoint;
                }
            }
            return cPoints[cPoints.Count - 1];
        }

        /// <summary>
        /// Builds the projection surface of a levelling. It makes the "_PRJ" layer, clears old 3D
        /// faces and triangulates the outline and boundary points with the hatch lines and polygon
        /// edges as constraints. The faces produced go into cEntitiesList, and a model named
        /// csSbName is created only when nModelProjHandle resolves to no model and no model of that
        /// name exists.
        /// </summary>
        public void CreateSpianamentoProj(
            AnpModel cModelTerreno, 
            ref long nModelProjHandle, 
            string csSbName, 
            List<Point3d> cPointsPoly, 
            List<Point3d> cPointsPolySb, 
            short nColorIndex, 
            ref List<AcadEntity> cEntitiesList, 
            bool bIsInverse, 
            bool bCreateSurfExt, 
            List<AnpLine> cLinesSb
        )
        {
            string sUndergroundSurfaceName = csSbName;
            // For a levelling named "P1", the projection layer is "P1_PRJ".
            string sProjSurfaceName = sUndergroundSurfaceName + "_PRJ";

            //creazione layer
            AnpLayerMng.Create(sProjSurfaceName, true, null, false, out ObjectId cProjLayerId);
            // The layer is given color index 40.
            AnpLayerMng.Modify(sProjSurfaceName, false, false, Color.FromColorIndex(ColorMethod.ByLayer, 40), false);
            // cLayer is the layer entry passed to CreateModel if a new projection model is needed.
            AnpLayer cLayer = new AnpLayer(sUndergroundSurfaceName, cProjLayerId);

            //delete surfaces on layer spianamento
            AnpLayerMng.DeleteEntities(sUndergroundSurfaceName, "3DFACE");
            AnpLayerMng.DeleteEntities(sProjSurfaceName, "3DFACE");

            //get 3dfaces from terrain
            AnpModelMng.GetFaces3DFromModel(cModelTerreno, out List<AnpEntity> cTerrainEntitiesList);

            List<Point3d> cPointsTriangle = new List<Point3d>();
            List<AnpLine> cLinesTriangle = new List<AnpLine>();

            //bordo scavo
            cLinesTriangle.AddRange(cLinesSb);

            //bordo sbancamento
            AnpPolylineMng.GetLinesFromPolyline(cPointsPoly, true, out List<AnpLine> cPolyLinesList);
            cLinesTriangle.AddRange(cPolyLinesList);

            //bordo sbancamento
            AnpPolylineMng.GetLinesFromPolyline(cPointsPolySb, true, out List<AnpLine> cLinesSbList);
            cLinesTriangle.AddRange(cLinesSbList);

            List<List<Point3d>> triangleSb = new List<List<Point3d>>();
            List<Point3d> polySb = cPointsPolySb;
            // For an inverse levelling the outline itself is used as the polygon passed to
            // Triangulate instead of the computed polyline.
            if (bIsInverse)
            {
                polySb = cPointsPoly;
            }

            //XY PTS
            for (int i = 0; i < cPointsPoly.Count; i++)
            {
                cPointsTriangle.Add(cPointsPoly[i]);
            }
            for (int i = 0; i < polySb.Count; i++)
            {
                cPointsTriangle.Add(polySb[i]);
            }

            // Every face created by Triangulate is appended to cEntitiesList, so it joins the
            // levelling group built by the caller.
            Triangulate(sProjSurfaceName, 40, cPointsTriangle, cLinesTriangle, polySb,
                false, triangleSb, 500, false, ref cEntitiesList, true, false, true);

            // The model is looked up by the stored handle first. Only if that fails and no model
            // with the levelling's name exists is a new model created and its handle written back;
            // otherwise nModelProjHandle is left unchanged.
            if (!Program.AnpDocument.Database.GetModel(nModelProjHandle, out AnpModel cModelProj))
            {
                if (!AnpModelMng.ExistModel(csSbName))
                {
                    List<AnpLayer> cLayerList = new List<AnpLayer>
                    {
                        cLayer
                    };

                    AnpModelMng.CreateModel(csSbName, cLayerList, out nModelProjHandle);
                }
            }
        }
    }
}
