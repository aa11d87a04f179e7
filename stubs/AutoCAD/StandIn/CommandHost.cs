// Stand-in host for AutoCAD plug-ins: not part of the AutoCAD API. It does AutoCAD's part for the tests and
// for stubs/AcadHost: loads a plug-in, registers its commands, runs typed commands and lists the drawing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.StandIn
{
    /// <summary>
    /// The command dispatcher. Load(assembly) calls the plug-in's IExtensionApplication.Initialize and registers
    /// every [CommandMethod] by global name (static methods, and instance methods on one instance per class).
    /// RunScript() then reads lines from Input: a line is a command name, and the command's prompts read the
    /// following lines as answers. Built in: POINTCLOUDATTACH (file, insertion point, scale, rotation in degrees),
    /// POINTCLOUDCROP (cloud, two corners, Inside/Outside), SETVAR (name, value). At the end of input the entities of
    /// the drawing are listed on Output.
    /// </summary>
    public static class CommandHost
    {
        private static readonly Dictionary<string, MethodInfo> commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        private static readonly List<IExtensionApplication> applications = new List<IExtensionApplication>();
        private static readonly LinkedList<string> pending = new LinkedList<string>();
        private static bool quit;

        /// <summary>Where commands and answers are read (standard input unless set).</summary>
        public static TextReader Input { get; set; } = Console.In;
        /// <summary>Where prompts and messages are written (standard output unless set).</summary>
        public static TextWriter Output { get; set; } = Console.Out;

        public static IReadOnlyCollection<string> CommandNames => commands.Keys.ToList();
        public static IReadOnlyList<IExtensionApplication> ExtensionApplications => applications;
        public static Document ActiveDocument => Application.DocumentManager.MdiActiveDocument;

        /// <summary>A fresh session: no commands, no queued input, a new empty drawing.</summary>
        public static void Reset()
        {
            foreach (var app in applications) { try { app.Terminate(); } catch (System.Exception) { } }
            commands.Clear(); instances.Clear(); applications.Clear(); pending.Clear(); quit = false;
            Application.DocumentManager.CloseAll();
        }

        /// <summary>Loads the plug-in at the path (see Load(Assembly)).</summary>
        public static void Load(string assemblyPath) => Load(Assembly.LoadFrom(Path.GetFullPath(assemblyPath)));

        /// <summary>Initializes the plug-in's extension application and registers its commands.</summary>
        public static void Load(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }

            var appTypes = assembly.GetCustomAttributes<ExtensionApplicationAttribute>().Select(a => a.Type).Where(t => t != null).ToList();
            if (appTypes.Count == 0)
                appTypes = types.Where(IsExtensionApplication).ToList();
            foreach (Type t in appTypes)
            {
                var app = (IExtensionApplication)Activator.CreateInstance(t, true);
                applications.Add(app);
                app.Initialize();
            }

            var classes = assembly.GetCustomAttributes<CommandClassAttribute>().Select(a => a.Type).ToList();
            foreach (Type t in classes.Count > 0 ? classes : types.ToList())
            {
                MethodInfo[] methods;
                try { methods = t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly); }
                catch (System.Exception) { continue; }
                foreach (MethodInfo m in methods)
                {
                    IEnumerable<CommandMethodAttribute> attrs;
                    try { attrs = m.GetCustomAttributes<CommandMethodAttribute>(); } catch (System.Exception) { continue; }
                    foreach (var a in attrs)
                    {
                        if (string.IsNullOrEmpty(a.GlobalName)) continue;
                        if (commands.ContainsKey(a.GlobalName)) Output.WriteLine("Command " + a.GlobalName + " is defined twice; the first definition is kept.");
                        else commands[a.GlobalName] = m;
                    }
                }
            }
        }

        /// <summary>True for a class implementing IExtensionApplication; a type whose base types fail to load is skipped, as AutoCAD registers the rest.</summary>
        private static bool IsExtensionApplication(Type t)
        {
            try { return typeof(IExtensionApplication).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract; }
            catch (TypeLoadException) { return false; }
            catch (FileNotFoundException) { return false; }
        }

        /// <summary>Queues typed input ahead of the next line: each item is split at spaces and line breaks, as AutoCAD reads them.</summary>
        internal static void Send(IEnumerable<string> items, bool asOneTokenEach)
        {
            var tokens = new List<string>();
            foreach (string item in items)
            {
                if (item == null) continue;
                if (asOneTokenEach) { tokens.Add(item.TrimEnd('\n')); continue; }
                string s = item.Replace("\r", "");
                string[] parts = s.Split(new[] { ' ', '\n' });
                // A trailing separator only ends the last token.
                int n = parts.Length;
                if (n > 0 && parts[n - 1].Length == 0 && (s.EndsWith(" ") || s.EndsWith("\n"))) n--;
                tokens.AddRange(parts.Take(n));
            }
            LinkedListNode<string> first = pending.First;
            foreach (string t in tokens) { if (first == null) pending.AddLast(t); else pending.AddBefore(first, t); }
        }

        internal static void RequestQuit() => quit = true;

        /// <summary>The next answer: queued input first, else the next line of Input (null at its end).</summary>
        public static string ReadAnswer()
        {
            if (pending.Count > 0) { string s = pending.First.Value; pending.RemoveFirst(); return s; }
            return Input.ReadLine();
        }

        /// <summary>Runs one command by name (a registered command or a built-in one); false when unknown.</summary>
        public static bool Execute(string name)
        {
            Document doc = ActiveDocument;
            string global = name.Trim().TrimStart('_', '.', '-').ToUpperInvariant();
            if (!commands.TryGetValue(global, out MethodInfo m) && !BuiltIns.ContainsKey(global))
            {
                Output.WriteLine("Unknown command \"" + name.Trim() + "\".");
                return false;
            }
            doc.CommandInProgress = global;
            doc.RaiseCommandWillStart(global);
            try
            {
                if (m != null)
                {
                    object target = null;
                    if (!m.IsStatic && !instances.TryGetValue(m.DeclaringType, out target))
                        instances[m.DeclaringType] = target = Activator.CreateInstance(m.DeclaringType, true);
                    m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[m.GetParameters().Length]);
                }
                else BuiltIns[global]();
                doc.RaiseCommandEnded(global);
            }
            catch (System.Exception e)
            {
                System.Exception inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                Output.WriteLine();
                Output.WriteLine("Error in " + global + ": " + inner.GetType().Name + ": " + inner.Message);
                doc.RaiseCommandFailed(global);
            }
            finally { doc.CommandInProgress = ""; }
            ApplicationServices.Core.Application.RaiseIdle();
            return true;
        }

        /// <summary>Reads command lines until the end of Input (or QUIT), then lists the drawing.</summary>
        public static void RunScript()
        {
            while (!quit)
            {
                string line = ReadAnswer();
                if (line == null) break;
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith(";")) continue;
                Output.WriteLine("Command: " + line);
                if (line.Equals("QUIT", StringComparison.OrdinalIgnoreCase) || line.Equals("EXIT", StringComparison.OrdinalIgnoreCase)) break;
                Execute(line);
            }
            ListDrawing(Output);
        }

        /// <summary>A whole session: reset, load the plug-in, run the input, list the drawing.</summary>
        public static void Run(Assembly plugin, TextReader input, TextWriter output)
        {
            Input = input; Output = output;
            Reset();
            Load(plugin);
            RunScript();
        }

        private static readonly Dictionary<string, Action> BuiltIns = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase)
        {
            ["POINTCLOUDATTACH"] = AttachCloud,
            ["POINTCLOUDCROP"] = CropCloud,
            ["SETVAR"] = SetVar,
        };

        private static void AttachCloud()
        {
            Editor ed = ActiveDocument.Editor;
            PromptResult file = ed.GetString(new PromptStringOptions("\nPoint cloud file: ") { AllowSpaces = true });
            if (file.Status != PromptStatus.OK || file.StringResult.Length == 0) return;
            PromptPointResult at = ed.GetPoint(new PromptPointOptions("\nInsertion point <0,0,0>: ") { AllowNone = true });
            if (at.Status == PromptStatus.Cancel) return;
            PromptDoubleResult scale = ed.GetDouble(new PromptDoubleOptions("\nScale <1>: ") { AllowNone = true, UseDefaultValue = true, DefaultValue = 1, AllowZero = false, AllowNegative = false });
            if (scale.Status == PromptStatus.Cancel) return;
            PromptDoubleResult rot = ed.GetAngle(new PromptAngleOptions("\nRotation in degrees <0>: ") { AllowNone = true, UseDefaultValue = true });
            if (rot.Status == PromptStatus.Cancel) return;
            ObjectId id = PointCloudEx.AttachPointCloud(file.StringResult.Trim('"'), at.Status == PromptStatus.OK ? at.Value : Point3d.Origin, scale.Value, rot.Value, ActiveDocument.Database);
            ed.WriteMessage("\nPoint cloud " + id.Handle + " attached.\n");
        }

        /// <summary>
        /// A rectangular crop boundary in the plan view, kept on the cloud: the cloud (Enter = the drawing's only point
        /// cloud), the two corners, then the points kept [Inside/Outside].
        /// </summary>
        private static void CropCloud()
        {
            Editor ed = ActiveDocument.Editor;
            var clouds = ActiveDocument.Database.ModelSpaceEntities.OfType<PointCloudEx>().ToList();
            var pick = new PromptEntityOptions("\nSelect point cloud" + (clouds.Count == 1 ? " <" + clouds[0].Handle + ">" : "") + ": ") { AllowNone = clouds.Count == 1 };
            pick.AddAllowedClass(typeof(PointCloudEx), true);
            PromptEntityResult cloud = ed.GetEntity(pick);
            if (cloud.Status != PromptStatus.OK && cloud.Status != PromptStatus.None) return;
            PromptPointResult first = ed.GetPoint("\nSpecify first corner: ");
            if (first.Status != PromptStatus.OK) return;
            PromptPointResult second = ed.GetCorner("\nSpecify opposite corner: ", first.Value);
            if (second.Status != PromptStatus.OK) return;
            var keep = new PromptKeywordOptions("\nKeep points [Inside/Outside] <Inside>: ") { AllowNone = true };
            keep.Keywords.Add("Inside"); keep.Keywords.Add("Outside"); keep.Keywords.Default = "Inside";
            PromptResult side = ed.GetKeywords(keep);
            if (side.Status == PromptStatus.Cancel) return;
            using (Transaction tr = ActiveDocument.Database.TransactionManager.StartTransaction())
            {
                var pc = (PointCloudEx)tr.GetObject(cloud.Status == PromptStatus.OK ? cloud.ObjectId : clouds[0].ObjectId, OpenMode.ForWrite);
                pc.addCroppingBoundary(new PointCloudCrop
                {
                    Vertices = new Point3dCollection { first.Value, second.Value }, CropPlane = new Plane(first.Value, Vector3d.ZAxis),
                    CropType = PointCloudCropType.Rectangular, Inside = side.StringResult != "Outside",
                });
                pc.ShowCropped = true;
                tr.Commit();
                ed.WriteMessage("\nPoint cloud " + pc.Handle + ": " + pc.getCroppingCount() + " crop boundaries.\n");
            }
        }

        private static void SetVar()
        {
            Editor ed = ActiveDocument.Editor;
            PromptResult name = ed.GetString("\nVariable name: ");
            if (name.Status != PromptStatus.OK) return;
            PromptResult value = ed.GetString(new PromptStringOptions("\nNew value: ") { AllowSpaces = true });
            if (value.Status != PromptStatus.OK) return;
            object v = int.TryParse(value.StringResult, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i
                : double.TryParse(value.StringResult, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (object)d : value.StringResult;
            ApplicationServices.Core.Application.SetSystemVariable(name.StringResult, v);
        }

        /// <summary>Writes the model space entities: type, handle, layer and main geometry.</summary>
        public static void ListDrawing(TextWriter output)
        {
            Document doc = ActiveDocument;
            var entities = doc.Database.ModelSpaceEntities.ToList();
            output.WriteLine();
            output.WriteLine("Drawing " + doc.Name + ": " + entities.Count + " entities");
            foreach (Entity e in entities) output.WriteLine("  " + Describe(e));
        }

        private static string F(double v) => v.ToString("0.####", CultureInfo.InvariantCulture);
        private static string P(Point3d p) => "(" + F(p.X) + "," + F(p.Y) + "," + F(p.Z) + ")";

        /// <summary>One line describing the entity, as the listing shows it.</summary>
        public static string Describe(Entity e)
        {
            string head = e.GetType().Name + " " + e.Handle + " layer \"" + e.Layer + "\": ";
            switch (e)
            {
                case Line l: return head + P(l.StartPoint) + " to " + P(l.EndPoint);
                case Circle c: return head + "center " + P(c.Center) + " radius " + F(c.Radius);
                case Arc a: return head + "center " + P(a.Center) + " radius " + F(a.Radius) + " angles " + F(a.StartAngle * 180 / Math.PI) + ".." + F(a.EndAngle * 180 / Math.PI);
                case Polyline pl:
                    return head + (pl.Closed ? "closed " : "") + string.Join(" ", Enumerable.Range(0, pl.NumberOfVertices).Select(i => P(pl.GetPoint3dAt(i)) + (pl.GetBulgeAt(i) != 0 ? "b" + F(pl.GetBulgeAt(i)) : "")));
                case Polyline3d p3: return head + (p3.Closed ? "closed " : "") + string.Join(" ", p3.Tessellate().Take(p3.Closed ? p3.Tessellate().Count - 1 : int.MaxValue).Select(P));
                case DBPoint pt: return head + P(pt.Position);
                case DBText t: return head + P(t.Position) + " \"" + t.TextString + "\"";
                case MText mt: return head + P(mt.Location) + " \"" + mt.Contents + "\"";
                case BlockReference br: return head + "\"" + br.Name + "\" at " + P(br.Position);
                case PointCloudEx pc: return head + "\"" + Path.GetFileName(pc.ActiveFileName) + "\" location " + P(pc.Location) + " rotation " + F(pc.Rotation * 180 / Math.PI) + " scale " + F(pc.Scale);
                default:
                    Extents3d? x = e.Bounds;
                    return head + (x.HasValue ? "extents " + P(x.Value.MinPoint) + " " + P(x.Value.MaxPoint) : "");
            }
        }
    }
}
