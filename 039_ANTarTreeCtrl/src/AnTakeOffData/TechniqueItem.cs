using System;
using Newtonsoft.Json;

namespace AnTakeOffData
{
    /// <summary>
    /// A measuring technique of a template entry: which drawing object it needs and the entry
    /// (Mov) its measures are written to. The kind is named by the entry's category or
    /// sub-category code (see WbsManager.TechniquesProcess).
    /// </summary>
    public abstract class TechniqueItem
    {
        [JsonIgnore]
        public MovItem Mov { get; set; }

        /// <summary>AutoCAD object type (DXF name) the technique measures.</summary>
        public abstract string ObjectReq();

        /// <summary>The technique named by code, or null when the code names none.</summary>
        public static TechniqueItem FromCode(string csCode)
        {
            if (string.Equals(csCode?.Trim(), TechniqueFacadeFE.Code, StringComparison.OrdinalIgnoreCase))
                return new TechniqueFacadeFE();
            return null;
        }
    }

    /// <summary>
    /// Facade (FE): the outline of a facade as a closed polyline, its openings deducted.
    /// </summary>
    public class TechniqueFacadeFE : TechniqueItem
    {
        public const string Code = "FE";

        public override string ObjectReq()
        {
            return "LWPOLYLINE";
        }
    }
}
