// Stand-in for DevExpress.XtraTreeList (TreeList, TreeListNode, TreeListColumn, selection and focus events) and
// DevExpress.XtraGantt (GanttControl with its field mappings): the members 039_ANTarTreeCtrl calls. The tree is
// built from a flat data source by key and parent fields and shown in a Windows Forms TreeView.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>One record of the source, placed under the record whose key is its parent value.</summary>
    public class TreeListNode
    {
        internal TreeListNode(object record, int id) { Record = record; Id = id; }
        internal object Record;
        public int Id { get; }
        public TreeListNode ParentNode { get; internal set; }
        public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();
        public bool Expanded { get; set; }
        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class OptionsColumn { public bool AllowEdit { get; set; } = true; }

    public class TreeListColumn
    {
        internal TreeList Tree;
        internal PropertyDescriptor Property;
        public string FieldName { get; internal set; }
        public string Caption { get; set; }
        public int AbsoluteIndex { get; internal set; }
        public int Width { get; set; } = 75;
        public RepositoryItem ColumnEdit { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        private bool visible = true;
        public bool Visible { get => visible; set { visible = value; Tree?.Redraw(); } }
    }

    public class TreeListColumnCollection : List<TreeListColumn>
    {
        public TreeListColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
    }
}

namespace DevExpress.XtraTreeList.StyleFormatConditions
{
    /// <summary>A rule that colours nodes whose field meets the condition (kept; the stand-in draws none).</summary>
    public class TreeListFormatRule { public TreeListColumn Column { get; set; } }
}

namespace DevExpress.XtraTreeList
{
    public class FocusedNodeChangedEventArgs : EventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) { OldNode = oldNode; Node = node; }
        public TreeListNode OldNode { get; }
        public TreeListNode Node { get; }
    }
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class TreeListMultiSelection : List<TreeListNode> { }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool PopulateServiceColumns { get; set; }
    }

    /// <summary>The records of the data source as a tree: KeyFieldName names each record, ParentFieldName its parent.</summary>
    public class TreeList : UserControl, ISupportInitialize
    {
        private readonly TreeView view = new TreeView();
        private readonly List<TreeListNode> all = new List<TreeListNode>();
        private object dataSource;
        private TreeListNode focused;
        private int updating;
        private bool syncing;

        public TreeList()
        {
            view.Dock = DockStyle.Fill;
            view.HideSelection = false;
            view.AfterSelect += (s, e) => { if (!syncing) FocusedNode = e.Node?.Tag as TreeListNode; };
            view.NodeMouseClick += (s, e) => { view.SelectedNode = e.Node; OnClick(e); };
            Controls.Add(view);
        }

        public string KeyFieldName { get; set; } = "ID";
        public string ParentFieldName { get; set; } = "ParentID";
        public int MinWidth { get; set; }
        public int TreeLevelWidth { get; set; }
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();
        public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();
        public TreeListColumn FocusedColumn { get; set; }
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;

        public object DataSource
        {
            get => dataSource;
            set { dataSource = value; RefreshDataSource(); }
        }

        /// <summary>The focused node alone (the stand-in selects one node at a time).</summary>
        public TreeListMultiSelection Selection
        {
            get { var s = new TreeListMultiSelection(); if (focused != null) s.Add(focused); return s; }
        }

        public TreeListNode FocusedNode
        {
            get => focused;
            set
            {
                if (ReferenceEquals(value, focused)) return;
                TreeListNode old = focused;
                focused = value;
                SyncSelection();
                FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, value));
            }
        }

        public object GetDataRecordByNode(TreeListNode node) => node?.Record;

        public TreeListNode FindNodeByKeyID(object keyID) => FindNodeByFieldValue(KeyFieldName, keyID);

        public TreeListNode FindNodeByFieldValue(string fieldName, object cellValue)
        {
            foreach (TreeListNode n in all)
            {
                PropertyDescriptor p = TypeDescriptor.GetProperties(n.Record)[fieldName];
                if (p != null && Equals(p.GetValue(n.Record), cellValue)) return n;
            }
            return null;
        }

        /// <summary>Builds the nodes again from the data source; a record whose parent value names no record is a root.</summary>
        public void RefreshDataSource()
        {
            object focusedRecord = focused?.Record;
            all.Clear();
            Nodes.Clear();
            List<object> rows = DataSourceReader.Rows(dataSource);
            PropertyDescriptorCollection fields = DataSourceReader.Fields(dataSource);
            var shown = fields.Cast<PropertyDescriptor>().Where(p => OptionsBehavior.PopulateServiceColumns || (p.Name != KeyFieldName && p.Name != ParentFieldName)).ToList();
            if (!Columns.Select(c => c.FieldName).SequenceEqual(shown.Select(p => p.Name)))
            {
                Columns.Clear();
                for (int i = 0; i < shown.Count; i++)
                    Columns.Add(new TreeListColumn { Tree = this, Property = shown[i], FieldName = shown[i].Name, Caption = shown[i].DisplayName, AbsoluteIndex = i });
                FocusedColumn = Columns.FirstOrDefault();
            }
            PropertyDescriptor key = fields[KeyFieldName], parent = fields[ParentFieldName];
            var byKey = new Dictionary<object, TreeListNode>();
            for (int i = 0; i < rows.Count; i++)
            {
                var n = new TreeListNode(rows[i], i);
                all.Add(n);
                object k = key?.GetValue(rows[i]);
                if (k != null && !byKey.ContainsKey(k)) byKey[k] = n;
            }
            foreach (TreeListNode n in all)
            {
                object pv = parent?.GetValue(n.Record);
                if (pv != null && byKey.TryGetValue(pv, out TreeListNode p) && !ReferenceEquals(p, n) && !IsBelow(p, n)) { n.ParentNode = p; p.Nodes.Add(n); }
                else Nodes.Add(n);
            }
            focused = focusedRecord == null ? null : all.FirstOrDefault(n => ReferenceEquals(n.Record, focusedRecord));
            Redraw();
        }

        private static bool IsBelow(TreeListNode node, TreeListNode ancestor)
        {
            for (TreeListNode p = node.ParentNode; p != null; p = p.ParentNode) if (ReferenceEquals(p, ancestor)) return true;
            return false;
        }

        public void ExpandAll() { foreach (TreeListNode n in all) n.Expanded = true; Redraw(); }
        public void MakeNodeVisible(TreeListNode node) { for (TreeListNode p = node?.ParentNode; p != null; p = p.ParentNode) p.Expanded = true; Redraw(); }
        public void BeginUpdate() => updating++;
        public void EndUpdate() { if (updating > 0) updating--; Redraw(); }
        public void ShowEditor() { }
        public void CloseEditor() { }
        public void PostEditor() { }
        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>The text of a node: the values of its visible columns.</summary>
        public string GetNodeText(TreeListNode node) =>
            string.Join("  ", Columns.Where(c => c.Visible).Select(c => Convert.ToString(c.Property.GetValue(node.Record))).Where(s => !string.IsNullOrEmpty(s)));

        internal void Redraw()
        {
            if (updating > 0) return;
            syncing = true;
            try
            {
                view.BeginUpdate();
                view.Nodes.Clear();
                foreach (TreeListNode n in Nodes) view.Nodes.Add(Make(n));
                view.EndUpdate();
            }
            finally { syncing = false; }
            SyncSelection();
        }

        private TreeNode Make(TreeListNode n)
        {
            var t = new TreeNode(GetNodeText(n)) { Tag = n };
            foreach (TreeListNode c in n.Nodes) t.Nodes.Add(Make(c));
            if (n.Expanded) t.Expand();
            return t;
        }

        private void SyncSelection()
        {
            syncing = true;
            try { view.SelectedNode = Find(view.Nodes, focused); }
            finally { syncing = false; }
        }

        private static TreeNode Find(TreeNodeCollection nodes, TreeListNode n)
        {
            if (n == null) return null;
            foreach (TreeNode t in nodes)
            {
                if (ReferenceEquals(t.Tag, n)) return t;
                TreeNode f = Find(t.Nodes, n);
                if (f != null) return f;
            }
            return null;
        }
    }
}

