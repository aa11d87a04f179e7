using Autodesk.AutoCAD.Geometry;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ZenriTra.Class
{
    /// <summary>
    /// Class that store information for calculate volume of Cut and Fill.
    /// </summary>
    public class VolumeContext
    {
        #region Public properties
        /// <summary>
        /// Gets or sets the total number of triangles
        /// </summary>
        public List<Point3d> PointsTriangles { get; set; }
        /// <summary>
        /// Gets or sets the List of first vertex of Model surface 
        ///  <remarks>
        /// One entry in the list is (X,Y,Z), the next is (X,Y,Z)...
        ///  </remarks> 
        /// </summary>
        public List<int> VertexList1 { get; set; }
        /// <summary>
        /// Gets or sets the List of second vertex of Model surface  
        /// <remarks>
        /// One entry in the list is (X,Y,Z), the next is (X,Y,Z)...
        ///  </remarks> 
        /// </summary>
        public List<int> VertexList2 { get; set; }
        /// <summary>
        /// Gets or sets the List of first third of Model surface  
        ///  <remarks>
        /// One entry in the list is (X,Y,Z), the next is (X,Y,Z)...
        ///  </remarks> 
        /// </summary>
        public List<int> VertexList3 { get; set; }
        /// <summary>
        /// Gets or sets the name of file that cotains the vertex
        ///  <remarks>
        /// If the quatity of triangles exceeded the max value defined , an texts file will be generated else the cointer will be empty.
        /// </remarks>
        /// </summary>
        public string VetexFileName { get; set; }
        /// <summary>
        /// Gets or sets the name of file that cotains the triangle index
        /// <remarks>
        /// If the quatity of triangles exceeded the max value defined , an texts file will be generated else the cointer will be empty.
        /// </remarks>
        /// </summary>
        public string IndexFileName { get; set; }
        #endregion
    }
}
