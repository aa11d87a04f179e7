namespace Virtual
{
    /// <summary>
    /// Placement data of one inserted block, kept apart from the drawing database.
    /// </summary>
    public class RensavikBlock
    {
        /// <summary>
        /// Block Name
        /// </summary>
        public string Name;
        /// <summary>
        /// Database object identifier
        /// </summary>
        public Autodesk.AutoCAD.DatabaseServices.ObjectId ObjectId;
        /// <summary>
        /// Folder
        /// </summary>
        public string Folder;
        /// <summary>
        /// Level
        /// </summary>
        public string Level;
        /// <summary>
        /// X insertion point
        /// </summary>
        public double X;
        /// <summary>
        /// Y insertion point
        /// </summary>
        public double Y;
        /// <summary>
        /// Z insertion point
        /// </summary>
        public double Z;
        /// <summary>
        /// Block rotation
        /// </summary>
        public double Rotation;
        /// <summary>
        /// Block scale, the same for all the axes
        /// </summary>
        public double Scale;
        /// <summary>
        /// Block z-offset from origin
        /// </summary>
        public double Offset;
        /// <summary>
        /// X rotation
        /// </summary>
        public double Rotation3DX;
        /// <summary>
        /// Y rotation
        /// </summary>
        public double Rotation3DY;
    }
}
