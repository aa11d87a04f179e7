/*
 * A dialog that lists GPS waypoints and tracks and, on OK, either draws the ticked ones into the
 * current AutoCAD drawing or writes them to a GPX file. The constructor fills a tree whose first
 * root stands for all waypoints and whose second root holds one child per track; selecting a node
 * refills the waypoint list. Ticking list items or tree nodes writes straight into the Draw flag
 * of the shared TrWayPoint and TrTrack objects, and DrawObjects, GetPointsFromSegment and the GPX
 * writer read those flags later. The coordinate transformer must be created in DrawObjects before
 * any Wgs2Loc call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
  public partial class AnWayPointsDlg : ReMap.AnBaseDlg
  {
    /// <summary>
    /// The caller's own list; the list view items hold these same objects in their Tag, so ticking
    /// an item changes the caller's data.
    /// </summary>
    private List<TrWayPoint> m_cWayPointsList;
    private List<TrTrack> m_cTraksList;
    /// <summary>
    /// Set only by the three-argument constructor; m_btnOk_Click uses it to choose between export
    /// and drawing.
    /// </summary>
    private bool m_bExport = false;

    #region OPERAZIONI DLG

    public AnWayPointsDlg(List<TrWayPoint> cPointsList, List<TrTrack> cTraksList)
    {
      InitializeComponent();
      Initialize(cPointsList, cTraksList);
    }

    public AnWayPointsDlg(List<TrWayPoint> cPointsList, List<TrTrack> cTraksList,
      bool bExport)
    {
      InitializeComponent();
      Initialize(cPointsList, cTraksList);
      // Only the button caption changes here; the choice of action is made by m_bExport.
      if (bExport)
        m_btnOk.Text = "Esporta"; // Export
      m_bExport = bExport;
    }

    private void Initialize(List<TrWayPoint> cPointsList, List<TrTrack> cTraksList)
    {
      m_cWayPointsList = cPointsList;
      m_cTraksList = cTraksList;
      // The Count calls expect a non-null waypoint list, unlike FillListWayPoints, which accepts
      // null.
      m_lblSubTitle.Text = "Elenco Waypoint (Num. Punti: " + m_cWayPointsList.Count.ToString() + ")";
      m_cTreeView.Nodes[0].Text = "Waypoint (" + m_cWayPointsList.Count.ToString() + " trovati)";
      this.FillListWayPoints(cPointsList);

      // Tree node 1 must already exist from the designer resources, because AddNodesTracks indexes
      // it directly.
      AddNodesTracks();

      m_cTreeView.ExpandAll();

      m_cTreeView.Focus();
      // Selecting the root node raises AfterSelect, which refills the list with all the
      // waypoints.
      m_cTreeView.SelectedNode = m_cTreeView.Nodes[0];
    }

    // Elenca i percorsi
    private void AddNodesTracks()
    {
      // Clearing first means calling this again does not duplicate the track children.
      TreeNode cParentNode = m_cTreeView.Nodes[1];
      cParentNode.Nodes.Clear();

      // With a null list the parent keeps its designer text and has no children.
      if (m_cTraksList == null)
        return;

      cParentNode.Text = "Percorsi (" + m_cTraksList.Count.ToString() + " trovati)";

      foreach (TrTrack cTrack in m_cTraksList)
      {
        // Tracks whose Draw flag is already false get no node, so this dialog offers no way to
        // switch them back on.
        if (!cTrack.Draw)
          continue;

        // The key "NodeTrack" becomes the node Name that m_cTreeView_AfterSelect and
        // m_cTreeView_AfterCheck compare against.
        TreeNode cTreeNode = cParentNode.Nodes.Add("NodeTrack", cTrack.Name);
        cTreeNode.Tag = cTrack;
        cTreeNode.Checked = true;
      }
    }

    // Riempie il listview delle waypoint
    public void FillListWayPoints(List<TrWayPoint> cWayPoints)
    {
      // Only the waypoint list is ever shown; m_lvTracce is hidden here and nothing in this dialog
      // fills it.
      m_LVWaypoints.Visible = true;
      m_lvTracce.Visible = false;
      m_LVWaypoints.Items.Clear();
      // A null list leaves the view empty rather than failing.
      if (cWayPoints == null)
        return;

      foreach (TrWayPoint cWayPoint in cWayPoints)
      {
        // The first column is empty text and carries only the check box.
        ListViewItem cItem = m_LVWaypoints.Items.Add("");
        // A waypoint unticked earlier is listed unticked, so it can be ticked again.
        cItem.Checked = cWayPoint.Draw;
        // Checked is set before Tag, so any ItemChecked raised by that assignment finds no Tag and
        // the handler returns without touching the waypoint.
        cItem.Tag = cWayPoint;
        cItem.SubItems.Add(cWayPoint.NamePoint);
        cItem.SubItems.Add(AnpConvertAngle.DegToDms(cWayPoint.Latitude));
        cItem.SubItems.Add(AnpConvertAngle.DegToDms(cWayPoint.Longitude));
        cItem.SubItems.Add(cWayPoint.Date);
      }
    }


    #endregion


    #region OPERAZIONI SU DISEGNO

    private void DrawObjects()
    {
      double dMinX = 0.0, dMinY = 0.0, dMaxX = 0.0, dMaxY = 0.0;
      double dMinX_Wgs = 0.0, dMinY_Wgs = 0.0, dMaxX_Wgs = 0.0, dMaxY_Wgs = 0.0;

      // Only when g_nCoordType is 0 are the two reference corners asked for; otherwise all eight
      // bounds stay 0.0 when passed to the transformer.
      if (Properties.Settings.Default.g_nCoordType == 0)
      { //coordinate
        int iRes = Program.GetCoordinates(ref dMinX, ref dMinY, ref dMaxX, ref dMaxY,
          ref dMinX_Wgs, ref dMinY_Wgs, ref dMaxX_Wgs, ref dMaxY_Wgs);
        // Result 1 or 2 means the first or second reference point was not picked; returning here
        // leaves the dialog open with nothing drawn.
        if (iRes == 1)
        {
          System.Windows.Forms.MessageBox.Show(AnpCustomResource.msgPoint1NotSel);
          return;
        }
        else if (iRes == 2)
        {
          System.Windows.Forms.MessageBox.Show(AnpCustomResource.msgPoint2NotSel);
          return;
        }
      }

      ObjectId objIdLayer;
      // Three layers keep markers, names and coordinate labels apart; the returned ids are not
      // used.
      AnpLayerMng.Create(SgCommon.WaypointsLayerName, true, null, false, out objIdLayer);
      AnpLayerMng.Create(SgCommon.WaypointsNameLayerName, true, null, false, out objIdLayer);
      AnpLayerMng.Create(SgCommon.WaypointsLatLongLayerName, true, null, false, out objIdLayer);

      // The transformer is rebuilt on each draw from the bounds just read; every Wgs2Loc call
      // below and in GetPointsFromSegment depends on it.
      Program.GetTrasformer.Create(AnpConvertAngle.GetRadianti(dMinX), AnpConvertAngle.GetRadianti(dMinY),
        AnpConvertAngle.GetRadianti(dMaxX), AnpConvertAngle.GetRadianti(dMaxY),
        dMinX_Wgs, dMinY_Wgs, dMaxX_Wgs, dMaxY_Wgs, 0.0, 0.0);

      // The cast truncates, so a setting of 2.7 gives a radius of 2; it is also used as text
      // height and label offset.
      int nRaggio = (int)(Properties.Settings.Default.g_GpsRaggio);

      //disegna waypoints
      if (m_cTreeView.Nodes[0].Checked)
      {
        // Runs only when the waypoints root is ticked; each waypoint is further filtered by its
        // own Draw flag.
        foreach (TrWayPoint cWayPoint in m_cWayPointsList)
        {
          if (!cWayPoint.Draw)
            continue;

          double dEast = 0.0;
          double dNorth = 0.0;
          double dH = 0.0;
          Program.GetTrasformer.Wgs2Loc(AnpUtil.GetRadianti(cWayPoint.Latitude), AnpUtil.GetRadianti(cWayPoint.Longitude), 0, ref dEast, ref dNorth, ref dH);
          Point3d cPoint = new Point3d(dEast, dNorth, dH);

          //centro
          Autodesk.AutoCAD.Interop.Common.AcadCircle acCircle =
            AnpPromptMng.DrawCircle(cPoint, nRaggio, SgCommon.WaypointsLayerName);
          // Set the Lineweight
          acCircle.Lineweight = Autodesk.AutoCAD.Interop.Common.ACAD_LWEIGHT.acLnWt100;
          //punto
          AnpPromptMng.DrawPoint(cPoint, SgCommon.WaypointsLayerName);
          //testo
          Point3d PtLbl = new Point3d(cPoint.X + nRaggio + 0.3, cPoint.Y + nRaggio + 0.3, 0);
          // With radius 2 and a point at (100, 50), the name sits at (102.3, 52.3), up and to the
          // right of the circle.
          AnpPromptMng.DrawText(cWayPoint.NamePoint, PtLbl, nRaggio, SgCommon.WaypointsNameLayerName);
          //coordinate
          string sLat = AnpConvertAngle.DegToDms(cWayPoint.Latitude);
          string sLong = AnpConvertAngle.DegToDms(cWayPoint.Longitude);
          // The coordinate label mirrors the name below the point: (102.3, 47.7) for the same
          // example.
          PtLbl = new Point3d(cPoint.X + nRaggio + 0.3, cPoint.Y - nRaggio - 0.3, 0);
          AnpPromptMng.DrawText(sLat + " " + sLong, PtLbl, nRaggio, SgCommon.WaypointsLatLongLayerName);
        }
      }

      string sNameLayer = String.Empty;
      if (m_cTreeView.Nodes[1].Checked)
      {
        foreach (TrTrack cTrack in m_cTraksList)
        {
          if (!cTrack.Draw)
            continue;

          // Each track goes on its own layer named after it; colons become dots, so "Run 10:30"
          // gives layer "Run 10.30", and an empty name gives "Default".
          if (String.IsNullOrEmpty(cTrack.Name))
            sNameLayer = "Default";
          else
            sNameLayer = cTrack.Name.Replace(":", ".");

          ObjectId id;
          AnpLayerMng.Create(sNameLayer, true, null, false, out id);
          foreach (TrTrackSeg cTrackSeg in cTrack.Segments)
          {
            List<Point3d> lstPoints = GetPointsFromSegment(cTrackSeg);
            // A segment with fewer than two drawable points yields no polyline.
            if (lstPoints.Count > 1)
              AnpPromptMng.DrawPolyline3D(lstPoints, sNameLayer, false);
          }
        }
      }

      SgPromptMng.Regen();

      // Reached only after drawing; the early returns above leave the dialog open.
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    #endregion


    #region OPERAZIONI EXPORT GPX

    private void ExportFileGpx()
    {
      //chiedi file dove salvare
      if (saveFileGpxDlg.ShowDialog() == DialogResult.Cancel)
        return;
      // Cancelling the save box returns before this, keeping the dialog open.
      string sFileName = saveFileGpxDlg.FileName;
      bool bWayPoints = m_cTreeView.Nodes[0].Checked;
      bool bTracks = m_cTreeView.Nodes[1].Checked;

      AnGpxMng cGpxMng = new AnGpxMng();
      // The whole lists are passed along with the two root tick states; item-level Draw flags
      // travel inside the objects.
      cGpxMng.WriteFileGpx(sFileName, m_cWayPointsList, m_cTraksList,
        bWayPoints, bTracks);

      this.DialogResult = DialogResult.OK;
      this.Close();
    }
    #endregion


    #region EVENTI
    private void m_btnOk_Click(object sender, EventArgs e)
    {
      if (m_bExport)
        ExportFileGpx();
      else
      {
        DrawObjects();
      }
    }

    /// <summary>
    /// Points are converted with the transformer set up by DrawObjects, and their elevation, not
    /// the transformed height, becomes Z.
    /// </summary>
    private List<Point3d> GetPointsFromSegment(TrTrackSeg cSeg)
    {
      List<Point3d> lstPoints = new List<Point3d>();
      foreach (TrWayPoint cWayPoint in cSeg.Points)
      {
        // Points unticked in the list view are left out, so a segment can drop below two points
        // and be skipped by the caller.
        if (!cWayPoint.Draw)
          continue;

        double dEast = 0.0;
        double dNorth = 0.0;
        double dH = 0.0;
        Program.GetTrasformer.Wgs2Loc(AnpUtil.GetRadianti(cWayPoint.Latitude), AnpUtil.GetRadianti(cWayPoint.Longitude), 0, ref dEast, ref dNorth, ref dH);
        Point3d cPtRif = new Point3d(dEast, dNorth, cWayPoint.Elevation);
        lstPoints.Add(cPtRif);
      }

      return lstPoints;
    }

    private void m_linkGoogleMap_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      ListView.SelectedListViewItemCollection lstCltSel = m_LVWaypoints.SelectedItems;
      if (lstCltSel == null || lstCltSel.Count == 0)
      {
        System.Windows.Forms.MessageBox.Show(AnpCustomResource.msgNoWayPointSel);
        return;
      }

      // MultiSelect is off, so the first selected item is the only one.
      TrWayPoint cWayPointSel = lstCltSel[0].Tag as TrWayPoint;
      AnGoogleMapDlg cDlg = new AnGoogleMapDlg(AnpConvertAngle.DegToDms(cWayPointSel.Latitude),
        AnpConvertAngle.DegToDms(cWayPointSel.Longitude));
      // Shown modeless through AutoCAD, so this dialog stays usable while the map is open.
      Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(cDlg);
    }

    /// <summary>
    /// Sets up the transformer as DrawObjects does, but joins every waypoint, ignoring Draw flags
    /// and tree ticks, into one 2D polyline on the waypoints layer.
    /// </summary>
    private void button1_Click(object sender, EventArgs e)
    {
      double dMinX = 0.0, dMinY = 0.0, dMaxX = 0.0, dMaxY = 0.0;
      double dMinX_Wgs = 0.0, dMinY_Wgs = 0.0, dMaxX_Wgs = 0.0, dMaxY_Wgs = 0.0;

      if (Properties.Settings.Default.g_nCoordType == 0)
      { //coordinate
        int iRes = Program.GetCoordinates(ref dMinX, ref dMinY, ref dMaxX, ref dMaxY,
          ref dMinX_Wgs, ref dMinY_Wgs, ref dMaxX_Wgs, ref dMaxY_Wgs);
        if (iRes == 1)
        {
          System.Windows.Forms.MessageBox.Show(AnpCustomResource.msgPoint1NotSel);
          return;
        }
        else if (iRes == 2)
        {
          System.Windows.Forms.MessageBox.Show(AnpCustomResource.msgPoint2NotSel);
          return;
        }
      }

      ObjectId objIdLayer;
      AnpLayerMng.Create(SgCommon.WaypointsLayerName, true, null, false, out objIdLayer);

      Program.GetTrasformer.Create(AnpConvertAngle.GetRadianti(dMinX), AnpConvertAngle.GetRadianti(dMinY),
        AnpConvertAngle.GetRadianti(dMaxX), AnpConvertAngle.GetRadianti(dMaxY),
        dMinX_Wgs, dMinY_Wgs, dMaxX_Wgs, dMaxY_Wgs, 0.0, 0.0);

      int nRaggio = (int)(Properties.Settings.Default.g_GpsRaggio);
      List<Point3d> lstPointsTrack = new List<Point3d>();

      //disegna waypoints
      foreach (TrWayPoint cWayPoint in m_cWayPointsList)
      {
        double dEast = 0.0;
        double dNorth = 0.0;
        double dH = 0.0;
        Program.GetTrasformer.Wgs2Loc(AnpUtil.GetRadianti(cWayPoint.Latitude), AnpUtil.GetRadianti(cWayPoint.Longitude), 0, ref dEast, ref dNorth, ref dH);
        Point3d cPoint = new Point3d(dEast, dNorth, dH);
        lstPointsTrack.Add(cPoint);
      }

      // At least two points are needed for a polyline.
      if (lstPointsTrack.Count > 1)
        AnpPromptMng.DrawPolyline(lstPointsTrack, SgCommon.WaypointsLayerName);

      SgPromptMng.Regen();

      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    private void m_cTreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
      TreeNode cNodeSel = m_cTreeView.SelectedNode;
      if (cNodeSel == null)
        return;

      // Nodes are told apart by Name: the root's name comes from designer resources, track
      // children are named "NodeTrack".
      if (cNodeSel.Name == "NodeWaypoints")
      {
        m_lblSubTitle.Text = "Elenco Waypoint (Num. Punti: " + m_cWayPointsList.Count.ToString() + ")";
        FillListWayPoints(m_cWayPointsList);
      }
      else if (cNodeSel.Name == "NodeTrack")
      {
        TrTrack cTrack = cNodeSel.Tag as TrTrack;
        // The subtitle shows the track name and the number of its waypoints, which are then listed
        // for ticking.
        m_lblSubTitle.Text = cTrack.Name + " (Num. Punti: " + cTrack.GetWayPoints().Count.ToString() + ")";
        FillListWayPoints(cTrack.GetWayPoints());
      }
    }

    private void m_LVWaypoints_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
      ListViewItem cItem = e.Item;

      TrWayPoint cWayPoint = cItem.Tag as TrWayPoint;
      if (cWayPoint == null)
        return;

      // Ticking or unticking a row turns drawing of that waypoint on or off for both drawing and
      // export.
      cWayPoint.Draw = cItem.Checked;
    }

    private void m_lvTracce_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
      ListViewItem cItem = e.Item;

      TrTrack cTrack = cItem.Tag as TrTrack;
      if (cTrack == null)
        return;

      // Same write-back as for waypoints, for items tagged with a track.
      cTrack.Draw = cItem.Checked;
    }

    private void m_cTreeView_AfterCheck(object sender, TreeViewEventArgs e)
    {
      TreeNode cNodeSel = e.Node;
      if (cNodeSel == null)
        return;

      if (cNodeSel.Name == "NodeTrack")
      {
        TrTrack cTrack = cNodeSel.Tag as TrTrack;
        if (cTrack == null)
          return;

        // Unticking a track node excludes the whole track from drawing.
        cTrack.Draw = cNodeSel.Checked;
      }
      else if (cNodeSel.Name == "NodeTracks")
      {
        // Ticking the tracks root copies its state to every child; each change raises AfterCheck
        // again and so updates that child's track Draw flag through the branch above.
        foreach (TreeNode cTreeNode in cNodeSel.Nodes)
        {
          cTreeNode.Checked = cNodeSel.Checked;
        }
      }
    }
    #endregion
  }
}
