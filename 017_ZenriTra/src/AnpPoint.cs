/*
 * Models a named AutoCAD point that carries a Point3d position, a kept copy of its starting
 * position, ObjectIds of linked drawing entities and assorted numeric and text attributes,
 * alongside a lighter AnpPoint3d holding three plain doubles. AnpPoint identity rests on position
 * alone: Equals and GetHashCode both use Point, so hash-based collections treat points at the same
 * coordinates as one. Coordinate accessors round to three decimals on read, while setters rebuild
 * the whole Point3d. Both classes implement IDisposable through the same pattern that sets a
 * disposed flag.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public class AnpPoint : IDisposable
    {
        string m_csName = "";
        string m_csAttach;
        Point3d m_cPoint;
        int m_nIndex;
        int m_NumPoint;
        string m_csCodice = "";
        string m_csCommento;
        AnpCode m_cCode;
        string m_csGroupName = "";
        /// <summary>
        /// Backs PointLocal; the first two constructors set it equal to the position, and later
        /// changes through Point, X, Y, Z or TextZ leave it untouched, so it keeps the
        /// constructor's position.
        /// </summary>
        Point3d m_cPointOld;
        ObjectId m_cObjectId;
        AnpPointType m_cPointType;
        int m_nSterroRiporto;
        string m_csPicchetto;
        Point3d m_cProfileSectPoint;
        double m_dDiffQuota;
        double m_dQuotaProj;
        ObjectId m_cTextQuota;
        ObjectId m_cNomeObjectId;
        ObjectId m_cCodeObjectId;
        /// <summary>
        /// Field initializers give every constructor the same defaults: ColorIndex -1, IsSelected
        /// true and both angles 45.
        /// </summary>
        short m_nColorIndex = -1;
        bool m_bIsSelected = true;
        double m_dAngleSup = 45;
        double m_dAngleInf = 45;
        #region dispose
        private bool disposed;
        #endregion

        #region property
        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }
        public string Attach
        {
            get { return m_csAttach; }
            set { m_csAttach = value; }
        }
        public Point3d Point
        {
            get { return m_cPoint; }
            set { m_cPoint = value; }
        }

        /// <summary>
        /// Compares only positions, through Point3d.Equals; name, code and every other attribute
        /// are ignored, and a null or non-AnpPoint argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            AnpPoint cOther = obj as AnpPoint;
            if (cOther == null)
            { return false; }
            return (cOther.Point.Equals(this.Point));
        }

        /// <summary>
        /// Hashes the same Point that Equals compares, so two equal points share a hash code, as
        /// Dictionary and HashSet require.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Point.GetHashCode();
        }

        public int Index
        {
            // Recomputes the index from Name on every read and overwrites m_nIndex; the int cast
            // truncates toward zero, so a name converting to 12.7 gives 12. A result of 0 is
            // reported as 999999999, which places such points after any smaller index when sorted
            // by Index.
            get
            {
                m_nIndex = (int)AnpCommon.ConvertToDouble(m_csName);
                if (m_nIndex == 0)
                { return (999999999); }
                else
                { return (m_nIndex); }
            }
            set { m_nIndex = value; }
        }
        public int NumPoint
        {
            get { return m_NumPoint; }
            set { m_NumPoint = value; }
        }
        public string Codice
        {
            get { return m_csCodice; }
            set { m_csCodice = value; }
        }
        public string Commento
        {
            get { return m_csCommento; }
            set { m_csCommento = value; }
        }
        public AnpCode Code
        {
            get { return m_cCode; }
            set { m_cCode = value; }
        }
        public string GroupName
        {
            get { return m_csGroupName; }
            set { m_csGroupName = value; }
        }
        public Point3d PointLocal
        {
            get { return m_cPointOld; }
            set { m_cPointOld = value; }
        }
        public ObjectId ObjectId
        {
            get { return m_cObjectId; }
            set { m_cObjectId = value; }
        }
        internal AnpPointType PointType
        {
            get { return m_cPointType; }
            set { m_cPointType = value; }
        }
        public int SterroRiporto
        {
            get { return m_nSterroRiporto; }
            set { m_nSterroRiporto = value; }
        }
        public string Picchetto
        {
            get { return m_csPicchetto; }
            set { m_csPicchetto = value; }
        }
        public Point3d ProfileSectPoint
        {
            get { return m_cProfileSectPoint; }
            set { m_cProfileSectPoint = value; }
        }
        public double DiffQuota
        {
            get { return m_dDiffQuota; }
            set { m_dDiffQuota = value; }
        }

        public short ColorIndex
        {
            get { return m_nColorIndex; }
            set { m_nColorIndex = value; }
        }

        public bool IsSelected
        {
            get { return m_bIsSelected; }
            set { m_bIsSelected = value; }
        }

        /// <summary>
        /// Reads round to three decimals, so 1.23456 reads as 1.235; the setter keeps full
        /// precision and builds a new Point3d, because the struct's components are read-only.
        /// </summary>
        public double X
        {
            get { return Math.Round(m_cPoint.X, 3); }
            set
            { m_cPoint = new Point3d(value, m_cPoint.Y, m_cPoint.Z); }
        }
        public double Y
        {
            get { return Math.Round(m_cPoint.Y, 3); }
            set { m_cPoint = new Point3d(m_cPoint.X, value, m_cPoint.Z); }
        }
        public double Z
        {
            get { return Math.Round(m_cPoint.Z, 3); }
            set { m_cPoint = new Point3d(m_cPoint.X, m_cPoint.Y, value); }
        }
        /// <summary>
        /// Exactly zero yields the fixed text 0.000; any other value is rounded to three decimals
        /// and formatted by ToString with the current culture, which drops trailing zeros, so 2.5
        /// gives 2.5 and 0.0001 gives 0.
        /// </summary>
        public string TextX
        {
            get
            {
                if (m_cPoint.X == 0)
                { return ("0.000"); }
                else
                { return (Math.Round(m_cPoint.X, 3).ToString()); }
            }
        }
        public string TextY
        {
            get
            {
                if (m_cPoint.Y == 0)
                { return ("0.000"); }
                else
                { return (Math.Round(m_cPoint.Y, 3).ToString()); }
            }
        }
        public string TextZ
        {
            get
            {
                if (m_cPoint.Z == 0)
                { return ("0.000"); }
                else
                { return (Math.Round(m_cPoint.Z, 3).ToString()); }
            }
            // Converts the text through AnpCommon.ConvertToDouble and replaces only the Z
            // component, keeping X and Y.
            set
            {
                double dA = AnpCommon.ConvertToDouble(value);
                m_cPoint = new Point3d(m_cPoint.X, m_cPoint.Y, dA);
            }
        }
        public double QuotaProj
        {
            get { return m_dQuotaProj; }
            set { m_dQuotaProj = value; }
        }
        public ObjectId QuotaObjectId
        {
            get { return m_cTextQuota; }
            set { m_cTextQuota = value; }
        }
        public ObjectId NomeObjectId
        {
            get { return m_cNomeObjectId; }
            set { m_cNomeObjectId = value; }
        }
        public ObjectId CodeObjectId
        {
            get { return m_cCodeObjectId; }
            set { m_cCodeObjectId = value; }
        }
        public double AngleSup
        { get { return m_dAngleSup; } set { m_dAngleSup = value; } }
        public double AngleInf
        { get { return m_dAngleInf; } set { m_dAngleInf = value; } }


        #endregion
        #region costructor
        /// <summary>
        /// Records the position twice, as Point and as the PointLocal copy, so the starting
        /// position survives later edits to Point.
        /// </summary>
        public AnpPoint(string csName, Point3d cPoint, AnpPointType cPointType)
        {
            m_csName = csName;
            m_cPoint = cPoint;
            m_cPointOld = cPoint;
            m_cPointType = cPointType;
        }
        /// <summary>
        /// Same as the previous constructor, but also stores the description as Codice.
        /// </summary>
        public AnpPoint(string csName, Point3d cPoint, AnpPointType cPointType, string csDescr)
        {
            m_csName = csName;
            m_cPoint = cPoint;
            m_cPointOld = cPoint;
            m_cPointType = cPointType;
            m_csCodice = csDescr;
        }
        /// <summary>
        /// Sets only ProfileSectPoint; Point and PointLocal stay at the default Point3d of all
        /// zeros and Name stays empty, so Equals treats every point built this way as equal until
        /// Point is set.
        /// </summary>
        public AnpPoint(Point3d cProfileSectPoint)
        {
            m_cProfileSectPoint = cProfileSectPoint;
        }
        public AnpPoint()
        {
        }
        #endregion


        /// <summary>
        /// Runs the shared Dispose(bool) and tells the garbage collector to skip the finalizer,
        /// since disposal has already run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Tests the current Point, not PointLocal, against the vertex list through
        /// AnpUtil.PointInPolygon.
        /// </summary>
        public bool IsPointInPolygon(List<Point3d> cVertex)
        {
            return AnpUtil.PointInPolygon(Point, cVertex);
        }

        #region dispose
        /// <summary>
        /// Sets the disposed flag on the first call; repeat calls find it set and do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        { if (!disposed) { disposed = true; } }
        /// <summary>
        /// Runs only when Dispose was never called, since Dispose suppresses finalization, and
        /// routes through Dispose(false).
        /// </summary>
        ~AnpPoint()
        {
            Dispose(false);
        }
        #endregion


    }

    /// <summary>
    /// Holds coordinates as three independent doubles that can be set one at a time, unlike the
    /// components of a Point3d.
    /// </summary>
    public class AnpPoint3d : IDisposable
    {
        double m_dX;
        double m_dY;
        double m_dZ;
        #region dispose
        private bool disposed;
        #endregion

        /// <summary>
        /// restituisce un punto 3d di AutoCAD
        /// </summary>
        public Point3d Point()
        {
            // Builds a new Point3d on each call, so edits to X, Y or Z made afterwards don't reach
            // a result already returned.
            return new Point3d(X, Y, Z);
        }
        public double X
        {
            get { return m_dX; }
            set { m_dX = value; }
        }
        public double Y
        {
            get { return m_dY; }
            set { m_dY = value; }
        }
        public double Z
        {
            get { return m_dZ; }
            set { m_dZ = value; }
        }

        #region costructor
        public AnpPoint3d(double dX, double dY, double dZ)
        {
            m_dX = dX;
            m_dY = dY;
            m_dZ = dZ;
        }
        #endregion
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #region dispose
        protected virtual void Dispose(bool disposing)
        { if (!disposed) { disposed = true; } }
        /// <summary>
        /// Reached only if Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~AnpPoint3d()
        {
            Dispose(false);
        }
        #endregion


    }


}
