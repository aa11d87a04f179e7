/*
 * Asks for the name of a copy of an existing wall style, prefilled with a suggestion. On OK it
 * rejects an empty name, or one already among StyleManager's names, by writing a hint into
 * LblSuggest and keeping the dialog open. Otherwise it registers a new WallStyle carrying the
 * source's thickness, priority and colour values, and sets WallCurrentStyle's style name to the
 * new name. Both OK buttons share one handler, and both Cancel buttons share another.
 */
using EvroTec.Core.Commands;
using EvroTec.Core.Styles;
using EvroTec.Support.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EvroTec.Gui.Wizard
{
    public partial class PBWallStyleDuplicateDialog : Form
    {
        /// <summary>
        /// Holds the suggestion until OK accepts a name, then holds the accepted name.
        /// </summary>
        private string newWallStyleName { get; set; } = string.Empty;
        private WallStyle? onDuplicateWallStyle = null;

        public PBWallStyleDuplicateDialog(string newSuggestName, WallStyle duplicateStyle)
        {
            InitializeComponent();
            newWallStyleName = newSuggestName;
            onDuplicateWallStyle = duplicateStyle;
            PopulateItems();
        }
        private void PBDuplicateWallStyleCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.Cancel ;
        }

        private void PBDuplicateWallStyleOK_Click(object sender, EventArgs e)
        {
            // With no source style there is nothing to copy, so OK acts like Cancel.
            if (onDuplicateWallStyle == null)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }

            // Only a fully empty string is rejected; a name made of spaces passes.
            if (PBLblNameWallStyleDplNameValue.Text == string.Empty)
            {
                LblSuggest.Text = EvroTec.Properties.Resource.hintSuggest + " " + EvroTec.Properties.Resource.hintNoEmptyNameString;
                return;
            }
            if (isNewNameAlreadyExhist(PBLblNameWallStyleDplNameValue.Text))
            {
                LblSuggest.Text = EvroTec.Properties.Resource.hintSuggest + " " + EvroTec.Properties.Resource.hintNameStringAlreadyExhist;
                return;
            }
            LblSuggest.Text = string.Empty;
            newWallStyleName = PBLblNameWallStyleDplNameValue.Text;
            // Only the name differs from the source; the other four values are copied from it.
            AnStyleMngr.AddStyle(new WallStyle(newWallStyleName,
            onDuplicateWallStyle.Thickness,
            onDuplicateWallStyle.Priority,
            onDuplicateWallStyle.ColorIndex,
            onDuplicateWallStyle.DxfColor));
            WallCurrentStyle.StyleName = newWallStyleName;
            DialogResult = DialogResult.OK;
        }

        private bool isNewNameAlreadyExhist(string newName)
        {
            List<string> styleNames = StyleManager.GetStyleNames();
            // A null list counts as no clash.
            if (styleNames == null)
                return false;
            // List.Contains compares ordinally, so with "Wall" present, "wall" is not a clash.
            return styleNames.Contains(newName);
        }

        void PopulateItems()
        {
            PBLblNameWallStyleDplNameValue.Text = newWallStyleName;
        }

        private void PBLblNameWallStyleDplNameValue_Enter(object sender, EventArgs e)
        {
            // Same deferred select-all as the height box uses, so the whole suggestion is replaced
            // by typing.
            this.BeginInvoke(() => PBLblNameWallStyleDplNameValue.Select(0, this.PBLblNameWallStyleDplNameValue.Text.Length));
        }
    }
}
