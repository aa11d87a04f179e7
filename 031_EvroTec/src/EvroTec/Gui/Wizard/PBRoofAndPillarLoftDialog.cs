/*
 * Collects the settings for lofting a roof or pillar from closed section curves picked in the
 * active AutoCAD drawing. The constructor fills the loft-type and frame-type combos, selects their
 * defaults and seeds the thickness box from a new parameter object. Adding a section hides the
 * dialog, prompts for a curve, checks its layer, closedness and uniqueness, then asks for an
 * offset in a second dialog and appends the pair to the parameter object before the list view is
 * rebuilt. The OK click copies thickness, shell flag and loft type into the same object, which the
 * caller reads through GetOutputParam.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using enmAllCommands = EvroTec.Core.BIM.Commands.PillarLoftCommand.TypeLoftPillarOrRoof;

namespace EvroTec.Gui.Wizard
{
    public class PBRoofAndPillarLoftDialog : Form
    {
        //----------------------Variabili-------------------
        Support.ParameterClass.ParamRoofAndPillarFromSection paramOutputResut;

        //-------------------------------------------------

        /// <summary>
        /// costruttore dialogo per tetto
        /// </summary>
        /// <param name="typOfEntity"></param>
        public PBRoofAndPillarLoftDialog(enmAllCommands typOfEntity)
        {
            InitializeComponent();

            // Must exist before the thickness default is read below and before any handler runs,
            // since every handler reads or writes it.
            paramOutputResut = new Support.ParameterClass.ParamRoofAndPillarFromSection();

            //------------Riempio combo Tipo di loft e seleziono ruled-----------------
            pbCmbLoftType.Items.Add(Properties.Resource.prmLoftTypeSmooth);
            pbCmbLoftType.Items.Add(Properties.Resource.prmLoftTypeRuled);
            // Ruled is preselected by assigning the same resource string that was added, and the
            // OK click later compares against that string to choose the loft type.
            pbCmbLoftType.SelectedItem = Properties.Resource.prmLoftTypeRuled;

            //------------Riempio combo Tipo di frame e seleziono fill-----------------
            pbCmbFrameType.Items.Add(Properties.Resource.prmFrameTypeFill);
            pbCmbFrameType.Items.Add(Properties.Resource.prmFrameTypeShell);
            pbCmbFrameType.SelectedItem = Properties.Resource.prmFrameTypeFill;
            
            //------------Mando in default lo spessore della frame---------------
            pbNmrFrameThickness.Value = (decimal)paramOutputResut.prmShellThickness;
        }

        public Support.ParameterClass.ParamRoofAndPillarFromSection GetOutputParam()
        {
            // Returns the live reference; until OK is clicked, thickness, shell flag and loft type
            // still hold the object's defaults.
            return paramOutputResut;
        }

        /// <summary>
        /// Rebuilds the list from scratch on every call, so the rows always mirror prmEntities in
        /// order.
        /// </summary>
        private void UpdateUI()
        {
            //--------------- pulisce il contenuto-------------------------
            pbListViewSections.Items.Clear();
        
            for (int i = 0; i < paramOutputResut.prmEntities.Count; i++)
            {
                var (itemName, itemOffset) = paramOutputResut.prmEntities[i];
                // First column is the zero-based position, not a name; with offsets 0 and 3.5 the
                // rows read "0 | 0" and "1 | 3.5".
                ListViewItem item = new ListViewItem(i.ToString());
                item.SubItems.Add(itemOffset.ToString());
                //=============== aggiunge lista degli elementi----------
                pbListViewSections.Items.Add(item);
            }
        }

        #region ---------------------------Click OK----------------------
        /// <summary>
        /// Click sul tasto di OK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKbutton_Click(object? sender, EventArgs e)
        {
            //-----------------------Leggo spessore shell - frame---------------------
            paramOutputResut.prmShellThickness = (double)pbNmrFrameThickness.Value;
           
            //-----------------------Leggo se lo shell è attivo ---------------------
            paramOutputResut.prmShellEnabled = Equals(pbCmbFrameType.SelectedItem, Properties.Resource.prmFrameTypeShell);

            //-----------------------Leggo il tipo di loft (smooth/ruled)-------------
            paramOutputResut.prmLoftType = Equals(pbCmbLoftType.SelectedItem, Properties.Resource.prmLoftTypeRuled)
                ? EvroTec.Core.BIM.Model.LoftType.Ruled
                : EvroTec.Core.BIM.Model.LoftType.Smooth;
        }
        #endregion ---------------------------Click OK----------------------

        #region -------------------------Aggiunta sezioni-------------------------
        /// <summary>
        /// Button and link label both lead to the same picking routine.
        /// </summary>
        private void PBAddLevelButton_Click(object? sender, EventArgs e)
        {
            AddSection();
        }

        private void pbLnkLabelAddSection_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            AddSection();
        }

        /// <summary>
        /// Seleziono curva chiusa come sezione del tetto o del pilastro
        /// </summary>
        private void AddSection()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            // StartUserInteraction hides this modal form so the user can pick in the drawing;
            // disposing the returned object brings it back.
            using (var oldCmd = ed.StartUserInteraction(this))
            {
                //============================== Layer richiesto: il layer corrente 
                string requiredLayer;
                // Short read-only transaction used only to turn the current layer id into its
                // name, which every picked curve must match.
                using (var t = db.TransactionManager.StartTransaction())
                {
                    requiredLayer = ((Autodesk.AutoCAD.DatabaseServices.LayerTableRecord)t
                        .GetObject(db.Clayer, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)).Name;
                    t.Commit();
                }
                // Level data is loaded for the database before the current layer is looked up in
                // it.
                EvroTec.Core.BIM.Model.LevelManager.EnsureLoaded(db);
                EvroTec.Core.BIM.Model.LevelManager.Get(requiredLayer);

                //------------------------ Chiedi la curva ----------------------
                var opt = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions(
                    $"\n  Seleziona sezione {paramOutputResut.prmEntities.Count}: ");
                // AutoCAD requires the reject message to be set before any allowed class is added;
                // false means subclasses of these four types are also accepted.
                opt.SetRejectMessage("\n  Deve essere una curva chiusa.");
                opt.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), false);
                opt.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Circle), false);
                opt.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Ellipse), false);
                opt.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Spline), false);

                var res = ed.GetEntity(opt);
                // Escape or any other non-OK status leaves the list untouched and skips the
                // UpdateUI call below.
                if (res.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    return;

                var selId = res.ObjectId;

                //------------------------ Validazione:layer + unicità ---------
                using (var t = db.TransactionManager.StartTransaction())
                {
                    var ent = t.GetObject(selId,
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)
                        as Autodesk.AutoCAD.DatabaseServices.Entity;

                    // Layer names are compared case-insensitively; each rejection commits the
                    // read-only transaction and returns without adding anything.
                    if (!ent.Layer.Equals(requiredLayer, StringComparison.OrdinalIgnoreCase))
                    {
                        ed.WriteMessage($"\n  ✗ La curva è su layer \"{ent.Layer}\""
                            + $" — deve essere su \"{requiredLayer}\". Ignorata.");
                        t.Commit();
                        return;
                    }

                    // All four allowed types derive from Curve, so an open polyline, spline or
                    // ellipse arc is refused here.
                    if (ent is Autodesk.AutoCAD.DatabaseServices.Curve curve && !curve.Closed)
                    {
                        ed.WriteMessage("\n  ✗ La curva non è chiusa. Ignorata.");
                        t.Commit();
                        return;
                    }

                    // Duplicates are detected by ObjectId, so the same curve cannot appear twice
                    // even with different offsets.
                    if (paramOutputResut.prmEntities.Any(s => s.Item1 == selId))
                    {
                        ed.WriteMessage("\n  ✗ Curva già selezionata. Ignorata.");
                        t.Commit();
                        return;
                    }
                    t.Commit();
                }

                // Cancelling the offset dialog discards the pick entirely.
                var dlg = new PBAddCurveRoofAndPillarLoft();
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;

                // Appended at the end, so its index equals the number shown in the prompt; with
                // two sections present the prompt says 2 and the new row is index 2.
                paramOutputResut.prmEntities.Add((selId, dlg.GetOffset()));
            }
            UpdateUI();
        }
        #endregion -------------------------Aggiunta sezioni-------------------------

        #region ---------------Modifica del valore dell'offset-------------------

        private void pbListViewSections_ItemSelectionChanged(object? sender, ListViewItemSelectionChangedEventArgs e)
        {

        }
        
        private void pbNmrFrameThickness_Enter(object? sender, EventArgs e)
        {
            // Selection is posted with BeginInvoke so it runs after the control's own focus
            // handling, which would otherwise reset the caret and drop the selection.
            BeginInvoke(new Action(() =>
               pbNmrFrameThickness.Select(0, pbNmrFrameThickness.Text.Length)));
        }
        #endregion ---------------Modifica del valore dell'offset-------------------

        #region ---------------------------Designer----------------------

        private System.ComponentModel.IContainer components;
        private Button OKbutton;
        private Button CancelButton;
        private Button pbAddLevelButton;
        private GroupBox grpBxSections;
        /// <summary>
        /// Two columns, position and offset, filled only by UpdateUI.
        /// </summary>
        private ListView pbListViewSections;
        private ColumnHeader ColumnNumber;
        private ColumnHeader ColumsOffset;
        private Button pbBtnModifyOffset;
        private GroupBox grpLoft;
        private Label pbLblLoftType;
        private ComboBox pbCmbLoftType;
        private GroupBox grpFrame;
        private ComboBox pbCmbFrameType;
        private Label pbLblFrameType;
        private NumericUpDown pbNmrFrameThickness;
        private Label pbLblFrameThickness;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK and Cancel carry DialogResult values, so either one closes the form; OKbutton_Click
        /// runs before it closes. The thickness box steps by 0.01 (mantissa 1, scale 2) with two
        /// decimals.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBRoofAndPillarLoftDialog));
            OKbutton = new Button();
            CancelButton = new Button();
            pbAddLevelButton = new Button();
            grpBxSections = new GroupBox();
            pbBtnModifyOffset = new Button();
            pbListViewSections = new ListView();
            ColumnNumber = new ColumnHeader();
            ColumsOffset = new ColumnHeader();
            grpLoft = new GroupBox();
            pbCmbLoftType = new ComboBox();
            pbLblLoftType = new Label();
            grpFrame = new GroupBox();
            pbNmrFrameThickness = new NumericUpDown();
            pbLblFrameThickness = new Label();
            pbCmbFrameType = new ComboBox();
            pbLblFrameType = new Label();
            grpBxSections.SuspendLayout();
            grpLoft.SuspendLayout();
            grpFrame.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pbNmrFrameThickness).BeginInit();
            SuspendLayout();
            // 
            // OKbutton
            // 
            OKbutton.DialogResult = DialogResult.OK;
            resources.ApplyResources(OKbutton, "OKbutton");
            OKbutton.Name = "OKbutton";
            OKbutton.UseVisualStyleBackColor = true;
            OKbutton.Click += OKbutton_Click;
            // 
            // CancelButton
            // 
            CancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(CancelButton, "CancelButton");
            CancelButton.Name = "CancelButton";
            CancelButton.UseVisualStyleBackColor = true;
            // 
            // pbAddLevelButton
            // 
            pbAddLevelButton.BackColor = Color.FromArgb(0, 192, 192);
            resources.ApplyResources(pbAddLevelButton, "pbAddLevelButton");
            pbAddLevelButton.ForeColor = Color.White;
            pbAddLevelButton.Name = "pbAddLevelButton";
            pbAddLevelButton.UseVisualStyleBackColor = false;
            pbAddLevelButton.Click += PBAddLevelButton_Click;
            // 
            // grpBxSections
            // 
            grpBxSections.Controls.Add(pbBtnModifyOffset);
            grpBxSections.Controls.Add(pbListViewSections);
            grpBxSections.Controls.Add(pbAddLevelButton);
            resources.ApplyResources(grpBxSections, "grpBxSections");
            grpBxSections.Name = "grpBxSections";
            grpBxSections.TabStop = false;
            // 
            // pbBtnModifyOffset
            // 
            pbBtnModifyOffset.BackColor = Color.FromArgb(0, 192, 192);
            resources.ApplyResources(pbBtnModifyOffset, "pbBtnModifyOffset");
            pbBtnModifyOffset.ForeColor = Color.White;
            pbBtnModifyOffset.Name = "pbBtnModifyOffset";
            pbBtnModifyOffset.UseVisualStyleBackColor = false;
            // 
            // pbListViewSections
            // 
            pbListViewSections.BorderStyle = BorderStyle.None;
            pbListViewSections.Columns.AddRange(new ColumnHeader[] { ColumnNumber, ColumsOffset });
            resources.ApplyResources(pbListViewSections, "pbListViewSections");
            pbListViewSections.FullRowSelect = true;
            pbListViewSections.GridLines = true;
            pbListViewSections.Name = "pbListViewSections";
            pbListViewSections.UseCompatibleStateImageBehavior = false;
            pbListViewSections.View = View.Details;
            pbListViewSections.ItemSelectionChanged += pbListViewSections_ItemSelectionChanged;
            // 
            // ColumnNumber
            // 
            resources.ApplyResources(ColumnNumber, "ColumnNumber");
            // 
            // ColumsOffset
            // 
            resources.ApplyResources(ColumsOffset, "ColumsOffset");
            // 
            // grpLoft
            // 
            grpLoft.Controls.Add(pbCmbLoftType);
            grpLoft.Controls.Add(pbLblLoftType);
            resources.ApplyResources(grpLoft, "grpLoft");
            grpLoft.Name = "grpLoft";
            grpLoft.TabStop = false;
            // 
            // pbCmbLoftType
            // 
            pbCmbLoftType.DropDownStyle = ComboBoxStyle.DropDownList;
            pbCmbLoftType.FormattingEnabled = true;
            resources.ApplyResources(pbCmbLoftType, "pbCmbLoftType");
            pbCmbLoftType.Name = "pbCmbLoftType";
            // 
            // pbLblLoftType
            // 
            resources.ApplyResources(pbLblLoftType, "pbLblLoftType");
            pbLblLoftType.Name = "pbLblLoftType";
            // 
            // grpFrame
            // 
            grpFrame.Controls.Add(pbNmrFrameThickness);
            grpFrame.Controls.Add(pbLblFrameThickness);
            grpFrame.Controls.Add(pbCmbFrameType);
            grpFrame.Controls.Add(pbLblFrameType);
            resources.ApplyResources(grpFrame, "grpFrame");
            grpFrame.Name = "grpFrame";
            grpFrame.TabStop = false;
            // 
            // pbNmrFrameThickness
            // 
            pbNmrFrameThickness.DecimalPlaces = 2;
            pbNmrFrameThickness.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            resources.ApplyResources(pbNmrFrameThickness, "pbNmrFrameThickness");
            pbNmrFrameThickness.Name = "pbNmrFrameThickness";
            pbNmrFrameThickness.Enter += pbNmrFrameThickness_Enter;
            // 
            // pbLblFrameThickness
            // 
            resources.ApplyResources(pbLblFrameThickness, "pbLblFrameThickness");
            pbLblFrameThickness.Name = "pbLblFrameThickness";
            // 
            // pbCmbFrameType
            // 
            pbCmbFrameType.DropDownStyle = ComboBoxStyle.DropDownList;
            pbCmbFrameType.FormattingEnabled = true;
            resources.ApplyResources(pbCmbFrameType, "pbCmbFrameType");
            pbCmbFrameType.Name = "pbCmbFrameType";
            // 
            // pbLblFrameType
            // 
            resources.ApplyResources(pbLblFrameType, "pbLblFrameType");
            pbLblFrameType.Name = "pbLblFrameType";
            // 
            // PBRoofAndPillarLoftDialog
            // 
            AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            Controls.Add(grpFrame);
            Controls.Add(grpLoft);
            Controls.Add(grpBxSections);
            Controls.Add(CancelButton);
            Controls.Add(OKbutton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PBRoofAndPillarLoftDialog";
            grpBxSections.ResumeLayout(false);
            grpLoft.ResumeLayout(false);
            grpLoft.PerformLayout();
            grpFrame.ResumeLayout(false);
            grpFrame.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pbNmrFrameThickness).EndInit();
            ResumeLayout(false);
        }

        #endregion ---------------------------Designer----------------------
    }
}
