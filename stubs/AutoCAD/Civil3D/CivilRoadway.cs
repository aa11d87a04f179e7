// Stand-in for Civil 3D's roadway objects behind its COM interop (Autodesk.AECC.Interop.Roadway): assemblies and
// subassemblies, corridors with baselines and regions, the sections they give at each station (applied assemblies,
// calculated links and points) and the feature lines joining the points of one code. Written from the callers
// (part 054), not the product.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.Roadway;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;

namespace Autodesk.AECC.Interop.StandIn
{
    /// <summary>A point of a subassembly's shape: its code, offset and elevation from the attachment point.</summary>
    public sealed class LinkPoint
    {
        public LinkPoint(string code, double offset, double elevation) { Code = code; Offset = offset; Elevation = elevation; }
        public string Code { get; }
        public double Offset { get; }
        public double Elevation { get; }
    }

    /// <summary>An assembly (DXF AECC_ASSEMBLY): the typical section, made of its subassemblies.</summary>
    public sealed class CivilAssembly : CivilEntity, AeccAssembly
    {
        internal List<CivilSubassembly> Subassemblies { get; } = new List<CivilSubassembly>();
        internal override IEnumerable<Point3d> ExtentsPoints() => Enumerable.Empty<Point3d>();
    }

    /// <summary>A subassembly (DXF AECC_SUBASSEMBLY) of an assembly: its links, each a chain of coded points.</summary>
    public sealed class CivilSubassembly : CivilEntity, AeccSubassembly
    {
        internal CivilSubassembly(CivilAssembly assembly, string className, IEnumerable<LinkPoint[]> links)
        {
            OwnerAssembly = assembly;
            DotNetClassName = className;
            Links = links.Select(l => l.ToArray()).ToList();
        }

        internal CivilAssembly OwnerAssembly { get; }
        public object Assembly => OwnerAssembly;
        public string DotNetClassName { get; }
        internal List<LinkPoint[]> Links { get; }
    }

    /// <summary>A corridor (DXF AECC_CORRIDOR): its baselines.</summary>
    public sealed class CivilCorridor : CivilEntity, AeccCorridor
    {
        internal List<CivilBaseline> BaselineList { get; } = new List<CivilBaseline>();
        public IEnumerable Baselines => BaselineList;
        internal override IEnumerable<Point3d> ExtentsPoints() => BaselineList.SelectMany(b => b.Alignment is CivilAlignment a ? a.GeometryStations.Select(s => a.PointAt(s, 0)) : Enumerable.Empty<Point2d>()).Select(p => new Point3d(p.X, p.Y, 0));
    }

    /// <summary>A corridor baseline: an alignment with its profile and the regions where assemblies are applied.</summary>
    public sealed class CivilBaseline : AeccBaseline, IAeccBaseline
    {
        internal CivilBaseline(CivilAlignment alignment, CivilProfile profile)
        {
            Alignment = alignment;
            Profile = profile;
            BaselineRegions = new RegionList(Regions);
            MainBaselineFeatureLines = new BaselineFeatureLines(this);
        }

        internal List<CivilBaselineRegion> Regions { get; } = new List<CivilBaselineRegion>();
        public AeccAlignment Alignment { get; }
        public AeccProfile Profile { get; }
        public AeccBaselineRegions BaselineRegions { get; }
        public AeccBaselineFeatureLines MainBaselineFeatureLines { get; }

        /// <summary>The section at the station, from the region holding it.</summary>
        public AeccAppliedAssembly get_AppliedAssembly(double value)
        {
            CivilBaselineRegion region = Regions.FirstOrDefault(r => value >= r.Start - Tin.Tol && value <= r.End + Tin.Tol);
            if (region == null) throw new COMException("No region of the baseline holds station " + value + ".");
            return new CivilAppliedAssembly(this, region, value);
        }

        /// <summary>Absolute position of a station, offset and elevation above the profile.</summary>
        internal Point3d Xyz(double station, double offset, double elevation)
        {
            Point2d p = ((CivilAlignment)Alignment).PointAt(station, offset);
            return new Point3d(p.X, p.Y, Profile.ElevationAt(station) + elevation);
        }

