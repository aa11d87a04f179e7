/*
 * Shows a read-only report that compares two lists of points matched by position. Each pair gets
 * one row with the source point's name, its X and Y, the X and Y differences and their planar
 * distance. Text boxes show an angle, a scale and two mean values passed in by the caller. The
 * constructor lays out the controls first and then fills all of them, so the dialog is complete as
 * soon as it is built. Its only button closes it with Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZenriTra.Properties;


namespace ZenriTra
{
    public class AnpPointsRotResultDlg : AnpBaseDlg
    {
        IContainer components;
        ListView m_lvReport;
        ColumnHeader columnHeader4;
        ColumnHeader columnHeader1;
        ColumnHeader columnHeader2;
        ColumnHeader columnHeader3;
        ColumnHeader columnHeader5;
        ColumnHeader columnHeader6;
        Label label1;
        TextBox m_txtAngolo;
        TextBox m_txtScartoMedio;
        Label label2;
        TextBox m_txtScala;
        Label label3;
        TextBox m_txtDislMedio;
        Label label4;
        Panel m_pnlValMedi;
        
        public AnpPointsRotResultDlg(List<AnpPoint> cPointsFromList, List<AnpPoint> cPointsToList,
            double dScartoMedio, double dAngolo, double dScala, double dDislivMedio)
        {
            this.InitializeComponent();

            double dDislivello = 0.0;
            // Pairs are matched by index, so cPointsToList must hold at least as many items as
            // cPointsFromList, or the indexer throws.
            for (int i = 0; i < cPointsFromList.Count; i++)
            {
                AnpPoint pFrom = cPointsFromList[i];
                AnpPoint pTo = cPointsToList[i];

                string csNumb = pFrom.Name;

                double dEst = pFrom.Point.X;
                double dNord = pFrom.Point.Y;

                // Differences are source minus target: a source at (10, 5) and a target at (7, 1)
                // give 3.000, 4.000 and a displacement of 5.000.
                double dVarX = dEst - pTo.Point.X;
                double dVarY = dNord - pTo.Point.Y;
                double dDisplacement = Math.Sqrt((dVarX * dVarX) + (dVarY * dVarY));

                ListViewItem lvItem = m_lvReport.Items.Add(csNumb);
                lvItem.SubItems.Add(dEst.ToString("f3"));
                lvItem.SubItems.Add(dNord.ToString("f3"));
                lvItem.SubItems.Add(dVarX.ToString("f3"));
                lvItem.SubItems.Add(dVarY.ToString("f3"));
                lvItem.SubItems.Add(dDisplacement.ToString("f3"));

                double dDisl = pFrom.Point.Z - pTo.Point.Z;
                dDislivello += dDisl;
            }
            m_txtAngolo.Text = dAngolo.ToString("f3");
            m_txtScartoMedio.Text = dScartoMedio.ToString("f3");
            // The scale is shown with eight decimals and the other values with three.
            m_txtScala.Text = dScala.ToString("f8");
            // Only the absolute value of dDislivMedio is shown, so its sign is not displayed.
            m_txtDislMedio.Text = Math.Abs(dDislivMedio).ToString("f3");

            // When both values are exactly zero, this hides the panel holding m_txtDislMedio,
            // m_txtScartoMedio and their labels.
            if (dDislivMedio == 0.0 && dScartoMedio == 0.0)
            {
                m_pnlValMedi.Visible = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPointsRotResultDlg));
            this.m_lvReport = new System.Windows.Forms.ListView();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtAngolo = new System.Windows.Forms.TextBox();
            this.m_txtScartoMedio = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_txtScala = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_txtDislMedio = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_pnlValMedi = new System.Windows.Forms.Panel();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.m_pnlValMedi.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_lvReport
            // 
            this.m_lvReport.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader5,
            this.columnHeader6});
            this.m_lvReport.FullRowSelect = true;
            this.m_lvReport.GridLines = true;
            resources.ApplyResources(this.m_lvReport, "m_lvReport");
            this.m_lvReport.MultiSelect = false;
            this.m_lvReport.Name = "m_lvReport";
            this.m_lvReport.UseCompatibleStateImageBehavior = false;
            this.m_lvReport.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // columnHeader6
            // 
            resources.ApplyResources(this.columnHeader6, "columnHeader6");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_txtAngolo
            // 
            resources.ApplyResources(this.m_txtAngolo, "m_txtAngolo");
            this.m_txtAngolo.Name = "m_txtAngolo";
            this.m_txtAngolo.ReadOnly = true;
            // 
            // m_txtScartoMedio
            // 
            resources.ApplyResources(this.m_txtScartoMedio, "m_txtScartoMedio");
            this.m_txtScartoMedio.Name = "m_txtScartoMedio";
            this.m_txtScartoMedio.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_txtScala
            // 
            resources.ApplyResources(this.m_txtScala, "m_txtScala");
            this.m_txtScala.Name = "m_txtScala";
            this.m_txtScala.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_txtDislMedio
            // 
            resources.ApplyResources(this.m_txtDislMedio, "m_txtDislMedio");
            this.m_txtDislMedio.Name = "m_txtDislMedio";
            this.m_txtDislMedio.ReadOnly = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_pnlValMedi
            // 
            this.m_pnlValMedi.Controls.Add(this.label4);
            this.m_pnlValMedi.Controls.Add(this.m_txtDislMedio);
            this.m_pnlValMedi.Controls.Add(this.label2);
            this.m_pnlValMedi.Controls.Add(this.m_txtScartoMedio);
            resources.ApplyResources(this.m_pnlValMedi, "m_pnlValMedi");
            this.m_pnlValMedi.Name = "m_pnlValMedi";
            // 
            // AnpPointsRotResultDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_pnlValMedi);
            this.Controls.Add(this.m_txtScala);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_txtAngolo);
            this.Controls.Add(this.label1);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_lvReport);
            this.Name = "AnpPointsRotResultDlg";
            this.m_pnlValMedi.ResumeLayout(false);
            this.m_pnlValMedi.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
