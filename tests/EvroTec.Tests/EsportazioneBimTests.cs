using System.Text;
using System.Text.Json;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using MelteRex.Core.BIM.Export;
using MelteRex.Core.BIM.Section;
using ObjImporter;

namespace EvroTec.Tests;

/// <summary>Export, import, sections and 3D dimensions as the user meets them: BIM_GLB_EXPORT, BIM_IFC_EXPORT, IMPORTOBJ, ELV_ADD, SEC_LIST, DIM_BIM3D.</summary>
public class EsportazioneBimTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "evrotec_corr_" + Guid.NewGuid().ToString("N"));

    public EsportazioneBimTests() => Directory.CreateDirectory(dir);

    public void Dispose()
    {
        CommandHost.Reset();
        Directory.Delete(dir, true);
    }

    /// <summary>BIM_GLB_EXPORT of a drawing saved as dir/nome.dwg holding the one entity made; the first accessor of nome.glb.</summary>
    private JsonElement PrimoAccessorGlb(string nome, Func<Entity> entita)
    {
        var doc = Disegno.Nuovo("BIM_GLB_EXPORT\n");
        doc.Database.Filename = Path.Combine(dir, nome + ".dwg");
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var e = entita();
            ms.AppendEntity(e); tr.AddNewlyCreatedDBObject(e, true);
            tr.Commit();
        }
        CommandHost.Load(typeof(GlbExportCommand).Assembly);
        CommandHost.RunScript();
        return Json(Path.Combine(dir, nome + ".glb")).RootElement.GetProperty("accessors")[0];
    }

    [Fact]
    public void GlbExport_FacciaLontanaDallOrigineCentrataSenzaArrotondamenti()
    {
        var acc = PrimoAccessorGlb("lotto", () =>
            new Face(new Point3d(4000000.1, 0, 0), new Point3d(4000002.3, 0, 0), new Point3d(4000002.3, 3, 0), true, true, true, true));

        // The face, 2.2 wide, is centred on its own box: x from -1.1 to 1.1, as the linework and solids are.
        Assert.Equal(-1.1, acc.GetProperty("min")[0].GetDouble(), 4);
        Assert.Equal(1.1, acc.GetProperty("max")[0].GetDouble(), 4);
    }

    [Fact]
    public void GlbExport_ArcoDiPolilineaSuPianoVerticaleResta()
    {
        var acc = PrimoAccessorGlb("arco", () =>
        {
            // A half circle of radius 1 drawn on the YZ plane (normal X): from y 0 to y 2, dipping to z -1.
            var pl = new Polyline { Normal = Vector3d.XAxis };
            pl.AddVertexAt(0, new Point2d(0, 0), 1, 0, 0);
            pl.AddVertexAt(1, new Point2d(2, 0), 0, 0, 0);
            return pl;
        });

        // glTF is Y-up: its y is the drawing's z (the arc's 1 of depth), its z the drawing's -y (the 2 of width).
        Assert.Equal(0, acc.GetProperty("max")[0].GetDouble() - acc.GetProperty("min")[0].GetDouble(), 4);
        Assert.Equal(1, acc.GetProperty("max")[1].GetDouble() - acc.GetProperty("min")[1].GetDouble(), 2);
        Assert.Equal(2, acc.GetProperty("max")[2].GetDouble() - acc.GetProperty("min")[2].GetDouble(), 4);
    }

    [Fact]
    public void GlbTriangulator_FacciaDelMuroConFinestra_IlVanoRestaAperto()
    {
        // The 4 x 3 face of a wall on y = 0 with a 1 x 1 window, its loop running opposite to the face's as BrepMeshExtractor gives it.
        var faccia = new List<(double X, double Y, double Z)> { (0, 0, 0), (4, 0, 0), (4, 0, 3), (0, 0, 3) };
        var finestra = new List<(double X, double Y, double Z)> { (1, 0, 1), (1, 0, 2), (2, 0, 2), (2, 0, 1) };
        var triangoli = GlbTriangulator.Triangulate(new() { (faccia, new() { finestra }) });

        static double Area((double X, double Y, double Z) a, (double X, double Y, double Z) b, (double X, double Y, double Z) c)
        {
            double ux = b.X - a.X, uy = b.Y - a.Y, uz = b.Z - a.Z, vx = c.X - a.X, vy = c.Y - a.Y, vz = c.Z - a.Z;
            return 0.5 * Math.Sqrt(Math.Pow(uy * vz - uz * vy, 2) + Math.Pow(uz * vx - ux * vz, 2) + Math.Pow(ux * vy - uy * vx, 2));
        }
        // The triangles cover the wall less the window, 12 - 1 m², and none of them covers the window's middle.
        Assert.Equal(11.0, triangoli.Sum(t => Area(t.V0, t.V1, t.V2)), 9);
        var centro = (1.5, 0.0, 1.5);
        Assert.DoesNotContain(triangoli, t =>
            Area(centro, t.V1, t.V2) > 0 && Area(t.V0, centro, t.V2) > 0 && Area(t.V0, t.V1, centro) > 0 &&
            Math.Abs(Area(centro, t.V1, t.V2) + Area(t.V0, centro, t.V2) + Area(t.V0, t.V1, centro) - Area(t.V0, t.V1, t.V2)) < 1e-9);
    }

    [Fact]
    public void IfcExport_ContestoSuUnPiazzamentoERealiColPunto()
    {
        string file = Path.Combine(dir, "modello.ifc");
        Disegno.Nuovo("BIM_IFC_EXPORT\n" + file + "\n");
        CommandHost.Load(typeof(GlbExportCommand).Assembly);
        CommandHost.RunScript();

        string ifc = File.ReadAllText(file);
        // The context's world coordinate system is an axis placement on the origin point, written as reals.
        var ctx = System.Text.RegularExpressions.Regex.Match(ifc, @"IFCGEOMETRICREPRESENTATIONCONTEXT\(\$,'Model',3,1\.0E-5,(#\d+),\$\);");
        Assert.True(ctx.Success);
        Assert.Matches(@"(?m)^" + ctx.Groups[1].Value + @"=IFCAXIS2PLACEMENT3D\(#\d+,#\d+,#\d+\);", ifc);
        Assert.Contains("=IFCCARTESIANPOINT((0.,0.,0.));", ifc);
        Assert.Contains("=IFCDIRECTION((0.,0.,1.));", ifc);
    }

    [Fact]
    public void ImportObj_FileConLaVirgolaNelNomeEMaterialeLucido()
    {
        File.WriteAllText(Path.Combine(dir, "casa,1.mtl"), "newmtl Vetro\nKd 0.2 0.4 0.8\nKs 1 1 1\nNs 96\n");
        File.WriteAllText(Path.Combine(dir, "casa,1.obj"),
            "mtllib casa,1.mtl\nv 0 0 0\nv 1 0 0\nv 1 1 0\nusemtl Vetro\nf 1 2 3\n");
        var doc = Disegno.Nuovo("IMPORTOBJ\n" + Path.Combine(dir, "casa,1.obj") + "\n0,0,0\n1\n");
        CommandHost.Load(typeof(ObjImportCommand).Assembly);
        CommandHost.RunScript();

        // The comma, not allowed in a layer name, becomes an underscore; the exponent 96 (of 0..1000) a gloss of 0.096.
        Assert.Contains("IMPORTAZIONE COMPLETATA", Disegno.Uscita);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        Assert.Contains(ms.Cast<ObjectId>(), id => ((Entity)tr.GetObject(id, OpenMode.ForRead)).Layer == "OBJ_casa_1");
        var materials = (DBDictionary)tr.GetObject(doc.Database.MaterialDictionaryId, OpenMode.ForRead);
        var vetro = (Material)tr.GetObject(materials.GetAt("Vetro"), OpenMode.ForRead);
        Assert.Equal(0.096, ((Autodesk.AutoCAD.GraphicsInterface.MaterialSpecularComponent)vetro.Specular).Gloss, 6);
    }

    [Fact]
    public void ElvAdd_ProspettoNordGuardaVersoIlDisegno()
    {
        var doc = Disegno.Nuovo("ELV_ADD\n\n0,0\n1,0\nNorth\n\n");
        Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Load(typeof(SectionCommands).Assembly);
        CommandHost.RunScript();

        // The north line runs 500 above the drawing (the 4 m wall on y = 0); the elevation looks south, at the wall.
        var prospetto = Assert.Single(SectionRepository.LoadAll(doc.Database));
        Assert.Equal(500, prospetto.CutStart.Y, 9);
        Assert.Equal(new Vector3d(0, -1, 0), prospetto.ViewingDirection);
    }

    [Fact]
    public void SecList_ElencaLaSezioneSalvataSenzaMarcatori()
    {
        var doc = Disegno.Nuovo("SEC_LIST\n");
        // A section record as stored before the marker handles were kept: 48 values, the block handle last.
        var vecchia = new SectionModel { Name = "S-07", CutEnd = new Point3d(10, 0, 0), ViewingDirection = Vector3d.YAxis, BlockRefHandle = "2A" };
        var valori = vecchia.ToResultBuffer().AsArray();
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var nod = (DBDictionary)tr.GetObject(doc.Database.NamedObjectsDictionaryId, OpenMode.ForWrite);
            var bim = new DBDictionary(); nod.SetAt("MelteRex_BIM_Data", bim); tr.AddNewlyCreatedDBObject(bim, true);
            var sez = new DBDictionary(); bim.SetAt("BIM_SECTIONS", sez); tr.AddNewlyCreatedDBObject(sez, true);
            var xrec = new Xrecord { Data = new ResultBuffer(valori.Take(48).ToArray()) };
            sez.SetAt("S-07", xrec); tr.AddNewlyCreatedDBObject(xrec, true);
            tr.Commit();
        }
        CommandHost.Load(typeof(SectionCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("│ S-07         │", Disegno.Uscita);
        Assert.Contains("Block: 2A", Disegno.Uscita);
    }

    [Fact]
    public void DimBim3D_VistaFrontaleQuotaSoloIlMuroNelRiquadro()
    {
        var doc = Disegno.Nuovo("DIM_BIM3D\n\n-1,-1\n5,1\n");
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var lt = (LayerTable)tr.GetObject(doc.Database.LayerTableId, OpenMode.ForWrite);
            var l = new LayerTableRecord { Name = "MURI_W3D" }; lt.Add(l); tr.AddNewlyCreatedDBObject(l, true);
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            foreach (var (a, b) in new[] { (0.0, 4.0), (20.0, 30.0) })
            {
                var muro = new Line(new Point3d(a, 10, 0), new Point3d(b, 10, 0)) { Layer = "MURI_W3D" };
                ms.AppendEntity(muro); tr.AddNewlyCreatedDBObject(muro, true);
            }
            tr.Commit();
        }
        // Looking from the front (from -Y): the picked corners are x and height, the depth is free.
        doc.Editor.SetCurrentView(new ViewTableRecord { ViewDirection = new Vector3d(0, -1, 0) });
        CommandHost.Load(typeof(SectionCommands).Assembly);
        CommandHost.RunScript();

        // Only the wall inside the picked rectangle, x 0..4, is dimensioned; the one at x 20..30 is left out.
        Assert.Contains("EvroTec DIM3D: Generate", Disegno.Uscita);
        Assert.Contains("quote 3D su 1 spigoli", Disegno.Uscita);
    }

    [Fact]
    public void DimBim_PortaDinamicaConLarghezzaCambiataQuotata()
    {
        var doc = Disegno.Nuovo("DIM_BIM\n-1,-1\n5,1\n");
        Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            // The door "PORTA_DOR" is a dynamic block; its width changed to 0.9, so the reference shows an anonymous "*U" copy.
            var bt = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForWrite);
            var porta = new BlockTableRecord { Name = "PORTA_DOR" };
            porta.DynamicParameters.Add(new DynamicBlockReferenceProperty("Larghezza", 0.8));
            bt.Add(porta); tr.AddNewlyCreatedDBObject(porta, true);
            var anta = new Line(new Point3d(-0.4, 0, 0), new Point3d(0.4, 0, 0));
            porta.AppendEntity(anta); tr.AddNewlyCreatedDBObject(anta, true);
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var br = new BlockReference(new Point3d(2, 0, 0), porta.ObjectId);
            ms.AppendEntity(br); tr.AddNewlyCreatedDBObject(br, true);
            br.DynamicBlockReferencePropertyCollection.Cast<DynamicBlockReferenceProperty>().Single().Value = 0.9;
            tr.Commit();
        }
        CommandHost.Load(typeof(SectionCommands).Assembly);
        CommandHost.RunScript();

        // The door is still an opening of the wall and gets its own dimension points.
        Assert.DoesNotContain("(0 aperture)", Disegno.Uscita);
        Assert.Contains(" aperture)", Disegno.Uscita);
    }

    private static JsonDocument Json(string glbPath)
    {
        byte[] glb = File.ReadAllBytes(glbPath);
        int jsonLen = (int)BitConverter.ToUInt32(glb, 12);
        return JsonDocument.Parse(Encoding.UTF8.GetString(glb, 20, jsonLen).TrimEnd(' ', '\0'));
    }
}
