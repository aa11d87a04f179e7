/*
 * Backs a tool palette of buttons inside AutoCAD, each Click handler handing one step of a plan
 * workflow to AutoCAD commands or helper classes. The PDF path imports a PDF, turns PDF-layer
 * hatches into geometry on the MTP_* layers, translates MText through an XML word list, then
 * deletes the hatches. The SVG path reads a token file derived from the SVG into polylines, and
 * the panorama buttons store an image path as XData on a marker and open it in an external viewer.
 * PolySvg, PolySvgSp and ArchModel are shared state: DoProcess must first open an outline (mode 0
 * or 2), then add points (1 or 3), then flush it (10 or 20), and nothing is drawn until
 * DoCreatePlant renders the model. Closing only hides the form and clears the global reference
 * Program.g_cMtToolsDlg.
 */
using ZenriTra.Matterport;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using LicUtility;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
//Plugin project
using ZenriTra.Class.AcadUtility;
using ZenriTra.Matterport;
namespace ZenriTra.Dialogs.Matterport
{
    public partial class CAnMtToolsDlg : Form
    {
        /// <summary>
        /// InitializeComponent creates these controls and wires each one's Click event to the
        /// handler of the same name below.
        /// </summary>
        private Button m_btnSvg;
        private Button m_buttonClassify;
        private Button m_buttonCancel;
        private Button m_btnClear;
        private Button m_buttonHelp;
        private Button m_btnSettings;
        private Button m_btnLayerRestore;
        private Button m_btnPolySum;
        private Button BtnViewer;
        private Button BtnPanoImage;
        private Button BtnImportSvg;
        private Button m_btnGeoRef;
        /// <summary>
        /// PolySvg holds the outline being built by DoProcess modes 0 and 1, and PolySvgSp the one
        /// built by modes 2 and 3; modes 10 and 20 hand them to ArchModel and empty them.
        /// </summary>
        List<Point3d> PolySvg = new List<Point3d>();
        List<Point3d> PolySvgSp = new List<Point3d>();

