/*
 * Rebuilds an AnpProfile, with its Sections and Finche sub-objects, from the extended entity data
 * stored on one drawing object. The object is fetched by ObjectId through AnpPromptMng, and each
 * named entry under AnpCommon.AppXDataName is read with GetXData and converted: "0"/"1" text to
 * booleans, numbers through Convert or AnpCommon helpers, and stored handles back to ObjectIds or
 * entity positions. Only the profile name is required. Any other missing entry leaves the property
 * as the AnpProfile constructor set it. Read order matters where one value is derived from
 * another: font sizes and heights come before the scales that multiply them, and the scales come
 * before the flag that overrides the derived Y scale.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;

namespace ZenriTra
{
    public partial class AnpDatabase
    {
        #region LoadProfilefromDb - Carica Dati da Database
        /// <summary>
        /// Ricerca dell'AnpProfile nel database in base al suo ObjectId.
        /// </summary>
        public bool LoadProfilefromDb(ObjectId cId, out AnpProfile cProfile)
        {
            // The out parameter must hold a value before each early return, so callers that get
            // false still receive a profile with an empty name rather than an unassigned one.
            cProfile = new AnpProfile("");
            DBObject obj;
            // Without a readable object there is no extended data to decode, so the lookup failure
            // ends the load at once.
            if (!AnpPromptMng.GetEntityById(cId, out obj))
            {
                return false;
            }
            string cAnpValue;
            // The name entry is the only mandatory one: if it is absent or empty, the object is
            // not loaded as a profile and the method returns false before any other key is read.
            if (!GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_NAME", out cAnpValue))
            {
                return false;
            }
            if (string.IsNullOrEmpty(cAnpValue))
            {
                return false;
            }

            // The placeholder is replaced by a profile bound to the source id and name. Every
            // assignment below writes into this new instance.
            cProfile = new AnpProfile(cId, cAnpValue);
            long lnHandle;
            // The object's own handle is kept as its numeric value, separate from the ObjectId
            // passed to the constructor.
            lnHandle = obj.Handle.Value;
            cProfile.Handle = lnHandle;

            // From here on every entry is optional. When GetXData returns false the property keeps
            // its previous value, and cAnpValue is reused as scratch text for each key.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_DESCRIPTION", out cAnpValue))
            {
                cProfile.Description = cAnpValue;
            }
            // For this flag any text other than "1", including an empty string, sets false. Most
            // flags further down change the property only for exactly "0" or "1".
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_ISTRACCIATO", out cAnpValue))
            {
                if (cAnpValue == "1")
                {
                    cProfile.IsTracciatoProfile = true;
                }
                else
                {
                    cProfile.IsTracciatoProfile = false;
                }
            }
            // Same two-way rule as the previous flag: "1" gives true, and any other stored text
            // gives false.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_ISFROMFILE", out cAnpValue))
            {
                if (cAnpValue == "1")
                {
                    cProfile.IsFromFile = true;
                }
                else
                {
                    cProfile.IsFromFile = false;
                }
            }
            // Model handles stay raw long values and are not resolved to ObjectIds here.
            // Convert.ToInt64 throws FormatException on non-numeric text, and the exception leaves
            // this method.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_MODEL", out cAnpValue))
            {
                cProfile.ModelHandle = Convert.ToInt64(cAnpValue);
            }
            
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_MODELPROJ", out cAnpValue))
            {
                cProfile.ModelProjHandle = Convert.ToInt64(cAnpValue);
            }
            
            // Object references are stored as decimal handle text. The handle is parsed and
            // resolved to an ObjectId, and whatever GetObjectIdByHandle writes to its out
            // parameter is stored, because its boolean result is not tested.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PLID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.PolylineId = cObjId;
            }
            // Same handle-to-ObjectId pattern as the previous entry, here for the 2D polyline
            // reference.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PL2DID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.Polyline2DId = cObjId;
            }
            // Handle of the profile polyline, resolved the same way into PolylineProfileId.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROFILEID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.PolylineProfileId = cObjId;
            }
            // Handle of the projection polyline, resolved into PolylineProjId.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.PolylineProjId = cObjId;
            }
            // Holds several handles joined by ':'. The list is always replaced when the key
            // exists. Empty pieces are skipped, so "120:245:" splits into "120", "245", "" and
            // yields two ids, and an empty value yields an empty list.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_POLIESPROJID", out cAnpValue))
            {
                var cSplit = cAnpValue.Split(':');
                cProfile.OtherPolylinesProj = new List<ObjectId>();
                foreach (var item in cSplit)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        ObjectId cObjId;
                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(item), out cObjId);
                        cProfile.OtherPolylinesProj.Add(cObjId);
                    }
                }
            }
            // Handle of the slope polyline, resolved into PolylinePendenzeId.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PLPENDENZEID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.PolylinePendenzeId = cObjId;
            }
            // Besides storing the group ObjectId, the group is looked up so its name can be
            // copied. If AnpGroupMng.GetGroup fails, GroupName keeps its prior value while GroupId
            // is still set.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_AGID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.GroupId = cObjId;
                Group cGroup;
                if (AnpGroupMng.GetGroup(cObjId, out cGroup))
                {
                    cProfile.GroupName = cGroup.Name;
                }
            }
            // Written into the profile's Sections object, which is dereferenced here without a
            // null test, so Sections must already exist on a freshly constructed profile.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SEZAREEID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.Sections.SezAreeGroupId = cObjId;
            }
            // Handle of the slopes group, resolved into PendenzeGroupId.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PENDENZEGID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.PendenzeGroupId = cObjId;
            }
            // The three slope text entries (minimum, maximum, average) each store one handle and
            // are resolved one by one into their own id properties.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_TEXTPMIN", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.TextPendMinId = cObjId;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_TEXTPMAX", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.TextPendMaxId = cObjId;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_TEXTPMEDIA", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.TextPendMediaId = cObjId;
            }
            // Three-way flag: "0" clears, "1" sets, and any other text leaves RebuildStatus as it
            // was.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_STREB", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.RebuildStatus = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.RebuildStatus = true;
                }
            }
            // The point list is kept as the stored string. It is not parsed into coordinates at
            // this stage.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PNTS", out cAnpValue))
            {
                cProfile.PolylinePoints = cAnpValue;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_COLOR", out cAnpValue))
            {
                // Colour indexes are parsed as 16-bit integers. Text outside -32768..32767 makes
                // Convert.ToInt16 throw OverflowException.
                cProfile.ColorIndex = Convert.ToInt16(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_COLORPROJ", out cAnpValue))
            {
                cProfile.ColorProjIndex = Convert.ToInt16(cAnpValue);
            }
            // FontSize must be read before the X scale below, because FontSizeDraw is derived from
            // it there. Moving this block after the scale entry would scale the default size
            // instead.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FONTSZ", out cAnpValue))
            {
                cProfile.FontSize = AnpCommon.ConvertToDouble(cAnpValue);
            }
            // HeightFinche, like FontSize, feeds HeightFincheDraw in the X scale block, so it too
            // must be read first.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_HFINCHE", out cAnpValue))
            {
                cProfile.HeightFinche = AnpCommon.ConvertToDouble(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_LTITLEFINCHE", out cAnpValue))
            {
                cProfile.LenghtTitleFinche = AnpCommon.ConvertToDouble(cAnpValue);
            }
            double lndValue;
            // The X scale is applied only when AnpCommon.IsNumeric accepts the text. Example:
            // FontSize 2.5, HeightFinche 10 and ScaleX 0.5 give FontSizeDraw 1.25 and
            // HeightFincheDraw 5. Rejected text leaves ScaleX and both draw values unchanged.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SCALAX", out cAnpValue))
            {
                if (AnpCommon.IsNumeric(cAnpValue, out lndValue))
                {
                    cProfile.ScaleX = lndValue;
                    cProfile.FontSizeDraw = cProfile.FontSize * lndValue;
                    cProfile.HeightFincheDraw = cProfile.HeightFinche * lndValue;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SCALAY", out cAnpValue))
            {
                if (AnpCommon.IsNumeric(cAnpValue, out lndValue))
                {
                    cProfile.ScaleY = lndValue;
                    // The drawn Y scale is the ratio of the two scales. ScaleY 5 with ScaleX 0.5
                    // gives ScaleYDraw 10. A ScaleX of 0 produces infinity or NaN in double
                    // arithmetic rather than an exception.
                    cProfile.ScaleYDraw = cProfile.ScaleY / cProfile.ScaleX;
                }
            }
            // Only "0" and "1" are acted on. This block has to stay after both scale blocks
            // because "1" rewrites the draw scales they computed.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_EVVANIX", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.IsProfileEvvanix = false;
                }
                else if (cAnpValue == "1")
                {
                    // When this flag is "1" the draw scales become the raw scales. With ScaleX 0.5
                    // and ScaleY 5, ScaleYDraw becomes 5 instead of the ratio 10 computed above.
                    cProfile.IsProfileEvvanix = true;
                    cProfile.ScaleXDraw = cProfile.ScaleX;
                    cProfile.ScaleYDraw = cProfile.ScaleY;
                }
            }
            // Three-way flag controlling DrawVertexComm. Unrecognised text leaves it unchanged.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_DRAWCOMMVERTEX", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.DrawVertexComm = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.DrawVertexComm = true;
                }
            }
            // The plot point comes from one of two sources. If the PNT entry exists, its handle
            // text is resolved, and when the object is a Line its start point is used. Only when
            // the entry is absent are separate X, Y and Z values read instead.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PNT", out cAnpValue))
            {
                ObjectId cPntId;
                // This overload of GetObjectIdByHandle takes the handle text directly, not a
                // parsed long. PointRefId is set only when it reports success.
                if (AnpPromptMng.GetObjectIdByHandle(cAnpValue, out cPntId))
                {
                    cProfile.PointRefId = cPntId;
                    DBObject objLine;
                    // The fetch result is not tested. The 'as Line' cast yields null for a missing
                    // or non-line object, and then PlotPoint keeps its prior value.
                    AnpPromptMng.GetEntityById(cPntId, out objLine);
                    Line? cLineQt = objLine as Line;
                    if (cLineQt != null)
                    {
                        cProfile.PlotPoint = cLineQt.StartPoint;
                    }
                }
            }
            else
            {
                // Each coordinate starts at 0, so a missing component stays 0. Example: only X 100
                // and Y 50 stored gives PlotPoint (100, 50, 0).
                double lnPntX = 0, lnPntY = 0, lnPntZ = 0;
                if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PNTPLTX", out cAnpValue))
                {
                    AnpCommon.IsNumeric(cAnpValue, out lnPntX);
                }
                if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PNTPLTY", out cAnpValue))
                {
                    AnpCommon.IsNumeric(cAnpValue, out lnPntY);
                }
                if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PNTPLTZ", out cAnpValue))
                {
                    AnpCommon.IsNumeric(cAnpValue, out lnPntZ);
                }
                cProfile.PlotPoint = new Point3d(lnPntX, lnPntY, lnPntZ);
            }
            
            // The corridor entries that follow (model, corridor, group, element group) each hold
            // one handle resolved into its own ObjectId property.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_CORRIDORMODELID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.CorridorModelId = cObjId;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_CORRIDORID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.CorridorId = cObjId;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_CORRIDORGPID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.CorridorGroupId = cObjId;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_CORRIDOREL_GPID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.CorridorElementsGroupId = cObjId;
            }
            // Surface projection group and polyline are stored as handles and resolved like the
            // other references.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SURFPROJGPID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.SurfaceProjGroupId = cObjId;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SURFPROJPLID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.SurfaceProjPolyId = cObjId;
            }
            // The sampling distance and angle are read as doubles through
            // AnpCommon.ConvertToDouble, with no separate numeric check as used for the profile
            // scales.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SURFPROJCAMP", out cAnpValue))
            {
                cProfile.SurfaceProjCamp = AnpCommon.ConvertToDouble(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SURFPROJANGLE", out cAnpValue))
            {
                cProfile.SurfaceProjAngle = AnpCommon.ConvertToDouble(cAnpValue);
            }
            // Group references for projected points, traced points, projected border, intersection
            // points and cut/fill areas follow, each resolved from one stored handle.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_POINTSPROJGPID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.PointsProjGroupId = cObjId;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_POINTSTRACCGPID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.PointsProjTraccGroupId = cObjId;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_BORDOPROJGPID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.BordoProjGroupId = cObjId;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_POINTSINTERSGPID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.PointsIntersGroupId = cObjId;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_AREESTRIPGPID", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.AreeStRipGroupId = cObjId;
            }
            // Three-way flag. The same "0"/"1" pattern repeats for the summary-table and
            // cut/fill-area flags after it, each leaving its property unchanged on any other text.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PENDENZE", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.ProfiloPendenze = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.ProfiloPendenze = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_TABLERIEP", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.DrawTableRiepilogo = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.DrawTableRiepilogo = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_AREESTRIP", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.DrawAreeStRp = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.DrawAreeStRp = true;
                }
            }
            // Only "0" is handled: it turns IsProfileDraw off. Any other text, including "1",
            // leaves the current value.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PROFILEDRAW", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.IsProfileDraw = false;
                }
            }
            // Only "1" is handled: it turns GetAxePoints on. "0" does not clear it.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_GETAXEPNTS", out cAnpValue))
            {
                if (cAnpValue == "1")
                {
                    cProfile.GetAxePoints = true;
                }
            }
            // Unlike the PNT entry, this handle is parsed to a long before lookup. When it
            // resolves to a Line, its start point becomes PointQuotaRif, and the numeric reference
            // level is read from its own entry just after.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_QUOTARIF", out cAnpValue))
            {
                ObjectId cValQtRif;
                if (AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(cAnpValue), out cValQtRif))
                {
                    DBObject objLine;
                    AnpPromptMng.GetEntityById(cValQtRif, out objLine);
                    // A non-line or missing object leaves PointQuotaRif unchanged because the cast
                    // yields null.
                    Line? cLineQt = objLine as Line;

                    if (cLineQt != null)
                    {
                        cProfile.PointQuotaRif = cLineQt.StartPoint;
                    }
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_QUOTARIFVAL", out cAnpValue))
            {
                cProfile.QuotaRif = AnpCommon.ConvertToDouble(cAnpValue);
            }
            // The box, stake numbering, plan stakes, plan vertices, projected stakes and terrain
            // projection flags that follow all use the three-way "0"/"1" rule.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_CREATEBOX", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.CreateBox = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.CreateBox = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_NUMPICCHETTI", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.NumeraPicchetti = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.NumeraPicchetti = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPLAN", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.DrawPicchettiPlan = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.DrawPicchettiPlan = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_VERTICIPLAN", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.DrawVerticiPlan = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.DrawVerticiPlan = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPROJ", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.DrawPicchettiProj = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.DrawPicchettiProj = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PROJONTERRAIN", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.ProjOnTerrain = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.ProjOnTerrain = true;
                }
            }
            // Stake height is a plain double entry, independent of the scale values read earlier.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_HEIGHTPICCH", out cAnpValue))
            {
                cProfile.HeightPicchetti = AnpCommon.ConvertToDouble(cAnpValue);
            }
            // Three-way flag. It sits next to the sampling distance read just below, but each
            // value is stored independently.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_INTCAMP", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.IsIntCampionatura = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.IsIntCampionatura = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_CAMPIONAMENTO", out cAnpValue))
            {
                cProfile.Campionatura = AnpCommon.ConvertToDouble(cAnpValue);
            }
            // Sheet index is parsed as a 32-bit integer. Text with a decimal point makes
            // Convert.ToInt32 throw FormatException.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOINDEX", out cAnpValue))
            {
                cProfile.FoglioIndex = Convert.ToInt32(cAnpValue);
            }
            // Sheet width, sheet height and reference progressive are plain doubles read through
            // ConvertToDouble.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOW", out cAnpValue))
            {
                cProfile.FoglioWidth = AnpCommon.ConvertToDouble(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOH", out cAnpValue))
            {
                cProfile.FoglioHeight = AnpCommon.ConvertToDouble(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PROGRRIF", out cAnpValue))
            {
                cProfile.ProgrRif = AnpCommon.ConvertToDouble(cAnpValue);
            }
            // The two section drawing flags that follow use the three-way rule.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCHESECT", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.DrawFincheSections = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.DrawFincheSections = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_PROFSECT", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.DrawProfileSections = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.DrawProfileSections = true;
                }
            }
            // Handle of the future-lines group, resolved into FutureLinesGroupId.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FUTURELINES", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                ObjectId cObjId;
                AnpPromptMng.GetObjectIdByHandle(lnHandle, out cObjId);
                cProfile.FutureLinesGroupId = cObjId;
            }
            // The H1 and H2 entries are handles of point entities. Only the point position is
            // copied into the profile, not an ObjectId, and it is copied only when
            // GetEntityByHandle reports success.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_POINTH1", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                DBObject objH1;
                if (AnpPromptMng.GetEntityByHandle(lnHandle, out objH1))
                {
                    // The object is expected to be a DBPoint. The '!' operator only suppresses the
                    // nullable warning and performs no check at run time.
                    DBPoint objPnt = (objH1 as DBPoint)!;
                    cProfile.PointH1 = objPnt.Position; 
                }
            }
            // Same as the H1 entry, but the position goes into PointH2.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_POINTH2", out cAnpValue))
            {
                lnHandle = Convert.ToInt64(cAnpValue);
                DBObject objH2;
                if (AnpPromptMng.GetEntityByHandle(lnHandle, out objH2))
                {
                    DBPoint objPnt = (objH2 as DBPoint)!;
                    cProfile.PointH2 = objPnt.Position;
                }
            }
            // Surface colour indexes are parsed as 16-bit integers, like the profile colours.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SURFPROJCOLOR", out cAnpValue))
            {
                cProfile.SurfaceProjColorIndex = Convert.ToInt16(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SURFEXTCOLOR", out cAnpValue))
            {
                cProfile.SurfaceExtColorIndex = Convert.ToInt16(cAnpValue);
            }
            // The external-surface, include-border and loft flags that follow are one-way: "1"
            // turns them on and any other text leaves them as they were.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_ISSURFEXT", out cAnpValue))
            {
                if (cAnpValue == "1")
                {
                    cProfile.DrawSurfaceExt = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SURFINCLUDEBORDER", out cAnpValue))
            {
                if (cAnpValue == "1")
                {
                    cProfile.IncludeModelBorder = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SURCREATELOFT", out cAnpValue))
            {
                if (cAnpValue == "1")
                {
                    cProfile.IsCorridorSurfaceLoft = true;
                }
            }
            // The surface border model handle is kept as a raw long, like the model handles read
            // earlier.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SURFMODELBORDER", out cAnpValue))
            {
                cProfile.ModelHandleSurfaceBorder = Convert.ToInt64(cAnpValue);
            }
            // Starting here, the view flags of the Finche sub-object are read. Each uses the
            // three-way rule, and the object is dereferenced without a null test.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPICCHETTI", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaPicchetti = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaPicchetti = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPUNTI", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaPunti = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaPunti = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPARZ", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaDistParz = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaDistParz = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGR", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaDistProgr = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaDistProgr = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTETERR", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaQuoteTerreno = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaQuoteTerreno = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZE", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaPendenze = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaPendenze = true;
                }
            }
            // Degree-slope row flag. The "...Prog" and "...OtherProg" variants below follow the
            // same three-way rule for other sets of rows.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRAD", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaPendenzeGradi = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaPendenzeGradi = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTETTOM", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaDistEttometriche = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaDistEttometriche = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTINCLINATE", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaDistanzeIncl = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaDistanzeIncl = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTINCLINATEPROGR", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaDistanzeInclProgr = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaDistanzeInclProgr = true;
                }
            }
            
            // Flags with the "Prog" suffix are separate properties from the base ones above, so
            // each must be stored under its own key.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPICCHETTIPROG", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaPicchettiProg = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaPicchettiProg = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGRPROG", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaDistProgrProg = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaDistProgrProg = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTEPROG", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaQuoteProg = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaQuoteProg = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEPROG", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaPendenzeProg = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaPendenzeProg = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRADPROG", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaPendenzeGradProg = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaPendenzeGradProg = true;
                }
            }
            // The "OtherProg" group of flags continues the same three-way pattern.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCADISTPROGROTHERPROG", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaDistProgrOtherProg = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaDistProgrOtherProg = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAQUOTEOTHERPROG", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaQuoteOtherProg = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaQuoteOtherProg = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEOTHERPROG", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaPendenzeOtherProg = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaPendenzeOtherProg = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_FINCAPENDENZEGRADOTHERPROG", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Finche.ViewFincaPendenzeGradOtherProg = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Finche.ViewFincaPendenzeGradOtherProg = true;
                }
            }
            // Extra row names are joined with '$'. The list is replaced whenever the key exists,
            // and empty pieces are dropped, so "A$B$" gives ["A", "B"] and an empty value gives an
            // empty list.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_NOVEFINCHE", out cAnpValue))
            {
                cProfile.Finche.FincheNuove = new List<string>();
                var cFinche = cAnpValue.Split('$');
                foreach (var cStrFincaName in cFinche)
                {
                    if (!string.IsNullOrEmpty(cStrFincaName))
                    {
                        cProfile.Finche.FincheNuove.Add(cStrFincaName);
                    }
                }
            }

            // Carico le informazioni delle sezioni
            cProfile.Sections.Profile = cProfile;
            // Section settings follow. IsSectionCreate can only be switched on here, because a "0"
            // leaves it unchanged.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTCREATE", out cAnpValue))
            {
                if (cAnpValue == "1")
                {
                    cProfile.IsSectionCreate = true;
                }
            }
            // Left and right widths, trace spacing on straights and on curves, font size and row
            // height are plain doubles for the Sections object.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTPFSIN", out cAnpValue))
            {
                cProfile.Sections.ProfSin = AnpCommon.ConvertToDouble(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTPFDEX", out cAnpValue))
            {
                cProfile.Sections.ProfDex = AnpCommon.ConvertToDouble(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTDIST", out cAnpValue))
            {
                cProfile.Sections.DistanceTracce = AnpCommon.ConvertToDouble(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTDISTCURVE", out cAnpValue))
            {
                cProfile.Sections.DistanceTracceCurve = AnpCommon.ConvertToDouble(cAnpValue);
            }
            // Sections.FontSize and Sections.HeightFinche must be read before the section X scale,
            // which derives their draw values.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSFONT", out cAnpValue))
            {
                cProfile.Sections.FontSize = AnpCommon.ConvertToDouble(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSHFINCHE", out cAnpValue))
            {
                cProfile.Sections.HeightFinche = AnpCommon.ConvertToDouble(cAnpValue);
            }
            // Unlike the profile X scale, this one is converted without an IsNumeric check.
            // Example: FontSize 3, HeightFinche 8 and ScaleX 0.2 give FontSizeDraw 0.6 and
            // HeightFincheDraw 1.6.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSCALEX", out cAnpValue))
            {
                lndValue = AnpCommon.ConvertToDouble(cAnpValue);
                cProfile.Sections.ScaleX = lndValue;
                cProfile.Sections.FontSizeDraw = cProfile.Sections.FontSize * lndValue;
                cProfile.Sections.HeightFincheDraw = cProfile.Sections.HeightFinche * lndValue;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSCALEY", out cAnpValue))
            {
                cProfile.Sections.ScaleY = AnpCommon.ConvertToDouble(cAnpValue);
                // The ratio uses the section X scale set above, or its default when that entry is
                // absent. ScaleY 1 with ScaleX 0.2 gives ScaleYDraw 5.
                cProfile.Sections.ScaleYDraw = cProfile.Sections.ScaleY / cProfile.Sections.ScaleX;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSCOLOR", out cAnpValue))
            {
                cProfile.Sections.ColorIndex = Convert.ToInt16(cAnpValue);
            }
            // Two-way flag: any text other than "1" clears ColorLines.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSCOLORLINES", out cAnpValue))
            {
                if (cAnpValue == "1")
                {
                    cProfile.Sections.ColorLines = true;
                }
                else
                {
                    cProfile.Sections.ColorLines = false;
                }
            }
            // Start and end grading angles are stored as read, with no unit conversion here.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSANGLES", out cAnpValue))
            {
                cProfile.Sections.AngleGradingStart = AnpCommon.ConvertToDouble(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSANGLEE", out cAnpValue))
            {
                cProfile.Sections.AngleGradingEnd = AnpCommon.ConvertToDouble(cAnpValue);
            }
            // Two-way flag, like ColorLines.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSAREESTRIP", out cAnpValue))
            {
                if (cAnpValue == "1")
                {
                    cProfile.Sections.DrawAreeSterroRiporto = true;
                }
                else
                {
                    cProfile.Sections.DrawAreeSterroRiporto = false;
                }
            }
            // The lookup result is not tested, so whatever GetObjectIdByHandle writes to its out
            // parameter becomes the section reference point id.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTPNTID", out cAnpValue))
            {
                ObjectId cPntId;
                AnpPromptMng.GetObjectIdByHandle(cAnpValue, out cPntId);
                cProfile.Sections.PointRefId = cPntId;
            }
            // Three-way flag for the sections' rebuild state, separate from the profile's own
            // RebuildStatus.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSSTREB", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Sections.RebuildStatus = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Sections.RebuildStatus = true;
                }
            }
            // The section table layout values (columns, column width, row height, rows, maximum
            // per group) are parsed with Convert.ToInt32, so fractional text throws
            // FormatException.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTNUMCOL", out cAnpValue))
            {
                cProfile.Sections.NumCols = Convert.ToInt32(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTWCOL", out cAnpValue))
            {
                cProfile.Sections.WidthCol = Convert.ToInt32(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTHROW", out cAnpValue))
            {
                cProfile.Sections.HeightRow = Convert.ToInt32(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTNUMROW", out cAnpValue))
            {
                cProfile.Sections.NumRows = Convert.ToInt32(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTGPMAX", out cAnpValue))
            {
                cProfile.Sections.NumMaxGp = Convert.ToInt32(cAnpValue);
            }
            // Group creation, box, planimetry, terrain and level-difference flags below all use
            // the three-way rule.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTCGROUP", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Sections.CreateGroupsDraw = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Sections.CreateGroupsDraw = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTCBOX", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Sections.CreateBox = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Sections.CreateBox = true;
                }
            }
            // Section sheet index is an integer. Section sheet height and width are doubles.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTFOGLIOINDEX", out cAnpValue))
            {
                cProfile.Sections.FoglioIndex = Convert.ToInt32(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTFOGLIOH", out cAnpValue))
            {
                cProfile.Sections.FoglioHeight = AnpCommon.ConvertToDouble(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTFOGLIOW", out cAnpValue))
            {
                cProfile.Sections.FoglioWidth = AnpCommon.ConvertToDouble(cAnpValue);
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTINGPOLY", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Sections.CreateIngPlanimetria = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Sections.CreateIngPlanimetria = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTINGTERR", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Sections.CreateIngTerreno = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Sections.CreateIngTerreno = true;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTINGDIFFPROJ", out cAnpValue))
            {
                if (cAnpValue == "0")
                {
                    cProfile.Sections.DrawDiffQuoteIng = false;
                }
                else if (cAnpValue == "1")
                {
                    cProfile.Sections.DrawDiffQuoteIng = true;
                }
            }
            // Planimetry scale and trace font height are plain doubles stored as read.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSCALETEXT", out cAnpValue))
            {
                lndValue = AnpCommon.ConvertToDouble(cAnpValue);
                cProfile.Sections.ScalePlanimetria = lndValue;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTFONTHTRACCE", out cAnpValue))
            {
                lndValue = AnpCommon.ConvertToDouble(cAnpValue);
                cProfile.Sections.FontHeightTracce = lndValue;
            }
            // These keys use a different prefix but are still read from the same application name,
            // and the picket flag is two-way.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_SECTION_PICCHETTI", out cAnpValue))
            {
                if (cAnpValue == "1")
                {
                    cProfile.Sections.DrawPicchettiPlan = true;
                }
                else
                {
                    cProfile.Sections.DrawPicchettiPlan = false;
                }
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_SECTION_HEIGHTPICCHETTI", out cAnpValue))
            {
                cProfile.Sections.HeightPicchetti = AnpCommon.ConvertToDouble(cAnpValue);
            }
            // The prefix is stored verbatim, including an empty string. The start index is parsed
            // as a 32-bit integer.
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSPREFIX", out cAnpValue))
            {
                cProfile.Sections.Prefix = cAnpValue;
            }
            if (GetXData(obj, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSINDEXSTART", out cAnpValue))
            {
                cProfile.Sections.IndexStart = Convert.ToInt32(cAnpValue);
            }
            // The object fetched at the start is released here. Only values and ids already copied
            // into the profile are used after this.
            obj.Dispose();
            // True signals only that a named profile was found. It does not mean every optional
            // entry was present.
            return true;
        }
        #endregion
    }
}
