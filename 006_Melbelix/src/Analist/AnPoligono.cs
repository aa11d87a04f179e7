/*
 * Describes a named polygon as a list of AnVertex items together with an integer color, all
 * exposed through get/set properties.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Analist;

namespace Analist
{
    /// <summary>
    /// Polygon class element.
    /// </summary>
    internal class AnPoligono
    {

        #region          PRIVATE
        private     string              m_csName;
        private     List<AnVertex>      m_cListVertex    = null;
        private     int                 m_nColore;
        #endregion    PRIVATE

        #region          PUBLIC

        public string Name
        {
            get
            {
                return m_csName;
            }
            set
            {
                m_csName = value;
            }
        }
        

        /// <summary>
        /// The getter returns the stored list itself, so callers add vertices directly to this
        /// polygon's list.
        /// </summary>
        public List<AnVertex> Vertex
        {
            get
            {
                return m_cListVertex;
            }
            set
            {
                m_cListVertex = value;
            }
        }

        /// <summary>
        /// Gives every new polygon an empty vertex list, so Vertex is non-null until a caller
        /// assigns another list through the setter.
        /// </summary>
        public AnPoligono()
        {
            m_cListVertex = new List<AnVertex>();
        }

        public int Colore
        {
            get
            {
                return m_nColore;
            }
            set
            {
                m_nColore = value;
            }
        }
        #endregion    PUBLIC

    }
}