        /// <summary>
        /// Width threshold used by IsWall: a width of 0.05 becomes a wall, while 0.03 becomes a
        /// plain polygon.
        /// </summary>
        double WallSize = 0.04;
        /// <summary>
        /// Collects walls and polygons across many DoProcess calls; they reach the drawing only
        /// when DoCreatePlant calls Render.
        /// </summary>
        MTArchModel ArchModel = new MTArchModel();
        public CAnMtToolsDlg()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Writes run.bat in csWorkDir with an inkscape export command, runs it hidden and waits,
        /// then copies csWorkDir\outfile.pdf beside the input as &lt;name&gt;.pdf. Any exception is
        /// shown in a message box and returns false, leaving csOutFile set to whatever it held when
        /// the exception occurred.
        /// </summary>
        public static bool InkScape(String csFileIn,String csWorkDir,out String csOutFile)
        {
            csOutFile = "";
            try
            {

                using (StreamWriter outputFile = new StreamWriter(csWorkDir + "\\run.bat"))
                {
                    // Batch files expand %, so each one is doubled: a%b.svg is written as a%%b.svg
                    // and cmd reads it back as a%b.svg.
                    string strsvg = string.Format("inkscape \"{0}\" --export-filename=outfile.pdf", csFileIn.Replace("%", "%%"));
                    outputFile.WriteLine(strsvg);
                }
                // This changes the current directory of the whole host process, not just of this
                // call.
                Directory.SetCurrentDirectory(csWorkDir);
                var dir = Path.GetDirectoryName(csFileIn);
                var name = Path.GetFileNameWithoutExtension(csFileIn);
                // For example, C:\plans\floor.svg gives C:\plans\floor.pdf as the output path.
                csOutFile = Path.Combine(dir, name);
                csOutFile = csOutFile + ".pdf";


                List<String> tokens = new List<String>();
                tokens.Add(" " + csFileIn + " ");
                tokens.Add(" --export-filename=outfile.pdf ");
                string arguments = string.Join(null, tokens);
                var filecmd = csWorkDir + "\\run.bat";
                // Removing the previous outfile.pdf means a failed export makes File.Copy throw,
                // which returns false, instead of copying an old result.
                if (File.Exists(csWorkDir + "\\outfile.pdf"))
                    File.Delete(csWorkDir + "\\outfile.pdf");
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                p.StartInfo.FileName = filecmd;
                p.StartInfo.Arguments = arguments;
                p.StartInfo.RedirectStandardError = false;
                p.StartInfo.RedirectStandardOutput = false;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.WorkingDirectory = csWorkDir;
                p.StartInfo.Verb = "runas";
                p.Start();
                // Blocks the UI thread until the batch file and inkscape finish.
                p.WaitForExit();
                // File.Copy without an overwrite flag throws if the target exists, so the old PDF
                // is deleted first.
                if (File.Exists(csOutFile))
                    File.Delete(csOutFile);
                File.Copy(csWorkDir + "\\outfile.pdf", csOutFile);
                return true;
            }
            catch (System.Exception Ex)
            {
                MessageBox.Show(Ex.Message);
                return false;
            }
        }
        private void m_btnSvg_Click(object sender, EventArgs e)
        {

            DoInsertSvg();
            return;
        }
        /// <summary>
        /// Loads the translation list, prepares the hatch context, chooses the entities, converts
        /// the PDF hatches, translates the selected MText, deletes the selected hatches and hides
        /// the 3D layer.
        /// </summary>
        private void DoProcessHatch()
        {
            // The language key must match the id attribute of the dictionary items; it is "IT"
            // only for the it-IT culture setting and "en-US" otherwise.
            string language = "en-US";
            string dicpath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (Properties.Settings.Default.g_csCurrentCulture == "it-IT")
                language = "IT";
            dicpath = Path.Combine(dicpath, "MatterDic.xml");
            List<MTDic> xItems;
            // The result is ignored: on a load failure xItems holds only the items read before the
            // error, so fewer texts are translated.
            DoLoadMatDic(dicpath, language, out xItems);

            CAnHatch2PolyContext CAnHt= new CAnHatch2PolyContext();
            CAnHt.Layer2D = "MTP_PLANT2D";
            CAnHt.Layer3D = "MTP_PLANT3D";
            CAnHt.LayerINT = "MTP_INT";
            CAnHt.Create();
            double mtpElev = Properties.Settings.Default.g_dMtpElev;
            // The extrusion length comes from the g_dMtpElev setting and is assigned after Create.
            CAnHt.ExtrudeLen = mtpElev;


            ObjectId[] objarrayt;
            // A pick-first selection is used when there is one; otherwise every entity on layers
            // matching PDF* is used, and the method returns before any change if that is empty
            // too.
            AnpPromptMng.GetImpliedSelection(out objarrayt);
            if (objarrayt.Length == 0)
            {
                AnpLayerMng.GetEntIdArrayFromLayer("PDF*", null, out objarrayt);
                if (objarrayt.Length == 0)
                    return;
            }

            ObjectId[] hatcharray;
            // Hatches are collected from the whole drawing, not from the selection, and kept only
            // when their layer name contains "PDF".
            AnpPromptMng.GetEntitiesIdByType("HATCH", "", out hatcharray);
            List<Entity> xlist = new List<Entity>();
            foreach (ObjectId id in hatcharray)
            {
                AnpPromptMng.GetEntityById(id, out DBObject el);
                var hatch = el as Hatch;
                if(hatch.Layer.Contains("PDF")==true)
                    xlist.Add(hatch);
            }
            AnpPromptMng.ProcessHatchArray(xlist, null);
            List<MText> mtl = new List<MText>();
            foreach (ObjectId id in objarrayt)
            {
                AnpPromptMng.GetEntityById(id, out DBObject el);
                var acadmt = el as MText;
                if (acadmt != null)
                {
                    {
                        
                        DoTraslate(acadmt, xItems);
                        mtl.Add(acadmt);
                    }
                }
            }
            // Only hatches among the chosen ids are deleted, so converted hatches outside a
            // pick-first selection stay in the drawing.
            DoDeleteHatch(objarrayt);
            AnpLayerMng.SetVisibility(CAnHt.Layer3D, false, false);
            AnpPromptMng.EscCommand();
            AnpUtil.AcSetFocus();

        }
        private void m_buttonClassify_Click(object sender, EventArgs e)
        {
            
            AnpUtil.AcSetFocus();
            // Sends the PDF import to the command line; the hatch pass then reads the PDF-prefixed
            // layers.
            AnpPromptMng.SendCommand("._pdfimport _f ");
            DoProcessHatch();
        }
        /// <summary>
        /// Keeps each Item element whose id equals csLanguage, mapping action "1" to Equal and "2"
        /// to Contains. Any other action, or a matched item without action, Word or Trasl, throws,
        /// which returns false and leaves the items read so far in cItems.
        /// </summary>
        private Boolean DoLoadMatDic(string csFolder,string csLanguage,out List<MTDic> cItems)
        {
            cItems =new List<MTDic>();
            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(csFolder);
                foreach (XmlNode item in xdoc.SelectNodes("//Item"))
                {
                    var xattr=item.Attributes["id"];
                    if (xattr!=null)
                    {
                        var xvalue=xattr.Value;
                        if (xvalue == csLanguage)
                        {
                            MTDic xc=new MTDic();
                            xattr= item.Attributes["action"];
                            xvalue=xattr.Value;
                            if (xvalue == "1")
                                xc.Action = MTAction.Equal;
                            else if (xvalue == "2")
                                xc.Action = MTAction.Contains;
                            else throw new System.Exception("Invalid action");
                            xattr=item.Attributes["Word"];
                            xc.Word=xattr.Value;
                            xattr=item.Attributes["Trasl"];
                            xc.Trasl= xattr.Value;
                            cItems.Add(xc);
                        }
                    }

                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Applies whole-text matches first, where a later Equal match overwrites an earlier one,
        /// and then substring replacements. The text is uppercased before comparing, so dictionary
        /// words match only in uppercase, and the written result is uppercase as well: "Living
        /// room" with Word ROOM and Trasl X becomes "LIVING X".
        /// </summary>
        private void DoTraslate(MText cText, List<MTDic> cItems)
        {
            String csText = cText.Contents.ToUpper();
            // Reopens the entity by id to get its COM object, through which TextString is written;
            // if the entity is not found, the text is left as it is.
            if (!AnpPromptMng.GetEntityById(((DBObject)cText).ObjectId, out DBObject cLine))
                return;
            var acadmtext = cLine.AcadObject as AcadMText;
            foreach (var item in cItems)
            {
                if(item.Action == MTAction.Equal)
                {
                    if(item.Word.Equals(csText))
                    {
                        acadmtext.TextString = item.Trasl;
                    }
                }
            }

            foreach (var item in cItems)
            {
                // The contents are read again on each pass of the loop, and the replacement text
                // is written through the COM object.
                csText = cText.Contents.ToUpper();
                if (item.Action == MTAction.Contains)
                {
                    if (csText.Contains(item.Word))
                    {

                        acadmtext.TextString = (csText.Replace(item.Word, item.Trasl));
                    }
                }
            }
        }

        /// <summary>
        /// Hides rather than closes, so the same instance can be shown again.
        /// </summary>
        private void m_buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Hide();
        }

        /// <summary>
        /// The close is not cancelled; this sets the result, hides the form and clears the global
        /// reference to it.
        /// </summary>
        private void CAnMtToolsDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Hide();
            Program.g_cMtToolsDlg = null;
        }

