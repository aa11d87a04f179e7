// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// Base of the jigs (Sampler, WorldDraw and Update are declared in Jig.Sampler.cs, DrawJig.cs and EntityJig.Update.cs). Editor.Drag calls Sampler until it returns OK or Cancel (each prompt reads one answer),
    /// then Update (EntityJig) or WorldDraw (DrawJig) once per accepted sample.
    /// </summary>
    public abstract partial class Jig
    {
        protected Jig() { }
        internal PromptResult LastResult { get; set; }
        internal SamplerStatus Sample(JigPrompts prompts) => Sampler(prompts);
        internal abstract void Apply();

        internal PromptResult Run(Editor editor)
        {
            var prompts = new JigPrompts(editor, this);
            for (int guard = 0; guard < 1000; guard++)
            {
                LastResult = null;
                SamplerStatus s = Sample(prompts);
                PromptResult r = LastResult ?? new PromptResult(PromptStatus.OK, null);
                if (s == SamplerStatus.Cancel || r.Status == PromptStatus.Cancel) return new PromptResult(PromptStatus.Cancel, null);
                if (r.Status != PromptStatus.OK) return r;
                Apply();
                return r;
            }
            return new PromptResult(PromptStatus.Error, null);
        }
    }

    /// <summary>A jig that draws its own graphics.</summary>
    public abstract partial class DrawJig : Jig
    {
        protected DrawJig() { }
        internal override void Apply() => WorldDraw(new GraphicsInterface.WorldDraw());
    }

    /// <summary>A jig that changes one entity.</summary>
    public abstract partial class EntityJig : Jig
    {
        /// <summary>The entity given to the constructor (declared with the constructor in EntityJig.Constructor.cs).</summary>
        public Entity Entity => JiggedEntity;
        internal override void Apply() => Update();
    }

    /// <summary>The prompts a jig's sampler can ask; each reads one answer.</summary>
    public partial class JigPrompts
    {
        private readonly Editor editor;
        private readonly Jig jig;

        internal JigPrompts(Editor editor, Jig jig) { this.editor = editor; this.jig = jig; }

        public PromptPointResult AcquirePoint(JigPromptPointOptions options) { var r = editor.AcquirePoint(options); jig.LastResult = r; return r; }
        public PromptPointResult AcquirePoint(string message) => AcquirePoint(new JigPromptPointOptions(message));
        public PromptDoubleResult AcquireDistance(JigPromptDistanceOptions options) { var r = editor.AcquireNumber(options.Message); jig.LastResult = r; return r; }
        public PromptDoubleResult AcquireDistance(string message) => AcquireDistance(new JigPromptDistanceOptions(message));
        public PromptDoubleResult AcquireAngle(JigPromptAngleOptions options) { var r = editor.AcquireNumber(options.Message); if (r.Status == PromptStatus.OK) r.Value *= System.Math.PI / 180; jig.LastResult = r; return r; }
        public PromptDoubleResult AcquireAngle(string message) => AcquireAngle(new JigPromptAngleOptions(message));
        public PromptResult AcquireString(JigPromptStringOptions options) { var r = editor.AcquireString(options.Message); jig.LastResult = r; return r; }
        public PromptResult AcquireString(string message) => AcquireString(new JigPromptStringOptions(message));
    }

    public partial class JigPromptOptions
    {
        public JigPromptOptions() { }
        public JigPromptOptions(string message) { Message = message; }
        public string Message { get; set; } = "";
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public CursorType Cursor { get; set; }
        public UserInputControls UserInputControls { get; set; }
        public bool AppendKeywordsToMessage { get; set; } = true;

        public void SetMessageAndKeywords(string messageAndKeywords, string globalKeywords)
        {
            Message = messageAndKeywords;
            Keywords.Clear();
            foreach (string k in (globalKeywords ?? "").Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)) Keywords.Add(k);
        }
    }

    public partial class JigPromptGeometryOptions : JigPromptOptions
    {
        public JigPromptGeometryOptions() { }
        public JigPromptGeometryOptions(string message) : base(message) { }
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
    }

    public partial class JigPromptPointOptions : JigPromptGeometryOptions
    {
        public JigPromptPointOptions() { }
        public JigPromptPointOptions(string message) : base(message) { }
    }

    public partial class JigPromptDistanceOptions : JigPromptGeometryOptions
    {
        public JigPromptDistanceOptions() { }
        public JigPromptDistanceOptions(string message) : base(message) { }
    }

    public partial class JigPromptAngleOptions : JigPromptGeometryOptions
    {
        public JigPromptAngleOptions() { }
        public JigPromptAngleOptions(string message) : base(message) { }
    }

    public partial class JigPromptStringOptions : JigPromptOptions
    {
        public JigPromptStringOptions() { }
        public JigPromptStringOptions(string message) : base(message) { }
    }
}
