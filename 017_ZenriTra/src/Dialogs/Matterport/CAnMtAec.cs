/*
 * Holds an outline polyline taken from a hatch, plus two classification flags that are set later.
 */
using Autodesk.AutoCAD.DatabaseServices;
namespace ZenriTra.Dialogs.Matterport
{
    public class CAnMtAec
    {
        public CAnMtAec()
        {
            IsInner = false;
            IsRoom = false;
        }
        public Polyline Polyline { get; set; }

        /// <summary>
        /// This throws if Polyline has not been assigned.
        /// </summary>
        public int VertexCount { get { return Polyline.NumberOfVertices; } }
        public Hatch Hatch { get; set; }

        public bool IsInner { get; set; }
        public bool IsRoom { get; set; }

    }
}
