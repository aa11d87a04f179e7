/*
 * Relabels a zone entity by reading the label handle and text kept in its XData, optionally
 * letting the user rename the zone through a dialog, and then replacing the old text label with a
 * new one placed at the barycenter of the polyline's points. The new label's handle and text are
 * written back into XData so the next call can find and delete that label, and the entity is moved
 * to the zone layer. The zone layer is created on demand, and its off, locked and frozen flags are
 * read before the changes and assigned back at the end.
 */
using ZenriTra.Class;
using ZenriTra.Class.Agro;
using ZenriTra.Dialogs.Agro;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;

namespace ZenriTra.Dialogs.Agro
{
    public static class AnpAgroUtils
    {
        /// <summary>
        /// Text height passed to DrawText for each zone label; because the field is static and
        /// writable, a change affects every later label.
        /// </summary>
        public static double HTextZone = 1.0;
        /// <summary>
        /// csLastZoneName carries the stored label text, or the dialog's name once it is accepted,
        /// even when a later step returns early.
        /// </summary>
        public static void DoCreateZone(Entity cZoneEntity, bool bReqDialog, out string csLastZoneName)
        {
            csLastZoneName = string.Empty;
            string csActLabelHandle = string.Empty;
            ObjectId objLabel;
            bool bOldLabelFind = false;
            Program.AnpDocument.Database.GetXData(cZoneEntity.ObjectId, AnpCommon.AppXDataName, CallaTiaCommons.AGS_ZONE_LABEL_HANDLE, out csActLabelHandle);
            // When the stored handle does not resolve, there is no old label, and the delete step
            // further down is skipped.
            if (AnpPromptMng.GetObjectIdByHandle(csActLabelHandle, out objLabel))
            {
                bOldLabelFind = true;
            }

            string strZoneOldName;
            Program.AnpDocument.Database.GetXData(cZoneEntity.ObjectId, AnpCommon.AppXDataName, CallaTiaCommons.AGS_ZONE_LABEL_VALUE, out strZoneOldName);
            csLastZoneName = strZoneOldName;

            // Without the dialog, the label is redrawn with the stored text. Cancel or an empty
            // name returns before anything in the drawing is changed.
            if (bReqDialog)
            {
                AnpAgroZoneDataSetDlg cZoneDlg = new AnpAgroZoneDataSetDlg(csLastZoneName);

                if (Application.ShowModalDialog(cZoneDlg) == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
                else
                {
                    csLastZoneName = cZoneDlg.ZoneName;
                    if (string.IsNullOrEmpty(csLastZoneName))
                    {
                        return;
                    }
                }
            }

            AnpLayer cLayerZone;
            // A missing layer is created with colour index 3 and then looked up again; if it still
            // cannot be found, the method reports this and stops.
            if (!AnpLayerMng.GetLayerFromName(CallaTiaCommons.AGS_ZONE_LAYER_NAME, out cLayerZone) || cLayerZone == null)
            {
                Color cColorPoint = Color.FromColorIndex(ColorMethod.ByLayer, 3);
                ObjectId objLayerId;
                AnpLayerMng.Create(CallaTiaCommons.AGS_ZONE_LAYER_NAME, true, cColorPoint, false, out objLayerId);
                if (!AnpLayerMng.GetLayerFromName(CallaTiaCommons.AGS_ZONE_LAYER_NAME, out cLayerZone) || cLayerZone == null)
                {
                    Program.AnpDocument.ActiveEditor.WriteMessage("Error on create a new Layer " + CallaTiaCommons.AGS_ZONE_LAYER_NAME);
                    return;
                }
            }
            bool bPrevLayerOff = cLayerZone.IsOff;
            bool bPrevLayerLock = cLayerZone.IsLocked;
            bool bPrevLayerFreeze = cLayerZone.IsFrozen;

            Point3d BarycentroZone = AnpUtil.GetBaricentro(AnpPolylineMng.GetPoints3DFromPolyline(cZoneEntity.ObjectId));

            if (bOldLabelFind && !AnpPromptMng.DeleteEntity(objLabel))
            {
                Program.AnpDocument.ActiveEditor.WriteMessage("Error on delete polyline label");
                return;
            }
            // Clears all of the entity's XData under the application name; the two label keys are
            // written again below.
            if (!Program.AnpDocument.Database.RemoveXData(cZoneEntity.ObjectId, AnpCommon.AppXDataName))
            {
                Program.AnpDocument.ActiveEditor.WriteMessage("Error on remove polyline label");
                return;
            }

            AcadText cAcadZoneLable = AnpPromptMng.DrawText(csLastZoneName, BarycentroZone, HTextZone, CallaTiaCommons.AGS_ZONE_LAYER_NAME);
            if (cAcadZoneLable == null)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage("Error on draw polyline label");
                return;
            }

            // The handle is stored as a decimal string under the handle key, which the lookup at
            // the start of the next call reads.
            long nLableHandle = 0;
            AnpPromptMng.GetHandleByObjectId(cAcadZoneLable.ObjectID, out nLableHandle);
            if (!Program.AnpDocument.Database.SetXData(cZoneEntity.ObjectId, AnpCommon.AppXDataName, CallaTiaCommons.AGS_ZONE_LABEL_HANDLE, nLableHandle.ToString()))
            {
                Program.AnpDocument.ActiveEditor.WriteMessage("Error on save polyline label");
                return;
            }
            // Stores the drawn text's TextString rather than csLastZoneName.
            if (!Program.AnpDocument.Database.SetXData(cZoneEntity.ObjectId, AnpCommon.AppXDataName, CallaTiaCommons.AGS_ZONE_LABEL_VALUE, cAcadZoneLable.TextString))
            {
                Program.AnpDocument.ActiveEditor.WriteMessage("Error on save polyline label");
                return;
            }

            if (!AnpPromptMng.SetLayerEntity(cZoneEntity.ObjectId, CallaTiaCommons.AGS_ZONE_LAYER_NAME))
            {
                Program.AnpDocument.ActiveEditor.WriteMessage("Error on set polyline layer");
                return;
            }

            // Reached only when every step succeeds; an early return leaves these flags as they
            // are.
            cLayerZone.IsOff = bPrevLayerOff;
            cLayerZone.IsLocked = bPrevLayerLock;
            cLayerZone.IsFrozen = bPrevLayerFreeze;
        }
    }
}
