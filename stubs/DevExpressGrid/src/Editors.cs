// Stand-in for DevExpress.XtraEditors.Controls and DevExpress.XtraEditors.Repository: the editor settings and
// editor events 039_ANTarTreeCtrl calls.
using System;
using System.ComponentModel;

namespace DevExpress.XtraEditors.Controls
{
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton { public object Tag { get; set; } }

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

namespace DevExpress.XtraEditors.Repository
{
    using DevExpress.XtraEditors.Controls;

    public class RepositoryItem : Component { }

    /// <summary>A text editor with one button; TextEditStyle hides or shows the text part.</summary>
    public class RepositoryItemButtonEdit : RepositoryItem
    {
        public TextEditStyles TextEditStyle { get; set; } = TextEditStyles.Standard;
        public EditorButton Button { get; } = new EditorButton();
        public event ButtonPressedEventHandler ButtonClick;

        /// <summary>Raises ButtonClick as a press of the editor's button does.</summary>
        public void PerformClick() => ButtonClick?.Invoke(this, new ButtonPressedEventArgs(Button));
    }
}
