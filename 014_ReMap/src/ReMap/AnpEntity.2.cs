namespace ReMap
{
    /// <summary>
    /// Enumeration of anp point types
    /// </summary>
    public enum AnpPointType
    {
        /// <summary>
        /// Numeric values are fixed explicitly, so reordering members keeps stored values
        /// unchanged.
        /// </summary>
        PROFILEPOINT =0,
        SECTIONPOINT =1,
        MODELPOINT   =2,
    }


    /// <summary>
    /// Enumerates kml entity types
    /// </summary>
    public enum AnpEntityType
    {
        POLYLINE=0,
        POLYLINE3D=1,
        FACE=2,
        POLYFACE=3,
    }
}
