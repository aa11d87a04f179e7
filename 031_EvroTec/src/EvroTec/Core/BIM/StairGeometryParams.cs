using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Concurrent;

namespace EvroTec.Core.BIM
{
    /// <summary>
    /// Parametri geometrici di una scala per il calcolo del corrimano.
    /// Definisce la posizione delle pedate e le quote dei nosing.
    /// </summary>
    public sealed class StairGeometryParams
    {
        /// <summary>Punto iniziale della scala (spigolo base pedata 0)</summary>
        public Point3d BasePoint { get; set; } = Point3d.Origin;

        /// <summary>Direzione di progressione delle pedate nel piano XY</summary>
        public Vector3d Direction { get; set; } = Vector3d.XAxis;

        /// <summary>Altezza di ogni alzata (riser height)</summary>
        public double RiserHeight { get; set; } = 175;

        /// <summary>Profondità di ogni pedata (tread depth)</summary>
        public double TreadDepth { get; set; } = 280;

        /// <summary>Numero di pedate totali</summary>
        public int StepCount { get; set; } = 1;

        /// <summary>Angolo di inclinazione della scala in rad</summary>
        public double RakeAngle => Math.Atan2(RiserHeight, TreadDepth);

        public StairGeometryParams() { }
    }
}
