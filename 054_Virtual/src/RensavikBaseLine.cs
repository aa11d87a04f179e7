using System;
using Autodesk.AECC.Interop.Roadway;

namespace Virtual
{
    /// <summary>
    /// Una linea d'asse di un modellatore (corridor) di Civil 3D, col nome "corridor_baseLine_n".
    /// </summary>
    public class RensavikBaseLine
    {
        public String Name = "";
        public IAeccBaseline AecBaseLine;
        public AeccCorridor Corridor;
    }
}
