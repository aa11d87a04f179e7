/*
 * Manages the secondary level mapped to the current layer, and level isolation in the active
 * drawing. LevelSetSecondary validates the requested layer, stores the mapping, restores any
 * active secondary and applies the new one under a document lock. IsolateLevel accepts only known
 * BIM levels and redraws after isolating; ShowAll delegates to SecondaryLevelManager.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using EvroTec.Core.BIM.Logic;
using EvroTec.Core.BIM.Model;

using EvroTec.Core.Graphics;

using System;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Support.Manager
{
    class AnSecondaryLevelMngr
    {
        /// <summary>
        /// Imposta il piano secondario del layer corrente.
        /// </summary>
        public static bool LevelSetSecondary(string secondaryNewLayer)
        {
            if (string.IsNullOrWhiteSpace(secondaryNewLayer)
                || secondaryNewLayer.IsEmpty()) return false;

            Document dwg = Application.DocumentManager.MdiActiveDocument;
            if (dwg == null) return false;

            Database db = dwg.Database;
            Editor editor = dwg.Editor;

            try
            {
                SecondaryLevelManager.EnsureLoaded(db);

                // Sentinella §NONE§ : toglie il secondario del layer
                bool isNone = string.Equals(secondaryNewLayer, "§NONE§");

                // Layer secondario specificato ed inesistente -> errore
                if (!isNone && !AnLevelMngr.LevelExist(secondaryNewLayer, db))
                {
                    // A named layer that does not exist returns false without touching the
                    // mapping.
                    return false;
                }

                string primaryLayer = AnLevelMngr.CurrentLayer();
                string oldSecondary = SecondaryLevelManager.GetMappedSecondary(primaryLayer);

                // The lock is needed because the database is written here, possibly from outside a
                // running command.
                using (dwg.LockDocument())
                {
                    try
                    {
                        // 1. Aggiorna il dizionario con il nuovo mapping.
                        SecondaryLevelManager.SetMapping(db, primaryLayer, secondaryNewLayer);

                        // 2. Ripristina il secondario attivo precedente.
                        if (SecondaryLevelManager.HasActiveSecondary)
                        {
                            // Restoring before the sync means the previous secondary is undone
                            // even when §NONE§ skips step 3.
                            SecondaryLevelManager.RestoreActive(db);
                        }

                        // 3. Applica il nuovo secondario; §NONE§ lo rimuove soltanto.
                        if (!isNone)
                        {
                            SecondaryLevelManager.SyncToCurrentLayer(db, primaryLayer);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures inside the lock are only printed; the method still returns
                        // true.
                        editor.WriteMessage("\n  LEVEL_SET_SECONDARY — errore: " + ex.Message);
                    }
                }
            }
            catch (Exception) { }

            // True means the input passed validation, not that every step succeeded; an exception
            // outside the lock is swallowed and also ends here.
            return true;
        }


        /// <summary>
        /// Isola il piano indicato.
        /// </summary>
        public static bool IsolateLevel(string primaryLevel)
        {
            Document dwg = Application.DocumentManager.MdiActiveDocument;
            if (dwg == null) return false;

            // Unknown levels and levels that are not BIM are refused with false before the
            // document is touched.
            if (!LevelManager.HasLevel(primaryLevel))
            {
                return false;
            }

            if (!AnLevelMngr.IsBIM(primaryLevel))
            {
                return false;
            }

            using (dwg.LockDocument())
            {
                SecondaryLevelManager.IsolateLevel(dwg.Database, primaryLevel);
                // The cache is cleared before the topology pass and regen so both start without
                // cached overrule data.
                BimOverrule.ClearCache();
                TopologyOrchestrator.Run(dwg.Database);
                dwg.Editor.Regen();
            }

            return true;
        }

        public static bool ShowAll()
        {
            Document dwg = Application.DocumentManager.MdiActiveDocument;
            if (dwg == null) return false;

            using (dwg.LockDocument())
            {
                SecondaryLevelManager.ShowAll(dwg.Database);
            }

            return true;
        }
    }
}
