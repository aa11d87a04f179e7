/*
 * Wraps a native drawing handle and forwards each operation to analistjobs.dll through the static
 * P/Invoke entry points declared at the top of the class. The constructor stores the handle, and
 * each wrapper passes it as the first argument, except the item lookup, which takes only an index.
 * Callers can add lines, circles, text and polylines, zoom the view or redraw it into a device
 * context. Layers and entities are listed back as AnLayer and AnEntPolyline wrappers around
 * handles the native side returns. Zoom-to-extent and relative zoom go through the Analist class
 * rather than the imports declared here.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace AnJobs
{
    public class AnCad
    {
        /// <summary>
        /// Every import uses CharSet.Unicode with ExactSpelling, so strings cross as UTF-16 and
        /// each EntryPoint must match an exported symbol exactly, with no A or W suffix probing.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anCadDraw", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern int iDraw(UIntPtr hCad, IntPtr hDC);

        [DllImport("analistjobs.dll", EntryPoint = "anCadAddLine", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern void iAddLine(UIntPtr hHandle, double dX1, double dY1, double dZ1, double dX2, double dY2, double dZ2);

        [DllImport("analistjobs.dll", EntryPoint = "anCadAddPolyline", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern UIntPtr iAddPolyline(UIntPtr hHandle);

        [DllImport("analistjobs.dll", EntryPoint = "anCadAddCircle", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern void iAddCircle(UIntPtr hHandle, double dX1, double dY1, double dZ1, double dRadius);

        [DllImport("analistjobs.dll", EntryPoint = "anCadAddText", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern void iAddText(UIntPtr hHandle, string csText, double dX1, double dY1, double dZ1, double dHeight);

        [DllImport("analistjobs.dll", EntryPoint = "anCadZoomTo", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern void iZoomTo(UIntPtr hHandle, double dX, double dY);

        /// <summary>
        /// The int result of this call is not passed on by the GetXY wrapper.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anCadGetXY", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern int iCadGetXY(UIntPtr hHandle, int nX, int nY, out double dX, out double dY);

        [DllImport("analistjobs.dll", EntryPoint = "anCadLayerItemsGetAt", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern UIntPtr LayerItemsGetAt(UIntPtr hHandle, int hIndex);

        [DllImport("analistjobs.dll", EntryPoint = "anCadLayerItemsCount", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern int LayerItemsCount(UIntPtr hHandle);

        [DllImport("analistjobs.dll", EntryPoint = "anCadDeleteContents", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern int iCadDeleteContents(UIntPtr hHandle);

        [DllImport("analistjobs.dll", EntryPoint = "anCadItemsCount", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern int CadItemsCount(UIntPtr hHandle, int nEntType, string csLayer);

        /// <summary>
        /// Unlike the other imports, this lookup receives no drawing handle, only an index, and it
        /// reports the entity type of the returned item through nType.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anCadItemsGetAt", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern UIntPtr iCadItemsGetAt(int nIndex, out int nType);

        /// <summary>
        /// Native drawing handle that every wrapper method passes to analistjobs.dll; this class
        /// assigns it only in the constructor and exposes it read-only through Handle.
        /// </summary>
        protected UIntPtr m_hHandle;


        /// <summary>
        /// Stores the handle exactly as given, zero included; no native call happens at
        /// construction.
        /// </summary>
        public AnCad(UIntPtr hHandle)
        {
            m_hHandle = hHandle;
        }
        ~AnCad()
        {
        }
        public UIntPtr Handle
        {
            get { return m_hHandle; }
        }
        public void Clear()
        {
            iCadDeleteContents(m_hHandle);
        }
        public void GetLayers(List<AnLayer> cList)
        {
            // The caller's list is emptied first, so its earlier contents are dropped even when
            // the drawing reports zero layers.
            cList.Clear();
            int cnt = LayerItemsCount(m_hHandle);
            for (int i = 0; i < cnt; i++)
            {
                UIntPtr h = UIntPtr.Zero;
                h = LayerItemsGetAt(m_hHandle, i);
                // Each index gets a fresh AnLayer wrapper, so two calls to GetLayers give distinct
                // managed objects for the same native layer.
                AnLayer c = new AnLayer(h);
                cList.Add(c);
            }
        }
        //---------------------------------------------------------
        public void Draw(IntPtr hDC)
        {
            int n;
            // The status returned by the native draw is held in n, but this method does not
            // examine it or pass it back.
            n = iDraw(m_hHandle, hDC);
        }
        //---------------------------------------------------------
        public void GetXY(int nX, int nY, out double dX, out double dY)
        {
            // The native side turns the integer pair (nX, nY) into the two doubles written to dX
            // and dY; its int result is not returned to the caller.
            iCadGetXY(m_hHandle, nX, nY, out dX, out dY);
        }
        //---------------------------------------------------------
        public void ZoomTo(double dX, double dY)
        {
            AnCad.iZoomTo(m_hHandle, dX, dY);
        }
        //---------------------------------------------------------
        public void ZoomTo(AnPoint2d cPoint)
        {
            // Same native zoom as the double overload, taking the X and Y of the point.
            AnCad.iZoomTo(m_hHandle, cPoint.X, cPoint.Y);
        }
        //---------------------------------------------------------
        public void ZoomExtent()
        {
            // Zoom to extent and relative zoom are delegated to static members of Analist instead
            // of imports in this class.
            Analist.CadZoomExtent(m_hHandle);
        }
        //---------------------------------------------------------
        public void Zoom(double dVal)
        {
            Analist.iCadZoom(m_hHandle, dVal);
        }
        //---------------------------------------------------------
        internal void AddLine(AnPoint3d cP1, AnPoint3d cP2)
        {
            iAddLine(m_hHandle, cP1.X, cP1.Y, cP1.Z, cP2.X, cP2.Y, cP2.Z);
        }
        //---------------------------------------------------------
        internal AnEntPolyline AddPolyline()
        {
            UIntPtr n = iAddPolyline(m_hHandle);
            AnEntPolyline l = new AnEntPolyline(n);

            // Runs after the native polyline exists and before its wrapper is returned, so callers
            // receive the AnEntPolyline only once Analist.VertexBufferInit has been called.
            Analist.VertexBufferInit();

            return l;
        }
        //---------------------------------------------------------
        internal void AddLine(double p, double p_2, double p_3, double p_4, double p_5, double p_6)
        {
            // The six values are the first point's x, y, z followed by the second point's x, y, z,
            // the same order the AnPoint3d overload unpacks.
            iAddLine(m_hHandle, p, p_2, p_3, p_4, p_5, p_6);
        }
        //---------------------------------------------------------
        internal void AddCircle(double p, double p_2, double p_3, double dRadius)
        {
            // The centre is given as three coordinates, followed by the radius.
            iAddCircle(m_hHandle, p, p_2, p_3, dRadius);
        }
        //---------------------------------------------------------
        internal void AddCircle(AnPoint3d cP, double dRadius)
        {
            iAddCircle(m_hHandle, cP.X, cP.Y, cP.Z, dRadius);
        }
        //---------------------------------------------------------
        internal void AddText(string csText, double p, double p_2, double p_3, double dHeight)
        {
            // Places csText at the point (p, p_2, p_3) with height dHeight.
            iAddText(m_hHandle, csText, p, p_2, p_3, dHeight);
        }
        //---------------------------------------------------------
        public void GetItems(int nEntType, string csLayer, List<AnEntObj> cEntities)
        {
            cEntities.Clear();
            // The count is filtered by both the entity type and the layer name, and the loop then
            // fetches that many items by index.
            int nCnt = CadItemsCount(m_hHandle, nEntType, csLayer);
            for (int n = 0; n < nCnt; n++)
            {
                UIntPtr h = UIntPtr.Zero;
                // nEntType is reused to receive each item's reported type; the filter value is no
                // longer needed because the count was already taken.
                h = iCadItemsGetAt(n, out nEntType);
                // Only items whose reported type is 104 are wrapped, as AnEntPolyline; all others
                // are skipped, so the list can end up shorter than nCnt.
                if (nEntType == 104)
                {
                    AnEntPolyline c = new AnEntPolyline(h);
                    cEntities.Add(c);
                }
            }
        }
        //---------------------------------------------------------
    }
}
