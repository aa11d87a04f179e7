using Autodesk.AutoCAD.DatabaseServices;
using System;


namespace ZenriTra.Class
{
    /// <summary>
    /// Classe di supporto per i comandi CutAndFill , CutAndFillToSurface, CutAndFillFromPoints
    /// </summary>
    public class CutAndFillContext
    {
        #region Public properties
        /// <summary>
        /// Gets or sets the model object
        /// </summary>
        public AnpModel Model { get; set; }
        /// <summary>
        /// Gets or sets the model object
        /// </summary>
        public AnpModel ModelProjet { get; set; }
        /// <summary>
        /// Gets or sets the volume of the filling
        /// </summary>
        public double VolRiporto { get; set; }
        /// <summary>
        /// Gets or sets the volume of the excavation
        /// </summary>
        public double VolScavo { get; set; }
        /// <summary>
        /// Gets or sets the cutted 2D area of terrain
        /// </summary>
        public double Area2D { get; set; }
        /// <summary>
        /// Gets or sets the cutter 2d area of terrain
        /// </summary>
        public double TerrainArea2D { get; set; }
        /// <summary>
        /// Gets or sets the cutter 2d area of project
        /// </summary>
        public double ProjectArea2D { get; set; }
        /// <summary>
        /// Gets or sets the option for drawing hatch section
        /// </summary>
        public bool DrawHatch { get; set; }
        /// <summary>
        /// Gets or sets the option to write a number for every triangle created
        /// </summary>
        public bool NumTriangle { get; set; }
        /// <summary>
        /// Gets or sets the option to create a model for the section created
        /// </summary>
        public bool CreateModel { get; set; }
        /// <summary>
        /// Gets or sets the layer location for the cut and fill sections
        /// </summary>
        public string Layer { get; set; }
        /// <summary>
        /// Gets or sets the option for drawing on horizontal plane
        /// </summary>
        public bool IsHorizontal { get; set; }
        /// <summary>
        /// Gets or sets the altitude of horizontal plane
        /// </summary>
        public double QuotaHoriz { get; set; }
        /// <summary>
        /// Gets or sets the cad identifier the cutted  area
        /// </summary>
        public ObjectId ObjectId { get; set; }
        /// <summary>
        /// Gets or sets the cut and fill polygon value
        /// </summary>
        public string VolName { get; set; }
        /// <summary>
        /// Gets or set the kind of volume calculated
        ///  CutOnly, FillOnly, CutFillOnly
        /// </summary>
        public AnpVolumeType Type { get; set; }
        /// <summary>
        /// Gets or sets the file name of detail text file
        /// </summary>
        public string DetailFileName { get; set; }
        /// <summary>
        ///  Gets or sets the cad identifier the border  area
        /// </summary>
        public ObjectId BorderId { get; set; }
        #endregion
    }
}
