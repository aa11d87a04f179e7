namespace MasterMap
{
    /// <summary>
    /// Enumeración del tipo de entidad.
    /// </summary>
    public enum AnpEntityType
    {
        /// <summary>
        /// Values are explicit, so reordering members leaves their numbers unchanged.
        /// </summary>
        POLYLINE = 0,
        POLYLINE3D = 1,
        FACE = 2,
        POLYFACE = 3
    }

    /// <summary>
    /// Enumeración del tipo de punto.
    /// </summary>
    public enum AnpPointType
    {
        PROFILEPOINT = 0,
        SECTIONPOINT = 1,
        MODELPOINT = 2
    }
}
