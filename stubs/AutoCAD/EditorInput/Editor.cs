// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// The command line of a document. Prompts write their message to CommandHost.Output and read the answer
    /// as one line of CommandHost.Input: a point "x,y[,z]" (or "@dx,dy[,dz]" from the base point), a number,
    /// a keyword (name or unique prefix), an entity handle (hexadecimal, or "last"), for selections "all",
    /// "last" or handles separated by spaces. An empty line is Enter; "*Cancel*", "^C" or the end of input is Escape.
    /// </summary>
    public partial class Editor
    {
        private ObjectId[] implied = new ObjectId[0];

        internal Editor(ApplicationServices.Document document) { Document = document; }

        public ApplicationServices.Document Document { get; }
        private Database Db => Document.Database;
        public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;
        /// <summary>The drawing's "*Active" viewport record (made on first use, 1x1 looking down Z).</summary>
        public ObjectId ActiveViewportId
        {
            get
            {
                if (Db.CurrentViewportTableRecordId.IsNull)
                    Db.CurrentViewportTableRecordId = ((ViewportTable)Db.Lookup(Db.ViewportTableId)).Add(new ViewportTableRecord { Name = "*Active", Width = 1, Height = 1, ViewDirection = Vector3d.ZAxis });
                return Db.CurrentViewportTableRecordId;
            }
        }
        public ObjectId CurrentViewportObjectId => ObjectId.Null;
        public bool IsDragging => false;
        public bool IsQuiescent => true;
        public bool UseCommandLineInterface => true;
        public event EventHandler<PointMonitorEventArgs> PointMonitor;
        public event EventHandler SelectionAdded;

        public void WriteMessage(string message) => CommandHost.Output.Write(message);
        public void WriteMessage(string format, params object[] args) => CommandHost.Output.Write(args == null || args.Length == 0 ? format : string.Format(format, args));

        // ---- answers ------------------------------------------------------------------------------

        private enum Answer { Text, Enter, Cancel }

        private Answer Ask(string message, out string text)
        {
            CommandHost.Output.Write(message);
            text = CommandHost.ReadAnswer();
            CommandHost.Output.WriteLine(text ?? "*Cancel*");
            if (text == null || text == "*Cancel*" || text == "^C" || text == "\u001b") return Answer.Cancel;
            text = text.Trim();
            return text.Length == 0 ? Answer.Enter : Answer.Text;
        }

        private static bool TryNumber(string s, out double v) => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);

        internal static bool TryParsePoint(string s, Point3d basePoint, out Point3d p)
        {
            p = default;
            bool relative = s.StartsWith("@");
            string[] f = (relative ? s.Substring(1) : s).Split(',');
            if (f.Length < 2 || f.Length > 3) return false;
            double z = 0;
            if (!TryNumber(f[0], out double x) || !TryNumber(f[1], out double y) || (f.Length == 3 && !TryNumber(f[2], out z))) return false;
            p = relative ? basePoint + new Vector3d(x, y, z) : new Point3d(x, y, z);
            return true;
        }

        // ---- points ---------------------------------------------------------------------------------

        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));
        public PromptPointResult GetPoint(PromptPointOptions options) => AskPoint(options);
        public PromptPointResult GetCorner(PromptCornerOptions options) => AskPoint(options);
        public PromptPointResult GetCorner(string message, Point3d basePoint) => AskPoint(new PromptCornerOptions(message, basePoint));

        private PromptPointResult AskPoint(PromptCornerOptionsBase o)
        {
            while (true)
            {
                switch (Ask(o.FullMessage, out string s))
                {
                    case Answer.Cancel: return new PromptPointResult(PromptStatus.Cancel, null, default);
                    case Answer.Enter:
                        if (o.AllowNone) return new PromptPointResult(PromptStatus.None, "", default);
                        break;
                    default:
                        if (TryParsePoint(s, o.BasePoint, out Point3d p)) return new PromptPointResult(PromptStatus.OK, null, p);
                        string kw = o.Keywords.Match(s);
                        if (kw != null) return new PromptPointResult(PromptStatus.Keyword, kw, default);
                        if (o.AllowArbitraryInput) return new PromptPointResult(PromptStatus.Keyword, s, default);
                        WriteMessage("\nInvalid point.\n");
                        break;
                }
            }
        }

        // ---- numbers ------------------------------------------------------------------------------

        public PromptDoubleResult GetDouble(string message) => GetDouble(new PromptDoubleOptions(message));
        public PromptDoubleResult GetDouble(PromptDoubleOptions o) => AskNumber(o, o.DefaultValue, false);
        public PromptDoubleResult GetDistance(string message) => GetDistance(new PromptDistanceOptions(message));
        public PromptDoubleResult GetDistance(PromptDistanceOptions o) => AskNumber(o, o.DefaultValue, false, o.UseBasePoint ? o.BasePoint : (Point3d?)null);
        /// <summary>Angles are answered in degrees and returned in radians.</summary>
        public PromptDoubleResult GetAngle(string message) => GetAngle(new PromptAngleOptions(message));
        public PromptDoubleResult GetAngle(PromptAngleOptions o) => AskNumber(o, o.DefaultValue, true);

        private PromptDoubleResult AskNumber(PromptNumericalOptions o, double defaultValue, bool angle, Point3d? basePoint = null)
        {
            while (true)
            {
                switch (Ask(o.FullMessage, out string s))
                {
                    case Answer.Cancel: return new PromptDoubleResult(PromptStatus.Cancel, null, 0);
                    case Answer.Enter:
                        if (o.UseDefaultValue) return new PromptDoubleResult(PromptStatus.OK, "", defaultValue);
                        if (o.AllowNone) return new PromptDoubleResult(PromptStatus.None, "", 0);
                        break;
                    default:
                        double v;
                        if (basePoint.HasValue && TryParsePoint(s, basePoint.Value, out Point3d p)) v = p.DistanceTo(basePoint.Value);
                        else if (!TryNumber(s, out v))
                        {
                            string kw = o.Keywords.Match(s);
                            if (kw != null) return new PromptDoubleResult(PromptStatus.Keyword, kw, 0);
                            WriteMessage("\nRequires numeric value.\n");
                            break;
                        }
                        if (!o.AllowZero && v == 0) { WriteMessage("\nValue must be nonzero.\n"); break; }
                        if (!o.AllowNegative && v < 0) { WriteMessage("\nValue must be positive.\n"); break; }
                        return new PromptDoubleResult(PromptStatus.OK, null, angle ? v * Math.PI / 180 : v);
                }
            }
        }

        public PromptIntegerResult GetInteger(string message) => GetInteger(new PromptIntegerOptions(message));

        public PromptIntegerResult GetInteger(PromptIntegerOptions o)
        {
            while (true)
            {
                switch (Ask(o.FullMessage, out string s))
                {
                    case Answer.Cancel: return new PromptIntegerResult(PromptStatus.Cancel, null, 0);
                    case Answer.Enter:
                        if (o.UseDefaultValue) return new PromptIntegerResult(PromptStatus.OK, "", o.DefaultValue);
                        if (o.AllowNone) return new PromptIntegerResult(PromptStatus.None, "", 0);
                        break;
                    default:
                        if (!int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
                        {
                            string kw = o.Keywords.Match(s);
                            if (kw != null) return new PromptIntegerResult(PromptStatus.Keyword, kw, 0);
                            WriteMessage("\nRequires an integer value.\n");
                            break;
                        }
                        if (!o.AllowZero && v == 0) { WriteMessage("\nValue must be nonzero.\n"); break; }
                        if (!o.AllowNegative && v < 0) { WriteMessage("\nValue must be positive.\n"); break; }
                        if (v < o.LowerLimit || v > o.UpperLimit) { WriteMessage("\nValue must be between " + o.LowerLimit + " and " + o.UpperLimit + ".\n"); break; }
                        return new PromptIntegerResult(PromptStatus.OK, null, v);
                }
            }
        }

        // ---- strings and keywords -------------------------------------------------------------

        public PromptResult GetString(string message) => GetString(new PromptStringOptions(message));

        public PromptResult GetString(PromptStringOptions o)
        {
            switch (Ask(o.FullMessage, out string s))
            {
                case Answer.Cancel: return new PromptResult(PromptStatus.Cancel, null);
                case Answer.Enter: return new PromptResult(PromptStatus.OK, o.UseDefaultValue ? o.DefaultValue : "");
                default: return new PromptResult(PromptStatus.OK, o.AllowSpaces ? s : s.Split(' ')[0]);
            }
        }

        /// <summary>Enter gives the default keyword when one is set, else None (when allowed).</summary>
        public PromptResult GetKeywords(PromptKeywordOptions o)
        {
            while (true)
            {
                switch (Ask(o.FullMessage, out string s))
                {
                    case Answer.Cancel: return new PromptResult(PromptStatus.Cancel, null);
                    case Answer.Enter:
                        if (!string.IsNullOrEmpty(o.Keywords.Default)) return new PromptResult(PromptStatus.OK, o.Keywords.Default);
                        if (o.AllowNone) return new PromptResult(PromptStatus.None, "");
                        break;
                    default:
                        string kw = o.Keywords.Match(s);
                        if (kw != null) return new PromptResult(PromptStatus.OK, kw);
                        if (o.AllowArbitraryInput) return new PromptResult(PromptStatus.OK, s);
                        WriteMessage("\nInvalid option keyword.\n");
                        break;
                }
            }
        }

        public PromptResult GetKeywords(string message, params string[] globalKeywords)
        {
            var o = new PromptKeywordOptions(message);
            foreach (string k in globalKeywords) o.Keywords.Add(k);
            return GetKeywords(o);
        }

        public PromptFileNameResult GetFileNameForOpen(PromptOpenFileOptions o) => AskFile(o);
        public PromptFileNameResult GetFileNameForOpen(string message) => AskFile(new PromptOpenFileOptions(message));
        public PromptFileNameResult GetFileNameForSave(PromptSaveFileOptions o) => AskFile(o);

        private PromptFileNameResult AskFile(PromptOpenFileOptions o)
        {
            switch (Ask(o.FullMessage, out string s))
            {
                case Answer.Cancel: return new PromptFileNameResult(PromptStatus.Cancel, null);
                case Answer.Enter: return new PromptFileNameResult(PromptStatus.None, "");
                default: return new PromptFileNameResult(PromptStatus.OK, s.Trim('"'));
            }
        }

        // ---- entities and selections -----------------------------------------------------------

        private DBObject FindByAnswer(string s)
        {
            string h = s.Split(' ')[0];
            if (h.Equals("last", StringComparison.OrdinalIgnoreCase)) return Db.ModelSpaceEntities.LastOrDefault();
            if (!long.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long handle)) return null;
            DBObject o = Db.Lookup(handle);
            return o == null || o.IsErased ? null : o;
        }

        public PromptEntityResult GetEntity(string message) => GetEntity(new PromptEntityOptions(message));

        /// <summary>The answer is the handle of the entity, optionally followed by the picked point.</summary>
        public PromptEntityResult GetEntity(PromptEntityOptions o)
        {
            while (true)
            {
                switch (Ask(o.FullMessage, out string s))
                {
                    case Answer.Cancel: return new PromptEntityResult(PromptStatus.Cancel, null, ObjectId.Null, default);
                    case Answer.Enter:
                        if (o.AllowNone) return new PromptEntityResult(PromptStatus.None, "", ObjectId.Null, default);
                        break;
                    default:
                        string kw = o.Keywords.Match(s);
                        if (kw != null && FindByAnswer(s) == null) return new PromptEntityResult(PromptStatus.Keyword, kw, ObjectId.Null, default);
                        if (!(FindByAnswer(s) is Entity e) || !Db.ModelSpaceEntities.Contains(e)) { WriteMessage("\n*Invalid selection*\n"); break; }
                        if (o.Allowed.Count > 0 && !o.Allowed.Any(a => a.exact ? e.GetType() == a.type : a.type.IsInstanceOfType(e))) { WriteMessage(o.RejectMessage + "\n"); break; }
                        if (!o.AllowObjectOnLockedLayer && e.IsOnLockedLayer()) { WriteMessage("\nThe object is on a locked layer.\n"); break; }
                        string[] parts = s.Split(new[] { ' ' }, 2);
                        Point3d picked = parts.Length == 2 && TryParsePoint(parts[1].Trim(), default, out Point3d pp) ? pp
                            : e is Curve c ? c.StartPoint : (e.Bounds?.MinPoint ?? Point3d.Origin);
                        return new PromptEntityResult(PromptStatus.OK, null, e.ObjectId, picked);
                }
            }
        }

        public PromptNestedEntityResult GetNestedEntity(string message) => throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "GetNestedEntity is not available in the AutoCAD stand-in.");

        private PromptSelectionResult Result(IEnumerable<Entity> entities, SelectionFilter filter)
        {
            var ids = entities.Where(e => filter == null || filter.Matches(e)).Select(e => e.ObjectId).Distinct().ToArray();
            return new PromptSelectionResult(ids.Length == 0 ? PromptStatus.Error : PromptStatus.OK, ids.Length == 0 ? null : new SelectionSet(ids));
        }

        public PromptSelectionResult GetSelection() => GetSelection(new PromptSelectionOptions(), null);
        public PromptSelectionResult GetSelection(SelectionFilter filter) => GetSelection(new PromptSelectionOptions(), filter);
        public PromptSelectionResult GetSelection(PromptSelectionOptions o) => GetSelection(o, null);

        /// <summary>The answer is "all", "last", "previous"/"p" (the implied selection) or handles separated by spaces.</summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions o, SelectionFilter filter)
        {
            while (true)
            {
                switch (Ask(o.MessageForAdding, out string s))
                {
                    case Answer.Cancel: return new PromptSelectionResult(PromptStatus.Cancel, null);
                    case Answer.Enter: return new PromptSelectionResult(PromptStatus.Error, null);
                    default:
                        string kw = o.Keywords.Match(s);
                        if (kw != null) { o.RaiseKeyword(kw); continue; }
                        if (s.Equals("all", StringComparison.OrdinalIgnoreCase)) return Result(Db.ModelSpaceEntities, filter);
                        if (s.Equals("last", StringComparison.OrdinalIgnoreCase)) return Result(Db.ModelSpaceEntities.Reverse().Take(1), filter);
                        if (s.Equals("p", StringComparison.OrdinalIgnoreCase) || s.Equals("previous", StringComparison.OrdinalIgnoreCase)) return Result(ImpliedEntities(), filter);
                        var found = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(FindByAnswer).OfType<Entity>().ToList();
                        if (found.Count == 0) { WriteMessage("\n*Invalid selection*\n"); break; }
                        PromptSelectionResult r = Result(o.SingleOnly ? found.Take(1) : found, filter);
                        if (r.Status == PromptStatus.OK) SelectionAdded?.Invoke(this, EventArgs.Empty);
                        return r;
                }
            }
        }

        public PromptSelectionResult SelectAll() => SelectAll(null);
        public PromptSelectionResult SelectAll(SelectionFilter filter) => Result(Db.ModelSpaceEntities, filter);
        public PromptSelectionResult SelectLast() => Result(Db.ModelSpaceEntities.Reverse().Take(1), null);
        public PromptSelectionResult SelectPrevious() => Result(ImpliedEntities(), null);
        public PromptSelectionResult SelectImplied() => Result(ImpliedEntities(), null);
        public void SetImpliedSelection(ObjectId[] ids) => implied = ids ?? new ObjectId[0];
        public void SetImpliedSelection(SelectionSet set) => implied = set?.GetObjectIds() ?? new ObjectId[0];
        private IEnumerable<Entity> ImpliedEntities() => implied.Select(id => Db.Lookup(id)).OfType<Entity>().Where(e => !e.IsErased);

        private static bool Inside(Point3d p, Point3d a, Point3d b) =>
            p.X >= Math.Min(a.X, b.X) && p.X <= Math.Max(a.X, b.X) && p.Y >= Math.Min(a.Y, b.Y) && p.Y <= Math.Max(a.Y, b.Y);

        /// <summary>Entities whose extents lie wholly inside the window (in XY).</summary>
        public PromptSelectionResult SelectWindow(Point3d corner1, Point3d corner2) => SelectWindow(corner1, corner2, null);
        public PromptSelectionResult SelectWindow(Point3d corner1, Point3d corner2, SelectionFilter filter) =>
            Result(Db.ModelSpaceEntities.Where(e => e.Bounds is Extents3d x && Inside(x.MinPoint, corner1, corner2) && Inside(x.MaxPoint, corner1, corner2)), filter);

        /// <summary>Entities whose extents meet the window (in XY).</summary>
        public PromptSelectionResult SelectCrossingWindow(Point3d corner1, Point3d corner2) => SelectCrossingWindow(corner1, corner2, null);
        public PromptSelectionResult SelectCrossingWindow(Point3d corner1, Point3d corner2, SelectionFilter filter) =>
            Result(Db.ModelSpaceEntities.Where(e => e.Bounds is Extents3d x &&
                x.MinPoint.X <= Math.Max(corner1.X, corner2.X) && x.MaxPoint.X >= Math.Min(corner1.X, corner2.X) &&
                x.MinPoint.Y <= Math.Max(corner1.Y, corner2.Y) && x.MaxPoint.Y >= Math.Min(corner1.Y, corner2.Y)), filter);

        private static bool InPolygon(Point3d p, IList<Point3d> poly)
        {
            bool inside = false;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
                if ((poly[i].Y > p.Y) != (poly[j].Y > p.Y) && p.X < (poly[j].X - poly[i].X) * (p.Y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X) inside = !inside;
            return inside;
        }

        /// <summary>Entities with a point of their geometry inside the polygon or crossing its edges (polyline approximation).</summary>
        public PromptSelectionResult SelectCrossingPolygon(Point3dCollection polygon) => SelectCrossingPolygon(polygon, null);
        public PromptSelectionResult SelectCrossingPolygon(Point3dCollection polygon, SelectionFilter filter)
        {
            var pts = polygon.Cast<Point3d>().ToList();
            var fence = new Polyline3d(Poly3dType.SimplePoly, polygon, true);
            return Result(Db.ModelSpaceEntities.Where(e => e.ExtentsPoints().Any(p => InPolygon(p, pts)) || (e is Curve c && Curve.Intersections(c, Flat(fence), false, false).Any())), filter);
        }

        public PromptSelectionResult SelectWindowPolygon(Point3dCollection polygon) => SelectWindowPolygon(polygon, null);
        public PromptSelectionResult SelectWindowPolygon(Point3dCollection polygon, SelectionFilter filter)
        {
            var pts = polygon.Cast<Point3d>().ToList();
            return Result(Db.ModelSpaceEntities.Where(e => e.ExtentsPoints().Any() && e.ExtentsPoints().All(p => InPolygon(p, pts))), filter);
        }

        /// <summary>Curves and 3D faces (their borders) crossed by the fence line (in XY).</summary>
        public PromptSelectionResult SelectFence(Point3dCollection fence) => SelectFence(fence, null);
        public PromptSelectionResult SelectFence(Point3dCollection fence, SelectionFilter filter)
        {
            var f = new Polyline3d(Poly3dType.SimplePoly, fence, false);
            return Result(Db.ModelSpaceEntities.Where(e => (e as Curve ?? (e as Face)?.Outline()) is Curve c && Curve.Intersections(Flat(c), Flat(f), false, false).Any()), filter);
        }

        private static Curve Flat(Curve c)
        {
            var pts = new Point3dCollection();
            foreach (Point3d p in c.Tessellate()) pts.Add(new Point3d(p.X, p.Y, 0));
            return new Polyline3d(Poly3dType.SimplePoly, pts, false);
        }

        public PromptSelectionResult SelectAtPoint(Point3d point, SelectionFilter filter) =>
            Result(Db.ModelSpaceEntities.OfType<Curve>().Where(c => c.GetClosestPointTo(point, false).DistanceTo(point) < 1e-6), filter);

        /// <summary>Closed boundary around the point: the smallest closed curve of the drawing that contains it.</summary>
        public DBObjectCollection TraceBoundary(Point3d seedPoint, bool detectIslands)
        {
            var res = new DBObjectCollection();
            Curve best = Db.ModelSpaceEntities.OfType<Curve>().Where(c => c.Closed && InPolygon(seedPoint, c.Tessellate())).OrderBy(c => c.Area).FirstOrDefault();
            if (best != null) res.Add((DBObject)best.Clone());
            return res;
        }

        // ---- jigs and commands --------------------------------------------------------------------

        /// <summary>Runs the jig: each sampler prompt reads one answer; the result is that of the last sample.</summary>
        public PromptResult Drag(Jig jig) => jig.Run(this);

        internal PromptPointResult AcquirePoint(JigPromptPointOptions o) =>
            AskPoint(new PromptPointOptions(o.Message) { BasePoint = o.BasePoint, UseBasePoint = o.UseBasePoint, AllowNone = (o.UserInputControls & UserInputControls.NullResponseAccepted) != 0 }.WithKeywords(o.Keywords));

        internal PromptDoubleResult AcquireNumber(string message) => AskNumber(new PromptDoubleOptions(message), 0, false);
        internal PromptResult AcquireString(string message) => GetString(new PromptStringOptions(message) { AllowSpaces = true });

        /// <summary>Runs the command line tokens (command names and answers) before the next input line.</summary>
        public void Command(params object[] parameters) => CommandHost.Send(parameters.Select(p => p is Point3d pt ? pt.X.ToString(CultureInfo.InvariantCulture) + "," + pt.Y.ToString(CultureInfo.InvariantCulture) + "," + pt.Z.ToString(CultureInfo.InvariantCulture) : Convert.ToString(p, CultureInfo.InvariantCulture)), true);
        /// <summary>Queues the tokens as Command does; the returned task is already complete (the tokens run before the next input line).</summary>
        public System.Threading.Tasks.Task CommandAsync(params object[] parameters) { Command(parameters); return System.Threading.Tasks.Task.CompletedTask; }

        public int GetCommandVersion() => 1;
        public int InitCommandVersion(int version) => 1;
        public void PostCommandPrompt() => CommandHost.Output.Write("\nCommand: ");

        // ---- views (no display) -------------------------------------------------------------------
        private ViewTableRecord view = new ViewTableRecord();
        public ViewTableRecord GetCurrentView() => view;
        public void SetCurrentView(ViewTableRecord value) => view = value;
        public void Regen() { }
        public void UpdateScreen() { }
        public void UpdateTiledViewportsFromDatabase() { }
        public void UpdateTiledViewportsInDatabase() { }
        public void SwitchToModelSpace() { }
        public void SwitchToPaperSpace() { }
        public void TurnForcedPickOn() { }
        public void TurnForcedPickOff() { }
        public void Zoom(ViewTableRecord value) => view = value;
        public void ZoomExtents() { }
        public int GetViewportNumber(System.Drawing.Point point) => 1;
        public ObjectId ViewportIdFromNumber(int number) => ObjectId.Null;
        public Matrix3d DCS2WCS => Matrix3d.Identity;
        public Matrix3d WCS2DCS => Matrix3d.Identity;
        public Matrix3d UCS2WCS => CurrentUserCoordinateSystem;
        public Matrix3d WCS2UCS => CurrentUserCoordinateSystem.Inverse();
        public Point3d PointToWorld(System.Drawing.Point point) => new Point3d(point.X, point.Y, 0);
        public System.Windows.Point PointToScreen(Point3d point, int viewportNumber) => new System.Windows.Point(point.X, point.Y);
        public Point3d Snap(string snapMode, Point3d input) => input;
        public IDisposable StartUserInteraction(System.Windows.Forms.Form form) => new Interaction();
        public IDisposable StartUserInteraction(IntPtr window) => new Interaction();
        private sealed class Interaction : IDisposable { public void Dispose() { } }
    }

    internal static class PromptOptionsExtensions
    {
        internal static PromptPointOptions WithKeywords(this PromptPointOptions o, KeywordCollection keywords)
        {
            if (keywords != null) foreach (Keyword k in keywords) o.Keywords.Add(k.GlobalName, k.LocalName, k.DisplayName);
            return o;
        }
    }
}