        /// <summary>
        /// Joins the walls on MTP_PLANT2D, the same layer that DoProcessHatch gives as Layer2D.
        /// </summary>
        private void m_btnClear_Click(object sender, EventArgs e)
        {
            AnpUtil.AcSetFocus();
            CAnMtAecManager.JointWalls("MTP_PLANT2D");
            AnpPromptMng.EscCommand();
        }
        /// <summary>
        /// Keeps only Hatch entities, as COM wrappers, and calls the delete only when at least one
        /// was found.
        /// </summary>
        private void DoDeleteHatch(ObjectId[] objIdArray)
        {
            List<AcadEntity> obj = new List<AcadEntity>();
            foreach (ObjectId id in objIdArray)
            {
                AnpPromptMng.GetEntityById(id, out DBObject el);
                var hatch = el as Hatch;
                if (hatch != null)
                {
                    obj.Add(((DBObject)hatch).AcadObject as AcadEntity);
                }
            }
            if (obj.Count() > 0)
                AnpPromptMng.DeleteEntities(obj);
        }
        private void m_buttonHelp_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(Properties.AnpCustomResource.StrHelpMatteport);
        }
        private void m_btnSettings_Click(object sender, EventArgs e)
        {
            new CAnMtParamsDlg().ShowDialog();
        }

