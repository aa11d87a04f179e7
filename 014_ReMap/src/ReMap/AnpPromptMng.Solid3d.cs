using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace ReMap
{
    public partial class AnpPromptMng
    {
        /// <summary>
        /// Facce triangolate del solido (precisione 1) come una AnpEntity.
        /// </summary>
        static partial void AddFacesFromSolid(DBObject cObj, string csName, List<AnpEntity> cEntities)
        {
            AnpEntity cEnt;
            if (AnSolid3dMng.GetFacesFromSolid(cObj, csName, 1, out cEnt)) cEntities.Add(cEnt);
        }
    }
}
