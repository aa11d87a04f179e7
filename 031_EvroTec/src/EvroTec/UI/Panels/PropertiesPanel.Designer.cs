namespace EvroTec.UI.Panels
{
    partial class PropertiesPanel
    {
        private System.Windows.Forms.Label lbl;

        private void InitializeComponent()
        {
            this.lbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbl
            // 
            this.lbl.Location = new System.Drawing.Point(0, 0);
            this.lbl.Name = "lbl";
            this.lbl.Size = new System.Drawing.Size(100, 23);
            this.lbl.TabIndex = 0;
            // 
            // PropertiesPanel
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.lbl);
            this.MaximumSize = new System.Drawing.Size(350, 686);
            this.MinimumSize = new System.Drawing.Size(250, 686);
            this.Name = "PropertiesPanel";
            this.Size = new System.Drawing.Size(350, 686);
            this.ResumeLayout(false);
        }
    }
}
