using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Modules.Compute;

namespace EvroTec.Modules.Compute
{
    public sealed class EvroTecElementData
    {
        public BimElementType ElementType    { get; init; }
        public string         StyleName      { get; init; }
        public string         LevelName      { get; init; }
        public double         BaseZ          { get; init; }
        public double         Height         { get; init; }
        public double         Thickness      { get; init; }
        public double         Length         { get; init; }
        public double         Area           { get; init; }
        /// <summary>
        /// Computed from the three dimensions and not from Area, so it is zero when any of them is
        /// zero. For example, 5 × 0.3 × 3 = 4.5. A solid read without its source element sets its
        /// own volume here instead.
        /// </summary>
        public double         Volume         { get => _volume ?? Length * Thickness * Height; init => _volume = value; }
        private readonly double? _volume;
        public bool           IsEvroTecElement{ get; init; }
    }
}
