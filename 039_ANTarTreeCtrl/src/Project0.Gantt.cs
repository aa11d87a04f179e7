/*
 * Hosts one DevExpress Gantt chart that shows the work breakdown items of a WbsManager. After
 * construction, SetWbs must be called to map item fields and bind the data before anything is
 * shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AnTakeOffData;
using DevExpress.XtraGantt;
using DevExpress.XtraGantt.Options;

namespace ANTarTreeCtrl;

public class ANGanttModule : UserControl
{
    private IContainer components;

    private GanttControl GanttControl;

    public WbsManager PrjManager { get; set; }

    public ANGanttModule()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The field mappings are set before DataSource, so the hierarchy, bars, progress and links are
    /// read by these names when items bind; ExpandAll runs after binding so every row exists.
    /// </summary>
    public void SetWbs(WbsManager cPrj)
    {
        PrjManager = cPrj;
        GanttControl.TreeListMappings.KeyFieldName = "ID";
        GanttControl.TreeListMappings.ParentFieldName = "ParentID";
        GanttControl.ChartMappings.TextFieldName = "Resources";
        GanttControl.ChartMappings.InteractionTooltipTextFieldName = "Name";
        GanttControl.ChartMappings.StartDateFieldName = "StartTime";
        GanttControl.ChartMappings.FinishDateFieldName = "EndTime";
        GanttControl.ChartMappings.ProgressFieldName = "Progress";
        GanttControl.ChartMappings.PredecessorsFieldName = "PredecessorIDs";
        GanttControl.OptionsBehavior.ScheduleMode = ScheduleMode.Auto;
        GanttControl.DataSource = PrjManager.WbsItems;
        GanttControl.OptionsView.ShowBaselines = true;
        GanttControl.ExpandAll();
        // The column is hidden by position, so this depends on the order of the generated columns.
        GanttControl.Columns[7].Visible = false;
        GanttControl.OptionsBehavior.Editable = true;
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
        GanttControl = new GanttControl();
        ((ISupportInitialize)GanttControl).BeginInit();
        SuspendLayout();
        GanttControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        GanttControl.Location = new System.Drawing.Point(3, 38);
        GanttControl.Name = "GanttControl";
        GanttControl.Size = new System.Drawing.Size(461, 435);
        GanttControl.TabIndex = 0;
        AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(GanttControl);
        Name = "ANGanttModule";
        Size = new System.Drawing.Size(467, 476);
        ((ISupportInitialize)GanttControl).EndInit();
        ResumeLayout(false);
    }
}
