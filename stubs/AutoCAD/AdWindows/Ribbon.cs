// Stand-in for the AdWindows ribbon API (Autodesk.Windows): written from the callers in this repository, not the product.

namespace Autodesk.Windows
{
    public partial class ApplicationMenu
    {
        public ApplicationMenu() { }
    }

    public static partial class ComponentManager
    {
        public static Autodesk.Windows.ApplicationMenu ApplicationMenu { get; set; }
        public static event System.EventHandler<Autodesk.Windows.RibbonItemEventArgs> ItemInitialized;
        public static object QuickAccessToolBar { get; set; }
        public static Autodesk.Windows.RibbonControl Ribbon { get; set; }
        public static Autodesk.Windows.RibbonPaletteSet RibbonPaletteSet { get; set; }
    }

    public partial class RibbonButton : Autodesk.Windows.RibbonCommandItem
    {
        public RibbonButton() { }
    }

    public partial class RibbonCommandItem : Autodesk.Windows.RibbonItem
    {
        public RibbonCommandItem() { }
        public virtual System.Windows.Input.ICommand CommandHandler { get; set; }
        public virtual object CommandParameter() { return default; }
    }

    public partial class RibbonControl
    {
        public RibbonControl() { }
        public virtual Autodesk.Windows.RibbonTab ActiveTab { get; set; }
        public virtual Autodesk.Windows.RibbonItem FindItem() { return default; }
        public virtual Autodesk.Windows.RibbonTab FindTab() { return default; }
        public virtual Autodesk.Windows.RibbonTabCollection Tabs { get; set; }
    }

    public partial class RibbonEventArgs : System.EventArgs
    {
        public RibbonEventArgs() { }
    }

    public enum RibbonImageSize
    {
    }

    public partial class RibbonItem
    {
        public RibbonItem() { }
        public virtual string Description { get; set; }
        public virtual double Height { get; set; }
        public virtual string Id { get; set; }
        public virtual System.Windows.Media.ImageSource Image { get; set; }
        public virtual bool IsEnabled { get; set; }
        public virtual bool IsToolTipEnabled { get; set; }
        public virtual bool IsVisible { get; set; }
        public virtual string KeyTip { get; set; }
        public virtual System.Windows.Media.ImageSource LargeImage { get; set; }
        public virtual double MinWidth { get; set; }
        public virtual string Name { get; set; }
        public virtual System.Windows.Controls.Orientation Orientation { get; set; }
        public virtual bool ShowImage() { return default; }
        public virtual bool ShowText { get; set; }
        public virtual Autodesk.Windows.RibbonItemSize Size { get; set; }
        public virtual object Tag { get; set; }
        public virtual string Text { get; set; }
        public virtual object ToolTip { get; set; }
        public virtual double Width { get; set; }
    }

    public partial class RibbonItemCollection : System.Collections.Generic.IEnumerable<Autodesk.Windows.RibbonItem>
    {
        public RibbonItemCollection() { }
        public System.Collections.Generic.IEnumerator<Autodesk.Windows.RibbonItem> GetEnumerator() => ((System.Collections.Generic.IEnumerable<Autodesk.Windows.RibbonItem>)System.Array.Empty<Autodesk.Windows.RibbonItem>()).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual void Add(Autodesk.Windows.RibbonItem ribbonItem) { }
        public virtual void Clear() { }
        public virtual int Count { get; set; }
        public virtual void Insert() { }
        public virtual bool Remove() { return default; }
        public virtual Autodesk.Windows.RibbonItem this[int key] { get => default; set { } }
    }

    public partial class RibbonItemEventArgs : System.EventArgs
    {
        public RibbonItemEventArgs() { }
    }

    public enum RibbonItemSize
    {
        Large,
        Standard,
    }

    public partial class RibbonLabel : Autodesk.Windows.RibbonItem
    {
        public RibbonLabel() { }
    }

