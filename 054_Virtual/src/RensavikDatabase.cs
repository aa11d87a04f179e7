/*
 * Stores settings as "KEY|value" strings in AutoCAD extended entity data and reads them back to
 * rebuild scene objects such as the sky, surfaces, cameras, regions, buildings, paths, stripes,
 * trees and blocks. SetXData registers the application name when needed, then appends or replaces
 * one key. GetXData finds the application header and returns a key's value. Every loader is a
 * series of GetXData calls over layers, polylines, raster images or block references, and each
 * call takes its own document lock and transaction. GetSurfaces fills m_cSurfaces, which the
 * target and other-surface loaders scan, so LoadSurfacesFromDb runs it first.
 */
namespace Virtual
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using Autodesk.AutoCAD.ApplicationServices;
  using Autodesk.AutoCAD.Colors;
  using Autodesk.AutoCAD.DatabaseServices;
  using Autodesk.AutoCAD.EditorInput;
  using Autodesk.AutoCAD.Geometry;

  /// <summary>
  /// Keeps the loaded target, other and corridor surfaces between calls. The Load methods replace
  /// these lists as a whole through their out parameters rather than adding to them.
  /// </summary>
  public class RensavikDatabase
  {
    /// <summary>
    /// Starts as an empty surface. LoadSurfaceTargetFromDb overwrites it through its out parameter
    /// even on a miss, with a fresh empty surface, so after a load it is not null.
    /// </summary>
    private RensavikSurface m_cTargetSurface = new RensavikSurface();
    /// <summary>
    /// Replaced by the list LoadOtherSurfacesFromDb builds, whenever it is passed as that method's
    /// out argument.
    /// </summary>
    private List<RensavikSurface> m_cOtherSurfaces = new List<RensavikSurface>();
    /// <summary>
    /// Replaced by whichever corridor loader LoadSelectedSurfacesFromDb or LoadSurfacesFromDb
    /// calls.
    /// </summary>
    private List<RensavikCorridorSurface> m_cCorrSurfaces = new List<RensavikCorridorSurface>();

    /// <summary>
    /// Set to true once a target surface is loaded or picked. LoadSelectedSurfacesFromDb sets it to
    /// false when it finds none, while LoadSurfacesFromDb leaves it unchanged on failure.
    /// </summary>
    public bool IsTargetSurfaceDefine;

    /// <summary>
    /// Never returns null. When the field is null, each call hands back a new, unattached
    /// RensavikSurface, so changes made to that instance are not kept.
    /// </summary>
    public RensavikSurface TargetSurface
    {
      get
      {
        if (m_cTargetSurface == null)
        {
          return new RensavikSurface();
        }

        return m_cTargetSurface;
      }
    }

    /// <summary>
    /// Returns the stored list itself, so a caller that adds to it or removes from it changes this
    /// object's state. Only a null field yields a detached empty list.
    /// </summary>
    public List<RensavikSurface> OtherSurfaces
    {
      get
      {
        if (m_cOtherSurfaces == null)
        {
          return new List<RensavikSurface>();
        }

        return m_cOtherSurfaces;
      }
    }

    /// <summary>
    /// Unlike the two properties above, this hands back the field as it is, with no null check.
    /// </summary>
    public List<RensavikCorridorSurface> CorridorSurfaces
    {
      get
      {
        return m_cCorrSurfaces;
      }
    }

    /// <summary>
    /// Candidate surfaces found in the drawing. The field is null until GetSurfaces runs, and each
    /// run rebuilds it from scratch.
    /// </summary>
    private List<RensavikSurface> m_cSurfaces;

    /// <summary>
    /// Returns the field directly, so it is null before the first GetSurfaces call.
    /// </summary>
    public List<RensavikSurface> Surfaces
    {
      get
      {
        return m_cSurfaces;
      }
    }

    /// <summary>
    /// Asks for a point and draws a circle of radius 5 there in model space. In the same
    /// transaction it registers the application record "MyApp" and attaches a 1001 header and one
    /// 1000 string to the circle.
    /// </summary>
    public void SETXDATAIT()
    {
      if (Program.LandDocument.DocumentDestroyed)
      {
        return;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Editor cEditor = Program.LandDocument.ActiveEditor;

        PromptPointOptions oPPRes1 = new PromptPointOptions("\nEnter circle Center Point:");
        PromptPointResult oCenterPt = cEditor.GetPoint(oPPRes1);

        // Get the current database
        Database acCurDb = Program.LandDocument.ActiveDatabase;
        ObjectId acBlkTblId = acCurDb.BlockTableId;
        // Any exception inside the transaction is swallowed by the catch below. The transaction is
        // then disposed without Commit, so neither the circle nor the application record is kept.
        try
        {
          using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
          {
            // Open the Block table for read
            BlockTable acBlkTbl;
            acBlkTbl = (BlockTable)acTrans.GetObject(acBlkTblId, OpenMode.ForRead);

            //Open the ModelSpace as write
            ObjectId BlkTblRec;
            // The circle always goes to model space, whatever space is current.
            BlkTblRec = acBlkTbl[BlockTableRecord.ModelSpace];
            BlockTableRecord acBlkTblRec;
            acBlkTblRec = (BlockTableRecord)acTrans.GetObject(BlkTblRec, OpenMode.ForWrite);

            // Create and append a new circle
            Circle cCircle = new Circle();
            cCircle.Center = oCenterPt.Value;
            cCircle.Radius = 5;
            acBlkTblRec.AppendEntity(cCircle);
            // Hands the new circle to the transaction so that it is closed and kept on Commit.
            acTrans.AddNewlyCreatedDBObject(cCircle, true);

            // Add the new application to the Regapp Table
            RegAppTable regAppTable;
            regAppTable = (RegAppTable)acTrans.GetObject(acCurDb.RegAppTableId, OpenMode.ForWrite, false);
            RegAppTableRecord rat;
            rat = new RegAppTableRecord();
            rat.Name = "MyApp";
            regAppTable.Add(rat);
            acTrans.AddNewlyCreatedDBObject(rat, true);

            // The xdata is set after the application record is added, because a 1001 entry needs
            // its application name already registered in the drawing.
            cCircle.XData = new ResultBuffer(new TypedValue(1001, "MYAPP"), new TypedValue(1000, "MYSTRING1"));

            acTrans.Commit();
          }
        }

        catch (Exception)
        {
          return;
        }

      }
    }

    /// <summary>
    /// Scans the whole buffer and returns true on the first 1001 entry whose text equals csApp. The
    /// comparison is ordinal and case sensitive, so "virtual" does not match "VIRTUAL".
    /// </summary>
    private bool RB_ExistApp(ResultBuffer rb, string csApp)
    {
      IEnumerator enumXDataList = rb.GetEnumerator();
      while (enumXDataList.MoveNext())
      {
        TypedValue typeVal = (TypedValue)enumXDataList.Current;
        string csTypeCode, csValue;
        // TypeCode is a short, so ToString yields its decimal text, and the test below compares
        // that text with "1001".
        csTypeCode = typeVal.TypeCode.ToString();
        csValue = typeVal.Value.ToString();
        if (csTypeCode == "1001")
        {
          if (csValue == csApp)
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Finds the first 1000 entry whose text before the first '|' equals csKey, in any application
    /// block of the buffer. It returns the text between the first and second '|'. For
    /// "SKYWINDS|12.5" and key SKYWINDS the value is "12.5". For "A|b|c" and key A the value is
    /// "b", because Split gives ["A","b","c"].
    /// </summary>
    private bool RB_ExistData(ResultBuffer rb, string csKey, out string csValue)
    {
      string csTmp;
      IEnumerator enumXDataList = rb.GetEnumerator();
      while (enumXDataList.MoveNext())
      {
        TypedValue typeVal = (TypedValue)enumXDataList.Current;
        string csTypeCode, csKeyAux;
        csTypeCode = typeVal.TypeCode.ToString();
        csKeyAux = typeVal.Value.ToString();
        // Every entry is split before its type code is checked, including 1001 headers. A header
        // with no '|' simply yields its whole text here.
        csTmp = csKeyAux.Split('|')[0];
        if (csTypeCode == "1000")
        {
          if (csTmp == csKey)
          {
            csValue = csKeyAux.Split('|')[1];
            return true;
          }
        }
      }

      // On a miss csValue is empty and the result is false. A stored "KEY|" also gives an empty
      // value, but returns true.
      csValue = "";
      return false;
    }

    /// <summary>
    /// Returns the value part of the first "KEY|value" 1000 entry in the buffer, whatever its key.
    /// For example, with "CAMERA|Cam1" first, this gives "Cam1".
    /// </summary>
    private bool RB_ExistData(ResultBuffer rb, out string csValue)
    {
      string csTmp;
      IEnumerator enumXDataList = rb.GetEnumerator();
      while (enumXDataList.MoveNext())
      {
        TypedValue typeVal = (TypedValue)enumXDataList.Current;
        string csTypeCode, csKeyAux;
        csTypeCode = typeVal.TypeCode.ToString();
        csKeyAux = typeVal.Value.ToString();
        csTmp = csKeyAux.Split('|')[0];
        // An entry with no '|' has no value part and is skipped.
        if (csTypeCode == "1000" && csKeyAux.IndexOf('|') >= 0)
        {
          csValue = csKeyAux.Split('|')[1];
          return true;
        }
      }

      csValue = "";
      return false;
    }

    /// <summary>
    /// Appends "csKey|csValue" at the end of the buffer without looking for an existing key. For
    /// that reason SetXData calls RB_ExistData first, so that the same key does not get a second
    /// entry. The method always returns true.
    /// </summary>
    private bool RB_AddData(ResultBuffer rb, string csKey, string csValue)
    {
      rb.Add(new TypedValue(1000, csKey + "|" + csValue));
      return true;
    }

    /// <summary>
    /// Replaces the first 1000 entry whose key equals csKey and writes the rebuilt buffer back to
    /// cEntity. The replaced entry keeps its place in the list. For example, [1001 APP, 1000 A|1,
    /// 1000 B|2] with key A becomes [1001 APP, 1000 A|new, 1000 B|2]. Returns false, and leaves the
    /// entity untouched, when the key is not found.
    /// </summary>
    private bool RB_ReplaceData(DBObject cEntity, ResultBuffer rb, string csKey, string csValue)
    {
      string csTmp;
      ArrayList aList = new ArrayList();
      // Works on a copy of the entries so the list can be changed before it is rebuilt.
      aList.AddRange(rb.AsArray());
      int iMax = aList.Count;
      for (int i = 0; i < iMax; i++)
      {
        TypedValue typeVal = (TypedValue)aList[i];
        string csTypeCode, csKeyAux;
        csTypeCode = typeVal.TypeCode.ToString();
        csKeyAux = typeVal.Value.ToString();
        csTmp = csKeyAux.Split('|')[0];
        if (csTypeCode == "1000")
        {
          if (csTmp == csKey)
          {
            // Replacing in place keeps the count equal to iMax, so the rebuild loop below
            // copies every entry.
            aList[i] = new TypedValue(1000, csKey + "|" + csValue);
            // The buffer passed in is disposed and replaced by a new one. The caller's variable
            // still points at the disposed buffer, so callers do not read it afterwards, and
            // SetXData does not.
            rb.Dispose();
            rb = new ResultBuffer();
            // Reusing i here does no harm, because the method returns right after this loop
            // instead of going back to the outer one.
            for (i = 0; i < iMax; i++)
            {
              typeVal = (TypedValue)aList[i];
              rb.Add(typeVal);
            }
            cEntity.XData = rb;
            return true;
          }
        }
      }


      return false;
    }

    /// <summary>
    /// Writes one "csKey|csData" pair for application csApp onto the object, registering csApp
    /// first when the drawing lacks it. Returns false when the document is gone, when the id is
    /// invalid or erased, or when anything throws. In the last case the error is shown in a message
    /// box and on the command line, and nothing is committed. For an object with no xdata,
    /// SetXData(id, "VIRTUAL", "CAMERA", "Cam1") leaves [1001 VIRTUAL, 1000 CAMERA|Cam1].
    /// </summary>
    public bool SetXData(ObjectId cObj, string csApp, string csKey, string csData)
    {
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      // An invalid or erased id returns false before any lock or transaction is taken.
      if (cObj.IsValid == false || cObj.IsErased == true)
      {
        return false;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            // The object is opened for write up front so that XData can be assigned to it below,
            // including inside RB_ReplaceData.
            DBObject obj = tr.GetObject(cObj, OpenMode.ForWrite);
            // Add the new application to the Regapp Table
            RegAppTable regAppTable = (RegAppTable)tr.GetObject(database.RegAppTableId, OpenMode.ForWrite, false);
            // The record is added only when it is missing, so repeated calls with the same
            // application do not add it twice.
            if (regAppTable.Has(csApp) == false)
            {
              RegAppTableRecord rat = new RegAppTableRecord();
              rat.Name = csApp;
              regAppTable.Add(rat);
              tr.AddNewlyCreatedDBObject(rat, true);
            }

            // An object without xdata gets a fresh buffer holding the header and the single pair.
            if (obj.XData == null)
            {
              ResultBuffer rb = new ResultBuffer(new TypedValue(1001, csApp),
                                                 new TypedValue(1000, csKey + "|" + csData));
              obj.XData = rb;
            }
            else
            {
              // When the object's whole xdata prints exactly as this text, a new buffer with only
              // csApp's header and the pair is assigned, instead of appending to the existing
              // content.
              if (obj.XData.ToString().Equals("((1001,AcAecLayerStandard)(1000,)(1000,))"))
              {
                ResultBuffer rbAux = new ResultBuffer(new TypedValue(1001, csApp),
                                                 new TypedValue(1000, csKey + "|" + csData));
                obj.XData = rbAux;
              }
              else
              {
                string csValue;
                ResultBuffer rb = obj.XData;
                // An existing key is replaced in place; otherwise the new pair is appended to the
                // end of the current buffer. Appended pairs sit after whatever application block
                // comes last, not necessarily after csApp's header; that header is added first
                // when the object has none.
                if (RB_ExistData(rb, csKey, out csValue) == false)
                {
                  if (RB_ExistApp(rb, csApp) == false)
                  {
                    rb.Add(new TypedValue(1001, csApp));
                  }
                  RB_AddData(rb, csKey, csData);
                  obj.XData = rb;
                }
                else
                {
                  // RB_ReplaceData matches the same first 1000 entry with this key that
                  // RB_ExistData has just found, in whichever application block it sits. Its
                  // result is therefore not needed here.
                  RB_ReplaceData(obj, rb, csKey, csData);
                }
              }
            }

            // Only a successful commit keeps the change. An exception skips this line, and the
            // disposed transaction discards the write along with any new application record.
            tr.Commit();
          }

          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }

        return true;
      }
    }

    /// <summary>
    /// Looks for a 1001 header equal to csApp. Once it finds one, it returns through RB_ExistData
    /// the value of the first entry with csKey anywhere in the buffer, not only inside csApp's
    /// block. Returns false when the document is gone, the id is invalid or erased, there is no
    /// such header, the key is missing, or an exception occurs. The exception case is also shown in
    /// a message box.
    /// </summary>
    public bool GetXData(ObjectId cObj, string csApp, string csKey, out string csData)
    {
      // csData starts empty, so every early false return hands back an empty string.
      csData = "";
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      if (cObj.IsValid == false || cObj.IsErased == true)
      {
        return false;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            DBObject acObj = tr.GetObject(cObj, OpenMode.ForRead);
            ResultBuffer rb = acObj.XData;
            string csTypeCode;
            if (rb != null)
            {
              foreach (TypedValue typeVal in rb)
              {
                csTypeCode = typeVal.TypeCode.ToString();
                // csData also serves as scratch space for each entry's text. So a false result
                // after a full scan that finds no csApp header leaves it holding the last entry's
                // text, not an empty string.
                csData = typeVal.Value.ToString();
                if (csTypeCode == "1001")
                {
                  if (csData == csApp)
                  {
                    if (RB_ExistData(rb, csKey, out csData) == true)
                    {
                      // Returning here disposes the transaction without Commit. It was only read
                      // from, so nothing is lost.
                      return true;
                    }
                    else
                    {
                      return false;
                    }
                  }
                }
              }
            }

            // Reached when the object has no xdata or no csApp header.
            tr.Commit();
            return false;
          }

          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Like the keyed GetXData, but returns the value of the first "KEY|value" entry of any key
    /// in the block of the 1001 header equal to csApp.
    /// </summary>
    public bool GetXData(ObjectId cObj, string csApp, out string csData)
    {
      csData = "";
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      if (cObj.IsValid == false || cObj.IsErased == true)
      {
        return false;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            DBObject acObj = tr.GetObject(cObj, OpenMode.ForRead);
            ResultBuffer rb = acObj.XData;
            string csTypeCode;
            if (rb != null)
            {
              foreach (TypedValue typeVal in rb)
              {
                csTypeCode = typeVal.TypeCode.ToString();
                csData = typeVal.Value.ToString();
                if (csTypeCode == "1001")
                {
                  if (csData == csApp)
                  {
                    // GetXDataForApplication returns only csApp's block. Unlike the keyed
                    // overload, this search cannot pick up an entry from another application's
                    // block.
                    if (RB_ExistData(acObj.GetXDataForApplication(csApp), out csData) == true)
                    {
                      return true;
                    }
                    else
                    {
                      return false;
                    }
                  }
                }
              }
            }

            tr.Commit();
            return false;
          }

          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Rebuilds the sky settings from the xdata on the sky anonymous block. Returns true with a
    /// default RensavikSky when the block does not exist. A key that is missing leaves that field at its
    /// default.
    /// </summary>
    public bool LoadSkyFromDb(out RensavikSky cSky)
    {
      // cSky is null only on this destroyed-document path.
      cSky = null;
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        try
        {
          // cSky is assigned before any read. If an exception occurs later, the caller still gets
          // a partly filled sky along with false.
          cSky = new RensavikSky();
          ObjectId idSky;
          // Every sky setting is read from this one block reference. Its name comes from
          // RensavikCommon.SkyBlockName.
          if (RensavikPromptMng.GetAnonymousBlock(RensavikCommon.SkyBlockName, out idSky) == true)
          {
            // Each key below is optional and is parsed on its own. Enum keys are cast from
            // Convert.ToInt32 with no range check, so a number with no named member still becomes
            // an enum value. Decimal keys use Convert.ToDecimal with the current culture; under a
            // culture with ',' as the decimal mark, "2.5" reads as 25. The three Enabled keys keep
            // their raw text. Any text that fails to parse throws and ends the whole load.
            string csValue;

            // Cumulus type
            if (GetXData(idSky, "VIRTUAL", "SKYCUMULUST", out csValue) == true)
              cSky.CumulusType = (RensavikCloudCumulusTypes)Convert.ToInt32(csValue);

            // Cumulus density
            if (GetXData(idSky, "VIRTUAL", "SKYCUMULUSD", out csValue) == true)
              cSky.CumulusDensity = Convert.ToDecimal(csValue);

            // Cumulus altitude
            if (GetXData(idSky, "VIRTUAL", "SKYCUMULUSA", out csValue) == true)
              cSky.CumulusAltitude = Convert.ToDecimal(csValue);

            // Cumulus enabled
            if (GetXData(idSky, "VIRTUAL", "SKYCUMULUSE", out csValue) == true)
              cSky.CumulusEnabled = csValue;

            // Cirrus type
            if (GetXData(idSky, "VIRTUAL", "SKYCIRRUST", out csValue) == true)
              cSky.CirrusType = (RensavikCloudCirrusTypes)Convert.ToInt32(csValue);

            // Cirrus altitude
            if (GetXData(idSky, "VIRTUAL", "SKYCIRRUSA", out csValue) == true)
              cSky.CirrusAltitude = Convert.ToDecimal(csValue);

            // Cirrus enabled
            if (GetXData(idSky, "VIRTUAL", "SKYCIRRUSE", out csValue) == true)
              cSky.CirrusEnabled = csValue;

            // Stratus thickness
            if (GetXData(idSky, "VIRTUAL", "SKYSTRATUST", out csValue) == true)
              cSky.StratusThickness = Convert.ToDecimal(csValue);

            // Stratus density
            if (GetXData(idSky, "VIRTUAL", "SKYSTRATUSD", out csValue) == true)
              cSky.StratusDensity = Convert.ToDecimal(csValue);

            // Stratus altitude
            if (GetXData(idSky, "VIRTUAL", "SKYSTRATUSA", out csValue) == true)
              cSky.StratusAltitude = Convert.ToDecimal(csValue);

            // Stratus enabled
            if (GetXData(idSky, "VIRTUAL", "SKYSTRATUSE", out csValue) == true)
              cSky.StratusEnabled = csValue;

            // Wind speed
            if (GetXData(idSky, "VIRTUAL", "SKYWINDS", out csValue) == true)
              cSky.WindSpeed = Convert.ToDecimal(csValue);

            // Wind direction
            if (GetXData(idSky, "VIRTUAL", "SKYWINDI", out csValue) == true)
              cSky.WindDirection = Convert.ToDecimal(csValue);

            // Precipitation type
            if (GetXData(idSky, "VIRTUAL", "SKYPRECIPITATIONT", out csValue) == true)
              cSky.PrecipitationType = (RensavikPrecipitationTypes)Convert.ToInt32(csValue);

            // Precipitation intensity
            if (GetXData(idSky, "VIRTUAL", "SKYPRECIPITATIONI", out csValue) == true)
              cSky.PrecipitationIntensity = Convert.ToDecimal(csValue);

            // Latitude
            if (GetXData(idSky, "VIRTUAL", "SKYLOCATIONLAT", out csValue) == true)
              cSky.Latitude = Convert.ToDecimal(csValue);

            // Longitude
            if (GetXData(idSky, "VIRTUAL", "SKYLOCATIONLONG", out csValue) == true)
              cSky.Longitude = Convert.ToDecimal(csValue);

            // Year
            if (GetXData(idSky, "VIRTUAL", "SKYDATETIMEDY", out csValue) == true)
              cSky.Year = Convert.ToInt32(csValue);

            // Month
            if (GetXData(idSky, "VIRTUAL", "SKYDATETIMEDM", out csValue) == true)
              cSky.Month = Convert.ToInt32(csValue);

            // Day
            if (GetXData(idSky, "VIRTUAL", "SKYDATETIMEDD", out csValue) == true)
              cSky.Day = Convert.ToInt32(csValue);

            // Hour
            if (GetXData(idSky, "VIRTUAL", "SKYDATETIMETH", out csValue) == true)
              cSky.Hour = Convert.ToInt32(csValue);

            // Minute
            if (GetXData(idSky, "VIRTUAL", "SKYDATETIMETM", out csValue) == true)
              cSky.Minute = Convert.ToInt32(csValue);

            // Second
            if (GetXData(idSky, "VIRTUAL", "SKYDATETIMETS", out csValue) == true)
              cSky.Second = Convert.ToInt32(csValue);

            // Time Type
            if (GetXData(idSky, "VIRTUAL", "SKYDATETIMETYPE", out csValue) == true)
              cSky.TimeZone = (RensavikTimeZoneTypes)Convert.ToInt32(csValue);
          }
          return true;
        }

        catch (Exception e)
        {
          // Any parse or database failure lands here. It is written only to the command line, with
          // no message box.
          Editor ed = Program.LandDocument.ActiveEditor;
          ed.WriteMessage("Unexpected Error: " + e.ToString());
          return false;
        }
      }
    }

    /// <summary>
    /// Lists every layer whose xdata under "VIRTUAL" has a non-empty value for csKey. That value
    /// becomes RensavikLayer.Name, and the layer's own name is not used. Color is filled as "R G B", for
    /// example "254 218 95". Returns false only on an exception; the list may then hold the layers
    /// found up to that point.
    /// </summary>
    public bool GetLayersFromXData(string csKey, out List<RensavikLayer> cLayerArray)
    {
      cLayerArray = new List<RensavikLayer>();
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      string csData;
      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        // Get the current document and database
        Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        Database database = acDoc.Database;

        // Start a transaction
        using (Transaction trans = database.TransactionManager.StartTransaction())
        {
          try
          {
            // Open the Layer table for read
            LayerTable lyrTbl;
            lyrTbl = trans.GetObject(database.LayerTableId, OpenMode.ForRead) as LayerTable;

            LayerTableRecord ltrec;
            RensavikLayer cLyr;
            foreach (ObjectId oLayerId in lyrTbl)
            {
              // Each layer is checked through the GetXData of the instance held in
              // Program.LandDocument.Database. That call opens its own nested transaction for each
              // layer.
              if (Program.LandDocument.Database.GetXData(oLayerId, "VIRTUAL", csKey, out csData) == true)
              {
                // A layer whose VIRTUAL block lacks csKey already fails GetXData. This test also
                // drops layers where the key is stored with an empty value, such as "REGION|".
                if (string.IsNullOrEmpty(csData) == false)
                {
                  ltrec = trans.GetObject(oLayerId, OpenMode.ForRead) as LayerTableRecord;
                  cLyr = new RensavikLayer();
                  cLyr.ObjectId = oLayerId;
                  cLyr.Name = csData;
                  // Red, Green and Blue are the color's byte components, joined with single
                  // spaces.
                  cLyr.Color = ltrec.Color.Red.ToString() + " " + ltrec.Color.Green.ToString() + " " + ltrec.Color.Blue.ToString();
                  cLayerArray.Add(cLyr);
                }
              }
            }

            // Returns true even when no layer carries csKey; the list is then empty.
            return true;
          }
          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }
      }
    }


    /// <summary>
    /// Finds the first surface in m_cSurfaces that carries a non-empty SURFACETARGET value, fills a
    /// new RensavikSurface from its SURFACETARGET* keys, and stores it as the target. Returns false when
    /// none is marked.
    /// </summary>
    public bool LoadSurfaceTargetFromDb(out RensavikSurface cSurfaceTarget)
    {
      cSurfaceTarget = new RensavikSurface();
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      string csData;
      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        // m_cSurfaces is filled by GetSurfaces, and this loop expects that call to have run.
        foreach (RensavikSurface cSur in m_cSurfaces)
        {
          Autodesk.AutoCAD.DatabaseServices.ObjectId oObjId = cSur.GetObjectId();
          try
          {
            // An exception for one surface is written to the command line, and the loop moves on
            // to the next surface.
            if (GetXData(oObjId, "VIRTUAL", "SURFACETARGET", out csData) == true)
            {
              if (string.IsNullOrEmpty(csData) == true)
              {
                continue;
              }

              // The same cSurfaceTarget object is filled on every pass. Fields set for a surface
              // that later throws stay in it when the next marked surface is read.
              cSurfaceTarget.Name = csData;
              cSurfaceTarget.Type = "TargetSurface";
              cSurfaceTarget.SetObjectId(oObjId);
              // The surface type is copied from the candidate, but the name comes from the
              // SURFACETARGET value, not from the surface's own name.
              cSurfaceTarget.SurfaceType = cSur.SurfaceType;

              //Color                            
              if (GetXData(oObjId, "VIRTUAL", "SURFACETARGETCOLOR", out csData) == true)
              {
                cSurfaceTarget.Color = csData;
              }

              //Detail                          
              if (GetXData(oObjId, "VIRTUAL", "SURFACETARGETDETAIL", out csData) == true)
              {
                cSurfaceTarget.Detail = csData;
              }

              //Reference name                           
              if (GetXData(oObjId, "VIRTUAL", "SURFACETARGETREF", out csData) == true)
              {
                cSurfaceTarget.NameRef = csData;
              }

              //Extract polylines          
              if (GetXData(oObjId, "VIRTUAL", "SURFACETARGETEPL", out csData) == true)
              {
                // Convert.ToInt32 throws on non-numeric text. That sends this surface to the catch
                // below before it is stored or returned.
                cSurfaceTarget.ExtractPolylines = Convert.ToInt32(csData);
              }

              //Paste surfaces  
              if (GetXData(oObjId, "VIRTUAL", "SURFACETARGETPS", out csData) == true)
              {
                cSurfaceTarget.PasteSurfaces = Convert.ToInt32(csData);
              }

              //Navigate 3D                          
              if (GetXData(oObjId, "VIRTUAL", "SURFACETARGETN3D", out csData) == true)
              {
                cSurfaceTarget.Navigate3D = Convert.ToInt32(csData);
              }
              // The result is kept here as well as returned, so TargetSurface reflects it. When
              // the caller passes m_cTargetSurface as the out argument, both are the same object.
              m_cTargetSurface = cSurfaceTarget;
              return true;
            }
          }
          catch (Exception cEx)
          {
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
          }
        }

        return false;
      }
    }

    /// <summary>
    /// Collects every surface in m_cSurfaces whose VIRTUAL xdata has a non-empty OTHERSURFACE
    /// value. It marks each with Type "OtherSurface" and fills in its color, detail and image. The
    /// objects added are the ones in m_cSurfaces, so these changes also show through Surfaces.
    /// Returns false only when the document is gone, and exceptions for a single surface are
    /// swallowed.
    /// </summary>
    public bool LoadOtherSurfacesFromDb(out List<RensavikSurface> cOtherSurfacesList)
    {
      cOtherSurfacesList = new List<RensavikSurface>();
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      string csData;
      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        foreach (RensavikSurface cSur in m_cSurfaces)
        {
          Autodesk.AutoCAD.DatabaseServices.ObjectId oObjId = cSur.GetObjectId();
          try
          {
            if (GetXData(oObjId, "VIRTUAL", "OTHERSURFACE", out csData) == true)
            {
              if (string.IsNullOrEmpty(csData) == true)
              {
                continue;
              }

              // The surface is added before its optional fields are read. It stays in the list,
              // partly filled, if a later step throws.
              cOtherSurfacesList.Add(cSur);
              cSur.Type = "OtherSurface";
              if (GetXData(oObjId, "VIRTUAL", "OTHERSURFACECOLOR", out csData) == true)
              {
                cSur.Color = csData;
              }

              //Detail                          
              if (GetXData(oObjId, "VIRTUAL", "OTHERSURFACEDETAIL", out csData) == true)
              {
                cSur.Detail = csData;
              }

              // OTHERSURFACEIMAGE holds an image path. The first raster image in the drawing whose
              // Path equals it becomes the surface's image.
              if (GetXData(oObjId, "VIRTUAL", "OTHERSURFACEIMAGE", out csData) == true)
              {
                ObjectId[] acRasObjId;
                if (RensavikPromptMng.GetEntitiesIdByType("IMAGE", out acRasObjId) == false)
                {
                  // With no raster image in the drawing, this only moves on to the next surface.
                  // The current surface is already listed, with no image.
                  continue;
                }

                RensavikRasterImage cRastImage;
                foreach (ObjectId oRasObjId in acRasObjId)
                {
                  if (RensavikPromptMng.GetRasteImageById(oRasObjId, out cRastImage) == true)
                  {
                    // The path match is exact and case sensitive.
                    if (cRastImage.Path == csData)
                    {
                      cSur.Image = cRastImage;
                      break;
                    }
                  }
                }
              }
            }
          }
          catch
          {
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Returns the first raster image whose VIRTUAL xdata has a non-empty SURFACETARGETIMAGE value,
    /// built by RensavikPromptMng.GetRasteImageById. Returns false when there are no images, none
    /// is marked, the conversion fails for every marked image, or an exception occurs.
    /// </summary>
    public bool LoadImageSurfaceTargetFromDb(out RensavikRasterImage cRastImage)
    {
      cRastImage = null;
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      string csData;
      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        try
        {
          ObjectId[] acRasObjId;
          if (RensavikPromptMng.GetEntitiesIdByType("IMAGE", out acRasObjId) == false)
          {
            return false;
          }

          foreach (ObjectId oRasObjId in acRasObjId)
          {
            if (GetXData(oRasObjId, "VIRTUAL", "SURFACETARGETIMAGE", out csData) == true)
            {
              // An empty SURFACETARGETIMAGE value does not mark the image.
              if (string.IsNullOrEmpty(csData) == false)
              {
                if (RensavikPromptMng.GetRasteImageById(oRasObjId, out cRastImage) == true)
                {
                  return true;
                }
              }
            }
          }
        }
        catch (Exception cEx)
        {
          MessageBox.Show(cEx.ToString());
          Editor cEditor = Program.LandDocument.ActiveEditor;
          cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
          return false;
        }

        return false;
      }
    }

    /// <summary>
    /// Finds the first raster image whose OTHERSURFACEIMAGE value equals csSurfaceName exactly. It
    /// copies that image's path, size, insertion origin and angle into a new RensavikRasterImage.
    /// Returns false when there are no images, none matches, or an exception occurs.
    /// </summary>
    public bool LoadImageSurfaceFromDb(string csSurfaceName, out RensavikRasterImage cRastImage)
    {
      cRastImage = null;
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      string csData;
      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            ObjectId[] acRasObjId;
            if (RensavikPromptMng.GetEntitiesIdByType("IMAGE", out acRasObjId) == false)
            {
              // Returning inside the using block disposes the transaction uncommitted; nothing was
              // written.
              return false;
            }

            foreach (ObjectId oRasObjId in acRasObjId)
            {
              if (GetXData(oRasObjId, "VIRTUAL", "OTHERSURFACEIMAGE", out csData) == true)
              {
                if (string.IsNullOrEmpty(csData) == false)
                {
                  if (csData != csSurfaceName)
                  {
                    continue;
                  }

                  // The as cast gives null for an entity that is not a raster image, and the scan
                  // then goes on to the next id.
                  RasterImage rasImage = tr.GetObject(oRasObjId, OpenMode.ForRead) as RasterImage;
                  if (rasImage != null)
                  {
                    cRastImage = new RensavikRasterImage();
                    cRastImage.Name = csData;
                    cRastImage.Image = rasImage;
                    cRastImage.Path = rasImage.Path;
                    cRastImage.Width = rasImage.Width;
                    cRastImage.Height = rasImage.Height;
                    cRastImage.InsX = rasImage.Orientation.Origin.X;
                    cRastImage.InsY = rasImage.Orientation.Origin.Y;
                    // GetAngleTo returns the unsigned angle between the vectors, from 0 to π. So
                    // an X axis of (0,1,0) and one of (0,-1,0) both give π/2, and the direction of
                    // turn is not kept.
                    cRastImage.Angle = rasImage.Orientation.Xaxis.GetAngleTo(new Vector3d(1, 0, 0));
                    tr.Commit();
                    return true;
                  }
                }
              }
            }
            tr.Commit();
          }
          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }

        return false;
      }
    }

    /// <summary>
    /// Builds a corridor surface for each layer tagged CORRIDORSURFACE that holds 3DFACE entities,
    /// skipping layers whose CORRSURFACEOK value is "0". Returns false when the document is gone or
    /// the layer scan fails. Otherwise it returns true, even with an empty list.
    /// </summary>
    public bool LoadCorridorSurfacesFromDb(out List<RensavikCorridorSurface> cCorridorSurfaces)
    {
      cCorridorSurfaces = new List<RensavikCorridorSurface>();
      RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();

      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      string csData;
      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        List<RensavikLayer> cLayerArray;
        // A failed layer scan makes the whole load return false with an empty list.
        if (GetLayersFromXData("CORRIDORSURFACE", out cLayerArray) == false)
        {
          return false;
        }

        int i;
        string csLayerName;
        RensavikLayer cLayer;
        for (i = 0; i < cLayerArray.Count; i++)
        {
          cLayer = cLayerArray[i];
          // cLayer.Name holds the CORRIDORSURFACE value from GetLayersFromXData, not the layer's
          // own name. That value is the name used for the 3DFACE search below.
          csLayerName = cLayer.Name;

          // No Faces3D
          if (GetXData(cLayer.ObjectId, "VIRTUAL", "CORRSURFACEOK", out csData) == true)
          {
            // Only the exact text "0" skips the layer. A missing key or any other value keeps the
            // layer.
            if (csData == "0") // No Faces3D
            {
              continue;
            }
          }

          ObjectId[] acFacesId;
          // Only layers where this search finds faces are listed, and their face ids are kept in
          // FacesObjectId.
          bool bExist = cLayerMngr.GetEntIdArrayFromLayer(csLayerName, "3DFACE", out acFacesId);
          if (bExist == true)
          {
            RensavikCorridorSurface cCorSur = new RensavikCorridorSurface();
            cCorSur.Name = csLayerName;
            cCorSur.LayerId = cLayer.ObjectId;
            cCorSur.LayerName = cLayer.Name;
            cCorSur.Color = cLayer.Color;
            cCorSur.FacesObjectId = acFacesId;

            // Detail                   
            if (GetXData(cLayer.ObjectId, "VIRTUAL", "CORRSURFACEDETAIL", out csData) == true)
            {
              cCorSur.Detail = csData;
            }

            // Image                      
            if (GetXData(cLayer.ObjectId, "VIRTUAL", "CORRSURFACEIMAGE", out csData) == true)
            {
              cCorSur.Image = csData;
            }

            cCorridorSurfaces.Add(cCorSur);
          }
        }
        return true;
      }
    }

    /// <summary>
    /// Works like LoadCorridorSurfacesFromDb but without the 3DFACE search. A layer is listed only
    /// when its CORRIDORSURFACEOK value exists and is not "0", and FacesObjectId is left unset.
    /// Returns true unless the document is gone or the layer scan fails.
    /// </summary>
    public bool LoadCorridorSurfacesNoFace3DFromDb(out List<RensavikCorridorSurface> cCorridorSurfaces)
    {
      cCorridorSurfaces = new List<RensavikCorridorSurface>();
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      string csData;
      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
        List<RensavikLayer> cLayerArray;
        if (GetLayersFromXData("CORRIDORSURFACE", out cLayerArray) == false)
        {
          return false;
        }

        int i;
        string csLayerName;
        RensavikLayer cLayer;
        for (i = 0; i < cLayerArray.Count; i++)
        {
          cLayer = cLayerArray[i];
          csLayerName = cLayer.Name;

          // Only layers marked as having Faces3D
          if (GetXData(cLayer.ObjectId, "VIRTUAL", "CORRIDORSURFACEOK", out csData) == false || csData == "0")
          {
            continue;
          }

          RensavikCorridorSurface cCorSur = new RensavikCorridorSurface();
          cCorSur.Name = csLayerName;
          cCorSur.LayerId = cLayer.ObjectId;
          cCorSur.LayerName = cLayer.Name;
          cCorSur.Color = cLayer.Color;

          // Detail                   
          if (GetXData(cLayer.ObjectId, "VIRTUAL", "CORRSURFACEDETAIL", out csData) == true)
          {
            cCorSur.Detail = csData;
          }

          // Image                      
          if (GetXData(cLayer.ObjectId, "VIRTUAL", "CORRSURFACEIMAGE", out csData) == true)
          {
            cCorSur.Image = csData;
          }

          cCorridorSurfaces.Add(cCorSur);
        }
      }

      return true;
    }

    /// <summary>
    /// Reads every polyline marked CAMERA into a RensavikCamera. Returns true with an empty list when
    /// the drawing has no polylines. A camera whose optional field fails to parse is dropped
    /// without a message.
    /// </summary>
    public bool LoadCamerasFromDb(out List<RensavikCamera> cCamerasList)
    {
      cCamerasList = new List<RensavikCamera>();
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      string csData;
      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            ObjectId[] acIdArray;
            if (RensavikPromptMng.GetEntitiesIdByType("POLYLINE,LWPOLYLINE", out acIdArray) == false)
            {
              // Having no polylines is not an error here, so the result is true with an empty
              // list.
              return true;
            }

            int i;
            ObjectId oId;
            RensavikCamera cCamera;
            // Walking the ids from the end puts the cameras in the list in the reverse of the
            // order GetEntitiesIdByType returned.
            for (i = acIdArray.Length - 1; i >= 0; i--)
            {
              oId = acIdArray[i];

              try
              {
                if (GetXData(oId, "VIRTUAL", "CAMERA", out csData) == true)
                {
                  cCamera = new RensavikCamera();
                  // The CAMERA value becomes the camera name. A polyline whose VIRTUAL block lacks
                  // CAMERA is not treated as a camera.
                  cCamera.Name = csData;
                  cCamera.PolyId = oId;

                  // Elevation
                  if (GetXData(oId, "VIRTUAL", "CAMERAE", out csData) == true)
                  {
                    cCamera.Elevation = Convert.ToDecimal(csData);
                  }

                  // Horizontal
                  if (GetXData(oId, "VIRTUAL", "CAMERAH", out csData) == true)
                  {
                    cCamera.Horizontal = Convert.ToDecimal(csData);
                  }

                  // Speed
                  if (GetXData(oId, "VIRTUAL", "CAMERAS", out csData) == true)
                  {
                    cCamera.Speed = Convert.ToDecimal(csData);
                  }

                  // Origin polyline id
                  if (GetXData(oId, "VIRTUAL", "CAMERAID", out csData) == true)
                  {
                    // CAMERAID holds a stored object handle value as decimal text. It is rebuilt
                    // into an ObjectId through a 64-bit integer.
                    long pos = Convert.ToInt64(csData);
                    cCamera.PolyOriginId = new ObjectId(new IntPtr(pos));
                  }

                  // path reverse
                  if (GetXData(oId, "VIRTUAL", "CAMERAREVPATH", out csData) == true)
                  {
                    cCamera.ReversePath = Convert.ToInt32(csData);
                  }

                  cCamerasList.Add(cCamera);
                }
              }
              catch
              {
              }
            }

            tr.Commit();
            return true;
          }
          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Reloads every camera from the drawing on each call, and reports whether any camera's
    /// PolyOriginId, read from CAMERAID, equals cIdRequest. If the load fails part way, the cameras
    /// read so far are still checked. A destroyed document gives false.
    /// </summary>
    public bool CamerasContainPolyline(ObjectId cIdRequest)
    {
      List<RensavikCamera> cCamerasList;
      LoadCamerasFromDb(out cCamerasList);
      foreach (RensavikCamera cCamera in cCamerasList)
      {
        if (cCamera.PolyOriginId == cIdRequest)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Builds a region for each layer tagged REGION. Each region is linked to the first polyline
    /// whose REGIONPID value equals that layer's REGION value. Returns false only when the document
    /// is gone or the outer block throws. A failure inside one region drops that region with no
    /// message.
    /// </summary>
    public bool LoadRegionsFromDb(out List<RensavikRegion> cRegionsList)
    {
      cRegionsList = new List<RensavikRegion>();
      string csData = "";
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            // Takes all polylines "POLYLINE,LWPOLYLINE"
            ObjectId[] acIdArray;
            RensavikPromptMng.GetEntitiesIdByType("POLYLINE,LWPOLYLINE", out acIdArray);

            // Only takes the layers on which the regions are done.
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            List<RensavikLayer> cLayerArray;
            GetLayersFromXData("REGION", out cLayerArray);
            int i, iMax;
            iMax = cLayerArray.Count;
            RensavikLayer cLayer;
            ObjectId oIdLayer;
            RensavikRegion cRegion;
            for (i = 0; i < iMax; i++)
            {
              try
              {
                cLayer = cLayerArray[i];
                oIdLayer = cLayer.ObjectId;

                cRegion = new RensavikRegion();
                cRegion.LayerId = oIdLayer;
                cRegion.LayerName = cLayer.Name;
                // This re-reads REGION, the same value GetLayersFromXData already placed in
                // cLayer.Name, so LayerName ends up with that text either way.
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "REGION", out csData) == true)
                {
                  cRegion.LayerName = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "REGIONSTEPX", out csData) == true)
                {
                  // Steps and the REGIONRNDX and REGIONRNDY values are parsed as integers. Text
                  // such as "2.5" throws, and the catch below then drops the region.
                  cRegion.m_nStepX = Convert.ToInt32(csData);
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "REGIONSTEPY", out csData) == true)
                {
                  cRegion.m_nStepY = Convert.ToInt32(csData);
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "REGIONRNDX", out csData) == true)
                {
                  cRegion.m_dRX = Convert.ToInt32(csData);
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "REGIONRNDY", out csData) == true)
                {
                  cRegion.m_dRY = Convert.ToInt32(csData);
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "REGIONNAME", out csData) == true)
                {
                  cRegion.Name = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "REGIONNT", out csData) == true)
                {
                  cRegion.NumberTree = Convert.ToInt32(csData);
                }

                foreach (ObjectId acId in acIdArray)
                {
                  // The result is not used, and csData is compared whatever happened. After a miss
                  // it is empty, or it holds the last entry's text when the polyline has xdata but
                  // no VIRTUAL header.
                  GetXData(acId, "VIRTUAL", "REGIONPID", out csData);
                  if (csData == cLayer.Name)
                  {
                    cRegion.SetEntityId(acId);
                    break;
                  }
                }
                // The region is added whether or not a polyline matched. When none matched, its
                // entity id stays unset.
                cRegionsList.Add(cRegion);
              }
              catch
              {
              }
            }
            tr.Commit();
            return true;
          }
          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Lists a tree item for each layer tagged REGIONFREE. Name, file, folder and path name are
    /// read from that layer's REGIONFREE keys. Missing keys leave those fields unset, and a failure
    /// on one layer drops it silently.
    /// </summary>
    public bool LoadRegionsFreeFromDb(out List<RensavikTreeItem> cRegionsList)
    {
      cRegionsList = new List<RensavikTreeItem>();
      string csData = "";
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            List<RensavikLayer> cLayerArray;
            GetLayersFromXData("REGIONFREE", out cLayerArray);
            int i, iMax;
            iMax = cLayerArray.Count;
            RensavikLayer cLayer;
            RensavikTreeItem itemRegion;
            for (i = 0; i < iMax; i++)
            {
              try
              {
                cLayer = cLayerArray[i];

                itemRegion = new RensavikTreeItem();
                itemRegion.LayerId = cLayer.ObjectId;
                // LayerName gets the REGIONFREE value that GetLayersFromXData stored in
                // cLayer.Name.
                itemRegion.LayerName = cLayer.Name;
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "REGIONFREEN", out csData) == true)
                {
                  itemRegion.Name = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "REGIONFREEFN", out csData) == true)
                {
                  itemRegion.FileName = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "REGIONFREEFON", out csData) == true)
                {
                  itemRegion.FolderName = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "REGIONFREEPN", out csData) == true)
                {
                  itemRegion.m_csPathName = csData;
                }

                cRegionsList.Add(itemRegion);
              }
              catch
              {
              }
            }

            tr.Commit();
            return true;
          }
          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Lists a building group for each layer tagged BUILDINGS. The BUILDINGS value becomes its
    /// name, and the BUILDINGSLN, BUILDINGSLR, BUILDINGSH and BUILDINGSC keys fill the rest. Unlike
    /// most loaders it takes no lock or transaction of its own; each GetXData call takes one. A
    /// failure on one layer is written to the command line, and that layer is left out.
    /// </summary>
    public bool LoadBuildingsLayersFromDb(out List<RensavikBuildsGroup> cBuildingsList)
    {
      cBuildingsList = new List<RensavikBuildsGroup>();
      string csData;
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      List<RensavikLayer> cLayerArray;
      GetLayersFromXData("BUILDINGS", out cLayerArray);
      foreach (RensavikLayer cLayer in cLayerArray)
      {
        try
        {
          RensavikBuildsGroup cBuilding = new RensavikBuildsGroup();
          cBuilding.Name = cLayer.Name;
          cBuilding.ObjectId = cLayer.ObjectId;

          //Layer name                            
          if (GetXData(cLayer.ObjectId, "VIRTUAL", "BUILDINGSLN", out csData) == true)
          {
            cBuilding.LayerName = csData;
          }

          //Layer reference                            
          if (GetXData(cLayer.ObjectId, "VIRTUAL", "BUILDINGSLR", out csData) == true)
          {
            cBuilding.LayerRef = csData;
          }

          //Height                          
          if (GetXData(cLayer.ObjectId, "VIRTUAL", "BUILDINGSH", out csData) == true)
          {
            cBuilding.Height = Convert.ToDecimal(csData);
          }

          //Color                       
          if (GetXData(cLayer.ObjectId, "VIRTUAL", "BUILDINGSC", out csData) == true)
          {
            cBuilding.Color = csData;
          }
          cBuildingsList.Add(cBuilding);
        }
        catch (Exception cEx)
        {
          Editor cEditor = Program.LandDocument.ActiveEditor;
          cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
        }
      }

      return true;
    }

    /// <summary>
    /// Lists a group for each layer tagged BUILDINGSG. Into each group it gathers every polyline
    /// whose PLBUILDINGSL value equals the group's BUILDINGSGLN value. The polylines are collected
    /// once, up front, and scanned again for each group.
    /// </summary>
    public bool LoadBuildingsGroupsFromDb(out List<RensavikBuildsGroup> cBuildingsList)
    {
      cBuildingsList = new List<RensavikBuildsGroup>();
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      string csData;
      ObjectId[] acPolysId;
      RensavikPromptMng.GetEntitiesIdByType("POLYLINE,LWPOLYLINE", out acPolysId);
      List<RensavikLayer> cLayerArray;
      GetLayersFromXData("BUILDINGSG", out cLayerArray);
      foreach (RensavikLayer cLayer in cLayerArray)
      {
        try
        {
          RensavikBuildsGroup cBuildingGroup = new RensavikBuildsGroup();
          // Name is the BUILDINGSG value that GetLayersFromXData placed in cLayer.Name.
          cBuildingGroup.Name = cLayer.Name;
          cBuildingGroup.ObjectId = cLayer.ObjectId;

          //Layer name                            
          if (GetXData(cLayer.ObjectId, "VIRTUAL", "BUILDINGSGLN", out csData) == true)
          {
            cBuildingGroup.LayerName = csData;
          }

          //Height                          
          if (GetXData(cLayer.ObjectId, "VIRTUAL", "BUILDINGSGH", out csData) == true)
          {
            cBuildingGroup.Height = Convert.ToDecimal(csData);
          }

          //Color                       
          if (GetXData(cLayer.ObjectId, "VIRTUAL", "BUILDINGSGC", out csData) == true)
          {
            cBuildingGroup.Color = csData;
          }

          // Get all buildings of the group
          ArrayList alBuildings = new ArrayList();
          // The group holds this same ArrayList, so the Add calls below fill it in place.
          cBuildingGroup.Buildings = alBuildings;
          foreach (ObjectId acLayerPolyId in acPolysId)
          {
            GetXData(acLayerPolyId, "VIRTUAL", "PLBUILDINGSL", out csData);
            // The result is not used. After a miss csData is empty, or it holds the last entry's
            // text when the polyline has xdata but no VIRTUAL header, and that text is what is
            // compared here.
            if (csData == cBuildingGroup.LayerName)
            {
              RensavikBuild cBlock = new RensavikBuild();
              cBlock.LayerName = csData;
              cBlock.ObjectId = acLayerPolyId;
              alBuildings.Add(cBlock);
            }
          }

          cBuildingsList.Add(cBuildingGroup);
        }
        catch (Exception cEx)
        {
          Editor cEditor = Program.LandDocument.ActiveEditor;
          cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
        }
      }

      return true;
    }

    /// <summary>
    /// Reads every polyline marked PLBUILDINGS into a RensavikBuild. Returns false when the drawing has
    /// no polylines. A building whose field fails to parse is logged and skipped.
    /// </summary>
    public bool LoadBuildingsFromDb(out List<RensavikBuild> cBuildingsList)
    {
      cBuildingsList = new List<RensavikBuild>();
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      string csData;
      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            // Takes all polylines "POLYLINE,LWPOLYLINE"
            ObjectId[] acObjsId;
            if (RensavikPromptMng.GetEntitiesIdByType("POLYLINE,LWPOLYLINE", out acObjsId) == false)
            {
              return false;
            }

            foreach (ObjectId acObjId in acObjsId)
            {
              try
              {
                // Only polylines whose VIRTUAL block has a PLBUILDINGS key count as buildings; the
                // key's value itself is not used.
                if (GetXData(acObjId, "VIRTUAL", "PLBUILDINGS", out csData) == true)
                {
                  RensavikBuild cBlock = new RensavikBuild();
                  cBlock.ObjectId = acObjId;

                  // Layer                      
                  if (GetXData(acObjId, "VIRTUAL", "PLBUILDINGSL", out csData) == true)
                  {
                    cBlock.LayerName = csData;
                  }

                  // Height                      
                  if (GetXData(acObjId, "VIRTUAL", "PLBUILDINGSH", out csData) == true)
                  {
                    cBlock.Height = Convert.ToDecimal(csData);
                  }

                  // Color                      
                  if (GetXData(acObjId, "VIRTUAL", "PLBUILDINGSC", out csData) == true)
                  {
                    cBlock.Color = csData;
                  }

                  // Id polyline 3D              
                  if (GetXData(acObjId, "VIRTUAL", "PLBUILDINGSPID", out csData) == true)
                  {
                    // Same 64-bit rebuilding of a stored id as CAMERAID.
                    long pos = Convert.ToInt64(csData);
                    cBlock.IdPolyline3D = new ObjectId(new IntPtr(pos));
                  }

                  // If it is on a surface      
                  if (GetXData(acObjId, "VIRTUAL", "PLBUILDINGSSURF", out csData) == true)
                  {
                    // IsOnSurface keeps the stored integer as it is.
                    cBlock.IsOnSurface = Convert.ToInt32(csData);
                  }
                  cBuildingsList.Add(cBlock);
                }
              }
              catch (Exception cEx)
              {
                Editor cEditor = Program.LandDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
              }
            }

            tr.Commit();
            return true;
          }
          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Lists a tree path for each layer tagged TREEPATH, filling spacing, tree type, counts and
    /// file names from TREEPATH keys. It links the first polyline whose TREEPATHPID value equals
    /// the layer's TREEPATH value. A failure on one layer is written to the command line, and that
    /// path is left out.
    /// </summary>
    public bool LoadPlantsPathsFromDb(out List<RensavikPathTree> cPathList)
    {
      cPathList = new List<RensavikPathTree>();
      string csData;
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            // Takes all polylines "POLYLINE,LWPOLYLINE"
            ObjectId[] acPolysId;
            RensavikPromptMng.GetEntitiesIdByType("POLYLINE,LWPOLYLINE", out acPolysId);
            List<RensavikLayer> cLayerArray;
            GetLayersFromXData("TREEPATH", out cLayerArray);
            foreach (RensavikLayer cLayer in cLayerArray)
            {
              try
              {
                RensavikPathTree cPath = new RensavikPathTree();
                cPath.LayerId = cLayer.ObjectId;
                // TREEPATH is the same value GetLayersFromXData placed in cLayer.Name. So
                // LayerName and the TREEPATHPID match below use the same text.
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "TREEPATH", out csData) == true)
                {
                  cPath.LayerName = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "TREEPATHDIST", out csData) == true)
                {
                  // RensavikCommon.ConvertToDouble is used for distances, while the counts nearby go
                  // through Convert.ToInt32.
                  cPath.Distance = RensavikCommon.ConvertToDouble(csData);
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "TREEPATHTYPE", out csData) == true)
                {
                  cPath.TreeType = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "TREEPATHN", out csData) == true)
                {
                  cPath.Name = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "TREEPATHNT", out csData) == true)
                {
                  cPath.NumberTree = Convert.ToInt32(csData);
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "TREEPATHF", out csData) == true)
                {
                  cPath.TreeFolder = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "TREEPATHFN", out csData) == true)
                {
                  cPath.TreeName = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "TREEPATHTYPE", out csData) == true)
                {
                  cPath.TreeType = csData;
                }

                foreach (ObjectId acLayerPolyId in acPolysId)
                {
                  // As in LoadRegionsFromDb, the result is not used, and csData is compared in
                  // whatever state GetXData left it.
                  GetXData(acLayerPolyId, "VIRTUAL", "TREEPATHPID", out csData);
                  if (csData == cLayer.Name)
                  {
                    cPath.SetEntityId(acLayerPolyId);
                    break;
                  }
                }
                // The path is added even when no polyline matched; its entity id then stays unset.
                cPathList.Add(cPath);
              }
              catch (Exception cEx)
              {
                Editor cEditor = Program.LandDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
              }
            }

            tr.Commit();
            return true;
          }
          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Lists a block path for each layer tagged BLOCKPATH, with values read from BLOCKPATH keys.
    /// BLOCKPATHP fills BlockName, BLOCKPATHF fills BlockPath, and the rest give spacing, rotation,
    /// scale and offset. PolyId is set to the first polyline whose BLOCKPATHPID value equals the
    /// layer's BLOCKPATH value.
    /// </summary>
    public bool LoadBlocksPathFromDb(out List<RensavikBlocksGroup> cPathList)
    {
      cPathList = new List<RensavikBlocksGroup>();
      string csData;
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            // Takes all polylines "POLYLINE,LWPOLYLINE"
            ObjectId[] acPolysId;
            RensavikPromptMng.GetEntitiesIdByType("POLYLINE,LWPOLYLINE", out acPolysId);
            List<RensavikLayer> cLayerArray;
            GetLayersFromXData("BLOCKPATH", out cLayerArray);
            foreach (RensavikLayer cLayer in cLayerArray)
            {
              try
              {
                RensavikBlocksGroup cPath = new RensavikBlocksGroup();
                cPath.LayerId = cLayer.ObjectId;
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKPATH", out csData) == true)
                {
                  cPath.LayerName = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKPATHDIST", out csData) == true)
                {
                  // Distances, rotation, scale and offset are parsed with
                  // RensavikCommon.ConvertToDouble, not with Convert.
                  cPath.Distance = RensavikCommon.ConvertToDouble(csData);
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKPATHP", out csData) == true)
                {
                  cPath.BlockName = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKPATHF", out csData) == true)
                {
                  cPath.BlockPath = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKPATHN", out csData) == true)
                {
                  cPath.Name = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKPATHROT", out csData) == true)
                {
                  cPath.Rotation = RensavikCommon.ConvertToDouble(csData);
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKPATHSC", out csData) == true)
                {
                  cPath.Scale = RensavikCommon.ConvertToDouble(csData);
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKPATHO", out csData) == true)
                {
                  cPath.Offset = RensavikCommon.ConvertToDouble(csData);
                }
                foreach (ObjectId acLayerPolyId in acPolysId)
                {
                  GetXData(acLayerPolyId, "VIRTUAL", "BLOCKPATHPID", out csData);
                  if (csData == cLayer.Name)
                  {
                    cPath.PolyId = acLayerPolyId;
                    break;
                  }
                }

                // PolyId stays at its default when no polyline's BLOCKPATHPID matches.
                cPathList.Add(cPath);
              }
              catch (Exception cEx)
              {
                Editor cEditor = Program.LandDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
              }
            }

            tr.Commit();
            return true;
          }
          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Lists a block group for each layer tagged BLOCKGROUP. Its layer, block file, path, scale,
    /// offset and 3D rotations come from BLOCKGROUP keys. Unlike the path loaders, it links no
    /// polyline. A failure on one layer is logged, and that group is left out.
    /// </summary>
    public bool LoadBlocksGroupFromDb(out List<RensavikBlocksGroup> cGroupList)
    {
      cGroupList = new List<RensavikBlocksGroup>();
      string csData;
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            List<RensavikLayer> cLayerArray;
            GetLayersFromXData("BLOCKGROUP", out cLayerArray);
            foreach (RensavikLayer cLayer in cLayerArray)
            {
              try
              {
                RensavikBlocksGroup cGroup = new RensavikBlocksGroup();
                cGroup.LayerId = cLayer.ObjectId;
                // Name comes from BLOCKGROUP, the same value GetLayersFromXData already placed in
                // cLayer.Name.
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKGROUP", out csData) == true)
                {
                  cGroup.Name = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKGROUPLN", out csData) == true)
                {
                  cGroup.LayerName = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKGROUPFN", out csData) == true)
                {
                  cGroup.BlockName = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKGROUPPN", out csData) == true)
                {
                  cGroup.BlockPath = csData;
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKGROUPS", out csData) == true)
                {
                  cGroup.Scale = RensavikCommon.ConvertToDouble(csData);
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKGROUPO", out csData) == true)
                {
                  cGroup.Offset = RensavikCommon.ConvertToDouble(csData);
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKGROUPR3DY", out csData) == true)
                {
                  cGroup.Rotation3DY = RensavikCommon.ConvertToDouble(csData);
                }

                if (GetXData(cLayer.ObjectId, "VIRTUAL", "BLOCKGROUPR3DX", out csData) == true)
                {
                  cGroup.Rotation3DX = RensavikCommon.ConvertToDouble(csData);
                }

                cGroupList.Add(cGroup);
              }
              catch (Exception cEx)
              {
                Editor cEditor = Program.LandDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
              }
            }

            tr.Commit();
            return true;
          }
          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Lists a stripe for each layer tagged STRIPES. It reads width, dash length, color, type, 3D
    /// flag and height, then the numbered dash names, then the 3DFACE entities of the layer named
    /// by the STRIPES value.
    /// </summary>
    public bool LoadStripesFromDb(out List<RensavikStrip> cStripesList)
    {
      cStripesList = new List<RensavikStrip>();
      string csData;
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            List<RensavikLayer> cLayerArray;
            GetLayersFromXData("STRIPES", out cLayerArray);
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            foreach (RensavikLayer cLayer in cLayerArray)
            {
              try
              {
                RensavikStrip cStrip = new RensavikStrip();
                cStrip.LayerId = cLayer.ObjectId;

                //Layer                      
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPES", out csData) == true)
                {
                  cStrip.LayerName = csData;
                }

                //Name                       
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESN", out csData) == true)
                {
                  cStrip.Name = csData;
                }

                //Width                      
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESW", out csData) == true)
                {
                  cStrip.Width = Convert.ToDecimal(csData);
                }

                //Length dash                      
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESDL", out csData) == true)
                {
                  cStrip.LenghtDash = Convert.ToDecimal(csData);
                }

                //Color                      
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESC", out csData) == true)
                {
                  cStrip.Color = csData;
                }

                //Type                       
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESD", out csData) == true)
                {
                  int pos = Convert.ToInt32(csData);
                  cStrip.Type = pos;
                }

                //3D                         
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPES3D", out csData) == true)
                {
                  int pos = Convert.ToInt32(csData);
                  cStrip.CreateStripes3D = pos;
                }

                //Height                     
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPES3DH", out csData) == true)
                {
                  cStrip.Heigth = Convert.ToDecimal(csData);
                }

                // Dashes names              
                ArrayList alStripesNames = new ArrayList();
                // Dash names are stored under STRIPESPN1, STRIPESPN2 and so on, and reading stops
                // at the first missing number. For example, with PN1, PN2 and PN4 stored, only two
                // names are read.
                int iPos = 1;
                while (true)
                {
                  if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESPN" + iPos, out csData) == false)
                  {
                    break;
                  }

                  alStripesNames.Add(csData);
                  iPos++;
                }

                cStrip.StripesNames = alStripesNames;

                // Get all Face3D of the layer            
                ObjectId[] acFacesId;
                // The face search uses the STRIPES value as a layer name. When no faces are found,
                // FacesObjectId keeps its default.
                bool bExist = cLayerMngr.GetEntIdArrayFromLayer(cStrip.LayerName, "3DFACE", out acFacesId);
                if (bExist == true)
                {
                  cStrip.FacesObjectId = acFacesId;
                }

                cStripesList.Add(cStrip);
              }
              catch (Exception cEx)
              {
                Editor cEditor = Program.LandDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
              }
            }

            tr.Commit();
            return true;
          }
          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Does the same as LoadStripesFromDb for pedestrian stripes, using keys that begin with
    /// STRIPESPED. These keys add a total length and an image path, and the height is read from
    /// STRIPESPEDH.
    /// </summary>
    public bool LoadPedStripesFromDb(out List<RensavikStrip> cStripesList)
    {
      cStripesList = new List<RensavikStrip>();
      string csData;
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            List<RensavikLayer> cLayerArray;
            GetLayersFromXData("STRIPESPED", out cLayerArray);
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            foreach (RensavikLayer cLayer in cLayerArray)
            {
              try
              {
                RensavikStrip cStrip = new RensavikStrip();
                cStrip.LayerId = cLayer.ObjectId;

                //Layer                      
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESPED", out csData) == true)
                {
                  cStrip.LayerName = csData;
                }

                //Name                       
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESPEDN", out csData) == true)
                {
                  cStrip.Name = csData;
                }

                //Width                      
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESPEDW", out csData) == true)
                {
                  cStrip.Width = Convert.ToDecimal(csData);
                }

                //Length                   
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESPEDL", out csData) == true)
                {
                  cStrip.Lenght = Convert.ToDecimal(csData);
                }

                //Length dash                      
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESPEDDL", out csData) == true)
                {
                  cStrip.LenghtDash = Convert.ToDecimal(csData);
                }

                //Color                      
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESPEDC", out csData) == true)
                {
                  cStrip.Color = csData;
                }

                //Type                       
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESPEDD", out csData) == true)
                {
                  int pos = Convert.ToInt32(csData);
                  cStrip.Type = pos;
                }

                //Image                       
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESPEDIMG", out csData) == true)
                {
                  cStrip.Image = csData;
                }

                //Height                     
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESPEDH", out csData) == true)
                {
                  cStrip.Heigth = Convert.ToDecimal(csData);
                }

                //3D                         
                if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESPED3D", out csData) == true)
                {
                  cStrip.CreateStripes3D = Convert.ToInt32(csData);
                }

                // Dashes names              
                ArrayList alStripesNames = new ArrayList();
                // The numbered names run STRIPESPEDPN1, STRIPESPEDPN2 and so on, and reading stops
                // at the first gap, as in LoadStripesFromDb.
                int iPos = 1;
                while (true)
                {
                  if (GetXData(cLayer.ObjectId, "VIRTUAL", "STRIPESPEDPN" + iPos, out csData) == false)
                  {
                    break;
                  }

                  alStripesNames.Add(csData);
                  iPos++;
                }

                cStrip.StripesNames = alStripesNames;

                // Get all Face3D of the layer            
                ObjectId[] acFacesId;
                bool bExist = cLayerMngr.GetEntIdArrayFromLayer(cStrip.LayerName, "3DFACE", out acFacesId);
                if (bExist == true)
                {
                  cStrip.FacesObjectId = acFacesId;
                }

                cStripesList.Add(cStrip);
              }
              catch (Exception cEx)
              {
                Editor cEditor = Program.LandDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
              }
            }

            tr.Commit();
            return true;
          }
          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Rebuilds m_cSurfaces from scratch. It adds Civil 3D surfaces first when running under Civil
    /// 3D, then one surface per drawing layer, then one per AEC mass element that can be read.
    /// Returns false only when the document is gone, leaving the old list in place; otherwise it
    /// returns true, whatever was found.
    /// </summary>
    private bool GetSurfaces()
    {
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      // The list is replaced before any lookup runs. A throw below leaves a partly filled list
      // rather than the previous one.
      m_cSurfaces = new List<RensavikSurface>();
      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        bool bOk = false;
        if (Program.LandDocument.IsCivil3DApplication)
        {
          RensavikCorridorMng cCorridorMng = new RensavikCorridorMng();
          List<RensavikSurface> aSurfaces = cCorridorMng.GetCivilSurface();
          m_cSurfaces.AddRange(aSurfaces);
        }

        RensavikLayerMngr cLayerMng = new RensavikLayerMngr();
        List<RensavikLayer> acLayers;
        cLayerMng.GetLayers(out acLayers);
        foreach (RensavikLayer cLayer in acLayers)
        {
          // Each layer surface uses the layer name for both name arguments and has the
          // ACAD_SURFACE type.
          RensavikSurface cLayerSur = new RensavikSurface(cLayer.Name, cLayer.Name, cLayer.ObjectId, RensavikSurfaceType.ACAD_SURFACE);
          cLayerSur.Color = cLayer.Color;
          // With fewer than 50 layers, a layer is kept only when ExistTriangles finds triangles on
          // it. With 50 or more, every layer is kept without that check. So with 49 layers each
          // one is tested, while with 50 all are added.
          if (acLayers.Count < 50)
          {
            bOk = cLayerSur.ExistTriangles();
            if (bOk == false)
            {
              continue;
            }
          }

          m_cSurfaces.Add(cLayerSur);
        }

        ObjectId[] acMassElemId;
        bOk = RensavikPromptMng.GetEntitiesIdByType("AEC_MASS_ELEM", out acMassElemId);
        if (bOk)
        {
          // iPos advances only on success, so the names stay consecutive. With three elements
          // where the second cannot be read, the first and third become "Mass Element 1" and "Mass
          // Element 2".
          int iPos = 1;
          foreach (ObjectId cOId in acMassElemId)
          {
            RensavikMassElementMng cMassMng = new RensavikMassElementMng();
            RensavikSurface cMassSurface;
            bOk = cMassMng.GetAecMassElementSurfaceById(cOId, "Mass Element " + iPos.ToString(), out cMassSurface);
            if (bOk)
            {
              m_cSurfaces.Add(cMassSurface);
              iPos++;
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Loads the target surface and, when one exists, the other surfaces and the corridor surfaces.
    /// The corridor surfaces come from the face-based corridor loader. Outside Civil 3D, when no
    /// surface is tagged as target and exactly one candidate exists, that candidate becomes the
    /// target and is tagged so later loads find it. This method reads Surfaces without calling
    /// GetSurfaces, so that list must already be filled.
    /// </summary>
    public bool LoadSelectedSurfacesFromDb()
    {
      // TargetSurface
      bool bOk = Program.LandDocument.Database.LoadSurfaceTargetFromDb(out m_cTargetSurface);

      // After a miss, m_cTargetSurface is a new empty surface from the out parameter, not null.
      if (bOk == false)
      {
        if (!Program.LandDocument.IsCivil3DApplication)
        {
          List<RensavikSurface> cSurfaces = Program.LandDocument.Database.Surfaces;
          if (cSurfaces.Count == 1)
          {
            m_cTargetSurface = cSurfaces[0];
            // The color is set only in memory; no SURFACETARGETCOLOR tag is written for it.
            m_cTargetSurface.Color = "254 218 95";
            ObjectId oId = m_cTargetSurface.GetObjectId();
            // OTHERSURFACE is written empty, and LoadOtherSurfacesFromDb skips empty values, so
            // the picked surface is not also listed as an other surface.
            Program.LandDocument.Database.SetXData(oId, "VIRTUAL", "OTHERSURFACE", "");
            Program.LandDocument.Database.SetXData(oId, "VIRTUAL", "SURFACETARGETLAYER", "SURFACETARGET");
            // TargetSurface now returns the surface just assigned, so these tags store that
            // surface's own name and type.
            Program.LandDocument.Database.SetXData(oId, "VIRTUAL", "SURFACETARGET", TargetSurface.Name);
            Program.LandDocument.Database.SetXData(oId, "VIRTUAL", "SURFACETARGETTYPE", TargetSurface.SurfaceType.ToString());
            Program.LandDocument.Database.SetXData(oId, "VIRTUAL", "SURFACETARGETDETAIL", RensavikCommon.DetailPathName);
            // Convert.ToInt32(false) is 0, so Navigate3D is stored as "0".
            Program.LandDocument.Database.SetXData(oId, "VIRTUAL", "SURFACETARGETN3D", Convert.ToInt32(false).ToString());
          }
          else
          {
            IsTargetSurfaceDefine = false;
            return false;
          }
        }
        else
        {
          IsTargetSurfaceDefine = false;
          return false;
        }
      }

      IsTargetSurfaceDefine = true;

      // OtherSurface
      Program.LandDocument.Database.LoadOtherSurfacesFromDb(out m_cOtherSurfaces);

      // CorridorSurface
      Program.LandDocument.Database.LoadCorridorSurfacesFromDb(out m_cCorrSurfaces);
      return true;
    }

    /// <summary>
    /// Rescans the drawing for surfaces with GetSurfaces, then loads the tagged target, the other
    /// surfaces and the corridor surfaces, using the corridor loader without the face search. When
    /// no target is tagged it returns false at once, leaving the other and corridor lists and
    /// IsTargetSurfaceDefine as they were. It never picks a target on its own.
    /// </summary>
    public bool LoadSurfacesFromDb()
    {
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      // The result is not needed here, since the destroyed-document case was handled just above.
      GetSurfaces();

      bool bOk = Program.LandDocument.Database.LoadSurfaceTargetFromDb(out m_cTargetSurface);
      if (bOk == false)
      {
        return false;
      }

      IsTargetSurfaceDefine = true;


      // OtherSurface
      Program.LandDocument.Database.LoadOtherSurfacesFromDb(out m_cOtherSurfaces);

      // CorridorSurface
      Program.LandDocument.Database.LoadCorridorSurfacesNoFace3DFromDb(out m_cCorrSurfaces);
      return true;
    }

    /// <summary>
    /// Lists a tree for each reference of the block named by RensavikCommon.TreesBlockName that
    /// carries a BLOCKTREE value. Position comes from the insert, while name, file and folder come
    /// from xdata. A stored BLOCKTREEZ replaces the insert's Z.
    /// </summary>
    public bool LoadTreesFromDb(out List<RensavikTree> cTreesList)
    {
      cTreesList = new List<RensavikTree>();
      string csData;
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          try
          {
            // Takes all tree block references "INSERT"
            ObjectId[] acInsertId;
            RensavikPromptMng.GetBlockIdArrayByName(RensavikCommon.TreesBlockName, out acInsertId);
            foreach (ObjectId acInsertId1 in acInsertId)
            {
              try
              {
                // Inserts of the tree block with no BLOCKTREE value are not treated as trees and
                // are skipped.
                if (GetXData(acInsertId1, "VIRTUAL", "BLOCKTREE", out csData) == true)
                {
                  // Opened for read, since only the position is read. The transaction is
                  // committed at the end either way.
                  BlockReference acBlkRef = tr.GetObject(acInsertId1, OpenMode.ForRead) as BlockReference;
                  // The as cast gives null for an id that is not a block reference, and such an id
                  // is skipped.
                  if (acBlkRef != null)
                  {
                    RensavikTree cTrees = new RensavikTree();
                    cTrees.BlockId = acInsertId1;
                    cTrees.Name = csData;
                    cTrees.X = acBlkRef.Position.X;
                    cTrees.Y = acBlkRef.Position.Y;
                    cTrees.Z = acBlkRef.Position.Z;

                    if (GetXData(acInsertId1, "VIRTUAL", "BLOCKTREEFN", out csData) == true)
                    {
                      cTrees.FileName = csData;
                    }

                    if (GetXData(acInsertId1, "VIRTUAL", "BLOCKTREEF", out csData) == true)
                    {
                      cTrees.FolderName = csData;
                    }

                    if (GetXData(acInsertId1, "VIRTUAL", "BLOCKTREEZ", out csData) == true)
                    {
                      cTrees.Z = RensavikCommon.ConvertToDouble(csData);
                    }
                    cTreesList.Add(cTrees);
                  }
                }
              }

              catch (Exception cEx)
              {
                Editor cEditor = Program.LandDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
              }
            }

            tr.Commit();
            return true;
          }
          catch (Exception cEx)
          {
            MessageBox.Show(cEx.ToString());
            Editor cEditor = Program.LandDocument.ActiveEditor;
            cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Lists a block for each entity of the current space that is a block reference carrying
    /// BLOCKGENERAL xdata. Position, rotation and X scale come from the insert, and folder, level,
    /// offset and 3D rotations come from xdata. A failure on one entity is logged and that block is
    /// left out. An exception outside the loop reaches the caller, because there is no outer catch.
    /// </summary>
    public bool LoadBlocksFromDb(out List<RensavikBlock> cBlocksList)
    {
      cBlocksList = new List<RensavikBlock>();

      string csData;
      if (Program.LandDocument.DocumentDestroyed)
      {
        return false;
      }

      Document activeDocument = Program.LandDocument.ActiveDocument;
      using (activeDocument.LockDocument())
      {
        Database database = Program.LandDocument.ActiveDatabase;
        using (Transaction tr = database.TransactionManager.StartTransaction())
        {
          // CurrentSpaceId is the space that is active now, either model space or the current
          // layout, so blocks in other spaces are not listed.
          BlockTableRecord cSpace = tr.GetObject(database.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;
          foreach (ObjectId acInsertId in cSpace)
          {
            try
            {
              // GetXData runs before the type test, so every entity in the space costs one lock
              // and one transaction even when it is not a block reference.
              if (GetXData(acInsertId, "VIRTUAL", "BLOCKGENERAL", out csData) == true)
              {
                BlockReference acBlkRef = tr.GetObject(acInsertId, OpenMode.ForRead) as BlockReference;
                if (acBlkRef != null)
                {
                  RensavikBlock cBlocks = new RensavikBlock();
                  cBlocks.Name = csData;
                  cBlocks.ObjectId = acInsertId;
                  cBlocks.X = acBlkRef.Position.X;
                  cBlocks.Y = acBlkRef.Position.Y;
                  cBlocks.Z = acBlkRef.Position.Z;
                  // Rotation is the insert's own angle in radians. Only the X scale factor is
                  // kept, so non-uniform scaling is lost.
                  cBlocks.Rotation = acBlkRef.Rotation;
                  cBlocks.Scale = acBlkRef.ScaleFactors.X;

                  if (GetXData(acInsertId, "VIRTUAL", "BLOCKGENERALF", out csData) == true)
                  {
                    cBlocks.Folder = csData;
                  }

                  if (GetXData(acInsertId, "VIRTUAL", "BLOCKGENERALL", out csData) == true)
                  {
                    cBlocks.Level = csData;
                  }

                  if (GetXData(acInsertId, "VIRTUAL", "BLOCKGENERALO", out csData) == true)
                  {
                    cBlocks.Offset = RensavikCommon.ConvertToDouble(csData);
                  }

                  if (GetXData(acInsertId, "VIRTUAL", "BLOCKGENERALA3DX", out csData) == true)
                  {
                    cBlocks.Rotation3DX = RensavikCommon.ConvertToDouble(csData);
                  }

                  if (GetXData(acInsertId, "VIRTUAL", "BLOCKGENERALA3DY", out csData) == true)
                  {
                    cBlocks.Rotation3DY = RensavikCommon.ConvertToDouble(csData);
                  }
                  cBlocksList.Add(cBlocks);
                }
              }
            }

            catch (Exception cEx)
            {
              Editor cEditor = Program.LandDocument.ActiveEditor;
              cEditor.WriteMessage("Unexpected Error: " + cEx.ToString());
            }
          }

          tr.Commit();
          return true;
        }
      }
    }
  }
}
