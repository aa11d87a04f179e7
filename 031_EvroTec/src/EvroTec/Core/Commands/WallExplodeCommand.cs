/*
 * Defines the dry-run and verbose options for a wall explode run, plus a per-wall trace whose
 * status strings start as a resource text until they are set.
 */
using Autodesk.AutoCAD.DatabaseServices;

#nullable enable
namespace EvroTec.Core.Commands
{
    public sealed record WallExplodeParams
    {
        public bool DryRun { get; init; }
        public bool Verbose { get; init; }
    }

    public sealed class WallExplodeTrace
    {
        public ObjectId WallId;
        public string FootprintStatus = EvroTec.Properties.Resource.wallExplodeTxtNotAvailable;
        public double? FootprintArea;
        public string RegionStatus = EvroTec.Properties.Resource.wallExplodeTxtNotAvailable;
        public bool IncludedInUnion;
    }
}
