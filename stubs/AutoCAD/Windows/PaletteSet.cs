// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>
    /// A set of palettes (tabs). The palettes keep their controls; Activate raises PaletteActivated; setting Visible
    /// raises StateChanged (Show/Hide). The first time the set is shown, Load is raised with the set's section of
    /// the user profile; Save is raised with the same section when the set is disposed or the application quits.
    /// </summary>
    public partial class PaletteSet : Autodesk.AutoCAD.Windows.Window, System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.Windows.Palette>, System.IDisposable
    {
        private readonly List<Palette> palettes = new List<Palette>();
        private readonly string profileKey;
        private bool visible, loaded, disposed;

        public PaletteSet() : this(null, System.Guid.Empty) { }
        public PaletteSet(string name, System.Guid guid) : this(name, null, guid) { }
        public PaletteSet(string name, string name1, System.Guid guid)
        {
            Name = name;
            Text = name;
            profileKey = guid != System.Guid.Empty ? guid.ToString("B") : name ?? "PaletteSet";
            ApplicationServices.Core.Application.QuitWillStart += (s, e) => RaiseSave();
        }

        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.Windows.Palette> GetEnumerator() => palettes.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual void Dispose() { if (disposed) return; RaiseSave(); disposed = true; }
        public virtual void Activate(int index) { ActiveIndex = index; PaletteActivated?.Invoke(this, new PaletteActivatedEventArgs { Activated = palettes[index] }); }
        public virtual Autodesk.AutoCAD.Windows.Palette Add(string name, System.Windows.Forms.UserControl userControl) => AddPalette(name, userControl);
        public virtual Autodesk.AutoCAD.Windows.Palette Add(string name, System.Windows.Forms.Integration.ElementHost elementHost) => AddPalette(name, elementHost);
        public virtual Autodesk.AutoCAD.Windows.Palette AddVisual() => AddPalette(null, null);
        public virtual bool Anchored { get; set; }
        public virtual bool AutoRollUp { get; set; }
        /// <summary>Hides the set.</summary>
        public virtual void Close() { Visible = false; }
        public virtual int Count => palettes.Count;
        public virtual Autodesk.AutoCAD.Windows.DockSides Dock { get; set; }
        public virtual Autodesk.AutoCAD.Windows.DockSides DockEnabled { get; set; }
        public virtual void Focus() { }
        public virtual System.IntPtr Handle { get; set; }
        public virtual System.Drawing.Icon Icon { get; set; }
        public virtual bool KeepFocus { get; set; }
        public event Autodesk.AutoCAD.Windows.PalettePersistEventHandler Load;
        public virtual System.Drawing.Point Location { get; set; }
        public virtual System.Drawing.Size MinimumSize { get; set; }
        public virtual string Name { get; set; }
        public virtual int Opacity { get; set; }
        public event System.EventHandler<Autodesk.AutoCAD.Windows.PaletteActivatedEventArgs> PaletteActivated;
        public virtual void Remove(int index) { palettes.RemoveAt(index); }
        public virtual bool RolledUp { get; set; }
        public event Autodesk.AutoCAD.Windows.PalettePersistEventHandler Save;
        public virtual void SetLocation() { }
        public virtual void SetSize() { }
        public virtual System.Drawing.Size Size { get; set; }
        public event System.EventHandler<Autodesk.AutoCAD.Windows.PaletteSetStateEventArgs> StateChanged;
        public virtual Autodesk.AutoCAD.Windows.PaletteSetStyles Style { get; set; }
        public virtual string Text { get; set; }
        /// <summary>Showing the set the first time raises Load; each change raises StateChanged.</summary>
        public virtual bool Visible
        {
            get => visible;
            set
            {
                if (value && !loaded) { loaded = true; Load?.Invoke(this, new PalettePersistEventArgs { ConfigurationSection = ProfileSection() }); }
                if (visible == value) return;
                visible = value;
                StateChanged?.Invoke(this, new PaletteSetStateEventArgs { NewState = value ? StateEventIndex.Show : StateEventIndex.Hide });
            }
        }
        public virtual object Visual { get; set; }
        public virtual Autodesk.AutoCAD.Windows.Palette this[int index] { get => palettes[index]; set => palettes[index] = value; }

        /// <summary>The index of the palette last activated (the first one added until then).</summary>
        internal int ActiveIndex { get; private set; }

        private Palette AddPalette(string name, System.Windows.Forms.Control content)
        {
            var palette = new Palette { Name = name, Content = content };
            palettes.Add(palette);
            return palette;
        }

        /// <summary>This set's section of the current profile (PaletteSets/{guid}), made on first use.</summary>
        private IConfigurationSection ProfileSection() =>
            ApplicationServices.Core.Application.UserConfigurationManager.OpenCurrentProfile().CreateSubsection("PaletteSets").CreateSubsection(profileKey);

        private void RaiseSave()
        {
            if (!disposed) Save?.Invoke(this, new PalettePersistEventArgs { ConfigurationSection = ProfileSection() });
        }
    }
}
