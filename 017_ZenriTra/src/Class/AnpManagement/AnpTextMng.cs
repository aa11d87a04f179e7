/*
 * Implements an interactive command that edits single-line and multiline text entities in the
 * active drawing. CText first collects the text ids, either from every TEXT and MTEXT entity found
 * by a drawing-wide selection or from a manual pick. It then shows an edit menu and passes the ids
 * and editor to the matching helper. Each helper prompts for its value and applies it to all ids
 * inside one transaction under a document lock, handling MText and DBText separately because their
 * properties differ. No state is shared: the id array is the only link between selection and
 * editing. Magic separately rewrites one extended-data value on a list of objects.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using ZenriTra.Properties;
using Autodesk.AutoCAD.Geometry;
using Exception = System.Exception;


namespace ZenriTra.Class.AnpManagement
{
  public class AnpTextMng
  {
    public static void CText()
    {
      try
      {
        var ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

        string sKeyWord = string.Empty;
        string sKeyWordUsr = string.Empty;

        #region SELEZIONE OGGETTI
        // The two keywords let the user abbreviate their answer. The loop repeats until the
        // returned keyword, compared in upper case, is one of them. Cancelling ends the command.
        PromptKeywordOptions oPrmptSelSet = new PromptKeywordOptions("\nSelezione testi [Automatica/Manuale]: ", "Automatica Manuale");
        do
        {
          PromptResult retStrin = ed.GetKeywords(oPrmptSelSet);
          if (retStrin.Status != PromptStatus.OK)
          {
            ed.WriteMessage("comando annullato\n");
            return;
          }
          sKeyWord = retStrin.StringResult;
        } while (!sKeyWord.ToUpper().Equals("AUTOMATICA") && !sKeyWord.ToUpper().Equals("MANUALE"));
        ed.WriteMessage("Selezione testi " + sKeyWord + "\n");



        // Stays null until one of the two selection branches assigns it. Those branches are the
        // only way to reach the menu.
        ObjectId[] cTextIds = null;
        if (sKeyWord.ToUpper().Equals("MANUALE"))
        {
          // The filter string limits the pick to TEXT and MTEXT. A result greater than zero from
          // SelectEntities is treated as an empty selection and ends the command.
          if (AnpPromptMng.SelectEntities("TEXT,MTEXT",
                                                                           AnpCustomResource.msgSelEnt, out cTextIds) > 0)
          {
            ed.WriteMessage("Nessun testo selezionato.\n");
            return;
          }
        }
        else if (sKeyWord.ToUpper().Equals("AUTOMATICA"))
        {
          // A DxfCode.Start value with a comma list matches several entity types, here both TEXT
          // and MTEXT.
          SelectionFilter oFilter = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "TEXT,MTEXT") });
          PromptSelectionResult oSelResult = ed.SelectAll(oFilter);
          // A failed selection and a null selection set both become an empty array. The single
          // length check below therefore covers both cases.
          cTextIds = oSelResult.Status == PromptStatus.OK && oSelResult.Value != null ? oSelResult.Value.GetObjectIds() : new ObjectId[0];
          if (cTextIds.Length == 0)
          {
            ed.WriteMessage("Nessun testo selezionato.\n");
            return;
          }
        }
        ed.WriteMessage("Selezione testi: " + cTextIds.Length.ToString() + " testi selezionati\n");

        #endregion SELEZIONE OGGETTI

        #region MENU
        // The prompt and keyword list accept abbreviations. Pressing Enter selects the default
        // TOTale.
        oPrmptSelSet = new PromptKeywordOptions("\n[INSer/Altezza/Largh/INClin/Rotaz/Piano/Testo/Stile/TOTale]: ",
                                                "InSer Altezza Largh INclin Rotaz Piano Testo Stile TOTale");
        oPrmptSelSet.Keywords.Default = "TOTale";
        do
        {
          PromptResult retStrin = ed.GetKeywords(oPrmptSelSet);
          if (retStrin.Status != PromptStatus.OK)
          {
            ed.WriteMessage("comando annullato\n");
            return;
          }
          sKeyWordUsr = retStrin.StringResult;
        } while (!sKeyWordUsr.ToUpper().Equals("INSER") && !sKeyWordUsr.ToUpper().Equals("ALTEZZA") &&
                 !sKeyWordUsr.ToUpper().Equals("LARGH") && !sKeyWordUsr.ToUpper().Equals("INCLIN") &&
                 !sKeyWordUsr.ToUpper().Equals("ROTAZ") && !sKeyWordUsr.ToUpper().Equals("PIANO") &&
                 !sKeyWordUsr.ToUpper().Equals("TESTO") && !sKeyWordUsr.ToUpper().Equals("STILE") &&
                 !sKeyWordUsr.ToUpper().Equals("TOTALE"));
        ed.WriteMessage("Selezione testi " + sKeyWordUsr + "\n");
        #endregion MENU

        #region SWITCH
        // The chosen keyword is compared with each entry in turn. Every handler receives the same
        // id array and editor, and its boolean result is not read.
        if (sKeyWordUsr.ToUpper().Equals("ALTEZZA")) CambiaAltezzaTesti(cTextIds, ed);
        if (sKeyWordUsr.ToUpper().Equals("LARGH")) CambiaFattoreLarghezzaTest(cTextIds, ed);
        if (sKeyWordUsr.ToUpper().Equals("INSER")) SpostaTesto(cTextIds, ed);
        if (sKeyWordUsr.ToUpper().Equals("INCLIN")) InclinaTesto(cTextIds, ed);
        if (sKeyWordUsr.ToUpper().Equals("ROTAZ")) RuotaTesto(cTextIds, ed);
        #endregion SWITCH

      }
      catch (Exception)
      {
      }
    }
    /// <summary>
    /// ruota il testo
    /// </summary>
    /// <param name="cTextIds"></param>
    /// <param name="ed"></param>
    /// <returns></returns>
    private static bool RuotaTesto(ObjectId[] cTextIds, Editor ed)
    {
      try
      {
        double dAlfaMenturale = 0.0;
        #region RICHIESTA ROTAZIONE 
        // The angle is entered in centesimal degrees (gons). Zero, negative values and the default
        // of 0 are accepted.
        PromptDoubleOptions oPrmptDblOption = new PromptDoubleOptions("\nNuovo angolo di rotazione caratteri :  ");
        oPrmptDblOption.DefaultValue = 0.0;
        oPrmptDblOption.UseDefaultValue = true;
        oPrmptDblOption.AllowZero = true;
        oPrmptDblOption.AllowNegative = true;
        oPrmptDblOption.AllowNone = false;
        PromptDoubleResult oPrmptDblResult = ed.GetDouble(oPrmptDblOption);
        if (oPrmptDblResult.Status != PromptStatus.OK) { return false; }
        double dWFactor = oPrmptDblResult.Value;
        //CONVERSIONE DA GRADI CENTESIMALI A RADIANTI
        dAlfaMenturale = 6.283185307 * dWFactor / 400.0;
        #endregion

        //IMPOSTO LA ROTAZIONE DEL TESTO SELEZIONATO
        Autodesk.AutoCAD.ApplicationServices.Document oDoc = ZenriTra.Program.AnpDocument.ActiveDocument;
        // The document is locked for the whole transaction so the selected entities can be opened
        // for write.
        using (oDoc.LockDocument())
        {
          using (Transaction oDbTransaction = oDoc.Database.TransactionManager.StartTransaction())
          {
            foreach (ObjectId cTextId in cTextIds)
            {

              // Single-line TEXT and MTEXT expose the rotation through different classes.
              DBObject oObj = oDbTransaction.GetObject(cTextId, OpenMode.ForWrite);
              MText oText = oObj as MText;
              // A DBText sets Rotation directly. If an id refers to anything other than these two
              // classes, the cast throws, the catch returns false, and the uncommitted transaction
              // is discarded, so no text is rotated.
              if (oText == null) { ((DBText)oObj).Rotation = dAlfaMenturale; continue; }
              oText.Rotation = dAlfaMenturale;

            }
            // Only reached when every id was processed. The commit makes all rotations take effect
            // together.
            oDbTransaction.Commit();
          }
        }
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
    /// <summary>
    /// richiede l'angolo di inclinazione del testo
    /// </summary>
    /// <param name="cTextIds"></param>
    /// <param name="ed"></param>
    /// <returns></returns>
    private static bool InclinaTesto(ObjectId[] cTextIds, Editor ed)
    {
      try
      {
        #region RICHIESTA ROTAZIONE 
        // Uses the same prompt settings and gon-to-radian conversion as RuotaTesto. An entry of 50
        // gons gives about 0.7854 rad.
        PromptDoubleOptions oPrmptDblOption = new PromptDoubleOptions("\nAngolo di inclinazione : ");
        oPrmptDblOption.DefaultValue = 0.0;
        oPrmptDblOption.UseDefaultValue = true;
        oPrmptDblOption.AllowZero = true;
        oPrmptDblOption.AllowNegative = true;
        oPrmptDblOption.AllowNone = false;
        PromptDoubleResult oPrmptDblResult = ed.GetDouble(oPrmptDblOption);
        if (oPrmptDblResult.Status != PromptStatus.OK) { return false; }
        double dWFactor = oPrmptDblResult.Value;
        //CONVERSIONE DA GRADI CENTESIMALI A RADIANTI
        double dAlfaMenturale = 6.283185307 * dWFactor / 400.0;
        #endregion
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
    /// <summary>
    /// sposta il testo
    /// </summary>
    /// <param name="cTextIds"></param>
    /// <param name="ed"></param>
    /// <returns></returns>
    private static bool SpostaTesto(ObjectId[] cTextIds, Editor ed)
    {
      try
      {
        #region INTRODUCO PUNTO RIFERIMENTO
        // The move is defined by two picked points. Cancelling at either prompt returns false
        // before the drawing is touched.
        PromptPointOptions oPrmptPointOption = new PromptPointOptions("\nIntroduci o seleziona un punto di riferimento : ");
        PromptPointResult oPrmptPointResult = ed.GetPoint(oPrmptPointOption);
        if (oPrmptPointResult.Status != PromptStatus.OK) { return false; }
        Point3d oRirePoint = oPrmptPointResult.Value;
        #endregion

        #region INTRODUCO PUNTO FINALE
        oPrmptPointOption = new PromptPointOptions("\nIntroduci o seleziona il nuovo punto di inserimento : ");
        oPrmptPointResult = ed.GetPoint(oPrmptPointOption);
        if (oPrmptPointResult.Status != PromptStatus.OK) { return false; }
        Point3d oEndPoint = oPrmptPointResult.Value;
        #endregion

        // The displacement is the end point minus the reference point. For example, a reference of
        // (2,3,0) and an end of (12,8,0) move every text by (10,5,0).
        double dX = oEndPoint.X - oRirePoint.X;
        double dY = oEndPoint.Y - oRirePoint.Y;
        double dZ = oEndPoint.Z - oRirePoint.Z;

        ObjectId oRectId = ObjectId.Null;
        Autodesk.AutoCAD.ApplicationServices.Document oDoc = ZenriTra.Program.AnpDocument.ActiveDocument;
        using (oDoc.LockDocument())
        {
          using (Transaction oDbTransaction = oDoc.Database.TransactionManager.StartTransaction())
          {
            foreach (ObjectId cTextId in cTextIds)
            {
              DBObject oObj = oDbTransaction.GetObject(cTextId, OpenMode.ForWrite);
              MText oText = oObj as MText;
              // A DBText is moved with a displacement matrix, which shifts all of its points
              // together, including any alignment point.
              if (oText == null) { ((DBText)oObj).TransformBy(Matrix3d.Displacement(new Vector3d(dX, dY, dZ))); continue; }
              // An MText has a single Location, so the same offset is added to each coordinate.
              Point3d oPoint = new Point3d(oText.Location.X + dX, oText.Location.Y + dY, oText.Location.Z + dZ);
              oText.Location = oPoint;
            }
            oDbTransaction.Commit();
          }
        }
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
    /// <summary>
    /// cambia il fattore di larghezza
    /// </summary>
    /// <param name="cTextIds"></param>
    /// <param name="ed"></param>
    /// <returns></returns>
    private static bool CambiaFattoreLarghezzaTest(ObjectId[] cTextIds, Editor ed)
    {
      try
      {
        #region RICHIESTA AL UTENTE
        // The factor must be positive. The default of 1.0 keeps characters at their normal width.
        PromptDoubleOptions oPrmptDblOption = new PromptDoubleOptions("\nNuovo fattore di larghezza caratteri : ");
        oPrmptDblOption.DefaultValue = 1.0;
        oPrmptDblOption.UseDefaultValue = true;
        oPrmptDblOption.AllowZero = false;
        oPrmptDblOption.AllowNegative = false;
        oPrmptDblOption.AllowNone = false;
        PromptDoubleResult oPrmptDblResult = ed.GetDouble(oPrmptDblOption);
        if (oPrmptDblResult.Status != PromptStatus.OK) { return false; }
        double dWFactor = oPrmptDblResult.Value;
        #endregion

        ObjectId oRectId = ObjectId.Null;
        Autodesk.AutoCAD.ApplicationServices.Document oDoc = ZenriTra.Program.AnpDocument.ActiveDocument;
        using (oDoc.LockDocument())
        {
          Database oDb = oDoc.Database;
          using (Transaction oDbTransaction = oDb.TransactionManager.StartTransaction())
          {
            //Apro il BlockTable per la lettura
            BlockTable oDbBlockTable = (BlockTable)oDbTransaction.GetObject(oDb.BlockTableId, OpenMode.ForRead);
            foreach (ObjectId cTextId in cTextIds)
            {
              DBObject oObj = oDbTransaction.GetObject(cTextId, OpenMode.ForWrite);
              MText oText = oObj as MText;
              // A DBText stores the factor as a property. An MText stores it as a format code
              // inside its contents.
              if (oText == null) { ((DBText)oObj).WidthFactor = dWFactor; continue; }
              // MText has no width factor property, so the factor is applied as an inline \W
              // format code, in place of any \W code the text already has.
              string csContents = System.Text.RegularExpressions.Regex.Replace(oText.Contents, @"\\W[0-9.]+;", "");
              // InvariantCulture keeps a dot as the decimal separator in the \W code. For example,
              // contents "\W0.8;ABC" with a factor of 1.2 become "{\W1.2;ABC}". A second run with
              // 1.5 removes "\W1.2;" and gives "{\W1.5;{ABC}}".
              oText.Contents = "{\\W" + dWFactor.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";" + csContents + "}";
            }
            oDbTransaction.Commit();
          }
        }
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    private static bool CambiaAltezzaTesti(ObjectId[] cTextIds, Editor ed)
    {
      try
      {
        #region RICHIESTA AL UTENTE
        // Only a positive height is accepted. The default is 1.0 drawing units.
        PromptDoubleOptions oPrmptDblOption = new PromptDoubleOptions("\nNuova altezza caratteri : ");
        oPrmptDblOption.DefaultValue = 1.0;
        oPrmptDblOption.UseDefaultValue = true;
        oPrmptDblOption.AllowZero = false;
        oPrmptDblOption.AllowNegative = false;
        oPrmptDblOption.AllowNone = false;
        PromptDoubleResult oPrmptDblResult = ed.GetDouble(oPrmptDblOption);
        if (oPrmptDblResult.Status != PromptStatus.OK) { return false; }
        double dAltezza = oPrmptDblResult.Value;
        #endregion

        //IMPOSTO L'ALTEZZA DEL TESTO SELEZIONATO
        ObjectId oRectId = ObjectId.Null;
        Autodesk.AutoCAD.ApplicationServices.Document oDoc = ZenriTra.Program.AnpDocument.ActiveDocument;
        using (oDoc.LockDocument())
        {
          Database oDb = oDoc.Database;
          using (Transaction oDbTransaction = oDb.TransactionManager.StartTransaction())
          {
            //Apro il BlockTable per la lettura
            BlockTable oDbBlockTable = (BlockTable)oDbTransaction.GetObject(oDb.BlockTableId, OpenMode.ForRead);
            foreach (ObjectId cTextId in cTextIds)
            {
              DBObject oObj = oDbTransaction.GetObject(cTextId, OpenMode.ForWrite);
              MText oText = oObj as MText;
              // DBText exposes its height as Height, while MText uses TextHeight. Both receive the
              // same value.
              if (oText == null) { ((DBText)oObj).Height = dAltezza; continue; }
              oText.TextHeight = dAltezza;
            }
            oDbTransaction.Commit();
          }
        }
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
    /// <summary>
    /// Looks up extended data registered under the application name formed by the decimal text of
    /// a1. In each found list, the first entry whose type code equals a1 is replaced with a new
    /// entry holding mod. For example, with a1 = 1000 it reads the application "1000" and replaces
    /// its first 1000-coded entry.
    /// </summary>
    private static void Magic(ObjectId[] lise, int a1, object mod)
    {
      int i = 0;
      Autodesk.AutoCAD.ApplicationServices.Document oDoc = ZenriTra.Program.AnpDocument.ActiveDocument;
      using (oDoc.LockDocument())
      {
        using (Transaction oDbTransaction = oDoc.Database.TransactionManager.StartTransaction())
        {
          for (; i < lise.Length; i++)
          {
            ObjectId id = lise[i];
            // Objects are opened for read because most objects may carry no data for that
            // application.
            DBObject obj = oDbTransaction.GetObject(id, OpenMode.ForRead);
            ResultBuffer xdata = obj.GetXDataForApplication(a1.ToString());
            if (xdata != null)
            {
              TypedValue[] values = xdata.AsArray();
              for (int j = 0; j < values.Length; j++)
              {
                // Only the first matching entry is replaced. The break leaves later entries with
                // the same code unchanged.
                if (values[j].TypeCode == a1)
                {
                  values[j] = new TypedValue(a1, mod);
                  break;
                }
              }
              // The object is upgraded to write only while the rebuilt buffer is assigned, then
              // returned to read. The list is written back even when no entry matched.
              obj.UpgradeOpen();
              obj.XData = new ResultBuffer(values);
              obj.DowngradeOpen();
            }
          }
          oDbTransaction.Commit();
        }
      }
      System.Console.WriteLine("Operation completed.");
    }

  }
}
