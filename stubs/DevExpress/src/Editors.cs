// Stand-in for DevExpress.XtraEditors (SplitContainerControl, XtraMessageBox, repository items,
// editor buttons and their events, editor validation, colour lists): the members the callers use, over Windows Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public enum SplitPanelVisibility { Both, Panel1, Panel2 }

    public class SplitGroupPanel : Panel { }

    /// <summary>Two panels side by side; with one panel visible it fills the control.</summary>
    public class SplitContainerControl : Control, ISupportInitialize
    {
        SplitPanelVisibility m_visibility;
        int m_pos = 100;

        public SplitContainerControl()
        {
            Panel1 = new SplitGroupPanel();
            Panel2 = new SplitGroupPanel { Dock = DockStyle.Fill };
            Controls.Add(Panel2);
            Controls.Add(Panel1);
            Layout1();
        }

        public SplitGroupPanel Panel1 { get; }
        public SplitGroupPanel Panel2 { get; }
        public int SplitterPosition { get { return m_pos; } set { m_pos = value; Layout1(); } }
        public SplitPanelVisibility PanelVisibility { get { return m_visibility; } set { m_visibility = value; Layout1(); } }

        void Layout1()
        {
            Panel1.Dock = m_visibility == SplitPanelVisibility.Panel1 ? DockStyle.Fill : DockStyle.Left;
            Panel1.Width = m_pos;
            Panel1.Visible = m_visibility != SplitPanelVisibility.Panel2;
            Panel2.Visible = m_visibility != SplitPanelVisibility.Panel1;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(text, caption, buttons);
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }

    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, OK, Plus, Minus, Redo, Undo, Combo, Ellipsis, Delete, DropDown, SpinUp, SpinDown, SpinRight, SpinLeft, Search, Clear }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton
    {
        public ButtonPredefines Kind { get; set; }
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }

        /// <summary>Caption shown for the button.</summary>
        public string Caption => Kind == ButtonPredefines.Delete ? "X" : Kind == ButtonPredefines.Ellipsis ? "..." : Kind.ToString();
    }

    public class EditorButtonCollection : List<EditorButton> { }

    public class ComboBoxItemCollection : List<object> { }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    /// <summary>The value an editor is about to store; Valid = false keeps the editor open.</summary>
    public class BaseContainerValidateEditorEventArgs : EventArgs
    {
        public BaseContainerValidateEditorEventArgs(object value) { Value = value; }
        public object Value { get; set; }
        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; }
    }
    public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);
}

namespace DevExpress.XtraEditors.Mask
{
    public class MaskProperties
    {
        public string EditMask { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        public bool UseParentBackground { get; set; }
        public event EventHandler EditValueChanged;
        public event EventHandler Click;

        /// <summary>Raised by the editor showing this item when its value changes.</summary>
        public void RaiseEditValueChanged(object editor) { EditValueChanged?.Invoke(editor, EventArgs.Empty); }
        public void RaiseClick(object editor) { Click?.Invoke(editor, EventArgs.Empty); }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemTextEdit : RepositoryItem { }

    /// <summary>A text editor with buttons; TextEditStyle hides or shows the text part.</summary>
    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public Controls.EditorButtonCollection Buttons { get; } = new Controls.EditorButtonCollection();
        public Controls.TextEditStyles TextEditStyle { get; set; }
        public event Controls.ButtonPressedEventHandler ButtonClick;

        /// <summary>Raises ButtonClick as a press of the editor's button does.</summary>
        public void PerformClick(Controls.EditorButton button) => ButtonClick?.Invoke(this, new Controls.ButtonPressedEventArgs(button));
    }

    public class RepositoryItemFontEdit : RepositoryItemButtonEdit { }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        public Controls.ComboBoxItemCollection Items { get; } = new Controls.ComboBoxItemCollection();
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        public bool IsFloatValue { get; set; }
        public decimal MaxValue { get; set; }
        public decimal MinValue { get; set; }
        public Mask.MaskProperties Mask { get; } = new Mask.MaskProperties();
        public event EventHandler ValueChanged;
    }
}

namespace DevExpress.XtraEditors.Registrator
{
    /// <summary>Editor registrations; the stand-in's editors need none.</summary>
    public static class EditorRegistrationInfo
    {
    }
}

namespace DevExpress.XtraEditors.Popup
{
    public static class ColorListBoxViewInfo
    {
        /// <summary>The named web colours (all known colours that are not system colours).</summary>
        public static Color[] WebColors { get; } = Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>()
            .Select(Color.FromKnownColor).Where(c => !c.IsSystemColor).ToArray();

        public static Color[] SystemColors { get; } = Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>()
            .Select(Color.FromKnownColor).Where(c => c.IsSystemColor).ToArray();
    }
}