        private sealed class RegionList : CivilList<AeccBaselineRegion>, AeccBaselineRegions
        {
            public RegionList(List<CivilBaselineRegion> regions) : base(() => regions.Cast<AeccBaselineRegion>().ToList()) { }
        }
    }

    /// <summary>A region of a baseline: an assembly applied from Start to End every Frequency.</summary>
    public sealed class CivilBaselineRegion : AeccBaselineRegion
    {
        private readonly CivilBaseline baseline;
        internal CivilBaselineRegion(CivilBaseline baseline, CivilAssembly assembly, double start, double end, double frequency)
        {
            if (end <= start || frequency <= 0) throw new ArgumentException("A region runs forward with a positive frequency.");
            this.baseline = baseline;
            Assembly = assembly;
            Start = start; End = end; Frequency = frequency;
            AppliedAssemblies = new AppliedList(this);
        }

        internal CivilAssembly Assembly { get; }
        public double Start { get; }
        public double End { get; }
        public double Frequency { get; }
        public AeccAssembly AssemblyDbEntity => Assembly;
        public AeccAppliedAssemblies AppliedAssemblies { get; }

        /// <summary>Start, every Frequency after it, the alignment's geometry points inside, and End; ascending.</summary>
        public double[] GetSortedStations()
        {
            var st = new List<double>();
            for (double s = Start; s < End - Tin.Tol; s += Frequency) st.Add(s);
            st.Add(End);
            st.AddRange(((CivilAlignment)baseline.Alignment).GeometryStations.Where(s => s > Start + Tin.Tol && s < End - Tin.Tol));
            st.Sort();
            return st.Where((s, i) => i == 0 || s - st[i - 1] > Tin.Tol).ToArray();
        }

        private sealed class AppliedList : CivilList<AeccAppliedAssembly>, AeccAppliedAssemblies
        {
            public AppliedList(CivilBaselineRegion r) : base(() => r.GetSortedStations().Select(s => (AeccAppliedAssembly)new CivilAppliedAssembly(r.baseline, r, s)).ToList()) { }
        }
    }

    /// <summary>The assembly applied at one station: one calculated link per link of each subassembly.</summary>
    public sealed class CivilAppliedAssembly : AeccAppliedAssembly
    {
        private readonly CivilBaseline baseline;
        private readonly CivilBaselineRegion region;
        internal CivilAppliedAssembly(CivilBaseline baseline, CivilBaselineRegion region, double station) { this.baseline = baseline; this.region = region; Station = station; }

        public double Station { get; }

        public AeccCalculatedLinks GetLinks() =>
            new LinkList(region.Assembly.Subassemblies.SelectMany(sa => sa.Links.Select(l => new CivilCalculatedLink(sa, l, Station))).ToList());

        private sealed class LinkList : CivilList<CivilCalculatedLink>, AeccCalculatedLinks
        {
            public LinkList(List<CivilCalculatedLink> links) : base(links) { }
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }

    /// <summary>A link of a subassembly at a station.</summary>
    public sealed class CivilCalculatedLink : AeccCalculatedLink, AeccAppliedSubassembly
    {
        private readonly CivilSubassembly subassembly;
        internal CivilCalculatedLink(CivilSubassembly subassembly, LinkPoint[] points, double station)
        {
            this.subassembly = subassembly;
            CalculatedPoints = new PointList(points.Select(p => new CivilCalculatedPoint(p, station)).ToList());
        }

        public AeccCalculatedPoints CalculatedPoints { get; }
        public AeccAppliedSubassembly SubassemblyBelongedTo => this;
        public AeccSubassembly SubassemblyDbEntity => subassembly;

        private sealed class PointList : CivilList<CivilCalculatedPoint>, AeccCalculatedPoints
        {
            public PointList(List<CivilCalculatedPoint> points) : base(points) { }
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }

