/*
 * Wraps a native polygon referenced by an int handle and forwards its name, particella fields,
 * type and geometry to analistjobs.dll. Vertices are read by index and wrapped as AnPolygonVertex
 * objects. GetItems is the shared path used by GetPoint and GetCoords. Area and perimeter both
 * come from a single native GetGeoData call, and CalcAreaCatastale stores the rounded area back
 * into ParticellaArea as text. The point-list form of IsDividente depends on a call order: the
 * shared vertex buffer in Analist is reset and filled, and only then is the native test run.
 * AnPolygonal adds only a constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Globalization;

namespace AnJobs
{
    public class AnPolygon: AnObject
    {
        #region DLL Import

        /// <summary>
        /// Native test of whether another polygon, given by its handle, divides this one within
        /// dTol. Only a result of 1 counts as yes.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonIsDiv", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int iIsDiv(int hHandle, int hHandleDiv, double dTol);
        /// <summary>
        /// Takes no points directly. It reads the vertex buffer that IsDividente fills through
        /// Analist just before the call.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonIsDivByPoints", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int iIsDivByPoints(int hHandle, double dTol);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetParticella", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void GetParticella(int hHandle, StringBuilder csbName);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetParticellaMadre", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void GetParticellaMadre(int hHandle, StringBuilder csbName);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonDeleteContents", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void iDeleteContents(int hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetPointsCount", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int iGetPointsCount(int hStationPF);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetPointAt", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int GetPointAt(int hHandle, int nIndex);
        /// <summary>
        /// Fills the caller's buffer with the polygon name. The Name getter supplies 512
        /// characters.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetName", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void GetName(int hHandle, StringBuilder csbName);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetArea", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void GetArea(int hHandle, StringBuilder csbName);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonSetName", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void SetName(int hHandle, string csName);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonSetParticella", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void SetParticella(int hHandle, string csName);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonSetParticellaArea", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void SetParticellaArea(int hHandle, string csName);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetParticellaArea", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void GetParticellaArea(int hHandle, StringBuilder csbName);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonSetParticellaMadre", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void SetParticellaMadre(int hHandle, string csName);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetParticellaMadrePrp", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void GetParticellaMadrePrp(int hHandle, StringBuilder csbName);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonSetParticellaMadrePrp", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void SetParticellaMadrePrp(int hHandle, string csName);
        /// <summary>
        /// Returns area and perimeter together. Area and Perimetro each call it and keep only one
        /// output.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetGeoData", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int GetGeoData(int hHandle, out double dArea, out double hPer);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonCreateVertex", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int iCreateVertex(int hHandle, string csName, int nColor, int nLineType);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonAddVertex", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int iAddVertex(int hHandle, string csName, int nColor, int nLineType);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetType", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int iGetType(int hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonIsPuntoVertice", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int iIsPuntoVertice(int hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonSetType", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void iSetType(int hHandle, int nVal);
        /// <summary>
        /// Writes the barycentre straight into two doubles; GetBary passes the point's X and Y.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetBary", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int iGetBary(int hHandle, out double dX, out double dY);

        #endregion
        #region Proprietà
        /// <summary>
        /// Recupera/sostituisci il tipo che determina se il poligono è proiettato tra le poligonali e rappresentato
        /// oppure non attivo.
        /// </summary>
        public int Type
        {
            get
            {
                return iGetType(m_hHandle);
            }
            set
            {
                iSetType(m_hHandle, value);
            }
        }
        /// <summary>
        /// Esegui il test su punto vertice.
        /// Punto vettice è un punto per il quale si è attivato un ramo di poligonale che ancora non è stato chiuso.
        /// </summary>
        public bool
        PuntoVertice
        {
            // Only a native result of exactly 1 counts as true.
            get
            {
                if (iIsPuntoVertice(m_hHandle) != 1) return false;
                return true;
            }
        }
        #endregion

        #region Metodi
        /// <summary>
        /// Costruttore di default
        /// </summary>
        protected
        AnPolygon()
        {
            m_hHandle = 0;
        }
        /// <summary>
        /// Costruttore, inizializza il poligono sull'handle passato 
        /// </summary>
        /// <param name="hHandle"></param>
        public
        AnPolygon(int hHandle)
        {
            // A zero handle leaves m_hHandle unassigned.
            if (hHandle == 0) return;
            m_hHandle = hHandle;
        }
        /// <summary>
        /// Cancella tutti i punti al suo interno
        /// </summary>
        public override void
        Clear()
        {
            iDeleteContents(m_hHandle);
        }
        /// <summary>
        /// Recupera il numero dei vertici
        /// </summary>
        /// <returns></returns>
        public int
        GetPointsCount()
        {
            return iGetPointsCount(m_hHandle);
        }
        /// <summary>
        /// Recupera l'area del poligono
        /// </summary>
        /// <returns></returns>
        public double
        Area
        {
            // Each read makes a new native call. Reading Area and then Perimetro calls GetGeoData
            // twice.
            get
            {
                double dArea, dPer;

                GetGeoData(m_hHandle, out dArea, out dPer);
                return dArea;
            }
        }
        /// <summary>
        /// Recupera il perimetro del poligono
        /// </summary>
        /// <returns></returns>
        public double
        Perimetro
        {
            get
            {
                double dArea, dPer;

                GetGeoData(m_hHandle, out dArea, out dPer);
                return dPer;
            }
        }
        /// <summary>
        /// Recupera il booleano relativo alla chiusura del poligono
        /// </summary>
        /// <returns></returns>
        public bool
        Closed
        {
            // Closure is decided by vertex names, not coordinates. With 2 or fewer vertices the
            // result is always false. Vertices A, B, C, A give a count of 4 with matching first
            // and last names, so true; A, B, C give false.
            get
            {
                int hPoint;
                AnPolygonVertex cVert;

                int nCount = GetPointsCount();
                if (nCount <= 2) return false;
                hPoint = GetPointAt(m_hHandle, 0);
                cVert = new AnPolygonVertex(hPoint);
                hPoint = GetPointAt(m_hHandle, nCount - 1);
                AnPolygonVertex cVertLast = new AnPolygonVertex(hPoint);
                if (cVert.Name == cVertLast.Name)
                    return true;
                return false;

            }
        }
        /// <summary>
        /// Recupera/Sostituisce il nome del poligono
        /// </summary>
        /// <returns></returns>
        public string
        Name
        {
            get
            {
                StringBuilder csbName;

                // Name and Particella use 512-character buffers, while the area and madre fields
                // below use 128.
                csbName = new StringBuilder(512);
                GetName(m_hHandle, csbName);
                return csbName.ToString();
            }
            set
            {
                SetName(m_hHandle, value);
            }
        }
        /// <summary>
        /// Recupera/Sostituisci la particella
        /// </summary>
        /// <returns></returns>
        public string
        Particella
        {
            get
            {
                StringBuilder csbName;

                csbName = new StringBuilder(512);
                GetParticella(m_hHandle, csbName);
                return csbName.ToString();
            }
            set
            {
                SetParticella(m_hHandle, value);
            }
        }
        /// <summary>
        /// Recupera/Sostituisci l'area della particella
        /// </summary>
        /// <returns></returns>
        public string
        ParticellaArea
        {
            get
            {
                StringBuilder csbName;

                // The particella area is stored as a string, not a number; CalcAreaCatastale
                // writes it in whole units.
                csbName = new StringBuilder(128);
                GetParticellaArea(m_hHandle, csbName);
                return csbName.ToString();
            }
            set
            {
                SetParticellaArea(m_hHandle, value);
            }
        }
        /// <summary>
        /// Recupera/Sostituisci la particella Madre
        /// </summary>
        /// <returns></returns>
        public string
        ParticellaMadre
        {
            get
            {
                StringBuilder csbName;

                csbName = new StringBuilder(128);
                GetParticellaMadre(m_hHandle, csbName);
                return csbName.ToString();
            }
            set
            {
                SetParticellaMadre(m_hHandle, value);
            }
        }
        /// <summary>
        /// Recupera/Sostituisci la particella Madre Provvisoria
        /// </summary>
        /// <returns></returns>
        public string
        ParticellaMadrePrp
        {
            get
            {
                StringBuilder csbName;

                csbName = new StringBuilder(128);
                GetParticellaMadrePrp(m_hHandle, csbName);
                return csbName.ToString();
            }
            set
            {
                SetParticellaMadrePrp(m_hHandle, value);
            }
        }

        /// <summary>
        /// Recupera l'insieme dei vertici
        /// </summary>
        public void
        GetItems(List<AnPolygonVertex> cList)
        {
            // Clears the list first, then wraps the vertex handle at each index from 0 to count -
            // 1.
            cList.Clear();
            int nC = GetPointsCount();
            for (int i = 0; i < nC; i++)
            {
                int hPoint = GetPointAt(m_hHandle, i);
                AnPolygonVertex cVertex = new AnPolygonVertex(hPoint);
                cList.Add(cVertex);
            }
        }
        /// <summary>
        /// Aggiungi un vertice
        /// </summary>
        /// <param name="csVertex"></param>
        /// <param name="nColor"></param>
        /// <param name="nType"></param>
        public AnPolygonVertex
        AddVertex(string csVertex, int nColor, int nType)
        {
            // Wraps whatever handle native code returns for the new vertex, named csVertex, with
            // the given colour and line type.
            int hVertex = iAddVertex(m_hHandle, csVertex, nColor, nType);
            AnPolygonVertex cVertex = new AnPolygonVertex(hVertex);
            return cVertex;
        }
        /// <summary>
        /// Recupera il baricentro del poligono
        /// </summary>
        /// <returns></returns>
        internal
        AnPoint2d GetBary()
        {
            // Passing X and Y as out arguments compiles only because AnPoint2d exposes them as
            // fields, not properties.
            AnPoint2d cPoint = new AnPoint2d();
            iGetBary(m_hHandle, out cPoint.X,out cPoint.Y);
            return cPoint;
        }
        internal
        bool GetPoint(int nIndex,AnPoint3d cP1)
        {
            // Only the upper bound is checked. A negative index passes this check and reaches the
            // list indexer, which throws ArgumentOutOfRangeException. Every vertex is wrapped just
            // to read one.
            if (nIndex >= GetPointsCount()) return false;
            List<AnPolygonVertex> cVert=new List<AnPolygonVertex>();
            GetItems(cVert);
            AnPolygonVertex cPf=cVert[nIndex];
            return cPf.GetCoord(cP1);
        }
        /// <summary>
        /// Recupera le coordinate di tutti i vertici del poligono: il calcolo viene fatto trammite i vertici
        /// </summary>
        /// <param name="cList"></param>
        public
        void GetCoords(List<AnPoint3d> cList)
        {
            // Appends to cList without clearing it. A vertex whose GetCoord returns false still
            // adds a point that keeps the values AnPoint3d's constructor set.
            List<AnPolygonVertex> cVert=new List<AnPolygonVertex>();
            GetItems(cVert);
            foreach(AnPolygonVertex cV in cVert)
            {
                AnPoint3d cPoint=new AnPoint3d();
                cV.GetCoord(cPoint);
                cList.Add(cPoint);
            }
        }
        /// <summary>
        /// Funzione che consente di testare la polilinea: la polilina non deve ssere memorizzata in un poligono
        /// </summary>
        /// <param name="cPoints"></param>
        /// <param name="dTol"></param>
        /// <returns></returns>
        internal
        bool IsDividente(List<AnPoint3d> cPoints,double dTol)
        {
            // With fewer than 2 points the method returns false without touching the shared
            // buffer.
            if (cPoints.Count < 2) return false;
            // The buffer must be reset before the adds; otherwise points from an earlier call
            // would also reach iIsDivByPoints.
            Analist.VertexBufferInit();
            foreach (AnPoint3d cP in cPoints)
            {
                Analist.VertexBufferAdd(cP);
            }
            int hRep = iIsDivByPoints(m_hHandle,dTol);
            if (hRep != 1) return false;
            return true;
        }
        /// <summary>
        /// Funzione che consente di testare la particella attraverso una polilinea
        /// La prima e l'ultima particella serve ad individuare gli inizi di linea
        /// </summary>
        /// <param name="cPolyDiv"></param>
        /// <returns></returns>
        internal
         bool IsDividente(AnPolygon cPolyDiv,double dTol)
        {
            // A null polygon returns false before any native call.
            if (cPolyDiv == null) return false;
            int hRep = iIsDiv(m_hHandle, cPolyDiv.Handle,dTol);
            if (hRep != 1) return false;
            return true;
        }
        /// <summary>
        /// Calcola area catastale sulla base dell'area della particella
        /// </summary>
        /// <returns></returns>
        internal
        double CalcAreaCatastale()
        {
            // The area is formatted as "N0" under the invariant culture, which rounds to an
            // integer with comma group separators; the commas are then removed. For example,
            // 12345.6 becomes "12,346" and then "12346". The return value is the unrounded area.
            double dArea = Area;
            string csVal=dArea.ToString("N0", CultureInfo.InvariantCulture);
            csVal = csVal.Replace(",", "");
            ParticellaArea = csVal;
            return dArea;
        }
        #endregion


    }
    /// <summary>
    /// Polygonal class
    /// </summary>
    public class
    AnPolygonal : AnPolygon
    {
        /// <summary>
        /// The implicit base call runs the protected AnPolygon constructor, which sets the handle
        /// to 0. A nonzero hHandle then replaces it.
        /// </summary>
        public
        AnPolygonal(int hHandle)
        {
            if (hHandle == 0) return;
            m_hHandle = hHandle;
        }
    }
}
