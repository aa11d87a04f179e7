// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.StandIn;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    /// <summary>The host application: one document, the system variables, dialogs shown as ordinary forms.</summary>
    public partial class Application
    {
        private static readonly Dictionary<string, object> SystemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            ["OSMODE"] = 0, ["ORTHOMODE"] = 0, ["CMDECHO"] = 1, ["FILEDIA"] = 1, ["PICKFIRST"] = 1, ["LUNITS"] = 2, ["LUPREC"] = 4,
            ["AUNITS"] = 0, ["AUPREC"] = 0, ["DIMSCALE"] = 1.0, ["LTSCALE"] = 1.0, ["TEXTSIZE"] = 2.5, ["PDMODE"] = 0, ["PDSIZE"] = 0.0,
            ["DWGPREFIX"] = Environment.CurrentDirectory + System.IO.Path.DirectorySeparatorChar, ["LOCALE"] = "ITA", ["PROXYNOTICE"] = 1,
            ["ACADVER"] = "24.3s (LMS Tech)", ["TILEMODE"] = 1, ["CTAB"] = "Model", ["VIEWCTR"] = new Geometry.Point3d(), ["VIEWSIZE"] = 100.0,
            ["FILLETRAD"] = 0.0,
            ["CVPORT"] = (short)2,
        };

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static DocumentWindowCollection DocumentWindowCollection { get; } = new DocumentWindowCollection();
        /// <summary>The host window; its title is the application name.</summary>
        public static Windows.Window MainWindow { get; } = new Windows.Window { Text = "AutoCAD" };
        public static Windows.StatusBar StatusBar { get; } = new Windows.StatusBar();
        public static UserConfigurationManager UserConfigurationManager { get; } = new UserConfigurationManager();
        /// <summary>The application's COM object (its HWND is the main window's handle); Civil 3D puts its own in its place.</summary>
        public static object AcadApplication { get; set; } = ComBridge.Wrap(new AcadApplicationCom(), typeof(Interop.AcadApplication));
        public static object Preferences { get; set; }
        public static object UIBindings { get; set; }
        public static bool IsQuiescent => true;
        /// <summary>The AutoCAD release the stand-in answers to (2024).</summary>
        public static Version Version { get; } = new Version(24, 3);

        public static event EventHandler Idle;
        public static event EventHandler QuitWillStart;
        public static event EventHandler<SystemVariableChangedEventArgs> SystemVariableChanged;

        internal static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);
        internal static void RaiseQuit() => QuitWillStart?.Invoke(null, EventArgs.Empty);

        /// <summary>A system variable; CLAYER, INSUNITS, DWGNAME, CMDACTIVE (1 while a command runs) come from the active drawing. Unknown names are refused (InvalidInput).</summary>
        public static object GetSystemVariable(string name)
        {
            Document doc = DocumentManager.MdiActiveDocument;
            switch (name.ToUpperInvariant())
            {
                case "CLAYER": return ((DatabaseServices.SymbolTableRecord)doc.Database.Clayer.Open(DatabaseServices.OpenMode.ForRead)).Name;
                case "INSUNITS": return (short)doc.Database.Insunits;
                case "DWGNAME": return doc.Name;
                case "DBMOD": return (short)0;
                case "CMDACTIVE": return (short)(doc.CommandInProgress.Length > 0 ? 1 : 0);
            }
            if (SystemVariables.TryGetValue(name, out object v)) return v;
            throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Unknown system variable " + name + ".");
        }

        public static object TryGetSystemVariable(string name)
        {
            try { return GetSystemVariable(name); } catch (Runtime.Exception) { return null; }
        }

        public static void SetSystemVariable(string name, object value)
        {
            Document doc = DocumentManager.MdiActiveDocument;
            switch (name.ToUpperInvariant())
            {
                case "CLAYER":
                    var layers = (DatabaseServices.SymbolTable)doc.Database.LayerTableId.Open(DatabaseServices.OpenMode.ForRead);
                    doc.Database.Clayer = layers[Convert.ToString(value)];
                    break;
                case "INSUNITS": doc.Database.Insunits = (DatabaseServices.UnitsValue)Convert.ToInt32(value); break;
                default: SystemVariables[name] = value; break;
            }
            SystemVariableChanged?.Invoke(null, new SystemVariableChangedEventArgs(name));
        }

        public static string GetFindField(string expression) => expression;
        public static void ShowAlertDialog(string message) => CommandHost.Output.WriteLine("\n[Alert] " + message);
        public static DialogResult ShowModalDialog(Form form) => form.ShowDialog();
        public static DialogResult ShowModalDialog(IWin32Window owner, Form form) => form.ShowDialog(owner);
        public static DialogResult ShowModalDialog(IWin32Window owner, Form form, bool persist) => form.ShowDialog(owner);
        public static DialogResult ShowModalDialog(IntPtr owner, Form form, bool persist) => form.ShowDialog();
        public static void ShowModelessDialog(Form form) => form.Show();
        /// <summary>The host's main window is no real window: a dialog it owns is shown on its own.</summary>
        public static void ShowModelessDialog(IWin32Window owner, Form form) { if (owner == null || owner.Handle == IntPtr.Zero) form.Show(); else form.Show(owner); }
        public static void ShowModelessDialog(IWin32Window owner, Form form, bool persist) => form.Show(owner);
        public static void ShowModelessDialog(object owner, Form form) => form.Show();
        /// <summary>WPF windows cannot be shown under Mono.</summary>
        public static bool? ShowModalWindow(object window) => throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "WPF windows are not available in the AutoCAD stand-in.");
        public static bool? ShowModalWindow(IntPtr owner, object window, bool persist) => ShowModalWindow(window);
        public static void ShowModelessWindow(object window) => ShowModalWindow(window);
        public static void UpdateScreen() { }
        public static void Quit() { RaiseQuit(); CommandHost.RequestQuit(); }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>The host application (same state as ApplicationServices.Core.Application).</summary>
    public partial class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
        public static DocumentWindowCollection DocumentWindowCollection => Core.Application.DocumentWindowCollection;
        public static Windows.Window MainWindow => Core.Application.MainWindow;
        public static Windows.StatusBar StatusBar => Core.Application.StatusBar;
        public static UserConfigurationManager UserConfigurationManager => Core.Application.UserConfigurationManager;
        public static object AcadApplication { get => Core.Application.AcadApplication; set => Core.Application.AcadApplication = value; }
        public static object Preferences { get => Core.Application.Preferences; set => Core.Application.Preferences = value; }
        public static object UIBindings { get => Core.Application.UIBindings; set => Core.Application.UIBindings = value; }
        public static bool IsQuiescent => true;
        public static Version Version => Core.Application.Version;

        public static event EventHandler Idle { add => Core.Application.Idle += value; remove => Core.Application.Idle -= value; }
        public static event EventHandler QuitWillStart { add => Core.Application.QuitWillStart += value; remove => Core.Application.QuitWillStart -= value; }
        public static event EventHandler<SystemVariableChangedEventArgs> SystemVariableChanged
        {
            add => Core.Application.SystemVariableChanged += value;
            remove => Core.Application.SystemVariableChanged -= value;
        }

        public static object GetSystemVariable(string name) => Core.Application.GetSystemVariable(name);
        public static object TryGetSystemVariable(string name) => Core.Application.TryGetSystemVariable(name);
        public static void SetSystemVariable(string name, object value) => Core.Application.SetSystemVariable(name, value);
        public static string GetFindField(string expression) => expression;
        public static void ShowAlertDialog(string message) => Core.Application.ShowAlertDialog(message);
        public static System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.Form form) => Core.Application.ShowModalDialog(form);
        public static System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Form form) => Core.Application.ShowModalDialog(owner, form);
        public static System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Form form, bool persist) => Core.Application.ShowModalDialog(owner, form, persist);
        public static System.Windows.Forms.DialogResult ShowModalDialog(IntPtr owner, System.Windows.Forms.Form form, bool persist) => Core.Application.ShowModalDialog(owner, form, persist);
        public static void ShowModelessDialog(System.Windows.Forms.Form form) => Core.Application.ShowModelessDialog(form);
        public static void ShowModelessDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Form form) => Core.Application.ShowModelessDialog(owner, form);
        public static void ShowModelessDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Form form, bool persist) => Core.Application.ShowModelessDialog(owner, form, persist);
        public static void ShowModelessDialog(object owner, System.Windows.Forms.Form form) => Core.Application.ShowModelessDialog(owner, form);
        public static bool? ShowModalWindow(object window) => Core.Application.ShowModalWindow(window);
        public static bool? ShowModalWindow(IntPtr owner, object window, bool persist) => Core.Application.ShowModalWindow(owner, window, persist);
        public static void ShowModelessWindow(object window) => Core.Application.ShowModelessWindow(window);
        public static void UpdateScreen() { }
        public static void Quit() => Core.Application.Quit();
    }
}
