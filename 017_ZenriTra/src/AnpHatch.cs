/*
 * Wraps an AutoCAD Hatch together with an optional boundary Polyline and copies of the hatch's
 * color index, pattern type and pattern name. Static factories either wrap an existing hatch or
 * create a new solid-fill hatch in the XY plane from a System.Drawing.Color. For a new hatch, the
 * polyline is passed in directly or looked up by ObjectId through AnpPromptMng. The factories set
 * properties on the Hatch but add no loop to it, and the polyline is only stored alongside it.
 * GetBoundary, in instance and static form, reads the first loop of a hatch and returns its
 * distinct 2D points.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriTra
{
    /// <summary>
    /// Questa classe viene utilizzata per contenere le informazioni della classe HATCH
    /// </summary>
    public class AnpHatch
    {
        private Hatch m_cHatch;
        private Polyline m_cPoly;
        /// <summary>
        /// Color index copied from the hatch when the wrapper is created.
        /// </summary>
        private int nColorIndex;
        private HatchPatternType m_cPatternType;
        private string m_csPatternName;

        #region PROPRIETA
        public Hatch Hatch { get => m_cHatch; set => m_cHatch = value; }
        public Polyline Polyline { get => m_cPoly; set => m_cPoly = value; }
        public int ColorIndex { get => nColorIndex; set => nColorIndex = value; }
        public HatchPatternType PatternType { get => m_cPatternType; set => m_cPatternType = value; }
        public string PatternName { get => m_csPatternName; set => m_csPatternName = value; }
        #endregion

        public static AnpHatch CreateHatch(Hatch cHacth, Polyline cPolyHacth)
        {
            // Color index, pattern type and pattern name are copied once, so later changes to the
            // hatch are not reflected in these properties.
            return new AnpHatch
            {
                Hatch = cHacth,
                Polyline = cPolyHacth,
                ColorIndex = cHacth.ColorIndex,
                PatternType = cHacth.PatternType,
                PatternName = cHacth.PatternName
            };
        }
        /// <summary>
        /// Questo metodo permette la creazione di un Hatch solido
        /// </summary>
        /// <param name="cColor">Il colore dell'entityh</param>
        /// <param name="cPolyHacth">La polilinea su cui effettuare l'hatch</param>
        /// <returns>L'Hatch creato</returns>
        public static AnpHatch CreateSolidHatch(System.Drawing.Color cColor, Polyline cPolyHacth
)
        {
            // The normal (0,0,1) and elevation 0 place the hatch in the WCS XY plane.
            Hatch cHacth = new Hatch();
            Vector3d cVect = new Vector3d(0, 0, 1);
            cHacth.Normal = cVect;
            cHacth.Elevation = 0;
            cHacth.Color = Color.FromColor(cColor);
            cHacth.PatternScale = 1;
            // SetHatchPattern is called with the predefined SOLID pattern, so the fill is solid
            // and pattern scale has no visible effect.
            cHacth.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");

            return new AnpHatch
            {
                Hatch = cHacth,
                Polyline = cPolyHacth,
                ColorIndex = cHacth.Color.ColorIndex,
                PatternType = cHacth.PatternType,
                PatternName = cHacth.PatternName
            };
        }
        /// <summary>
        /// Questo metodo permette la creazione di un Hatch solido
        /// </summary>
        /// <param name="cColor">Il colore dell'entityh</param>
        /// <param name="nObjectId">L'ObjectId della polilinea su cui effettuare l'hatch</param>
        /// <returns>L'Hatch creato</returns>
        public static AnpHatch CreateSolidHatch(System.Drawing.Color cColor, long nObjectId)
        {
            DBObject cBObj;
            // The entity is fetched by its numeric id; its type is checked only by the cast that
            // follows.
            AnpPromptMng.GetEntityById(nObjectId, out cBObj);
            // The as cast yields null when the entity is not a Polyline, so the wrapper is then
            // created with a null Polyline instead of failing.
            Polyline? cPolyHacth = cBObj as Polyline;

            Hatch cHacth = new Hatch();
            Vector3d cVect = new Vector3d(0, 0, 1);
            cHacth.Normal = cVect;
            cHacth.Elevation = 0;
            cHacth.Color = Color.FromColor(cColor);
            cHacth.PatternScale = 1;
            cHacth.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            
            return new AnpHatch
            {
                Hatch = cHacth,
                Polyline = cPolyHacth,
                ColorIndex = cHacth.Color.ColorIndex,
                PatternType = cHacth.PatternType,
                PatternName = cHacth.PatternName
            };
        }

        /// <summary>
        /// No polyline is given, so Polyline stays null on the returned wrapper.
        /// </summary>
        public static AnpHatch CreateHatch(Hatch cHacth)
        {
            return new AnpHatch
            {
                Hatch = cHacth,
                ColorIndex = cHacth.ColorIndex,
                PatternType = cHacth.PatternType,
                PatternName = cHacth.PatternName
            };
        }

        /// <summary>
        /// Questo metodo ritorna la lista dei punti che compongono la curva
        /// </summary>
        public List<Point2d> GetBoundary()
        {
            // The list is returned even if reading the loop fails, holding whatever points were
            // gathered before the exception, or none.
            List<Point2d> cPoints = new List<Point2d>();
            try
            {
                // Only the loop at index 0 is read; any other loops of the hatch are ignored.
                HatchLoop cHatchl = m_cHatch.GetLoopAt(0);

                // For a polyline loop, only the vertex positions are kept and the bulge values are
                // dropped.
                if (cHatchl.IsPolyline)
                {
                    foreach(BulgeVertex cP in cHatchl.Polyline)
                    {
                        // Points already in the list are skipped. This drops, for example, a
                        // closing vertex that repeats the first one.
                        if (!cPoints.Contains(cP.Vertex))
                        {
                            cPoints.Add(cP.Vertex);
                        }
                    }
                }
                else
                {
                    // For a loop made of curves, the start and end points of each segment are
                    // taken. Neighbouring segments share endpoints, so a square of four lines
                    // yields eight endpoints but only four points in the result.
                    foreach(Curve2d c in cHatchl.Curves)
                    {
                        Point2d cP1 = c.StartPoint;
                        Point2d cP2 = c.EndPoint;
                        if (!cPoints.Contains(cP1))
                        {
                            cPoints.Add(cP1);
                        }

                        if (!cPoints.Contains(cP2))
                        {
                            cPoints.Add(cP2);
                        }
                    }
                }
            }
            catch { }

            // Point order follows the first time each point appears in the loop.
            return cPoints;
        }

        /// <summary>
        /// Questo metodo ritorna la lista dei punti che compongono la curva
        /// </summary>
        /// <param name="cHatch"></param>
        public static List<Point2d> GetBoundary(Hatch cHatch)
        {
            // Same logic as the instance GetBoundary, applied to the hatch passed in instead of
            // the wrapped one.
            List<Point2d> cPoints = new List<Point2d>();
            try
            {
                // As in the instance version, only the loop at index 0 is read, and a failure ends
                // in the empty catch.
                HatchLoop cHatchl = cHatch.GetLoopAt(0);

                if (cHatchl.IsPolyline)
                {
                    foreach (BulgeVertex cP in cHatchl.Polyline)
                    {
                        if (!cPoints.Contains(cP.Vertex))
                        {
                            cPoints.Add(cP.Vertex);
                        }
                    }
                }
                else
                {
                    foreach (Curve2d c in cHatchl.Curves)
                    {
                        Point2d cPS = c.StartPoint;
                        Point2d cPE = c.EndPoint;
                        // Start and end points are added only when they are not already present,
                        // so shared segment ends appear once.
                        if (!cPoints.Contains(cPS))
                        {
                            cPoints.Add(cPS);
                        }

                        if (!cPoints.Contains(cPE))
                        {
                            cPoints.Add(cPE);
                        }
                    }
                }
            }
            catch { }

            return cPoints;
        }
    }
}
