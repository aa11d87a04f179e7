using System.Drawing;

namespace DalvoVel.Properties
{
    /// <summary>
    /// Button images of the dialogs. The original pictures are not in the repository: each is a
    /// blank placeholder of button-icon size, made once.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap m_imgUp, m_imgDown, m_imgLeft, m_imgRight, m_imgOk, m_imgAnnulla, m_imgAuto;

        private static Bitmap Blank(ref Bitmap cBitmap)
        {
            if (cBitmap == null)
                cBitmap = new Bitmap(24, 24);
            return cBitmap;
        }

        internal static Bitmap imgUp { get { return Blank(ref m_imgUp); } }
        internal static Bitmap imgDown { get { return Blank(ref m_imgDown); } }
        internal static Bitmap imgLeft { get { return Blank(ref m_imgLeft); } }
        internal static Bitmap imgRight { get { return Blank(ref m_imgRight); } }
        internal static Bitmap imgOk { get { return Blank(ref m_imgOk); } }
        internal static Bitmap imgAnnulla { get { return Blank(ref m_imgAnnulla); } }
        internal static Bitmap imgAuto { get { return Blank(ref m_imgAuto); } }
    }
}