        private void m_btnLayerRestore_Click(object sender, EventArgs e)
        {
            AnpLayerMng.ActivateOnly("");
            AnpUtil.AcSetFocus();
        }

        private void m_btnPolySum_Click(object sender, EventArgs e)
        {
            AnpUtil.AcSetFocus();
            // The trailing space submits the command the way Enter does.
            AnpPromptMng.SendStringToExecute("_.UNION ");
        }

        /// <summary>
        /// Hands focus back to the drawing as soon as the pointer leaves the palette.
        /// </summary>
        private void CAnMtToolsDlg_MouseLeave(object sender, EventArgs e)
        {
            AnpUtil.AcSetFocus();
        }

        /// <summary>
        /// Reads the AN-MAT-PANO-IMG XData written by BtnPanoImage from the picked entity and
        /// resolves it against the drawing's folder before launching pano.net.exe. A cancelled pick
        /// or an entity without the XData does nothing, and errors go to the command line.
        /// </summary>
        private void BtnViewer_Click(object sender, EventArgs e)
        {
            #region

            try
            {
                if (AnpPromptMng.SelectEntity(out Entity id, "", Properties.AnpCustomResource.msgSelImageDraw, "") == 0)
                {
                    if (Program.AnpDocument.Database.GetXData(((DBObject)id).ObjectId, AnpCommon.AppXDataName, "AN-MAT-PANO-IMG", out String csFile))
                    {
                        var path = AnpPromptMng.GetModulePath();
                        var cspath = Path.GetDirectoryName(AnpPromptMng.GetDocPath(false));
                        // For example, a drawing in C:\proj with a stored path ..\img\p1.jpg
                        // resolves to C:\img\p1.jpg.
                        cspath = Path.Combine(cspath, csFile);
                        cspath = Path.GetFullPath(cspath);
                        AnpUtil.LaunchProcessWait(Path.Combine(path, "pano.net.exe"), "Jorin \"" + cspath + "\"", false);
                    }
                }
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage("\n" + ex.Message);
            }


            #endregion
        }

