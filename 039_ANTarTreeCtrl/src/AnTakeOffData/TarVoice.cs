using System;
using System.Collections.Generic;

namespace AnTakeOffData
{
    /// <summary>
    /// Voce di tariffario (price-list item). The property order is the column order of the grids that show it:
    /// ID, ParentID, Voice, Descr, Code, Selected, then UM and Price. Voice is 0 on chapter rows, which cannot
    /// be added to a project.
    /// </summary>
    public class TarVoice
    {
        public int ID { get; set; }
        public int ParentID { get; set; }
        public int Voice { get; set; }
        public string Descr { get; set; }
        public string Code { get; set; }
        public bool Selected { get; set; }
        public string UM { get; set; }
        public double Price { get; set; }

        public TarVoice Clone()
        {
            return (TarVoice)MemberwiseClone();
        }
    }

    public class TarVoiceEventArgs : EventArgs
    {
        public TarVoice Item { get; set; }
    }

    /// <summary>Testi di formato dei totali.</summary>
    public static class WDec
    {
        public const string STot = "Tot. € {0:N2}";
    }
}
