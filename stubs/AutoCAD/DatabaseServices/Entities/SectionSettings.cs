// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.

using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>Display settings of a section object: per section type and geometry kind, visibility,
    /// colour, layer, linetype and hidden-line flag, kept in memory.</summary>
    public partial class SectionSettings : DBObject
    {
        private sealed class Entry
        {
            public bool Visible = true;
            public Autodesk.AutoCAD.Colors.Color Color;
            public string Layer = "0";
            public string Linetype = "ByLayer";
            public bool HiddenLine;
        }

        private readonly Dictionary<(SectionType, SectionGeometry), Entry> _entries = new Dictionary<(SectionType, SectionGeometry), Entry>();

        public SectionType CurrentSectionType { get; set; } = SectionType.LiveSection;

        private Entry Get(SectionType type, SectionGeometry geometry)
        {
            if (!_entries.TryGetValue((type, geometry), out var e))
                _entries[(type, geometry)] = e = new Entry();
            return e;
        }

        public void SetVisibility(SectionType type, SectionGeometry geometry, bool visible) { Get(type, geometry).Visible = visible; }
        public bool GetVisibility(SectionType type, SectionGeometry geometry) { return Get(type, geometry).Visible; }
        public void SetColor(SectionType type, SectionGeometry geometry, Autodesk.AutoCAD.Colors.Color color) { Get(type, geometry).Color = color; }
        public void SetLayer(SectionType type, SectionGeometry geometry, string layer) { Get(type, geometry).Layer = layer; }
        public void SetLinetype(SectionType type, SectionGeometry geometry, string linetype) { Get(type, geometry).Linetype = linetype; }
        public void SetHiddenLine(SectionType type, SectionGeometry geometry, bool hiddenLine) { Get(type, geometry).HiddenLine = hiddenLine; }
    }
}
