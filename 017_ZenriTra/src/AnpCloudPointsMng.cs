using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace ZenriTra
{
    /// <summary>
    /// Nuvole di punti nel disegno (PointCloudEx): selezione, attach di file RCP, export XYZ
    /// tramite il modulo PointCloudArx.arx, conversione in RCP (RCPCreator), blocchi di sweep.
    /// </summary>
    public static class AnpCloudPointsMng
    {
        const string Arx = "PointCloudArx.arx";
        const string CloudEngine = "AnPtCloudEngine.dll";
        const string SweepBlockName = "ANP_SWEEP";
        const string ArrowBlockName = "ANP_ARROW";

        /// <summary>Ultimo errore delle operazioni sulle nuvole.</summary>
        public static string LastError = string.Empty;

        /// <summary>Punti della nuvola letti da InitCloudLoader (coordinate del disegno).</summary>
        public static List<Point3d> m_cPt3D = new List<Point3d>();

        [DllImport(Arx, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnSdkAddId")]
        static extern int AnSdkAddId(IntPtr hCloud, int nMode);

        [DllImport(Arx, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnSdkExportCloudXYZ", CharSet = CharSet.Ansi)]
        static extern int AnSdkExportCloudXYZ([MarshalAs(UnmanagedType.LPStr)] string fileName, [MarshalAs(UnmanagedType.U1)] bool writeBin);

        // Motore di meshing delle nuvole (libreria nativa del produttore)
        [DllImport(CloudEngine, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CloudSetParam")]
        static extern int EngineSetParam(int nMode, int nLevel, double dTolerance, int nFlags, [MarshalAs(UnmanagedType.U1)] bool bResetFile);

        [DllImport(CloudEngine, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CloudGetMesh", CharSet = CharSet.Ansi)]
        static extern int EngineGetMesh([MarshalAs(UnmanagedType.LPStr)] string csFileName, int nMode);

        #region Selezione
        /// <summary>
        /// Numero di nuvole nel disegno; con almeno una, cCloudId è la prima.
        /// </summary>
        public static int CountCloudPoints(out ObjectId cCloudId)
        {
            List<ObjectId> cIds = GetCloudIds();
            cCloudId = cIds.Count > 0 ? cIds[0] : ObjectId.Null;
            return cIds.Count;
        }

        /// <summary>
        /// Chiede all'utente di selezionare una nuvola di punti.
        /// </summary>
        public static bool GetCloudPoints(out ObjectId cCloudId)
        {
            cCloudId = ObjectId.Null;
            Document cDoc = Application.DocumentManager.MdiActiveDocument;
            if (cDoc == null)
                return false;
            var cOpt = new PromptEntityOptions("\nSelect point cloud: ");
            cOpt.SetRejectMessage("\nThe entity is not a point cloud.");
            cOpt.AddAllowedClass(typeof(PointCloudEx), false);
            PromptEntityResult cRes = cDoc.Editor.GetEntity(cOpt);
            if (cRes.Status != PromptStatus.OK)
                return false;
            cCloudId = cRes.ObjectId;
            return true;
        }

        /// <summary>
        /// L'unica nuvola del disegno, o quella selezionata quando ce ne sono più di una.
        /// </summary>
        public static bool GetCloudPointsEx(out ObjectId cCloudId)
        {
            int nCount = CountCloudPoints(out cCloudId);
            if (nCount == 1)
                return true;
            if (nCount == 0)
            {
                LastError = "No point cloud in the drawing.";
                return false;
            }
            return GetCloudPoints(out cCloudId);
        }

        /// <summary>
        /// Percorso del file della nuvola.
        /// </summary>
        public static bool GetFileName(ObjectId cCloudId, out string csFileName)
        {
            csFileName = string.Empty;
            if (cCloudId.IsNull)
                return false;
            using (Transaction tr = cCloudId.Database.TransactionManager.StartTransaction())
            {
                var cCloud = tr.GetObject(cCloudId, OpenMode.ForRead) as PointCloudEx;
                tr.Commit();
                if (cCloud == null)
                    return false;
                csFileName = cCloud.ActiveFileName;
            }
            return !string.IsNullOrEmpty(csFileName);
        }

        /// <summary>
        /// True se una nuvola del disegno è già collegata al file.
        /// </summary>
        public static bool CheckPointCloudLoaded(string csFileName)
        {
            string csFull = Path.GetFullPath(csFileName);
            foreach (ObjectId cId in GetCloudIds())
            {
                if (GetFileName(cId, out string csCloud) &&
                    string.Equals(Path.GetFullPath(csCloud), csFull, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        private static List<ObjectId> GetCloudIds()
        {
            var cIds = new List<ObjectId>();
            Document cDoc = Application.DocumentManager.MdiActiveDocument;
            if (cDoc == null)
                return cIds;
            Database db = cDoc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                foreach (ObjectId cId in ms)
                {
                    if (tr.GetObject(cId, OpenMode.ForRead) is PointCloudEx)
                        cIds.Add(cId);
                }
                tr.Commit();
            }
            return cIds;
        }
        #endregion

        #region Export punti
        /// <summary>
        /// Registra la nuvola (puntatore dell'entità) per l'export; 0 = ok.
        /// </summary>
        public static int CloudAddId(IntPtr hCloud, int nMode = 0)
        {
            return AnSdkAddId(hCloud, nMode);
        }

        /// <summary>
        /// Esporta la nuvola registrata con CloudAddId nel file XYZ; 0 = ok, altrimenti il codice
        /// d'errore del modulo.
        /// </summary>
        public static int CloudExportXYZ(string csFileName, bool bWriteBin = false)
        {
            int nRes = AnSdkExportCloudXYZ(csFileName, bWriteBin);
            if (nRes != 0)
                LastError = "Point cloud export error " + nRes;
            return nRes;
        }

        /// <summary>
        /// Esporta in XYZ la nuvola del disegno (selezionata se più di una); 0 = ok. Con ForObjM
        /// il file è scritto in binario per il modulo degli oggetti.
        /// </summary>
        public static int ExportXYZ(string csFileName, bool ForObjM = false)
        {
            if (!GetCloudPointsEx(out ObjectId cCloudId))
                return 1;
            int nRes = CloudAddId(cCloudId.OldIdPtr, 0);
            if (nRes != 0)
                return nRes;
            return CloudExportXYZ(csFileName, ForObjM);
        }

        /// <summary>
        /// Legge in m_cPt3D i punti della nuvola (dal file XYZ accanto al file della nuvola,
        /// creato se manca). csCloudName è il file della nuvola.
        /// </summary>
        public static AnpCommon.Status InitCloudLoader(ObjectId cCloudId, out string csCloudName)
        {
            m_cPt3D = new List<Point3d>();
            if (!GetFileName(cCloudId, out csCloudName))
                return AnpCommon.Status.InvalidInput;
            string csXyz = Path.ChangeExtension(csCloudName, "xyz");
            if (!File.Exists(csXyz))
            {
                if (CloudAddId(cCloudId.OldIdPtr, 0) != 0 || CloudExportXYZ(csXyz, false) != 0)
                    return AnpCommon.Status.Error;
            }
            foreach (string csLine in File.ReadLines(csXyz))
            {
                string[] aVal = csLine.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (aVal.Length >= 3 &&
                    double.TryParse(aVal[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x) &&
                    double.TryParse(aVal[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y) &&
                    double.TryParse(aVal[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double z))
                    m_cPt3D.Add(new Point3d(x, y, z));
            }
            return m_cPt3D.Count > 0 ? AnpCommon.Status.Ok : AnpCommon.Status.Error;
        }
        #endregion

        #region Mesh (motore nativo)
        /// <summary>
        /// Parametri del meshing della nuvola esportata.
        /// </summary>
        public static int CloudSetParam(int nMode, int nLevel, double dTolerance, int nFlags, bool bResetFile)
        {
            return EngineSetParam(nMode, nLevel, dTolerance, nFlags, bResetFile);
        }

        /// <summary>
        /// Crea la mesh (OBJ accanto a csFileName) della nuvola esportata.
        /// </summary>
        public static bool CloudGetMesh(string csFileName, int nMode)
        {
            try
            {
                int nRes = EngineGetMesh(csFileName, nMode);
                if (nRes != 0)
                    LastError = "Mesh error " + nRes;
                return nRes == 0;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                LastError = ex.Message;
                return false;
            }
        }
        #endregion

        #region Attach e conversione RCP
        /// <summary>
        /// Collega la nuvola del file nel punto, sul layer (se dato), con scala e rotazione.
        /// </summary>
        public static bool AttachClouds(string csFileName, Point3d ptInsert, out ObjectId cCloudId, string csLayer = "", double dScale = 1, double dRotation = 0)
        {
            cCloudId = ObjectId.Null;
            try
            {
                Document cDoc = Application.DocumentManager.MdiActiveDocument;
                Database db = cDoc.Database;
                using (cDoc.LockDocument())
                {
                    cCloudId = PointCloudEx.AttachPointCloud(csFileName, ptInsert, dScale, dRotation, db);
                    if (!string.IsNullOrEmpty(csLayer))
                    {
                        using (Transaction tr = db.TransactionManager.StartTransaction())
                        {
                            var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                            if (lt.Has(csLayer))
                            {
                                var cEnt = (Entity)tr.GetObject(cCloudId, OpenMode.ForWrite);
                                cEnt.Layer = csLayer;
                            }
                            tr.Commit();
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Percorso di csTarget relativo alla cartella di csBase (file).
        /// </summary>
        public static string GetRelativePath(string csBase, string csTarget)
        {
            string csFolder = Path.GetDirectoryName(Path.GetFullPath(csBase));
            if (!csFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                csFolder += Path.DirectorySeparatorChar;
            Uri cBase = new Uri(csFolder);
            Uri cTarget = new Uri(Path.GetFullPath(csTarget));
            if (cBase.Scheme != cTarget.Scheme)
                return csTarget;
            return Uri.UnescapeDataString(cBase.MakeRelativeUri(cTarget).ToString()).Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Converte LAS/LAZ/E57 in RCP (stessa cartella) con RCPCreator.
        /// </summary>
        public static bool DoLas57ToRcp(string csSource)
        {
            string csRecap = Path.Combine(AnpCommon.ConverterFolder, "recap");
            string csArgs = $"-i \"{csSource}\" -c \"{Path.Combine(csRecap, "plugins")}\" -o \"{Path.GetDirectoryName(csSource)}\"";
            return RunConverter(csRecap, Path.Combine(csRecap, "RCPCreator.exe"), csArgs);
        }

        /// <summary>
        /// Converte il file XYZ in RCP con RCPCreator, traslato di (dX, dY, dZ); con bAttach la
        /// nuvola è poi collegata nel disegno.
        /// </summary>
        public static bool XYZtoRCP(string csXyzFile, bool bAttach, double dX, double dY, double dZ)
        {
            string csRecap = Path.Combine(AnpCommon.ConverterFolder, "recap");
            string csArgs = string.Format(CultureInfo.InvariantCulture, "-i \"{0}\" -c \"{1}\" -o \"{2}\" -t {3} {4} {5}",
                csXyzFile, Path.Combine(csRecap, "plugins"), Path.GetDirectoryName(csXyzFile), dX, dY, dZ);
            if (!RunConverter(csRecap, Path.Combine(csRecap, "RCPCreator.exe"), csArgs))
                return false;
            if (!bAttach)
                return true;
            return AttachClouds(Path.ChangeExtension(csXyzFile, "rcp"), Point3d.Origin, out _, "ANP_CLOUD");
        }

        private static bool RunConverter(string csWorkingDir, string csExe, string csArgs)
        {
            try
            {
                if (!File.Exists(csExe))
                {
                    LastError = "Converter not found: " + csExe;
                    return false;
                }
                var cInfo = new ProcessStartInfo(csExe, csArgs) { WorkingDirectory = csWorkingDir, UseShellExecute = false, CreateNoWindow = true };
                using (Process p = Process.Start(cInfo))
                {
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                    {
                        LastError = "Converter exit code " + p.ExitCode;
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
        #endregion

        #region Comandi
        /// <summary>
        /// Chiede il file (RCP/RCS/XYZ) e il punto di inserimento e collega la nuvola.
        /// </summary>
        public static void InsertPointCloud()
        {
            Document cDoc = Application.DocumentManager.MdiActiveDocument;
            if (cDoc == null)
                return;
            Editor ed = cDoc.Editor;
            PromptResult cFile = ed.GetString(new PromptStringOptions("\nPoint cloud file: ") { AllowSpaces = true });
            if (cFile.Status != PromptStatus.OK || !File.Exists(cFile.StringResult))
                return;
            PromptPointResult cPt = ed.GetPoint("\nInsertion point: ");
            if (cPt.Status != PromptStatus.OK)
                return;
            if (!AttachClouds(cFile.StringResult, cPt.Value, out _, "ANP_CLOUD"))
                ed.WriteMessage("\n" + LastError);
        }

        /// <summary>
        /// Avvia ReCap (cartella dei convertitori).
        /// </summary>
        public static void ExecReCap()
        {
            string csExe = Path.Combine(AnpCommon.ConverterFolder, "recap", "ReCap.exe");
            try
            {
                Process.Start(new ProcessStartInfo(csExe) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\n" + csExe + ": " + ex.Message);
            }
        }

        /// <summary>Scala la nuvola selezionata rispetto a un punto base.</summary>
        public static void ScaleCloudPoints()
        {
            TransformCloud(ed =>
            {
                PromptPointResult cBase = ed.GetPoint("\nBase point: ");
                if (cBase.Status != PromptStatus.OK) return null;
                PromptDoubleResult cScale = ed.GetDouble("\nScale factor: ");
                if (cScale.Status != PromptStatus.OK || cScale.Value <= 0) return null;
                return Matrix3d.Scaling(cScale.Value, cBase.Value);
            });
        }

        /// <summary>Ruota la nuvola selezionata attorno all'asse Z per un punto base.</summary>
        public static void RotateCloudPoints()
        {
            TransformCloud(ed =>
            {
                PromptPointResult cBase = ed.GetPoint("\nBase point: ");
                if (cBase.Status != PromptStatus.OK) return null;
                PromptDoubleResult cAng = ed.GetAngle("\nRotation angle: ");
                if (cAng.Status != PromptStatus.OK) return null;
                return Matrix3d.Rotation(cAng.Value, Vector3d.ZAxis, cBase.Value);
            });
        }

        /// <summary>Ruota la nuvola selezionata attorno a un asse dato da due punti.</summary>
        public static void Rotate3DCloudPoints()
        {
            TransformCloud(ed =>
            {
                PromptPointResult cP1 = ed.GetPoint("\nFirst axis point: ");
                if (cP1.Status != PromptStatus.OK) return null;
                PromptPointResult cP2 = ed.GetPoint("\nSecond axis point: ");
                if (cP2.Status != PromptStatus.OK || cP1.Value.IsEqualTo(cP2.Value)) return null;
                PromptDoubleResult cAng = ed.GetAngle("\nRotation angle: ");
                if (cAng.Status != PromptStatus.OK) return null;
                return Matrix3d.Rotation(cAng.Value, cP2.Value - cP1.Value, cP1.Value);
            });
        }

        private static void TransformCloud(Func<Editor, Matrix3d?> fnAsk)
        {
            Document cDoc = Application.DocumentManager.MdiActiveDocument;
            if (cDoc == null || !GetCloudPointsEx(out ObjectId cCloudId))
                return;
            Matrix3d? cMat = fnAsk(cDoc.Editor);
            if (cMat == null)
                return;
            using (cDoc.LockDocument())
            using (Transaction tr = cDoc.Database.TransactionManager.StartTransaction())
            {
                var cEnt = (Entity)tr.GetObject(cCloudId, OpenMode.ForWrite);
                try
                {
                    cEnt.TransformBy(cMat.Value);
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    cDoc.Editor.WriteMessage("\n" + ex.Message);
                }
                tr.Commit();
            }
        }
        #endregion

        #region Blocchi di sweep
        /// <summary>
        /// Inserisce il simbolo della posizione di scansione (sweep) con la sua etichetta.
        /// </summary>
        public static void AddSweepBlock(Point3d ptPos, string csLabel, string csLayer, double dScale)
        {
            AddSweepBlockTransaction(ptPos, csLabel, csLayer, dScale);
        }

        /// <summary>
        /// Inserisce in una transazione il simbolo di sweep (cerchio con croce) nel punto, con
        /// l'etichetta csLabel, sul layer csLayer (creato se manca); false in caso di errore.
        /// </summary>
        public static bool AddSweepBlockTransaction(Point3d ptPos, string csLabel, string csLayer, double dScale)
        {
            return InsertSymbol(SweepBlockName, ptPos, 0, csLabel, csLayer, dScale, cBtr =>
            {
                cBtr.AppendEntity(new Circle(Point3d.Origin, Vector3d.ZAxis, 0.5));
                cBtr.AppendEntity(new Line(new Point3d(-0.5, 0, 0), new Point3d(0.5, 0, 0)));
                cBtr.AppendEntity(new Line(new Point3d(0, -0.5, 0), new Point3d(0, 0.5, 0)));
            });
        }

        /// <summary>
        /// Inserisce una freccia nella posizione, orientata secondo l'angolo (radianti, da X).
        /// </summary>
        public static bool AddArrowBlock(Point3d ptPos, double dYaw)
        {
            return InsertSymbol(ArrowBlockName, ptPos, dYaw, null, "ANP_ARROW", 1.0, cBtr =>
            {
                cBtr.AppendEntity(new Line(new Point3d(-0.5, 0, 0), new Point3d(0.5, 0, 0)));
                cBtr.AppendEntity(new Line(new Point3d(0.5, 0, 0), new Point3d(0.25, 0.15, 0)));
                cBtr.AppendEntity(new Line(new Point3d(0.5, 0, 0), new Point3d(0.25, -0.15, 0)));
            });
        }

        private static bool InsertSymbol(string csBlock, Point3d ptPos, double dRotation, string csLabel, string csLayer, double dScale, Action<BlockTableRecord> fnDefine)
        {
            try
            {
                Document cDoc = Application.DocumentManager.MdiActiveDocument;
                Database db = cDoc.Database;
                using (cDoc.LockDocument())
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    if (!string.IsNullOrEmpty(csLayer))
                    {
                        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                        if (!lt.Has(csLayer))
                        {
                            lt.UpgradeOpen();
                            var ltr = new LayerTableRecord { Name = csLayer };
                            lt.Add(ltr);
                            tr.AddNewlyCreatedDBObject(ltr, true);
                        }
                    }
                    var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    ObjectId cBlockId;
                    if (bt.Has(csBlock))
                        cBlockId = bt[csBlock];
                    else
                    {
                        bt.UpgradeOpen();
                        var cDef = new BlockTableRecord { Name = csBlock };
                        cBlockId = bt.Add(cDef);
                        tr.AddNewlyCreatedDBObject(cDef, true);
                        fnDefine(cDef);
                    }
                    var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                    var cRef = new BlockReference(ptPos, cBlockId) { ScaleFactors = new Scale3d(dScale), Rotation = dRotation };
                    if (!string.IsNullOrEmpty(csLayer)) cRef.Layer = csLayer;
                    ms.AppendEntity(cRef);
                    tr.AddNewlyCreatedDBObject(cRef, true);
                    if (!string.IsNullOrEmpty(csLabel))
                    {
                        var cText = new DBText { Position = ptPos + new Vector3d(0.6 * dScale, 0.6 * dScale, 0), Height = 0.5 * dScale, TextString = csLabel };
                        if (!string.IsNullOrEmpty(csLayer)) cText.Layer = csLayer;
                        ms.AppendEntity(cText);
                        tr.AddNewlyCreatedDBObject(cText, true);
                    }
                    tr.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
        #endregion

        #region Classificazione
        /// <summary>
        /// Disegna sul layer i poligoni di classificazione del file (un vertice "x y z" per riga,
        /// una riga vuota tra un poligono e l'altro); false se il file manca o non ha poligoni.
        /// </summary>
        public static bool LoadClassification(string csFile, string csLayer)
        {
            if (!File.Exists(csFile))
            {
                LastError = "File not found: " + csFile;
                return false;
            }
            var cPolygons = new List<List<Point3d>>();
            var cCur = new List<Point3d>();
            foreach (string csLine in File.ReadLines(csFile))
            {
                string[] aVal = csLine.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (aVal.Length >= 3 &&
                    double.TryParse(aVal[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x) &&
                    double.TryParse(aVal[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y) &&
                    double.TryParse(aVal[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double z))
                {
                    cCur.Add(new Point3d(x, y, z));
                    continue;
                }
                if (cCur.Count > 2) cPolygons.Add(cCur);
                cCur = new List<Point3d>();
            }
            if (cCur.Count > 2) cPolygons.Add(cCur);
            if (cPolygons.Count == 0)
            {
                LastError = "No polygon in " + csFile;
                return false;
            }

            Document cDoc = Application.DocumentManager.MdiActiveDocument;
            Database db = cDoc.Database;
            using (cDoc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                if (!lt.Has(csLayer))
                {
                    lt.UpgradeOpen();
                    var ltr = new LayerTableRecord { Name = csLayer };
                    lt.Add(ltr);
                    tr.AddNewlyCreatedDBObject(ltr, true);
                }
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                foreach (List<Point3d> cPoly in cPolygons)
                {
                    var cPl = new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(cPoly.ToArray()), true) { Layer = csLayer };
                    ms.AppendEntity(cPl);
                    tr.AddNewlyCreatedDBObject(cPl, true);
                }
                tr.Commit();
            }
            return true;
        }
        #endregion
    }
}
