using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Exception = System.Exception;

namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        /// <summary>
        /// Codici restituiti da SelectEntity/SelectEntities: 0 selezionato, 1 errore o niente trovato, 2 annullato.
        /// </summary>
        public enum SelResult
        {
            Ok = 0,
            Error = 1,
            Delete = 2
        }

        /// <summary>
        /// Selezione di una entità del tipo csType (filtro DXF, vuoto = tutti) con il prompt di default.
        /// </summary>
        public static int SelectEntity(out Entity cEntity, string csType)
        {
            return SelectEntity(out cEntity, csType, string.Empty);
        }

        /// <summary>
        /// Come SelectEntity(out, tipo, prompt), ma sul solo layer csLayer (vuoto = ogni layer).
        /// Restituisce 0 selezionato, 1 errore/niente, 2 annullato.
        /// </summary>
        public static int SelectEntity(out Entity cEntity, string csType, string csPrompt, string csLayer)
        {
            if (string.IsNullOrEmpty(csLayer))
                return SelectEntity(out cEntity, csType, csPrompt);

            cEntity = null;
            int nRes = SelectEntities(csLayer, csType, csPrompt, out ObjectId[] cIds, true);
            if (nRes != 0)
                return nRes;
            if (cIds.Length == 0)
                return 1;
            if (!GetEntityById(cIds[0], out DBObject cObj) || !(cObj is Entity))
                return 1;
            cEntity = (Entity)cObj;
            return 0;
        }

        /// <summary>
        /// Selezione multipla di entità del tipo csType sul layer csLayer (vuoti = nessun filtro).
        /// </summary>
        public static int SelectEntities(string csLayer, string csType, string csPrompt, out ObjectId[] cEntitiesId)
        {
            return SelectEntities(csLayer, csType, csPrompt, out cEntitiesId, false);
        }

        private static int SelectEntities(string csLayer, string csType, string csPrompt, out ObjectId[] cEntitiesId, bool bSingle)
        {
            cEntitiesId = new ObjectId[0];
            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                ClearImpliedSelection();
                SetFocusToActiveDocument();

                PromptSelectionOptions cOptionSel = new PromptSelectionOptions();
                cOptionSel.MessageForAdding = string.IsNullOrEmpty(csPrompt) ? "\nSelect entities" : "\n" + csPrompt;
                cOptionSel.SingleOnly = bSingle;
                cOptionSel.AllowDuplicates = false;

                List<TypedValue> cFilterList = new List<TypedValue>();
                if (!string.IsNullOrEmpty(csType))
                    cFilterList.Add(new TypedValue((int)DxfCode.Start, csType));
                if (!string.IsNullOrEmpty(csLayer))
                    cFilterList.Add(new TypedValue((int)DxfCode.LayerName, csLayer));

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptSelectionResult cSelectionRes = cFilterList.Count > 0
                    ? cEditor.GetSelection(cOptionSel, new SelectionFilter(cFilterList.ToArray()))
                    : cEditor.GetSelection(cOptionSel);

                if (cSelectionRes.Status == PromptStatus.Error)
                    return 1;
                if (cSelectionRes.Status != PromptStatus.OK || cSelectionRes.Value == null)
                    return 2;

                cEntitiesId = cSelectionRes.Value.GetObjectIds();
                return 0;
            }
        }

        /// <summary>
        /// Selezione multipla che aggiunge gli id scelti (senza doppioni) a lstIds. Stessi codici di SelectEntities.
        /// </summary>
        public static int SelectEntities(ref List<ObjectId> lstIds, string csType, string csPrompt)
        {
            int nRes = SelectEntities(csType, csPrompt, out ObjectId[] cIds);
            if (nRes != 0)
                return nRes;
            if (lstIds == null)
                lstIds = new List<ObjectId>();
            foreach (ObjectId cId in cIds)
            {
                if (!lstIds.Contains(cId))
                    lstIds.Add(cId);
            }
            return 0;
        }

        /// <summary>
        /// Selezione di una polilinea (2D, 3D o LW) con il prompt dato; true se selezionata.
        /// </summary>
        public static bool SelectPolyline(out Entity cPolyline, string csPrompt)
        {
            if (string.IsNullOrEmpty(csPrompt))
                csPrompt = "Select a polyline";
            return SelectEntity(out cPolyline, "LWPOLYLINE,POLYLINE", csPrompt) == 0 && cPolyline != null;
        }

        /// <summary>
        /// Chiede un testo; false se annullato.
        /// </summary>
        public static bool GetString(string csPrompt, out string csValue)
        {
            csValue = string.Empty;
            if (Program.AnpDocument.DocumentDestroyed)
                return false;
            AnpUtil.AcSetFocus();
            PromptStringOptions cOpt = new PromptStringOptions(csPrompt);
            cOpt.AllowSpaces = true;
            PromptResult cRes = Program.AnpDocument.ActiveEditor.GetString(cOpt);
            if (cRes.Status != PromptStatus.OK)
                return false;
            csValue = cRes.StringResult;
            return true;
        }

        /// <summary>
        /// Chiede un numero reale; false se annullato o vuoto.
        /// </summary>
        public static bool GetDoubleValue(string csPrompt, out double dValue)
        {
            dValue = 0;
            if (Program.AnpDocument.DocumentDestroyed)
                return false;
            AnpUtil.AcSetFocus();
            PromptDoubleOptions cOpt = new PromptDoubleOptions("\n" + csPrompt);
            PromptDoubleResult cRes = Program.AnpDocument.ActiveEditor.GetDouble(cOpt);
            if (cRes.Status != PromptStatus.OK)
                return false;
            dValue = cRes.Value;
            return true;
        }

        /// <summary>
        /// Chiede un intero proponendo nDefault (Invio lo accetta); false se annullato.
        /// </summary>
        public static bool GetIntValue(string csPrompt, out int nValue, int nDefault)
        {
            nValue = nDefault;
            if (Program.AnpDocument.DocumentDestroyed)
                return false;
            AnpUtil.AcSetFocus();
            PromptIntegerOptions cOpt = new PromptIntegerOptions("\n" + csPrompt);
            cOpt.DefaultValue = nDefault;
            cOpt.UseDefaultValue = true;
            cOpt.AllowNone = true;
            PromptIntegerResult cRes = Program.AnpDocument.ActiveEditor.GetInteger(cOpt);
            if (cRes.Status == PromptStatus.None)
                return true;
            if (cRes.Status != PromptStatus.OK)
                return false;
            nValue = cRes.Value;
            return true;
        }

        /// <summary>
        /// Chiede il nome di un comando del plug-in e lo esegue se esiste.
        /// </summary>
        public static void AskCommand()
        {
            if (!GetString("\nCommand:", out string csCommand) || string.IsNullOrWhiteSpace(csCommand))
                return;
            csCommand = csCommand.Trim();
            if (!ExistCommand(csCommand))
            {
                EditorWriteMessage("\nUnknown command: " + csCommand);
                return;
            }
            SendStringToExecute(csCommand + " ");
        }

        /// <summary>
        /// Annulla il comando in corso (due Esc).
        /// </summary>
        public static void EscCommand()
        {
            SendEsc();
        }

        /// <summary>
        /// Riporta l'UCS corrente a quello globale (WCS).
        /// </summary>
        public static void SetUcsBack()
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Program.AnpDocument.ActiveEditor.CurrentUserCoordinateSystem = Matrix3d.Identity;
                Regen();
            }
        }

        /// <summary>
        /// Snap: chiede un punto agganciandosi agli oggetti (estremi, punti medi, centri, nodi, intersezioni) e ne scrive le coordinate.
        /// </summary>
        public static void DoAnSnap()
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                object oOldMode = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("OSMODE");
                try
                {
                    // 1 end, 2 mid, 4 center, 8 node, 32 intersection
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", 47);
                    PromptPointResult cRes = cEditor.GetPoint(new PromptPointOptions("\nSnap point:"));
                    if (cRes.Status == PromptStatus.OK)
                    {
                        Point3d p = cRes.Value;
                        cEditor.WriteMessage(string.Format("\nX={0:F3} Y={1:F3} Z={2:F3}", p.X, p.Y, p.Z));
                    }
                }
                finally
                {
                    if (oOldMode != null)
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", oOldMode);
                }
            }
        }

        /// <summary>
        /// Esplode l'entità selezionata; con bErase cancella l'originale.
        /// </summary>
        public static void ExplodeEntity(bool bErase)
        {
            if (SelectEntity(out Entity cEnt, string.Empty, "Select an entity to explode") != 0 || cEnt == null)
                return;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    Entity cSrc = (Entity)ta.GetObject(cEnt.ObjectId, OpenMode.ForWrite);
                    DBObjectCollection cParts = new DBObjectCollection();
                    cSrc.Explode(cParts);
                    BlockTableRecord btr = (BlockTableRecord)ta.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                    foreach (DBObject cObj in cParts)
                    {
                        if (cObj is Entity cPart)
                        {
                            btr.AppendEntity(cPart);
                            ta.AddNewlyCreatedDBObject(cPart, true);
                        }
                    }
                    if (bErase)
                        cSrc.Erase();
                    ta.Commit();
                }
            }
        }

        /// <summary>
        /// Mostra o nasconde l'entità.
        /// </summary>
        public static bool Visible(ObjectId cId, bool bVisible)
        {
            if (cId.IsNull || Program.AnpDocument.DocumentDestroyed)
                return false;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
                {
                    Entity cEnt = ta.GetObject(cId, OpenMode.ForWrite) as Entity;
                    if (cEnt == null)
                        return false;
                    cEnt.Visible = bVisible;
                    ta.Commit();
                    return true;
                }
            }
        }

        /// <summary>
        /// Apre Google Maps nel browser sul punto (latitudine, longitudine).
        /// </summary>
        public static void GoMaps(double dLat, double dLon)
        {
            string csUrl = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "https://www.google.com/maps/search/?api=1&query={0},{1}", dLat, dLon);
            try
            {
                System.Diagnostics.Process.Start(csUrl);
            }
            catch (Exception ex)
            {
                EditorWriteMessage("\n" + ex.Message);
            }
        }
    }
}
