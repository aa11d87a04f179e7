using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;


namespace ZenriTra.Class
{
    /// <summary>
    /// Classe per la gestione del comando ContourIntercurve
    /// </summary>
    public class CtxContourLine
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the list of levels
        /// </summary>
        public List<double> Levels;
        /// <summary>
        /// Gets or sets the offset between a line and a level text
        /// </summary>
        public double Offset { get; set; }

        public double OffsetOverride { get; set; }

        /// <summary>
        /// Gets or sets an option for generating isoband contour lines: a contour line is generated for every
        /// range between two consecutive elevation values
        /// </summary>
        public bool IsoBand { get; set; }
        /// <summary>
        /// Gets or sets the first colour in the range for the colour fill contour lines
        /// </summary>
        public System.Drawing.Color StartColor { get; internal set; }
        /// <summary>
        /// Gets or sets the mid-way colour in the range for the colour fill contour lines
        /// </summary>
        public System.Drawing.Color MidColor { get; internal set; }
        /// <summary>
        /// Gets or sets the last colour in the range for the colour fill contour lines
        /// </summary>
        public System.Drawing.Color EndColor { get; internal set; }
        /// <summary>
        /// Gets or sets the number of colours for the colour gradient
        /// </summary>
        public int CountColor { get; internal set; }
        /// <summary>
        /// Gets or sets the option to generate contour lines in 3D
        /// </summary>
        public bool Band3D { get; internal set; }
        /// <summary>
        /// Gets or sets the interval instance for intercurve
        ///</summary>
        public double IntercurveInt { get; internal set; }
        /// <summary>
        /// Gets or sets the fond instance for intercurve
        /// </summary>
        public double IntercurveFond { get; internal set; }
        /// <summary>
        /// Gets or sets the parameter that if true ExtractCurvePoints option is selected;
        /// this option being for creating extra nodes on the resulting contour lines for use for contour data extraction
        /// </summary>   
        public bool ExtractCurvePoint { get; set; }
        /// <summary>
        /// Gets or sets the number of decimal digits for displaying contour values
        /// </summary>
        public int HDecTextLegen { get; internal set; }
        /// <summary>
        /// Gets or sets the layer location for the extracted points
        /// </summary>
        public string LayerPointExtracted { get; set; }
        /// <summary>
        /// Gets or sets the max value quota on surfaces
        /// </summary>
        public double QuoteMax { get; internal set; }
        /// <summary>
        /// Gets or sets the min value quota on surfaces
        /// </summary>
        public double QuoteMin { get; internal set; }
        /// <summary>
        /// Gets or sets the class that contains the surface data
        /// </summary>
        public AnpSurface Surface { get; set; }

        #endregion



        #region Public Constructors
        /// <summary>
        /// Initializes a new instance of the CtxContourlines structure
        /// </summary>
        public CtxContourLine()
        {
            // Levels is created once here. Init and ResetLevel only clear it, so a reference taken
            // by a caller stays valid.
            this.Levels = new List<double>();
            Init();
        }
        #endregion

        #region Public  methods
        internal void PushLevel(double quota)
        {
            this.Levels.Add(quota);
        }
        internal void ResetLevel()
        {
            this.Levels.Clear();
        }
        /// <summary>
        /// Returns InvalidInput when CountColor is zero or negative.
        /// </summary>
        internal AnpCommon.Status CheckColor()
        {
            AnpCommon.Status cStatus = AnpCommon.Status.Ok;
            if (this.CountColor <= 0)
                return AnpCommon.Status.InvalidInput;
            if (this.StartColor == null || this.MidColor == null || this.EndColor ==null )
                return AnpCommon.Status.InvalidInput;
            return cStatus;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Clears the levels and both offsets. Colours, flags and the surface are left as they are.
        /// </summary>
        internal void Init()
        {
            ResetLevel();
            Offset = 0;
            OffsetOverride = 0.0;
        }
        #endregion
    }

}
