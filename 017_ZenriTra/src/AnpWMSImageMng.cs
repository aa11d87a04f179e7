/*
 * Imports a raster image described by an XML file at AnpCommon.GEImportFilePath. The import goes
 * on only if the file exists, contains exactly one GOOGLEIMPORT node, and that node's import
 * attribute is not NO; then a progress dialog opens and the image layer is created. A single IMAGE
 * node marked OK supplies the image path and dXDist for insertion at the origin; the image is then
 * passed to MoveToBottom. Any exception is shown in a message box and written to the editor.
 */
using System;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;

using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;  //application
using Autodesk.AutoCAD.EditorInput;  //editor
using Autodesk.AutoCAD.Geometry;  //point3d
using Autodesk.AutoCAD.Runtime;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;

using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    public class AnpWMSImageMng
    {
        public void ImportGoogleWMSImageFromFile()
        {
            try
            {
                // Pending window messages are processed before the import begins.
                System.Windows.Forms.Application.DoEvents();

                string csPathFile = AnpCommon.GEImportFilePath;
                if (!File.Exists(csPathFile))
                {
                    ShowFileNotFound();
                    return;
                    // A local function may be declared after the return; it is still callable
                    // above.
                    void ShowFileNotFound() => System.Windows.MessageBox.Show("File " + csPathFile + Properties.AnpCustomResource.msgNotFind);
                }

                var xDoc = new XmlDocument();
                xDoc.Load(csPathFile);

                XmlNodeList elemList = xDoc.DocumentElement.SelectNodes("//GOOGLEIMPORT");
                // Zero or several GOOGLEIMPORT nodes end the import without a message.
                if (elemList.Count != 1)
                {
                    return;
                }

                // Only the literal NO stops here; any other value continues.
                if (elemList[0].Attributes["import"].InnerText == "NO")
                {
                    return;
                }

                AnpProgressBar2 cProgress =  new(Properties.AnpCustomResource.msgCreaSurface, Properties.AnpCustomResource.msgCreaSurfaceInCorso);
                AcAp.ShowModelessDialog(cProgress);

                //add layer WMS
                ObjectId idLayer = new ObjectId();
                string csLayer = AnpCommon.LayerBingImg;
                // The layer is created before the IMAGE check, so it exists even when no image is
                // inserted.
                AnpLayerMng.Create(csLayer, true, null, false, out idLayer);

                elemList = xDoc.DocumentElement.SelectNodes("//GOOGLEIMPORT//IMAGE");
                if (elemList.Count == 1)
                {
                    XmlNode img = elemList[0];
                    // Only the exact value OK triggers insertion.
                    if (img.Attributes["import"].InnerText == "OK")
                    {
                        //save shot
                        string csPath = img.InnerText;
                        int nWidth = Convert.ToInt32(img.Attributes["nWidth"].InnerText);
                        int nHeight = Convert.ToInt32(img.Attributes["nHeight"].InnerText);
                        int nLocationX = Convert.ToInt32(img.Attributes["nLocationX"].InnerText);
                        int nLocationY = Convert.ToInt32(img.Attributes["nLocationY"].InnerText);
                        double dXDist = AnpCommon.ConvertToDouble(img.Attributes["dXDist"].InnerText);

                        Rectangle cRecImage = new(0, 0, nWidth, nHeight);
                        Point cPMin = new(nLocationX, nLocationY);
                        // The image is inserted at the origin on the image layer, with dXDist
                        // passed as a parameter.
                        IAcadRasterImage cRasterImage = (IAcadRasterImage)AnpPromptMng.InsertRasterImage(csPath, Point3d.Origin, csLayer, dXDist, 0);
                        // The COM ObjectID is wrapped into a managed ObjectId so the entity can be
                        // handed to MoveToBottom.
                        ObjectId idEnt = new((System.IntPtr)cRasterImage.ObjectID);
                        AnpPromptMng.MoveToBottom(idEnt);
                    }
                }

                cProgress.Close();
                // After closing the dialog the palette is reinitialized and the view zoomed to
                // extents.
                Program.MainPalette.InitializeControl();
                AnpPromptMng.ZoomExtents();
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.ToString());
                Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + e.ToString());
            }
        }
    }
}
