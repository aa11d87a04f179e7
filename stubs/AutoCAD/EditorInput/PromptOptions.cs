// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>One keyword of a prompt.</summary>
    public class Keyword
    {
        public Keyword(string globalName, string localName, string displayName) { GlobalName = globalName; LocalName = localName ?? globalName; DisplayName = displayName ?? LocalName; }
        public string GlobalName { get; }
        public string LocalName { get; }
        public string DisplayName { get; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    /// <summary>The keywords of a prompt; an answer matches a keyword by name or by unique prefix, ignoring case.</summary>
    public partial class KeywordCollection : IEnumerable<Keyword>
    {
        private readonly List<Keyword> items = new List<Keyword>();

        public KeywordCollection() { }
        public void Add(string globalName) => Add(globalName, globalName, globalName, true, true);
        public void Add(string globalName, string localName) => Add(globalName, localName, localName, true, true);
        public void Add(string globalName, string localName, string displayName) => Add(globalName, localName, displayName, true, true);
        public void Add(string globalName, string localName, string displayName, bool visible, bool enabled) =>
            items.Add(new Keyword(globalName, localName, displayName) { Visible = visible, Enabled = enabled });
        public void Clear() => items.Clear();
        public int Count => items.Count;
        public Keyword this[int index] => items[index];
        public string Default { get; set; }
        public string GetDisplayString(bool showNoDefault) => items.Count == 0 ? "" : "[" + string.Join("/", items.Where(k => k.Visible).Select(k => k.DisplayName)) + "]";
        public IEnumerator<Keyword> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>The global name of the keyword the answer stands for, or null.</summary>
        internal string Match(string answer)
        {
            if (string.IsNullOrEmpty(answer)) return null;
            string a = answer.TrimStart('_');
            Keyword exact = items.FirstOrDefault(k => k.Enabled && (string.Equals(k.LocalName, a, StringComparison.OrdinalIgnoreCase) || string.Equals(k.GlobalName, a, StringComparison.OrdinalIgnoreCase)));
            if (exact != null) return exact.GlobalName;
            var prefix = items.Where(k => k.Enabled && k.LocalName.StartsWith(a, StringComparison.OrdinalIgnoreCase)).ToList();
            return prefix.Count == 1 ? prefix[0].GlobalName : null;
        }
    }

    /// <summary>Base of the prompt options: the message and keywords.</summary>
    public partial class PromptOptions
    {
        public PromptOptions() { }
        public PromptOptions(string message) { Message = message; }
        public PromptOptions(string messageAndKeywords, string globalKeywords) { SetMessageAndKeywords(messageAndKeywords, globalKeywords); }

        public string Message { get; set; } = "";
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public bool AppendKeywordsToMessage { get; set; } = true;
        public bool IsReadOnly => false;

        /// <summary>Message with "[A/B]" keywords; the global names are given separated by spaces.</summary>
        public void SetMessageAndKeywords(string messageAndKeywords, string globalKeywords)
        {
            Message = messageAndKeywords;
            Keywords.Clear();
            foreach (string k in (globalKeywords ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) Keywords.Add(k);
            AppendKeywordsToMessage = false;
        }

        internal string FullMessage =>
            AppendKeywordsToMessage && Keywords.Count > 0 && !Message.Contains("[") ? Message.TrimEnd(' ', ':') + " " + Keywords.GetDisplayString(true) + ": " : Message;
    }

    public partial class PromptEditorOptions : PromptOptions
    {
        public PromptEditorOptions() { }
        public PromptEditorOptions(string message) : base(message) { }
        public PromptEditorOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords, globalKeywords) { }
    }

    public partial class PromptCornerOptionsBase : PromptEditorOptions
    {
        public PromptCornerOptionsBase() { }
        public PromptCornerOptionsBase(string message) : base(message) { }
        public PromptCornerOptionsBase(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords, globalKeywords) { }
        public bool AllowNone { get; set; }
        public bool AllowArbitraryInput { get; set; }
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public bool UseDashedLine { get; set; }
        public bool LimitsChecked { get; set; }
    }

    public partial class PromptPointOptions : PromptCornerOptionsBase
    {
        public PromptPointOptions() { }
        public PromptPointOptions(string message) : base(message) { }
        public PromptPointOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords, globalKeywords) { }
    }

    public partial class PromptCornerOptions : PromptCornerOptionsBase
    {
        public PromptCornerOptions() { }
        public PromptCornerOptions(string message, Point3d basePoint) : base(message) { BasePoint = basePoint; UseBasePoint = true; }
    }

    public partial class PromptEntityOptions : PromptEditorOptions
    {
        internal readonly List<(Type type, bool exact)> Allowed = new List<(Type, bool)>();

        public PromptEntityOptions() { }
        public PromptEntityOptions(string message) : base(message) { }
        public PromptEntityOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords, globalKeywords) { }
        public bool AllowNone { get; set; }
        public bool AllowObjectOnLockedLayer { get; set; }
        internal string RejectMessage { get; private set; } = "\nInvalid selection.";
        public void SetRejectMessage(string message) => RejectMessage = message;
        public void AddAllowedClass(Type type, bool exactMatch) => Allowed.Add((type, exactMatch));
        public void RemoveAllowedClass(Type type) => Allowed.RemoveAll(a => a.type == type);
    }

    public partial class PromptKeywordOptions : PromptEditorOptions
    {
        public PromptKeywordOptions() { }
        public PromptKeywordOptions(string message) : base(message) { }
        public PromptKeywordOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords, globalKeywords) { }
        public bool AllowNone { get; set; }
        public bool AllowArbitraryInput { get; set; }
    }

    public partial class PromptStringOptions : PromptEditorOptions
    {
        public PromptStringOptions() { }
        public PromptStringOptions(string message) : base(message) { }
        public bool AllowSpaces { get; set; }
        public string DefaultValue { get; set; } = "";
        public bool UseDefaultValue { get; set; }
    }

    public partial class PromptNumericalOptions : PromptEditorOptions
    {
        public PromptNumericalOptions() { }
        public PromptNumericalOptions(string message) : base(message) { }
        public PromptNumericalOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords, globalKeywords) { }
        public bool AllowNone { get; set; }
        public bool AllowZero { get; set; } = true;
        public bool AllowNegative { get; set; } = true;
        public bool UseDefaultValue { get; set; }
        public bool AllowArbitraryInput { get; set; }
    }

    public partial class PromptDoubleOptions : PromptNumericalOptions
    {
        public PromptDoubleOptions() { }
        public PromptDoubleOptions(string message) : base(message) { }
        public PromptDoubleOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords, globalKeywords) { }
        public double DefaultValue { get; set; }
    }

    public partial class PromptDistanceOptions : PromptNumericalOptions
    {
        public PromptDistanceOptions() { }
        public PromptDistanceOptions(string message) : base(message) { }
        public double DefaultValue { get; set; }
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public bool Only2d { get; set; }
    }

    public partial class PromptAngleOptions : PromptNumericalOptions
    {
        public PromptAngleOptions() { }
        public PromptAngleOptions(string message) : base(message) { }
        public double DefaultValue { get; set; }
    }

    public partial class PromptIntegerOptions : PromptNumericalOptions
    {
        public PromptIntegerOptions() { }
        public PromptIntegerOptions(string message) : base(message) { }
        public PromptIntegerOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords, globalKeywords) { }
        public int DefaultValue { get; set; }
        public int LowerLimit { get; set; } = int.MinValue;
        public int UpperLimit { get; set; } = int.MaxValue;
    }

    public partial class PromptOpenFileOptions : PromptEditorOptions
    {
        public PromptOpenFileOptions() { }
        public PromptOpenFileOptions(string message) : base(message) { }
        public string Filter { get; set; }
        public string InitialDirectory { get; set; }
        public bool PreferCommandLine { get; set; }
        public string InitialFileName { get; set; }
    }

    public partial class PromptSaveFileOptions : PromptOpenFileOptions
    {
        public PromptSaveFileOptions() { }
        public PromptSaveFileOptions(string message) : base(message) { }
    }

    /// <summary>Options of a selection prompt.</summary>
    public partial class PromptSelectionOptions
    {
        public PromptSelectionOptions() { }
        public string MessageForAdding { get; set; } = "Select objects: ";
        public string MessageForRemoval { get; set; } = "Remove objects: ";
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public bool AllowDuplicates { get; set; }
        public bool AllowSubSelections { get; set; }
        public bool RejectObjectsOnLockedLayers { get; set; }
        public bool SingleOnly { get; set; }
        public bool SinglePickInSpace { get; set; }
        public event EventHandler KeywordInput;
        internal void RaiseKeyword(string keyword) => KeywordInput?.Invoke(this, new SelectionTextInputEventArgs(keyword));
    }

    public class SelectionTextInputEventArgs : EventArgs
    {
        public SelectionTextInputEventArgs(string input) { Input = input; }
        public string Input { get; }
    }
}
