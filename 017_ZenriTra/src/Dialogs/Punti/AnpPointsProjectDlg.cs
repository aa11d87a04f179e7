/*
 * Presents a read-only report of projected points. The constructor stores the caller's list, then
 * InitGriglia builds four bound columns, binds the grid to that list and fills the max-delta box.
 * Nothing in the dialog edits the points; Ok and Cancel only set the DialogResult for the caller
 * to act on.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZenriTra.Properties;

namespace ZenriTra.Dialogs.Punti
{
    public class AnpPointsProjectDlg : Form
    {
        private IContainer components;

        private DataGridView m_dgPoints;

        private Button button1;

        private Button button2;

        private TextBox MaxDistInfo;

        private Label label1;

        /// <summary>
        /// This is the same list instance the caller passed in, not a copy, and the grid binds to
        /// it directly. It must not be null, because InitGriglia reads its Count.
        /// </summary>
        private List<AnpPoint> m_cPointsList;

        public AnpPointsProjectDlg(List<AnpPoint> cPoints)
        {
            InitializeComponent();
            m_cPointsList = cPoints;
            InitGriglia();
        }

        private void InitGriglia()
        {
            // With auto-generation off, only the four columns built below appear, and each pulls
            // its AnpPoint property through DataPropertyName. Clearing DataSource first drops any
            // earlier binding before the columns are replaced.
            m_dgPoints.AutoGenerateColumns = false;
            m_dgPoints.DataSource = null;
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn
            {
                DataPropertyName = "Name",
                Width = 60,
                ReadOnly = true
            };
            dataGridViewTextBoxColumn.HeaderText = AnpCustomResource.msgName;
            dataGridViewTextBoxColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn.DefaultCellStyle.ForeColor = Color.FromArgb(75, 75, 75);
            dataGridViewTextBoxColumn.DefaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            AnpNumEditDataGridViewColumn anpNumEditDataGridViewColumn = new AnpNumEditDataGridViewColumn
            {
                AllowNegative = true,
                DecimalLength = 3,
                DataPropertyName = "QuotaProj",
                Width = 85,
                ReadOnly = true
            };
            anpNumEditDataGridViewColumn.HeaderText = "H";
            anpNumEditDataGridViewColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            anpNumEditDataGridViewColumn.DefaultCellStyle.ForeColor = Color.FromArgb(75, 75, 75);
            anpNumEditDataGridViewColumn.DefaultCellStyle.Font = new Font("Microsoft Sans Serif", 7.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            AnpNumEditDataGridViewColumn anpNumEditDataGridViewColumn2 = new AnpNumEditDataGridViewColumn
            {
                AllowNegative = true,
                DecimalLength = 3,
                DataPropertyName = "DiffQuota",
                Width = 60,
                ReadOnly = true
            };
            anpNumEditDataGridViewColumn2.HeaderText = "Delta";
            anpNumEditDataGridViewColumn2.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            anpNumEditDataGridViewColumn2.DefaultCellStyle.ForeColor = Color.FromArgb(75, 75, 75);
            anpNumEditDataGridViewColumn2.DefaultCellStyle.Font = new Font("Microsoft Sans Serif", 7.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn
            {
                DataPropertyName = "Codice",
                Width = 60,
                ReadOnly = true
            };
            dataGridViewTextBoxColumn2.HeaderText = AnpCustomResource.Code;
            dataGridViewTextBoxColumn2.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewTextBoxColumn2.DefaultCellStyle.ForeColor = Color.Blue;
            dataGridViewTextBoxColumn2.DefaultCellStyle.Font = new Font("Microsoft Sans Serif", 7.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            // Columns are added in the display order name, Delta, H, code, which differs from the
            // order they are built in; AllowUserToOrderColumns still lets the user drag them
            // around.
            m_dgPoints.Columns.Clear();
            m_dgPoints.Columns.Add(dataGridViewTextBoxColumn);
            m_dgPoints.Columns.Add(anpNumEditDataGridViewColumn2);
            m_dgPoints.Columns.Add(anpNumEditDataGridViewColumn);
            m_dgPoints.Columns.Add(dataGridViewTextBoxColumn2);
            // This check is needed because Enumerable.Max throws on an empty sequence; with no
            // points the grid stays unbound and the max box stays blank.
            if (m_cPointsList.Count > 0)
            {
                m_dgPoints.DataSource = m_cPointsList;
                // Takes the largest signed delta, not the largest magnitude: deltas of -0.500 and
                // 0.200 give 0.200. The N3 format shows three decimals with the culture's group
                // separator, so 1234.5 reads 1,234.500 under an English culture.
                double num = m_cPointsList.Max((AnpPoint o) => o.DiffQuota);
                MaxDistInfo.Text = $"{num:N3}";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            m_dgPoints = new DataGridView();
            button1 = new Button();
            button2 = new Button();
            MaxDistInfo = new TextBox();
            label1 = new Label();
            ((ISupportInitialize)m_dgPoints).BeginInit();
            SuspendLayout();
            m_dgPoints.AllowUserToOrderColumns = true;
            m_dgPoints.BackgroundColor = Color.WhiteSmoke;
            m_dgPoints.BorderStyle = BorderStyle.Fixed3D;
            m_dgPoints.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle.BackColor = SystemColors.Control;
            dataGridViewCellStyle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle.WrapMode = DataGridViewTriState.True;
            m_dgPoints.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
            m_dgPoints.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_dgPoints.GridColor = Color.Gainsboro;
            m_dgPoints.Location = new Point(12, 12);
            m_dgPoints.Name = "m_dgPoints";
            m_dgPoints.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            m_dgPoints.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dataGridViewCellStyle3.ForeColor = Color.DimGray;
            m_dgPoints.RowsDefaultCellStyle = dataGridViewCellStyle3;
            m_dgPoints.RowTemplate.Resizable = DataGridViewTriState.False;
            m_dgPoints.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_dgPoints.Size = new Size(534, 265);
            m_dgPoints.TabIndex = 245;
            button1.DialogResult = DialogResult.OK;
            button1.Location = new Point(368, 330);
            button1.Name = "button1";
            button1.Size = new Size(75, 23);
            button1.TabIndex = 246;
            button1.Text = "Ok";
            button1.UseVisualStyleBackColor = true;
            button2.DialogResult = DialogResult.Cancel;
            button2.Location = new Point(471, 330);
            button2.Name = "button2";
            button2.Size = new Size(75, 23);
            button2.TabIndex = 247;
            button2.Text = "Cancel";
            button2.UseVisualStyleBackColor = true;
            MaxDistInfo.Location = new Point(86, 286);
            MaxDistInfo.Name = "MaxDistInfo";
            MaxDistInfo.Size = new Size(73, 20);
            MaxDistInfo.TabIndex = 248;
            label1.AutoSize = true;
            label1.Location = new Point(27, 289);
            label1.Name = "label1";
            label1.Size = new Size(58, 13);
            label1.TabIndex = 249;
            label1.Text = "Max Delta:";
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(560, 365);
            Controls.Add(label1);
            Controls.Add(MaxDistInfo);
            Controls.Add(button2);
            Controls.Add(button1);
            Controls.Add(m_dgPoints);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AnpPointsProjectDlg";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Analist - Projection Report";
            ((ISupportInitialize)m_dgPoints).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