        private void BtnPanoImage_Click(object sender, EventArgs e)
        {
            // The drawing must be saved because the image path is stored relative to the drawing's
            // folder.
            if (!AnpPromptMng.IsDocSaved())
            {
                System.Windows.Forms.MessageBox.Show(Properties.AnpCustomResource.First_Save);
                return;
            }
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Panorama (*.jpg)|*.jpg";
            if (dlg.ShowDialog() == DialogResult.Cancel)
                return;
            // The dialog is hidden while a point is picked; it is shown again at the end of the
            // method.
            Hide();
            string cs_ImageFile = dlg.FileName;
            if (AnpPromptMng.SelectPoint(out Point3d cSelPoint, Properties.AnpCustomResource.msgSelPoint) != 0)
                return;

            AcadCircle cCircle;
            ObjectId objid = ObjectId.Null;
            string csModulePath = AnpPromptMng.GetModulePath();
            string csBlkFile = System.IO.Path.Combine(csModulePath, "panoblk.dwg");
            var anlayer = AnpLayerMng.GetCurrentLayer();
            string layername = ((SymbolTableRecord)anlayer).Name;
            string cs_Assimble;
            // Inserts the panoblk.dwg marker on the current layer when that file exists, and
            // otherwise draws a circle of radius 0.5 and takes its id from the COM ObjectID.
            if (File.Exists(csBlkFile))
            {
                AnpBlockMng.InsertBlk(cSelPoint, Path.GetFileNameWithoutExtension(csBlkFile), csBlkFile, layername, 0, 1, false, out objid, out List<ObjectId> _);
            }
            else
            {
                cCircle = AnpPromptMng.DrawCircle(cSelPoint, 0.5);
                objid = new ObjectId(new IntPtr(cCircle.ObjectID));
            }
            // The path is stored relative to the drawing's folder so that BtnViewer can resolve it
            // against that folder later.
            cs_ImageFile = Path.Combine(AnpPromptMng.GetRelativePath(Path.GetDirectoryName(AnpPromptMng.GetDocPath(false)),
                                                       Path.GetDirectoryName(cs_ImageFile)),
                                                       Path.GetFileName(cs_ImageFile));
            string cs_fullpath = Path.GetFullPath(cs_ImageFile);

            Program.AnpDocument.Database.SetXData(objid, AnpCommon.AppXDataName, "AN-MAT-PANO-IMG", cs_ImageFile);
            cs_Assimble = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            cs_Assimble = Path.Combine(cs_Assimble, "pano.net.exe");
            // The executable is looked for in the assembly's folder, and the viewer is given the
            // absolute path of the chosen image.
            if (!File.Exists(cs_Assimble))
            {
                MessageBox.Show("Tool not found");
            }
            else
                AnpUtil.LaunchProcessWait(csModulePath, cs_Assimble, "Jorin \"" + dlg.FileName + "\"", false);
            Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }
        /// <summary>
        /// Treats any width at or above WallSize as a wall.
        /// </summary>
        bool IsWall(double p0x)
        {
            return (p0x >= WallSize);
        }
        void DoCreatePlant()
        {
            ArchModel.Render();
        }
        /// <summary>
        /// Requires at least four points, with the first equal to the last: A,B,C,A gives true,
        /// while A,B,A gives false.
        /// </summary>
        bool IsCurveOfPointsClose(List<Point3d> polySvg)
        {
            if (polySvg.Count() < 4)
                return false;
            if (polySvg[0].IsEqualTo(polySvg[polySvg.Count()-1]))
                return true;
            return false;
        }
        /// <summary>
        /// Modes 0 and 2 start the main or secondary outline and modes 1 and 3 add points to it,
        /// each shifted by cOff. Mode 10 stores the main outline, and mode 20 stores both outlines.
        /// Other modes are ignored.
        /// </summary>
        void DoProcess(int nMode, Point3d cOff,double p0x,double p0y,double p1x,double p1y)
        {
            try
            {
                if (nMode == 0)
                {
                    PolySvg.Clear();
                    PolySvg.Add(new Point3d(cOff.X + p0x, cOff.Y + p0y, 0));
                }
                else if (nMode == 1)
                {
                    PolySvg.Add(new Point3d(cOff.X + p0x, cOff.Y + p0y, 0));
                }
                else if (nMode == 2)
                {
                    PolySvgSp.Clear();
                    PolySvgSp.Add(new Point3d(cOff.X + p0x, cOff.Y + p0y, 0));
                }
                else if (nMode == 3)
                {
                    PolySvgSp.Add(new Point3d(cOff.X + p0x, cOff.Y + p0y, 0));
                }
                else if (nMode == 10)
                {

                    // In mode 10, p0x is read as a width and not as a coordinate.
                    if (IsWall(p0x))
                    {
                        ArchModel.AddWall(PolySvg, p0x);
                    }
                    else
                    {
                        ArchModel.AddPoly(PolySvg);
                    }
                    PolySvg.Clear();
                }
                else if (nMode == 20)
                {
                    ArchModel.AddPoly(PolySvg);
                    PolySvg.Clear();
                    ArchModel.AddSpPoly(PolySvgSp);
                    PolySvgSp.Clear();
                }
            }
            catch (System.Exception ex)
            {
                // After an exception the lists are not cleared, so their points remain for the
                // next call.
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// The chosen base point is asked for but is not used in the conversion below.
        /// </summary>
        void DoInsertSvg()
        {
            
            String filePath;
            Point3d cBasePoint = new Point3d(0, 0, 0);
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "Svg Files(*.svg)|*.svg";
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = false;
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                    return;
                filePath = openFileDialog.FileName;
                if (AnpPromptMng.SelectPoint(out cBasePoint, "Select a Point:") != 0)
                    return;
            }
            using (WaitCursor wc = new WaitCursor())
            {
                
                AnpUtil.AcSetFocus();
                
                SvgTools.ProcessSvg(filePath);
                String xfile = Path.ChangeExtension(filePath, ".txt");
                // SvgTools.ProcessSvg is expected to have written a .txt file with the same name
                // beside the SVG; without it the method stops.
                if (!File.Exists(xfile))
                {
                    AnpPromptMng.WriteMessage("Error:" + xfile + " not found!");
                    return;
                }
                AnpPolyLineToken polyToken = null;
                Point2d p;
                int nAppend = 0;
                // Each line of the token file is "begin", "end" or "type x y"; "end" passes the
                // collected token to ProcessPolyToken.
                foreach (string line in File.ReadLines(xfile))
                {
                    if (line.ToLower() == "begin")
                    {
                        polyToken = AnpPolylineMng.StartPoly();
                    }
                    else if (line.ToLower() == "end")
                    {
                        // nAppend counts the polylines already finished, so it is k-1 while the
                        // k-th one is read.
                        nAppend++;
                        AnpPolylineMng.ProcessPolyToken(polyToken);
                    }
                    else
                    {
                        String[] items = line.Split(' ');
                        // A line that does not parse throws out of this method; numbers use the
                        // current culture's format.
                        int ntype = int.Parse(items[0]);
                        double nv0 = double.Parse(items[1]);
                        double nv1 = double.Parse(items[2]);
                        if (ntype == 3)
                        {
                            p = new Point2d(nv0, nv1);
                            polyToken.Add(ntype, p);
                        }
                        else if (ntype == 10)
                        {
                            p = new Point2d(nv0, nv1);
                            polyToken.Add(ntype, p);
                            // Fill is true only when the second value on a type 10 line is exactly
                            // 1.
                            polyToken.Fill = nv1 == 1;
                        }
                        else
                        {
                            // Points of types other than 3 and 10 are kept only in the second and
                            // fourth polylines, for example dropped in the first, where nAppend is
                            // 0.
                            if (nAppend == 1 || nAppend == 3)
                            {
                                p = new Point2d(nv0, nv1);
                                polyToken.Add(ntype, p);
                            }
                        }
                    }
                }

                AnpPromptMng.ZoomExtents();
                AnpPromptMng.Regen();
            }
        }

        private void BtnImportSvg_Click(object sender, EventArgs e)
        {
            AnpUtil.AcSetFocus();
            AnpPromptMng.PickHatch();
            return;
        }

        private void m_btnGeoRef_Click(object sender, EventArgs e)
        {
            AnpUtil.GeoImageOrSelection(false,out _);
        }
    }
}
