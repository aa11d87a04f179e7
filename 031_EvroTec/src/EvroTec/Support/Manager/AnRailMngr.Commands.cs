/*
 * Reads every section profile from the active drawing inside a short transaction and hands them
 * back as a read-only list.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using EvroTec.Core.BIM;

using System;
using System.Collections.Generic;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Support.Manager
{
    class AnRailMngr
    {
        /// <summary>
        /// Restituisce tutti i profili
        /// </summary>
        public static IReadOnlyList<SectionProfile> RailAvailableStyles()
        {
            // Stays null when no document is open or the repository read throws, so callers must
            // handle null as well as an empty list.
            IReadOnlyList<SectionProfile> result = null;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return result;

            Database db = doc.Database;
            Editor ed = doc.Editor;


            try
            {

                using Transaction tr = db.TransactionManager.StartTransaction();
                result = SectionStyleRepository.GetAllProfiles(db, tr);
                tr.Commit();
            }
            catch (Exception) { }

            return result;
        }
    }
}
