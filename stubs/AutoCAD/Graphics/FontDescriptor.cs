// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>A font for transient text: typeface, bold, italic, character set and pitch/family.</summary>
    public partial struct FontDescriptor
    {
        public FontDescriptor(string typeface, bool bold, bool italic, int characterSet, int pitchAndFamily)
        {
            TypeFace = typeface;
            Bold = bold;
            Italic = italic;
            CharacterSet = characterSet;
            PitchAndFamily = pitchAndFamily;
        }

        public string TypeFace { get; }
        public bool Bold { get; }
        public bool Italic { get; }
        public int CharacterSet { get; }
        public int PitchAndFamily { get; }
    }
}
