/*
 * Holds a drawing entity's point list together with its ObjectId, entity type, layer and closed
 * flag, and derives geometry from those points. The Points setter rounds elevations, Poly3D builds
 * a Polyline3d from the points on first read, and the Min/Max properties scan the points through
 * AnpUtil when no bound has been stored. The area and volume methods read the same list, and
 * TransformBy rewrites it in place.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriTra
{
    /// <summary>
    /// Questa classe viene utilizzata per contenere le informazioni di base delle entità in lista tipo punti e polilinee
    /// </summary>
    public class AnpEntity : IDisposable
    {
        private bool m_bIsNew;
        private ObjectId m_cObjectId;
        private AnpEntityType m_cEntityType;
        /// <summary>
        /// Cached polyline, built by the Poly3D getter and returned on later reads.
        /// </summary>
        private Polyline3d m_cPoly3D;
        private List<Point3d> m_cPoints;
        private string m_csLayer;

        // questi sono i punti di massimo e minimo, qualora non vengano specificati si applica la query in automatico su punti
        private double m_dMinX = 0.0;
        private double m_dMaxX = 0.0;
        private double m_dMinY = 0.0;
        private double m_dMaxY = 0.0;
        private double m_dMinZ = 0.0;
        private double m_dMaxZ = 0.0;

        public bool IsNew { get => m_bIsNew; set => m_bIsNew = value; }
        public ObjectId ObjectId { get => m_cObjectId; set => m_cObjectId = value; }
        public AnpEntityType EntityType { get => m_cEntityType; set => m_cEntityType = value; }
        public Polyline3d Poly3D
        {
            get
            {
                if (m_cPoly3D == null)
                {
                    // With no points the getter returns null and caches nothing, so a read made
                    // after points are added still builds the polyline.
                    if (m_cPoints == null || m_cPoints.Count == 0)
                    {
                        return null;
                    }

                    Point3dCollection cPoints = new Point3dCollection(m_cPoints.ToArray());
                    // The last argument, false, makes the polyline open.
                    m_cPoly3D = new Polyline3d(Poly3dType.SimplePoly, cPoints, false);
                }

                return m_cPoly3D;
            }
        }
        public void TransformBy(Matrix3d cMat)
        {
            // The new positions are collected first and then copied back into the same list
            // object, so any caller holding a reference to Points sees the transformed
            // coordinates.
            List<Point3d> cNewPoints = new List<Point3d>();
            foreach (Point3d cP in m_cPoints)
            {
                cNewPoints.Add(cP.TransformBy(cMat));
            }
            m_cPoints.Clear();
            m_cPoints.AddRange(cNewPoints);
        }
        public List<Point3d> Points
        {
            get
            {
                // The list is created on first read, so the getter never returns null and the
                // Min/Max scans always get a list.
                if (m_cPoints == null)
                {
                    m_cPoints = new List<Point3d>();
                }

                return m_cPoints;
            }
            set
            {
                // The setter copies the points into a fresh list, so later changes to the caller's
                // collection don't reach this one. Only Z is rounded, to three decimals; for
                // example, Z 105.23749 is stored as 105.237 while X and Y are kept unchanged.
                m_cPoints = new List<Point3d>();
                foreach (Point3d cP in value)
                {
                    double dZ = Math.Round(cP.Z, 3);
                    m_cPoints.Add(new Point3d(cP.X, cP.Y, dZ));
                }
            }
        }

        public string Layer { get => m_csLayer; set => m_csLayer = value; }

        private bool disposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region PROPRIETA'
        public double MinX
        {
            get
            {
                // A stored value of exactly 0 counts as unset. Assigning MinX = 0 therefore makes
                // reads return the smallest X found in Points.
                if (m_dMinX == 0)
                {
                    return AnpUtil.GetMinPointX(Points).X;
                }
                else
                {
                    return m_dMinX;
                }
            }
            set
            {
                m_dMinX = value;
            }
        }

        public double MaxX
        {
            get
            {
                if (m_dMaxX == 0)
                {
                    // As with MinX, a stored 0 makes the getter return the X of the point that
                    // AnpUtil reports as the maximum.
                    return AnpUtil.GetMaxPointX(Points).X;
                }
                else
                {
                    return m_dMaxX;
                }
            }
            set
            {
                m_dMaxX = value;
            }
        }

        public double MinY
        {
            get
            {
                if (m_dMinY == 0)
                {
                    // A stored 0 makes the getter fall back to the Y of the point that AnpUtil
                    // reports as the minimum.
                    return AnpUtil.GetMinPointY(Points).Y;
                }
                else
                {
                    return m_dMinY;
                }
            }
            set
            {
                m_dMinY = value;
            }
        }

        public double MaxY
        {
            get
            {
                if (m_dMaxY == 0)
                {
                    // A stored 0 makes the getter fall back to the Y of the point that AnpUtil
                    // reports as the maximum.
                    return AnpUtil.GetMaxPointY(Points).Y;
                }
                else
                {
                    return m_dMaxY;
                }
            }
            set
            {
                m_dMaxY = value;
            }
        }

        /// <summary>
        /// Prende il punto con quota minima
        /// </summary>
        public double MinZ
        {
            get
            {
                // No member of this class assigns m_dMinZ and there is no setter, so this branch
                // is the one taken and the value comes from the points.
                if (m_dMinZ == 0)
                {
                    return AnpUtil.GetMinPointZ(Points).Z;
                }
                else
                {
                    return m_dMinZ;
                }
            }
        }

        public double MinZEx(Matrix3d cMat3d)
        {
            if (m_dMinZ == 0)
            {
                // The matrix is passed to AnpUtil.GetMinPointZEx, and the Z of the point it
                // returns is used.
                return AnpUtil.GetMinPointZEx(Points, cMat3d).Z;
            }
            else
            {
                return m_dMinZ;
            }
        }

        /// <summary>
        /// Prende il punto con quota maggiore
        /// </summary>
        public double MaxZ
        {
            get
            {
                if (m_dMaxZ == 0)
                {
                    // m_dMaxZ is never assigned here either, so MaxZ is read from the points.
                    return AnpUtil.GetMaxPointZ(Points).Z;
                }
                else
                {
                    return m_dMaxZ;
                }
            }
        }

        /// <summary>
        /// Both constructors set this to false; only code in the same assembly can change it.
        /// </summary>
        public bool Closed { get; internal set; }


        #endregion

        /// <summary>
        /// This only records that disposal ran; the class releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                disposed = true;
            }
        }

        public AnpEntity()
        {
            Closed = false;
        }

        public AnpEntity(ObjectId cId, bool bIsNew)
        {
            m_cObjectId = cId;
            m_bIsNew = bIsNew;
            Closed = false;
        }

        ~AnpEntity()
        {
           Dispose(false);
        }

        /// <summary>
        /// Calcolo del volume del prisma considerando la superficie di una curva 3D e una quota
        /// </summary>
        /// <param name="dH">Lo spessore del prisma</param>
        /// <returns>Il volume calcolato</returns>
        public double CalcVolume(double dH)
        {
            // The volume is the triangle area times dH; for example, an area of 6 with dH 2 gives
            // 12.
            return GetAreaTriangolo()*dH;
        }
        /// <summary>
        /// Calcolo dell'area della curva utilizzando la formula di Erone
        /// </summary>
        /// <returns></returns>
        public double GetAreaTriangolo()
        {
            try
            {
                // Fewer than three points gives an area of 0. A null list throws inside the try
                // and ends in the catch, which also returns 0.
                if (m_cPoints.Count < 3)
                {
                    return 0;
                }

                Point3d cP1 = m_cPoints[0];
                Point3d cP2 = m_cPoints[1];
                Point3d cP3 = m_cPoints[2];

                // Distances are measured in 3D, so the area belongs to the possibly tilted
                // triangle of the first three points, not to its plan projection. Any points after
                // the third are ignored.
                double dA = cP1.DistanceTo(cP2);
                double dB = cP2.DistanceTo(cP3);
                double dC = cP3.DistanceTo(cP1);

                double dS = (dA + dB + dC) / 2.0;

                // Heron's formula. For sides 3, 4 and 5, s = 6 and the product is 6·3·2·1 = 36,
                // giving an area of 6. Abs keeps Sqrt away from a slightly negative product caused
                // by rounding when the points are almost collinear.
                return Math.Sqrt(Math.Abs(dS * (dS - dA) * (dS - dB) * (dS - dC)));
            }
            catch (Exception e)
            {
                // Errors are shown in the editor and reported as an area of 0.
                AnpPromptMng.EditorWriteMessage(e.Message);
                return 0;
            }
        }

        public double GetArea2D()
        {
            // Elevations are dropped, a polyline is built from the flattened points, and its Area
            // is returned, so this is the area in plan.
            return AnpPolylineMng.GetPolyline(AnpPolylineMng.GetPoints3DNoElevation(m_cPoints)).Area;
        }
    }
}
