/*
 * Lets the user build a takeoff list against the drawing. Load imports a .qxml template into one
 * shared WbsManager and adds a grid row for each technique item. A Pick click on a row hides the
 * dialog so the user can select an entity for that row. Process exports the manager to an output
 * .qxml and opens it, and Close saves the rows as JSON. Rows live in TechCells, which is bound to
 * the grid through TechCellsBindingSource, so each change to the list is followed by
 * ResetBindings. On opening, the JSON file whose path is stored under TAKEOFF-DOC is reloaded, but
 * only after every "$type" in it passes HasOnlyKnownTypes.
 */
using ZenriTra.Class;
using ZenriTra;
using Autodesk.AutoCAD.DatabaseServices;
using AnTakeOffData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;


namespace ZenriTra.Dialogs.Abacos
{
    public partial class CAnAbacosTechniqueDlg : Form
    {
        /// <summary>
        /// Sits between TechCells and the grid; a plain List raises no change events, so callers
        /// must call ResetBindings after adding rows.
        /// </summary>
        private BindingSource TechCellsBindingSource = new BindingSource();
        /// <summary>
        /// Grid rows in display order; CellContentClick maps a grid row index straight to an index
        /// in this list.
        /// </summary>
        List<AnAbacosTechCell> TechCells = new List<AnAbacosTechCell>();
        /// <summary>
        /// Path of the JSON takeoff file. Empty means no file is loaded, which makes BtnOK_Click
        /// ask for a file name and record the new path.
        /// </summary>
        String mCurTakeOffDoc = "";
        /// <summary>
        /// One manager shared by the whole dialog: every cell built in DoProcessTechnique holds a
        /// reference to this same instance.
        /// </summary>
        WbsManager WbsMngr = new WbsManager();

        public CAnAbacosTechniqueDlg()
        {
            InitializeComponent();

            // Fills mCurTakeOffDoc with the path stored in the drawing under TAKEOFF-DOC; it stays
            // empty when nothing is stored.
            AnpPromptMng.ReadFromDbDictionary("TAKEOFF-DOC", ref mCurTakeOffDoc);

            if (!String.IsNullOrEmpty(mCurTakeOffDoc) && File.Exists(mCurTakeOffDoc))
            {
                try
                {
                    String CurContent = File.ReadAllText(mCurTakeOffDoc);
                    // The raw token tree is checked before deserialization because
                    // TypeNameHandling.All makes the serializer create whatever type each "$type"
                    // entry names.
                    if (!HasOnlyKnownTypes(JToken.Parse(CurContent)))
                        throw new JsonSerializationException("Unexpected type in " + mCurTakeOffDoc);
                    var CurSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All, NullValueHandling = NullValueHandling.Ignore };
                    // The same settings as in BtnOK_Click, so the "$type" entries written there
                    // are read back here.
                    TechCells = JsonConvert.DeserializeObject<List<AnAbacosTechCell>>(CurContent, CurSettings) as List<AnAbacosTechCell>;
                    DoInitGrid();
                }
                catch (System.Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    // Clearing the path after a failed load makes the next Close ask for a new
                    // file, so the bad file is not overwritten silently.
                    mCurTakeOffDoc = "";
                    TechCells = new List<AnAbacosTechCell>();
                    DoInitGrid();
                }
            }
            else
            {
                mCurTakeOffDoc = "";
                DoInitGrid();
            }
        }

