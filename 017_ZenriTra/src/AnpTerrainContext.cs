/*
 * Groups the data for one terrain surface: its name, drawing layer and colour index, the AnpModel
 * to build from, the resulting AnpSurface and AnpBorder, and a list of AutoCAD COM entities, with
 * a status check in IsValid.
 */
using System;
using System.Collections.Generic;
using static ZenriTra.AnpCommon;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    public class AnpTerrainContext
    {
        public string Name { get; set; }
        public string Layer { get; set; }
        public AnpModel ModelToSurf { get; set; }
        public AnpSurface Surface { get; set; }
        public int ColorIndex { get; set; }
        public AnpBorder Border { get; set; }
        public List<AcadEntity> EntitiesList { get; set; }
        internal Status IsValid()
        {
            try
            {
                return Status.Ok;
            }
            catch (Exception)
            {
                return Status.Error;
            }
        }
    }
}