    /// <summary>A coded point of a section: station, offset and elevation relative to the baseline and its profile.</summary>
    public sealed class CivilCalculatedPoint : AeccCalculatedPoint
    {
        private readonly LinkPoint point;
        private readonly double station;
        internal CivilCalculatedPoint(LinkPoint point, double station) { this.point = point; this.station = station; }
        public string Code => point.Code;
        public object GetStationOffsetElevationToBaseline() => new[] { station, point.Offset, point.Elevation };
    }

    /// <summary>The feature lines of a baseline: per point code, one line per region through that code's points.</summary>
    internal sealed class BaselineFeatureLines : AeccBaselineFeatureLines
    {
        private readonly CivilBaseline baseline;
        public BaselineFeatureLines(CivilBaseline baseline) { this.baseline = baseline; }

        public AeccFeatureLinesCol FeatureLinesCol
        {
            get
            {
                var byCode = new Dictionary<string, List<AeccFeatureLine>>();
                foreach (CivilBaselineRegion r in baseline.Regions)
                {
                    double[] stations = r.GetSortedStations();
                    var codes = r.Assembly.Subassemblies.SelectMany(sa => sa.Links.SelectMany(l => l)).Where(p => !string.IsNullOrEmpty(p.Code)).GroupBy(p => p.Code);
                    // Points of one code at one place (offset and elevation) make one line.
                    foreach (var code in codes)
                        foreach (LinkPoint p in code.GroupBy(p => new { p.Offset, p.Elevation }).Select(g => g.First()))
                        {
                            var line = new FeatureLine(code.Key, stations.Select(s => baseline.Xyz(s, p.Offset, p.Elevation)).ToList());
                            if (!byCode.TryGetValue(code.Key, out var lines)) byCode[code.Key] = lines = new List<AeccFeatureLine>();
                            lines.Add(line);
                        }
                }
                return new LinesCol(byCode.Values.Select(l => (AeccFeatureLines)new Lines(l)).ToList());
            }
        }

        private sealed class LinesCol : CivilList<AeccFeatureLines>, AeccFeatureLinesCol { public LinesCol(List<AeccFeatureLines> l) : base(l) { } }
        private sealed class Lines : CivilList<AeccFeatureLine>, AeccFeatureLines { public Lines(List<AeccFeatureLine> l) : base(l) { } }
        private sealed class LinePoints : CivilList<AeccFeatureLinePoint>, AeccFeatureLinePoints { public LinePoints(List<AeccFeatureLinePoint> l) : base(l) { } }

        private sealed class FeatureLine : AeccFeatureLine
        {
            public FeatureLine(string code, List<Point3d> points)
            {
                CodeName = code;
                FeatureLinePoints = new LinePoints(points.Select(p => (AeccFeatureLinePoint)new LinePoint(p)).ToList());
            }
            public string CodeName { get; }
            public AeccFeatureLinePoints FeatureLinePoints { get; }
        }

        private sealed class LinePoint : AeccFeatureLinePoint
        {
            private readonly Point3d p;
            public LinePoint(Point3d p) { this.p = p; }
            public object XYZ => new[] { p.X, p.Y, p.Z };
        }
    }

    /// <summary>The corridors of a drawing (IAeccRoadwayDocument.Corridors).</summary>
    public sealed class CivilCorridors : CivilList<AeccCorridor>, AeccCorridors
    {
        public CivilCorridors(Database db) : base(() => CivilEntity.All<CivilCorridor>(db).Cast<AeccCorridor>().ToList()) { }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Station, offset and elevation to plan coordinates along an alignment.</summary>
    public sealed class CivilRoadwayState : AeccRoadwayState
    {
        public void SoeToXyz(AeccAlignment aeccAlignment, double value, double value2, double value3, ref double value4, ref double value5, ref double value6)
        {
            Point2d p = ((CivilAlignment)ComBridge.Unwrap(aeccAlignment)).PointAt(value, value2);
            value4 = p.X; value5 = p.Y; value6 = value3;
        }
    }
}
