/*
 * Handles the editor's Format and Table menus and its right-click context menus. Format items
 * toggle display options, set text, highlight or page colours through one shared colour dialog,
 * and change list type, number format and nesting level on the selection. The table handlers come
 * in pairs: each popup handler looks up the table at the current position and enables only the
 * commands that table allows, and the matching click handlers then act on that same table.
 * Right-click handlers pick a context menu depending on whether an image, a text frame or plain
 * text was clicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;

using TXTextControl;

using DevExpress.Utils;

using DevExpress.XtraEditors;

namespace BeldaLio
{
    public partial class ANTextMainFrm : DevExpress.XtraBars.Ribbon.RibbonForm
    {

        #region Main menu

        private void mnuFormat_TextFrameMarkerLines_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Flips the visibility of text frame marker lines.
            m_cTextControl.TextFrameMarkerLines = !(m_cTextControl.TextFrameMarkerLines);
        }

        private void mnuFormat_DocumentTargetMarkers_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Flips the visibility of document target markers.
            m_cTextControl.DocumentTargetMarkers = !(m_cTextControl.DocumentTargetMarkers);
        }

        private void mnuFormat_TextColor_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The same ColorDialog1 is used for text, text background and page colour, so each
            // opens with the colour last chosen in any of them. Cancel leaves everything
            // unchanged.
            if (ColorDialog1.ShowDialog() == DialogResult.OK)
            {
                m_cTextControl.Selection.ForeColor = ColorDialog1.Color;
            }
        }

        private void mnuFormat_TextbackgroundColor_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (ColorDialog1.ShowDialog() == DialogResult.OK)
            {
                m_cTextControl.Selection.TextBackColor = ColorDialog1.Color;
            }

        }

        private void mnuFormat_DocumentBackgroundColor_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (ColorDialog1.ShowDialog() == DialogResult.OK)
            {
                // Sets the colour of the whole control, not of the selection.
                m_cTextControl.BackColor = ColorDialog1.Color;
            }
        }

        private void mnuFormat_BulletsAndNumbering_DropDownOpening(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
        }

        private void mnuFormat_BulletsAndNumbering_Attributes_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Opens the text control's own bullets-and-numbering dialog for the selection.
            m_cTextControl.ListFormatDialog();
        }

        /// <summary>
        /// Going one level deeper also indents by one hanging indent. For example, level 1 with a
        /// hanging indent of 360 and a left indent of 360 becomes level 2 with a left indent of
        /// 720.
        /// </summary>
        private void mnuFormat_BulletsAndNumbering_IncreaseLevel_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Selection.ListFormat.Level += 1;
            m_cTextControl.Selection.ListFormat.LeftIndent += 
                m_cTextControl.Selection.ListFormat.HangingIndent;
        }

        private void mnuFormat_BulletsAndNumbering_DecreaseLevel_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Level 1 is the floor: at level 1 nothing changes. Otherwise the level and indent
            // step back by the same amount the increase added.
            if (m_cTextControl.Selection.ListFormat.Level >= 2)
            {
                m_cTextControl.Selection.ListFormat.Level -= 1;
                m_cTextControl.Selection.ListFormat.LeftIndent -= 
                    m_cTextControl.Selection.ListFormat.HangingIndent;
            }
        }

        private void mnuFormat_BulletsAndNumbering_ArabicNumbers_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Each numbering command sets the list type to Numbered first, so it also converts a
            // bulleted or plain paragraph.
            m_cTextControl.Selection.ListFormat.Type = ListType.Numbered;
            m_cTextControl.Selection.ListFormat.NumberFormat = NumberFormat.ArabicNumbers;
        }

        private void mnuFormat_BulletsAndNumbering_CapitalLetters_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Selection.ListFormat.Type = ListType.Numbered;
            m_cTextControl.Selection.ListFormat.NumberFormat = NumberFormat.CapitalLetters;
        }

        private void mnuFormat_BulletsAndNumbering_Letters_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Selection.ListFormat.Type = ListType.Numbered;
            m_cTextControl.Selection.ListFormat.NumberFormat = NumberFormat.Letters;
        }

        private void mnuFormat_BulletsAndNumbering_RomanNumbers_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Selection.ListFormat.Type = ListType.Numbered;
            // The Roman item maps to CapitalRomanNumbers and the small Roman item to RomanNumbers.
            m_cTextControl.Selection.ListFormat.NumberFormat = NumberFormat.CapitalRomanNumbers;
        }

        private void mnuFormat_BulletsAndNumbering_SmallRomanNumbers_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Selection.ListFormat.Type = ListType.Numbered;
            m_cTextControl.Selection.ListFormat.NumberFormat = NumberFormat.RomanNumbers;
        }

        private void mnuFormat_BulletsAndNumbering_Bullets_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Only the type changes; any earlier number format is kept in the list settings.
            m_cTextControl.Selection.ListFormat.Type = ListType.Bulleted;
        }
        
        #endregion

        #region Tables

        /// <summary>
        /// Enables Table Properties only when the current position is in a table, and Split only
        /// when that table reports it can be split.
        /// </summary>
        private void LoadStatusTable()
        {
            Table tTable = null;

            tTable = m_cTextControl.Tables.GetItem();
            this.m_biTabProperties.Enabled = (tTable != null);

            if (tTable != null)
            {
                m_sbiTabSplit.Enabled = (tTable.CanSplit == true);
            }
            else
            {
                m_sbiTabSplit.Enabled = false;
            }
        }

        #endregion

        #region Insert mouseclick


        #region Table
        /// <summary>
        /// Insert Table depends only on Tables.CanAdd. Column and row inserts need a table at the
        /// current position and depend on that table's own CanAdd flags.
        /// </summary>
        private void m_sbiTabInsert_Popup(object sender, System.EventArgs e)
        {
            Table tTable = null;

            this.m_biTabInsTable.Enabled = m_cTextControl.Tables.CanAdd;

            tTable = m_cTextControl.Tables.GetItem();

            if (tTable != null)
            {
                m_biTabInsColLeft.Enabled = (tTable.Columns.CanAdd == true);
                m_biTabInsColRight.Enabled = (tTable.Columns.CanAdd == true);
                m_biTabInsRowAbove.Enabled = (tTable.Rows.CanAdd == true);
                m_biTabInsRowBelow.Enabled = (tTable.Rows.CanAdd == true);
            }
            else
            {
                m_biTabInsColLeft.Enabled = false;
                m_biTabInsColRight.Enabled = false;
                m_biTabInsRowAbove.Enabled = false;
                m_biTabInsRowBelow.Enabled = false;
            }
        }

        /// <summary>
        /// The dialog receives the text control through its tx field and runs modally, so it can
        /// create the table itself.
        /// </summary>
        private void m_biTabInsTable_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ANInsertTableDlg formInsertTable = new ANInsertTableDlg();
            formInsertTable.tx = m_cTextControl;
            formInsertTable.ShowDialog();
        }

        /// <summary>
        /// These handlers assume a table at the current position, which the popup handler checked
        /// when it enabled the item.
        /// </summary>
        private void m_biTabInsColLeft_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Tables.GetItem().Columns.Add(TableAddPosition.Before);
        }

        private void m_biTabInsColRight_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Tables.GetItem().Columns.Add(TableAddPosition.After);
        }

        private void mnuTable_Insert_RowAbove_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Adds exactly one row before or after the current row.
            m_cTextControl.Tables.GetItem().Rows.Add(TableAddPosition.Before, 1);
        }
        private void mnuTable_Insert_RowBelow_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Tables.GetItem().Rows.Add(TableAddPosition.After, 1);
        }
        #endregion

        #region Delete
        /// <summary>
        /// Delete Table is enabled from the columns' CanRemove flag, and delete column and delete
        /// row from their own flags. All three are disabled when no table is at the current
        /// position.
        /// </summary>
        private void mnuTable_Delete_Popup(object sender, EventArgs e)
        {
            Table tTable = null;

            tTable = m_cTextControl.Tables.GetItem();

            if (tTable != null)
            {
                m_biTabDelTable.Enabled = (tTable.Columns.CanRemove == true);
                m_biTabDelCol.Enabled = (tTable.Columns.CanRemove == true);
                m_biTabDelRow.Enabled = (tTable.Rows.CanRemove == true);
            }
            else
            {
                m_biTabDelTable.Enabled = false;
                m_biTabDelCol.Enabled = false;
                m_biTabDelRow.Enabled = false;
            }
        }


        private void mnuTable_Delete_Table_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Removes the table at the current position through the collection, without fetching
            // it first.
            m_cTextControl.Tables.Remove();
        }

        private void mnuTable_Delete_Column_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Tables.GetItem().Columns.Remove();
        }

        private void mnuTable_Delete_Rows_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Tables.GetItem().Rows.Remove();
        }
        #endregion

        #region Split
        private void mnuTable_Split_Above_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Splits the table above (Before) or below (After) the current row.
            m_cTextControl.Tables.GetItem().Split(TableAddPosition.Before);
        }

        private void mnuTable_Split_Below_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Tables.GetItem().Split(TableAddPosition.After);
        }
        #endregion

        #region Select
        /// <summary>
        /// The row and cell are looked up only inside a found table, so without a table all three
        /// select items end up disabled.
        /// </summary>
        private void mnuTable_Select_Popup(object sender, EventArgs e)
        {
            Table tTable = null;
            TableRow tRow = null;
            TableCell tCell = null;

            tTable = m_cTextControl.Tables.GetItem();

            if (tTable != null)
	        {
                tRow = tTable.Rows.GetItem();
                tCell = tTable.Cells.GetItem();
	        }

            m_biTabSelTable.Enabled = (tTable != null);
            m_biTabSelRow.Enabled = (tRow != null);
            m_biTabSelCell.Enabled = (tCell != null);
        }

        private void mnuTable_Select_Table_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Tables.GetItem().Select();
        }

        private void mnuTable_Select_Row_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Tables.GetItem().Rows.GetItem().Select();
        }

        private void mnuTable_Select_Cell_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Tables.GetItem().Cells.GetItem().Select();
        }
        #endregion

        private void mnuTable_GridLines_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Toggles the on-screen grid lines for all tables.
            m_cTextControl.Tables.GridLines = !(m_cTextControl.Tables.GridLines);
        }
        private void mnuTable_Properties_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.TableFormatDialog();
        }

        #endregion

        #region RIGHT MOUSE CLICK

        private void m_tcText_ImageRightClicked(object sender, ImageEventArgs e)
        {
            // Cursor.Position is in screen coordinates, which is what the popup expects.
            m_pmImages.ShowPopup(Cursor.Position);
        }

        /// <summary>
        /// The point is converted on every mouse-down, but the text menu opens only for the right
        /// button.
        /// </summary>
        private void m_tcText_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // e.X and e.Y are relative to the control that raised the event and are converted
            // to screen coordinates.
            Point mymouse = ((Control)sender).PointToScreen(new Point(e.X, e.Y));
            
            if (e.Button == MouseButtons.Right)
            {
                m_pmText.ShowPopup(mymouse);
            }
        }

        /// <summary>
        /// With no text frame at the current position the plain text menu is shown; otherwise the
        /// text-frame menu is.
        /// </summary>
        private void m_tcText_TextFrameRightClicked(object sender, TextFrameEventArgs e)
        {
            if (m_cTextControl.TextFrames.GetItem() == null)
            {
                m_pmText.ShowPopup(Cursor.Position);
            }
            else
            {
                m_pmTextFrames.ShowPopup(Cursor.Position);
            }
        }

        #endregion

    }
}
