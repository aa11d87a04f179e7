namespace DalvoVel.WinForms
{
    /// <summary>
    /// An alignment offset and its match score, as kept by the automatic calibration.
    /// </summary>
    public class CalibrationItem
    {
        public double CalibMatch;
        public int X;
        public int Y;

        public CalibrationItem(double dMatch, int nX, int nY)
        {
            CalibMatch = dMatch;
            X = nX;
            Y = nY;
        }
    }
}
