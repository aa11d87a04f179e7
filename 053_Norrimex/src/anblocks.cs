/*
 * Inserts a block into the model space of the active drawing, and the user places it
 * interactively. If the database lacks the definition, it is first imported from a drawing file.
 * An entity jig tracks the cursor and copies each sampled point onto the block reference.
 * BlockInsert runs under a document lock and one transaction, which is committed only when
 * placement is accepted. It can also explode the placed reference into separate entities on a
 * given layer and return their id values.
 */
namespace Norrimex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;

    class BlockJig : EntityJig
    {
        /// <summary>
        /// Starts at the reference's own position, so a first sample at that same point reports no
        /// change.
        /// </summary>
        Point3d pt;

        public BlockJig(BlockReference br) : base(br)
        {
            pt = br.Position;
        }
        protected override SamplerStatus
                        Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigOpts =
                            new JigPromptPointOptions(
                                "\nInsertion point: "
                            );
            jigOpts.UserInputControls = UserInputControls.Accept3dCoordinates;

            PromptPointResult res = prompts.AcquirePoint(jigOpts);

            // Check if the prompt status is OK

            if (res.Status == PromptStatus.OK)
            {
                // Returning NoChange when the cursor has not moved avoids redrawing the reference
                // on every sample.
                if (pt == res.Value)
                    return SamplerStatus.NoChange;

                pt = res.Value;
                return SamplerStatus.OK;
            }

            // Any status other than OK, such as the user pressing Escape, ends the drag.
            return SamplerStatus.Cancel;
        }

        /// <summary>
        /// Moves the reference to the last sampled point and returns true, so the jig shows the
        /// entity at its new position.
        /// </summary>
        protected override bool Update()
        {
            ((BlockReference)Entity).Position = pt;

            return true;
        }
    }

    public class AnBlockMng
    {
        /// <summary>
        /// Returns false only when the user cancels placement. In that case cPosition stays a
        /// default point and cEntitiesId stays empty. cEntitiesId is filled only when bExplode is
        /// true.
        /// </summary>
        public static bool BlockInsert(string csBlockName, string csBlockFile, 
                                        string csLayer, 
                                        out AnJobs.AnPoint3d cPosition, out List<long> cEntitiesId,
                                        Boolean bExplode = false)
        {
            cEntitiesId = new List<long>();
            cPosition = new AnJobs.AnPoint3d();
            Document cAcDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = cAcDoc.Database;

            Editor cAcEd = cAcDoc.Editor;
            DocumentLock docLock =
                cAcDoc.LockDocument();
            using (docLock)
            {
                Transaction tr = acCurDb.TransactionManager.StartTransaction();
                using (tr)
                {
                    // Open the Block table for read
                    BlockTable acBlkTbl;
                    acBlkTbl = tr.GetObject(acCurDb.BlockTableId,
                                                    OpenMode.ForRead) as BlockTable;
                    ObjectId blkRecId;

                    // Verify block table record must be created.
                    if (!acBlkTbl.Has(csBlockName))
                    {
                        // The file is read into a side database that has no default drawing and no
                        // document. Insert then copies it into a new block definition named
                        // csBlockName. If the name already exists, the file is never read.
                        using (Database blkDb = new Database(false, true))
                        {
                            blkDb.ReadDwgFile(csBlockFile, FileShare.ReadWrite, false, "");
                            blkRecId = acCurDb.Insert(csBlockName, blkDb, false);
                        }
                    }
                    else
                        blkRecId = acBlkTbl[csBlockName];

                    // The reference starts at the origin. The jig moves it to the chosen point
                    // before it is added to model space.
                    using (BlockReference acBlkRef = new BlockReference(new Point3d(0, 0, 0),
                                                                    blkRecId))
                    {

                        
                        BlockJig jig = new BlockJig(acBlkRef);

                        PromptResult pr = cAcEd.Drag(jig);

                        // Check that the prompt status was OK
                        
                        if (pr.Status == PromptStatus.OK)
                        {
                            // Add the new object to Model space and the transaction
                            BlockTableRecord acBlkTblRec;
                            // Model space is opened for write only after the user accepts a point,
                            // so a cancelled drag leaves it untouched.
                            acBlkTblRec = tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                            OpenMode.ForWrite) as BlockTableRecord;
                            acBlkTblRec.AppendEntity(acBlkRef);
                            tr.AddNewlyCreatedDBObject(acBlkRef, true);
                            cPosition = new AnJobs.AnPoint3d( acBlkRef.Position.X, acBlkRef.Position.Y, acBlkRef.Position.Z );
                        }
                        else
                            return false;
                        
                        if (bExplode)
                        {
                            DBObjectCollection objs = new DBObjectCollection();
                            // Explode fills objs with new entities built from the reference. Each
                            // one is added to the database on csLayer and its id value is
                            // collected. The reference is erased afterwards, because exploding
                            // needs it to still exist; only the exploded pieces remain.
                            acBlkRef.Explode(objs);
                            foreach(Entity obj in objs)
                            {
                                ObjectId id;
                                Program.PromptMng.AddEntityToDatabase(obj, csLayer, out id);
                                cEntitiesId.Add(Program.PromptMng.GetObjectIdValue(id));
                            }

                            acBlkRef.Erase();
                        }
                    }
                    // The early return on cancel skips this commit, so disposing the transaction
                    // discards any changes made within it.
                    tr.Commit();
                }
            }
            return true;
        }
    }
}
