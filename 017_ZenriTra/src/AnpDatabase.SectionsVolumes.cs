/*
 * Rebuilds in-memory model objects (AnpSection, AnpSurfaceGradoni, AnpVasca, AnpVolumeModel) from
 * the drawing, reading each one's settings from extended data stored under AnpCommon.AppXDataName
 * on the objects that AnpBlockMng returns for a given block name. Each loader allocates its output
 * list first, returns false only when the document is gone (or, for sections, when the profile has
 * no points), and otherwise returns true even if nothing was found. Handles stored as decimal text
 * in the extended data are turned back into ObjectIds through AnpPromptMng, or kept as raw long
 * values. Point-type keys point to Line entities whose StartPoint carries the stored coordinate.
 * The section loader uses the transaction-based helpers, while the other three lock the active
 * document and read each block inside its own try/catch.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Microsoft.Win32;
using MetadataExtractor;
using ActivationKeyCode;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;

using Trans = Autodesk.AutoCAD.DatabaseServices.TransactionManager;


namespace ZenriTra
{
  public partial class AnpDatabase
  {
    /// <summary>
    /// Collects the sections linked to cProfile and fills each from its extended data. Where
    /// possible it also works out the section's progressive distance along the profile by
    /// intersecting the section line with the profile's polyline points.
    /// </summary>
    public bool LoadSectionsProfileFromDbTr(AnpProfile cProfile, out List<AnpSection> cSectionsList)
    {
      // The list is created before the early returns, so callers always get a non-null list, which
      // is empty on failure.
      cSectionsList = new List<AnpSection>();
      if (Program.AnpDocument.DocumentDestroyed)
        return false;
      // These profile vertices feed the 2D intersection below. Without any points there is nothing
      // to intersect, so the method stops with false.
      List<Point3d> aProfilePntList = cProfile.GetPoints3DFromPolyline3D();
      if (aProfilePntList.Count == 0)
        return false;
      List<ObjectId> oSectionsHBl;
      // If the block lookup fails, the loop is skipped and the method still returns true with an
      // empty list.
      if (AnpBlockMng.GetBlocksTransaction("ANP_SECTION", out oSectionsHBl))
        foreach (ObjectId entId in oSectionsHBl)
        {
          DBObject entDb;
          if (AnpPromptMng.GetEntityByIdTr(entId, out entDb))
          {
            AnpPromptMng.GetEntityByIdTr(entId, out entDb);
              string sValue;
              // A section belongs to this profile only when its ANP_SECTION_BLKID text exactly
              // matches cProfile.Handle.ToString(), using ordinal, case-sensitive equality.
              // Missing or empty values exclude the block.
              if (Program.AnpDocument.Database.GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", out sValue))
                  if (sValue != "")
                  if (String.Equals(sValue, cProfile.Handle.ToString()))//appartiene al profilo corrente
                  {
                    // The section wraps the block's ObjectId and keeps the numeric value of the
                    // block's handle.
                    AnpSection cSection = new AnpSection(entId);
                    cSection.Handle = entDb.Handle.Value;
                    cSection.Profile = cProfile;
                    // The flag is declared inside the per-section block, so it starts false for
                    // every section.
                    bool bAlreadyFoundedCoordZero = false;
                    ObjectId oLineId;
                    DBObject entLine;
                    Line cSectionLine;
                    List<Point3d> aReturnedPntList;
                    int iGroup;
                    Point3d cPointFind;
                    double dLn;
                    // Line data is optional. Without ANP_SECTION_LINEID the section is still
                    // added, but with no LineId, SectionLine, Progressive, AssePointLine
                    // intersection or GroupNumber.
                    if (Program.AnpDocument.Database.GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_LINEID", out sValue))
                    {
                      // Convert.ToInt64 parses the stored handle as decimal text. A non-numeric
                      // value throws, and because this method has no try/catch, the exception
                      // leaves the method.
                      AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(sValue), out oLineId);
                      cSection.LineId = oLineId;
                      AnpPromptMng.GetEntityByIdTr(oLineId, out entLine);
                      cSectionLine = entLine as Line;
                      // If the handle does not resolve to a Line, continue skips the whole
                      // section, so it is never added to the list.
                      if (cSectionLine == null)
                        continue;
                      // The start point's Z is tested first and the end point's Z is the fallback.
                      // If either endpoint has an elevation, the line is rewritten at Z=0 keeping
                      // its XY. For example, (10,5,3)-(20,5,0) becomes (10,5,0)-(20,5,0).
                      cPointFind = cSectionLine.StartPoint;
                      if (cPointFind.Z == 0)
                        cPointFind = cSectionLine.EndPoint;
                      if (cPointFind.Z != 0)
                        AnpPromptMng.SetLinePositionTr(oLineId, new Point3d(cSectionLine.StartPoint.X, cSectionLine.StartPoint.Y, 0.0), new Point3d(cSectionLine.EndPoint.X, cSectionLine.EndPoint.Y, 0.0));
                      cSection.LineColorIndex = (short)cSectionLine.ColorIndex;
                      cSection.SectionLine = cSectionLine;
                      // The intersection is computed in plan between the profile vertices and the
                      // section line's endpoints. The returned integer is stored as GroupNumber,
                      // and only the first returned point is used.
                      iGroup = AnpPolylineMng.GetIntersectPoints2DTr(aProfilePntList, cSectionLine.StartPoint, cSectionLine.EndPoint, out aReturnedPntList);
                      if (aReturnedPntList.Count > 0)
                      {
                        // Progressive is the distance along the profile from its origin to the
                        // first intersection point, as computed by cProfile.GetDistFromOrigin.
                        if (cProfile.GetDistFromOrigin(aReturnedPntList[0], out dLn))
                        {
                          // A zero distance seen while the flag is false only sets the flag and
                          // keeps Progressive at 0. A zero seen with the flag already set is
                          // replaced by the full profile length.
                          if (dLn == 0 && !bAlreadyFoundedCoordZero)
                            bAlreadyFoundedCoordZero = true;
                          else if (dLn == 0)
                            dLn = cProfile.Length();
                          cSection.Progressive = dLn;
                        }
                        else
                          cSection.Progressive = -1;
                        // These are set only when an intersection exists. Otherwise AssePointLine
                        // keeps its constructed value and GroupNumber is left unset.
                        cSection.AssePointLine = aReturnedPntList[0];
                        cSection.GroupNumber = iGroup;
                      }
                    }
                    // The section is added now. Every later assignment changes the same object, so
                    // the list entry receives the remaining fields too.
                    cSectionsList.Add(cSection);
                    // A missing name key leaves the section with an empty name rather than null.
                    if (Program.AnpDocument.Database.GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_NAME", out sValue))
                      cSection.Name = sValue;
                    else
                      cSection.Name = "";
                    double x;
                    // The stored elevation replaces only the Z of AssePointLine. For example, an
                    // intersection at (100,50,0) with "12.5" stored gives (100,50,12.5).
                    if (GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_PNTASSEQUOTA", out sValue))
                    {
                      x = AnpCommon.ConvertToDouble(sValue);
                      cSection.AssePointLine = new Point3d(cSection.AssePointLine.X, cSection.AssePointLine.Y, x);
                    }
                    ObjectId oObjId;
                    // For handle-type keys like this one, the lookup's return value is not
                    // checked, so the property receives whatever the out parameter holds after the
                    // call.
                    if (GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_PLSECTIONID", out sValue))
                    {
                      AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(sValue), out oObjId);
                      cSection.PolylineSectionId = oObjId;
                    }
                    DBObject entPnt;
                    Line cLine;
                    // Point-type keys: the handle refers to a Line whose StartPoint is the stored
                    // point. If the entity is not a Line, the property keeps its previous value.
                    if (Program.AnpDocument.Database.GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_PNTASSEID", out sValue))
                    {
                      AnpPromptMng.GetEntityByHandleTr(Convert.ToInt64(sValue), out entPnt);
                      cLine = entPnt as Line;
                      if (cLine != null)
                        cSection.AssePointSection = cLine.StartPoint;
                    }
                    DBObject entPnt1;
                    Line cLine1;
                    if (Program.AnpDocument.Database.GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_PNTASSEDRAWID", out sValue))
                    {
                      AnpPromptMng.GetEntityByHandleTr(Convert.ToInt64(sValue), out entPnt1);
                      cLine1 = entPnt1 as Line;
                      if (cLine1 != null)
                        cSection.AssePointDrawSection = cLine1.StartPoint;
                    }
                    ObjectId oGroupId;
                    if (Program.AnpDocument.Database.GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_GPID", out sValue))
                    {
                      AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(sValue), out oGroupId);
                      cSection.GroupId = oGroupId;
                    }
                    ObjectId oPicchettiGroupId;
                    // This key is read from the section block even though it carries the
                    // ANP_PROFILE_ prefix.
                    if (Program.AnpDocument.Database.GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_PROFILE_SECTPICCHGPID", out sValue))
                    {
                      AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(sValue), out oPicchettiGroupId);
                      cSection.PicchettiGroupId = oPicchettiGroupId;
                    }
                    ObjectId oNameId;
                    if (Program.AnpDocument.Database.GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_NAMEID", out sValue))
                    {
                      AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(sValue), out oNameId);
                      cSection.NameId = oNameId;
                    }
                    ObjectId oTextId;
                    if (Program.AnpDocument.Database.GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_TEXTID", out sValue))
                    {
                      AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(sValue), out oTextId);
                      cSection.TextId = oTextId;
                    }
                    DBObject entPnt2;
                    Line cLine2;
                    if (Program.AnpDocument.Database.GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_PNTID", out sValue))
                    {
                      AnpPromptMng.GetEntityByHandleTr(Convert.ToInt64(sValue), out entPnt2);
                      cLine2 = entPnt2 as Line;
                      if (cLine2 != null)
                        cSection.PointRef = cLine2.StartPoint;
                    }
                    ObjectId oPolyId;
                    if (GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_POLYTRACC3DID", out sValue))
                    {
                      // Unlike the other handles, this value is passed as text to
                      // GetObjectIdByHandleTr instead of being parsed with Convert.ToInt64 first.
                      AnpPromptMng.GetObjectIdByHandleTr(sValue, out oPolyId);
                      cSection.Polylinen3dTracciatoId = oPolyId;
                    }
                    DBObject entPnt3;
                    Line cLine3;
                    if (Program.AnpDocument.Database.GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_PNTASSEPROJID", out sValue))
                    {
                      AnpPromptMng.GetEntityByHandleTr(Convert.ToInt64(sValue), out entPnt3);
                      cLine3 = entPnt3 as Line;
                      if (cLine3 != null)
                        cSection.AssePointSectionProj = cLine3.StartPoint;
                    }
                    DBObject entPnt4;
                    Line cLine4;
                    if (Program.AnpDocument.Database.GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_SECTPNTBRIGHTBOTTOM", out sValue))
                    {
                      AnpPromptMng.GetEntityByHandleTr(Convert.ToInt64(sValue), out entPnt4);
                      cLine4 = entPnt4 as Line;
                      if (cLine4 != null)
                        cSection.BordoRightBottom = cLine4.StartPoint;
                    }
                    DBObject entPnt5;
                    Line cLine5;
                    if (Program.AnpDocument.Database.GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_SECTPNTBLEFTTOP", out sValue))
                    {
                      AnpPromptMng.GetEntityByHandleTr(Convert.ToInt64(sValue), out entPnt5);
                      cLine5 = entPnt5 as Line;
                      if (cLine5 != null)
                      {
                        cSection.BordoLeftTop = cLine5.StartPoint;
                        double dDrawYOrig;
                        // The line itself can carry a Y offset in its own extended data, which is
                        // added to its start Y and drops Z. For example, start (40,100,7) with "5"
                        // stored gives (40,105,0). Without the key, the full StartPoint, including
                        // Z, is kept.
                        if (Program.AnpDocument.Database.GetXDataTransaction(cLine5.ObjectId, AnpCommon.AppXDataName, "ANP_LINE_SECTPNTBLEFTTOP", out sValue))
                        {
                          dDrawYOrig = AnpCommon.ConvertToDouble(sValue) + cLine5.StartPoint.Y;
                          cSection.BordoLeftTop = new Point3d(cLine5.StartPoint.X, dDrawYOrig, 0);
                        }
                      }
                    }
                    ObjectId oPolylineProjId;
                    if (GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJID", out sValue))
                    {
                      AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(sValue), out oPolylineProjId);
                      cSection.PolylineProjId = oPolylineProjId;
                    }
                    // Both extents are parsed with AnpCommon.ConvertToDouble and are left
                    // unchanged when their key is absent.
                    if (GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_INGLEFT", out sValue))
                      cSection.IngombroLeft = AnpCommon.ConvertToDouble(sValue);
                    if (GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_INGRIGTH", out sValue))
                      cSection.IngombroRigth = AnpCommon.ConvertToDouble(sValue);
                    ObjectId oQuotaRif;
                    DBObject entQuotaRif;
                    // Here the handle lookup's result is checked, so PointQuotaRif is set only
                    // when the handle resolves and refers to a Line.
                    if (GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_QUOTARIF", out sValue))
                      if (AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(sValue), out oQuotaRif))
                      {
                        AnpPromptMng.GetEntityByIdTr(oQuotaRif, out entQuotaRif);
                        Line cQuotaRifLine = entQuotaRif as Line;
                        if (cQuotaRifLine != null)
                          cSection.PointQuotaRif = cQuotaRifLine.StartPoint;
                      }
                    // Only "0" and "1" change InvertName. Any other stored value leaves it as
                    // constructed.
                    if (GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_INVERTNAME", out sValue))
                    {
                      if (sValue == "0")
                        cSection.InvertName = false;
                      else if (sValue == "1")
                        cSection.InvertName = true;
                    }
                    // The numeric reference elevation is read independently of the PointQuotaRif
                    // point above.
                    if (GetXDataTransaction(entDb, AnpCommon.AppXDataName, "ANP_SECTION_QUOTARIFVAL", out sValue))
                    {
                      cSection.QuotaRif = AnpCommon.ConvertToDouble(sValue);
                    }
                  }
          }
        }
      // True means the document and profile were usable, not that any section matched.
      return true;
    }
    /// <summary>
    /// Rebuilds every named AnpSurfaceGradoni from blocks called ANP_SURFGRADONI, using the
    /// non-transaction helpers while the active document is locked.
    /// </summary>
    public bool LoadSuperficiGradoniFromDb(out List<AnpSurfaceGradoni> cSurfacesList)
    {
      cSurfacesList = new List<AnpSurfaceGradoni>();
      if (Program.AnpDocument.DocumentDestroyed)
        return false;
      // The lock is held for the whole loop and is released by the using block even if an
      // exception escapes.
      using (Program.AnpDocument.ActiveDocument.LockDocument())
      {
        List<ObjectId> oSurfaceHBl;
        if (AnpBlockMng.GetBlocks("ANP_SURFGRADONI", out oSurfaceHBl))
          foreach (ObjectId entId in oSurfaceHBl)
          {
            // Each block is read inside its own try, and the empty catch swallows any failure such
            // as a bad number. A surface that was already added stays in the list with the fields
            // read so far, and the loop moves on to the next block.
            try
            {
              DBObject entDb;
              if (AnpPromptMng.GetEntityById(entId, out entDb))
              {
                string sValue;
                // The name key is required. A block with a missing or empty name produces no
                // surface.
                if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_SURFGRADONI_NAME", out sValue))
                {
                  if (string.IsNullOrEmpty(sValue))
                    continue;
                  AnpSurfaceGradoni cSurf = new AnpSurfaceGradoni();
                  cSurf.Name = sValue;
                  cSurf.ObjectId = entId;
                  // The surface is added before its remaining fields are read, so a later
                  // exception still leaves it in the list.
                  cSurfacesList.Add(cSurf);
                  ObjectId oGroupId;
                  if (Program.AnpDocument.Database.GetXData(entDb, AnpCommon.AppXDataName, "ANP_SURFGRADONI_GPID", out sValue))
                  {
                    AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oGroupId);
                    cSurf.GroupId = oGroupId;
                  }
                  long lModelHandle;
                  if (Program.AnpDocument.Database.GetXData(entDb, AnpCommon.AppXDataName, "ANP_SURFGRADONI_MODEL", out sValue))
                  {
                    // The model handle is kept as a raw long and is not resolved to an ObjectId
                    // here.
                    lModelHandle = Convert.ToInt64(sValue);
                    cSurf.ModelHandle = lModelHandle;
                  }
                  ObjectId oPolyId;
                  if (Program.AnpDocument.Database.GetXData(entDb, AnpCommon.AppXDataName, "ANP_SURFGRADONI_PLID", out sValue))
                  {
                    AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oPolyId);
                    cSurf.PolyId = oPolyId;
                  }
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_SURFGRADONI_QUOTAS", out sValue))
                    cSurf.QuotaStart = AnpCommon.ConvertToDouble(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_SURFGRADONI_PEDATA", out sValue))
                    cSurf.Pedata = AnpCommon.ConvertToDouble(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_SURFGRADONI_ALZATA", out sValue))
                    cSurf.Alzata = AnpCommon.ConvertToDouble(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_SURFGRADONI_ANGOLO", out sValue))
                    cSurf.AngoloPendenza = AnpCommon.ConvertToDouble(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_SURFGRADONI_NUMPEDATE", out sValue))
                    cSurf.NumPedate = Convert.ToInt32(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_SURFGRADONI_CREAVASCA", out sValue))
                  {
                    // Here any value other than "0" counts as true. The volume loader instead
                    // accepts only "0" or "1".
                    if (sValue == "0")
                      cSurf.CreaVasca = false;
                    else
                      cSurf.CreaVasca = true;
                  }
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_SURFGRADONI_QUOTESUP", out sValue))
                  {
                    if (sValue == "0")
                      cSurf.QuoteSup = false;
                    else
                      cSurf.QuoteSup = true;
                  }
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_SURFGRADONI_SURFEXT", out sValue))
                  {
                    if (sValue == "0")
                      cSurf.CreateSurfExtern = false;
                    else
                      cSurf.CreateSurfExtern = true;
                  }
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_SURFGRADONI_CONVESSI", out sValue))
                  {
                    if (sValue == "0")
                      cSurf.CreaSurfConvessa = false;
                    else
                      cSurf.CreaSurfConvessa = true;
                  }
                }
              }
            }
            catch { }
          }
      }
      // Returns true whenever the document exists, whether or not any blocks were found or read.
      return true;
    }
    /// <summary>
    /// Rebuilds every named AnpVasca from blocks called ANP_VASCA, following the same lock,
    /// per-block try/catch, required-name pattern as the stepped-surface loader.
    /// </summary>
    public bool LoadVascheFromDb(out List<AnpVasca> cVascheList)
    {
      cVascheList = new List<AnpVasca>();
      if (Program.AnpDocument.DocumentDestroyed)
        return false;
      using (Program.AnpDocument.ActiveDocument.LockDocument())
      {
        List<ObjectId> oVascaHBl;
        if (AnpBlockMng.GetBlocks("ANP_VASCA", out oVascaHBl))
          foreach (ObjectId entId in oVascaHBl)
          {
            try
            {
              DBObject entDb;
              if (AnpPromptMng.GetEntityById(entId, out entDb))
              {
                string sValue;
                if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_NAME", out sValue))
                {
                  // A block with a missing or empty name produces no AnpVasca entry.
                  if (string.IsNullOrEmpty(sValue))
                    continue;
                  AnpVasca cVasca = new AnpVasca();
                  cVasca.Name = sValue;
                  cVasca.ObjectId = entId;
                  // The basin is added before its optional fields, so a parse failure later in the
                  // block leaves a partly filled entry.
                  cVascheList.Add(cVasca);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_ANGLES", out sValue))
                    cVasca.AngleS = AnpCommon.ConvertToDouble(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_ANGLEE", out sValue))
                    cVasca.AngleE = AnpCommon.ConvertToDouble(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_CAMP", out sValue))
                    cVasca.Campionamento = AnpCommon.ConvertToDouble(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_MODEL", out sValue))
                    cVasca.ModelHandle = Convert.ToInt64(sValue);
                  ObjectId oGroupId;
                  if (Program.AnpDocument.Database.GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_GPID", out sValue))
                  {
                    AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oGroupId);
                    cVasca.GroupId = oGroupId;
                  }
                  ObjectId oPolyId;
                  if (Program.AnpDocument.Database.GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_POLYID", out sValue))
                  {
                    AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oPolyId);
                    cVasca.PolyId = oPolyId;
                  }
                  ObjectId oPolyBaseArgId;
                  if (Program.AnpDocument.Database.GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_POLYIDBASEARGINE", out sValue))
                  {
                    AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oPolyBaseArgId);
                    cVasca.PolyBaseArgineId = oPolyBaseArgId;
                  }
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_MODELPRJ", out sValue))
                    cVasca.ModelProjHandle = Convert.ToInt64(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_COLORMODELPRJ", out sValue))
                    cVasca.ColorProjIndex = Convert.ToInt16(sValue);
                  // The layer name is copied as stored, without any check.
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_LAYERNAME", out sValue))
                    cVasca.LayerName = sValue;
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_QUOTABASE", out sValue))
                    cVasca.QuotaBase = AnpCommon.ConvertToDouble(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_ARGINEH", out sValue))
                    cVasca.ArgineHeight = AnpCommon.ConvertToDouble(sValue);
                  // Embankment height and width are parsed with AnpCommon.ConvertToDouble, like
                  // the other numeric settings.
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_ARGINEW", out sValue))
                    cVasca.ArgineWidth = AnpCommon.ConvertToDouble(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_MODELPRJ", out sValue))
                    cVasca.ModelProjHandle = Convert.ToInt64(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VASCA_MODELPRJARGINI", out sValue))
                    cVasca.ModelProjArginiHandle = Convert.ToInt64(sValue);
                }
              }
            }
            catch { }
          }
      }
      // Returns true once the document is available, even when the list stays empty.
      return true;
    }
    /// <summary>
    /// Rebuilds every named AnpVolumeModel from blocks called ANP_VOLUME, following the same lock,
    /// per-block try/catch, required-name pattern as the loaders above.
    /// </summary>
    public bool LoadVolumiFromDb(out List<AnpVolumeModel> cVolumiList)
    {
      cVolumiList = new List<AnpVolumeModel>();
      if (Program.AnpDocument.DocumentDestroyed)
        return false;
      using (Program.AnpDocument.ActiveDocument.LockDocument())
      {
        List<ObjectId> oVolumiHBl;
        if (AnpBlockMng.GetBlocks("ANP_VOLUME", out oVolumiHBl))
          foreach (ObjectId entId in oVolumiHBl)
          {
            try
            {
              DBObject entDb;
              if (AnpPromptMng.GetEntityById(entId, out entDb))
              {
                string sValue;
                if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VOLUME_NAME", out sValue))
                {
                  // An empty or missing name skips the block, so no unnamed volume is created.
                  if (string.IsNullOrEmpty(sValue))
                    continue;
                  // The name goes into the constructor, unlike the other models, which set Name
                  // afterwards.
                  AnpVolumeModel cVolume = new AnpVolumeModel(sValue);
                  cVolume.ObjectId = entId;
                  cVolumiList.Add(cVolume);
                  // Grid steps are parsed with AnpCommon.ConvertToDouble and keep their
                  // constructed values when absent.
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOX", out sValue))
                    cVolume.PassoX = AnpCommon.ConvertToDouble(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOY", out sValue))
                    cVolume.PassoY = AnpCommon.ConvertToDouble(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VOLUME_MODELHANDLE", out sValue))
                    cVolume.ModelHandle = Convert.ToInt64(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VOLUME_MODELPROJHANDLE", out sValue))
                    cVolume.ModelProjHandle = Convert.ToInt64(sValue);
                  if (Program.AnpDocument.Database.GetXData(entDb, AnpCommon.AppXDataName, "ANP_VOLUME_POLYID", out sValue))
                  {
                    ObjectId oPolylineId;
                    // The polyline handle is resolved to an ObjectId. The lookup's success is not
                    // checked before assigning.
                    AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oPolylineId);
                    cVolume.PolylineId = oPolylineId;
                  }
                  // Boolean flags here change only on exactly "0" or "1", so any other stored text
                  // leaves the constructed default.
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWAREE", out sValue))
                  {
                    if (sValue == "0")
                      cVolume.DrawAree = false;
                    else if (sValue == "1")
                      cVolume.DrawAree = true;
                  }
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWTRIANGLES", out sValue))
                  {
                    if (sValue == "0")
                      cVolume.DrawTriangles = false;
                    else if (sValue == "1")
                      cVolume.DrawTriangles = true;
                  }
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VOLUME_PRINTRPT", out sValue))
                  {
                    if (sValue == "0")
                      cVolume.PrintReport = false;
                    else if (sValue == "1")
                      cVolume.PrintReport = true;
                  }
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VOLUME_ISHORIZ", out sValue))
                  {
                    if (sValue == "0")
                      cVolume.IsHoriz = false;
                    else if (sValue == "1")
                      cVolume.IsHoriz = true;
                  }
                  // The base elevation is read independently of the DrawSurfaceBase flag that
                  // follows.
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VOLUME_QUOTABASE", out sValue))
                    cVolume.QuotaBase = AnpCommon.ConvertToDouble(sValue);
                  if (GetXData(entDb, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWSURFBASE", out sValue))
                  {
                    if (sValue == "0")
                      cVolume.DrawSurfaceBase = false;
                    else if (sValue == "1")
                      cVolume.DrawSurfaceBase = true;
                  }
                  // The base-surface handle is resolved to an ObjectId and stored as
                  // ModelPianoBaseId.
                  if (Program.AnpDocument.Database.GetXData(entDb, AnpCommon.AppXDataName, "ANP_VOLUME_MODELSURFBASE", out sValue))
                  {
                    ObjectId oModelSurfaceBaseId;
                    AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sValue), out oModelSurfaceBaseId);
                    cVolume.ModelPianoBaseId = oModelSurfaceBaseId;
                  }
                }
              }
            }
            catch { }
          }
      }
      // Returns true whenever the document exists, regardless of how many volumes were read.
      return true;
    }
  }
}