        /// <summary>
        /// Walks the whole JSON tree depth first and returns false on the first "$type" property
        /// that is not a string or names a type IsKnownType refuses. Scalar tokens end the
        /// recursion with true, and an empty object or array is accepted.
        /// </summary>
        private static bool HasOnlyKnownTypes(JToken token)
        {
            if (token is JObject CurObj)
            {
                foreach (JProperty CurProp in CurObj.Properties())
                {
                    if (CurProp.Name == "$type" && (CurProp.Value.Type != JTokenType.String || !IsKnownType((String)CurProp.Value)))
                        return false;
                    if (!HasOnlyKnownTypes(CurProp.Value))
                        return false;
                }
            }
            else if (token is JArray CurArr)
            {
                foreach (JToken CurItem in CurArr)
                {
                    if (!HasOnlyKnownTypes(CurItem))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Resolves the name only against the core library and the three assemblies listed, matched
        /// by simple name and ignoring case. Any other assembly resolves to null, and throwOnError
        /// is false, so an unknown name gives null and is refused. Generic arguments inside the
        /// name go through the same two callbacks.
        /// </summary>
        private static bool IsKnownType(String typeName)
        {
            System.Reflection.Assembly[] CurKnown =
            {
                typeof(object).Assembly,
                typeof(AnAbacosTechCell).Assembly,
                typeof(AnTakeOffData.TechniqueItem).Assembly,
                typeof(WbsManager).Assembly
            };
            Type CurType = Type.GetType(typeName,
                asmName => Array.Find(CurKnown, a => String.Equals(a.GetName().Name, asmName.Name, StringComparison.OrdinalIgnoreCase)),
                (asm, name, ignoreCase) => asm == null ? null : asm.GetType(name, false, ignoreCase),
                false);
            return CurType != null && IsAllowedType(CurType);
        }

        /// <summary>
        /// Types from the three non-core assemblies are accepted whole. Core-library types must be
        /// primitives, enums, string, decimal, DateTime, TimeSpan, Guid, Nullable&lt;&gt; or
        /// generics from System.Collections.Generic. For example, List&lt;AnAbacosTechCell&gt;
        /// passes on both its argument and its definition, while System.Exception is refused.
        /// Arrays are judged by their element type.
        /// </summary>
        private static bool IsAllowedType(Type t)
        {
            if (t.HasElementType)
                return IsAllowedType(t.GetElementType());
            if (t.IsGenericType && !Array.TrueForAll(t.GetGenericArguments(), IsAllowedType))
                return false;
            if (t.Assembly != typeof(object).Assembly)
                return true;
            return t.IsPrimitive || t.IsEnum || t == typeof(String) || t == typeof(Decimal) || t == typeof(DateTime)
                || t == typeof(TimeSpan) || t == typeof(Guid)
                || (t.IsGenericType && (t.Namespace == "System.Collections.Generic" || t.GetGenericTypeDefinition() == typeof(Nullable<>)));
        }

        /// <summary>
        /// Path of the last template chosen with Load; it stays null until the user picks one.
        /// </summary>
        public String CurTemplate { get; private set; }

        private void BtnTechnique_Click(object sender, EventArgs e)
        {
            String CurDefaultDir = "C:\\Melbelix Group\\TakeOff\\Templates";
            var CurOpenFileDlg = new OpenFileDialog();
            CurOpenFileDlg.Filter = "Melbelix TakeOff|*.qxml";
            CurOpenFileDlg.InitialDirectory = CurDefaultDir;
            CurOpenFileDlg.Title = "Load Template";
            if (CurOpenFileDlg.ShowDialog() != DialogResult.OK)
                return;
            CurTemplate = CurOpenFileDlg.FileName;
            DoProcessTechnique(CurTemplate);
        }

        private void DoProcessTechnique(String curTemplate)
        {
            // Clears the shared manager before the import, so a new template replaces the previous
            // one in the manager.
            WbsMngr.Clear();
            AnTakeOffData.Import CurImp = new AnTakeOffData.Import();
            if (!CurImp.ImportXml(WbsMngr, curTemplate, false))
            {
                MessageBox.Show(CurImp.LastError);
                return;
            }
            // Runs after a successful import so that TechniqueItems is filled before the loop
            // reads it.
            WbsMngr.TechniquesProcess();

            foreach (AnTakeOffData.TechniqueItem CurTech in WbsMngr.TechniqueItems)
            {
                AnAbacosTechCell CurCell = new AnAbacosTechCell();
                CurCell.Descr = String.Empty;
                // Entita holds the entity kind the technique asks for; DoProcessTech passes the
                // same ObjectReq() value to filter the selection.
                CurCell.Entita = CurTech.ObjectReq();
                CurCell.TechniqueTemplate = curTemplate;
                CurCell.Technique = CurTech;
                CurCell.WbsMngr = WbsMngr;
                TechCells.Add(CurCell);
            }

            // New rows show only after this reset, because the bound list raises no change
            // notifications.
            TechCellsBindingSource.ResetBindings(false);
            DataGridCtrl.Refresh();
        }

        private void DoInitGrid()
        {
            TechCellsBindingSource.DataSource = TechCells;
            DataGridCtrl.DataSource = TechCellsBindingSource;
            TechCellsBindingSource.ResetBindings(false);
            DataGridCtrl.Refresh();
            // Columns are generated automatically from the bound cell's public properties, so each
            // name indexed here must match such a property; an unknown name returns null and the
            // next property access throws.
            DataGridCtrl.Columns["Entita"].Width = 83;
            DataGridCtrl.Columns["Entita"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DataGridCtrl.Columns["Entita"].ReadOnly = true;
            DataGridCtrl.Columns["Descr"].Width = 130;
            DataGridCtrl.Columns["Descr"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DataGridCtrl.Columns["Descr"].ReadOnly = false;
            DataGridCtrl.Columns["Descr"].HeaderText = "Descrizione";
            DataGridCtrl.Columns["WbsMngr"].Visible = false;
            DataGridCtrl.Columns["Technique"].Visible = false;
            DataGridCtrl.Columns["Width"].DefaultCellStyle.Format = "N2";
            DataGridCtrl.Columns["Height"].DefaultCellStyle.Format = "N2";

            // The button column is appended after the generated ones and holds no data; clicks on
            // it reach DataGridCtrl_CellContentClick.
            DataGridViewButtonColumn CurButColumn = new DataGridViewButtonColumn();
            CurButColumn.Text = "Pick";
            CurButColumn.Width = 43;
            CurButColumn.Name = "Pick";
            CurButColumn.Tag = false;
            DataGridCtrl.Columns.Add(CurButColumn);
            DataGridCtrl.AllowUserToAddRows = false;
        }

        private void DoProcessTech(AnAbacosTechCell cCell)
        {
            // The dialog is hidden so the user can pick in the drawing window. It is shown again
            // on both paths, so a cancelled pick leaves the cell unchanged.
            Hide();
            AnpUtil.AcSetFocus();
            Entity CurEntity;
            int iRes = AnpPromptMng.SelectEntity(out CurEntity, cCell.Technique.ObjectReq(), "Select entity:", "");
            if (iRes != (int)AnpPromptStatus.OK)
            {
                Show();
                return;
            }
            cCell.ProcessTechnique(CurEntity);
            Show();
        }

        private void DataGridCtrl_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            int X = e.ColumnIndex;
            int Y = e.RowIndex;
            if (X == 0)
            {
                AnAbacosTechCell CurCell = TechCells[Y];

                // A row cannot be picked until its Descr cell has text, the one column DoInitGrid
                // leaves editable.
                if (String.IsNullOrEmpty(CurCell.Descr))
                {
                    MessageBox.Show("Inserire una descrizione");
                    DataGridCtrl.ClearSelection();
                    return;
                }
                
                DoProcessTech(CurCell);
            }
        }

        public void ShowResult(String csFile)
        {
            // UseShellExecute makes the operating system open the file with the program associated
            // with its extension.
            ProcessStartInfo startInfo = new ProcessStartInfo(csFile);
            startInfo.UseShellExecute = true;
            Process.Start(startInfo);
        }

        private void BtnProcess_Click(object sender, EventArgs e)
        {
            // Checks that the manager has WBS items, because an empty export is not useful;
            // WbsItems is empty until a template has been loaded.
            if (WbsMngr.WbsItems.Count == 0)
            {
                MessageBox.Show("Non ci sono elementi da computare"); 
                return;
            }
            String CurOutputPath = "c:\\melbelix group\\TakeOff\\Output\\dataout.qxml";
            FileInfo CurFInfo = new FileInfo(CurOutputPath);
            // Creates the output folder if needed; Directory.Create does nothing when it already
            // exists.
            CurFInfo.Directory.Create();
            if (!AnTakeOffData.Export.Save(WbsMngr, CurOutputPath, false))
            {
                MessageBox.Show(AnTakeOffData.Export.LastError);
                return;
            }
            ShowResult(CurOutputPath);
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // With a loaded file the rows are written back to it; otherwise the user picks a .tkf
            // file, proposed under the active drawing's name.
            String CurFile = mCurTakeOffDoc;
            if (String.IsNullOrEmpty(CurFile))
            {
                var CurSaveFileDlg = new SaveFileDialog();
                var CurDoc = Program.AnpDocument.ActiveDocument;
                CurSaveFileDlg.FileName = Path.GetFileNameWithoutExtension(CurDoc.Name);
                CurSaveFileDlg.Filter = "File TakeOff (*.tkf)|*.tkf";
                if (CurSaveFileDlg.ShowDialog() != DialogResult.OK)
                    return;
                CurFile = CurSaveFileDlg.FileName;
            }
            try
            {
                // TypeNameHandling.All writes a "$type" for every object, so any type reachable
                // from TechCells must pass IsAllowedType, or the constructor will reject this file
                // on the next load.
                var CurSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All, NullValueHandling = NullValueHandling.Ignore };
                String CurJson = JsonConvert.SerializeObject(TechCells, CurSettings);
                File.WriteAllText(CurFile, CurJson);
                // A new file is recorded in the drawing; a loaded one is already.
                if (String.IsNullOrEmpty(mCurTakeOffDoc))
                    AnpPromptMng.WriteToDbDictionary("TAKEOFF-DOC", CurFile);
            }
            catch (System.Exception ex)
            {
                // If serializing or writing fails, the path is not recorded. Because the designer
                // gives BtnOK DialogResult.OK, a modal dialog still closes after this handler.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }
}
