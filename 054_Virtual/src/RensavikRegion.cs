/*
 * Holds one region's layer, grid steps (default 25), m_dRX and m_dRY (default 2), a tree count,
 * and its entity id, which is kept private behind SetEntityId and GetEntityId.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.Windows.Forms;

namespace Virtual
{
    public class RensavikRegion
    {
        public string Name;

        // Region Settings
        public string LayerName;
        public ObjectId LayerId;
        public int m_nStepX = 25;
        public int m_nStepY = 25;
        public int m_dRX = 2;
        public int m_dRY = 2;
        public int NumberTree;

        private ObjectId m_cPolyId;

        public void SetEntityId(ObjectId cEntityId)
        {
            this.m_cPolyId = cEntityId;
        }

        public ObjectId GetEntityId()
        {
            return this.m_cPolyId;
        }
    }
}
