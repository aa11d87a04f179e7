/*
 * A fixed-size window with one data grid anchored on all four sides, so the grid stretches with
 * the form; the constructor takes a take-off manager and builds the controls, and Dispose releases
 * the component container.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenriTra.Class.TakeOff;

namespace ZenriTra.Dialogs.TakeOff
{
    public class AnTakeOffExDlg : Form
    {
        private TakeOffMngr CurMngr;


        DataGridView dataGridView1;
        private System.ComponentModel.IContainer components;


        public AnTakeOffExDlg(TakeOffMngr cTakeOffMngr)
        {
            InitializeComponent();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.dataGridView1 = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new Point(45, 67);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new Size(715, 371);
            this.dataGridView1.TabIndex = 0;
            // 
            // AnTakeOffExDlg
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Controls.Add(this.dataGridView1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnTakeOffExDlg";
            this.Text = "Melbelix TakeOff";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

    }
}
