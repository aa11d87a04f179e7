using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    /// <summary>
    /// Questa classe viene utilizzata per contenere le informazioni del nome del comune e il path del dwg
    /// </summary>
    public class AnpComune
    {
        /// <summary>
        /// Both fields stay null until they are assigned.
        /// </summary>
        private string m_csNome;
        private string m_csPath;

        public string Nome { get => m_csNome; set => m_csNome = value; }
        public string Path { get => m_csPath; set => m_csPath = value; }
    }
}
