/*
 * Rebuilds an AnpProfile object from the extended data attached to a profile polyline in the
 * current AutoCAD drawing. LoadProfilefromDbTr opens the entity by id and requires a non-empty
 * name entry. It then reads dozens of optional string entries under the application's xdata name,
 * one GetXDataTransaction call each, and turns them into numbers, flags, points or ObjectIds.
 * Stored handles are turned back into ObjectIds through AnpPromptMng lookups, and a few referenced
 * objects are opened to copy a line start point, a point position or a group name. Some derived
 * drawing values are computed from entries read earlier, so the order of the reads matters. The
 * method returns false only when the entity or its name cannot be obtained.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpDatabase 
    {
        /// <summary>
        /// Carica la polilinea profilo da database
        /// ottiene il nome della polilinea di riferimento in xdata
        /// <para> - Documento corrente autocad.</para>
        /// <para> + cId Object ID della polilinea profilo. tipo ObjectId.</para>
        /// <para> + cProfile istanza di AnpProfile. tipo AnpProfile.</para>
        /// <para> - bool True si dati restituiti esatti False se errati.</para>
        /// </summary>
        public bool LoadProfilefromDbTr(ObjectId cId, out AnpProfile cProfile)
        {
            // The out parameter gets an empty-named placeholder first, so an early return still
            // hands the caller an object. The placeholder is replaced as soon as the stored name
            // has been read.
            cProfile = new AnpProfile("");

            // Holds the profile entity. Every xdata read below goes through it, so it stays open
            // until the last entry has been processed.
            DBObject cEnt;

            // If the entity cannot be opened, the load ends with false and the caller keeps the
            // placeholder profile.
            if (!AnpPromptMng.GetEntityByIdTr(cId, out cEnt)) return false;

            string cXdata;
            // The name entry is the only mandatory one. If it is absent, or present but empty
            // (checked next), the method returns false before any other entry is read. Every later
            // entry is optional and only changes the profile when GetXDataTransaction reports that
            // it was found. A missing key leaves whatever value the AnpProfile constructor set.
            if (!GetXDataTransaction(cEnt, AnpCommon.AppXDataName, "ANP_PROFILE_NAME", out cXdata)) return false;

            if (string.IsNullOrEmpty(cXdata)) return false;
            // A fresh profile is built from the entity id and the stored name. All properties set
            // below go onto this instance, not onto the placeholder.
            cProfile = new AnpProfile(cId, cXdata);

            //imposto l'eventuale handle assoluto
            long lnHandle;
            // lnHandle is reused below as scratch space for each parsed handle. It holds the
            // entity's own handle only until the next handle entry is read.
            lnHandle = cEnt.Handle.Value;
            cProfile.Handle = lnHandle;

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                 "ANP_PROFILE_DESCRIPTION", out cXdata))
            {
                // The description is stored verbatim, and it may be an empty string.
                cProfile.Description = cXdata;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_ISTRACCIATO", out cXdata))
            {
                // Any value other than "1", including an empty string, clears the flag. Many later
                // flags react only to the exact strings "0" or "1" and leave the property alone
                // otherwise.
                if (cXdata == "1") cProfile.IsTracciatoProfile = true;
                else cProfile.IsTracciatoProfile = false;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_ISFROMFILE", out cXdata))
            {
                if (cXdata == "1") cProfile.IsFromFile = true;
                else cProfile.IsFromFile = false;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_MODEL", out cXdata))
            {
                // The model handles are kept as raw numbers and are not resolved to ObjectIds.
                // Convert.ToInt64 parses the text as a base-10 integer and throws on anything
                // else. There is no catch here, so a malformed entry aborts the whole load.
                cProfile.ModelHandle = Convert.ToInt64(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_MODELPROJ", out cXdata))
            {
                cProfile.ModelProjHandle = Convert.ToInt64(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_PLID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cRefId;
                // The bool result of the lookup is not checked. PolylineId receives whatever id
                // the out parameter carries, whether or not the handle was found. The same pattern
                // repeats for most handle-to-id entries below.
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cRefId);
                cProfile.PolylineId = cRefId;

            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_PL2DID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cRefId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cRefId);
                cProfile.Polyline2DId = cRefId;

            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_PLPROFILEID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cRefId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cRefId);
                cProfile.PolylineProfileId = cRefId;

            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_PLPROJID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cRefId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cRefId);
                cProfile.PolylineProjId = cRefId;

            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_POLIESPROJID", out cXdata))
            {
                // The entry holds several handles joined by ':'. Empty pieces from leading,
                // trailing or doubled separators are skipped. Example: "120:340:" splits into
                // "120", "340" and "", which gives two ids. The list is replaced rather than
                // appended to, so it holds only the handles stored in this entry.
                string[] vPlId = cXdata.Split(':');
                cProfile.OtherPolylinesProj = new List<ObjectId>();
                foreach (string strHandle in vPlId)
                {
                    if (!string.IsNullOrEmpty(strHandle))
                    {
                        ObjectId cRefId;
                        // Each non-empty piece must be a base-10 integer, otherwise
                        // Convert.ToInt64 throws. Ids are added in the order the handles were
                        // stored.
                        AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(strHandle), out cRefId);
                        cProfile.OtherPolylinesProj.Add(cRefId);
                    }
                   
                }

            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_PLPENDENZEID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cRefId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cRefId);
                cProfile.PolylinePendenzeId = cRefId;

            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                  "ANP_PROFILE_AGID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cRefId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cRefId);
                cProfile.GroupId = cRefId;
                Group cGroup;
                // The group name is copied only when AnpGroupMng can open the group. Otherwise
                // GroupName keeps its earlier value while GroupId is still set.
                if (AnpGroupMng.GetGroupTr(cRefId, out cGroup)) cProfile.GroupName = cGroup.Name;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_SEZAREEID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cRefId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cRefId);
                // This id goes into the Sections sub-object, so Sections must already exist on the
                // profile from its construction. The back-reference from Sections to the profile
                // is set much further down.
                cProfile.Sections.SezAreeGroupId = cRefId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_PENDENZEGID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cRefId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cRefId);
                cProfile.PendenzeGroupId = cRefId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_TEXTPMIN", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cRefId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cRefId);
                // The three slope text ids are resolved independently of each other, so any of
                // them may be missing while the others are set.
                cProfile.TextPendMinId = cRefId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_TEXTPMAX", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cRefId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cRefId);
                cProfile.TextPendMaxId = cRefId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_TEXTPMEDIA", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cRefId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cRefId);
                cProfile.TextPendMediaId = cRefId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                  "ANP_PROFILE_STREB", out cXdata))
            {
                // Only the exact strings "0" and "1" change RebuildStatus, and any other value
                // leaves it as it was. Most later two-state entries follow this rule.
                if (cXdata == "0") cProfile.RebuildStatus = false;
                else if (cXdata == "1") cProfile.RebuildStatus = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_PNTS", out cXdata))
            {
                // The point list is kept as the stored string, without any parsing.
                cProfile.PolylinePoints = cXdata;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_COLOR", out cXdata))
            {
                // Convert.ToInt16 throws on text that is not an integer or lies outside
                // -32768..32767, so a malformed color entry aborts the load.
                cProfile.ColorIndex = Convert.ToInt16(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_COLORPROJ", out cXdata))
            {
                cProfile.ColorProjIndex = Convert.ToInt16(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_FONTSZ", out cXdata))
            {
                // FontSize and HeightFinche must be loaded before the X scale entry. That entry
                // multiplies the values present at that moment into their drawing sizes.
                cProfile.FontSize = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_HFINCHE", out cXdata))
            {
                cProfile.HeightFinche = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_LTITLEFINCHE", out cXdata))
            {
                cProfile.LenghtTitleFinche = AnpCommon.ConvertToDouble(cXdata);
            }

            
            // lndValue is shared scratch space. It is filled by the profile scale entries here and
            // later by section entries.
            double lndValue;
            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SCALAX", out cXdata))
            {
                // Unlike most numeric entries, the scale goes through IsNumeric, and nothing
                // changes when it reports false. When it succeeds, each drawing size is the stored
                // size times the X scale. Example: FontSize 2.5 with ScaleX 2 gives FontSizeDraw
                // 5, and HeightFinche 8 gives HeightFincheDraw 16.
                if (AnpCommon.IsNumeric(cXdata, out lndValue))
                {
                    cProfile.ScaleX = lndValue;
                    cProfile.FontSizeDraw = cProfile.FontSize * lndValue;
                    cProfile.HeightFincheDraw = cProfile.HeightFinche * lndValue;
                }

                
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                 "ANP_PROFILE_SCALAY", out cXdata))
            {
                if (AnpCommon.IsNumeric(cXdata, out lndValue))
                {
                    cProfile.ScaleY = lndValue;
                    // ScaleYDraw is the ratio of the two scales, so ScaleX must already be set.
                    // Example: ScaleY 10 with ScaleX 2 gives 5. If the X scale entry was absent or
                    // non-numeric, the divisor is whatever ScaleX the constructor left.
                    cProfile.ScaleYDraw = cProfile.ScaleY / cProfile.ScaleX;
                }

               
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_EVVANIX", out cXdata))
            {
                if (cXdata == "0") cProfile.IsProfileEvvanix = false;
                else if (cXdata == "1")
                {
                    // A "1" replaces the ratio just computed with the raw scales, so this entry
                    // has to be read after the Y scale. Example: with ScaleX 2 and ScaleY 10,
                    // ScaleYDraw becomes 10 instead of 5. A "0" only clears the flag and keeps the
                    // ratio.
                    cProfile.IsProfileEvvanix = true;
                    cProfile.ScaleXDraw = cProfile.ScaleX;
                    cProfile.ScaleYDraw = cProfile.ScaleY;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_DRAWCOMMVERTEX", out cXdata))
            {
                // Same "0"/"1" rule: other text leaves DrawVertexComm untouched.
                if (cXdata == "0") cProfile.DrawVertexComm = false;
                else if (cXdata == "1") cProfile.DrawVertexComm = true;
            }

                

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                 "ANP_PROFILE_PNT", out cXdata))
            {
                ObjectId cRefId;
                // This branch passes the stored text to the string-handle lookup and opens the
                // object with GetEntityById. These are the non-Tr variants, unlike the rest of the
                // method. PointRefId is set whenever the handle resolves, even if the object is
                // not a Line. PlotPoint is copied from the start point only when the cast to Line
                // succeeds.
                if (AnpPromptMng.GetObjectIdByHandle(cXdata, out cRefId))
                {
                    cProfile.PointRefId = cRefId;

                    DBObject refentity;
                    AnpPromptMng.GetEntityById(cRefId, out refentity);
                    Line cLine = refentity as Line;

                    if (cLine != null) cProfile.PlotPoint = cLine.StartPoint;
                }
            }

            else
            {
                // The coordinate entries are read only when the ANP_PROFILE_PNT entry is absent.
                // If PNT exists but its handle does not resolve, neither source sets PlotPoint.
                // Each missing coordinate entry leaves its component at 0. Example: a profile
                // storing only PNTPLTX as 50 gets the point (50, 0, 0).
                double x = 0, y = 0, z = 0;
                if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                  "ANP_PROFILE_PNTPLTX", out cXdata))
                {
                    AnpCommon.IsNumeric(cXdata, out x);
                }

                if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                 "ANP_PROFILE_PNTPLTY", out cXdata))
                {
                    AnpCommon.IsNumeric(cXdata, out y);
                }

                if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                 "ANP_PROFILE_PNTPLTZ", out cXdata))
                {
                    AnpCommon.IsNumeric(cXdata, out z);
                }

                cProfile.PlotPoint = new Point3d(x, y, z);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_CORRIDORMODELID", out cXdata))
            {
                // The corridor, surface and point group entries below are all resolved through the
                // same handle lookup. The local variable names vary, but the steps are the same as
                // for the polyline ids above.
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cModelId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cModelId);
                cProfile.CorridorModelId = cModelId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_CORRIDORID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cModelId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cModelId);
                cProfile.CorridorId = cModelId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_CORRIDORGPID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cModelId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cModelId);
                cProfile.CorridorGroupId = cModelId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_CORRIDOREL_GPID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cModelId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cModelId);
                cProfile.CorridorElementsGroupId = cModelId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SURFPROJGPID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cGroupId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cGroupId);
                cProfile.SurfaceProjGroupId = cGroupId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SURFPROJPLID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cRefId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cRefId);
                cProfile.SurfaceProjPolyId = cRefId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_SURFPROJCAMP", out cXdata))
            {
                // The surface projection spacing and angle are plain numbers and are not tied to
                // the group or polyline ids read just above.
                cProfile.SurfaceProjCamp = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                 "ANP_PROFILE_SURFPROJANGLE", out cXdata))
            {
                cProfile.SurfaceProjAngle = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_POINTSPROJGPID", out cXdata))
            {
                // Each group id is set on its own. A drawing that stores only some of these
                // entries leaves the others at their constructed values.
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cGroupId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cGroupId);
                cProfile.PointsProjGroupId = cGroupId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_POINTSTRACCGPID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cGroupId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cGroupId);
                cProfile.PointsProjTraccGroupId = cGroupId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_BORDOPROJGPID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cGroupId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cGroupId);
                cProfile.BordoProjGroupId = cGroupId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_POINTSINTERSGPID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cGroupId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cGroupId);
                cProfile.PointsIntersGroupId = cGroupId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_AREESTRIPGPID", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cGroupId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cGroupId);
                cProfile.AreeStRipGroupId = cGroupId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_PENDENZE", out cXdata))
            {
                // The remaining drawing options up to the sheet entries follow the "0"/"1" rule,
                // unless a comment says otherwise.
                if (cXdata == "0") cProfile.ProfiloPendenze = false;
                else if (cXdata == "1")
                {
                    cProfile.ProfiloPendenze = true;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_TABLERIEP", out cXdata))
            {
                if (cXdata == "0") cProfile.DrawTableRiepilogo = false;
                else if (cXdata == "1")
                {
                    cProfile.DrawTableRiepilogo = true;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_AREESTRIP", out cXdata))
            {
                if (cXdata == "0") cProfile.DrawAreeStRp = false;
                else if (cXdata == "1")
                {
                    cProfile.DrawAreeStRp = true;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_PROFILEDRAW", out cXdata))
            {
                // This entry can only clear IsProfileDraw. A "1" or any other text leaves the
                // constructor's value in place.
                if (cXdata == "0") cProfile.IsProfileDraw = false;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_GETAXEPNTS", out cXdata))
            {
                // Only "1" sets GetAxePoints. A "0" or any other value leaves it unchanged.
                if (cXdata == "1") cProfile.GetAxePoints = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_QUOTARIF", out cXdata))
            {
                ObjectId cRefId;
                // Here the lookup result is checked. PointQuotaRif is copied from a Line's start
                // point, and it stays unchanged if the handle is unknown or the object is not a
                // Line.
                if (AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(cXdata), out cRefId))
                {
                    DBObject refentity;
                    AnpPromptMng.GetEntityByIdTr(cRefId, out refentity);
                    Line cLine = refentity as Line;

                    if (cLine != null) cProfile.PointQuotaRif = cLine.StartPoint;
                }

            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_QUOTARIFVAL", out cXdata))
            {
                // The reference elevation value is stored independently of the reference point
                // above, so either may be present without the other.
                cProfile.QuotaRif = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_CREATEBOX", out cXdata))
            {
                if (cXdata == "0") cProfile.CreateBox = false;
                else if (cXdata == "1")
                {
                    cProfile.CreateBox = true;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                  "ANP_PROFILE_NUMPICCHETTI", out cXdata))
            {
                if (cXdata == "0") cProfile.NumeraPicchetti = false;
                else if (cXdata == "1")
                {
                    cProfile.NumeraPicchetti = true;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                  "ANP_PROFILE_PICCHETTIPLAN", out cXdata))
            {
                if (cXdata == "0") cProfile.DrawPicchettiPlan = false;
                else if (cXdata == "1")
                {
                    cProfile.DrawPicchettiPlan = true;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                  "ANP_PROFILE_VERTICIPLAN", out cXdata))
            {
                if (cXdata == "0") cProfile.DrawVerticiPlan = false;
                else if (cXdata == "1")
                {
                    cProfile.DrawVerticiPlan = true;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                  "ANP_PROFILE_PICCHETTIPROJ", out cXdata))
            {
                if (cXdata == "0") cProfile.DrawPicchettiProj = false;
                else if (cXdata == "1")
                {
                    cProfile.DrawPicchettiProj = true;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                 "ANP_PROFILE_PROJONTERRAIN", out cXdata))
            {
                if (cXdata == "0") cProfile.ProjOnTerrain = false;
                else if (cXdata == "1")
                {
                    cProfile.ProjOnTerrain = true;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                 "ANP_PROFILE_HEIGHTPICCH", out cXdata))
            {
                // The stake height is a plain number, independent of the stake drawing flags just
                // read.
                cProfile.HeightPicchetti = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                  "ANP_PROFILE_INTCAMP", out cXdata))
            {
                if (cXdata == "0") cProfile.IsIntCampionatura = false;
                else if (cXdata == "1")
                {
                    cProfile.IsIntCampionatura = true;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_CAMPIONAMENTO", out cXdata))
            {
                cProfile.Campionatura = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_FOGLIOINDEX", out cXdata))
            {
                // The sheet index is parsed as Int32, so text such as "2.0" throws a
                // FormatException and ends the load.
                cProfile.FoglioIndex = Convert.ToInt32(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_FOGLIOW", out cXdata))
            {
                cProfile.FoglioWidth = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_FOGLIOH", out cXdata))
            {
                cProfile.FoglioHeight = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_PROGRRIF", out cXdata))
            {
                // The reference chainage is a plain number and does not depend on the sheet
                // entries.
                cProfile.ProgrRif = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                  "ANP_PROFILE_FINCHESECT", out cXdata))
            {
                if (cXdata == "0") cProfile.DrawFincheSections = false;
                else if (cXdata == "1")
                {
                    cProfile.DrawFincheSections = true;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_PROFSECT", out cXdata))
            {
                if (cXdata == "0") cProfile.DrawProfileSections = false;
                else if (cXdata == "1")
                {
                    cProfile.DrawProfileSections = true;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_FUTURELINES", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                ObjectId cGroupId;
                AnpPromptMng.GetObjectIdByHandleTransaction(lnHandle, out cGroupId);
                // The group id is resolved the same way as the other group handles, with the
                // lookup result unchecked.
                cProfile.FutureLinesGroupId = cGroupId;
            }


            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_POINTH1", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                DBObject cObj;
                // The stored handle must name a DBPoint, whose Position is copied into PointH1.
                // When GetEntityByHandleTr reports failure, PointH1 keeps its earlier value.
                // PointH2 below works the same way.
                if (AnpPromptMng.GetEntityByHandleTr(lnHandle, out cObj))
                {
                    DBPoint dbPnt = cObj as DBPoint;
                    cProfile.PointH1 = dbPnt.Position;
                }

            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_POINTH2", out cXdata))
            {
                lnHandle = Convert.ToInt64(cXdata);
                DBObject cObj;
                if (AnpPromptMng.GetEntityByHandleTr(lnHandle, out cObj))
                {
                    DBPoint dbPnt = cObj as DBPoint;
                    cProfile.PointH2 = dbPnt.Position;
                }

            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_SURFPROJCOLOR", out cXdata))
            {
                // Color indexes are parsed as Int16, with the same range and format rule as the
                // profile colors.
                cProfile.SurfaceProjColorIndex = Convert.ToInt16(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_SURFEXTCOLOR", out cXdata))
            {
                cProfile.SurfaceExtColorIndex = Convert.ToInt16(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_ISSURFEXT", out cXdata))
            {
                // These three surface flags can only be switched on. A stored "0" leaves them as
                // constructed.
                if (cXdata == "1")
                    cProfile.DrawSurfaceExt = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_SURFINCLUDEBORDER", out cXdata))
            {
                if (cXdata == "1")
                    cProfile.IncludeModelBorder = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_SURCREATELOFT", out cXdata))
            {
                if (cXdata == "1")
                    cProfile.IsCorridorSurfaceLoft = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_SURFMODELBORDER", out cXdata))
            {
                // This value is kept as a raw handle number, like the model handles, and is not
                // resolved to an ObjectId.
                cProfile.ModelHandleSurfaceBorder = Convert.ToInt64(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_FINCAPICCHETTI", out cXdata))
            {
                // Each visibility flag of the Finche object reacts only to "0" or "1". Other text
                // leaves that flag's current value. The same holds for every Finche flag down to
                // the extra entries.
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaPicchetti = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaPicchetti = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_FINCAPUNTI", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaPunti = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaPunti = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_FINCADISTPARZ", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaDistParz = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaDistParz = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_FINCADISTPROGR", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaDistProgr = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaDistProgr = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_FINCAQUOTETERR", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaQuoteTerreno = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaQuoteTerreno = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_FINCAPENDENZE", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaPendenze = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaPendenze = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_FINCAPENDENZEGRAD", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaPendenzeGradi = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaPendenzeGradi = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_FINCADISTETTOM", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaDistEttometriche = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaDistEttometriche = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_FINCADISTINCLINATE", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaDistanzeIncl = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaDistanzeIncl = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_FINCADISTINCLINATEPROGR", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaDistanzeInclProgr = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaDistanzeInclProgr = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_FINCAPICCHETTIPROG", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaPicchettiProg = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaPicchettiProg = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_FINCADISTPROGRPROG", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaDistProgrProg = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaDistProgrProg = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_FINCAQUOTEPROG", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaQuoteProg = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaQuoteProg = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_FINCAPENDENZEPROG", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaPendenzeProg = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaPendenzeProg = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_FINCAPENDENZEGRADPROG", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaPendenzeGradProg = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaPendenzeGradProg = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_FINCADISTPROGROTHERPROG", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaDistProgrOtherProg = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaDistProgrOtherProg = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_FINCAQUOTEOTHERPROG", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaQuoteOtherProg = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaQuoteOtherProg = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_FINCAPENDENZEOTHERPROG", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaPendenzeOtherProg = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaPendenzeOtherProg = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_FINCAPENDENZEGRADOTHERPROG", out cXdata))
            {
                if (cXdata == "0")
                    cProfile.Finche.ViewFincaPendenzeGradOtherProg = false;
                else if (cXdata == "1")
                    cProfile.Finche.ViewFincaPendenzeGradOtherProg = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_NOVEFINCHE", out cXdata))
            {
                // The entries are joined by '$', and empty pieces are dropped. Example: "A$B$"
                // yields the two strings "A" and "B". The list is replaced with a new one, and its
                // items are kept as text, not resolved to ids.
                cProfile.Finche.FincheNuove = new List<string>();
                string[] vFinche = cXdata.Split('$');
                foreach (string strHandle in vFinche)
                {
                    if (!string.IsNullOrEmpty(strHandle))
                        cProfile.Finche.FincheNuove.Add(strHandle);

                }

                
            }

            // Links the Sections object back to the profile that owns it. The entries from here on
            // fill Sections settings, apart from the section-create flag, which is set on the
            // profile itself.
            cProfile.Sections.Profile = cProfile;

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_SECTCREATE", out cXdata))
            {
                // Only "1" sets IsSectionCreate, and any other value leaves it as constructed.
                if (cXdata == "1")
                    cProfile.IsSectionCreate = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_SECTPFSIN", out cXdata))
            {
                cProfile.Sections.ProfSin = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_SECTPFDEX", out cXdata))
            {
                cProfile.Sections.ProfDex = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SECTDIST", out cXdata))
            {
                cProfile.Sections.DistanceTracce = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SECTDISTCURVE", out cXdata))
            {
                cProfile.Sections.DistanceTracceCurve = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SECTSFONT", out cXdata))
            {
                cProfile.Sections.FontSize = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SECTSHFINCHE", out cXdata))
            {
                cProfile.Sections.HeightFinche = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SECTSCALEX", out cXdata))
            {
                // The section scale uses ConvertToDouble directly rather than IsNumeric, so the
                // drawing sizes are recomputed whenever the entry exists. The section font size
                // and row height are read just above. Example: FontSize 3 with ScaleX 0.5 gives
                // FontSizeDraw 1.5.
                lndValue = AnpCommon.ConvertToDouble(cXdata);
                cProfile.Sections.ScaleX = lndValue;
                cProfile.Sections.FontSizeDraw = cProfile.Sections.FontSize * lndValue;
                cProfile.Sections.HeightFincheDraw = cProfile.Sections.HeightFinche * lndValue;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SECTSCALEY", out cXdata))
            {
                cProfile.Sections.ScaleY = AnpCommon.ConvertToDouble(cXdata);
                // This is the same ratio as the profile's ScaleYDraw, computed on the section
                // scales. Example: ScaleY 4 over ScaleX 0.5 gives 8. No later entry overrides it
                // the way the profile's EVVANIX entry does.
                cProfile.Sections.ScaleYDraw = cProfile.Sections.ScaleY / cProfile.Sections.ScaleX;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SECTSCOLOR", out cXdata))
            {
                cProfile.Sections.ColorIndex = Convert.ToInt16(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_SECTSCOLORLINES", out cXdata))
            {
                // Any value but "1" clears ColorLines, as with the other set-or-clear flags.
                if (cXdata == "1") cProfile.Sections.ColorLines = true;
                else cProfile.Sections.ColorLines = false;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SECTSANGLES", out cXdata))
            {
                cProfile.Sections.AngleGradingStart = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_SECTSANGLEE", out cXdata))
            {
                cProfile.Sections.AngleGradingEnd = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_SECTSAREESTRIP", out cXdata))
            {
                if (cXdata == "1") cProfile.Sections.DrawAreeSterroRiporto = true;
                else cProfile.Sections.DrawAreeSterroRiporto = false;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_SECTPNTID", out cXdata))
            {
                ObjectId cRefId;
                // This uses the string variant GetObjectIdByHandleTr and passes the stored text as
                // it is. The result is not checked, so PointRefId takes whatever id comes back.
                AnpPromptMng.GetObjectIdByHandleTr(cXdata, out cRefId);
                cProfile.Sections.PointRefId = cRefId;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SECTSSTREB", out cXdata))
            {
                if (cXdata == "0") cProfile.Sections.RebuildStatus = false;
                else if (cXdata == "1") cProfile.Sections.RebuildStatus = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_SECTNUMCOL", out cXdata))
            {
                // The grid layout counts and sizes are parsed as Int32. A stored decimal such as
                // "12.5" throws a FormatException and aborts the load.
                cProfile.Sections.NumCols = Convert.ToInt32(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_SECTWCOL", out cXdata))
            {
                cProfile.Sections.WidthCol = Convert.ToInt32(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_SECTHROW", out cXdata))
            {
                cProfile.Sections.HeightRow = Convert.ToInt32(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_SECTNUMROW", out cXdata))
            {
                cProfile.Sections.NumRows = Convert.ToInt32(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_SECTGPMAX", out cXdata))
            {
                cProfile.Sections.NumMaxGp = Convert.ToInt32(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_SECTCGROUP", out cXdata))
            {
                // The section grouping, box and plan options each change only on "0" or "1".
                if (cXdata == "0") cProfile.Sections.CreateGroupsDraw = false;
                else if (cXdata == "1") cProfile.Sections.CreateGroupsDraw = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_SECTCBOX", out cXdata))
            {
                if (cXdata == "0") cProfile.Sections.CreateBox = false;
                else if (cXdata == "1")
                {
                    cProfile.Sections.CreateBox = true;
                }
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_SECTFOGLIOINDEX", out cXdata))
            {
                cProfile.Sections.FoglioIndex = Convert.ToInt32(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_SECTFOGLIOH", out cXdata))
            {
                cProfile.Sections.FoglioHeight = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
             "ANP_PROFILE_SECTFOGLIOW", out cXdata))
            {
                cProfile.Sections.FoglioWidth = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SECTINGPOLY", out cXdata))
            {
                if (cXdata == "0") cProfile.Sections.CreateIngPlanimetria = false;
                else if (cXdata == "1") cProfile.Sections.CreateIngPlanimetria = true;
            }
            

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
            "ANP_PROFILE_SECTINGTERR", out cXdata))
            {
                if (cXdata == "0") cProfile.Sections.CreateIngTerreno = false;
                else if (cXdata == "1") cProfile.Sections.CreateIngTerreno = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SECTINGDIFFPROJ", out cXdata))
            {
                if (cXdata == "0") cProfile.Sections.DrawDiffQuoteIng = false;
                else if (cXdata == "1") cProfile.Sections.DrawDiffQuoteIng = true;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SECTSCALETEXT", out cXdata))
            {
                lndValue = AnpCommon.ConvertToDouble(cXdata);
                // The plan scale and the trace font height are stored as read and do not depend on
                // the section scales above.
                cProfile.Sections.ScalePlanimetria = lndValue;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
              "ANP_PROFILE_SECTFONTHTRACCE", out cXdata))
            {
                lndValue = AnpCommon.ConvertToDouble(cXdata);
                cProfile.Sections.FontHeightTracce = lndValue;
            }

            // This key uses the ANP_SECTION_ prefix instead of ANP_PROFILE_, but it is still read
            // from the profile entity under the same application name. Any value other than "1"
            // clears the flag.
            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_SECTION_PICCHETTI", out cXdata))
            {
                if (cXdata == "1") cProfile.Sections.DrawPicchettiPlan = true;
                else cProfile.Sections.DrawPicchettiPlan = false;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_SECTION_HEIGHTPICCHETTI", out cXdata))
            {
                cProfile.Sections.HeightPicchetti = AnpCommon.ConvertToDouble(cXdata);
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
                "ANP_PROFILE_SECTSPREFIX", out cXdata))
            {
                // The prefix is taken verbatim and may be an empty string.
                cProfile.Sections.Prefix = cXdata;
            }

            if (GetXDataTransaction(cEnt, AnpCommon.AppXDataName,
               "ANP_PROFILE_SECTSINDEXSTART", out cXdata))
            {
                // The start index is parsed as Int32, with the same format rule as the other
                // integer entries.
                cProfile.Sections.IndexStart = Convert.ToInt32(cXdata);
            }

            // The entity is disposed only after the last entry has been read, because every read
            // above goes through it. Nothing may use cEnt after this call.
            cEnt.Dispose();
            // True only means that the entity and its name were found. It says nothing about which
            // optional entries were present or which handles resolved.
            return true;

        }




    }
}
