/*
 * Edits a rail parameter object in a modal dialog. On load and again when shown, it fills both
 * style lists with the names of the available rail styles and selects the saved names where they
 * still exist. It also copies the positive saved heights and spacing into the numeric inputs. When
 * no style exists, every input and OK are disabled. The load and add style buttons run style
 * commands on the active document and then rebuild the lists. After the dialog closes,
 * getRailTagParam writes the on-screen values back and returns a copy.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using EvroTec.Core.BIM.Commands;
using EvroTec.Support.Manager;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Gui.Wizard
{
    public partial class PBRailAddModifyDialog : Form
    {
        /// <summary>
        /// The caller's object, kept by reference: SaveParamFromUI changes it in place, so the
        /// caller's instance also gets the edited values.
        /// </summary>
        private RailTagParams tagParam;

        public PBRailAddModifyDialog(RailTagParams inputParam)
        {
            InitializeComponent();
            tagParam = inputParam;
        }

        /// <summary>
        /// Writes the controls into tagParam, then returns a new object copying eight fields;
        /// BaseLayerName, CutAngle and PostOffset have no controls and come back unchanged.
        /// </summary>
        public RailTagParams getRailTagParam()
        {
            if (tagParam == null) return null;

            // If either list has no selection, nothing is written and the copy holds the input
            // values.
            SaveParamFromUI();

            return new RailTagParams
            {
                BaseLayerName = tagParam.BaseLayerName,
                CutAngle = tagParam.CutAngle,
                HandrailHeight = tagParam.HandrailHeight,
                HandrailStyle = tagParam.HandrailStyle,
                PostHeight = tagParam.PostHeight,
                PostOffset = tagParam.PostOffset,
                PostSpacing = tagParam.PostSpacing,
                PostStyle = tagParam.PostStyle
            };
        }


        /// <summary>
        /// Also runs after each style command; clearing the lists drops the user's unsaved picks,
        /// and the selections and numbers revert to tagParam.
        /// </summary>
        private void UpdateUI()
        {
            // Without an active document the lists and enabled states are left as they were.
            if (Application.DocumentManager.MdiActiveDocument == null) return;

            cmbPostStyle.Items.Clear();
            cmbHandrailStyle.Items.Clear();

            var styles = AnRailMngr.RailAvailableStyles();
            try
            {
                cmbHandrailStyle.Enabled = styles.Count > 0;
                cmbPostStyle.Enabled = styles.Count > 0;
                nmrHandrailHeight.Enabled = styles.Count > 0;
                nmrPostHeight.Enabled = styles.Count > 0;
                nmrPostSpacing.Enabled = styles.Count > 0;
                OKbutton.Enabled = styles.Count > 0;
                foreach (var style in styles)
                {
                    cmbPostStyle.Items.Add(style.Name);
                    cmbHandrailStyle.Items.Add(style.Name);
                }

                if (styles.Count > 0)
                {
                    if (cmbPostStyle.Items.Contains(tagParam.PostStyle))
                    {
                        cmbPostStyle.SelectedItem = tagParam.PostStyle;
                    }
                    else
                    {
                        cmbPostStyle.SelectedItem = styles.First().Name;
                    }

                    // When the saved handrail style is missing, the last style is picked; with a
                    // single style that is the same style as the post.
                    if (cmbHandrailStyle.Items.Contains(tagParam.HandrailStyle))
                        cmbHandrailStyle.SelectedItem = tagParam.HandrailStyle;
                    else
                        cmbHandrailStyle.SelectedItem = styles.Last().Name;
                }

                // Zero or negative saved values keep the control's current value (1.0 by default).
                // The inputs accept 0.1 to 10, so a value of 12 for PostHeight throws, the catch
                // below swallows it, and PostSpacing is then never applied.
                if (tagParam.HandrailHeight > 0) nmrHandrailHeight.Value = (decimal)tagParam.HandrailHeight;
                if (tagParam.PostHeight > 0) nmrPostHeight.Value = (decimal)tagParam.PostHeight;
                if (tagParam.PostSpacing > 0) nmrPostSpacing.Value = (decimal)tagParam.PostSpacing;
            }
            catch (Exception)
            {
                // ignore
            }
        }

        private void SaveParamFromUI()
        {
            if (tagParam == null) return;

            string selectedHandrail = cmbHandrailStyle.SelectedItem as string;
            string selectedPost = cmbPostStyle.SelectedItem as string;

            // Both names are required; otherwise no field is written at all, the numbers included.
            if (string.IsNullOrEmpty(selectedHandrail) || string.IsNullOrEmpty(selectedPost)) return;


            tagParam.HandrailStyle = selectedHandrail;
            tagParam.PostStyle = selectedPost;
            tagParam.PostHeight = (double)nmrPostHeight.Value;
            tagParam.HandrailHeight = (double)nmrHandrailHeight.Value;
            tagParam.PostSpacing = (double)nmrPostSpacing.Value;
        }

        protected override void OnShown(EventArgs e)
        {
            UpdateUI();
            base.OnShown(e);
        }

        private void PBRailAddModifyDialog_Load(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void OKbutton_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// UpdateUI runs even without a document, where it returns at once.
        /// </summary>
        private void pbBtnLoadStyle_Click(object sender, EventArgs e)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc != null)
            {
                RailStyleCommands.Execute_StyleLoad(doc);
            }

            UpdateUI();
        }

        private void pbBtnAddStyle_Click(object sender, EventArgs e)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc != null)
            {
                // The object returned for this form is disposed when the using block ends, after
                // the style definition command returns.
                using (EditorExtension.StartUserInteraction(doc.Editor, this))
                {
                    RailStyleCommands.Execute_StyleDefine(doc);
                }
            }

            UpdateUI();
        }

        private void nmrHandrailHeight_Enter(object sender, EventArgs e)
        {
            // Posting the select call lets the Enter event finish first, so the focus handling
            // that follows does not undo the selection of the whole text.
            BeginInvoke(new Action(() =>
            {
                nmrHandrailHeight.Select(0, nmrHandrailHeight.Text.Length);
            }));
        }

        private void nmrPostHeight_Enter(object sender, EventArgs e)
        {
            BeginInvoke(new Action(() =>
            {
                nmrPostHeight.Select(0, nmrPostHeight.Text.Length);
            }));
        }

        private void nmrPostSpacing_Enter(object sender, EventArgs e)
        {
            BeginInvoke(new Action(() =>
            {
                nmrPostSpacing.Select(0, nmrPostSpacing.Text.Length);
            }));
        }
    }
}
