/*
 * Input and output holders for PBFloorAddModifyDialog. An add gets a fresh FloorModel. For a
 * modify, the caller must assign _floorModel before showing the dialog, which reads it. The result
 * owns its own new FloorModel, which OK fills.
 */
using EvroTec.Core.BIM.Model;
using Autodesk.AutoCAD.DatabaseServices;


using static EvroTec.Gui.Wizard.PBFloorAddModifyDialog;

namespace EvroTec.Gui.Wizard
{
    public class PBFloorModifyDialogParam
    {
        public ObjectId _objectId { get; set; } = ObjectId.Null;

        public PBFloorModifyDialogParam(OperationType operationType)
        {
            if (operationType == OperationType.OP_TYPE_ADD)
                _floorModel = new FloorModel();
        }

        public FloorModel _floorModel { set; get; }
    }

    public class PBFloorModifyDialogResult
    {
        public PBFloorModifyDialogResult()
        {
        }

        public FloorModel _floorModel { set; get; } = new FloorModel();
    }

}
