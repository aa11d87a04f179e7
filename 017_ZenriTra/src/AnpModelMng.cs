/*
 * Manages named models stored in the active AutoCAD drawing. Each model is a block whose XData
 * holds the model name ("ANP_MODEL_NAME") and a colon-separated list of decimal layer handles
 * ("ANP_MODEL_LAYERS"). The methods create, update, look up and delete those blocks, then gather a
 * model's geometry by walking its layers. Most operations come in pairs: one version takes its own
 * document lock or transaction, and a "Transaction"/"Tr" version works inside the shared
 * transaction of AnpTransactionMng, which the caller must open with StartTransaction and later
 * close with StopTransaction. Lookups reload the full model list from the drawing on every call,
 * so the stored XData, not any cached AnpModel, is the source of truth. The rest of the file turns
 * model content into offset curves, an area/volume table, a text file of face vertices, and GPX or
 * KML exports.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using ZenriTra.Class;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using ICSharpCode.SharpZipLib.Zip;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Vector = SharpKml.Base.Vector;

namespace ZenriTra
{
    public partial class AnpModelMng
    {
        /// <summary>
        /// Holds the message of the last exception caught by the two-argument
        /// CreateModel/CreateModelTransaction, AbacModelFramer and the WriteFaceToFile pair. Other
        /// methods report failure only through return values, Status codes, csError or prompt
        /// messages, so this field can keep an older message after a later failure elsewhere.
        /// </summary>
        private static string LastError = null;

        /// <summary>
        /// Makes sure a model named csModelName exists and lists csLayer. The layer is resolved
        /// first, so an unknown layer returns false with nothing written. A missing model is
        /// created with that single layer; an existing model gets the layer appended only if it is
        /// not listed yet. Exceptions from the inner calls are caught and their message is kept in
        /// LastError.
        /// </summary>
        public static bool CreateModel(string csModelName, string csLayer)
        {
            ObjectId cLayerId;
            if(!AnpLayerMng.GetLayerObjectId(csLayer, out cLayerId))
                return false;
            try 
            { 
                if (!ExistModel(csModelName))
                {
                    AnpLayer cLay = new AnpLayer(csLayer, cLayerId);
                    List<AnpLayer> cLayers = new List<AnpLayer>();
                    cLayers.Add(cLay);
                    // The Boolean result of the list overload is not checked here; the name lookup
                    // just below acts as the check, because a model that failed to be created will
                    // not be found and the method then returns false.
                    CreateModel(csModelName, cLayers);
                    cLayers = null;

                    AnpModel cModel;
                    if (!GetModelByName(csModelName, out cModel))
                        return false;
                    List<AnpLayer> cLayersList = cModel.Layers;
                    // The freshly loaded model is saved with bClearLayers true, so the stored
                    // handle list is rebuilt from cModel.Layers exactly as GetModelByName read it
                    // back.
                    SaveModel(cModel.Name, cLayersList, cModel.ObjectId, true);
                    return true;
                }
                else //Esiste gia'
                {
                    AnpModel cModel;
                    if (!GetModelByName(csModelName, out cModel))
                        return false;

                    // ExistLayer guards the save, so calling this again with a layer already in
                    // the model writes nothing and still returns true.
                    if(cModel.ExistLayer(csLayer) == false)
                    { 
                        // AddLayer changes only the in-memory model; the following SaveModel with
                        // bClearLayers true writes the whole updated list back to the block's
                        // XData in one step.
                        cModel.AddLayer(csLayer);
                        List<AnpLayer> cLayersList = cModel.Layers;
                        SaveModel(cModel.Name, cLayersList, cModel.ObjectId, true);
                    }
                    return true;
                }
            }
            catch (System.Exception e)
            {
                LastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Transaction twin of CreateModel(string, string). Every inner call is a ...Transaction
        /// variant working on the shared transaction, so the caller must already have started it;
        /// this method neither starts nor stops it.
        /// </summary>
        public static bool CreateModelTransaction(string csModelName, string csLayer)
        {
            ObjectId cLayerId;
            if (!AnpLayerMng.GetLayerObjectIdTransaction(csLayer, out cLayerId))
                return false;
            try
            {
                if (!ExistModelTransaction(csModelName))
                {
                    AnpLayer cLay = new AnpLayer(csLayer, cLayerId);
                    List<AnpLayer> cLayers = new List<AnpLayer>();
                    cLayers.Add(cLay);
                    CreateModelTransaction(csModelName, cLayers);
                    cLayers = null;

                    AnpModel cModel;
                    if (!GetModelByNameTransaction(csModelName, out cModel))
                        return false;
                    List<AnpLayer> cLayersList = cModel.Layers;
                    SaveModelTransaction(cModel.Name, cLayersList, cModel.ObjectId, true);
                    return true;
                }
                else //Esiste gia'
                {
                    AnpModel cModel;
                    if (!GetModelByNameTransaction(csModelName, out cModel))
                        return false;

                    if (cModel.ExistLayer(csLayer) == false)
                    {
                        cModel.AddLayerTransaction(csLayer);
                        List<AnpLayer> cLayersList = cModel.Layers;
                        SaveModelTransaction(cModel.Name, cLayersList, cModel.ObjectId, true);
                    }
                    return true;
                }
            }
            catch (System.Exception e)
            {
                LastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Crea un modello in base al nome e alla lista di layer di input. Uso di transazioni per velocita'!
        /// </summary>
        /// <param name="csModelName">Nome del modello</param>
        /// <param name="cLayersSel">Lista di layer da includere per il modello. Aggiornabile tramite SaveModel</param>
        /// <returns></returns>
        public static bool CreateModel(string csModelName, List<AnpLayer> cLayersSel)
        {
            // Creates the block of a new model and writes its name and layer handles, wrapping the
            // work in its own shared transaction. The transaction is stopped on each exit path
            // that is reached after it was started, including the catch branch.
            try
            {
                // An empty layer list returns false before any transaction is started or any block
                // is created.
                if(cLayersSel.Count() == 0) return false;
                AnpTransactionMng.StartTransaction();
                // Next(1000000) yields 0..999999. This suffix keeps block names apart when the
                // same model name is used more than once; the lookups in this file identify models
                // by the XData name, not by the block name.
                int nRandom = new System.Random().Next(1000000);
                ObjectId blockId;
                // Block name example: model "Terreno" with suffix 4711 gives
                // "ANP_MODEL_TERRENO_4711". The upper-casing applies only to the block name; the
                // XData name below keeps the caller's casing.
                if (AnpBlockMng.CreateBlockTransaction("ANP_MODEL_" + csModelName.ToUpper() + "_" + nRandom.ToString(), out blockId))
                {
                    Program.AnpDocument.Database.SetXDataTransaction(blockId, AnpCommon.AppXDataName, "ANP_MODEL_NAME", csModelName);
                    long nLayerHandle;
                    AnpPromptMng.GetHandleByObjectIdTransaction(cLayersSel[0].ObjectId, out nLayerHandle);
                    // The first handle starts the string and each later one is prefixed with ':'.
                    // Layers with handles 255, 256 and 300 therefore give "255:256:300", with no
                    // leading or trailing separator.
                    string csHandles = nLayerHandle.ToString();
                    for (int k = 1; k < cLayersSel.Count; ++k)
                    {
                        AnpPromptMng.GetHandleByObjectIdTransaction(cLayersSel[k].ObjectId, out nLayerHandle);
                        csHandles += ":" + nLayerHandle.ToString();
                    }
                    Program.AnpDocument.Database.SetXDataTransaction(blockId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", csHandles);
                    AnpTransactionMng.StopTransaction();
                    return true;
                }
                AnpTransactionMng.StopTransaction();
                return false;
            }
            catch (System.Exception)
            {
                AnpTransactionMng.StopTransaction(); 
                return false;
            }
        }

        /// <summary>
        /// Nessun salvataggio su file. Ok per importazioni a raffica
        /// </summary>
        /// <param name="csModelName"></param>
        /// <param name="cLayersSel"></param>
        /// <returns></returns>
        public static bool CreateModelTransaction(string csModelName, List<AnpLayer> cLayersSel)
        {
            // Same block and XData writing as CreateModel(string, List), but it neither starts nor
            // stops a transaction. The caller must already hold the shared transaction and commit
            // it, which lets many models be created inside one transaction.
            try
            {
                if (cLayersSel.Count() == 0) return false;
                int nRandom = new System.Random().Next(1000000);
                ObjectId blockId;
                if (AnpBlockMng.CreateBlockTransaction("ANP_MODEL_" + csModelName.ToUpper() + "_" + nRandom.ToString(), out blockId))
                {
                    Program.AnpDocument.Database.SetXDataTransaction(blockId, AnpCommon.AppXDataName, "ANP_MODEL_NAME", csModelName);
                    long nLayerHandle;
                    AnpPromptMng.GetHandleByObjectIdTransaction(cLayersSel[0].ObjectId, out nLayerHandle);
                    string csHandles = nLayerHandle.ToString();
                    for (int k = 1; k < cLayersSel.Count; ++k)
                    {
                        AnpPromptMng.GetHandleByObjectIdTransaction(cLayersSel[k].ObjectId, out nLayerHandle);
                        csHandles += ":" + nLayerHandle.ToString();
                    }
                    Program.AnpDocument.Database.SetXDataTransaction(blockId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", csHandles);
                    return true;
                }
                return false;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Proposes the first free name of the form lblModel + number. Counting starts at the
        /// number of models plus one and goes up until ExistModel finds no match. Example: with
        /// models lblModel1, lblModel2 and lblModel4, the count is 3, so 4 is tried first, found to
        /// be taken, and lblModel5 is returned.
        /// </summary>
        public static string GetNewModelName()
        {
            try
            {
                List<AnpModel> cModels;
                Program.AnpDocument.Database.LoadModelsFromDb(out cModels);
                int nCnt = cModels.Count;
                do
                {
                    ++nCnt;
                } while (ExistModel(AnpCustomResource.lblModel + nCnt.ToString(), cModels));

                cModels = null;

                return AnpCustomResource.lblModel + nCnt.ToString();
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Builds the same kind of free name as GetNewModelName, but from the transaction-based
        /// model list. It returns only an in-memory AnpModel with that name; no block or XData is
        /// written, so the name becomes taken only once the caller creates the model.
        /// </summary>
        public static bool CreateModelName(out AnpModel cModel)
        {
            cModel=null;
            try
            {
                List<AnpModel> cModels;
                Program.AnpDocument.Database.LoadModelsFromDbTransaction(out cModels);
                int nCnt = cModels.Count;
                do
                {
                    ++nCnt;
                } while (ExistModel(AnpCustomResource.lblModel + nCnt.ToString(), cModels));
                cModel = new AnpModel(AnpCustomResource.lblModel + nCnt.ToString());
                return true;
            }
            catch (System.Exception e)
            {
                AnpPromptMng.WriteMessage(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Offsets every curve of the model by dVal and draws the results on csLayer. Entities that
        /// are not Curve are skipped, and a curve whose offset throws is ignored silently, so the
        /// result is Ok even when nothing was drawn. Only a null model returns InvalidInput.
        /// </summary>
        internal static AnpCommon.Status ApplyOffsetToModel(AnpModel cModel, double dVal, string csLayer)
        {
            if (cModel == null) return AnpCommon.Status.InvalidInput;

            List<ObjectId> cEntsId;
            // The empty string is passed as the entity-type filter to GetEntitiesFromModel; its
            // effect is decided by AnpLayerMng.GetEntIdArrayFromLayer.
            GetEntitiesFromModel(cModel, "", out cEntsId);
            DBObjectCollection cOffsetEntsLst = new DBObjectCollection();
            foreach (ObjectId cPolyId in cEntsId)
            {
                DBObject cEntity;
                AnpPromptMng.GetEntityById(cPolyId, out cEntity);

                if (cEntity is Curve cPoly)
                {
                    try
                    {
                        // GetOffsetCurves can return more than one curve for a single source (for
                        // example when an offset splits a shape), so every returned object is
                        // collected, not just the first.
                        DBObjectCollection cOffponsetEntsLst = cPoly.GetOffsetCurves(dVal);
                        foreach (DBObject item in cOffponsetEntsLst)
                        {
                            cOffsetEntsLst.Add(item);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            // Drawing happens only after all offsets are computed, so the new curves on csLayer
            // are not picked up while the model's curves are still being read.
            foreach (DBObject cEnt in cOffsetEntsLst)
            {
                AnpPromptMng.DrawCurve(cEnt as Curve, csLayer);
            }
            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Returns every offset curve of every model curve flattened into one collection; the
        /// caller cannot tell which source curve each result came from. The out collection is
        /// created before the null check, so it is empty, never null, on InvalidInput.
        /// </summary>
        internal static AnpCommon.Status GetOffsetCollectionFromModel(AnpModel cModel, double dVal, out DBObjectCollection cColls)
        {
            cColls = new DBObjectCollection();

            if (cModel == null) return AnpCommon.Status.InvalidInput;

            List<ObjectId> cEntsId;
            GetEntitiesFromModel(cModel, "", out cEntsId);
            foreach (ObjectId cPolyId in cEntsId)
            {
                DBObject cEntity;
                AnpPromptMng.GetEntityById(cPolyId, out cEntity);

                if (cEntity is Curve cPoly)
                {
                    try
                    {
                        DBObjectCollection cOffponsetEntsLst = cPoly.GetOffsetCurves(dVal);
                        foreach (DBObject item in cOffponsetEntsLst)
                        {
                            cColls.Add(item);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Keeps one DBObjectCollection per source curve instead of flattening. Non-curves and
        /// curves whose offset throws add no entry, so entry i matches the i-th curve that offset
        /// successfully, not the i-th entity of the model.
        /// </summary>
        internal static AnpCommon.Status GetOffsetCollectionsFromModel(AnpModel cModel, double dVal, out List<DBObjectCollection> cColls)
        {
            cColls = new List<DBObjectCollection>();

            if (cModel == null) return AnpCommon.Status.InvalidInput;

            List<ObjectId> cEntsId;
            GetEntitiesFromModel(cModel, "", out cEntsId);
            foreach (ObjectId cPolyId in cEntsId)
            {
                DBObject cEntity;
                AnpPromptMng.GetEntityById(cPolyId, out cEntity);

                if (cEntity is Curve cPoly)
                {
                    try
                    {
                        DBObjectCollection cOffsetEntsLst = cPoly.GetOffsetCurves(dVal);
                        cColls.Add(cOffsetEntsLst);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Returns only the first curve GetOffsetCurves produces, cast to Curve; any further pieces
        /// of the same offset are dropped.
        /// </summary>
        private static Curve GetOffsetCurve(Curve cLine1, double dR)
        {
            return cLine1.GetOffsetCurves(dR)[0] as Curve;
        }
        /// <summary>
        /// Passes the whole GetOffsetCurves result through to the caller.
        /// </summary>
        private static void GetOffsetCurve(Curve cLine1, double dR, out DBObjectCollection cColl)
        {
            cColl = cLine1.GetOffsetCurves(dR);
        }

        /// <summary>
        /// Non-transaction creation that also returns the new block's handle. There is no try/catch
        /// here, and cLayersSel[0] is read without a count check, so the list must hold at least
        /// one layer; an empty list throws ArgumentOutOfRangeException to the caller after the
        /// block and its name XData are already written.
        /// </summary>
        public static bool CreateModel(string csModelName, List<AnpLayer> cLayersSel, out long nModelHandle)
        {
            nModelHandle = 0;
            int nRandom = new System.Random().Next(10000000);
            ObjectId blockId;
            if (AnpBlockMng.CreateBlock("ANP_MODEL_" + csModelName.ToUpper() + "_" + nRandom.ToString(), out blockId))
            {
                AnpPromptMng.GetHandleByObjectId(blockId, out nModelHandle);
                long nMdlHandle = nModelHandle;
                Program.AnpDocument.Database.SetXData(blockId, AnpCommon.AppXDataName, "ANP_MODEL_NAME", csModelName);
                long nLayerHandle;
                AnpPromptMng.GetHandleByObjectId(cLayersSel[0].ObjectId, out nLayerHandle);
                string csHandles = nLayerHandle.ToString();
                for (int k = 1; k < cLayersSel.Count; ++k)
                {
                    AnpPromptMng.GetHandleByObjectId(cLayersSel[k].ObjectId, out nLayerHandle);
                    csHandles += ":" + nLayerHandle.ToString();
                }
                Program.AnpDocument.Database.SetXData(blockId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", csHandles);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Transaction twin of the previous overload: same block name, XData and handle output, but
        /// through the shared transaction, which the caller must have started. The same
        /// non-empty-list precondition applies.
        /// </summary>
        public static bool CreateModelTr(string csModelName, List<AnpLayer> cLayersSel, out long nModelHandle)
        {
            nModelHandle = 0;
            int nRandom = new System.Random().Next(10000000);
            ObjectId blockId;
            if (AnpBlockMng.CreateBlockTransaction("ANP_MODEL_" + csModelName.ToUpper() + "_" + nRandom.ToString(), out blockId))
            {
                //Genera l'Handle
                AnpPromptMng.GetHandleByObjectIdTransaction(blockId, out nModelHandle);

                long nMdlHandle = nModelHandle;
                Program.AnpDocument.Database.SetXDataTransaction(blockId, AnpCommon.AppXDataName, "ANP_MODEL_NAME", csModelName);
                long nLayerHandle;
                AnpPromptMng.GetHandleByObjectIdTransaction(cLayersSel[0].ObjectId, out nLayerHandle);
                string csHandles = nLayerHandle.ToString();
                for (int k = 1; k < cLayersSel.Count; ++k)
                {
                    AnpPromptMng.GetHandleByObjectIdTransaction(cLayersSel[k].ObjectId, out nLayerHandle);
                    csHandles += ":" + nLayerHandle.ToString();
                }
                Program.AnpDocument.Database.SetXDataTransaction(blockId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", csHandles);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ensures a model with cModel.Name exists. If a model with that name is stored, the
        /// caller's reference is replaced by the loaded model, so any layers set on the passed
        /// object are discarded. Otherwise a new block is created with an empty layer list, and the
        /// passed object receives the block's ObjectId and handle.
        /// </summary>
        public static bool CreateModel(ref AnpModel cModel)
        {
            AnpModel tpModel = new AnpModel(string.Empty);
            if (GetModelByName(cModel.Name, out tpModel))
            {
                cModel = tpModel;
                return true;
            }

            long nModelHandle = 0;
            int nRandom = new System.Random().Next(10000000);
            ObjectId blockId;
            if (AnpBlockMng.CreateBlock("ANP_MODEL_" + cModel.Name.ToUpper() + "_" + nRandom.ToString(), out blockId))
            {
                AnpPromptMng.GetHandleByObjectId(blockId, out nModelHandle);
                long nMdlHandle = nModelHandle;
                Program.AnpDocument.Database.SetXData(blockId, AnpCommon.AppXDataName, "ANP_MODEL_NAME", cModel.Name);
                // An empty "ANP_MODEL_LAYERS" value is written so the key exists; AddLayerToModel
                // needs GetXData to succeed on it before it appends.
                Program.AnpDocument.Database.SetXData(blockId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", "");
                cModel.ObjectId = blockId;
                cModel.Handle = nMdlHandle;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Transaction twin of CreateModel(ref AnpModel); the name lookup and the block creation
        /// both run inside the caller's shared transaction.
        /// </summary>
        public static bool CreateModelTransaction(ref AnpModel cModel)
        {
            AnpModel tpModel = new AnpModel(string.Empty);
            if (GetModelByNameTransaction(cModel.Name, out tpModel))
            {
                cModel = tpModel;
                return true;
            }

            long nModelHandle = 0;
            int nRandom = new System.Random().Next(10000000);
            ObjectId blockId;
            if (AnpBlockMng.CreateBlockTransaction("ANP_MODEL_" + cModel.Name.ToUpper() + "_" + nRandom.ToString(), out blockId))
            {
                //Genera l'Handle
                AnpPromptMng.GetHandleByObjectIdTr(blockId, out nModelHandle);

                long nMdlHandle = nModelHandle;
                Program.AnpDocument.Database.SetXDataTransaction(blockId, AnpCommon.AppXDataName, "ANP_MODEL_NAME", cModel.Name);
                Program.AnpDocument.Database.SetXDataTransaction(blockId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", "");
                cModel.ObjectId = blockId;
                cModel.Handle = nMdlHandle;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as the AnpLayer overload but takes layer ObjectIds directly. The list must be
        /// non-empty because element 0 is read unconditionally.
        /// </summary>
        public static bool CreateModel(string csModelName, List<ObjectId> cLayersSel, out long nModelHandle)
        {
            nModelHandle = 0;
            int nRandom = new System.Random().Next(10000000);
            ObjectId blockId;
            if (AnpBlockMng.CreateBlock("ANP_MODEL_" + csModelName.ToUpper() + "_" + nRandom.ToString(), out blockId))
            {
                AnpPromptMng.GetHandleByObjectId(blockId, out nModelHandle);
                long nMdlHandle = nModelHandle;
                Program.AnpDocument.Database.SetXData(blockId, AnpCommon.AppXDataName, "ANP_MODEL_NAME", csModelName);
                long nLayerHandle;
                AnpPromptMng.GetHandleByObjectId(cLayersSel[0], out nLayerHandle);
                string csHandles = nLayerHandle.ToString();
                for (int k = 1; k < cLayersSel.Count; ++k)
                {
                    AnpPromptMng.GetHandleByObjectId(cLayersSel[k], out nLayerHandle);
                    csHandles += ":" + nLayerHandle.ToString();
                }
                Program.AnpDocument.Database.SetXData(blockId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", csHandles);

                return true;
            }
            return false;
        }

        //Crea un modello generico al volo dove gli si possono aggiungere layers
        public static bool CreateModel()
        {
            // Picks the next free lblModel-plus-number name in the same way as GetNewModelName and
            // opens AnpModelDlg on a new, unsaved model with that name. The return value reflects
            // only whether the dialog closed with OK; whatever gets stored is up to the dialog.
            List<AnpModel> cModels;
            Program.AnpDocument.Database.LoadModelsFromDb(out cModels);
            int nCnt = cModels.Count;
            do
            {
                ++nCnt;
            } while (ExistModel(AnpCustomResource.lblModel + nCnt.ToString(), cModels));

            AnpModelDlg mdlDlg = new AnpModelDlg(new AnpModel(AnpCustomResource.lblModel + nCnt.ToString()), true);
            System.Windows.Forms.DialogResult dRet = Application.ShowModalDialog(mdlDlg );
            if(dRet == System.Windows.Forms.DialogResult.OK) return true;
            else return false;
        }

        /// <summary>
        /// Name match uses string ==, so it is ordinal and case-sensitive: "Model1" and "MODEL1"
        /// are different models here.
        /// </summary>
        private static bool ExistModel(string csName, List<AnpModel> cModelsList)
        {
            foreach (AnpModel item in cModelsList)
            {
                if (item.Name == csName) return true;
            }
            return false;
        }

        /// <summary>
        /// Creates or updates a model so that it lists csLayer and returns the model. An unknown
        /// layer returns false before anything is written.
        /// </summary>
        public static bool CreateModelLayer(string csModelName, string csLayer, out AnpModel cModel)
        {
            cModel = null;
            ObjectId cLayerId;
            if (!AnpLayerMng.GetLayerObjectId(csLayer, out cLayerId))
                return false;
            // Placeholder object named after the layer; both branches below replace it when they
            // succeed.
            cModel = new AnpModel(csLayer);

            List<AnpLayer> cSelectedLayers = new List<AnpLayer>();
            cSelectedLayers.Add(new AnpLayer(csLayer, cLayerId));

            if (!ExistModel(csModelName))
            {
                long nModelHandle;
                if (!CreateModel(csModelName, cSelectedLayers, out nModelHandle))
                    return false;
                if (!Program.AnpDocument.Database.GetModel(nModelHandle, out cModel))
                    return false;
            }
            else //Esiste gia'
            {
                if (!GetModelByName(csModelName, out cModel))
                    return false;
                // SaveModel is called with bClearLayers true, so for an existing model the stored
                // list is replaced by just this layer, not extended. The returned cModel was
                // loaded before the save and still shows the previous layers.
                if (!SaveModel(csModelName, cSelectedLayers, cModel.ObjectId, true))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// List version of CreateModelLayer. Every name is resolved first and any unknown layer
        /// aborts with false before anything is written.
        /// </summary>
        public static bool CreateModelLayer(string csModelName, List<string> cLayers, out AnpModel cModel)
        {
            cModel = null;

            ObjectId cLayerId = ObjectId.Null;
            List<AnpLayer> cSelectedLayers = new List<AnpLayer>();
            foreach (string item in cLayers)
            {
                if (!AnpLayerMng.GetLayerObjectId(item, out cLayerId))
                    return false;

                cSelectedLayers.Add(new AnpLayer(item, cLayerId));
            }

            // With an empty cLayers list, the new-model branch throws when CreateModel reads
            // element 0, while the existing-model branch stores an empty layer list.
            if (!ExistModel(csModelName))
            {
                long nModelHandle;
                if (!CreateModel(csModelName, cSelectedLayers, out nModelHandle))
                    return false;
                if (!Program.AnpDocument.Database.GetModel(nModelHandle, out cModel))
                    return false;
            }
            else //Esiste gia'
            {
                if (!GetModelByName(csModelName, out cModel))
                    return false;
                // As in the single-layer overload, bClearLayers true replaces the stored layers
                // with exactly the given ones, and the returned cModel reflects the state before
                // this save.
                if (!SaveModel(csModelName, cSelectedLayers, cModel.ObjectId, true))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Rewrites the model name and layer handles on the block cBlockId under the document lock.
        /// With bClearLayers true the layer list is rebuilt from cLayersSel; with false the new
        /// handles are appended to what is stored. Exceptions are printed to the prompt and give
        /// false.
        /// </summary>
        public static bool SaveModel(string csModelName, List<AnpLayer> cLayersSel, ObjectId cBlockId, bool bClearLayers)
        {
            try
            {
                using (Program.AnpDocument.ActiveDocument.LockDocument())
                {
                    string csLayers;
                    Program.AnpDocument.Database.GetXData(cBlockId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", out csLayers);
                    // The stored value is read even when it is then discarded, so the clear flag
                    // decides only whether the old handles survive, not whether the read happens.
                    if (bClearLayers) csLayers = "";
                    // The name is rewritten on every save, so SaveModel can also rename a model.
                    Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_MODEL_NAME", csModelName);
                    long nHandle;
                    List<long> cLyaerHandleProcd = new List<long>();
                    for (int j = 0; j < cLayersSel.Count; j++)
                    {
                        AnpPromptMng.GetHandleByObjectId(cLayersSel[j].ObjectId, out nHandle);
                        // Duplicates are filtered only among the handles of cLayersSel; handles
                        // already in the stored string are not compared. Example: stored "10:11",
                        // cLayersSel with handles 11 and 12, bClearLayers false gives
                        // "10:11:11:12"; with true it gives "11:12".
                        if (!cLyaerHandleProcd.Contains(nHandle))
                        {
                            cLyaerHandleProcd.Add(nHandle);
                            if (string.IsNullOrEmpty(csLayers))
                                csLayers = nHandle.ToString();
                            else
                                csLayers += ":" + nHandle.ToString();
                        }
                    }
                    Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", csLayers);
                    return true;
                }

            }
            catch (System.Exception e)
            {
                AnpPromptMng.WriteMessage(e.Message);
                return false;
            }

        }

        /// <summary>
        /// Transaction twin of SaveModel with the same clear and append rules. It takes no document
        /// lock and has no try/catch, so exceptions reach the caller and the result is otherwise
        /// always true.
        /// </summary>
        public static bool SaveModelTransaction(string csModelName, List<AnpLayer> cLayersSel, ObjectId cBlockId, bool bClearLayers)
        {
            string csLayers;
            Program.AnpDocument.Database.GetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", out csLayers);
            if (bClearLayers) csLayers = "";
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_MODEL_NAME", csModelName);
            long nHandle;
            List<long> cLyaerHandleProcd = new List<long>();
            for (int j = 0; j < cLayersSel.Count; j++)
            {
                AnpPromptMng.GetHandleByObjectIdTransaction(cLayersSel[j].ObjectId, out nHandle);
                if (!cLyaerHandleProcd.Contains(nHandle))
                {
                    cLyaerHandleProcd.Add(nHandle);
                    if (string.IsNullOrEmpty(csLayers))
                        csLayers = nHandle.ToString();
                    else
                        csLayers += ":" + nHandle.ToString();
                }
            }
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", csLayers);
            return true;
        }


        /// <summary>
        /// Adds the layer the entity lies on, so every other entity of that layer joins the model
        /// too.
        /// </summary>
        public static bool AddEntityToModel(AnpModel cModel, Entity cEnt)
        {
            return AddLayerToModel(cEnt.Layer, cModel);
        }

        /// <summary>
        /// Appends one layer to a model's stored handle list if it is not already there, and
        /// mirrors the change in cModel.Layers. It returns false if the block has no readable
        /// "ANP_MODEL_LAYERS" value or the layer name is unknown; true otherwise, including when
        /// the layer was already present and nothing was written.
        /// </summary>
        public static bool AddLayerToModel(string csLayerName, AnpModel cModel)
        {
            string csLayers;
            if (Program.AnpDocument.Database.GetXData(cModel.ObjectId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", out csLayers))
            {
                AnpLayer cLay;
                if (!AnpLayerMng.GetLayerFromName(csLayerName, out cLay))
                    return false;
                long nLayerHandle;
                AnpPromptMng.GetHandleByObjectId(cLay.ObjectId, out nLayerHandle);
                string csLayToStore = nLayerHandle.ToString();
                // Split on an empty string gives one empty item, which is skipped, so a model with
                // no layers yet reaches the append branch with bExist false.
                string[] cLayHdlStrArray = csLayers.Split(':');
                bool bExist = false;
                foreach (var item in cLayHdlStrArray)
                {
                    if (string.IsNullOrEmpty(item)) continue;
                    // Each stored segment is parsed with Convert.ToInt64 and compared as a number;
                    // a segment that is not a decimal integer throws FormatException out of this
                    // method.
                    if (Convert.ToInt64(item) == nLayerHandle)
                    {
                        bExist = true;
                        break;
                    }
                }

                if (!bExist)
                {
                    // An empty list receives the bare handle, otherwise ':' plus the handle.
                    // Example: "" with handle 255 becomes "255", and "255" with handle 300 becomes
                    // "255:300".
                    if (string.IsNullOrEmpty(csLayers)) csLayers += csLayToStore;
                    else csLayers = csLayers + ":" + csLayToStore;
                    Program.AnpDocument.Database.SetXData(cModel.ObjectId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", csLayers);
                    // The in-memory list is updated only when XData was written, so the object
                    // stays consistent with the drawing.
                    cModel.Layers.Add(cLay);
                }
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Transaction twin of AddLayerToModel: XData, layer lookup and handle lookup all use the
        /// caller's shared transaction, with the same rules and return values.
        /// </summary>
        public static bool AddLayerToModelTr(string csLayerName, AnpModel cModel)
        {
            string csLayers;
            if (Program.AnpDocument.Database.GetXDataTransaction(cModel.ObjectId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", out csLayers))
            {
                AnpLayer cLay;
                if (!AnpLayerMng.GetLayerFromNameTransaction(csLayerName, out cLay))
                    return false;
                long nLayerHandle;
                AnpPromptMng.GetHandleByObjectIdTransaction(cLay.ObjectId, out nLayerHandle);
                string csLayToStore = nLayerHandle.ToString();
                string[] cLayHdlStrArray = csLayers.Split(':');
                bool bExist = false;
                foreach (var item in cLayHdlStrArray)
                {
                    if (string.IsNullOrEmpty(item)) continue;
                    if (Convert.ToInt64(item) == nLayerHandle)
                    {
                        bExist = true;
                        break;
                    }
                }

                if (!bExist)
                {
                    if (string.IsNullOrEmpty(csLayers)) csLayers += csLayToStore;
                    else csLayers = csLayers + ":" + csLayToStore;
                    Program.AnpDocument.Database.SetXDataTransaction(cModel.ObjectId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", csLayers);
                    cModel.Layers.Add(cLay);
                }
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Loads all models and returns the first whose name matches exactly (case-sensitive). If
        /// two blocks carry the same name, the one LoadModelsFromDb lists first wins.
        /// </summary>
        public static bool GetModelByName(string csName, out AnpModel cModelOut)
        {
            cModelOut = null;
            List<AnpModel> cModels;
            Program.AnpDocument.Database.LoadModelsFromDb(out cModels);
            foreach (var item in cModels)
            {
                if (item.Name == csName)
                {
                    cModelOut = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as GetModelByName, matching the stored block handle instead of the name.
        /// </summary>
        public static bool GetModelByHandle(long nHandle, out AnpModel cModelOut)
        {
            cModelOut = null;
            List<AnpModel> cModels;
            Program.AnpDocument.Database.LoadModelsFromDb(out cModels);
            foreach (var item in cModels)
            {
                if (item.Handle == nHandle)
                {
                    cModelOut = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handle lookup inside the caller's shared transaction.
        /// </summary>
        public static bool GetModelByHandleTr(long nHandle, out AnpModel cModelOut)
        {
            cModelOut = null;
            List<AnpModel> cModels;
            Program.AnpDocument.Database.LoadModelsFromDbTransaction(out cModels);
            foreach (var item in cModels)
            {
                if (item.Handle == nHandle)
                {
                    cModelOut = item;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Name lookup inside the caller's shared transaction; exact, case-sensitive match, first
        /// hit wins.
        /// </summary>
        public static bool GetModelByNameTransaction(string csName, out AnpModel cModelOut)
        {
            cModelOut = null;
            List<AnpModel> cModels;
            Program.AnpDocument.Database.LoadModelsFromDbTransaction(out cModels);
            foreach (var item in cModels)
            {
                if (item.Name == csName)
                {
                    cModelOut = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads all models on every call; callers that test many names should load the list once
        /// and use the private list overload instead.
        /// </summary>
        public static bool ExistModel(string csName)
        {
            List<AnpModel> cModels;
            Program.AnpDocument.Database.LoadModelsFromDb(out cModels);
            foreach (var item in cModels)
            {
                if (item.Name == csName) return true;
            }
            return false;
        }

        /// <summary>
        /// Existence check inside the caller's shared transaction.
        /// </summary>
        public static bool ExistModelTransaction(string csName)
        {
            List<AnpModel> cModels;
            Program.AnpDocument.Database.LoadModelsFromDbTransaction(out cModels);
            foreach (var item in cModels)
            {
                if (item.Name == csName) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the model's layer names in stored order and, as a side effect, thaws and unlocks
        /// any frozen or locked layer. The Modify call passes false in the two positions that
        /// FrozenModel and the restore loops fill from IsFrozen and IsLocked, and keeps IsOff. The
        /// layers are not restored here, so they stay thawed and unlocked afterwards.
        /// </summary>
        public static bool GetLayersFromModel(AnpModel cModelSel, out List<string> cLayersList)
        {
            cLayersList = new List<string>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.Modify(item.Name, false, false, null, item.IsOff);
                cLayersList.Add(item.Name);
            }
            return true;
        }

        /// <summary>
        /// Transaction version of GetLayersFromModel; the layers are thawed and unlocked through
        /// ModifyTransaction and also left that way.
        /// </summary>
        public static bool GetLayersFromModelTransaction(AnpModel cModelSel, out List<string> cLayersList)
        {
            cLayersList = new List<string>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.ModifyTransaction(item.Name, false, false, null, item.IsOff);
                cLayersList.Add(item.Name);
            }
            return true;
        }

        /// <summary>
        /// Thaws and unlocks each model layer, then calls AnpLayerMng.Clear with true on it. The
        /// model block and its layer list are left as they are.
        /// </summary>
        public static bool ClearModel(AnpModel cModelSel)
        {
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.Modify(item.Name, false, false, null, item.IsOff);
                AnpLayerMng.Clear(item.Name, true);
            }
            return true;
        }

        /// <summary>
        /// Collects entity ids from all model layers, filtered by csEntType, after thawing and
        /// unlocking each frozen or locked layer without restoring it. A layer whose lookup fails
        /// adds nothing, and the method returns true in every case.
        /// </summary>
        public static bool GetEntitiesFromModel(AnpModel cModelSel, string csEntType, out List<ObjectId> cEntitiesList)
        {
            cEntitiesList = new List<ObjectId>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.Modify(item.Name, false, false, null, item.IsOff);
                ObjectId[] cEntsId;
                if (AnpLayerMng.GetEntIdArrayFromLayer(item.Name, csEntType, out cEntsId))
                    cEntitiesList.AddRange(cEntsId);
            }
            return true;
        }
        /// <summary>
        /// Transaction twin of GetEntitiesFromModel; the layer changes and id lookups run in the
        /// caller's shared transaction.
        /// </summary>
        public static bool GetEntitiesFromModelTr(AnpModel cModelSel, string csEntType, out List<ObjectId> cEntitiesList)
        {
            cEntitiesList = new List<ObjectId>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.ModifyTransaction(item.Name, false, false, null, item.IsOff);
                ObjectId[] cEntsId;
                if (AnpLayerMng.GetEntIdArrayFromLayerTransaction(item.Name, csEntType, out cEntsId))
                    cEntitiesList.AddRange(cEntsId);
            }
            return true;
        }

        /// <summary>
        /// Estrae i vertici delle polilinee del modello
        /// </summary>
        /// <param name="cModelSel">Modello Input</param>
        /// <param name="cPolyList">Lista dei vertici delle polilinee</param>
        public static void GetPolyLineFromModel(AnpModel cModelSel, out List<List<Point3d>> cPolyList)
        {
            // The comma-separated filter asks for both lightweight and old-style polylines. Each
            // polyline becomes one inner list of its vertices, in the order the layers and
            // entities are returned.
            cPolyList = new List<List<Point3d>>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.Modify(item.Name, false, false, null, item.IsOff);
                List<DBObject> cPolyArray;
                AnpLayerMng.GetEntitiesArrayFromLayer(item.Name, "LWPOLYLINE,POLYLINE", out cPolyArray);
                foreach (var pObj in cPolyArray)
                {
                    List<Point3d> cPoly = AnpPolylineMng.GetPoints3DFromPolyline(pObj.ObjectId);
                    cPolyList.Add(cPoly);
                }
            }
        }
        /// <summary>
        /// Transaction variant: vertices are read through AnpTransactionMng.m_ta, so the shared
        /// transaction must be open before this is called.
        /// </summary>
        public static void GetPolyLineFromModelTransaction(AnpModel cModelSel, out List<List<Point3d>> cPolyList)
        {
            cPolyList = new List<List<Point3d>>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.ModifyTransaction(item.Name, false, false, null, item.IsOff);
                List<DBObject> cPolyArray;
                AnpLayerMng.GetEntitiesArrayFromLayerTransaction(item.Name, "LWPOLYLINE,POLYLINE", out cPolyArray);
                foreach (var pObj in cPolyArray)
                {
                    List<Point3d> cPoly = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, pObj.ObjectId);
                    cPolyList.Add(cPoly);
                }
            }
        }

        /// <summary>
        /// Returns each LINE of the model as a two-point list, start point first, then end point.
        /// </summary>
        public static void GetLineFromModel(AnpModel cModelSel, out List<List<Point3d>> cPointLineList)
        {
            cPointLineList = new List<List<Point3d>>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.Modify(item.Name, false, false, null, item.IsOff);
                List<DBObject> cLineArray;
                AnpLayerMng.GetEntitiesArrayFromLayer(item.Name, "LINE", out cLineArray);
                foreach (var pObj in cLineArray)
                {
                    // The direct cast assumes the "LINE" filter only returns Line objects;
                    // anything else throws InvalidCastException.
                    Line cLine = (Line)pObj;
                    List<Point3d> cPoints = new List<Point3d> { cLine.StartPoint, cLine.EndPoint };
                    cPointLineList.Add(cPoints);
                }
            }
        }

        /// <summary>
        /// Transaction twin of GetLineFromModel, with the same start/end point pairs.
        /// </summary>
        public static void GetLineFromModelTransaction(AnpModel cModelSel, out List<List<Point3d>> cPointLineList)
        {
            cPointLineList = new List<List<Point3d>>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.ModifyTransaction(item.Name, false, false, null, item.IsOff);
                List<DBObject> cLineArray;
                AnpLayerMng.GetEntitiesArrayFromLayerTransaction(item.Name, "LINE", out cLineArray);
                foreach (var pObj in cLineArray)
                {
                    Line cLine = (Line)pObj;
                    List<Point3d> cPoints = new List<Point3d> { cLine.StartPoint, cLine.EndPoint };
                    cPointLineList.Add(cPoints);
                }
            }
        }

        /// <summary>
        /// Like GetLineFromModel, but wraps each line in an AnpLine and keeps the source ObjectId
        /// so callers can get back to the drawing entity.
        /// </summary>
        public static void GetLinesFromModel(AnpModel cModelSel, out List<AnpLine> cLinesList)
        {
            cLinesList=new List<AnpLine>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.Modify(item.Name, false, false, null, item.IsOff);
                List<DBObject> cLineArray;
                AnpLayerMng.GetEntitiesArrayFromLayer(item.Name, "LINE", out cLineArray);
                foreach (var pObj in cLineArray)
                {
                    Line cLine = (Line)pObj;
                    AnpLine cAnpLine = new AnpLine(cLine.StartPoint, cLine.EndPoint);
                    // AnpLine is built from the two points only, so the id has to be set
                    // separately.
                    cAnpLine.ObjectID = cLine.ObjectId;
                    cLinesList.Add(cAnpLine);
                }
            }
        }

        /// <summary>
        /// Collects the model's POINT entities. The `as` cast means an object of another type would
        /// be added as null rather than throwing.
        /// </summary>
        public static void GetPointsFromModel(AnpModel cModelSel, out List<DBPoint> cPointList)
        {
            cPointList = new List<DBPoint>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.Modify(item.Name, false, false, null, item.IsOff);
                List<DBObject> cPointArray;
                AnpLayerMng.GetEntitiesArrayFromLayer(item.Name, "POINT", out cPointArray);
                foreach (var pObj in cPointArray)
                {
                    cPointList.Add(pObj as DBPoint);
                }
            }
        }
        /// <summary>
        /// Converts the model's points into named AnpPoints of type MODELPOINT, copying each
        /// point's position and ObjectId.
        /// </summary>
        public static void GetAnpPointsFromModel(AnpModel cModel, out List<AnpPoint> cPointsList)
        {
            cPointsList = new List<AnpPoint>();
            // 1-based counter that advances for every point, named or not. Example: if the first
            // two points carry ANP_POINT_NAME and the third does not, the third is named "3".
            int i = 1;
            List<DBPoint> cPointsArray;
            GetPoints3DFromModel(cModel, out cPointsArray);
            foreach (DBPoint item in cPointsArray)
            {
                string csName;
                // A point without the ANP_POINT_NAME XData value falls back to its position
                // number.
                if (!Program.AnpDocument.Database.GetXData(item.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_NAME", out csName))
                    csName = i.ToString();
                AnpPoint cPoint = new AnpPoint(csName, item.Position, AnpPointType.MODELPOINT);
                cPoint.ObjectId = item.ObjectId;
                cPointsList.Add(cPoint);
                ++i;
            }
        }
        /// <summary>
        /// Same body as GetPointsFromModel: thaws and unlocks the layers, then collects POINT
        /// entities as DBPoint.
        /// </summary>
        public static void GetPoints3DFromModel(AnpModel cModelSel, out List<DBPoint> cPointsList)
        {
            cPointsList = new List<DBPoint>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.Modify(item.Name, false, false, null, item.IsOff);
                List<DBObject> cPointArray;
                AnpLayerMng.GetEntitiesArrayFromLayer(item.Name, "POINT", out cPointArray);
                foreach (var pObj in cPointArray)
                {
                    cPointsList.Add(pObj as DBPoint);
                }
            }
        }
        /// <summary>
        /// Transaction twin of GetPoints3DFromModel.
        /// </summary>
        public static void GetPoints3DFromModelTransaction(AnpModel cModelSel, out List<DBPoint> cPointsList)
        {
            cPointsList = new List<DBPoint>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.ModifyTransaction(item.Name, false, false, null, item.IsOff);
                List<DBObject> cPointArray;
                AnpLayerMng.GetEntitiesArrayFromLayerTransaction(item.Name, "POINT", out cPointArray);
                foreach (var pObj in cPointArray)
                {
                    cPointsList.Add(pObj as DBPoint);
                }
            }
        }

        /// <summary>
        /// Collects CIRCLE entities of all model layers.
        /// </summary>
        public static void GetCirclesFromModel(AnpModel cModelSel, out List<Circle> cPointsList)
        {
            cPointsList = new List<Circle>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.Modify(item.Name, false, false, null, item.IsOff);
                List<DBObject> cCirclesArray;
                AnpLayerMng.GetEntitiesArrayFromLayer(item.Name, "CIRCLE", out cCirclesArray);
                foreach (var pObj in cCirclesArray)
                {
                    cPointsList.Add(pObj as Circle);
                }
            }
        }

        /// <summary>
        /// Transaction twin of GetCirclesFromModel.
        /// </summary>
        public static void GetCirclesFromModelTransaction(AnpModel cModelSel, out List<Circle> cPointsList)
        {
            cPointsList = new List<Circle>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.ModifyTransaction(item.Name, false, false, null, item.IsOff);
                List<DBObject> cCirclesArray;
                AnpLayerMng.GetEntitiesArrayFromLayerTransaction(item.Name, "CIRCLE", out cCirclesArray);
                foreach (var pObj in cCirclesArray)
                {
                    cPointsList.Add(pObj as Circle);
                }
            }
        }

        /// <summary>
        /// Block references are requested under both type names given in the filter,
        /// "BLOCKREFERENCE" and "INSERT".
        /// </summary>
        public static void GetBlocksFromModel(AnpModel cModelSel, out List<BlockReference> cBlocksList)
        {
            cBlocksList = new List<BlockReference>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.Modify(item.Name, false, false, null, item.IsOff);
                List<DBObject> cBlockArray;
                // Whether the two names in the filter return the same entities twice depends on
                // GetEntitiesArrayFromLayer.
                AnpLayerMng.GetEntitiesArrayFromLayer(item.Name, "BLOCKREFERENCE,INSERT", out cBlockArray);
                foreach (var pObj in cBlockArray)
                {
                    cBlocksList.Add(pObj as BlockReference);
                }
            }
        }

        /// <summary>
        /// Transaction twin of GetBlocksFromModel.
        /// </summary>
        public static void GetBlocksFromModelTransaction(AnpModel cModelSel, out List<BlockReference> cBlocksList)
        {
            cBlocksList = new List<BlockReference>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.ModifyTransaction(item.Name, false, false, null, item.IsOff);
                List<DBObject> cBlockArray;
                AnpLayerMng.GetEntitiesArrayFromLayerTransaction(item.Name, "BLOCKREFERENCE,INSERT", out cBlockArray);
                foreach (var pObj in cBlockArray)
                {
                    cBlocksList.Add(pObj as BlockReference);
                }
            }
        }

        /// <summary>
        /// Single-line TEXT goes into the first list and MTEXT into the second, with two lookups
        /// per layer.
        /// </summary>
        public static void GetTextsFromModel(AnpModel cModelSel, out List<DBText> cTextsList1, out List<MText> cTextsList2)
        {
            cTextsList1 = new List<DBText>();
            cTextsList2 = new List<MText>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.Modify(item.Name, false, false, null, item.IsOff);
                List<DBObject> cTextArray;
                // The same cTextArray variable is reused for the MTEXT lookup below, which
                // overwrites it.
                AnpLayerMng.GetEntitiesArrayFromLayer(item.Name, "TEXT", out cTextArray);
                foreach (var pObj in cTextArray)
                {
                    cTextsList1.Add(pObj as DBText);
                }
                AnpLayerMng.GetEntitiesArrayFromLayer(item.Name, "MTEXT", out cTextArray);
                foreach (var pObj in cTextArray)
                {
                    cTextsList2.Add(pObj as MText);
                }
            }
        }

        /// <summary>
        /// Transaction twin of GetTextsFromModel.
        /// </summary>
        public static void GetTextsFromModelTransaction(AnpModel cModelSel, out List<DBText> cTextsList1, out List<MText> cTextsList2)
        {
            cTextsList1 = new List<DBText>();
            cTextsList2 = new List<MText>();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.ModifyTransaction(item.Name, false, false, null, item.IsOff);
                List<DBObject> cTextArray;
                AnpLayerMng.GetEntitiesArrayFromLayerTransaction(item.Name, "TEXT", out cTextArray);
                foreach (var pObj in cTextArray)
                {
                    cTextsList1.Add(pObj as DBText);
                }
                AnpLayerMng.GetEntitiesArrayFromLayerTransaction(item.Name, "MTEXT", out cTextArray);
                foreach (var pObj in cTextArray)
                {
                    cTextsList2.Add(pObj as MText);
                }
            }
        }

        /// <summary>
        /// Reads only 3D faces (Face) from the layers that AnpModel.GetTargetLayers derives from
        /// csLayer, and turns them into AnpEntity faces through AnpFacesMng. An empty or null name
        /// returns false with an empty list.
        /// </summary>
        public static bool GetFaces3DFromLayer(string csLayer, out List<AnpEntity> cFacesList)
        {
            cFacesList = new List<AnpEntity>();
            if (string.IsNullOrEmpty(csLayer))
                return false;

            List<DBObject> cPolyArray = new List<DBObject>();
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Database cDB = Program.AnpDocument.ActiveDatabase;
                HashSet<string> setLayers = AnpModel.GetTargetLayers(csLayer);
                // Only Face objects are requested here; polylines on the layer are not considered.
                HashSet<Type> setTypes = new HashSet<Type> { typeof(Face) };
                cPolyArray = AnpLayerMng.GetEntitiesByTypeAndLayer(setLayers, setTypes);
            }

            return AnpFacesMng.GetFaces3D(cPolyArray, out cFacesList);
        }

        /// <summary>
        /// Reads faces from the model's layers under the document lock, accepting lightweight, 2D
        /// and 3D polylines as well as 3D faces, and hands them to AnpFacesMng.GetFaces3D.
        /// </summary>
        public static bool GetFaces3DFromModel(AnpModel cModelSel, out List<AnpEntity> cFacesList)
        {
            cFacesList = new List<AnpEntity>();

            List<DBObject> cPolyArray = new List<DBObject>();
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Database cDB = Program.AnpDocument.ActiveDatabase;
                HashSet<string> setLayers = AnpModel.GetTargetLayers(cModelSel.Layers);
                HashSet<Type> setTypes = new HashSet<Type> { typeof(Polyline), typeof(Polyline2d), typeof(Face), typeof(Polyline3d) };
                cPolyArray = AnpLayerMng.GetEntitiesByTypeAndLayer(setLayers, setTypes);
            }

            // Resets each layer to the frozen, locked and off flags captured in its AnpLayer, even
            // though this method did not change them first.
            foreach (AnpLayer item in cModelSel.Layers)
            {
                AnpLayerMng.Modify(item.Name, item.IsFrozen, item.IsLocked, null, item.IsOff);
            }

            return AnpFacesMng.GetFaces3D(cPolyArray, out cFacesList);
        }

        /// <summary>
        /// Variant that reads only Face objects through the transaction-based lookup and takes no
        /// document lock, so the caller must hold the shared transaction. The layer reset still
        /// uses the non-transaction Modify.
        /// </summary>
        public static bool GetFaces3DFromModelTrHS(AnpModel cModelSel, out List<AnpEntity> cFacesList)
        {
            cFacesList = new List<AnpEntity>();

            List<DBObject> cPolyArray = new List<DBObject>();
            Database cDB = Program.AnpDocument.ActiveDatabase;
            HashSet<string> setLayers = AnpModel.GetTargetLayers(cModelSel.Layers);
            HashSet<Type> setTypes = new HashSet<Type> { typeof(Face) };
            cPolyArray = AnpLayerMng.GetEntitiesByTypeAndLayerTr(setLayers, setTypes);

            foreach (AnpLayer item in cModelSel.Layers)
            {
                AnpLayerMng.Modify(item.Name, item.IsFrozen, item.IsLocked, null, item.IsOff);
            }

            return AnpFacesMng.GetFaces3D(cPolyArray, out cFacesList);
        }

        /// <summary>
        /// Single-layer variant: only the named layer is searched, with no layer-name expansion and
        /// no layer reset.
        /// </summary>
        public static bool GetFaces3DFromModelTrHS(string csLayer, out List<AnpEntity> cFacesList)
        {
            cFacesList = new List<AnpEntity>();

            List<DBObject> cPolyArray = new List<DBObject>();
            Database cDB = Program.AnpDocument.ActiveDatabase;
            HashSet<string> setLayers = new HashSet<string> { csLayer };
            HashSet<Type> setTypes = new HashSet<Type> { typeof(Face) };
            cPolyArray = AnpLayerMng.GetEntitiesByTypeAndLayerTr(setLayers, setTypes);
            return AnpFacesMng.GetFaces3D(cPolyArray, out cFacesList);
        }

        /// <summary>
        /// Returns the model's entities, as opened DBObjects, that match csFlter. Each layer is
        /// thawed and unlocked, its ids are read again and opened read-only in a per-layer
        /// transaction, and finally every layer is reset to its captured flags. The method always
        /// returns true.
        /// </summary>
        public static bool GetEntsFromModel(AnpModel cModelSel, string csFlter, out List<DBObject> cObjIdList)
        {
            cObjIdList = new List<DBObject>();

            // First pass: counts the matching ids over all layers into nTot.
            int nTot = 0;
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.Modify(item.Name, false, false, null, item.IsOff);
                ObjectId[] cIdObjLayArray;
                AnpLayerMng.GetEntIdArrayFromLayer(item.Name, csFlter, out cIdObjLayArray);
                nTot += cIdObjLayArray.Length;
            }
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Database cDB = Program.AnpDocument.ActiveDatabase;
                int nCnt = 1;
                foreach (AnpLayer item in cModelSel.Layers)
                {
                    //Elimino il locking e il freezing dei layers se esistono
                    if (item.IsFrozen || item.IsLocked)
                        AnpLayerMng.Modify(item.Name, false, false, null, item.IsOff);
                    ObjectId[] cIdObjLayArray;
                    AnpLayerMng.GetEntIdArrayFromLayer(item.Name, csFlter, out cIdObjLayArray);
                    // A separate transaction is started and committed for each layer; the objects
                    // added to cObjIdList were opened in these transactions.
                    using (Transaction ta = cDB.TransactionManager.StartTransaction())
                    {
                        //Per ogni ID del layer, trova l'oggetto e lo aggiunge alla lista
                        foreach (var objId in cIdObjLayArray)
                        {
                            DBObject pObj = ta.GetObject(objId, OpenMode.ForRead);
                            cObjIdList.Add(pObj);
                            // nCnt starts at 1 and keeps counting across layers, so the progress
                            // value is the running number of objects read so far.
                            Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, false, nCnt++);
                        }
                        ta.Commit();
                    }
                }
            }
            //Ripristina lo stato originale dei layers
            foreach (AnpLayer item in cModelSel.Layers)
            {
                // Restores the frozen, locked and off state captured in each AnpLayer, undoing the
                // thaw and unlock done above.
                AnpLayerMng.Modify(item.Name, item.IsFrozen, item.IsLocked, null, item.IsOff);
            }

            return true;
        }


        /// <summary>
        /// Transaction version of the face reader, which needs the shared transaction to be open.
        /// It runs two passes over the layers: the first only counts polylines and 3D faces to size
        /// the progress bar, the second opens each object through AnpTransactionMng.m_ta. The
        /// layers are then reset and the objects are converted by
        /// AnpFacesMng.GetFaces3DTransaction.
        /// </summary>
        public static bool GetFaces3DFromModelTransaction(AnpModel cModelSel, out List<AnpEntity> cFacesList)
        {
            int nTot = 0;
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.ModifyTransaction(item.Name, false, false, null, item.IsOff);
                ObjectId[] cIdObjLayArray;
                AnpLayerMng.GetEntIdArrayFromLayerTransaction(item.Name, "LWPOLYLINE,POLYLINE,3DFACE", out cIdObjLayArray);
                nTot += cIdObjLayArray.Length;
            }
            // The call with true and the total comes before every per-object call with false, so
            // the bar is set up before it advances from 1 to nTot.
            Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, nTot);

            cFacesList = new List<AnpEntity>();
            List<DBObject> cDBPolyArray = new List<DBObject>();
            int nCnt = 1;
            foreach (AnpLayer item in cModelSel.Layers)
            {
                //Elimino il locking e il freezing dei layers se esistono
                if (item.IsFrozen || item.IsLocked)
                    AnpLayerMng.ModifyTransaction(item.Name, false, false, null, item.IsOff);
                ObjectId[] cIdObjLayArray;
                AnpLayerMng.GetEntIdArrayFromLayerTransaction(item.Name, "LWPOLYLINE,POLYLINE,3DFACE", out cIdObjLayArray);
                //Per ogni ID del layer, trova l'oggetto e lo aggiunge alla lista
                foreach (var objId in cIdObjLayArray)
                {
                    // Objects are opened read-only in the shared transaction and stay valid until
                    // the caller stops it.
                    DBObject pObj = AnpTransactionMng.m_ta.GetObject(objId, OpenMode.ForRead);
                    cDBPolyArray.Add(pObj);
                    Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, false, nCnt++);
                }
            }
            //Ripristina lo stato originale dei layers
            foreach (AnpLayer item in cModelSel.Layers)
            {
                // Restores the captured frozen, locked and off flags of each layer once all
                // objects have been read.
                AnpLayerMng.ModifyTransaction(item.Name, item.IsFrozen, item.IsLocked, null, item.IsOff);
            }

            // The list built above is replaced by the one GetFaces3DTransaction returns through
            // its out parameter.
            return AnpFacesMng.GetFaces3DTransaction(cDBPolyArray, out cFacesList);
        }

        /// <summary>
        /// Takes the vertices of the polyline cPolyEntId, lets AnpProfileMng.GetProfilePoints
        /// compute the matching points against cModel, and redraws csLayer with the result as a 3D
        /// polyline and/or single points. It returns false and draws nothing when no profile points
        /// come back.
        /// </summary>
        public static bool DrawIntersectPolyPointsWithModel(string csLayer, AnpModel cModel, ObjectId cPolyEntId, bool bDrawPoly, bool bDrawPoints)
        {
            List<Point3d> cPolySelPoints = AnpPolylineMng.GetPoints3DFromPolyline(cPolyEntId);
            List<AnpPoint> cAnpPoints;
            DBObject cEntity;
            AnpPromptMng.GetEntityById(cPolyEntId, out cEntity);
            // The closed flag is read from the source polyline here so that the drawn 3D polyline
            // can be closed the same way later.
            bool bIsPolyClosed = AnpPolylineMng.IsPolylineClosed(cEntity as Entity);
            AnpUtil.GetAnpPoints(cPolySelPoints, AnpPointType.MODELPOINT, out cAnpPoints);
            AnpProfileMng cProfMng = new AnpProfileMng();
            List<Point3d> cFinalPoints;
            List<AnpPoint> cFinalAnpPoints;
            cProfMng.GetProfilePoints(null, cAnpPoints, cModel, true, true, "Processing...", 1, out cFinalAnpPoints);
            if (cFinalAnpPoints.Count == 0)
                return false;
            AnpUtil.GetPoints(cFinalAnpPoints, out cFinalPoints);

            ObjectId cLayerId;
            AnpLayerMng.Create(csLayer, out cLayerId);
            // The undo mark starts before the layer is cleared, so clearing and redrawing undo
            // together as one step.
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            // The layer is emptied first, so repeated runs replace the previous result instead of
            // piling up on it.
            AnpLayerMng.Clear(csLayer, true);
            if (bDrawPoly)
            {
                // The COM interface cast assumes DrawPolyline3D returns an IAcad3DPolyline; its
                // Closed property is then set through interop.
                IAcad3DPolyline cPline = (IAcad3DPolyline)AnpPromptMng.DrawPolyline3D(cFinalPoints, csLayer, false);
                cPline.Closed = bIsPolyClosed;
            }
            if (bDrawPoints)
            {
                foreach (Point3d item in cFinalPoints)
                {
                    AnpPromptMng.DrawPoint(item, csLayer);
                }
            }

            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();

            // The regen refreshes the display after the drawing changes.
            AnpPromptMng.Regen();
            return true;
        }

        /// <summary>
        /// Freezes every model layer that is not frozen yet, keeping its locked and off flags. An
        /// exception on one layer is swallowed so the rest are still processed.
        /// </summary>
        public static void FrozenModel(AnpModel cModel)
        {
            foreach (AnpLayer item in cModel.Layers)
            {
                try
                {
                    if (!item.IsFrozen)
                        AnpLayerMng.Modify(item.Name, true, item.IsLocked, null, item.IsOff);
                }
                catch (System.Exception)
                { }
            }
        }

        /// <summary>
        /// Turns off every model layer that is not off yet, keeping its frozen and locked flags; a
        /// failing layer is skipped.
        /// </summary>
        public static void HiddenModel(AnpModel cModel)
        {
            foreach (AnpLayer item in cModel.Layers)
            {
                try
                {
                    if (!item.IsOff)
                        AnpLayerMng.Modify(item.Name, item.IsFrozen, item.IsLocked, null, true);
                }
                catch (System.Exception)
                { }
            }
        }

        /// <summary>
        /// Transaction twin of HiddenModel through ModifyTransaction.
        /// </summary>
        public static void HiddenModelTr(AnpModel cModel)
        {
            foreach (AnpLayer item in cModel.Layers)
            {
                try
                {
                    if (!item.IsOff)
                        AnpLayerMng.ModifyTransaction(item.Name, item.IsFrozen, item.IsLocked, null, true);
                }
                catch (System.Exception)
                { }
            }
        }

        /// <summary>
        /// Builds the union of the layers of the models behind the given surfaces, keeping
        /// first-seen order and dropping repeated names. Each surface's model is loaded through its
        /// ModelHandle.
        /// </summary>
        internal static List<AnpLayer> GetLayersFromSurfaces(List<AnpSurface> cSurfacesList)
        {
            List<AnpLayer> cLayers = new List<AnpLayer>();
            foreach (AnpSurface item in cSurfacesList)
            {
                AnpModel cModel;
                Program.AnpDocument.Database.GetModel(item.ModelHandle, out cModel);
                // Surface layers are excluded: names are upper-cased before the prefix test, so
                // the test matches only when AnpCommon.LayerSuperfici is itself upper case.
                // "ANP_SUPERFICI_CONTORNO" is the one such layer that is kept.
                foreach (var pLay in cModel.Layers)
                {
                    //Non selezionare i layer delle superfici, tranne il CONTORNO
                    if (pLay.Name.ToUpper().StartsWith(AnpCommon.LayerSuperfici) && pLay.Name.ToUpper() != "ANP_SUPERFICI_CONTORNO") continue;
                    bool bContins = false;
                    foreach (var cLayer in cLayers)
                    {
                        if (cLayer.Name == pLay.Name)
                        {
                            bContins = true;
                            break;
                        }
                    }
                    // Duplicates are detected by exact, case-sensitive name, so two models sharing
                    // a layer add it only once.
                    if (!bContins)
                        cLayers.Add(pLay);
                }
            }

            return cLayers;
        }

        /// <summary>
        /// Deletes a model's block unless some stored profile references the model's handle; in
        /// that case a warning is shown and nothing changes.
        /// </summary>
        internal static void DeleteModel(AnpModel cModel)
        {
            List<AnpProfile> cProfilesList = new List<AnpProfile>();
            Program.AnpDocument.Database.LoadProfilesFromDb(out cProfilesList);
            foreach (AnpProfile item in cProfilesList)
            {
                // A single referencing profile is enough to refuse the deletion, which keeps
                // profiles from pointing at a missing model.
                if (item.ModelHandle == cModel.Handle)
                {
                    AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoDelObjSel);
                    return;
                }
            }
            // The XData blanking and the block deletion share one undo mark, so a single undo
            // brings the model back whole.
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            // Name and layer list are cleared before the delete, so the block no longer carries
            // model data even if the delete itself does not go through.
            Program.AnpDocument.Database.SetXData(cModel.ObjectId, AnpCommon.AppXDataName, "ANP_MODEL_NAME", "");
            Program.AnpDocument.Database.SetXData(cModel.ObjectId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", "");
            AnpBlockMng.Delete(cModel.ObjectId);
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }

        /// <summary>
        /// Same body as DeleteModel: the profile check, XData blanking and block deletion all go
        /// through the non-transaction calls.
        /// </summary>
        internal static void DeleteModelTr(AnpModel cModel)
        {
            List<AnpProfile> cProfilesList = new List<AnpProfile>();
            Program.AnpDocument.Database.LoadProfilesFromDb(out cProfilesList);
            foreach (AnpProfile item in cProfilesList)
            {
                if (item.ModelHandle == cModel.Handle)
                {
                    AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoDelObjSel);
                    return;
                }
            }
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            Program.AnpDocument.Database.SetXData(cModel.ObjectId, AnpCommon.AppXDataName, "ANP_MODEL_NAME", "");
            Program.AnpDocument.Database.SetXData(cModel.ObjectId, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", "");
            AnpBlockMng.Delete(cModel.ObjectId);
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }

        /// <summary>
        /// With v true each model layer is made visible and also thawed; with v false the layers
        /// are only made invisible and their frozen state is left alone. All changes share one undo
        /// mark.
        /// </summary>
        internal static void SetVisibility(AnpModel cModelSel, bool v)
        {
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            foreach (AnpLayer item in cModelSel.Layers)
            {
                AnpLayerMng.SetVisibility(item.Name, v, false);
                if (v) AnpLayerMng.Frozen(item.Name, false);
            }
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }

        /// <summary>
        /// Asks for an insertion point, sums region areas and solid volumes per model over all
        /// model layers, and inserts a three-column table with one row per model that has a
        /// non-zero total.
        /// </summary>
        public static void PlotAbacus()
        {
            AbacusModelFramer cAbacusFramer = new AbacusModelFramer();
            Point3d cPointPlot;
            // Any non-zero return from SelectPoint (for example a cancelled pick) ends the command
            // before models are loaded.
            if (AnpPromptMng.SelectPoint(out cPointPlot, "\n Select point") != 0)
                return;
            List<AnpModel> cModels;
            // If LoadModelsFromDb reports failure, a message is printed and no table is drawn.
            if(!Program.AnpDocument.Database.LoadModelsFromDb(out cModels))
            {
                AnpPromptMng.WriteMessage("No models found.");
                return;
            }
            //Seleziona tutti i modelli
            foreach (AnpModel item in cModels)
            {
                List<string> cLayersList;
                // GetLayersFromModel also thaws and unlocks each model layer and leaves them that
                // way.
                GetLayersFromModel(item, out cLayersList);
                ObjectId[] cEntsId;

                //INIZIALIZZAZIONE DELLE SOMME
                double dTotAreaMod = 0.0;
                double dTotVolMod = 0.0;

                foreach (string csLayer in cLayersList)
                {
                    //REGIONI
                    AnpPromptMng.GetEntitiesIdByType("REGION", csLayer, out cEntsId);
                    //Scorre tutte le regioni presenti nel layer
                    foreach (ObjectId objectId in cEntsId)
                    {
                        DBObject cObj;
                        AnpPromptMng.GetEntityById(objectId, out cObj);
                        Region region = cObj as Region;
                        // Each region's Area is added to the model's area total, across all of its
                        // layers.
                        dTotAreaMod += region.Area;
                    }

                    //Volumi
                    AnpPromptMng.GetEntitiesIdByType("3DSOLID", csLayer, out cEntsId);
                    //Scorre tutti i solidi presenti nel layer
                    foreach (ObjectId objectId in cEntsId)
                    {
                        DBObject cObj;
                        AnpPromptMng.GetEntityById(objectId, out cObj);
                        Solid3d cSolid = cObj as Solid3d;
                        // The volume comes from the solid's MassProperties and is summed per model
                        // the same way as the areas.
                        dTotVolMod += cSolid.MassProperties.Volume;
                    }
                }

                // The prompt line shows the area with two decimals in the current culture, for
                // example "Model1=1234.57".
                AnpPromptMng.WriteMessage(item.Name + "=" + dTotAreaMod.ToString("N2"));

                AbacusModelFramerCell cRow = new AbacusModelFramerCell();
                cRow.Col1 = item.Name;

                // A fresh NumberFormatInfo with zero decimals and an apostrophe as group separator
                // formats the table cells. Example: 12345.6 with "N" gives "12'346".
                NumberFormatInfo cNfi = new NumberFormatInfo();
                cNfi.NumberDecimalDigits = 0;
                cNfi.NumberGroupSeparator = "'";
                int cellCnt = 0;
                // A total that is exactly zero leaves its cell empty rather than writing "0".
                if (dTotAreaMod != 0.0)
                {
                    cRow.Col2 = dTotAreaMod.ToString("N", cNfi);
                    cellCnt++;
                }
                if (dTotVolMod != 0.0)
                {
                    cRow.Col3 = dTotVolMod.ToString("N", cNfi);
                    cellCnt++;
                }
                // Models where both totals are zero get no row at all.
                if (cellCnt != 0)
                    cAbacusFramer.Items.Add(cRow);
            }

            ObjectId cTableIdCol;
            AbacModelFramer("ABACO SUP/VOL", cPointPlot, cAbacusFramer, out cTableIdCol);
            // The item list is cleared after the table is drawn, since the table cells already
            // hold their own text.
            cAbacusFramer.Items.Clear(); //ABACO SUP
        }

        /// <summary>
        /// Funzione Invocata a partire dal nome del modello che e' rappresentato da un layer e quindi da tutta la geometria
        /// qui referenziata dallo stesso identificativo di layer
        /// </summary>
        /// <param name="cEntity"></param>
        /// <param name="csEntType"></param>
        /// <returns></returns>
        internal static AnpModel GetModelByEntity(Autodesk.AutoCAD.DatabaseServices.Entity cEntity, string csEntType)
        {

            // Finds the model whose layers contain cEntity by scanning every model and every
            // layer, thawing and unlocking layers as it goes without restoring them. It returns
            // the first match, or null when no model layer holds the entity among the ids of type
            // csEntType.
            AnpModel cAnpModelRet = null; ;

            List<AnpModel> cModels;
            Program.AnpDocument.Database.LoadModelsFromDb(out cModels);
            foreach (AnpModel item in cModels)
            {
                foreach (var pLay in item.Layers)
                {
                    //Elimino il locking e il freezing dei layers se esistono
                    if (pLay.IsFrozen || pLay.IsLocked)
                        AnpLayerMng.Modify(pLay.Name, false, false, null, pLay.IsOff);
                    ObjectId[] cEntsId;
                    AnpLayerMng.GetEntIdArrayFromLayer(pLay.Name, csEntType, out cEntsId);
                    foreach (var objId in cEntsId)
                    {
                        // Matching is done by ObjectId equality against the ids read from the
                        // layer, so the entity must belong to the same drawing.
                        if (objId == cEntity.ObjectId)
                            return item;
                    }
                }
            }
            return cAnpModelRet;
        }


        /// <summary>
        /// Derives corner and center points of a table cell, assuming every row is as tall as row 0
        /// and every column as wide as column 0. The origin is the attachment point of cell [1,0]
        /// moved down by one row height. Rows and columns are 1-based offsets from that origin.
        /// </summary>
        private static void TableCellBound(Table cT, int nRow, int nCol, out Point3d cUL, out Point3d cBR, out Point3d cCenter)
        {
            cUL = Point3d.Origin;
            cBR = Point3d.Origin;
            cCenter = Point3d.Origin;
            double nRowHeight = cT.RowHeight(0);
            double nColWidth = cT.ColumnWidth(0);
            
            Cell cTableCell;
            cTableCell = cT.Cells[1, 0];
            cTableCell.GetExtents();
            Point3d cOrgLeftTop = new Point3d(cTableCell.AttachmentPoint.X, cTableCell.AttachmentPoint.Y - nRowHeight, 0.0);

            double nExcColDx = (nCol - 1) * nColWidth;
            double nExcRowDy = (nRow - 1) * nRowHeight;

            //Angolo superiore sinistro;
            cUL = new Point3d(cOrgLeftTop.X + nExcColDx, cOrgLeftTop.Y + nExcRowDy, 0.0);

            // Center example with column width 30 and row height 15: nRow 1, nCol 1 gives the
            // origin plus 15 in X and minus 7.5 in Y; nCol 2 moves it 30 further in X.
            cCenter =new Point3d(cOrgLeftTop.X + nExcColDx + nColWidth / 2, cOrgLeftTop.Y - nExcRowDy - nRowHeight / 2, 0.0);

            //Angolo inferiore destro
            double nTotWt = (nCol - 1) * nColWidth + nColWidth;
            double nTotHt = (nRow - 1) * nRowHeight + nRowHeight;
            cBR = new Point3d(cOrgLeftTop.X + nTotWt, cOrgLeftTop.Y + nTotHt, 0.0);

        }

        /// <summary>
        /// Genera un abaco con una riga per ogni elemento (nome, area, volume)
        /// </summary>
        /// <param name="csTableName"></param>
        /// <param name="cPointPlot"></param>
        /// <param name="AbacusFramer"></param>
        /// <param name="cTableId"></param>
        /// <returns></returns>
        public static bool AbacModelFramer(string csTableName, Point3d cPointPlot,
            AbacusModelFramer AbacusFramer,
            out ObjectId cTableId)
        {
            // Inserts an AutoCAD table in model space at cPointPlot on layer ANP_ABAC_TABLE: row 0
            // holds the title, row 1 the column headers, and rows 2 onward one item each. The work
            // runs in a single transaction; if any step throws, the message goes to LastError and
            // false is returned before Commit, so the transaction ends without being committed.
            cTableId = ObjectId.Null;
            if (string.IsNullOrEmpty(csTableName))
                csTableName = "ABACOS";

            // The table size comes from the item count, so an empty list still gives a table with
            // just the title and header rows.
            int nRows = AbacusFramer.Items.Count;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    BlockTable blockTable = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord cBlkTblRec = (BlockTableRecord)trans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    try
                    {
                        ObjectId cLayId;
                        // Creates the table layer; the shown code does not check whether the layer
                        // already exists.
                        AnpLayerMng.Create("ANP_ABAC_TABLE", true, null, false, out cLayId);
                        Color cTxtColor = Color.FromColorIndex(ColorMethod.ByLayer, 1);
                        Table cT = null;

                        //Numero totale di colonne utili = ncolumns-1; 1 per la colonna del progressivo
                        int nColsNum = 3;
                        // Rows from InsertTable = nRowsNum + 2 = Items.Count + 2. For example, 3
                        // items give 5 rows.
                        int nRowsNum = nRows;
                        double cRowsHeigth = 5.0;
                        double cColsWidth = 10.0;
                        // Row height 5 and column width 10 are passed for the insert only;
                        // SetRowHeight(15) and SetColumnWidth(30) below replace them for the whole
                        // table.
                        cT = AnpPromptMng.InsertTable(cPointPlot, "ANP_ABAC_TABLE", nRowsNum + 2, nColsNum, cRowsHeigth, cColsWidth, cBlkTblRec, db);

                        cTableId = cT.ObjectId;

                        // The row type of the header row is used as the selector for the
                        // right-alignment default that follows.
                        RowType colRowType = cT.RowType(1);

                        cT.SetAlignment(CellAlignment.MiddleRight, (int)colRowType);
                        cT.SetRowHeight(15.0);
                        cT.SetColumnWidth(30.0);
                        cT.SetAlignment(0, 0, CellAlignment.MiddleCenter);
                        cT.SetContentColor(0, 0, cTxtColor);
                        cT.SetTextHeight(0, 0, 3.0);
                        cT.SetMargin(0, 0, CellMargins.Top, 2.0);
                        cT.SetMargin(0, 0, CellMargins.Bottom, 2.0);
                        // The title goes into cell [0,0]; whether it spans the columns depends on
                        // how InsertTable builds the table.
                        cT.SetTextString(0, 0, csTableName);

                        Cell cCell = cT.Cells[1, 0];
                        double r = cT.GetMargin(0, 0, CellMargins.Bottom);
                        double nRowHeight = cT.RowHeight(0);

                        //Rappresentazione delle colonne
                        int j = 0;
                        // Header cells fall back to "N", "Area" and "Volume" when the framer's
                        // Head1..Head3 are null or empty.
                        cT.SetTextHeight(1, j, 3.0);
                        if (!string.IsNullOrEmpty(AbacusFramer.Head1))
                            cT.SetTextString(1, j, AbacusFramer.Head1);
                        else
                            cT.SetTextString(1, j, "N");

                        cT.SetAlignment(1, j, CellAlignment.MiddleCenter);

                        j++;
                        cT.SetTextHeight(1, j, 3.0);
                        if (!string.IsNullOrEmpty(AbacusFramer.Head2))
                            cT.SetTextString(1, j, AbacusFramer.Head2);
                        else
                            cT.SetTextString(1, j, "Area");
                        cT.SetAlignment(1, j, CellAlignment.MiddleCenter);
                        

                        j++;
                        cT.SetTextHeight(1, j, 3.0);
                        if (!string.IsNullOrEmpty(AbacusFramer.Head3))
                            cT.SetTextString(1, j, AbacusFramer.Head3);
                        else
                            cT.SetTextString(1, j, "Volume");
                        cT.SetAlignment(1, j, CellAlignment.MiddleCenter);

                        // The row counter starts on the header row and is incremented before each
                        // item, so the first item lands in row 2.
                        int nRow = 1;

                        string csDescVal;
                        cCell.GetExtents();
                        Point3d cCellCenterUp = new Point3d(cCell.AttachmentPoint.X, cCell.AttachmentPoint.Y - nRowHeight, 0.0);
                        Point3d cCellUL;
                        Point3d cCellBR;
                        Point3d cCellCenter;
                        TableCellBound(cT, nRow, 1, out cCellUL, out cCellBR, out cCellCenter);
                        j = 0;
                        // Each item fills columns 0..2 from Col1..Col3; an empty value leaves its
                        // cell untouched rather than clearing it.
                        foreach (AbacusModelFramerCell row in AbacusFramer.Items)
                        {
                            nRow++;
                            j = 0;
                            if (!string.IsNullOrEmpty(row.Col1))
                            {
                                cT.SetTextHeight(nRow, j, 3.0);
                                cT.SetTextString(nRow, j, row.Col1);
                                cT.SetAlignment(nRow, j, CellAlignment.MiddleCenter);
                            }

                            j = 1;
                            if (!string.IsNullOrEmpty(row.Col2))
                            {
                                cT.SetTextHeight(nRow, j, 3.0);
                                cT.SetTextString(nRow, j, row.Col2);
                                cT.SetAlignment(nRow, j, CellAlignment.MiddleCenter);
                            }

                            j = 2;
                            if (!string.IsNullOrEmpty(row.Col3))
                            {
                                cT.SetTextHeight(nRow, j, 3.0);
                                cT.SetTextString(nRow, j, row.Col3);
                                cT.SetAlignment(nRow, j, CellAlignment.MiddleCenter);
                            }

                            j = 3;
                            if (!string.IsNullOrEmpty(row.Col4))
                            {
                                cT.SetTextHeight(nRow, j, 3.0);
                                cT.SetTextString(nRow, j, row.Col4);
                                cT.SetAlignment(nRow, j, CellAlignment.MiddleCenter);
                            }

                            j = 4;
                            if (!string.IsNullOrEmpty(row.Col5))
                            {
                                cT.SetTextHeight(nRow, j, 3.0);
                                cT.SetAlignment(nRow, j, CellAlignment.MiddleLeft);
                                cT.SetTextString(nRow, j, row.Col5);
                            }
                        }
                        // Commit makes the table and all cell settings part of the drawing;
                        // without it they are discarded when the transaction is disposed.
                        trans.Commit();
                    }
                    catch (System.Exception e)
                    {
                        LastError = e.Message;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the model's faces to csFileTrn as plain text, three lines of "X Y Z" per face,
        /// using points 0, 1 and 2 of each face. With no faces it prints a message and returns
        /// false; exceptions are stored in LastError.
        /// </summary>
        public static bool WriteFaceToFile(string csFileTrn, AnpModel cModelSel, bool bBin=false)
        {
            try
            {
                // The file is created before the faces are read, so it exists even when the method
                // later returns false for a model without faces.
                StreamWriter swTrSai = new StreamWriter(csFileTrn);
                List<AnpEntity> pFacesLst;
                GetFaces3DFromModel(cModelSel, out pFacesLst);
                if (pFacesLst.Count == 0)
                {
                    AnpPromptMng.WriteMessage(AnpCustomResource.msgNoModelValidSurface + cModelSel.Name);
                    return false;
                }
                foreach (AnpEntity item in pFacesLst)
                {
                    if(bBin == false)
                    {
                        // string.Format uses the current culture, so the decimal separator in the
                        // file follows the machine settings. Example line for point (1.5, 2, 3.25)
                        // under an invariant-like culture: "1.5 2 3.25".
                        swTrSai.WriteLine(string.Format("{0} {1} {2}", item.Points[0].X, item.Points[0].Y, item.Points[0].Z));
                        swTrSai.WriteLine(string.Format("{0} {1} {2}", item.Points[1].X, item.Points[1].Y, item.Points[1].Z));
                        swTrSai.WriteLine(string.Format("{0} {1} {2}", item.Points[2].X, item.Points[2].Y, item.Points[2].Z));
                    }
                }

                swTrSai.Close();
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same text output as WriteFaceToFile, but the faces come from GetFaces3DFromModelTrHS, so
        /// only Face objects are exported and the caller must hold the shared transaction. The
        /// writer is disposed on every exit path by the using block.
        /// </summary>
        public static bool WriteFaceToFileTr(string csFileTrn, AnpModel cModelSel, bool bBin = false)
        {
            try
            {
                using (StreamWriter swTrSai = new StreamWriter(csFileTrn))
                {
                    List<AnpEntity> pFacesLst;
                    GetFaces3DFromModelTrHS(cModelSel, out pFacesLst);
                    if (pFacesLst.Count == 0)
                    {
                        AnpPromptMng.WriteMessage(AnpCustomResource.msgNoModelValidSurface + cModelSel.Name);
                        return false;
                    }
                    foreach (AnpEntity item in pFacesLst)
                    {
                        if (bBin == false)
                        {
                            swTrSai.WriteLine(string.Format("{0} {1} {2}", item.Points[0].X, item.Points[0].Y, item.Points[0].Z));
                            swTrSai.WriteLine(string.Format("{0} {1} {2}", item.Points[1].X, item.Points[1].Y, item.Points[1].Z));
                            swTrSai.WriteLine(string.Format("{0} {1} {2}", item.Points[2].X, item.Points[2].Y, item.Points[2].Z));
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Esporta il modello attivo in un file GPX (GPS Exchange Format).
        /// Scrive i punti (POINT) e le polilinee (LWPOLYLINE / POLYLINE) come waypoint e tracce GPX.
        /// </summary>
        /// <param name="cModel">Modello Melbelix</param>
        /// <param name="gpxFilePath">Percorso del file .gpx di output</param>
        /// <param name="csError">Messaggio di errore</param>
        /// <returns>true se completato correttamente</returns>
        internal static bool ExportModelToGpx(AnpModel cModel, string gpxFilePath, out string csError)
        {
            // Writes the model's named points as GPX waypoints and each of its polylines as one
            // track with one segment, inside the shared transaction it opens. The finally block
            // stops the transaction and hides the progress bar on success and on failure; any
            // exception becomes csError and false.
            csError = string.Empty;
            try
            {
                // Invalid input is raised as an exception so that it follows the same csError path
                // as every other failure.
                if (cModel == null) throw new System.Exception("Invalid input model");
                if (string.IsNullOrEmpty(gpxFilePath)) throw new System.Exception("Invalid output GPX file name");

                int nZone = 0;
                // With a stored zone, the export environment is set up from that zone and
                // WGS84_EPSG before any coordinates are transformed; with zone 0, ZoneSave(0) is
                // called instead.
                AnpModel.LoadZone(out nZone);
                if (nZone != 0)
                    AnpPromptMng.ExportSetEnvironment(nZone, AnpPromptMng.WGS84_EPSG);
                else
                    AnpPromptMng.ZoneSave(0);

                // The progress bar is shown at a fixed value and is not advanced while the data is
                // written.
                Program.AnpProgressBar = new AnpProgressBar("Export Model to GPX", "processing", false, 3, 100);
                Program.AnpProgressBar.Show();
                Program.AnpProgressBar.SetProgressBarValue2(33);
                Program.AnpProgressBar.SetProgressBarPrincValue(1);

                Document cAcDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database cAcDB = cAcDoc.Database;
                Editor cAcEd = cAcDoc.Editor;

                XmlWriterSettings cXmlSettings = new XmlWriterSettings()
                {
                    Indent = true,
                    Encoding = System.Text.Encoding.UTF8
                };

                // The XmlWriter is disposed at the end of the using block, which flushes and
                // closes the file even if writing fails part way.
                using (XmlWriter w = XmlWriter.Create(gpxFilePath, cXmlSettings))
                {
                    w.WriteStartDocument();
                    w.WriteStartElement("gpx", "http://www.topografix.com/GPX/1/1");
                    w.WriteAttributeString("version", "1.1");
                    w.WriteAttributeString("creator", "Melbelix Group s.r.l.");

                    // The transaction starts after the file is opened and before any entity is
                    // read, since GetEntitiesFromModelTr and the ...Tr readers need it.
                    AnpTransactionMng.StartTransaction();

                    //  1. PUNTI come waypoint GPX
                    List<ObjectId> cPointIds;
                    GetEntitiesFromModelTr(cModel, "POINT", out cPointIds);
                    foreach (ObjectId ptId in cPointIds)
                    {
                        DBObject ptObj;
                        AnpPromptMng.GetEntityByIdTr(ptId, out ptObj);
                        DBPoint cDBPt = ptObj as DBPoint;
                        Point3d cPt = cDBPt.Position;

                        string csName;
                        // Points without ANP_POINT_NAME XData are skipped, so only named points
                        // become waypoints.
                        if (!Program.AnpDocument.Database.GetXDataTransaction(ptId, AnpCommon.AppXDataName, "ANP_POINT_NAME", out csName))
                            continue;

                        w.WriteStartElement("wpt");
                        double lon, lat;
                        // ApplyTrasform fills lon and lat from the drawing X and Y; the elevation
                        // is taken unchanged from Z.
                        AnGdalNet.AnGdalNet.ApplyTrasform(cDBPt.Position.X, cDBPt.Position.Y, out lon, out lat);
                        // Invariant culture keeps '.' as decimal separator in the lat/lon
                        // attributes whatever the machine's culture; the elevation uses six
                        // decimals, e.g. 12.5 becomes "12.500000".
                        w.WriteAttributeString("lat", lat.ToString(CultureInfo.InvariantCulture));
                        w.WriteAttributeString("lon", lon.ToString(CultureInfo.InvariantCulture));
                        w.WriteElementString("ele", cPt.Z.ToString("F6", CultureInfo.InvariantCulture));
                        w.WriteElementString("name", csName);
                        w.WriteEndElement(); // wpt
                    }

                    //  2. POLILINEE come track GPX
                    List<ObjectId> cPolyIds;
                    // Both polyline kinds are exported; each becomes its own trk element.
                    GetEntitiesFromModelTr(cModel, "POLYLINE,LWPOLYLINE", out cPolyIds);
                    int nSegIdx = 1;
                    foreach (ObjectId polyId in cPolyIds)
                    {
                        List<Point3d> cVertices = AnpPolylineMng.GetPoints3DFromPolylineTr(polyId);

                        w.WriteStartElement("trk");
                        // Track names are numbered from 1 in export order: Segment1, Segment2, and
                        // so on.
                        w.WriteElementString("name", "Segment" + nSegIdx.ToString());
                        w.WriteStartElement("trkseg");

                        foreach (Point3d pt in cVertices)
                        {
                            w.WriteStartElement("trkpt");

                            double lon, lat;
                            AnGdalNet.AnGdalNet.ApplyTrasform(pt.X, pt.Y, out lon, out lat);

                            w.WriteAttributeString("lat", lat.ToString(CultureInfo.InvariantCulture));
                            w.WriteAttributeString("lon", lon.ToString(CultureInfo.InvariantCulture));
                            w.WriteElementString("ele", pt.Z.ToString("F6", CultureInfo.InvariantCulture));
                            w.WriteEndElement(); // trkpt
                        }
                        w.WriteEndElement(); // trkseg
                        w.WriteEndElement(); // trk
                        ++nSegIdx;
                    }

                    w.WriteEndElement(); // gpx
                    w.WriteEndDocument();
                }

                return true;
            }
            catch (System.Exception e)
            {
                csError = e.Message;
                return false;
            }
            finally
            {
                // Runs on every exit, including the early validation throws, so the shared
                // transaction is always released.
                AnpTransactionMng.StopTransaction();
                Program.AnpProgressBar.Hide();
            }
        }

        /// <summary>
        /// Esportazione in formato Shape non disponibile: restituisce sempre false
        /// </summary>
        /// <param name="cModel">Oggetto modello Melbelix</param>
        /// <param name="csFilePath">Percorso del file di output</param>
        /// <param name="csError">Messaggio di errore o stringa vuota. Istanziata all'interno di questa funzione</param>
        /// <returns>Sempre false</returns>
        internal static bool ExportModelToShp(AnpModel cModel, string csFilePath, out string csError)
        {
            csError = string.Empty;
            return false;
        }


        /// <summary>
        /// Esportazione di un modello salvato in formato Melbelix in KML, 
        /// per permetterne l'apertura in visualizzatori cartografici quali 
        /// ad esempio Google Earth. Attenzione: La nuvola di punti viene scritta come singoli punti e non come cloudpoint, per evitare KML troppo pesanti
        /// </summary>
        internal static bool ExportModelToKml(AnpModel cModel, string csKmlFilePath, out string csError)
        {
            // Builds a KML document with one placemark per named point and one per polyline, then
            // saves it to csKmlFilePath. The zone setup, progress bar and shared transaction
            // follow the same pattern as the GPX export; failures end up in csError and the
            // finally block stops the transaction and hides the bar.
            csError = string.Empty;
            try
            {
                if (cModel == null) throw new System.Exception("Invalid input model");
                if (string.IsNullOrEmpty(csKmlFilePath)) throw new System.Exception("Invalid output KML file name");
                int nZone = 0;
                AnpModel.LoadZone(out nZone);
                if (nZone != 0)
                    AnpPromptMng.ExportSetEnvironment(nZone, AnpPromptMng.WGS84_EPSG);
                else
                    AnpPromptMng.ZoneSave(0);
                Program.AnpProgressBar = new AnpProgressBar("Export Model to KML", "processing", false, 3, 100);
                Program.AnpProgressBar.Show();
                Program.AnpProgressBar.SetProgressBarValue2(33);
                Program.AnpProgressBar.SetProgressBarPrincValue(1);
                Document cAcDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database cAcDB = cAcDoc.Database;
                Editor cAcEd = cAcDoc.Editor;
                // The Kml root wraps one Document; AddPointPlacemark and AddPolylinePlacemark add
                // features to that Document.
                SharpKml.Dom.Kml kmlRoot = new SharpKml.Dom.Kml();

                SharpKml.Dom.Document cKmlDoc = new SharpKml.Dom.Document();
                cKmlDoc.Name = "Melbelix Model Export";
                kmlRoot.Feature = cKmlDoc;

                // Opened before the entity lookups below, which all read through the shared
                // transaction.
                AnpTransactionMng.StartTransaction();

                //  1. PUNTI
                List<ObjectId> cPointIds;
                // If the entity lookup reports failure, the method returns false with csError left
                // empty; the finally block still runs.
                if (!GetEntitiesFromModelTr(cModel, "POINT", out cPointIds))
                    return false;
                foreach (ObjectId ptId in cPointIds)
                {
                    DBObject ptObj;
                    AnpPromptMng.GetEntityByIdTr(ptId, out ptObj);
                    DBPoint cDBPt = ptObj as DBPoint;
                    Point3d cPt3d = cDBPt.Position;
                    string pointName;
                    // Points without ANP_POINT_NAME are skipped, so AddPointPlacemark's "Point"
                    // fallback is used only when the stored name exists but is empty.
                    if (!Program.AnpDocument.Database.GetXDataTransaction(ptId, AnpCommon.AppXDataName, "ANP_POINT_NAME", out pointName))
                        continue;
                    AddPointPlacemark(cKmlDoc, cDBPt.Position, pointName);
                }

                //  2. POLILINEE
                List<ObjectId> cPolyIds;
                if (!GetEntitiesFromModelTr(cModel, "POLYLINE,LWPOLYLINE", out cPolyIds))
                    return false;
                foreach (ObjectId plineId in cPolyIds)
                {
                    AddPolylinePlacemark(cKmlDoc, plineId);
                }

                //Salva il file KML
                using (System.IO.FileStream fs = System.IO.File.Create(csKmlFilePath))
                {
                    //Crea il file
                    var kml = SharpKml.Engine.KmlFile.Create(kmlRoot, false);
                    // The file is created, or truncated, only after all placemarks are built, so a
                    // failure during collection leaves any existing file untouched.
                    kml.Save(fs);
                }
            }
            catch (System.Exception e)
            {
                csError = e.Message;
                return false;
            }
            finally
            {
                AnpTransactionMng.StopTransaction();
                Program.AnpProgressBar.Hide();
            }
            // Reached only when the try block completed without returning or throwing.
            return true;
        }

        /// <summary>
        /// Aggiunge un placemark KML con una singola polilinea o poligono
        /// </summary>
        /// <param name="kmlDoc">Documento radice Kml in ingresso</param>
        /// <param name="pl">id Entita' polilinea in ingresso</param>
        private static void AddPolylinePlacemark(SharpKml.Dom.Document kmlDoc, ObjectId pl)
        {
            // Builds one placemark for polyline pl: an open polyline becomes a LineString named
            // "Polyline", a closed one a Polygon named "Poligono" whose outer ring holds the
            // transformed vertices.
            SharpKml.Dom.CoordinateCollection coords = new SharpKml.Dom.CoordinateCollection();
            bool isClosed = false;
            // isClosed is filled from the polyline by GetPoints3DFromPolyline and decides the
            // geometry type below.
            List<Point3d> cPts = AnpPolylineMng.GetPoints3DFromPolyline(pl, ref isClosed, out bool isSolid);
            foreach (Point3d p in cPts)
            {
                double lo1, la1;
                AnGdalNet.AnGdalNet.ApplyTrasform(p.X, p.Y, out lo1, out la1);
                // SharpKml's Vector takes latitude first, then longitude, so lat and lon are
                // passed in that order; Z is kept as the altitude.
                coords.Add(new Vector(la1, lo1, p.Z));
            }
            SharpKml.Dom.Placemark pm = new SharpKml.Dom.Placemark();
            pm.Name = (isClosed) ? "Poligono" : "Polyline";
            // The cast to Geometry lets the conditional expression return either a LineString or a
            // Polygon.
            pm.Geometry = ((!isClosed)
                ? (SharpKml.Dom.Geometry)new SharpKml.Dom.LineString { Coordinates = coords }
                : new SharpKml.Dom.Polygon { OuterBoundary = new SharpKml.Dom.OuterBoundary { LinearRing = new SharpKml.Dom.LinearRing { Coordinates = coords } } });
            kmlDoc.AddFeature(pm);
        }

        /// <summary>
        /// Aggiunge un placemark KLM con un waypoint puntuale
        /// </summary>
        /// <param name="kmlDoc">Documento radice Kml in ingresso</param>
        /// <param name="cPoint">Punto Cad AutoCAD Geometry Point3d in ingresso</param>
        /// <param name="csName">Nome del WayPoint</param>
        private static void AddPointPlacemark(SharpKml.Dom.Document kmlDoc, Point3d cPoint, string csName)
        {
            // Adds one point placemark at the transformed position. An empty or null name falls
            // back to "Point"; Z is kept as the altitude.
            double lon, lat;
            AnGdalNet.AnGdalNet.ApplyTrasform(cPoint.X, cPoint.Y, out lon, out lat);
            SharpKml.Dom.Placemark pm = new SharpKml.Dom.Placemark();
            pm.Name = (string.IsNullOrEmpty(csName)) ? "Point" : csName;
            // Same latitude-first Vector order as the polyline coordinates.
            pm.Geometry = new SharpKml.Dom.Point { Coordinate = new Vector(lat, lon, cPoint.Z) };
            kmlDoc.AddFeature(pm);
        }
    }
}
