// Stand-in for Civil 3D as a host (AutoCAD with the Civil 3D COM applications), not the product: Start makes the
// host Civil 3D (its main window's title, the two Civil applications behind the application COM object's
// GetInterfaceObject; each drawing has its AcadDatabase COM object as under AutoCAD); the Add methods put Civil 3D objects into a drawing, as a
// test or script gives them to the run. The host program starts as Civil 3D when the environment variable
// ACAD_STANDIN_PRODUCT is "Civil3D".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.Roadway;
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AECC.Interop.UiRoadway;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;

namespace Autodesk.AECC.Interop.StandIn
{
    public static class Civil3D
    {
        /// <summary>The main window's title under Civil 3D.</summary>
        public const string Title = "AutoCAD Civil 3D 2024";

        public static bool IsRunning { get; private set; }
        internal static CivilApplication Application { get; } = new CivilApplication();

        /// <summary>The host runs as Civil 3D from now on (every open and new drawing).</summary>
        public static void Start()
        {
            if (IsRunning) return;
            IsRunning = true;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Text = Title;
        }

        /// <summary>Back to plain AutoCAD.</summary>
        public static void Stop()
        {
            if (!IsRunning) return;
            IsRunning = false;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Text = "AutoCAD";
        }

        internal static void StartFromEnvironment()
        {
            if (string.Equals(Environment.GetEnvironmentVariable("ACAD_STANDIN_PRODUCT"), "Civil3D", StringComparison.OrdinalIgnoreCase)) Start();
        }

        /// <summary>A TIN surface of the points, on the layer (which must exist).</summary>
        public static CivilTinSurface AddTinSurface(Database db, string name, string layer, IEnumerable<Point3d> points)
        {
            var s = new CivilTinSurface { Name = name, Style = "Standard" }.AppendTo<CivilTinSurface>(db);
            s.Layer = layer;
            s.AddPoints(points);
            return s;
        }

        /// <summary>An alignment through the points, stationed from startingStation, with its profile (station, elevation pairs).</summary>
        public static CivilAlignment AddAlignment(Database db, string name, double startingStation, Point2d[] points, params Point2d[] profile)
        {
            var a = new CivilAlignment(points, startingStation) { Name = name }.AppendTo<CivilAlignment>(db);
            a.Profile = new CivilProfile(name + " - FG", profile);
            return a;
        }

        /// <summary>An empty assembly.</summary>
        public static CivilAssembly AddAssembly(Database db, string name) => new CivilAssembly { Name = name }.AppendTo<CivilAssembly>(db);

        /// <summary>A subassembly of the assembly, of the .NET class named, with its links (chains of coded points).</summary>
        public static CivilSubassembly AddSubassembly(CivilAssembly assembly, string name, string dotNetClassName, params LinkPoint[][] links)
        {
            var sa = new CivilSubassembly(assembly, dotNetClassName, links) { Name = name }.AppendTo<CivilSubassembly>(assembly.Database);
            assembly.Subassemblies.Add(sa);
            return sa;
        }

        /// <summary>A corridor with one baseline along the alignment and its profile, and one region applying the assembly.</summary>
        public static CivilCorridor AddCorridor(Database db, string name, CivilAlignment alignment, CivilAssembly assembly, double startStation, double endStation, double frequency)
        {
            var c = new CivilCorridor { Name = name }.AppendTo<CivilCorridor>(db);
            var b = new CivilBaseline(alignment, alignment.Profile);
            b.Regions.Add(new CivilBaselineRegion(b, assembly, startStation, endStation, frequency));
            c.BaselineList.Add(b);
            return c;
        }
    }

    /// <summary>The Civil 3D COM applications (land and roadway): their active document is the active drawing's.</summary>
    public sealed class CivilApplication : IAeccApplication, IAeccRoadwayApplication
    {
        private readonly ConditionalWeakTable<Database, CivilDocument> documents = new ConditionalWeakTable<Database, CivilDocument>();

        public object ActiveDocument
        {
            get
            {
                Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                return documents.GetValue(db, d => new CivilDocument(d));
            }
        }
    }

    /// <summary>A drawing as the Civil 3D COM applications see it.</summary>
    public sealed class CivilDocument : IAeccDocument, IAeccRoadwayDocument
    {
        public CivilDocument(Database db)
        {
            Surfaces = new CivilSurfaces(db);
            Corridors = new CivilCorridors(db);
        }

        public AeccSurfaces Surfaces { get; }
        public AeccCorridors Corridors { get; }
        public AeccRoadwayState RoadwayState { get; } = new CivilRoadwayState();
    }
}
