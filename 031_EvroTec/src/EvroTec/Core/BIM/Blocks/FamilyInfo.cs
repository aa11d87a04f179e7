/*
 * Immutable description of a dynamic block family: its block name and entity count, plus flags for
 * width, depth, height and flip parameters and for 3D content. Init-only setters fix every value
 * at construction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Blocks
{
    /// <summary>
    /// Info su una Dynamic Block Family rilevata nel DWG.
    /// </summary>
    public sealed class FamilyInfo
    {
        public string BlockName { get; init; }
        public bool HasWidth { get; init; }
        public bool HasDepth { get; init; }
        public bool HasHeight { get; init; }
        public bool HasFlip { get; init; }
        public int EntityCount { get; init; }
        public bool Has3D { get; init; }
    }
}
