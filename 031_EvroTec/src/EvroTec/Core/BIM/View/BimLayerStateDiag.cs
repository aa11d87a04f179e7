/*
 * Registers the BIM_LSM_DIAG command, which uses reflection to print the active drawing's
 * LayerStateManager type and assembly, its public instance methods with full parameter lists, and
 * each exported enum in that assembly whose name contains Layer, with its numeric values. It then
 * saves a temporary layer state with a fixed mask, reports whether that state exists, and deletes
 * it again.
 */
using System;
using System.Reflection;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Core.BIM.View
{
    /// <summary>
    /// ┌──────────────────────────────────────────────────────────────────┐
    /// │  BimLayerStateDiag  —  Diagnostica API LayerStateManager         │
    /// │  Lanciare una volta: BIM_LSM_DIAG                                │
    /// │  Stampa tutti i metodi reali nella console AutoCAD.              │
    /// └──────────────────────────────────────────────────────────────────┘
    /// </summary>
    public class BimLayerStateDiag
    {
        [CommandMethod("BIM_LSM_DIAG")]
        public static void Diag()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = AcAp.DocumentManager.MdiActiveDocument;
            // With no active document there is no editor to write to, so the command ends
            // silently.
            if (doc == null) return;
            Editor ed = doc.Editor;

            ed.WriteMessage("\n\n════════════════════════════════════════════════");
            ed.WriteMessage("\n  BIM_LSM_DIAG — LayerStateManager API discovery");
            ed.WriteMessage("\n════════════════════════════════════════════════\n");

            // Any failure during discovery ends the listing with a FATAL line, but the closing
            // banner is still printed.
            try
            {
                LayerStateManager lsm = doc.Database.LayerStateManager;
                Type t = lsm.GetType();
                Assembly asm = t.Assembly;

                ed.WriteMessage($"\n[TYPE]     {t.FullName}");
                ed.WriteMessage($"\n[ASSEMBLY] {asm.GetName().Name}");
                ed.WriteMessage($"\n[LOCATION] {asm.Location}");

                // ── Metodi pubblici ───────────────────────────────────────────
                ed.WriteMessage("\n\n── Public methods ───────────────────────────────");
                BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.IsSpecialName) continue;   // salta get_/set_/op_
                    global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();
                    sb.Append($"\n  {m.ReturnType.Name} {m.Name}(");
                    ParameterInfo[] ps = m.GetParameters();
                    for (int i = 0; i < ps.Length; i++)
                    {
                        if (i > 0) sb.Append(", ");
                        // FullName can be null for generic parameter types, so the short name is
                        // used as a fallback.
                        sb.Append(ps[i].ParameterType.FullName ?? ps[i].ParameterType.Name);
                        sb.Append(' ').Append(ps[i].Name);
                        // Optional parameters show their default, and a null default is printed as
                        // the word null.
                        if (ps[i].HasDefaultValue) sb.Append($" = {ps[i].DefaultValue ?? "null"}");
                    }
                    sb.Append(')');
                    ed.WriteMessage(sb.ToString());
                }

                // ── Enum types nell'assembly (cerca LayerStateMasks e simili) ─
                ed.WriteMessage("\n\n── Enum types containing 'Layer' ────────────────");
                foreach (Type et in asm.GetExportedTypes())
                {
                    if (!et.IsEnum) continue;
                    // The match is a case-insensitive substring test, so names such as
                    // LayerStateMasks are included.
                    if (et.Name.IndexOf("Layer", StringComparison.OrdinalIgnoreCase) < 0) continue;
                    ed.WriteMessage("\n\n  enum " + et.FullName);
                    foreach (object val in Enum.GetValues(et))
                    {
                        // Each value prints its name padded to 32 characters, then its integer
                        // right-aligned in 10 characters and in hex. For example, a value of 16
                        // shows as 16 and (0x10).
                        long lv = Convert.ToInt64(val);
                        ed.WriteMessage($"\n    {val,-32} = {lv,10}  (0x{lv:X})");
                    }
                }

                // ── Smoke-test: SaveLayerState ──
                ed.WriteMessage("\n\n── Smoke-test ───────────────────────────────────");
                // Shows whether a state with the test name already exists before the save is
                // tried.
                ed.WriteMessage($"\n  HasLayerState before: {lsm.HasLayerState("EvroTec_Diag_Test")}");

                // Prova «(LayerStateMasks)0x30».
                try
                {
                    // A failed save is caught here so that the existence check and cleanup below
                    // still run.
                    lsm.SaveLayerState("EvroTec_Diag_Test", (LayerStateMasks)0x30, ObjectId.Null);
                    ed.WriteMessage("\n  SaveLayerState((LayerStateMasks)0x30) → OK");
                }
                catch (global::System.Exception ex)
                {
                    ed.WriteMessage("\n  SaveLayerState((LayerStateMasks)0x30) → FAIL: " + ex.GetType().Name + ": " + ex.Message);
                }

                bool after = lsm.HasLayerState("EvroTec_Diag_Test");
                ed.WriteMessage($"\n  HasLayerState after: {after}");

                // The test state is deleted only when it exists, so a run that saved it leaves no
                // extra layer state in the drawing.
                if (after) { lsm.DeleteLayerState("EvroTec_Diag_Test"); ed.WriteMessage("\n  DeleteLayerState → OK"); }
            }
            catch (global::System.Exception ex)
            {
                ed.WriteMessage("\n[FATAL] " + ex.GetType().Name + ": " + ex.Message);
            }

            // Printed on every path that gets past the document check, including after a FATAL
            // error.
            ed.WriteMessage("\n\n════════════════════════════════════════════════\n");
        }
    }
}