namespace DevExpress.XtraGantt.Options
{
    public enum ScheduleMode { Auto, Manual }
}

namespace DevExpress.XtraGantt
{
    using DevExpress.XtraGantt.Options;
    using DevExpress.XtraTreeList;

    public class GanttTreeListMappings
    {
        internal GanttControl Owner;
        public string KeyFieldName { get => Owner.KeyFieldName; set => Owner.KeyFieldName = value; }
        public string ParentFieldName { get => Owner.ParentFieldName; set => Owner.ParentFieldName = value; }
    }

    public class GanttChartMappings
    {
        public string TextFieldName { get; set; }
        public string InteractionTooltipTextFieldName { get; set; }
        public string StartDateFieldName { get; set; }
        public string FinishDateFieldName { get; set; }
        public string ProgressFieldName { get; set; }
        public string PredecessorsFieldName { get; set; }
    }

    public class GanttControlOptionsBehavior : TreeListOptionsBehavior { public ScheduleMode ScheduleMode { get; set; } }
    public class GanttControlOptionsView { public bool ShowBaselines { get; set; } }

    /// <summary>The task tree of a Gantt chart (the bars themselves are not drawn by the stand-in).</summary>
    public class GanttControl : TreeList
    {
        public GanttControl() { TreeListMappings = new GanttTreeListMappings { Owner = this }; }
        public GanttTreeListMappings TreeListMappings { get; }
        public GanttChartMappings ChartMappings { get; } = new GanttChartMappings();
        public new GanttControlOptionsBehavior OptionsBehavior { get; } = new GanttControlOptionsBehavior();
        public GanttControlOptionsView OptionsView { get; } = new GanttControlOptionsView();
    }
}
