/*
 * Imports triangular faces from chosen drawing layers into a new named surface. On load a checkbox
 * list is filled with the drawing's layers, each item tagged with its layer object, and a link can
 * check the layers of objects the user picks in the drawing. OK validates the name, refuses any
 * name already used by a stored surface, creates a destination layer coloured from the swatch and
 * copies faces from the checked layers into model space in a single transaction. The copies are
 * then grouped, the surface's data is written as XData on a new block, the palette is refreshed
 * and the dialog closes, but only if at least one face was copied.
 */
namespace ZenriTra
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Autodesk.AutoCAD.Colors;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Interop;
    using Autodesk.AutoCAD.Interop.Common;
    using Autodesk.AutoCAD.Runtime;
    using Autodesk.AutoCAD.ApplicationServices;

    public partial class AnpSurfaceInportDlg : AnpBaseDlg
    {
        public AnpSurfaceInportDlg(string csSurfaceName)
        {
            InitializeComponent();

            // The caller's suggested name is only a default; OK validates whatever the text box
            // holds at that moment.
            m_txtName.Text = csSurfaceName;
        }

        
        private void AnpSurfaceInportDlg_Load(object sender, EventArgs e)
        {
            InitializeControls();
        }

         
        /// <summary>
        /// Runs on Load, so the list is built when the dialog opens, not in the constructor; the
        /// list view sorts items ascending, and the Tag is what OK later reads back as the layer.
        /// </summary>
        private void InitializeControls()
        {
            AnpLayerMng clsLayerMng = new AnpLayerMng();

            List<AnpLayer> lstLayers;
            clsLayerMng.GetLayers(out lstLayers);

            foreach (AnpLayer clsLayer in lstLayers)
            {
                ListViewItem itmNew = m_cLVLayers.Items.Add(clsLayer.Name);
                itmNew.Tag = clsLayer;
            }
        }

       
        private void m_linkSelLayers_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AnpLayerMng clsLayerMng = new AnpLayerMng();

            List<string> List;
            // The selection is limited to these entity types, and the out list holds the names of
            // the layers they lie on.
            AnpLayerMng.GetLayersByEntities("POINT,LINE,LWPOLYLINE,POLYLINE,3DFACE", AnpCustomResource.lblSelectObjects, out List);

            AnpLayer clsLayer;
            foreach (ListViewItem itmLayer in m_cLVLayers.Items)
            {
                // Items that are already checked are skipped, so the link only adds checks and
                // never clears any.
                if (!itmLayer.Checked)
                {
                    clsLayer = itmLayer.Tag as AnpLayer;
                    // An item without a layer Tag ends the whole scan, leaving every later item
                    // unchanged.
                    if (clsLayer == null)
                        return;

                    foreach (string csName in List)
                    {
                        if (clsLayer.Name == csName)
                        {
                            itmLayer.Checked = true;
                            itmLayer.Selected = true;
                            itmLayer.Focused = true;
                        }
                    }
                }
            }
        }

       
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Valida il nome:
            if (m_txtName.Text == "") 
            {
                MessageBox.Show(AnpCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!AnpUtil.IsCorrectName(m_txtName.Text)) 
            {
                MessageBox.Show(AnpCustomResource.msgNameIncorrect, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }


            // Controlla se il nome della superficie esiste già
            List<AnpSurface> clsSurfaceList;
            // Surfaces are reloaded from the database on every click, and the comparison below is
            // exact, so "Terra" and "TERRA" count as different names.
            Program.AnpDocument.Database.LoadSurfacesFromDb(out clsSurfaceList);

            foreach (AnpSurface clsSurface in clsSurfaceList)
            {
                if (m_txtName.Text == clsSurface.Name)
                {
                    MessageBox.Show(AnpCustomResource.msgSurfaceExist, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // Costruisce la lista dei layer da cui leggere i 3dface
            List<AnpLayer> lstLayers = new List<AnpLayer>();
            foreach (ListViewItem itm in m_cLVLayers.Items)
            {
                if (itm.Checked)
                    lstLayers.Add(itm.Tag as AnpLayer);
            }

            // Crea il layer su cui inserire le mesh
            short nColorIndex = AnpUtil.GetColorIndex(m_btnColor.BackColor);
            // For example, a name of "terra" gives the layer prefix followed by "_TERRA".
            string csLayerName = AnpCommon.LayerSuperfici + "_" + m_txtName.Text.ToUpper();

            AnpLayerMng clsLayerMng = new AnpLayerMng();    
            ObjectId LayerId;
            AnpLayerMng.Create(csLayerName, true, null, false, out LayerId);
            // The colour picked in the dialog (red by default) is reduced to an ACI index before
            // being applied; the same index is stored with the surface in SaveData.
            AnpLayerMng.Modify(csLayerName, false, false, Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, nColorIndex), false);


            // Importa le facce nel disegno
            this.Cursor = Cursors.WaitCursor;	
            
            List<AcadEntity> lstSurfaces = new List<AcadEntity>();
            Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            // All inserts share this transaction; if any insert throws, the finally block disposes
            // it uncommitted, so none of the new faces stay in the drawing.
            Transaction Tr = db.TransactionManager.StartTransaction();
            try
            {
                BlockTable bt = (BlockTable)Tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord btr = (BlockTableRecord)Tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);   

                try
                {
                    foreach (AnpLayer itmLayer in lstLayers)
                    {
                        List<AnpEntity> lstFaces;
                        AnpLayerMng.GetFaces3DFromLayer(itmLayer.Name, out lstFaces);

                        foreach (AnpEntity clsFace in lstFaces)
                        {
                            ObjectId FaceId;
                            // Only the first three points of each face are used, so every copy is
                            // a triangle placed on the new layer.
                            AnpFacesMng.InsertFace(clsFace.Points[0], clsFace.Points[1], clsFace.Points[2], csLayerName, db, btr, out FaceId);

                            DBObject Obj;
                            AnpPromptMng.GetEntityById(FaceId, out Obj);

                            // The COM wrapper of each new face is collected because the group
                            // created in SaveData is built from these objects.
                            lstSurfaces.Add((AcadEntity)Obj.AcadObject);
                        }
                    }

                    Tr.Commit();

                    btr.Dispose();
                }
                catch (System.Exception ex)
                {
                    // On failure the cursor is restored and the method returns, so the dialog
                    // stays open; the destination layer created above is left in place.
                    this.Cursor = Cursors.Arrow;
                    AnpCommon.AnpMessageWarning(ex.Message);
                    return;
                }
            }
            finally
            {
                Tr.Dispose();
            }

            this.Cursor = Cursors.Arrow;


            // Messaggio di avviso nel caso non siano state trovate superfici
            if (lstSurfaces.Count == 0)
            {
                // This case occurs when no layer is checked or the checked layers hold no faces;
                // the new layer has already been created by then.
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoTrianglesFind);
                return;
            }

            // Salva i dati necessari:
            SaveData(m_txtName.Text, csLayerName, lstSurfaces, nColorIndex);

            // Aggiorna i controlli della palette:
            Program.MainPalette.InitializeControl();

            // Chiude la finestra di dialogo
            this.Close();
        }

        /// <summary>
        /// Stores the surface as a block carrying XData: its name, the group handle, the colour
        /// index, the layer, the type and an import flag.
        /// </summary>
        private void SaveData(string csSurfaceName, string csLayerName, List<AcadEntity> cEntitiesList, short nColorIndex)
        {
            // Crea il blocco associato alla superficie:
            Random rnd = new Random();
            // Next gives 0 to 9,999,999, so a surface named "terra" that draws 42 gets the block
            // "ANP_SUPERFICIE_TERRA_42"; the number lets the same surface name produce different
            // block names.
            int nRand = rnd.Next(10000000);

            ObjectId BlockId = ObjectId.Null;
            long lRetVal;
            AnpBlockMng.CreateBlock("ANP_SUPERFICIE_" + csSurfaceName.ToUpper() + "_" + nRand.ToString(), out BlockId, out lRetVal); // A block is used because the XData can't be stored on a group object

            // Crea il gruppo dei triangoli e prendi il GroupId da assegnare ai blocchi
            AcadGroup Group = AnpGroupMng.CreateGroup(csSurfaceName, cEntitiesList);
            
            // The COM group's ObjectID is wrapped as a native pointer to obtain a managed
            // ObjectId, which is needed to read its handle.
            ObjectId GroupId = new ObjectId(new IntPtr(Group.ObjectID));
          
            // Assegna i dati necessari per l'utilizzo delle superfici
            Program.AnpDocument.Database.SetXData(BlockId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_NAME", csSurfaceName); 
            // The handle is stored as a decimal string of its numeric value.
            string handlevalue = GroupId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(BlockId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_GPID", handlevalue);
            Program.AnpDocument.Database.SetXData(BlockId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEX", nColorIndex.ToString());
            Program.AnpDocument.Database.SetXData(BlockId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERNAME", csLayerName);
            Program.AnpDocument.Database.SetXData(BlockId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPE", AnpSurfaceType.TRIANGOLI.ToString());
            Program.AnpDocument.Database.SetXData(BlockId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISINPORT", "1");
        }
        
        #region Scelta del colore

        private void m_LinkColorProj_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }

        private void SelectColor()
        {
            // The swatch changes only when the user confirms with OK; cancelling keeps the
            // previous colour.
            if (m_ColorDlg.ShowDialog() == DialogResult.OK)
            {
                m_btnColor.BackColor = m_ColorDlg.Color;
            }
        }

        #endregion
    }
}
