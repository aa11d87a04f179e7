using System;
using System.Collections.Generic;

namespace EvroTec.Core.BIM.Model
{
    /// <summary>
    /// Riferimento a una sezione di loft: handle della curva, quota e ordine.
    /// </summary>
    public class LoftSectionRef
    {
        /// <summary>Handle DWG della curva di sezione.</summary>
        public long CurveHandle { get; set; }

        /// <summary>Quota della sezione [m].</summary>
        public double OffsetZ { get; set; }

        /// <summary>Ordine della sezione nella catena.</summary>
        public int Order { get; set; }
    }

    /// <summary>
    /// Modello BIM di una pillar costruita per loft tra sezioni.
    /// </summary>
    public class PillarLoftModel
    {
        /// <summary>
        /// A plain data holder; Sections are meant to be ordered by Order, but nothing in this
        /// class sorts them or checks Order for duplicates.
        /// </summary>
        public string GroupId { get; set; }

        public LoftType Type { get; set; }

        public string SourceLayer { get; set; }

        public bool ShellEnabled { get; set; }

        /// <summary>
        /// Starts as an empty list, never null, unless a caller assigns null.
        /// </summary>
        public List<LoftSectionRef> Sections { get; set; } = new List<LoftSectionRef>();

        /// <summary>Spessore del guscio [m].</summary>
        public double ShellThickness { get; set; } = 0.2;
    }
}
