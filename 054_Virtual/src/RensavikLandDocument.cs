/*
 * Extracts corridor surfaces and road stripes into tagged drawing objects, then writes a
 * LandXML-rooted scene file and starts an external viewer on it. EstractSurfacesFromCivil copies
 * the chosen target surface and tags it and the other selected surfaces with "VIRTUAL" XData. It
 * then clears the previous corridor and stripe layers, runs a corridor manager per baseline, and
 * builds stripes from the auxiliary corridor polylines. LoadVirtualFile makes sure a target
 * surface is stored, picks CreateXMLFile or CreateXMLFileForAcad from the host window title,
 * copies the result into the temp folder and launches the viewer. The XML writers share one
 * XmlTextWriter passed by ref and must run in the order shown so the elements nest correctly.
 * Progress and status leave the class through exportStepEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using System.IO;
using System.Collections;
using System.Globalization;

using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

using Autodesk.AECC.Interop.UiLand;
using Autodesk.AECC.Interop.UiRoadway;

using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.Roadway;


namespace Virtual
{
  #region Class RensavikLandDocument...
  /// <summary>
  /// Wraps the active drawing for the export workflow. The Database field supplies XData reads and
  /// writes plus the stored scene settings that every step below loads.
  /// </summary>
  public class RensavikLandDocument
  {
    #region Accessors
    public Autodesk.AutoCAD.ApplicationServices.Document ActiveDocument
    {
      // Read on every access, so this and the accessors built on it follow whichever drawing is
      // active at call time, not the one that was active when the instance was made.
      get { return Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument; }
    }
    public Editor ActiveEditor
    {
      get { return this.ActiveDocument.Editor; }
    }
    public Database ActiveDatabase
    {
      get { return this.ActiveDocument.Database; }
    }
    public AcadDatabase ActiveAcadDatabase
    {
      get
      {
        // The managed database exposes its COM counterpart as object, so it is cast to the interop
        // AcadDatabase type here.
        return (AcadDatabase)this.ActiveDatabase.AcadDatabase;
      }
    }
    public string AcadApplicationName
    {
      get
      {
        // The main window caption is the only source the two Is...Application properties use to
        // tell the host products apart.
        return Autodesk.AutoCAD.ApplicationServices.Application.MainWindow.Text;
      }
    }
    public bool IsCivil3DApplication
    {
      get
      {
        // Case-sensitive prefix test on the caption. A true result makes LoadVirtualFile write the
        // scene with CreateXMLFile, which includes corridor surfaces; false selects
        // CreateXMLFileForAcad.
        if (this.AcadApplicationName.StartsWith(RensavikCommon.Civil3DName))
          return true;
        else
          return false;
      }
    }
    public bool IsAutocadOEMApplication
    {
      get
      {
        // Same caption prefix test as above, made against RensavikCommon.AutocadOEMName instead.
        if (this.AcadApplicationName.StartsWith(RensavikCommon.AutocadOEMName))
          return true;
        else
          return false;
      }
    }
    #endregion

    #region Events definition...
    /// <summary>
    /// Handlers get the sender, a text and a bool. Calls in this class either pass a label with
    /// false when a step starts, or an empty string with true.
    /// </summary>
    public event exportStepEventHandler exportStepEvent;
    public event formSurfacesClosedEventHandler formSurfacesClosedEvent;
    public event documentDestroyedEventHandler documentDestroyedEvent;
    #endregion

    #region Definition of class member variables...

    // Collections...
    public RensavikDatabase Database = new RensavikDatabase();

    // Booleans...
    public bool DocumentDestroyed = true;

    // Strings...
    private string m_csErrMsg = "";
    #endregion

    #region Constructor/destructor...
    /// <summary>
    /// The field initializer sets DocumentDestroyed to true and the constructor clears it, so a new
    /// instance reports itself connected until something sets the flag back.
    /// </summary>
    public RensavikLandDocument()
    {
      this.DocumentDestroyed = false;
    }   // End of RensavikLandDocument constructor.

    ~RensavikLandDocument()
    { 
    }   // End of RensavikLandDocument destructor.
    #endregion

    #region Connection to C3D document...
    /// <summary>
    /// Opens no connection of its own. It only returns the negation of DocumentDestroyed, so it
    /// gives false once the document has been marked destroyed.
    /// </summary>
    public bool ConnectToCivil()
    {
      if (this.DocumentDestroyed)
        return false;
      return true;
    }   // End of ConnectToCivil.
    #endregion

    #region Extracting process...
    /// <summary>
    /// Returns false only when the target surface copy cannot be made. Failures on single corridor
    /// baselines are skipped, and stripes are still built from whatever polylines the corridor pass
    /// produced.
    /// </summary>
    public bool EstractSurfacesFromCivil(bool bCreatePolyLine, bool bPasteSurfaces, bool b3dNavigate,
      ObjectId cSurfaceTargetId, List<AeccCorridor> cCorridorsList, List<RensavikSurface> cOtherSurfacesSel)
    {
      Document acDoc = this.ActiveDocument;
      // The using block holds the lock for the whole extraction, because every later step writes
      // to the drawing. The early return below still disposes it.
      DocumentLock acLckDoc = acDoc.LockDocument();
      using (acLckDoc)
      {
        // Create the copy of target surface...
        RensavikLayerMngr cLyrMngr;
        AeccSurface cSurfaceTargetCopy;
        // A failed copy stops the run before any corridor surface, stripe layer or corridor
        // polyline is touched.
        bool bRes = CreateSurfaceTargetCopy(cSurfaceTargetId, out cSurfaceTargetCopy);
        if (!bRes)
          return false;
        // The COM surface exposes its id as an integer. Wrapping it in an IntPtr gives the managed
        // ObjectId that SetXData expects.
        ObjectId SurfaceTargetCopyId = new ObjectId(new IntPtr(cSurfaceTargetCopy.ObjectID));
        // The three option flags are stored as "1" or "0" through Convert.ToInt32; for example
        // bCreatePolyLine = true is written as "1".
        this.Database.SetXData(SurfaceTargetCopyId, "VIRTUAL", "SURFACETARGETEPL", Convert.ToInt32(bCreatePolyLine).ToString());
        this.Database.SetXData(SurfaceTargetCopyId, "VIRTUAL", "SURFACETARGETPS", Convert.ToInt32(bPasteSurfaces).ToString());
        this.Database.SetXData(SurfaceTargetCopyId, "VIRTUAL", "SURFACETARGETN3D", Convert.ToInt32(b3dNavigate).ToString());
        // Tags each extra surface the user selected, so that it can be found again by its XData
        // later.
        this.SaveOtherSurfaces(cSurfaceTargetCopy, cOtherSurfacesSel);

        cLyrMngr = new RensavikLayerMngr();
        // Load corridor surfaces from database if they exit...
        List<RensavikCorridorSurface> cCorridorSurfaces;
        // Corridor surfaces left from an earlier extraction have their layer emptied and their
        // CORRIDORSURFACEOK flag reset to "0" before the corridor pass runs again.
        this.Database.LoadCorridorSurfacesFromDb(out cCorridorSurfaces);
        foreach (RensavikCorridorSurface cCorridorSurface in cCorridorSurfaces)
        {
          cLyrMngr.Clear(cCorridorSurface.Name);
          this.Database.SetXData(cCorridorSurface.LayerId, "VIRTUAL", "CORRIDORSURFACEOK", "0");
        }
        // Loads data from database in case the third extraction process is necessary...
        List<RensavikStrip> cStripesList;
        // Stripe layers from an earlier run are emptied so new stripes are not drawn on top of old
        // ones.
        this.Database.LoadStripesFromDb(out cStripesList);
        foreach (RensavikStrip cStrip in cStripesList)
        {
          cLyrMngr.Clear(cStrip.LayerName);
        }
        // The auxiliary corridor polyline layer is emptied here because the corridor pass refills
        // it and NorvoViaStripes reads it afterwards; the order of these steps matters.
        cLyrMngr.Clear("RENSAVIK-PLC-POLYCORR");

        // Process all the corridors extracting the corridor surfaces...
        if (this.exportStepEvent != null)
          this.exportStepEvent(this, "", true);
        foreach (AeccCorridor cCorridor in cCorridorsList)
        {
          // Baseline numbering restarts for each corridor and is 1-based: the first baseline of
          // every corridor is passed as 1, the second as 2.
          int iIndexBaseline = 0;
          foreach (IAeccBaseline cBaseline in cCorridor.Baselines)
          {
            iIndexBaseline++;
            // A fresh manager is built for each baseline. It gets the target copy and the two
            // option flags that control polyline creation and surface pasting.
            RensavikCorridorMng cCorridorMng = new RensavikCorridorMng(cSurfaceTargetCopy, bCreatePolyLine, bPasteSurfaces);
            cCorridorMng.Corridor = cCorridor;
            bRes = cCorridorMng.GetCorridorSurfaces(cBaseline, iIndexBaseline);
            // A failed baseline does not stop the loops. Later baselines and corridors are still
            // processed, and the method still returns true.
            if (!bRes)
            {
              cCorridorMng = null;
              continue;
            }
          }
        }
        // --------------------------------------
        // Creation of stripes after the new sectionts...
        // --------------------------------------
        if (this.exportStepEvent != null)
          this.exportStepEvent(this, RensavikCustomResource.lblExtractData + "Stripes", false);
        // Must follow the corridor pass, since it reads the polylines that pass left on the
        // auxiliary layer.
        this.NorvoViaStripes("RENSAVIK-PLC-POLYCORR");
        if (this.exportStepEvent != null)
          this.exportStepEvent(this, "", true);
      }
      return true;
    }   // End of EstractSurfacesFromCivil.
    #region NorvoViaStripes...
    /// <summary>
    /// Builds stripes in two passes. Road stripes come first, drawn for each corridor polyline
    /// whose POLYCORR XData name appears in a stripe's StripesNames. Pedestrian stripes follow,
    /// with the matches collected before any drawing.
    /// </summary>
    private void NorvoViaStripes(string csLayerPolyName)
    {
      RensavikLayerMngr cLyrMngr = new RensavikLayerMngr();
      ObjectId[] aCorrdorLineIds;
      // Collects the ids of both 3D-capable and lightweight polylines on the layer. The same array
      // is scanned by both passes below.
      cLyrMngr.GetEntIdArrayFromLayer(csLayerPolyName, "POLYLINE,LWPOLYLINE", out aCorrdorLineIds);
      // Loads data from bataben:
      List<RensavikStrip> cStripesList;
      this.Database.LoadStripesFromDb(out cStripesList);
      // For each stored stripe definition, every corridor polyline is checked, and its POLYCORR
      // name is compared with each of the stripe's names.
      foreach (RensavikStrip cStrip in cStripesList)
      {
        foreach (ObjectId id in aCorrdorLineIds)
        {
          string csPolyName;
          if (this.Database.GetXData(id, "VIRTUAL", "POLYCORR", out csPolyName))
          {
            foreach (string csName in cStrip.StripesNames)
            {
              if (csPolyName == csName)
              {
                DBObject acDBObj;
                RensavikPromptMng.GetEntityById(id, out acDBObj);
                Polyline3d acPolyLineCorr = acDBObj as Polyline3d;
                // A matching entity that is not a Polyline3d ends the name loop for that polyline,
                // and scanning moves on to the next polyline.
                if (acPolyLineCorr == null)
                  break;
                bool bLeft = false;
                bool bRight = false;
                // Type 1 draws on the left only and Type 2 on the right only. Any other value
                // leaves both flags false when calling CreateStrip.
                if (cStrip.Type == 1)
                  bLeft = true;
                else if (cStrip.Type == 2)
                  bRight = true;
                RensavikStripesMng cStripesMng = new RensavikStripesMng();
                // 3D stripes are enabled only when CreateStripes3D equals 1, and then Heigth is
                // used as the 3D height.
                if (cStrip.CreateStripes3D == 1)
                {
                  cStripesMng.CreateStrip3D = true;
                  cStripesMng.Height3D = (double)cStrip.Heigth;
                }
                cStripesMng.CreateStrip(acPolyLineCorr, bLeft, bRight, cStrip.LayerName, cStrip.LenghtDash, cStrip.Width);
                // Tags the source polyline with the stripe's layer name under STRIPESPID, and the
                // layer clear below uses the ids the strip reports under that key.
                this.Database.SetXData(id, "VIRTUAL", "STRIPESPID", cStrip.LayerName);
                cLyrMngr.Clear(cStrip.LayerName, "POLYLINE,LWPOLYLINE", cStrip.GetPolylinesId("STRIPESPID"));
                // Stops at the first matching name, so one polyline produces at most one stripe
                // per stripe definition.
                break;
              }
            }
          }
        }
      }
      // Create the dash style line for the pedestrian communication...
      this.Database.LoadPedStripesFromDb(out cStripesList);
      // Pedestrian stripes first mark and register every matching polyline through AddObjectId,
      // then draw only when at least one match was found.
      foreach (RensavikStrip cStrip in cStripesList)
      {
        bool bExist = false;
        foreach (ObjectId id in aCorrdorLineIds)
        {
          string csPolyName;
          if (this.Database.GetXData(id, "VIRTUAL", "POLYCORR", out csPolyName))
          {
            foreach (string csName in cStrip.StripesNames)
            {
              if (csPolyName == csName)
              {
                this.Database.SetXData(id, "VIRTUAL", "STRIPESPEDPID", cStrip.LayerName);
                cStrip.AddObjectId(id, "STRIPESPEDPID");
                bExist = true;
                break;
              }
            }
          }
        }
        // A pedestrian stripe with no matching corridor polyline leaves its layer untouched.
        if (bExist)
        {
          cLyrMngr.Clear(cStrip.LayerName);
          // The id list includes the polylines registered on the strip in the matching loop above.
          ArrayList cPolylinesIdList = cStrip.GetPolylinesId("STRIPESPEDPID");
          // Recorremos la lista de polilineas de carretera auxiliares...
          foreach (ObjectId id in cPolylinesIdList)
          {
            DBObject acDBObj;
            // Ids that cannot be opened, or that open as something other than a Polyline3d, are
            // skipped without a message.
            bool bRes = RensavikPromptMng.GetEntityById(id, out acDBObj);
            if (bRes)
            {
              Polyline3d acPolyLineCorr = acDBObj as Polyline3d;
              if (acPolyLineCorr == null)
                continue;
              RensavikStripesMng cStripesMng = new RensavikStripesMng();
              if (cStrip.CreateStripes3D == 1)
              {
                cStripesMng.CreateStrip3D = true;
                cStripesMng.Height3D = (double)cStrip.Heigth;
              }
              cStripesMng.CreatePedStripes(cStrip.LayerName, cStrip.Lenght, cStrip.LenghtDash, cStrip.Width, acPolyLineCorr);
            }
          }
          // A failed clean-up only shows a message with the layer name; the loop goes on with the
          // next pedestrian stripe.
          if (!cLyrMngr.Clear(cStrip.LayerName, "POLYLINE,LWPOLYLINE", cPolylinesIdList))
            MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + " " + cStrip.LayerName);
        }
      }
    }   // End of NorvoViaStripes.
    #endregion

    #region CreateSurfaceTargetCopy...
    /// <summary>
    /// Makes a copy of the chosen surface on layer RENSAVIK-SURF-TARGET and tags it with XData. Returns
    /// false with cSurfaceTargetCopy null when the id is invalid or erased, the surface cannot be
    /// read, the layer cannot be created, or the copy throws.
    /// </summary>
    private bool CreateSurfaceTargetCopy(ObjectId cSurfaceTargetId, out AeccSurface cSurfaceTargetCopy)
    {
      cSurfaceTargetCopy = null;
      if (!cSurfaceTargetId.IsValid || cSurfaceTargetId.IsErased)
        return false;

      AeccSurface cSurfaceTarget;
      // The lookup's return value is not checked; a null surface is the failure signal used here.
      RensavikPromptMng.GetAeccSurfaceById(cSurfaceTargetId, out cSurfaceTarget);
      if (cSurfaceTarget == null)
        return false;
      try
      {
        string LayerSurfaceTarget = "RENSAVIK-SURF-TARGET";
        ObjectId Lyrid;
        RensavikLayerMngr Lmngr = new RensavikLayerMngr();
        // The target layer is created with colour RGB 0,128,0, and its id Lyrid later receives
        // SURFACETARGETLAYER XData.
        if (!Lmngr.Create(LayerSurfaceTarget, true, Color.FromRgb(0, 128, 0), true, out Lyrid))
        {
          System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + LayerSurfaceTarget);
          return false;
        }
        // Empties the target layer, passing the source surface id along, before the new copy is
        // placed on it. A failure only shows a warning and the copy still goes ahead.
        if (!Lmngr.Clear(LayerSurfaceTarget, cSurfaceTargetId))
          System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + LayerSurfaceTarget);
        if (this.exportStepEvent != null)
          this.exportStepEvent(this, (RensavikCustomResource.msgExtractData + " Surface - " + cSurfaceTarget.Name), false);

        // Make a copy of the surface...
        cSurfaceTargetCopy = (AeccSurface)cSurfaceTarget.Copy();
        // Placing the copy on the target layer is what later clears of RENSAVIK-SURF-TARGET act
        // on.
        cSurfaceTargetCopy.Layer = LayerSurfaceTarget;

        // Save the XData into the database...
        this.Database.SetXData(Lyrid, "VIRTUAL", "SURFACETARGETLAYER", "SURFACETARGET");
        // Same integer-to-ObjectId conversion as in the caller, needed because XData is written
        // through managed ids.
        ObjectId surfaceId = new ObjectId(new IntPtr(cSurfaceTargetCopy.ObjectID));
        this.Database.SetXData(surfaceId, "VIRTUAL", "SURFACETARGET", cSurfaceTargetCopy.Name);
        this.Database.SetXData(surfaceId, "VIRTUAL", "SURFACETARGETCOPY", cSurfaceTargetCopy.Name);
        this.Database.SetXData(surfaceId, "VIRTUAL", "SURFACETARGETTYPE", RensavikSurfaceType.CVL3D_SURFACE.ToString());
        // Records the detail path in use at extraction time, next to the surface type, so the
        // export can tell how to treat the surface later.
        this.Database.SetXData(surfaceId, "VIRTUAL", "SURFACETARGETDETAIL", RensavikCommon.DetailPathName);
        // Save also the name of the original surface...
        this.Database.SetXData(surfaceId, "VIRTUAL", "SURFACETARGETREF", cSurfaceTarget.Name);
        if (this.exportStepEvent != null)
          this.exportStepEvent(this, "", true);
        return true;
      }
      catch (System.Exception ex)
      {
        // Any exception from layer creation, copying or tagging ends here with the message text,
        // and the caller then stops the extraction.
        MessageBox.Show(RensavikCustomResource.msgSurfaceError + "\n" + ex.Message);
        return false;
      }
    }   // End of CreateSurfaceTargetCopy.
    #endregion

    #region SaveOtherSurfaces...
    private void SaveOtherSurfaces(AeccSurface cSurfaceTarget, List<RensavikSurface> cOtherSurfacesList)
    {
      // Save xdata to other surfaces...
      foreach (RensavikSurface cSurface in cOtherSurfacesList)
      {
        // Each selected surface gets its name and the current DetailPathName as XData. Nothing is
        // written for the target surface in this method.
        this.Database.SetXData(cSurface.GetObjectId(), "VIRTUAL", "OTHERSURFACE", cSurface.Name);
        Program.LandDocument.Database.SetXData(cSurface.GetObjectId(), "VIRTUAL", "OTHERSURFACEDETAIL", RensavikCommon.DetailPathName);
      }
    }   // End of SaveOtherSurfaces.
    #endregion
    #endregion

    #region Virtual loading...

    #region LoadVirtualFile...
    /// <summary>
    /// Writes the scene XML, copies it to the temp folder as RensavikWorld.xml and starts the viewer on
    /// it. bCommand picks which surfaces dialog to open when no target surface is stored yet.
    /// Returns false if the viewer path is empty, the user says No, the XML cannot be built, or the
    /// viewer fails to start.
    /// </summary>
    public bool LoadVirtualFile(bool bCommand)
    {
      // Check if was installed the virtual program...
      string fileProgramPath = RensavikCommon.Real3DViewPath;
      // An empty viewer path ends the call with an install message, before any dialog, XML or file
      // work.
      if (string.IsNullOrEmpty(fileProgramPath))
      {
        MessageBox.Show(RensavikCustomResource.msgInstallVirtual);
        return false;
      }
      if (string.IsNullOrEmpty(fileProgramPath))
      {
        MessageBox.Show(RensavikCustomResource.msgInstallVirtual);
        return false;
      }

      // Loads surface target from database if it exists. if it was not defined, ask the user. If the user accept thecase,
      // show dialog giving trhe opportunity to define thew target surface...
      this.Database.LoadSelectedSurfacesFromDb();
      // Reloads the stored selections so IsTargetSurfaceDefine reflects the drawing's current
      // XData.
      if (!this.Database.IsTargetSurfaceDefine)
      {
        // Answering No cancels the whole load. Yes opens the surfaces dialog so a target can be
        // chosen.
        DialogResult iRes = MessageBox.Show(RensavikCustomResource.msgScenaNotDefineCreate, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        if (iRes == DialogResult.No)
          return false;
        Program.EnableMainPanel();
        if (!bCommand)
          Program.CmdSurfacesDlg();
        else
          Program.CmdSurfaces();
        RensavikSurface MyTempSurfTarg;
        // After the dialog, the stored target is read again. If none was saved, the method returns
        // false and no XML is written.
        bool MyTryResu1 = Program.LandDocument.Database.LoadSurfaceTargetFromDb(out MyTempSurfTarg);
        if (!MyTryResu1) return false;
      }
      // --------------------------------

      bool bResult;
      // Create the xml file...
      if (this.IsCivil3DApplication)
        bResult = this.CreateXMLFile();
      else
        bResult = this.CreateXMLFileForAcad();
      // Both writers return false only when no target surface is defined. Other failures inside
      // them surface as exceptions, not as a false result.
      if (!bResult)
      {
        MessageBox.Show(RensavikCustomResource.msgErrorScenaNotDefine);
        return false;
      }

      // Copy the landXML file to disk...
      string csTempFolderPath = RensavikCommon.TempFolderPath;
      // File.Copy throws if the target exists, so any old RensavikWorld.xml is deleted first.
      if (System.IO.File.Exists(csTempFolderPath + "\\RensavikWorld.xml"))
        System.IO.File.Delete(csTempFolderPath + "\\RensavikWorld.xml");
      // Copies the freshly written scene file under a fixed name in the temp folder; the viewer is
      // given this copy.
      System.IO.File.Copy(RensavikCommon.LandXMLPathName, csTempFolderPath + "\\RensavikWorld.xml");
      string filePathName = "\"" + RensavikCommon.LandXMLPathName + "\"";
      // The argument is the temp copy's path wrapped in double quotes, so a folder name with
      // spaces stays a single argument.
      filePathName = "\"" + csTempFolderPath + "\\RensavikWorld.xml\"";

      // Set current directory to data folder...
      try
      {
        // The process-wide current directory is switched to the viewer's folder before launch and
        // is not restored afterwards. Any failure here or in Process.Start lands in the catch
        // below.
        Environment.CurrentDirectory = RensavikCommon.Real3DViewFolderPath;
        Process cProcess = Process.Start(fileProgramPath, filePathName);
      }
      catch
      {
        MessageBox.Show(RensavikCustomResource.msgErrorVirtualExec);
        return false;
      }
      // Returns keyboard focus to AutoCAD once the viewer has been launched.
      RensavikUtil.AcSetFocus();
      return true;
    }   // End of LoadVirtualFile.
    #endregion

    #region CreateXMLFile...
    /// <summary>
    /// Full scene export. The root element holds Configuration, Sky, Surfaces (target, other,
    /// corridor and stripe surfaces), Cameras, Regions, Buildings and Blocks, in that order. The
    /// progress bar is sized for six steps and advanced exactly six times, from 1 to 6.
    /// </summary>
    public bool CreateXMLFile()
    {
      // the surface target should be defined...
      if (!this.Database.IsTargetSurfaceDefine)
        return false;

      int iStep = 1;
      // DoEvents before and after Show lets the progress form paint before the long export blocks
      // the UI thread.
      System.Windows.Forms.Application.DoEvents();
      RensavikProgressBar cFormProBar = new RensavikProgressBar(RensavikCustomResource.lblCreateScene, RensavikCustomResource.lblCreateScene2, false, 6);
      cFormProBar.Show(Program.UCPanelMain);
      System.Windows.Forms.Application.DoEvents();

      // Remove the export folder with data...
      try
      {
        string csTempFolderPath = RensavikCommon.TempFolderPath;
        // The Trees, Blocks and Images temp folders are created or emptied so that files from an
        // earlier export are not carried into this one. Any error is only written to the command
        // line and the export continues.
        if (!System.IO.Directory.Exists(csTempFolderPath))
        {
          System.IO.Directory.CreateDirectory(csTempFolderPath);
        }
        // Remove/Create the .\Temp\Trees folder...
        string csTempTreesFolderPath = csTempFolderPath + "\\" + RensavikCommon.TreesFolderName;
        if (!Directory.Exists(csTempTreesFolderPath))
          Directory.CreateDirectory(csTempTreesFolderPath);
        else
          RensavikCommon.DeleteFolderFiles(csTempTreesFolderPath);
        // Remove/Create the .\Temp\Blocks folder...
        string csTempBlocksFolderPath = csTempFolderPath + "\\" + RensavikCommon.BlocksFolderName;
        if (!Directory.Exists(csTempBlocksFolderPath))
          Directory.CreateDirectory(csTempBlocksFolderPath);
        else
          RensavikCommon.DeleteFolderFiles(csTempBlocksFolderPath);
        // Remove/Create the .\Temp\Images folder...
        string csTempImagesFolderPath = csTempFolderPath + "\\" + RensavikCommon.ImagesFolderName;
        if (!Directory.Exists(csTempImagesFolderPath))
          Directory.CreateDirectory(csTempImagesFolderPath);
        else
          RensavikCommon.DeleteFolderFiles(csTempImagesFolderPath);
      }
      catch (System.Exception ex)
      {
        Editor ed = this.ActiveEditor;
        ed.WriteMessage(("Unexpected Error: " + ex.ToString()));
      }
      // Overwrites any existing scene file. A null encoding makes XmlTextWriter write UTF-8.
      XmlTextWriter cXmlWriter = new XmlTextWriter(RensavikCommon.LandXMLPathName, null);
      cXmlWriter.WriteStartDocument();
      cXmlWriter.WriteStartElement("LandXML");

      // Configuration data...
      this.GetConfigXML(ref cXmlWriter);

      // Sky data...
      this.GetSkyXML(ref cXmlWriter);

      // Everything up to the matching WriteEndElement is written inside one Surfaces element.
      cXmlWriter.WriteStartElement("Surfaces");
      // Export the target surface...
      cFormProBar.SetProgressBarValue(iStep++);
      this.GetSurfaceTargetXML(ref cXmlWriter);

      // Export the rest of surfaces...
      this.GetOtherSurfacesXML(this.Database.OtherSurfaces, ref cXmlWriter);

      // Export corridor surfaces...
      cFormProBar.SetProgressBarValue(iStep++);
      this.GetCorridorSurfacesXML(this.Database.CorridorSurfaces, ref cXmlWriter);

      // Export stripe surfaces...
      this.GetStripesSurfacesXML(ref cXmlWriter);
      cFormProBar.SetProgressBarValue(iStep++);

      // Closes Surfaces. The cameras, regions, buildings and blocks that follow are siblings of it
      // under LandXML.
      cXmlWriter.WriteEndElement();

      // Export the cameras with the points and targets...
      this.GetCamerasXML(ref cXmlWriter);
      cFormProBar.SetProgressBarValue(iStep++);

      // Export the vegetation regions with the trees...
      this.GetRegionsXML(ref cXmlWriter);
      cFormProBar.SetProgressBarValue(iStep++);

      // Export the buildings...
      this.GetBuildingsXML(ref cXmlWriter);

      // Export the vegetation blocks...
      this.GetBlocksXML(ref cXmlWriter);
      cFormProBar.SetProgressBarValue(iStep++);

      // WriteEndDocument also closes the LandXML root, which is still open at this point.
      cXmlWriter.WriteEndDocument();
      cXmlWriter.Close();
      cFormProBar.Close();
      cFormProBar.Dispose();

      return true;
    }   // End of CreateXMLFile.
    #endregion

    #region CreateXMLFileForAcad...
    /// <summary>
    /// Same export as CreateXMLFile, minus the corridor surfaces. The progress step that follows
    /// the other surfaces stands in for the corridor step, so the bar still reaches 6.
    /// </summary>
    public bool CreateXMLFileForAcad()
    {
      // the surface target should be defined...
      if (!this.Database.IsTargetSurfaceDefine)
        return false;

      int iStep = 1;
      System.Windows.Forms.Application.DoEvents();
      RensavikProgressBar cFormProBar = new RensavikProgressBar(RensavikCustomResource.lblCreateScene, RensavikCustomResource.lblCreateScene2, false, 6);
      cFormProBar.Show(Program.UCPanelMain);
      System.Windows.Forms.Application.DoEvents();

      // Remove the export folder with data...
      try
      {
        string csTempFolderPath = RensavikCommon.TempFolderPath;
        if (!System.IO.Directory.Exists(csTempFolderPath))
        {
          System.IO.Directory.CreateDirectory(csTempFolderPath);
        }
        // Remove/Create the .\Temp\Trees folder...
        string csTempTreesFolderPath = csTempFolderPath + "\\" + RensavikCommon.TreesFolderName;
        if (!Directory.Exists(csTempTreesFolderPath))
          Directory.CreateDirectory(csTempTreesFolderPath);
        else
          RensavikCommon.DeleteFolderFiles(csTempTreesFolderPath);
        // Remove/Create the .\Temp\Blocks folder...
        string csTempBlocksFolderPath = csTempFolderPath + "\\" + RensavikCommon.BlocksFolderName;
        if (!Directory.Exists(csTempBlocksFolderPath))
          Directory.CreateDirectory(csTempBlocksFolderPath);
        else
          RensavikCommon.DeleteFolderFiles(csTempBlocksFolderPath);
        // Remove/Create the .\Temp\Images folder...
        string csTempImagesFolderPath = csTempFolderPath + "\\" + RensavikCommon.ImagesFolderName;
        if (!Directory.Exists(csTempImagesFolderPath))
          Directory.CreateDirectory(csTempImagesFolderPath);
        else
          RensavikCommon.DeleteFolderFiles(csTempImagesFolderPath);
      }
      catch (System.Exception ex)
      {
        Editor ed = this.ActiveEditor;
        ed.WriteMessage(("Unexpected Error: " + ex.ToString()));
      }
      XmlTextWriter cXmlWriter = new XmlTextWriter(RensavikCommon.LandXMLPathName, null);
      cXmlWriter.WriteStartDocument();
      cXmlWriter.WriteStartElement("LandXML");

      // Configuration data...
      this.GetConfigXML(ref cXmlWriter);

      // Sky data...
      this.GetSkyXML(ref cXmlWriter);

      cXmlWriter.WriteStartElement("Surfaces");
      // Export the target surface...
      cFormProBar.SetProgressBarValue(iStep++);
      this.GetSurfaceTargetXML(ref cXmlWriter);

      // Export the rest of surfaces...
      this.GetOtherSurfacesXML(this.Database.OtherSurfaces, ref cXmlWriter);

      // Progress step 2, kept so the six-step bar fills the same way as in the full export.
      cFormProBar.SetProgressBarValue(iStep++);

      // Export stripe surfaces...
      this.GetStripesSurfacesXML(ref cXmlWriter);
      cFormProBar.SetProgressBarValue(iStep++);

      cXmlWriter.WriteEndElement();

      // Export the cameras with the points and targets...
      this.GetCamerasXML(ref cXmlWriter);
      cFormProBar.SetProgressBarValue(iStep++);

      // Export the vegetation regions with the trees...
      this.GetRegionsXML(ref cXmlWriter);
      cFormProBar.SetProgressBarValue(iStep++);

      // Export the buildings...
      this.GetBuildingsXML(ref cXmlWriter);

      // Export the vegetation blocks...
      this.GetBlocksXML(ref cXmlWriter);
      cFormProBar.SetProgressBarValue(iStep++);

      cXmlWriter.WriteEndDocument();
      cXmlWriter.Close();
      cFormProBar.Close();
      cFormProBar.Dispose();

      return true;
    }   // End of CreateXMLFileForAcad.
    #endregion
    #region GetConfigXML...
    /// <summary>
    /// Writes one Configuration element holding the minimum and maximum random tree heights taken
    /// from the user settings.
    /// </summary>
    private void GetConfigXML(ref XmlTextWriter cXmlWriter)
    {
      cXmlWriter.WriteStartElement("Configuration");
      // Numbers are written with RensavikCommon.CultureInfoEN so the decimal separator stays the same
      // whatever the user's locale.
      cXmlWriter.WriteAttributeString("TreeRndHmin", Virtual.Properties.Settings.Default.g_nTreeRnd_Hmin.ToString(RensavikCommon.CultureInfoEN));
      cXmlWriter.WriteAttributeString("TreeRndHmax", Virtual.Properties.Settings.Default.g_nTreeRnd_Hmax.ToString(RensavikCommon.CultureInfoEN));
      cXmlWriter.WriteEndElement();
    }   // End of GetConfigXML.
    #endregion
    #region GetSkyXML...
    /// <summary>
    /// Writes one Sky element with seven children: Cumulus, Cirrus, Stratus, Wind, Precipitation,
    /// Location and DateTime, all filled from the sky record stored in the drawing.
    /// </summary>
    private void GetSkyXML(ref XmlTextWriter cXmlWriter)
    {
      cXmlWriter.WriteStartElement("Sky");
      RensavikSky cSky;
      this.Database.LoadSkyFromDb(out cSky);

      cXmlWriter.WriteStartElement("Cumulus");
      // For an int-based enum, GetHashCode returns its numeric value. A member with value 2 is
      // therefore written as Type="2", not as its name.
      cXmlWriter.WriteAttributeString("Type", cSky.CumulusType.GetHashCode().ToString());
      cXmlWriter.WriteAttributeString("Altitude", cSky.CumulusAltitude.ToString(RensavikCommon.CultureInfoEN));
      cXmlWriter.WriteAttributeString("Density", cSky.CumulusDensity.ToString(RensavikCommon.CultureInfoEN));
      // Enabled flags are already strings in the sky record and are written without conversion.
      cXmlWriter.WriteAttributeString("Enabled", cSky.CumulusEnabled);
      cXmlWriter.WriteEndElement();

      cXmlWriter.WriteStartElement("Cirrus");
      cXmlWriter.WriteAttributeString("Type", cSky.CirrusType.GetHashCode().ToString());
      cXmlWriter.WriteAttributeString("Altitude", cSky.CirrusAltitude.ToString(RensavikCommon.CultureInfoEN));
      cXmlWriter.WriteAttributeString("Enabled", cSky.CirrusEnabled);
      cXmlWriter.WriteEndElement();

      cXmlWriter.WriteStartElement("Stratus");
      cXmlWriter.WriteAttributeString("Altitude", cSky.StratusAltitude.ToString(RensavikCommon.CultureInfoEN));
      cXmlWriter.WriteAttributeString("Density", cSky.StratusDensity.ToString(RensavikCommon.CultureInfoEN));
      cXmlWriter.WriteAttributeString("Thickness", cSky.StratusThickness.ToString(RensavikCommon.CultureInfoEN));
      cXmlWriter.WriteAttributeString("Enabled", cSky.StratusEnabled);
      cXmlWriter.WriteEndElement();

      cXmlWriter.WriteStartElement("Wind");
      cXmlWriter.WriteAttributeString("Direction", cSky.WindDirection.ToString(RensavikCommon.CultureInfoEN));
      cXmlWriter.WriteAttributeString("Speed", cSky.WindSpeed.ToString(RensavikCommon.CultureInfoEN));
      cXmlWriter.WriteEndElement();

      cXmlWriter.WriteStartElement("Precipitation");
      cXmlWriter.WriteAttributeString("Type", cSky.PrecipitationType.GetHashCode().ToString());
      cXmlWriter.WriteAttributeString("Intensity", cSky.PrecipitationIntensity.ToString(RensavikCommon.CultureInfoEN));
      cXmlWriter.WriteEndElement();

      cXmlWriter.WriteStartElement("Location");
      cXmlWriter.WriteAttributeString("Latitude", cSky.Latitude.ToString(RensavikCommon.CultureInfoEN));
      cXmlWriter.WriteAttributeString("Longitude", cSky.Longitude.ToString(RensavikCommon.CultureInfoEN));
      cXmlWriter.WriteEndElement();

      cXmlWriter.WriteStartElement("DateTime");
      cXmlWriter.WriteAttributeString("Year", cSky.Year.ToString());
      cXmlWriter.WriteAttributeString("Month", cSky.Month.ToString());
      cXmlWriter.WriteAttributeString("Day", cSky.Day.ToString());
      cXmlWriter.WriteAttributeString("Hour", cSky.Hour.ToString());
      cXmlWriter.WriteAttributeString("Minute", cSky.Minute.ToString());
      cXmlWriter.WriteAttributeString("Second", cSky.Second.ToString());
      // The time zone goes out as its numeric enum value, like the cloud and precipitation types.
      cXmlWriter.WriteAttributeString("TimeZone", cSky.TimeZone.GetHashCode().ToString());
      cXmlWriter.WriteEndElement();

      cXmlWriter.WriteEndElement();
    }   // End of GetSkyXML.
    #endregion
    #region GetSurfaceTargetXML...
    /// <summary>
    /// Writes the target surface using the stored copy kept in Database.TargetSurface.
    /// </summary>
    private void GetSurfaceTargetXML(ref XmlTextWriter cXmlWriter)
    {
      // Surface target...
      RensavikSurface cSurfaceTarget = this.Database.TargetSurface;
      RensavikRasterImage tmpImage;

      this.Database.LoadImageSurfaceTargetFromDb(out tmpImage);
      // A stored image is attached only if its file still exists on disk; otherwise the surface
      // keeps whatever image it already had.
      if (tmpImage != null && System.IO.File.Exists(tmpImage.Path))
      {
        cSurfaceTarget.Image = tmpImage;
      }
      // Civil surfaces use GetSurfaceXML, while AutoCAD surfaces and mass elements share
      // GetSurfaceXMLForAcad. Any other surface type writes nothing for the target.
      if (cSurfaceTarget.SurfaceType == RensavikSurfaceType.CVL3D_SURFACE)
        cSurfaceTarget.GetSurfaceXML(ref cXmlWriter);
      else if (cSurfaceTarget.SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
        cSurfaceTarget.GetSurfaceXMLForAcad(ref cXmlWriter);
      else if (cSurfaceTarget.SurfaceType == RensavikSurfaceType.AEC_MASS_ELEM)
        cSurfaceTarget.GetSurfaceXMLForAcad(ref cXmlWriter);
    }   // End of GetSurfaceTargetXML.
    #endregion
    #region GetOtherSurfacesXML...
    private void GetOtherSurfacesXML(List<RensavikSurface> cOtherSurfacesList, ref XmlTextWriter cXmlWriter)
    {
      // Yhe rest of surfaces...
      foreach (RensavikSurface cSurface in cOtherSurfacesList)
      {
        // Unlike the target, every type other than CVL3D_SURFACE falls through to
        // GetSurfaceXMLForAcad.
        if (cSurface.SurfaceType == RensavikSurfaceType.CVL3D_SURFACE)
          cSurface.GetSurfaceXML(ref cXmlWriter);
        else
          cSurface.GetSurfaceXMLForAcad(ref cXmlWriter);
      }
    }   // End of GetOtherSurfacesXML.
    #endregion
    #region GetCorridorSurfacesXML...
    /// <summary>
    /// Each corridor surface writes its own element into the open Surfaces element.
    /// </summary>
    private void GetCorridorSurfacesXML(List<RensavikCorridorSurface> cCorridorSurfaces, ref XmlTextWriter cXmlWriter)
    {
      // Yhe rest of surfaces...
      foreach (RensavikCorridorSurface corrSurface in cCorridorSurfaces)
        corrSurface.GetXML(ref cXmlWriter);
    }   // End of GetCorridorSurfacesXML.
    #endregion
    #region GetStripesSurfacesXML...
    /// <summary>
    /// Road stripes are written first, then pedestrian stripes, reusing the same list variable for
    /// both loads.
    /// </summary>
    private void GetStripesSurfacesXML(ref XmlTextWriter cXmlWriter)
    {
      // Load the surfaces from database...
      List<RensavikStrip> cStripesList;
      this.Database.LoadStripesFromDb(out cStripesList);
      // the rest of surfaces...
      foreach (RensavikStrip corrSurface in cStripesList)
        corrSurface.GetXML(ref cXmlWriter);
      // Get all the stripes for the pedestrian crossing...
      this.Database.LoadPedStripesFromDb(out cStripesList);
      foreach (RensavikStrip corrSurface in cStripesList)
        corrSurface.GetXML(ref cXmlWriter);
    }   // End of GetStripesSurfacesXML.
    #endregion
    #region GetCamerasXML...
    /// <summary>
    /// The Cameras element is always written, and stays empty when no camera is stored.
    /// </summary>
    private void GetCamerasXML(ref XmlTextWriter cXmlWriter)
    {
      List<RensavikCamera> cCamerasList;
      this.Database.LoadCamerasFromDb(out cCamerasList);
      cXmlWriter.WriteStartElement("Cameras");
      foreach (RensavikCamera cCamera in cCamerasList)
        cCamera.GetPointsXML(ref cXmlWriter);
      cXmlWriter.WriteEndElement();
    }   // End of GetCamerasXML.
    #endregion
    #region GetBuildingsXML...
    /// <summary>
    /// Rebuilds buildings from stored layer and group definitions first, then exports only the
    /// buildings snapped to a surface as a Building element each, with one P child per 3D polyline
    /// vertex.
    /// </summary>
    private void GetBuildingsXML(ref XmlTextWriter cXmlWriter)
    {
      // Create auxiliar polyline groups according to the layers of buildings, and then 
      // recreate buildings with height...
      List<RensavikBuildsGroup> cBuildsGroupsList;
      // Both lists are loaded before any rebuild, and the buildings themselves are loaded only
      // after both rebuild calls have finished.
      this.Database.LoadBuildingsLayersFromDb(out cBuildsGroupsList);
      List<RensavikBuildsGroup> cBuildsGroupsList2;
      this.Database.LoadBuildingsGroupsFromDb(out cBuildsGroupsList2);
      RensavikBuildingMng cBuildingsMng = new RensavikBuildingMng();
	    cBuildingsMng.ReCreateBuildings(cBuildsGroupsList);
      cBuildingsMng.ReCreateBuildingsGroups(cBuildsGroupsList2);
      // ---------------------------------------------------------------------------------
      // ---------------------------------------------------------------------------------
      // Load buildings...
      List<RensavikBuild> cBuildsList;
      this.Database.LoadBuildingsFromDb(out cBuildsList);
      // Create the xml for the scene...
      cXmlWriter.WriteStartElement("Buildings");
      foreach (RensavikBuild cBuild in cBuildsList)
      {
        // Only the buildings that were snapped on the surfaces are visualized...
        if (cBuild.IsOnSurface != 0)
        {
          ObjectId id = cBuild.IdPolyline3D;
          DBObject acDBObj;
          RensavikPromptMng.GetEntityById(id, out acDBObj);
          Polyline3d acPoly = acDBObj as Polyline3d;
          // Entries whose polyline is gone, or is not a Polyline3d, or whose vertices cannot be
          // read are skipped without leaving an empty Building element.
          if (acPoly == null)
            continue;
          ArrayList faPoints;
          bool bRes = RensavikPromptMng.GetPointsFrom3DPolyLine(acPoly, out faPoints);
          if (!bRes)
            continue;
          cXmlWriter.WriteStartElement("Building");
          cXmlWriter.WriteAttributeString("Height", cBuild.Height.ToString(RensavikCommon.CultureInfoEN));
          cXmlWriter.WriteAttributeString("Color", cBuild.Color);
          cXmlWriter.WriteAttributeString("Layer", cBuild.LayerName);
          // Add all the vertex of the polylines...
          foreach (double[] aVertex in faPoints)
          {
            // Each vertex is a double array of X, Y, Z; for example {10.5, 20, 3.25} is written as
            // X="10.5" Y="20" Z="3.25".
            cXmlWriter.WriteStartElement("P");
            cXmlWriter.WriteAttributeString("X", aVertex[0].ToString(RensavikCommon.CultureInfoEN));
            cXmlWriter.WriteAttributeString("Y", aVertex[1].ToString(RensavikCommon.CultureInfoEN));
            cXmlWriter.WriteAttributeString("Z", aVertex[2].ToString(RensavikCommon.CultureInfoEN));
            cXmlWriter.WriteEndElement();
          }
          cXmlWriter.WriteEndElement();

        }
      }
      cXmlWriter.WriteEndElement();
    }   // End of GetBuildingsXML.
    #endregion

    #region GetRegionsXML...
    /// <summary>
    /// Groups trees into regions for the Regions element. Elevations come from the target and other
    /// surfaces (not corridor surfaces), and each tree's Z may be raised to the ground before it is
    /// grouped.
    /// </summary>
    private bool GetRegionsXML(ref XmlTextWriter cXmlWriter)
    {
      double dblElevation;
      Hashtable cHashTrees = new Hashtable();
      // Load regions from database...
      List<RensavikRegion> cRegionsList;
      this.Database.LoadRegionsFromDb(out cRegionsList);
      // Load trees...
      List<RensavikTree> cTreesList;
      this.Database.LoadTreesFromDb(out cTreesList);
      // Create an auxiliar collection with all trees...
      ArrayList cTreesIdsList;
      // Create a collection with a list of points to calculate the elevations
      // from the target surface and other surfaces also select by the user...
      double[] adblElevation;
      // The points are built in tree order, so adblElevation[i] belongs to cTreesList[i].
      List<Point3d> cPointsList3d = RensavikPromptMng.ConvertTreesInPoints3d(cTreesList);
      RensavikPromptMng.FindElevationsFromSurfaces(this.Database.TargetSurface, this.Database.OtherSurfaces, cPointsList3d,
              out adblElevation);

      for (int i = 0; i < cTreesList.Count; i++)
      {
        RensavikTree cTree = cTreesList[i];
        dblElevation = adblElevation[i];
        // The tree without elevation but its elevation it is marked to invisible, hasn't more validation...
        if (dblElevation <= RensavikCommon.MinElevation && cTree.Z == 0)
          continue;
        // The tree without elevation, we inform to the underlying surfaces and check if the elevation occurs...
        else if (dblElevation <= RensavikCommon.MinElevation && cTree.Z != 0)
        {
          // Trees with no surface below but a non-zero stored Z keep that Z and are grouped under
          // REGIONFREE1, without any region test.
          if (!cHashTrees.ContainsKey("REGIONFREE1"))
          {
            cTreesIdsList = new ArrayList();
            cHashTrees.Add("REGIONFREE1", cTreesIdsList);
          }
          else
            cTreesIdsList = (ArrayList)cHashTrees["REGIONFREE1"];
          // The tree object itself is stored in the list, so later Z changes are the ones written
          // out.
          cTreesIdsList.Add(cTree);
          continue;
        }
        // Noraml case, with the elevations corrected...
        if (dblElevation > cTree.Z)
        {
          // Syncronice the elevation of underlying surface...
          cTree.Z = dblElevation;
        }
        // To avoid the trees are not buried to much...
        if (cTree.Z >= -9000)
        {
          // Trees with Z below -9000 get no region and are not written.
          bool bRegionCalculate = false;
          // Iterate all the regions...
          foreach (RensavikRegion cRegion in cRegionsList)
          {
            DBObject acDBObj;
            RensavikPromptMng.GetEntityById(cRegion.GetEntityId(), out acDBObj);
            Polyline acPoly = acDBObj as Polyline;
            if (acPoly == null)
              continue;
            // The region polygon is rebuilt from its polyline for each tree, and regions whose
            // entity is not a Polyline are skipped.
            RensavikPolygon polyRegion = new RensavikPolygon();
            polyRegion.CreateFromPoly(acPoly);
            // Z is zeroed so that the inside test is done in plan only.
            Point3d ptPlano = new Point3d(cTree.X, cTree.Y, 0);
            // No break follows a hit, so a tree inside overlapping regions is added to every one
            // of them.
            if (polyRegion.PointIn(ptPlano))
            {
              if (!cHashTrees.ContainsKey(cRegion.Name))
              {
                cTreesIdsList = new ArrayList();
                cHashTrees.Add(cRegion.Name, cTreesIdsList);
              }
              else
                cTreesIdsList = (ArrayList)cHashTrees[cRegion.Name];
              cTreesIdsList.Add(cTree);
              bRegionCalculate = true;

            }

          }  // End of foreach...
          // If the tree is out of the defined regions it will be stored and then added to the first region...
          if (!bRegionCalculate)
          {
            // Trees outside every region are collected under the key REGIONFREE2, which is written
            // out as its own Region element.
            if (!cHashTrees.ContainsKey("REGIONFREE2"))
            {
              cTreesIdsList = new ArrayList();
              cHashTrees.Add("REGIONFREE2", cTreesIdsList);
            }
            else
              cTreesIdsList = (ArrayList)cHashTrees["REGIONFREE2"];
            cTreesIdsList.Add(cTree);
          }
        }
      }
      // Now take the trees of the respective regions and insert into the xml file...
      RensavikBlocksMng cBlocksMng = new RensavikBlocksMng();
      cXmlWriter.WriteStartElement("Regions");
      // Hashtable key order is not defined, so Region elements may appear in any order, not in the
      // order of the stored region list.
      foreach (string csRegionName in cHashTrees.Keys)
      {
        cXmlWriter.WriteStartElement("Region");
        cXmlWriter.WriteAttributeString("Name", csRegionName);
        cXmlWriter.WriteStartElement("Trees");
        cTreesIdsList = (ArrayList)cHashTrees[csRegionName];
        foreach (RensavikTree cTree in cTreesIdsList)
        {
          // Trees whose model file is missing, or whose copy fails, are left out of the XML, and
          // their drawing block keeps its old elevation.
          bool bRes = this.CopyTreeFilesToTemp(cTree);
          if (bRes == true)
          {
            // Update the elevation of the tree in the drawing...
            cBlocksMng.SetBlockElevation(cTree.BlockId, cTree.Z);
            cXmlWriter.WriteStartElement("Tree");
            // The name is a relative path made of TreesFolderName, the tree's folder and its file
            // name, matching the layout CopyTreeFilesToTemp creates in the temp folder.
            string csName = RensavikCommon.TreesFolderName + "\\" + cTree.FolderName + "\\" + cTree.FileName;
            cXmlWriter.WriteAttributeString("Name", csName);
            // Scale and Rotation are written as empty strings for every tree.
            cXmlWriter.WriteAttributeString("Scale", "");
            cXmlWriter.WriteAttributeString("Rotation", "");
            cXmlWriter.WriteAttributeString("X", cTree.X.ToString(RensavikCommon.CultureInfoEN));
            cXmlWriter.WriteAttributeString("Y", cTree.Y.ToString(RensavikCommon.CultureInfoEN));
            cXmlWriter.WriteAttributeString("Z", cTree.Z.ToString(RensavikCommon.CultureInfoEN));
            cXmlWriter.WriteEndElement();
          }
        }
        cXmlWriter.WriteEndElement();
        cXmlWriter.WriteEndElement();
      }
      cXmlWriter.WriteEndElement();
      return true;
    }   // End of GetRegionsXML.
    #endregion
    #region CopyShadersDirectory...
    /// <summary>
    /// Copies each file from the Shaders folder beside the tree library into the temp trees folder,
    /// skipping files already there. Any error is ignored.
    /// </summary>
    private void CopyShadersDirectory()
    {
      // Copied only the shaders of the basic trees, not influenced by the wind...
      // The created trees are copied in the method CopyTreeFilesToTemp, it is called 
      // from the method GetRegionsXML...
      try
      {
        string csShadersPathName = RensavikCommon.TreesFolderPath + "\\" + "Shaders";
        if (Directory.Exists(csShadersPathName))
        {
          string csTempTreesShadersFolderPath = RensavikCommon.TreesTempFolderPath + "\\" + "Shaders";
          if (!Directory.Exists(csTempTreesShadersFolderPath))
            Directory.CreateDirectory(csTempTreesShadersFolderPath);
          // Process all the underlying folders and copy the tree files...
          string[] aFiles = Directory.GetFiles(csShadersPathName, "*.*");
          foreach (string csFileName in aFiles)
          {
            string csFileNameOnly = System.IO.Path.GetFileName(csFileName);
            // Copy only files that dont exist into the temp folder...
            if (!System.IO.File.Exists(csTempTreesShadersFolderPath + "\\" + csFileNameOnly))
              System.IO.File.Copy(csFileName, csTempTreesShadersFolderPath + "\\" + csFileNameOnly);
          }
        }
      }
      catch
      { }
    }   // End of CopyShadersDirectory.
    #endregion
    #region GetBlocksXML...
    /// <summary>
    /// Groups stored block instances by model, lifting each onto the ground where needed, and
    /// writes one Block element per model with its BlockInstance children. It also copies each
    /// model's folder into the temp blocks folder.
    /// </summary>
    private void GetBlocksXML(ref XmlTextWriter cXmlWriter)
    {
      RensavikBlocksMng cBlocksMng = new RensavikBlocksMng();
      List<RensavikBlock> cBlocksList;
      this.Database.LoadBlocksFromDb(out cBlocksList);
      cXmlWriter.WriteStartElement("Blocks");
      double[] adblElevation;
      List<Point3d> cPointsList = new List<Point3d>();
      foreach (RensavikBlock cBlock in cBlocksList)
      {
        Point3d ptPos = new Point3d(cBlock.X, cBlock.Y, cBlock.Z);
        cPointsList.Add(ptPos);
      }
      // This overload also samples corridor surfaces, unlike the tree elevation lookup in
      // GetRegionsXML.
      RensavikPromptMng.FindElevationsFromSurfaces(this.Database.TargetSurface, this.Database.OtherSurfaces,
        this.Database.CorridorSurfaces, cPointsList, out adblElevation);

      Hashtable cHashTrees = new Hashtable();
      // A block with no ground below and Z equal to 0 is skipped. Otherwise a ground elevation
      // above the block's Z moves the block up; a lower ground leaves Z as stored.
      for (int i = 0; i < cBlocksList.Count; i++)
      {
        RensavikBlock cBlock = cBlocksList[i];
        double dblElevation = adblElevation[i];
        // The tree without elevation but its elevation it is marked to invisible, hasn't more validation...
        if (dblElevation <= RensavikCommon.MinElevation && cBlock.Z == 0)
          continue;
        // Noraml case, with the elevations corrected...
        if (dblElevation > RensavikCommon.MinElevation && dblElevation > cBlock.Z)
        {
          // Syncronice the elevation of underlying surface...
          bool bRes = cBlocksMng.ProjectBlock(cBlock.ObjectId, "BLOCKGENERALZ", dblElevation);
          // If the block cannot be moved in the drawing, the instance is dropped from the scene
          // rather than written at a Z the drawing does not match.
          if (bRes == false)
            continue;
          cBlock.Z = dblElevation;
        }
        // The key is Folder\Name.1; for example folder Cars and name Van give "Cars\Van.1", and
        // the model Path becomes BlocksFolderName\Cars\Van.1.3ds.
        string csBlockName = cBlock.Folder + "\\" + cBlock.Name + ".1";
        if (cHashTrees.Contains(csBlockName))
        {
          ArrayList aBlocks = (ArrayList)cHashTrees[csBlockName];
          aBlocks.Add(cBlock);
        }
        else
        {
          ArrayList aBlocks = new ArrayList();
          aBlocks.Add(cBlock);
          cHashTrees.Add(csBlockName, aBlocks);
        }
      }
      // Create the Block section line by line...
      foreach (string csBlockPath in cHashTrees.Keys)
      {
        // Create the block...
        cXmlWriter.WriteStartElement("Block");
        // Add the name...
        cXmlWriter.WriteAttributeString("Name", csBlockPath);
        // Insert the file of the block...
        ArrayList aBlocks = (ArrayList)cHashTrees[csBlockPath];
        if (aBlocks.Count == 0)
          continue;
        RensavikBlock aInfo = aBlocks[0] as RensavikBlock;
        string csBlock = RensavikCommon.BlocksFolderName + "\\" + csBlockPath + ".3ds";
        cXmlWriter.WriteAttributeString("Path", csBlock);
        // Create the folder of the block...
        try
        {
          string csTempBlocksFolderPath = RensavikCommon.BlocksTempFolderPath + "\\" + aInfo.Folder;
          // The source folder is copied in full only when its temp folder does not exist yet. An
          // existing temp folder is left as is.
          if (!Directory.Exists(csTempBlocksFolderPath))
          {
            Directory.CreateDirectory(csTempBlocksFolderPath);
            string[] aFiles = Directory.GetFiles(RensavikCommon.BlocksFolderPath + "\\" + aInfo.Folder);
            foreach (string csFileName in aFiles)
            {
              string csFileNameOnly = System.IO.Path.GetFileName(csFileName);
              System.IO.File.Copy(csFileName, csTempBlocksFolderPath + "\\" + csFileNameOnly);
            }
          }
        }
        catch (System.Exception ex)
        {
          // Copy errors are only written to the command line; the Block element and its instances
          // are still written.
          Editor ed = this.ActiveEditor;
          ed.WriteMessage(("Unexpected Error: " + ex.ToString()));
        }
        // Insert the instances...
        foreach (RensavikBlock cBlock in aBlocks)
        {
          cXmlWriter.WriteStartElement("BlockInstance");
          // All numbers use the fixed culture, so a scale of 1.5 is always written as "1.5".
          cXmlWriter.WriteAttributeString("Scale", cBlock.Scale.ToString(RensavikCommon.CultureInfoEN));
          cXmlWriter.WriteAttributeString("Rotation", cBlock.Rotation.ToString(RensavikCommon.CultureInfoEN));
          cXmlWriter.WriteAttributeString("RotationX", cBlock.Rotation3DX.ToString(RensavikCommon.CultureInfoEN));
          cXmlWriter.WriteAttributeString("RotationY", cBlock.Rotation3DY.ToString(RensavikCommon.CultureInfoEN));
          cXmlWriter.WriteAttributeString("Offset", cBlock.Offset.ToString(RensavikCommon.CultureInfoEN));
          cXmlWriter.WriteAttributeString("X", cBlock.X.ToString(RensavikCommon.CultureInfoEN));
          cXmlWriter.WriteAttributeString("Y", cBlock.Y.ToString(RensavikCommon.CultureInfoEN));
          cXmlWriter.WriteAttributeString("Z", cBlock.Z.ToString(RensavikCommon.CultureInfoEN));
          cXmlWriter.WriteEndElement();
        }
        cXmlWriter.WriteEndElement();
      }
      cXmlWriter.WriteEndElement();
    }   // End of GetBlocksXML.
    #endregion

    #region AddPointsToSyrface...
    /// <summary>
    /// Only TIN surfaces take points. Other surface types return without writing the file.
    /// </summary>
    private void AddPointsToSyrface(AeccSurface cSurfaceTarget, ArrayList cPointsList)
    {
      if (!(cSurfaceTarget is AeccTinSurface))
        return;
      // Create the auxiliar file with the points...
      StreamWriter cStreamWriter = new StreamWriter(RensavikCommon.ExecutingAssemblyFolderPath + "Temp.txt");
      // Writes one line per point as "index x y z " with the index starting at 1; for example the
      // first point {100.5, 200, 12.3} becomes "1 100.5 200 12.3 ".
      for (int i = 1; i <= cPointsList.Count; i++)
      {
        double[] aDbl = (double[])cPointsList[i - 1];
        // en-GB formatting gives a dot decimal separator whatever the user's locale.
        cStreamWriter.WriteLine(i + " " + aDbl[0].ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-GB")) + " " +
          aDbl[1].ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-GB")) + " " + aDbl[2].ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-GB")) + " ");
      }
      cStreamWriter.Flush();
      // The file is closed before it is handed to the surface, which reads it as a point file in
      // SurfaceFileFormat.
      cStreamWriter.Close();
      string SurfaceFileFormatSurfUp = RensavikCommon.SurfaceFileFormat;
      ((AeccTinSurface)cSurfaceTarget).PointFiles.Add(RensavikCommon.ExecutingAssemblyFolderPath + "Temp.txt", SurfaceFileFormatSurfUp, false, false, false);
    }   // End of AddPointsToSyrface.
    #endregion

    #region CopyTreeFilesToTemp...
    /// <summary>
    /// Returns false when the tree's model file is missing from the library or any file operation
    /// throws; GetRegionsXML then omits that tree.
    /// </summary>
    private bool CopyTreeFilesToTemp(RensavikTree cTree)
    {
      try
      {
        string csTempTreesFolderPath = RensavikCommon.TreesTempFolderPath + "\\" + cTree.FolderName;
        string csTreesFolderPath = RensavikCommon.TreesFolderPath + "\\" + cTree.FolderName;

        string csTreePathName = csTreesFolderPath + "\\" + cTree.FileName;
        string csTempTreePathName = csTempTreesFolderPath + "\\" + cTree.FileName;

        if (!System.IO.File.Exists(csTreePathName))
          return false;

        // If the temp copy of the model already exists, nothing is copied and true is returned.
        // The .ini and .dds files are therefore copied only together with the first copy of a
        // model.
        if (!System.IO.File.Exists(csTempTreePathName))
        {
          if (!Directory.Exists(csTempTreesFolderPath))
            Directory.CreateDirectory(csTempTreesFolderPath);
          System.IO.File.Copy(csTreePathName, csTempTreePathName);
          // Copy the INI file...
          string[] aFiles = Directory.GetFiles(csTreesFolderPath, "*.ini");
          // Existing files are kept, so a folder shared by several tree models gets its .ini and
          // .dds files once.
          foreach (string csFileName in aFiles)
          {
            string csFileNameOnly = System.IO.Path.GetFileName(csFileName);
            // Copy only files that dont exist into the temp folder...
            if (!System.IO.File.Exists(csTempTreesFolderPath + "\\" + csFileNameOnly))
              System.IO.File.Copy(csFileName, csTempTreesFolderPath + "\\" + csFileNameOnly);
          }
          // Copy all the DDS images that were found in the mesh folder...
          aFiles = Directory.GetFiles(csTreesFolderPath, "*.dds");
          foreach (string csFileName in aFiles)
          {
            string csFileNameOnly = System.IO.Path.GetFileName(csFileName);
            // Copy only files that dont exist into the temp folder...
            if (!System.IO.File.Exists(csTempTreesFolderPath + "\\" + csFileNameOnly))
              System.IO.File.Copy(csFileName, csTempTreesFolderPath + "\\" + csFileNameOnly);
          }
        }
        return true;
      }
      catch
      {
        return false;
      }
    }   // End of CopyTreeFilesToTemp.
    #endregion

    public void Dispose()
    {
    }
    #endregion

    #region Event managing...
    /// <summary>
    /// C# events can only be raised inside the declaring class, so other code raises
    /// exportStepEvent through this method; nothing happens when no handler is attached.
    /// </summary>
    public void StepEvent(string cText, bool bStep)
    {
      if (this.exportStepEvent != null)
        this.exportStepEvent(this, cText, bStep);
    }
    /// <summary>
    /// Raises formSurfacesClosedEvent for other code, passing obj through unchanged; no handler
    /// means no call.
    /// </summary>
    public void FormSurfacesClosedEvent(object obj)
    {
      if (this.formSurfacesClosedEvent != null)
        this.formSurfacesClosedEvent(obj);
    }
    /// <summary>
    /// Raises documentDestroyedEvent for other code with the given object; it does not set
    /// DocumentDestroyed itself.
    /// </summary>
    public void DocumentDestroyedEvent(object obj)
    {
      if (this.documentDestroyedEvent!= null)
        this.documentDestroyedEvent(obj);
    }
    #endregion

    #region Error handler...
    // Method utilities for update the m_csErrMsg...
    public void ResetErrorStatus()
    { this.m_csErrMsg = ""; }
    // The Get method doesnt modify...
    public string GetErrorMsg()
    { return this.m_csErrMsg; }
    #endregion
  }   // End of RensavikLandDocument class.
  #endregion
}
