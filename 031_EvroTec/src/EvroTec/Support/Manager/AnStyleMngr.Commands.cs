/*
 * Wraps StyleManager and WallCurrentStyle for the UI: it reads and sets the current wall style and
 * adds or updates style definitions in the active drawing. Writes run under a document lock and
 * report exceptions on the command line. An update also clears the overrule cache, reruns topology
 * and regenerates, so the drawing is redrawn after the change.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

using EvroTec.Core.BIM.Logic;
using EvroTec.Core.Commands;
using EvroTec.Core.Graphics;
using EvroTec.Core.Styles;

using System;
using System.Linq;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Support.Manager
{
    class AnStyleMngr
    {
        /// <summary>
        /// return current wall style
        /// </summary>
        public static string CurrentStyle()
        {
            // Returns the name held in WallCurrentStyle, which is changed by WallSetStyle and by a
            // rename of the current style.
            return WallCurrentStyle.StyleName;
        }

        public static System.Collections.Generic.List<string> GetStyleNames()
        {
            return StyleManager.GetStyleNames();
        }



        public static void AddStyle(WallStyle newWallStyle)
        {
            Document cDwg = Application.DocumentManager.MdiActiveDocument;
            // With no open document, nothing is added and nothing is reported.
            if (cDwg == null) return;
            try
            {
                Database cDb = cDwg.Database;
                using (cDwg.LockDocument())
                {
                    StyleManager.AddStyleAndPersist(cDb, newWallStyle);
                }
            }
            catch (Exception ex)
            {
                cDwg.Editor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Aggiorna uno stile esistente.
        /// Se il nome dello stile cambia, la definizione viene rinominata
        /// e lo stile corrente viene aggiornato di conseguenza.
        /// </summary>
        public static void UpdateStyle(string oldWallStyleName, WallStyle newWallStyle)
        {
            Document cDwg = Application.DocumentManager.MdiActiveDocument;
            try
            {
                if (cDwg == null) return;
                Database cDb = cDwg.Database;

                using (cDwg.LockDocument())
                {
                    // Names are compared ignoring case, so changing "Wall" to "WALL" is an
                    // in-place update rather than a rename.
                    if (string.Equals(oldWallStyleName, newWallStyle.StyleName, StringComparison.OrdinalIgnoreCase))
                    {
                        StyleManager.UpdateStyleAndPersist(cDb, newWallStyle);
                    }
                    else
                    {
                        StyleManager.RenameStyleAndPersist(cDb, oldWallStyleName, newWallStyle);
                        // The current style moves to the new name only when it held the old one;
                        // any other current style is left as it is.
                        if (string.Equals(WallCurrentStyle.StyleName, oldWallStyleName, StringComparison.OrdinalIgnoreCase))
                        {
                            WallCurrentStyle.StyleName = newWallStyle.StyleName;
                        }
                    }

                    // Pulisci la cache del BimOverrule e forza la rigenerazione topologica in AutoCAD
                    BimOverrule.ClearCache();
                    TopologyOrchestrator.Run(cDwg.Database);
                    cDwg.Editor.Regen();
                }
            }
            catch (Exception ex)
            {
                cDwg.Editor.WriteMessage(ex.Message);
            }
        }

        public static void WallSetStyle(string styleName)
        {
            var styles = StyleManager.GetStyleNames();
            // List Contains compares with case, so unlike UpdateStyle, "wall" does not match
            // "Wall"; an unknown name leaves the current style unchanged without any message.
            if (!styles.Contains(styleName))
            {
                return;
            }

            WallCurrentStyle.StyleName = styleName;
        }
    }
}
