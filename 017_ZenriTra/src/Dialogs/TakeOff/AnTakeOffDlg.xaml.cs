/*
 * A WPF window that lists take-off nodes in the m_TakeOffData grid and can plot them as a table or
 * save them as JSON. When built from layers, it collects the layers' entity ids and passes
 * polylines from a visible BORDER layer to a new TakeOffMngr as polygons. It then adds every
 * entity and shows the manager's dictionary values. When built from an existing manager, it only
 * shows that manager's nodes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using ZenriTra;
using ac_App = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Forms = System.Windows.Forms;
using System.Collections.ObjectModel;
using ZenriTra.Class.TakeOff;


using Point = System.Windows.Point;


namespace ZenriTra.Dialogs.TakeOff
{
    public partial class AnTakeOffDlg : Window
    {
        public int CurMode;

        private TakeOffMngr CurMngr;
        private List<AnpLayer> m_cLayers;

        /// <summary>
        /// Ids gathered from m_cLayers with no type filter; ProcessEntities reads them, so this
        /// list must be set first.
        /// </summary>
        private List<ObjectId> cObjectIds;




        public AnTakeOffDlg(List<AnpLayer> cLayers)
        {
            InitializeComponent();

            m_cLayers = cLayers;

            CurMngr = new TakeOffMngr();

            AnpLayerMng.GetEntitiesArrayFromLayers(m_cLayers, "", out cObjectIds);

            // With no entities, the grid gets no items and no BORDER polygons are read.
            if (cObjectIds.Count == 0)
            {
                return;
            }


            // controlla se c'è un layer BORDER
            // se c'è recupera tutte le polyline

            bool IsThere = true;
            AnpLayer cLayerBorder;
            // The BORDER layer counts only if it exists and is neither frozen nor off.
            if (AnpLayerMng.GetLayerFromName("BORDER", out cLayerBorder))
            {
                if (cLayerBorder.IsFrozen || cLayerBorder.IsOff)
                {
                    IsThere = false;
                }
            }
            else
            {
                IsThere = false;
            }


            if (IsThere)
            {
                List<ObjectId> cPolygons = null;
                // Only polylines on BORDER are taken, and each becomes a polygon of 3D points in
                // the manager before any entity is added.
                AnpLayerMng.GetEntitiesArrayFromLayers(new List<AnpLayer>() { new AnpLayer("BORDER", cLayerBorder.ObjectId) }, "LWPOLYLINE,POLYLINE", out cPolygons);

                if (cPolygons.Count == 0)
                {
                    IsThere = false;
                }


                foreach (ObjectId item in cPolygons)
                {
                    var ptsPolygons = AnpPolylineMng.GetPoints3DFromPolyline(AnpPromptMng.GetEntityById(item));
                    CurMngr.AddPolygon(ptsPolygons);
                }
            }




            ProcessEntities();


        }


        private void ProcessEntities()
        {
            // Clears the manager, then adds every entity by id; the grid shows one row per
            // dictionary value, in the dictionary's enumeration order.
            CurMngr.Clear();

            DBObject cObj;

            foreach (ObjectId item in cObjectIds)
            {
                AnpPromptMng.GetEntityById(item, out cObj);
                CurMngr.AddEntity(cObj as Entity);
            }

            ObservableCollection<TakeOffNode> cNodes = new ObservableCollection<TakeOffNode>();

            foreach (KeyValuePair<string, TakeOffNode> item in CurMngr.Dic)
            {
                cNodes.Add(item.Value);
            }
            m_TakeOffData.ItemsSource = cNodes;
        }

        public AnTakeOffDlg(TakeOffMngr cTakeOffMngr)
        {
            InitializeComponent();

            CurMngr = cTakeOffMngr;

            ObservableCollection<TakeOffNode> cNodes = new ObservableCollection<TakeOffNode>();

            foreach (KeyValuePair<string, TakeOffNode> item in cTakeOffMngr.Dic)
            {
                cNodes.Add(item.Value);
            }
            m_TakeOffData.ItemsSource = cNodes;


        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The window hides while the table is plotted, then closes.
        /// </summary>
        private void m_btnPlot_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            CurMngr.PlotTable();
            Close();
        }

        private void m_btnSave_Click(object sender, RoutedEventArgs e)
        {
            const string ProjectExtension = "mdl";

            var dlg = new Forms.SaveFileDialog
            {
                Filter = "TakeOff Model|*." + ProjectExtension,
                DefaultExt = ProjectExtension
            };


            // The save dialog opens in the active drawing's folder with its name, e.g. a drawing
            // named plan suggests plan.mdl.
            string fileName = ac_App.DocumentManager.MdiActiveDocument.Name;

            if (!string.IsNullOrEmpty(fileName))
            {
                dlg.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                dlg.FileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            }

            // user canceled dialog
            if (dlg.ShowDialog() == Forms.DialogResult.Cancel)
            {
                return;
            }



            // Writes the grid's items as indented JSON, then opens Explorer with the file
            // selected; any write or launch error is shown in a message box.
            var options = new JsonSerializerOptions { WriteIndented = true };
            var json = JsonSerializer.Serialize(m_TakeOffData.ItemsSource, options);

            try
            {
                File.WriteAllText(dlg.FileName, json);
                System.Diagnostics.Process.Start("explorer.exe", $"/select, \"{dlg.FileName}\"");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
