/*
 * Holds an AutoCAD curve with an elevation and reports its area. The constructor reads the
 * elevation from a 2D polyline's Elevation property, or from the Z of the first vertex of a 3D
 * polyline, whose points AnpPolylineMng supplies; any other curve type keeps elevation 0. Area
 * asks the stored curve for its own Area and gives 0 whenever that call throws.
 */
using System.Collections.Generic;
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;

namespace ZenriTra.PaletteSet
{
    /// <summary>
    /// Classe per la gestione delle curve di livello
    /// </summary>
    public class AnpCurLiv
    {
        private Curve m_cDbObj;
        private double m_dElev;

        /// <summary>
        /// Costruttore vuoto
        /// </summary>
        public AnpCurLiv()
        {
        }

        /// <summary>
        /// Costruttore con database
        /// </summary>
        /// <param name="cDbObj"></param>
        public AnpCurLiv(Curve cDbObj)
        {
            m_dElev = 0;

            // The curve is stored before the type checks, so DbObj is set even when no elevation
            // can be read from it.
            m_cDbObj = cDbObj;

            Polyline pl = cDbObj as Polyline;
            if (pl != null)
            {
                // A 2D polyline is planar, so its single Elevation value serves as the contour
                // height and no vertex scan is needed.
                m_dElev = pl.Elevation;
                return;
            }

            Polyline3d pl3d = cDbObj as Polyline3d;
            if (pl3d != null)
            {
                List<Point3d> vP3D = null;
                AnpPolylineMng.GetPoints3DFromPolyline3D(pl3d, out vP3D);

                // Only the first vertex decides the elevation of a 3D polyline; later vertices at
                // other heights do not change Elev.
                m_dElev = vP3D[0].Z;
            }
        }

        /// <summary>Database object</summary>
        public Curve DbObj
        {
            get { return m_cDbObj; }
            set { m_cDbObj = value;}
        }

        /// <summary>Elevation</summary>
        public double Elev
        {
            get { return m_dElev; }
            set { m_dElev = value; }
        }

        /// <summary>Area</summary>
        public double Area
        {
            get {
                // This also covers an instance from the empty constructor, where the curve is
                // null: the resulting exception is caught and Area returns 0.
                try
                {
                    return m_cDbObj.Area;
                }
                catch (System.Exception)
                {
                    return 0;
                }
            }
        }
    }
}
