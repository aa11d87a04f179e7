/*
 * Wraps a native polygon, addressed by a handle, whose vertices, name, type and several text
 * fields live on the native side. Almost every member forwards to one analistjobs.dll export and
 * converts the result into a managed string, double or wrapper object. Vertex access follows a
 * count-then-index pattern: GetItems asks for the count, then fetches each vertex handle and wraps
 * it in AnPolygonVertex. GetPoint, GetCoords and Closed build on that pattern. Division tests work
 * either against another polygon's handle or against a point list staged in the vertex buffer of
 * Analist before the native call. IdHatch is the only state kept purely in managed memory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Runtime.InteropServices;

namespace AnJobs
{
    public class AnPolygon : AnObject
    {
        /// <summary>
        /// Verifica se un poligono dividente divide l'oggetto che lo invoca
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonIsDiv",
                   ExactSpelling = true,
                   CharSet = CharSet.Unicode,
                   CallingConvention = CallingConvention.Cdecl)]
        private static extern int iIsDiv(
             UIntPtr hHandle,
             UIntPtr hHandleDiv,
             double dTol);

        /// <summary>
        /// Verifica se un poligono dividente divide l'oggetto che lo invoca attraverso i punti
        /// nel buffer dei vertici
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonIsDivByPoints",
                   ExactSpelling = true,
                   CharSet = CharSet.Unicode,
                   CallingConvention = CallingConvention.Cdecl)]
        private static extern int iIsDivByPoints(
             UIntPtr hHandle,
             double dTol);

        /// <summary>
        /// Getters of this form write into the caller's StringBuilder, and each property below
        /// chooses the capacity it passes, either 512 or 128 characters.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetParticella",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern void GetParticella(
             UIntPtr hHandle,
             StringBuilder csbName);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetParticellaMadre",
          ExactSpelling = true,
          CharSet = CharSet.Unicode,
          CallingConvention = CallingConvention.Cdecl)]
        private static extern void GetParticellaMadre(
             UIntPtr hHandle,
             StringBuilder csbName);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonDeleteContents",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern void iDeleteContents(UIntPtr hHandle);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetPointsCount",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern int iGetPointsCount(UIntPtr hStationPF);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetPointAt",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern UIntPtr GetPointAt(
                  UIntPtr hHandle,
                  int nIndex);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetName",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern void GetName(
             UIntPtr hHandle,
             StringBuilder csbName);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetArea",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern void GetArea(
             UIntPtr hHandle,
             StringBuilder csbName);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonSetName",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetName(
             UIntPtr hHandle,
             string csName);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonSetParticella",
                    ExactSpelling = true,
                    CharSet = CharSet.Unicode,
                    CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetParticella(
             UIntPtr hHandle,
            string csName);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonSetParticellaArea",
                    ExactSpelling = true,
                    CharSet = CharSet.Unicode,
                    CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetParticellaArea(
             UIntPtr hHandle,
            string csName);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetParticellaArea",
                    ExactSpelling = true,
                    CharSet = CharSet.Unicode,
                    CallingConvention = CallingConvention.Cdecl)]
        private static extern void GetParticellaArea(
             UIntPtr hHandle,
            StringBuilder csbName);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonSetParticellaMadre",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetParticellaMadre(
             UIntPtr hHandle,
            string csName);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetParticellaMadrePrp",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern void GetParticellaMadrePrp(
             UIntPtr hHandle,
            StringBuilder csbName);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonSetParticellaMadrePrp",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetParticellaMadrePrp(
             UIntPtr hHandle,
            string csName);

        /// <summary>
        /// Returns area and perimeter together in one call; Area and Perimetro do not read the int
        /// result.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetGeoData",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetGeoData(
             UIntPtr hHandle,
             out double dArea,
             out double dPer);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonCreateVertex",
                    ExactSpelling = true,
                    CharSet = CharSet.Unicode,
                    CallingConvention = CallingConvention.Cdecl)]
        private static extern UIntPtr iCreateVertex(
            UIntPtr hHandle,
            string csName,
            int nColor,
            int nLineType);

        /// <summary>
        /// Appends a vertex with the given name, color and line type, and returns its native handle
        /// for AddVertex to wrap.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonAddVertex",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern UIntPtr iAddVertex(
            UIntPtr hHandle,
            string csName,
            int nColor,
            int nLineType);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetType",
          ExactSpelling = true,
          CharSet = CharSet.Unicode,
          CallingConvention = CallingConvention.Cdecl)]
        private static extern int iGetType(UIntPtr hHandle);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonIsPuntoVertice",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern int iIsPuntoVertice(UIntPtr hHandle);

        [DllImport("analistjobs.dll", EntryPoint = "anPolygonSetType",
          ExactSpelling = true,
          CharSet = CharSet.Unicode,
          CallingConvention = CallingConvention.Cdecl)]
        private static extern void iSetType(UIntPtr hHandle, int nVal);

        /// <summary>
        /// Fills both coordinates in one call; GetBary does not read the int result.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonGetBary",
          ExactSpelling = true,
          CharSet = CharSet.Unicode,
          CallingConvention = CallingConvention.Cdecl)]
        private static extern int iGetBary(
             UIntPtr hHandle,
             out double dX,
             out double dY);

        /// <summary>
        /// Getter/Setter tipo di poligono
        /// </summary>
        public int Type
        {
            // The int is passed through unchecked in both directions; its values are defined on
            // the native side.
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
        /// Getter stato di un poligono di richiusura
        /// </summary>
        public Boolean PuntoVertice
        {
            get
            {
                // True only when the native result is exactly 1.
                return iIsPuntoVertice(m_hHandle) == 1;
            }
        }

        /// <summary>
        /// Derived classes such as AnPolygonal call this constructor implicitly, so they start from
        /// a zero handle before storing their own.
        /// </summary>
        protected AnPolygon()
        {
            m_hHandle = UIntPtr.Zero;
        }

        public AnPolygon(UIntPtr hHandle)
        {
            // A zero handle is not stored, so m_hHandle keeps the value it had before this body
            // ran.
            if (hHandle == UIntPtr.Zero) return;

            m_hHandle = hHandle;
        }

        public override void Clear()
        {
            // Deletes the contents through the polygon's own handle; vertex wrappers obtained
            // earlier from GetItems or AddVertex are not touched here.
            iDeleteContents(m_hHandle);
        }

        public int GetPointsCount()
        {
            return iGetPointsCount(m_hHandle); 
        }

        public double Area
        {
            get
            {
                // The initial zeros are overwritten by the native call. Perimetro makes the same
                // call and keeps the other value, so reading both costs two native calls.
                double dArea = 0;
                double dPer = 0;
                GetGeoData(m_hHandle, out dArea, out dPer);
                return dArea;
            }
        }

        public double Perimetro
        {
            get
            {
                double dArea = 0;
                double dPer = 0;
                GetGeoData(m_hHandle, out dArea, out dPer);
                return dPer;
            }
        }

        public Boolean Closed
        {
            get
            {
                // With two or fewer vertices the polygon is reported open, even if the endpoints
                // share a name.
                int nCount = GetPointsCount();
                if (nCount <= 2) return false;

                UIntPtr hHandle = GetPointAt(m_hHandle, 0);
                AnPolygonVertex cV1 = new AnPolygonVertex(hHandle);

                hHandle = GetPointAt(m_hHandle, nCount - 1);
                AnPolygonVertex cVLast = new AnPolygonVertex(hHandle);

                // Closure is decided by vertex name, not by coordinates. For vertices A, B, C, A
                // the count is 4 and indices 0 and 3 are both named A, so the result is true;
                // coincident points with different names give false.
                if (cV1.Name == cVLast.Name) return true;
                
                return false;
            }
        }
        
        /// <summary>
        /// Getter/Setter name poligono
        /// </summary>
        public string Name
        {
            get
            {
                // A 512-character buffer receives the name; Particella uses the same capacity,
                // while the other text properties use 128.
                StringBuilder sbKey = new StringBuilder(512);
                GetName(m_hHandle, sbKey);
                return sbKey.ToString();
            }

            set
            {
                SetName(m_hHandle, value);
            }
        }

        public string ColoredName()
        {
            // Removes every hyphen from Particella, so "12-3-A" becomes "123A". Each call reads
            // Particella from native code again.
            return Particella.Replace("-", "");
        }

        /// <summary>
        /// Getter/Setter Particella
        /// </summary>
        public string Particella
        {
            get
            {
                StringBuilder sbKey = new StringBuilder(512);
                GetParticella(m_hHandle, sbKey);
                return sbKey.ToString();
            }

            set
            {
                SetParticella(m_hHandle, value);
            }
        }

        /// <summary>
        /// Getter/Setter area particella
        /// </summary>
        public string ParticellaArea
        {
            get
            {
                // Returns the text that CalcAreaCatastale writes; the 128-character buffer bounds
                // what the native side is given.
                StringBuilder sbKey = new StringBuilder(128);
                GetParticellaArea(m_hHandle, sbKey);
                return sbKey.ToString();
            }

            set
            {
                SetParticellaArea(m_hHandle, value);
            }
        }

        /// <summary>
        /// Getter/Setter particella madre
        /// </summary>
        public string ParticellaMadre
        {
            get
            {
                StringBuilder sbKey = new StringBuilder(128);
                GetParticellaMadre(m_hHandle, sbKey);
                return sbKey.ToString();
            }

            set
            {
                SetParticellaMadre(m_hHandle, value);
            }
        }

        /// <summary>
        /// Getter/Setter particella madre proposta
        /// </summary>
        public string ParticellaMadrePrp
        {
            get
            {
                StringBuilder sbKey = new StringBuilder(128);
                GetParticellaMadrePrp(m_hHandle, sbKey);
                return sbKey.ToString();
            }

            set
            {
                SetParticellaMadrePrp(m_hHandle, value);
            }
        }

        /// <summary>
        /// Replaces the list contents with one new wrapper per native vertex, in native index
        /// order. The count is read once, so the loop relies on the vertex set staying the same
        /// while it runs.
        /// </summary>
        public void GetItems(List<AnPolygonVertex> cList)
        {
            // Reset dei punti
            cList.Clear();

            // Numero di vertici
            int nCount = GetPointsCount();

            // Ciclo
            for (int i = 0; i < nCount; i++)
            {
                // Vertice del poligono
                UIntPtr hVertex = GetPointAt(m_hHandle, i);
                AnPolygonVertex cVertex = new AnPolygonVertex(hVertex);

                // Aggiungo alla lista
                cList.Add(cVertex);
            }
        }

        /// <summary>
        /// Aggiungo un vertice in coda, all'insieme dei vertici
        /// </summary>
        public AnPolygonVertex AddVertex(string csVertex, int nColor, int nType)
        {
            // Name, color and type are passed unchanged, and the returned handle is wrapped
            // without a zero check.
            UIntPtr hHandle = iAddVertex(m_hHandle, csVertex, nColor, nType);
            AnPolygonVertex cPolyV = new AnPolygonVertex(hHandle);
            return cPolyV;
        }

        /// <summary>
        /// Restituisce il baricentro del poligono
        /// </summary>
        public AnPoint2d GetBary()
        {
            AnPoint2d cP = new AnPoint2d();
            // Passing cP.X and cP.Y as out arguments requires them to be fields of AnPoint2d. The
            // native call writes into them directly, and its int result is not read.
            iGetBary(m_hHandle, out cP.X, out cP.Y);
            return cP;
        }

        /// <summary>
        /// Restituisce l'ennesimo punto del poligono
        /// </summary>
        public bool GetPoint(int nIndex, AnPoint3d cP1)
        {
            // Only the upper bound is checked: with 4 vertices, index 4 returns false. A negative
            // index reaches the list indexer, which throws ArgumentOutOfRangeException.
            if (nIndex >= GetPointsCount()) return false;

            // All vertices are wrapped just to read one. That costs two count calls, one here and
            // one inside GetItems, plus one native call per vertex.
            List<AnPolygonVertex> cList = new List<AnPolygonVertex>();
            GetItems(cList);

            AnPolygonVertex cVertex = cList[nIndex];
            // cP1 is filled in place, and the bool returned is GetCoord's own result.
            return cVertex.GetCoord(cP1);
        }

        /// <summary>
        /// Restituisce le coordinate di tutti i vertici in cList
        /// </summary>
        public void GetCoords(List<AnPoint3d> cList)
        {
            // Unlike GetItems, this method appends to cList without clearing it, so repeated calls
            // accumulate points. GetCoord's result is ignored, so each vertex adds one entry
            // whether or not its coordinates were read.
            List<AnPolygonVertex> cVertices = new List<AnPolygonVertex>();
            GetItems(cVertices);

            foreach (AnPolygonVertex cVertex in cVertices)
            {
                AnPoint3d cP = new AnPoint3d();
                cVertex.GetCoord(cP);
                cList.Add(cP);
            }
        }

        public Boolean IsDividente(List<AnPoint3d> cPoints, double dTol)
        {
            // Lists with fewer than 2 points return false without touching the vertex buffer or
            // calling native code.
            if (cPoints.Count < 2) return false;
            // iIsDivByPoints receives no points itself and works on whatever the buffer holds when
            // it runs. The reset and every add must therefore happen before that call, in this
            // order.
            Analist.VertexBufferInit();
            foreach (AnPoint3d cP in cPoints)
                Analist.VertexBufferAdd(cP);

            int nRes = iIsDivByPoints(m_hHandle, dTol);
            return nRes == 1;
        }

        public Boolean IsDividente(AnPolygon cPolyDiv, double dTol)
        {
            if (cPolyDiv == null) return false;
            // The other polygon is identified by its Handle; any native result other than 1 counts
            // as false.
            int nRes = iIsDiv(m_hHandle, cPolyDiv.Handle, dTol);

            return nRes == 1;
        }

        public double CalcAreaCatastale()
        {
            double d = Area;
            // N0 with the invariant culture rounds to a whole number and inserts commas as group
            // separators, which are then stripped. For example, an area of 12345.6 becomes
            // "12,346" and then "12346".
            string sd = d.ToString("N0", CultureInfo.InvariantCulture);
            sd = sd.Replace(",", "");
            // The rounded text is stored natively through ParticellaArea, while the unrounded Area
            // value is returned.
            ParticellaArea = sd;
            return d;
        }

        /// <summary>
        /// Kept only in managed memory and never sent to native code. It therefore starts at 0 for
        /// every new wrapper, even one built around a handle that had a value set through an
        /// earlier wrapper.
        /// </summary>
        private Int64 m_nIdHatch = 0;

        public Int64 IdHatch
        {
            get
            {
                return m_nIdHatch;
            }
            set
            {
                m_nIdHatch = value;
            }
        }
    }

}
