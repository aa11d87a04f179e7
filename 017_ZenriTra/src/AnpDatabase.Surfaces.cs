/*
 * Rebuilds in-memory settings objects for volumes, slopes, levelling areas and surfaces from
 * blocks in the drawing that carry extended data, and finds sections, profiles and models by line
 * id or handle. Each loader gets the block ids for one block name and opens each object. It reads
 * named XData values under AnpCommon.AppXDataName and copies them onto a new model object, which
 * it adds to an output list. The volume loader uses the Transaction variants of the helpers and
 * takes no document lock. The other three loaders hold a lock on the active document and use the
 * plain helpers. The lookup methods reload the full list from the drawing on every call and scan
 * it in order.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using ZenriTra.Properties;
using ZenriTra.Class.AnpBase;

namespace ZenriTra
{
    public partial class AnpDatabase
    {
        /// <summary>
        /// Returns false only when the document is already destroyed. In every other case it
        /// returns true, even when no ANP_VOLUME blocks exist or every object fails to load, so
        /// callers cannot use the result to tell an empty drawing from a failed read.
        /// </summary>
        public bool LoadVolumiFromDbTr(out List<AnpVolumeModel> cVolumiList)
        {
            // The output list is created before the destroyed check, so callers get a non-null,
            // empty list even when the method returns false.
            cVolumiList = new List<AnpVolumeModel>();
            if (Program.AnpDocument.DocumentDestroyed == true) return false;

            List<ObjectId> ObjIdList;
            // If no block ids are returned, the loop is skipped and the method still falls through
            // to return true with an empty list.
            if (AnpBlockMng.GetBlocksTransaction("ANP_VOLUME", out ObjIdList) == true)
            {
                foreach (ObjectId ObjId in ObjIdList)
                {
                    // Each object gets its own try block, so one bad value cancels only the rest
                    // of that object's fields. For example, a non-numeric handle string makes
                    // Convert.ToInt64 throw, and the remaining objects still load. The empty catch
                    // discards the error without any report.
                    try
                    {
                        DBObject pObj;
                        // Objects that cannot be opened are skipped silently.
                        if(AnpPromptMng.GetEntityByIdTr(ObjId, out pObj) == true)
                        {
                            string sValue;
                            if (GetXDataTransaction(pObj, AnpCommon.AppXDataName, "ANP_VOLUME_NAME", out sValue) == true)
                            {
                                // A volume needs a non-empty name. Without ANP_VOLUME_NAME, or
                                // with an empty value, no item is created and `continue` moves on
                                // to the next block id.
                                if (string.IsNullOrEmpty(sValue) == true) continue;
                            
                                AnpVolumeModel item = new AnpVolumeModel(sValue);
                                item.ObjectId = ObjId;
                                // The item joins the list before its optional fields are read. If
                                // a later conversion throws, the list keeps a partly filled item
                                // whose remaining properties stay at their constructor defaults.
                                cVolumiList.Add(item);

                                if (GetXDataTransaction(pObj, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOX", out sValue) == true)
                                {
                                    // Each optional field is set only when its XData key is
                                    // present. A missing key leaves whatever AnpVolumeModel's
                                    // constructor assigned.
                                    item.PassoX = AnpCommon.ConvertToDouble(sValue);
                                }
                                if (GetXDataTransaction(pObj, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOY", out sValue) == true)
                                {
                                    item.PassoY = AnpCommon.ConvertToDouble(sValue);
                                }
                                if (GetXDataTransaction(pObj, AnpCommon.AppXDataName, "ANP_VOLUME_MODELHANDLE", out sValue) == true)
                                {
                                    // The handle is stored as a base-10 integer string. "12345"
                                    // becomes 12345, while an empty or non-numeric value throws
                                    // and stops this object's remaining fields.
                                    item.ModelHandle = Convert.ToInt64(sValue);
                                }
                                if (GetXDataTransaction(pObj, AnpCommon.AppXDataName, "ANP_VOLUME_MODELPROJHANDLE", out sValue) == true)
                                {
                                    item.ModelProjHandle = Convert.ToInt64(sValue);
                                }
                                if (Program.AnpDocument.Database.GetXDataTransaction(pObj, AnpCommon.AppXDataName, "ANP_VOLUME_POLYID", out sValue) == true)
                                {
                                    ObjectId oId;
                                    // The success result of the handle lookup is ignored.
                                    // PolylineId therefore receives whatever id the helper writes
                                    // to its out parameter, even when the handle does not resolve
                                    // to an object.
                                    AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(sValue), out oId);
                                    item.PolylineId = oId;
                                }
                                if (GetXDataTransaction(pObj, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWAREE", out sValue) == true)
                                {
                                    // Boolean flags are stored as "0" or "1". Only those two
                                    // strings change DrawAree, and any other value leaves the
                                    // existing value untouched.
                                    if (sValue == "0") item.DrawAree = false;
                                    else if (sValue == "1") item.DrawAree = true;
                                }
                                if (GetXDataTransaction(pObj, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWTRIANGLES", out sValue) == true)
                                {
                                    if (sValue == "0") item.DrawTriangles = false;
                                    else if (sValue == "1") item.DrawTriangles = true;
                                }
                                if (GetXDataTransaction(pObj, AnpCommon.AppXDataName, "ANP_VOLUME_PRINTRPT", out sValue) == true)
                                {
                                    if (sValue == "0") item.PrintReport = false;
                                    else if (sValue == "1") item.PrintReport = true;
                                }
                                if (GetXDataTransaction(pObj, AnpCommon.AppXDataName, "ANP_VOLUME_ISHORIZ", out sValue) == true)
                                {
                                    if (sValue == "0") item.IsHoriz = false;
                                    else if (sValue == "1") item.IsHoriz = true;
                                }
                                if (GetXDataTransaction(pObj, AnpCommon.AppXDataName, "ANP_VOLUME_QUOTABASE", out sValue) == true)
                                {
                                    // QuotaBase is read independently of ISHORIZ. Both values are
                                    // loaded whenever their keys exist, whatever the flag holds.
                                    item.QuotaBase = AnpCommon.ConvertToDouble(sValue);
                                }
                                if (GetXDataTransaction(pObj, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWSURFBASE", out sValue) == true)
                                {
                                    if (sValue == "0") item.DrawSurfaceBase = false;
                                    else if (sValue == "1") item.DrawSurfaceBase = true;
                                }
                                if (Program.AnpDocument.Database.GetXDataTransaction(pObj, AnpCommon.AppXDataName, "ANP_VOLUME_MODELSURFBASE", out sValue) == true)
                                {
                                    ObjectId oId;
                                    // The base surface reference is resolved from its stored
                                    // handle in the same way as the polyline. A failed lookup is
                                    // not detected here.
                                    AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(sValue), out oId);
                                    item.ModelPianoBaseId = oId;
                                }
                            }
                        }
                    }
                    catch
                    { }
                }
            }

            // Reached whether or not any volume was loaded.
            return true;
        }
        /// <summary>
        /// Loads ANP_SCARPATA blocks into AnpSpianamento objects and marks each one with
        /// IsScarpata, so slopes share a type with the levelling areas built by
        /// LoadSpianamentiFromDb. Returns false only when the document is destroyed.
        /// </summary>
        public bool LoadScarpateFromDb(out List<AnpSpianamento> cSbancamentiList)
        {
            cSbancamentiList = new List<AnpSpianamento>();
            if (Program.AnpDocument.DocumentDestroyed == true) return false;

            // The document lock is held for the whole scan. The using block releases it when the
            // scan ends, including when an exception escapes the loop.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                List<ObjectId> ObjIdList;
                if (AnpBlockMng.GetBlocks("ANP_SCARPATA", out ObjIdList) == true)
                {
                    foreach (ObjectId ObjId in ObjIdList)
                    {
                        try
                        {
                            DBObject pObj;
                            if (AnpPromptMng.GetEntityById(ObjId, out pObj) == true)
                            {
                                string sValue;
                                // Without a name value the object is skipped. An empty name also
                                // skips it, through the continue below.
                                if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SCARPATA_NAME", out sValue) == true)
                                {
                                    if (string.IsNullOrEmpty(sValue) == true) continue;

                                    AnpSpianamento item = new AnpSpianamento();
                                    item.Name = sValue;
                                    item.ObjectId = ObjId;
                                    // This is the only place IsScarpata is set.
                                    // LoadSpianamentiFromDb never assigns it, so levelling items
                                    // keep the constructor default.
                                    item.IsScarpata = true;
                                    // The item is added before the optional fields are read. A
                                    // conversion failure further down leaves it in the list with
                                    // the fields read so far.
                                    cSbancamentiList.Add(item);

                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SCARPATA_ANGLE", out sValue) == true)
                                    {
                                        // A slope stores a single angle, and it goes into AngleS.
                                        // AngleE is not set by this loader.
                                        item.AngleS = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SCARPATA_DIST", out sValue) == true)
                                    {
                                        item.Distance = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (Program.AnpDocument.Database.GetXData(pObj, AnpCommon.AppXDataName, "ANP_SCARPATA_GPID", out sValue) == true)
                                    {
                                        ObjectId oId;
                                        // The lookup result is ignored. GroupId takes the helper's
                                        // out value even when the handle is not found.
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oId);
                                        item.GroupId = oId;
                                    }
                                    if (Program.AnpDocument.Database.GetXData(pObj, AnpCommon.AppXDataName, "ANP_SCARPATA_POLYID", out sValue) == true)
                                    {
                                        ObjectId oId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oId);
                                        item.PolyId = oId;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SCARPATA_ISSUP", out sValue) == true)
                                    {
                                        // Only "0" or "1" change IsSup. Any other stored text
                                        // keeps the default.
                                        if (sValue == "0") item.IsSup = false;
                                        else if (sValue == "1") item.IsSup = true;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SCARPATA_ISSIN", out sValue) == true)
                                    {
                                        // IsSideSin follows the same "0"/"1" rule, and other text
                                        // is ignored.
                                        if (sValue == "0") item.IsSideSin = false;
                                        else if (sValue == "1") item.IsSideSin = true;
                                    }
                                }

                            }
                        }
                        catch
                        { }
                    }
                }
            }

            // True even when no ANP_SCARPATA blocks were found.
            return true;
        }
        /// <summary>
        /// Loads ANP_SBANCAMENTO blocks into AnpSpianamento objects, including the list of
        /// progressive angles. Returns false only when the document is destroyed, and the lock is
        /// held for the whole scan.
        /// </summary>
        public bool LoadSpianamentiFromDb(out List<AnpSpianamento> cSbancamentiList)
        {
            cSbancamentiList = new List<AnpSpianamento>();
            if (Program.AnpDocument.DocumentDestroyed == true) return false;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                List<ObjectId> ObjIdList;
                if (AnpBlockMng.GetBlocks("ANP_SBANCAMENTO", out ObjIdList) == true)
                {
                    foreach (ObjectId ObjId in ObjIdList)
                    {
                        try
                        {
                            DBObject pObj;
                            if (AnpPromptMng.GetEntityById(ObjId, out pObj) == true)
                            {
                                string sValue;
                                if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_NAME", out sValue) == true)
                                {
                                    // An empty name skips the object before any item is created.
                                    if (string.IsNullOrEmpty(sValue) == true) continue;

                                    AnpSpianamento item = new AnpSpianamento();
                                    item.Name = sValue;
                                    item.ObjectId = ObjId;
                                    // Added before the optional fields are read, so a later parse
                                    // failure leaves a partly filled item.
                                    cSbancamentiList.Add(item);

                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_ISMULTIANGLES", out sValue) == true)
                                    {
                                        // Unlike most flags here, any value other than "1" sets
                                        // IsMultiAngles to false, including empty or unexpected
                                        // text. It is not left at its default.
                                        if (sValue == "1") item.IsMultiAngles = true;
                                        else item.IsMultiAngles = false;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_ANGLES", out sValue) == true)
                                    {
                                        // AngleS and AngleE are read whatever the multi-angle flag
                                        // says. Both the single-angle values and the progressive
                                        // list below may be filled for the same item.
                                        item.AngleS = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_ANGLEE", out sValue) == true)
                                    {
                                        item.AngleE = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_CAMP", out sValue) == true)
                                    {
                                        item.Campionamento = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_MODEL", out sValue) == true)
                                    {
                                        // ModelHandle is kept as a raw long rather than resolved
                                        // to an ObjectId, unlike the group and polyline references
                                        // below.
                                        item.ModelHandle = Convert.ToInt64(sValue);
                                    }
                                    if (Program.AnpDocument.Database.GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_GPID", out sValue) == true)
                                    {
                                        ObjectId oId;
                                        // The lookup result is discarded. An unresolved handle
                                        // still assigns the helper's out value to GroupId.
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oId);
                                        item.GroupId = oId;
                                    }
                                    if (Program.AnpDocument.Database.GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_POLYID", out sValue) == true)
                                    {
                                        ObjectId oId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oId);
                                        item.PolyId = oId;
                                    }
                                    if (Program.AnpDocument.Database.GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_POLYBORDERID", out sValue) == true)
                                    {
                                        ObjectId oId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oId);
                                        item.PolyBorderId = oId;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_CREATEMPJ", out sValue) == true)
                                    {
                                        if (sValue == "0") item.CreateModelProj = false;
                                        else if (sValue == "1") item.CreateModelProj = true;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_MODELPRJ", out sValue) == true)
                                    {
                                        item.ModelProjHandle = Convert.ToInt64(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_COLORMODELPRJ", out sValue) == true)
                                    {
                                        // Convert.ToInt16 throws OverflowException for values
                                        // outside -32768..32767 and FormatException for
                                        // non-integers. Either one stops the remaining fields of
                                        // this object.
                                        item.ColorProjIndex = Convert.ToInt16(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_LAYERNAME", out sValue) == true)
                                    {
                                        item.LayerName = sValue;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_SPORIZZONTALE", out sValue) == true)
                                    {
                                        // SpianamentoOrizz changes only on "0" or "1".
                                        if (sValue == "0") item.SpianamentoOrizz = false;
                                        else if (sValue == "1") item.SpianamentoOrizz = true;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_QUOTABASE", out sValue) == true)
                                    {
                                        // QuotaBase is read independently of SpianamentoOrizz.
                                        item.QuotaBase = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_INVERSE", out sValue) == true)
                                    {
                                        if (sValue == "0") item.IsInverse = false;
                                        else if (sValue == "1") item.IsInverse = true;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_CALCVOL", out sValue) == true)
                                    {
                                        if (sValue == "0") item.CalcVolume = false;
                                        else if (sValue == "1") item.CalcVolume = true;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_SURFEXT", out sValue) == true)
                                    {
                                        if (sValue == "0") item.CreateSurfExtern = false;
                                        else if (sValue == "1") item.CreateSurfExtern = true;
                                    }
                                    // Entries are separated by '@', and each entry holds
                                    // ';'-separated fields in this order: vertical angle, start
                                    // angle, end angle, fourth value. The constructor receives
                                    // them reversed. For "30;0;90;5" it is called as
                                    // AnpProgrAngle(5, 90, 0, 30).
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SBANCAMENTO_PROGRANGLES", out sValue) == true)
                                    {
                                        List<AnpProgrAngle> alProgr = new List<AnpProgrAngle>();
                                        string[] sList = sValue.Split('@');
                                        foreach (string cStr in sList)
                                        {
                                            string[] sValueList = cStr.Split(';');
                                            // Entries with fewer than four fields are skipped.
                                            // That includes the empty piece produced by a trailing
                                            // '@', as in "30;0;90;5@", which gives one angle. Any
                                            // fields after the fourth are ignored.
                                            if (sValueList.Length >= 4)
                                            {
                                                double dAngleVert = AnpCommon.ConvertToDouble(sValueList[0]);
                                                double dAngleStart = AnpCommon.ConvertToDouble(sValueList[1]);
                                                double dAngleEnd = AnpCommon.ConvertToDouble(sValueList[2]);
                                                alProgr.Add(new AnpProgrAngle(AnpCommon.ConvertToDouble(sValueList[3]), dAngleEnd, dAngleStart, dAngleVert));
                                            }
                                        }
                                        // AnglesList is replaced whenever the key exists, even
                                        // with an empty list when no entry had four fields.
                                        item.AnglesList = alProgr;
                                    }
                                }

                            }
                        }
                        catch 
                        { }
                    }
                }

            }

            // True even when nothing was loaded.
            return true;
        }
        /// <summary>
        /// Loads ANP_SUPERFICIE blocks into AnpSurface objects. These cover display options, colour
        /// and text settings, group and layer references, the external border and the hidden
        /// borders. Returns false only when the document is destroyed, and the lock is held
        /// throughout.
        /// </summary>
        public bool LoadSurfacesFromDb(out List<AnpSurface> cSuperficiList)
        {
            cSuperficiList = new List<AnpSurface>();
            if (Program.AnpDocument.DocumentDestroyed == true) return false;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                List<ObjectId> ObjIdList;
                if (AnpBlockMng.GetBlocks("ANP_SUPERFICIE", out ObjIdList) == true)
                {
                    foreach (ObjectId ObjId in ObjIdList)
                    {
                        try
                        {
                            DBObject pObj;
                            if (AnpPromptMng.GetEntityById(ObjId, out pObj) == true)
                            {
                                string sValue;
                                if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_NAME", out sValue) == true)
                                {
                                    // A surface needs a non-empty name, or the object is skipped.
                                    if (string.IsNullOrEmpty(sValue) == true) continue;

                                    AnpSurface item = new AnpSurface();
                                    item.Name = sValue;
                                    item.ObjectId = ObjId;
                                    // Added before its optional fields are read. A parse failure
                                    // further down leaves the surface in the list with only the
                                    // fields read before that point.
                                    cSuperficiList.Add(item);

                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEX", out sValue) == true)
                                    {
                                        item.ColorIndex = Convert.ToInt16(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_MAXLATO", out sValue) == true)
                                    {
                                        item.MaxLato = Convert.ToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_RPTFILENAME", out sValue) == true)
                                    {
                                        item.FileReportName = sValue;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ESCLTRIANGLES", out sValue) == true)
                                    {
                                        // Any value other than "1" sets ExcludeTriangles to false.
                                        if (sValue == "1") item.ExcludeTriangles = true;
                                        else item.ExcludeTriangles = false;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_VERIFIVINCLEX", out sValue) == true)
                                    {
                                        if (sValue == "1") item.VerifyVincles = true;
                                        else item.VerifyVincles = false;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PROGETTO", out sValue) == true)
                                    {
                                        if (sValue == "1") item.IsProgetto = true;
                                        else item.IsProgetto = false;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_POLYFACEMESH", out sValue) == true)
                                    {
                                        if (sValue == "1") item.DrawPolyFaceMesh = true;
                                        else item.DrawPolyFaceMesh = false;
                                    }
                                    if (Program.AnpDocument.Database.GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_GPID", out sValue) == true)
                                    {
                                        ObjectId oId;
                                        // The lookup result is ignored, so an unresolved handle
                                        // still assigns the helper's out value.
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oId);
                                        item.GroupId = oId;
                                    }
                                    if (Program.AnpDocument.Database.GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_CURVEGPID", out sValue) == true)
                                    {
                                        ObjectId oId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oId);
                                        item.CurveLivGroupId = oId;
                                    }
                                    if (Program.AnpDocument.Database.GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORIGPID", out sValue) == true)
                                    {
                                        ObjectId oId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oId);
                                        item.ColoriGroupId = oId;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_MODEL", out sValue) == true)
                                    {
                                        item.ModelHandle = Convert.ToInt64(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERNAME", out sValue) == true)
                                    {
                                        item.LayerName = sValue;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERCURVE", out sValue) == true)
                                    {
                                        item.CurveLivLayerName = sValue;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERCOLORI", out sValue) == true)
                                    {
                                        item.ColoreLayerName = sValue;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPE", out sValue) == true)
                                    {
                                        // The stored text is compared with the enum member names.
                                        // Any string that matches neither TRIANGOLI nor
                                        // CURVEDILIVELLO, including an empty one, becomes COLORI.
                                        if (sValue == AnpSurfaceType.TRIANGOLI.ToString()) item.Type = AnpSurfaceType.TRIANGOLI;
                                        else if (sValue == AnpSurfaceType.CURVEDILIVELLO.ToString()) item.Type = AnpSurfaceType.CURVEDILIVELLO;
                                        else item.Type = AnpSurfaceType.COLORI;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_2DCOLOR", out sValue) == true)
                                    {
                                        if (sValue == "1") item.Color2D = true;
                                        else item.Color2D = false;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPECOLOR", out sValue) == true)
                                    {
                                        // Unlike Type, an unmatched TYPECOLOR string leaves
                                        // TypeColor unchanged rather than choosing a fallback.
                                        if (sValue == AnpSurfaceColorType.QUOTE.ToString()) item.TypeColor = AnpSurfaceColorType.QUOTE;
                                        else if (sValue == AnpSurfaceColorType.PENDENZE.ToString()) item.TypeColor = AnpSurfaceColorType.PENDENZE;
                                    }
                                    if (Program.AnpDocument.Database.GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMGPID", out sValue) == true)
                                    {
                                        ObjectId oId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oId);
                                        item.ParamGroupId = oId;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMLAYER", out sValue) == true)
                                    {
                                        item.ParamLayer = sValue;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMPASSOX", out sValue) == true)
                                    {
                                        item.ParamPassoX = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMPASSOY", out sValue) == true)
                                    {
                                        item.ParamPassoY = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMCOLOR", out sValue) == true)
                                    {
                                        // Colour indexes are parsed with Convert.ToInt16. Text
                                        // outside the short range or non-integer text throws and
                                        // ends this object's load.
                                        item.ParamColor = Convert.ToInt16(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMPRINC", out sValue) == true)
                                    {
                                        // ParamIncludePrincipal is true only for "1".
                                        if (sValue == "1") item.ParamIncludePrincipal = true;
                                        else item.ParamIncludePrincipal = false;
                                    }

                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEXINT", out sValue) == true)
                                    {
                                        item.ColorInt = Convert.ToInt16(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEXFOND", out sValue) == true)
                                    {
                                        item.ColorFond = Convert.ToInt16(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_NUMNODI", out sValue) == true)
                                    {
                                        // Nodi is kept as a double even though its key names a
                                        // count.
                                        item.Nodi = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ARROT", out sValue) == true)
                                    {
                                        item.Arrot = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_INTERVALLOFOND", out sValue) == true)
                                    {
                                        item.IntervalloFond = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_INTERVALLOINT", out sValue) == true)
                                    {
                                        item.IntervalloInt = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_HEIGHTTESTI", out sValue) == true)
                                    {
                                        item.HeightTesti = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_SCALETESTI", out sValue) == true)
                                    {
                                        item.ScaleTesti = AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_NUMCIFRECURVE", out sValue) == true)
                                    {
                                        // The value is parsed as a double and then cast to int,
                                        // which drops the fraction toward zero. A parsed 2.9 gives
                                        // 2 and -1.5 gives -1.
                                        item.NumCifreQuoteCurve = (int)AnpCommon.ConvertToDouble(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_EXTREMETEXT", out sValue) == true)
                                    {
                                        if (sValue == "1") item.IsExtremeText = true;
                                        else item.IsExtremeText = false;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEXSTART", out sValue) == true)
                                    {
                                        item.ColorStart = Convert.ToInt16(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEXEND", out sValue) == true)
                                    {
                                        item.ColorEnd = Convert.ToInt16(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_CAMPIONAMENTO", out sValue) == true)
                                    {
                                        // Convert.ToInt32 accepts only integer text. A stored
                                        // "2.5" throws FormatException, so the remaining fields of
                                        // this surface are not read.
                                        item.Campionamento = Convert.ToInt32(sValue);
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISINPORT", out sValue) == true)
                                    {
                                        if (sValue == "1") item.IsInport = true;
                                        else item.IsInport = false;
                                    }
                                    // The external border is built from the stored handle without
                                    // checking the lookup result. It is marked 2D unless
                                    // ANP_SUPERFICIE_ISBORDO2D holds exactly "0", and a missing
                                    // key keeps it 2D.
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_BORDOEX", out sValue) == true)
                                    {
                                        ObjectId oId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oId);
                                        bool bIs2D = true;
                                        // This read overwrites sValue. The BORDOEX text is no
                                        // longer needed at this point because the handle was
                                        // already converted.
                                        if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISBORDO2D", out sValue) == true)
                                        {
                                            if (sValue == "0") bIs2D = false;
                                        }

                                        // AnpCustomResource.msgContEsterno supplies the border's
                                        // label. The border is always created with
                                        // AnpBorderType.OUT.
                                        AnpBorder itemBorder = new AnpBorder(AnpCustomResource.msgContEsterno, oId, AnpBorderType.OUT, bIs2D, "");
                                        item.BorderExtern = itemBorder;
                                    }

                                    // NoPeel starts as true. Only a stored "0" clears it, so a
                                    // missing key or any other value leaves it true.
                                    item.NoPeel = true;
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PEEL", out sValue) == true)
                                    {
                                        if (sValue == "0") item.NoPeel = false;
                                    }
                                    // Handles are joined with ':'. For example, "100:200" yields
                                    // up to two hidden borders. Only handles that resolve are
                                    // added, but a non-numeric piece throws and skips the
                                    // visibility flags that follow.
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_BORDOERSHIDE", out sValue) == true)
                                    {
                                        // An empty string is excluded first. Split would return
                                        // one empty piece, and Convert.ToInt64 would reject it.
                                        if (sValue != "")
                                        {
                                            foreach (string cStr in sValue.Split(':'))
                                            {
                                                ObjectId oId;
                                                if (AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(cStr), out oId) == true)
                                                {
                                                    bool bIs2D = true;
                                                    // "POLYLINE" is the DXF class name of the
                                                    // heavyweight 2D and 3D polyline types, not
                                                    // "LWPOLYLINE". Borders of that class are flagged as
                                                    // not 2D, and every other entity type counts as 2D.
                                                    if (oId.ObjectClass.DxfName == "POLYLINE") bIs2D = false;
                                                    AnpBorder itemBorder = new AnpBorder("", oId, AnpBorderType.HIDE, bIs2D, "");
                                                    // Borders are appended to the surface's existing
                                                    // Borders collection, so this relies on AnpSurface
                                                    // creating that collection.
                                                    item.Borders.Add(itemBorder);
                                                }
                                            }
                                        }
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISVISTRIANGLES", out sValue) == true)
                                    {
                                        // Visibility flags default to visible. Only "0" hides the
                                        // triangles, and any other stored text sets true.
                                        if (sValue == "0") item.IsTrianglesVisible = false;
                                        else item.IsTrianglesVisible = true;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISVISCURVE", out sValue) == true)
                                    {
                                        if (sValue == "0") item.IsCurveVisible = false;
                                        else item.IsCurveVisible = true;
                                    }
                                    if (GetXData(pObj, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISVISCOLORS", out sValue) == true)
                                    {
                                        if (sValue == "0") item.IsColorsVisible = false;
                                        else item.IsColorsVisible = true;
                                    }
                                }

                            }
                        }
                        catch
                        { }
                    }
                }

            }

            // True even if no surface was loaded.
            return true;
        }
        /// <summary>
        /// Loads every profile and then each profile's sections in turn until a section with a
        /// matching LineId turns up. Sections are reloaded from the drawing on each call, and the
        /// loaders' return values are not checked.
        /// </summary>
        public bool GetSection(ObjectId cLineId, out AnpSection cSectionRes)
        {
            // Stays null when no section matches. Callers must check the return value before using
            // cSectionRes.
            cSectionRes = null;

            List<AnpProfile> cProfilesList;
            Program.AnpDocument.Database.LoadProfilesFromDb(out cProfilesList);
            foreach (AnpProfile itemProf in cProfilesList)
            {
                List<AnpSection> cSectionsList;
                Program.AnpDocument.Database.LoadSectionsProfileFromDb(itemProf, out cSectionsList);
                foreach (AnpSection itemSect in cSectionsList)
                {
                    if (itemSect.LineId == cLineId)
                    {
                        cSectionRes = itemSect;
                        // The first match wins. If two sections share a line id, the one under the
                        // earlier profile is returned.
                        return true;
                    }
                }
            }

            // Reached when no profile holds a section for this line, including when there are no
            // profiles.
            return false;
        }
        /// <summary>
        /// Finds a profile by comparing each loaded profile's Handle with the given value. The
        /// whole profile list is reloaded on every call.
        /// </summary>
        public bool GetProfile(long nProfileHandle, out AnpProfile cProfile)
        {
            // The default is a new profile with an empty name, not null. On a false return
            // cProfile can still be read, but it refers to no stored profile.
            cProfile = new AnpProfile("");

            List<AnpProfile> cProfileList;
            LoadProfilesFromDb(out cProfileList);
            foreach (AnpProfile item in cProfileList)
            {
                if (item.Handle == nProfileHandle)
                {
                    cProfile = item;
                    // The first profile with this handle is returned and the scan stops.
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Same search as GetProfile but over models, using the non-transaction loader. On failure
        /// cModel is a fresh model with an empty name rather than null.
        /// </summary>
        public bool GetModel(long nModelHandle, out AnpModel cModel)
        {
            cModel = new AnpModel("");

            List<AnpModel> cModelList;
            // The loader's result is ignored. If it leaves the list empty, the loop does nothing
            // and the method returns false.
            LoadModelsFromDb(out cModelList);
            foreach (AnpModel item in cModelList)
            {
                if (item.Handle == nModelHandle)
                {
                    cModel = item;
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Same as GetModel but loads the models with LoadModelsFromDbTransaction. It matches the
        /// Transaction-style helpers used by LoadVolumiFromDbTr.
        /// </summary>
        public bool GetModelTr(long nModelHandle, out AnpModel cModel)
        {
            // Like GetModel, a miss returns false with a new, empty-named AnpModel in cModel.
            cModel = new AnpModel("");

            List<AnpModel> cModelList;
            LoadModelsFromDbTransaction(out cModelList);
            foreach (AnpModel item in cModelList)
            {
                if (item.Handle == nModelHandle)
                {
                    cModel = item;
                    return true;
                }
            }

            // Reached when no loaded model has the requested handle.
            return false;
        }

    }
}
