// Stand-in for the AutoCAD host program: it does AutoCAD's part for one plug-in and no more.
using System;
using System.IO;
using System.Reflection;
using Autodesk.AutoCAD.StandIn;

namespace AcadHost
{
    /// <summary>
    /// AcadHost.exe plugin.dll &lt; commands.txt: loads the plug-in (IExtensionApplication.Initialize and its
    /// [CommandMethod]s), reads command names and prompt answers line by line from standard input, writes the
    /// prompts and messages to standard output and, at the end of input, lists the entities of the drawing.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: AcadHost.exe <plug-in assembly> < commands.txt");
                return 2;
            }
            string path = Path.GetFullPath(args[0]);
            string dir = Path.GetDirectoryName(path);
            // Assemblies next to the plug-in are found there, as AutoCAD finds a plug-in's dependencies.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string candidate = Path.Combine(dir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };
            try
            {
                CommandHost.Input = Console.In;
                CommandHost.Output = Console.Out;
                CommandHost.Reset();
                CommandHost.Load(path);
                Console.WriteLine("Loaded " + Path.GetFileName(path) + ": " + string.Join(", ", CommandHost.CommandNames));
                CommandHost.RunScript();
                CommandHost.Reset();
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("AcadHost: " + (e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e));
                return 1;
            }
        }
    }
}
