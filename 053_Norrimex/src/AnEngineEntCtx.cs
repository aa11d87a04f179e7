/*
 * Holds a set of public integer fields and two boolean flags, with no behaviour of its own. Every
 * field starts at zero or false until a caller sets it.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using System.Linq.Expressions;


namespace Norrimex
{
    public class AnEngineEntCtx
    {
        public int PF;
        public int StationCel;
        public int PointCel;
        public int StationGPS;
        public int PointGPS;
        public int Poligono;
        public int Righe8;
        public int PVertice;
        public int PDirezione;
        public bool InvalidRiga0;
        public bool InvalidRiga9;
    }
}
