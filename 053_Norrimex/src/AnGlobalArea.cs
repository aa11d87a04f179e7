/*
 * Describes one named area: a type, a parent name, a nominal area, a centroid, an engine polygon
 * and a list of points, plus lists of linked areas and property entries. The real surface comes
 * from the polygon. The nominal surface is a stored value that falls back to the real one while it
 * is zero. Several read-only properties forward to the polygon and return a default when no
 * polygon is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using AnJobs;

namespace Norrimex
{
    public class AnGlobalArea
    {
        private string m_csName;
        private string m_csPartMadre;
        private string m_csType;
        private double m_dAreaNominale;
        private AnJobs.AnPoint3d m_cBaricentro;
        private AnJobs.AnPolygon m_cAnPolygon;

        /// <summary>
        /// Backs Visible, so every new area starts visible.
        /// </summary>
        private bool m_cIsChecked = true;

        private List<AnGlobalPoint> m_cPolyPoints = new List<AnGlobalPoint>(); // Stores 2d/3d coordinates of points
        private List<AnGlobalArea> cAreeAnnesse = new List<AnGlobalArea>();
        private List<AnData> cParticellePropNames = new List<AnData>();

        private bool bIsProposta;

        /// <summary>
        /// Natura starts at this fixed code and Classe at an empty string, while Qualita stays null
        /// until it is set.
        /// </summary>
        private string m_csNatura = "SN";
        private AnData m_csQualita;
        private string m_csClasse = "";
        
        public string Name { get { return m_csName; } set { m_csName = value; } }
        public string PartMadre { get { return m_csPartMadre; } set { m_csPartMadre = value; } }
        public string Type { get { return m_csType; } set { m_csType = value; } }
        public bool Visible { get { return m_cIsChecked; } set { m_cIsChecked = value; } }
        public double SuperficieReale { get { return GetArea(); } }//read only
        /// <summary>
        /// A stored zero means there is no nominal area, so the getter returns GetArea instead. An
        /// area built with dArea 0 and a polygon reporting 120.5 reads 120.5 here, and setting 0
        /// later switches back to the computed value.
        /// </summary>
        public double SuperficieNominale { get { if(m_dAreaNominale == 0) return GetArea(); return m_dAreaNominale; } set { m_dAreaNominale = value; } }
        public AnPoint3d Baricentro { get { return m_cBaricentro; } set { m_cBaricentro = value; } }

        public List<AnGlobalPoint> PolyPoints { get { return m_cPolyPoints; } set { m_cPolyPoints = value; } }
        public AnJobs.AnPolygon AnPolygon { get { return m_cAnPolygon; } set { m_cAnPolygon = value; } }
        public List<AnGlobalArea> AreeAnnesse { get { return cAreeAnnesse; } set { cAreeAnnesse = value; } }
        public List<AnData> ParticellePropNames { get { return cParticellePropNames; } set { cParticellePropNames = value; } }
        public bool IsProposta { get { return bIsProposta; } set { bIsProposta = value; } }

        public string Natura { get { return m_csNatura; } set { m_csNatura = value; } }
        public AnData Qualita { get { return m_csQualita; } set { m_csQualita = value; } }
        public string Classe { get { return m_csClasse; } set { m_csClasse = value; } }
        /// <summary>Numero della particella (dal poligono del motore; senza poligono, il nome).</summary>
        public string Particella { get { return m_cAnPolygon != null ? m_cAnPolygon.Particella : m_csName; } }
        /// <summary>True se il poligono dell'area è chiuso.</summary>
        public bool IsClosed { get { return m_cAnPolygon != null && m_cAnPolygon.Closed; } }
        /// <summary>Perimetro del poligono dell'area (0 senza poligono).</summary>
        public double Perimetro { get { return m_cAnPolygon != null ? m_cAnPolygon.Perimetro : 0.0; } }


        /// <summary>
        /// Only name, type and nominal area are set here. The polygon and the points stay empty, so
        /// SuperficieReale reads 0 until both are filled.
        /// </summary>
        public AnGlobalArea(string csName, string csType, double dArea)
        {
            m_csName = csName;
            m_csType = csType;
            m_dAreaNominale = dArea;
        }

        /// <summary>
        /// The point list only gates the result: with no points it returns 0 even if a polygon is
        /// set, and with points but no polygon it also returns 0. Otherwise the polygon recomputes
        /// its area on every call, so each read of SuperficieReale repeats the calculation.
        /// </summary>
        public double GetArea()
        {
            if (m_cPolyPoints == null || m_cPolyPoints.Count == 0)
                return 0.0;

            if (AnPolygon != null)
            {
                AnPolygon.CalcAreaCatastale();
                return AnPolygon.Area;
            }

            return 0.0;
        }
    }
}