    public partial class RibbonListButton : Autodesk.Windows.RibbonButton
    {
        public RibbonListButton() { }
        public virtual object Current { get; set; }
        public virtual bool IsSplit { get; set; }
        public virtual bool IsSynchronizedWithCurrentItem { get; set; }
        public virtual Autodesk.Windows.RibbonItemCollection Items { get; set; }
        public virtual int ListButtonStyle { get; set; }
        public virtual Autodesk.Windows.RibbonImageSize ListImageSize { get; set; }
        public virtual Autodesk.Windows.RibbonSplitButtonListStyle ListStyle { get; set; }
        public virtual int ResizeStyle { get; set; }
    }

    public partial class RibbonPaletteSet
    {
        public RibbonPaletteSet() { }
    }

    public partial class RibbonPanel
    {
        public RibbonPanel() { }
        public virtual Autodesk.Windows.RibbonPanelSource Source { get; set; }
    }

    public partial class RibbonPanelCollection : System.Collections.Generic.IEnumerable<Autodesk.Windows.RibbonPanel>
    {
        public RibbonPanelCollection() { }
        public System.Collections.Generic.IEnumerator<Autodesk.Windows.RibbonPanel> GetEnumerator() => ((System.Collections.Generic.IEnumerable<Autodesk.Windows.RibbonPanel>)System.Array.Empty<Autodesk.Windows.RibbonPanel>()).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual void Add(Autodesk.Windows.RibbonPanel ribbonPanel) { }
        public virtual Autodesk.Windows.RibbonPanel this[int key] { get => default; set { } }
    }

    public partial class RibbonPanelSource
    {
        public RibbonPanelSource() { }
        public virtual string Id { get; set; }
        public virtual Autodesk.Windows.RibbonItemCollection Items { get; set; }
        public virtual string Name { get; set; }
        public virtual string Title { get; set; }
    }

    public partial class RibbonRowBreak : Autodesk.Windows.RibbonItem
    {
        public RibbonRowBreak() { }
    }

    public partial class RibbonRowPanel : Autodesk.Windows.RibbonItem
    {
        public RibbonRowPanel() { }
        public virtual Autodesk.Windows.RibbonItemCollection Items { get; set; }
    }

    public partial class RibbonSeparator : Autodesk.Windows.RibbonItem
    {
        public RibbonSeparator() { }
    }

    public partial class RibbonSplitButton : Autodesk.Windows.RibbonListButton
    {
        public RibbonSplitButton() { }
    }

    public enum RibbonSplitButtonListStyle
    {
    }

    public partial class RibbonTab
    {
        public RibbonTab() { }
        public event System.EventHandler Activated;
        public virtual string Id { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsContextualTab { get; set; }
        public virtual bool IsVisible { get; set; }
        public virtual string Name { get; set; }
        public virtual Autodesk.Windows.RibbonPanelCollection Panels { get; set; }
        public virtual string Title { get; set; }
    }

    public partial class RibbonTabCollection : System.Collections.Generic.IEnumerable<Autodesk.Windows.RibbonTab>
    {
        public RibbonTabCollection() { }
        public System.Collections.Generic.IEnumerator<Autodesk.Windows.RibbonTab> GetEnumerator() => ((System.Collections.Generic.IEnumerable<Autodesk.Windows.RibbonTab>)System.Array.Empty<Autodesk.Windows.RibbonTab>()).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual void Add(Autodesk.Windows.RibbonTab ribbonTab) { }
        public virtual Autodesk.Windows.RibbonTab this[int key] { get => default; set { } }
    }

    public partial class RibbonTextBox : Autodesk.Windows.RibbonCommandItem
    {
        public RibbonTextBox() { }
        public virtual bool AcceptTextOnLostFocus { get; set; }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public virtual string TextValue { get; set; }
        public virtual object Value { get; set; }
    }

    public partial class RibbonToggleButton : Autodesk.Windows.RibbonButton
    {
        public RibbonToggleButton() { }
        public virtual bool? CheckState { get; set; }
        public event System.EventHandler CheckStateChanged;
    }
}
