/*
 * Turns a list of table rows into a takeoff file. Each row with a template path has that XML
 * template imported into one shared WBS manager. Each voice the manager then lists gets a
 * measurement item filled from the row. The manager is saved once at the end, and any exception
 * stops the whole export.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices.Filters;





namespace ZenriTra.Class
{
    public  class AnAbacosTable 
    {
        public string Name { get; set; }

        public ObjectId TableId ;

        public Table CurTable;

        public List<AnAbacosCell> AbacosItems { get; set; }

        /// <summary>
        /// Returns true after the save, or false after showing the exception text; a failed
        /// ImportXml only skips that row and does not fail the export.
        /// </summary>
        public bool Export(string csFileName)
        {

            try
            {
                AnTakeOffData.WbsManager cMng = new AnTakeOffData.WbsManager();
                var cIm = new AnTakeOffData.Import();
                foreach (AnAbacosCell cV in AbacosItems)
                {
                    if (!string.IsNullOrEmpty(cV.TemplatePath))
                    {
                        if (cIm.ImportXml(cMng, cV.TemplatePath, true))
                        {
                            cMng.CurWbs.Name = cV.Template;
                            foreach (AnTakeOffData.TarVoice cV1 in cMng.EDP)
                            {
                                AnTakeOffData.MisItem cMis = cMng.AttachMis(cV1);
                                
                                cMis.Descr = cV.Descr;
                                cMis.PU = cV.Parts;
                                cMis.LA =cV.Area;
                                if (cV.Sub)
                                {
                                    // A subtracting row stores its parts with a leading minus, so
                                    // "4" becomes "-4".
                                    cMis.PU = "-" + cMis.PU;

                                }
                            }
                        }
                    }
                }

                AnTakeOffData.Export.Save(cMng, csFileName, false);
                return true;
            }
            catch (System.Exception ex)
            {

                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
        }
    }
}
