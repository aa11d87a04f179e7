using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace MelteRex.Core.BIM.Export;

/// <summary>BIM_IFC_EXPORT: writes the generated BIM solids of the drawing to an IFC (STEP 21) file.</summary>
public class IfcExportCommand
{
    [CommandMethod("BIM_IFC_EXPORT")]
    public void Execute()
    {
        Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;
        Editor ed = doc.Editor;
        string defaultName = Path.ChangeExtension(string.IsNullOrEmpty(doc.Name) ? "model" : Path.GetFileName(doc.Name), ".ifc");
        var r = ed.GetString(new PromptStringOptions($"\nFile IFC <{defaultName}>: ") { AllowSpaces = true });
        if (r.Status != PromptStatus.OK) return;
        string path = string.IsNullOrWhiteSpace(r.StringResult) ? defaultName : r.StringResult.Trim('"');
        path = Path.GetFullPath(path);

        using var writer = new IfcStep21Writer(path);
        writer.Initialize(Path.GetFileNameWithoutExtension(path));
        (int extruded, int faceted) n;
        using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            n = IfcModelBuilder.Build(doc.Database, tr, writer);
        writer.FinalizeAndSave();
        ed.WriteMessage($"\n[BIM_IFC_EXPORT] {n.extruded} estrusi, {n.faceted} brep → {path}");
    }
}
