namespace ZenriTra.SurfaceMngr
{
    /// <summary>
    /// Plain settings holder for contour output. No property is validated here, so ranges such as
    /// Start against End or a positive Interval are left to the caller. The layer names stay null
    /// until set.
    /// </summary>
    public class AnpSurfaceCtx
    {
        public string LayerContour { get; set; }
        public double Interval { get; set; }
        public double Start { get; set; }
        public double End { get; set; }
        public double Z { get; set; }
        public bool UseZ { get; set; }
        public short ColorFond { get; set; } = 1; // fond curve color
        public short ColorInt { get; set; } = 2; // internal curve values
        public short ColorText { get; set; } = 3; // color font for text information to the curve
        public double TextHeight { get; set; } = 1.0; // text height
        public int TextDecimal { get; set; } = 3; //Text decimal number to print for the contour levels
        public bool TextPrint { get; set; } = true; // print the text on the contour curve

        public int Internal { get; set; }
        public string LyrFondName { get; set; } // fond layer name
        public string LyrIntName { get; set; } // internal value layer name
        public string LyrFondTextName { get; set; } // text layer nome
        public string LyrPointExtracted { get; set; } // layer of the points extracted from the contours (null: no points)

        /// <summary>
        /// If any, get the extremes of a grid 
        /// </summary>
        public bool IsExtremeText { get; set; } = false;
        /// <summary>
        /// If any print text repeets along the contour level 
        /// </summary>
        public double IntDistanceText { get; set; } = 0;

        public AnpSurfaceCtx(){}
    }
}
