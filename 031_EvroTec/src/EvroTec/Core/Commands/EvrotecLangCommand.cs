/*
 * Registers the EVROTEC_LANG command, which prints the current UI culture, asks for one of the
 * language keywords and passes the culture name mapped to the chosen keyword to
 * LocalizationService.SetCulture. No active document, a cancelled or empty prompt, or an unmatched
 * keyword ends the command with no change. A CultureNotFoundException thrown by SetCulture is
 * printed on the command line rather than propagated.
 */
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using EvroTec.UI;

namespace EvroTec.Core.Commands
{
    public static class EvrotecLangCommand
    {
        /// <summary>
        /// Keys are matched ignoring case, so an answer of "en" still resolves to en-US in the
        /// lookup below.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string> _cultures =
            new Dictionary<string, string>(global::System.StringComparer.OrdinalIgnoreCase)
            {
                { "IT", "it-IT" }, { "EN", "en-US" }, { "DE", "de-DE" }, { "FR", "fr-FR" },
            };

        [CommandMethod("EVROTEC_LANG")]
        public static void EvrotecLang()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc is null) return;
            var ed = doc.Editor;

            ed.WriteMessage($"\nLingua corrente: {LocalizationService.CurrentCulture.Name}");

            var opts = new Autodesk.AutoCAD.EditorInput.PromptKeywordOptions(
                "\nSeleziona lingua EvroTec"
            );
            foreach (var key in _cultures.Keys) opts.Keywords.Add(key);
            // With AllowNone, pressing Enter returns status None, which the check below treats
            // like a cancel.
            opts.AllowNone = true;
            var res = ed.GetKeywords(opts);
            if (res.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK) return;

            if (!_cultures.TryGetValue(res.StringResult, out string? cultureName)) return;

            try
            {
                LocalizationService.SetCulture(cultureName);
                ed.WriteMessage($"\nEvroTec: lingua → {cultureName}");
            }
            catch (global::System.Globalization.CultureNotFoundException ex)
            {
                ed.WriteMessage($"\nEvroTec: cultura non trovata: {ex.Message}");
            }
        }
    }
}
