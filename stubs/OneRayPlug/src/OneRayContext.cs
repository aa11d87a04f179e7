// Stand-in for OneRayPlug.OneRayContext (OneRay SDK): the host side of the plug-ins. It loads the
// plug-in assemblies of a folder, keeps their panes by name, shows a pane in the frame of a side,
// forwards view updates and closes the main window. The pane frames and panes are kept as object so
// that the plug-in bookkeeping also loads where WPF is missing (Mono): there the panes can't be made,
// and LoadAllPlugin reports Error but keeps the plug-ins and their commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using OneGeomLib;
using OneRayControl;

namespace OneRayPlug
{
    public class OneRayContext
    {
        public enum PluginSide
        {
            Left,
            Center,
            Right,
            CLIENTSIDE,
            OneRayPlug
        }

        /// <summary>The context of the running program.</summary>
        public static OneRayContext mInstance;

        /// <summary>Closes the main window; set by the program.</summary>
        public Action mClose;

        public object m_cLeftPane;
        public object m_cCenterPane;
        public object m_cRightPane;

        public Dictionary<string, IOneRayPlugin> Plugins { get; set; } = new Dictionary<string, IOneRayPlugin>();

        /// <summary>Commands the plug-ins offer for the tools pane.</summary>
        public List<OneRayCommander> ToolsCommands { get; } = new List<OneRayCommander>();

        /// <summary>The 3D engine of the centre view.</summary>
        public OneRayWrap OneRay { get; set; }

        /// <summary>What the panes work on: the 3D view or the GIS map.</summary>
        public object Document { get; set; }

        /// <summary>Folder searched for the native libraries and for the plug-ins' own references.</summary>
        public static string DllDirectory { get; private set; }

        // Panes are kept as object, like the frames, so the context itself loads where WPF is missing.
        private readonly Dictionary<string, object> m_cPanes = new Dictionary<string, object>();
        private readonly List<string> m_cPluginDirs = new List<string>();

        public static void SetDllDirectory(string csPath)
        {
            DllDirectory = csPath;
        }

        /// <summary>Resolves the references of the plug-ins from the folders they were loaded from.</summary>
        public void SetLoadPlugsCallBack()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string csName = new AssemblyName(e.Name).Name + ".dll";
                foreach (string csDir in m_cPluginDirs.Concat(new[] { DllDirectory }).Where(d => d != null))
                {
                    string csFile = Path.Combine(csDir, csName);
                    if (File.Exists(csFile))
                        return Assembly.LoadFrom(csFile);
                }
                return null;
            };
        }

        /// <summary>
        /// Loads every assembly of csPath (matching csFilter, all when empty) that holds an
        /// IOneRayPlugin, creates each plug-in and takes its panes and tool commands. Error when a
        /// plug-in or one of its panes fails; the others are kept.
        /// </summary>
        public OneStatus LoadAllPlugin(string csPath, string csFilter)
        {
            if (!Directory.Exists(csPath))
                return OneStatus.Error;
            m_cPluginDirs.Add(csPath);
            if (Plugins == null)
                Plugins = new Dictionary<string, IOneRayPlugin>();

            OneStatus eStatus = OneStatus.Success;
            string csPattern = string.IsNullOrEmpty(csFilter) ? "*.dll" : csFilter;
            foreach (string csFile in Directory.GetFiles(csPath, csPattern))
            {
                Type[] cTypes;
                try
                {
                    cTypes = Assembly.LoadFrom(csFile).GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    cTypes = ex.Types.Where(t => t != null).ToArray();
                }
                catch (BadImageFormatException)
                {
                    continue;
                }

                foreach (Type t in cTypes.Where(IsPlugin))
                {
                    try
                    {
                        IOneRayPlugin cPlugin = (IOneRayPlugin)Activator.CreateInstance(t);
                        Plugins[t.FullName] = cPlugin;
                        cPlugin.Create(this);
                        ToolsCommands.AddRange(cPlugin.GetOperationList(string.Empty));
                        TakePanes(cPlugin);
                    }
                    catch (Exception)
                    {
                        eStatus = OneStatus.Error;
                    }
                }
            }
            return eStatus;
        }

        /// <summary>A plug-in class. A type that can't be loaded here (a base or an interface missing) is skipped, as the AutoCAD host does.</summary>
        private static bool IsPlugin(Type t)
        {
            try { return typeof(IOneRayPlugin).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface; }
            catch (TypeLoadException) { return false; }
            catch (FileNotFoundException) { return false; }
        }

        /// <summary>
        /// Keeps the panes of a plug-in by name. A method of its own, so that where WPF is missing
        /// only this step fails (and is reported) while the plug-in and its commands stay loaded.
        /// </summary>
        private void TakePanes(IOneRayPlugin cPlugin)
        {
            foreach (OneRayUC cPane in cPlugin.GetUcPanes(this))
                m_cPanes[cPane.Name] = cPane;
        }

        /// <summary>Shows the pane named csCmd in the frame of eSide (the left frame for plug-in sides).</summary>
        public OneStatus ShowPane(string csCmd, PluginSide eSide)
        {
            object cPane;
            if (string.IsNullOrEmpty(csCmd) || !m_cPanes.TryGetValue(csCmd, out cPane))
                return OneStatus.Error;

            object cFrame = eSide == PluginSide.Center ? m_cCenterPane : eSide == PluginSide.Right ? m_cRightPane : m_cLeftPane;
            System.Windows.Controls.ContentControl cHost = cFrame as System.Windows.Controls.ContentControl;
            if (cHost == null)
                return OneStatus.Error;
            cHost.Content = cPane;
            return OneStatus.Success;
        }

        /// <summary>Forwards a view update to every plug-in.</summary>
        public void UpdateAllViews(object sender, int nInt, int nParam)
        {
            foreach (IOneRayPlugin cPlugin in Plugins.Values.ToList())
                cPlugin.OnUpdate(sender, nInt, nParam);
        }

        /// <summary>Closes the main window of the running program.</summary>
        public static void DoClose()
        {
            mInstance?.mClose?.Invoke();
        }
    }
}
