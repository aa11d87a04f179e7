using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>Inputs of RECT_BLOCK_SPL: the rectangle, the presented sizes (/10), the label and the side frame L1.</summary>
    public class RectBlockSplParams
    {
        public ObjectId RectangleId;
        public string Prefix = "";
        public double Width;
        public double Height;
        public double TextHeight;
        public double L1;
    }

    /// <summary>Outcome of RECT_BLOCK_SPL: status, the block (made or reused), the instance and the side polylines.</summary>
    public class RectBlockSplResult
    {
        public RectBlockSplStatus Status;
        public string Message = "";
        public string BlockName = "";
        public bool BlockReused;
        public ObjectId InstanceId = ObjectId.Null;
        public int SplCreated;
        public string SplLayerName = "";
    }
}
