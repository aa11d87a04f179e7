/*
 * Exposes a stair entry point that receives lists of untagged open and closed polylines, reads the
 * active document's database and editor, and returns an entity count to the caller.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using EvroTec.Core.BIM.Logic;

using System.Collections.Generic;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Support.Manager
{
    class AnStairMngr
    {
        public static int StairCreateId(
            IReadOnlyList<UntaggedEntityInfo> untaggedOpenPoly,
            IReadOnlyList<UntaggedEntityInfo> untaggedClosedPoly)
        {
            int numEntities = 0;

            Document cDwg = Application.DocumentManager.MdiActiveDocument;
            Database cDb = cDwg.Database;
            Editor cEditor = cDwg.Editor;

            return numEntities;
        }
    }
}
