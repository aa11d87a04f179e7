/*
 * Wraps one native polygon vertex through its handle, exposing its name, line type and colour,
 * plus its coordinates read into an AnPoint3d. Every member forwards straight to an
 * analistjobs.dll export.
 */
using System.Text;
using System.Runtime.InteropServices;


namespace AnJobs
{
    public class AnPolygonVertex : AnObject
    {
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonVertexGetName", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void GetName(UIntPtr hHandle, StringBuilder csbName);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonVertexGetCoord", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int iGetCoord(UIntPtr hHandle, out double dX, out double dY, out double dZ);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonVertexSetName", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void SetName(UIntPtr hHandle, string csName);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonVertexGetColor", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int GetColor(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonVertexSetColor", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void SetColor(UIntPtr hHandle, int nColor);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonVertexGetLine", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int GetLine(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anPolygonVertexSetLine", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void SetLine(UIntPtr hHandle, int nColor);
        /// <summary>
        /// Copies the coordinates only when the native call returns nonzero. On 0 the caller's
        /// point is left untouched and false is returned, so callers must check the result.
        /// </summary>
        public bool
        GetCoord(AnPoint3d cPoint)
        {
            double dX, dY, dZ;
            if (iGetCoord(m_hHandle, out dX, out dY, out dZ) == 0)
                return false;
            cPoint.X = dX;
            cPoint.Y = dY;
            cPoint.Z = dZ;
            return true;
        }
        public string
        Name
        {
            get
            {
                StringBuilder csbName;

                // Vertex names are read into a 256-character buffer. Closed in AnPolygon compares
                // names read this way.
                csbName = new StringBuilder(256);
                GetName(m_hHandle, csbName);
                return csbName.ToString();
            }
            set
            {
                SetName(m_hHandle, value);
            }
        }
        /// <summary>
        /// The line type is passed through as a raw int.
        /// </summary>
        public int Line
        {
            get
            {
                return GetLine(m_hHandle);
            }
            set
            {
                SetLine(m_hHandle, value);
            }
        }
        /// <summary>
        /// Colour is a raw int, the same value AnPolygon.AddVertex accepts as nColor.
        /// </summary>
        public int Color
        {
            get
            {
                return GetColor(m_hHandle);
            }
            set
            {
                SetColor(m_hHandle, value);
            }
        }
        /// <summary>
        /// A zero handle leaves m_hHandle unassigned.
        /// </summary>
        public
        AnPolygonVertex(UIntPtr hHandle)
        {
            if (hHandle == UIntPtr.Zero) return;
            m_hHandle = hHandle;
        }
    }
}
