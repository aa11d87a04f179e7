/*
 * Two plain data holders: ANCol keeps one width value, and ANImage keeps an image path with
 * page-break and scaling flags. Program's XML readers create ANImage objects and store them in
 * hashtables keyed by image name.
 */
namespace BeldaLio
{
    class ANCol
    {
        private double m_dWidth;
        public double Width
        {
            get { return m_dWidth; }
            set { m_dWidth = value; }
        }
        public ANCol(double dWidth)
        {
            m_dWidth = dWidth;
        }

    }

    class ANImage
    {
        private string m_csPath;
        private bool m_bPageBreak;
        private bool m_bIsScaled;

        public string Path
        {
            get { return m_csPath; }
            set { m_csPath = value; }
        }
        public bool PageBreak
        {
            get { return m_bPageBreak; }
            set { m_bPageBreak = value; }
        }
        public bool Scaled
        {
            get { return m_bIsScaled; }
            set { m_bIsScaled = value; }
        }

        /// <summary>
        /// Scaled is not set here and stays false until assigned. The readers in Program set it
        /// right after construction.
        /// </summary>
        public ANImage(string csPath, bool bPageBreak)
        {
            m_bPageBreak = bPageBreak;
            m_csPath = csPath;
        }

    }
}
