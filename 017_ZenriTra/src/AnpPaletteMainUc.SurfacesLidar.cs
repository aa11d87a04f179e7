#region Using directives

using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

using Acad = Autodesk.AutoCAD.ApplicationServices.Application;

using Autodesk.AutoCAD.DatabaseServices;
using System.IO;
using ZenriTra.Dialogs.Punti;
using System.Diagnostics;

using System.Windows.Forms;
using System.Drawing;
using ZenriTra.Properties;
using ZenriTra.SurfaceMngr;
#endregion

namespace ZenriTra
{
   /// <summary>
   /// Класс определяет основной элемент интерфейса палитры.
   /// </summary>
   public partial class AnpPaletteMainUc : System.Windows.Forms.UserControl
   {
      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Delete profilo".
      /// </summary>
      private void m_mnuProfiloFileDelete_Click(object sender, EventArgs e)
      {
         TreeNode obSelectedNode = m_TreeViewMenu.SelectedNode;
         if (obSelectedNode == null)
            return;

         // Проверка типа тэга.
         AnpProfile obProfile = obSelectedNode.Tag as AnpProfile;
         if (obProfile == null)
            return;

         if (MessageBox.Show(AnpCustomResource.msgSureDelObjectSel,
                             "",
                             MessageBoxButtons.YesNo,
                             MessageBoxIcon.Warning) == DialogResult.No)
            return;

         // Удалить блок.
         AnpBlockMng.Delete(obProfile.ObjectId);

         // Очистить и удалить группы.
         obProfile.ClearGroup();

         // ...и всё остальное.
         AnpPromptMng.DeleteEntity(obProfile.PolylineProjId);

         // Чтобы к профилю больше не привязывался профиль в базе, затереть его XDATA.
         Program.AnpDocument.Database.SetXData(obProfile.ObjectId,
                                               AnpCommon.AppXDataName,
                                               "ANP_PROFILE_NAME",
                                               "");

         Program.AnpDocument.Database.SetXData(obProfile.ObjectId,
                                               AnpCommon.AppXDataName,
                                               "ANP_PROFILE_SECTCREATE",
                                               "0");

         // Удалить из дерева.
         m_TreeViewMenu.SelectedNode.Remove();
      }

      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Properties file".
      /// </summary>
      private void m_mnuProfiloFileProprieta_Click(object sender, EventArgs e)
      {
         TreeNode obSelectedNode = m_TreeViewMenu.SelectedNode;
         if (obSelectedNode == null)
            return;

         // Проверка типа тэга.
         AnpProfile obProfile = obSelectedNode.Tag as AnpProfile;
         if (obProfile == null)
            return;
         // The profile counts as modified unless its polyline id is non-null, valid and not
         // erased. The flag tells the dialog whether the linked polyline is still usable.
         bool bolModified = true;

         if (!obProfile.PolylineId.IsNull)
         {
            if (obProfile.PolylineId.IsValid)
            {
               if (!obProfile.PolylineId.IsErased)
                  bolModified = false;
            }
         }

         // Модальный диалог.
         Autodesk.AutoCAD.ApplicationServices.
            Application.ShowModalDialog(new AnpProfileFromFileDlg(obProfile, true, bolModified));

         // Перерисовка.
         InitializeControl();
      }

      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Report rototraslazione".
      /// </summary>
      private void m_mnuReportRototraslazione_Click(object sender, EventArgs e)
      {
         TreeNode obSelectedNode = m_TreeViewMenu.SelectedNode;
         if (obSelectedNode == null)
            return;

         // Проверка типа тэга.
         AnpGroupPoints obPoints = obSelectedNode.Tag as AnpGroupPoints;
         if (obPoints == null)
            return;

         // Проверки.
         if (obPoints.RotoPointsFrom.Count == 0)
            return;

         // Лист с результатами, можно модально.
         Autodesk.AutoCAD.
            ApplicationServices.Application.ShowModalDialog(new AnpPointsRotResultDlg(obPoints.RotoPointsFrom,
                                                                                      obPoints.RotoPointsTo,
                                                                                      obPoints.RotoScartoMedio,
                                                                                      obPoints.RotoAngolo,
                                                                                      obPoints.RotoScala,
                                                                                      obPoints.RotoDislivelloMedio));
      }


      /// <summary>
      /// Обрабатывает событие "мышь двигается по m_TreeViewMenu".Here we show the tooltip for each node we are entering.
      /// </summary>
      private void m_TreeViewMenu_MouseMove(object sender, MouseEventArgs e)
      {
         string csToolTip = "";
         try
         {

            TreeNode oNode = m_TreeViewMenu.GetNodeAt(new Point(e.X, e.Y));

            if (oNode == null)
            {
               // Resetting the previous tip text when the pointer is over no node makes the next
               // node always show its tip, even when it repeats the last one.
               m_csToolTipPrec = string.Empty;
               toolTip1.SetToolTip(m_TreeViewMenu, string.Empty);
               toolTip1.RemoveAll();
               return;
            }
            csToolTip = oNode.ToolTipText;

            if (oNode.Tag is AnpModel)
               toolTip1.ToolTipTitle = ((AnpModel)oNode.Tag).Name + "   ";

            // The tip is shown again only when the text changes. Calling Show on every mouse move
            // would make it flicker and restart while the pointer stays on one node.
            if (m_csToolTipPrec != csToolTip)
               toolTip1.Show(csToolTip, this, e.X + 35, e.Y + 5);

            m_csToolTipPrec = csToolTip;

         }
         catch
         { }
      }


      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Crea Gruppo".
      /// </summary>
      private void m_mnuCreaGruppo_Click(object sender, EventArgs e)
      {
         AnpGroupMng.CreateGroup();
      }

      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Separa Gruppo".
      /// </summary>
      private void m_mnuSeparaGruppo_Click(object sender, EventArgs e)
      {
         AnpGroupMng.SeparaGruppo();
      }


      #region поверхность 
      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Surface union".
      /// </summary>
      private void m_mnuSurfaceUnion_Click(object sender, EventArgs e)
      {
         Program.AnpDocument.Database.LoadSurfacesFromDb(out List<AnpSurface> lsSurface);

         // Поиск свободого имени
         int iI = 0;
         // The search starts at suffix 1 and counts up until a name is free. For example, if
         // msgSupUn+"1" and msgSupUn+"2" exist, the dialog suggests msgSupUn+"3".
         do
         {
            iI += 1;
         } while (ExistSuperficie(AnpCustomResource.msgSupUn + iI.ToString(),
                                  lsSurface));

         // Диалог создания поверхности.
         AnpSurfaceUnionDlg obDlg = new AnpSurfaceUnionDlg(AnpCustomResource.msgSupUn + iI.ToString());
         if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(obDlg) == DialogResult.Cancel)
            return;

         // Создание поверхности.
         AnpModel oModelBase = obDlg.ModelBase;
         List<AnpLayer> lsLayersSel = obDlg.LayersSel;
         short iColorIndex = obDlg.ColorIndex;
         string csSurfaceName = obDlg.SurfaceName;
         bool bIncludeSurfaces = obDlg.IncludeSurfaces;

         AnpSurfacesMng.CreateSurfaceUnion(csSurfaceName,
                                           oModelBase,
                                           lsLayersSel,
                                           iColorIndex,
                                           bIncludeSurfaces);

         // Перерисовать, чтобы отобразить новые объекты.
         InitializeControl();
      }
      #endregion

      /// <summary>
      /// Обрабатывает событие "мышь покинула пределы interface". We clean tooltipe shows everything
      /// </summary>
      private void AnpPaletteMainUc_MouseLeave(object sender, EventArgs e)
      {
         //Cleaning
         m_csToolTipPrec = string.Empty;
         toolTip1.SetToolTip(m_TreeViewMenu, string.Empty);
         toolTip1.RemoveAll();
      }

      /// <summary>  
      /// Обрабатывает событие "мышь покинула пределы m_TreeViewMenu".We clean tooltipe shows everything
      /// </summary>  
      private void m_TreeViewMenu_MouseLeave(object sender, EventArgs e)
      {
         //Cleaning
         m_csToolTipPrec = string.Empty;
         toolTip1.SetToolTip(m_TreeViewMenu, string.Empty);
         toolTip1.RemoveAll();
      }

      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Draw superficie di progetto".
      /// </summary>
      private void m_mnuDrawSuperficieDiProgetto_Click(object sender, EventArgs e)
      {
         TreeNode obSelectedNode = m_TreeViewMenu.SelectedNode;
         if (obSelectedNode == null)
            return;

         // Проверка типа тэга.
         AnpProfile obProfile = obSelectedNode.Tag as AnpProfile;
         if (obProfile == null)
            return;

         // Nel dialogo sarà possibile poi rigenerare la superficie qualmora non soddisfi i requisiti.
         Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSectionsSurfaceProjDlg(obProfile));

         // Перерисовать, чтобы отобразить новые объекты.
         InitializeControl();

         // The cursor is reset after the redraw, even though no wait cursor is set in this
         // handler.
         Cursor = Cursors.Arrow;
      }

      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Elimina superficie di progetto".
      /// </summary>
      private void m_mnuDeleteSuperficieDiProgetto_Click(object sender, EventArgs e)
      {
         TreeNode obSelectedNode = m_TreeViewMenu.SelectedNode;
         if (obSelectedNode == null)
            return;

         // Проверка типа тэга.
         AnpProfile obProfile = obSelectedNode.Tag as AnpProfile;

         // obProfile is not null-checked here, so a node whose tag is not an AnpProfile fails once
         // the user confirms.
         if (MessageBox.Show(AnpCustomResource.msgSureDelObjectSel,
                             "",
                             MessageBoxButtons.YesNo,
                             MessageBoxIcon.Warning) == DialogResult.No)
            return;

         // Clears the corridor groups and the profile-specific corridor layer. The layer name is
         // built from LayerCorridorTerr, an underscore and the upper-cased profile name.
         Cursor = Cursors.WaitCursor;

         // Удалить.
         AnpGroupMng.ClearGroup(obProfile.CorridorGroupId);
         AnpGroupMng.ClearGroup(obProfile.CorridorElementsGroupId);
         AnpLayerMng.Clear(AnpCommon.LayerCorridorTerr + "_" + obProfile.Name.ToUpper(), true);

         Cursor = Cursors.Arrow;
      }

      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Draw surface proj sect to sect".
      /// </summary>
      private void m_mnuDrawSurfProjSectToSect_Click(object sender, EventArgs e)
      {
         TreeNode obSelectedNode = m_TreeViewMenu.SelectedNode;
         if (obSelectedNode == null)
            return;

         AnpProfile obProfile = obSelectedNode.Tag as AnpProfile;

         this.Cursor = Cursors.WaitCursor;

         AnpSurfacesMng obSurfMng = new AnpSurfacesMng();
         obSurfMng.DrawSurfProjSectToSect(obProfile);

         // Перерисовать, чтобы отобразить новые объекты.
         InitializeControl(obProfile.Handle, false);

         this.Cursor = Cursors.Arrow;
      }

      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Elimina superficie di progetto".
      /// </summary>
      private void eliminaSuperficieDiProgettoToolStripMenuItem_Click(object sender, EventArgs e)
      {
         TreeNode obSelectedNode = m_TreeViewMenu.SelectedNode;
         if (obSelectedNode == null)
            return;

         // Проверка типа тэга.
         AnpProfile obProfile = obSelectedNode.Tag as AnpProfile;

         if (MessageBox.Show(AnpCustomResource.msgSureDelObjectSel,
                             "",
                             MessageBoxButtons.YesNo,
                             MessageBoxIcon.Warning) == DialogResult.No)
            return;

         Cursor = Cursors.WaitCursor;

         // Удалить.
         AnpGroupMng.ClearGroup(obProfile.CorridorGroupId);

         Cursor = Cursors.Arrow;
      }

      /// <summary>
      ///Показывает форму gestione finiche
      /// </summary>  
      private void m_mnuProfileGestioneFinche_Click(object sender, EventArgs e)
      {
         TreeNode obSelectedNode = m_TreeViewMenu.SelectedNode;
         if (obSelectedNode == null)
            return;

         // Проверка типа тэга.
         AnpProfile obProfile = obSelectedNode.Tag as AnpProfile;

         // The dialog edits nFiche through ref. The profile and its XDATA are updated only when
         // the dialog is not cancelled.
         AnpProfileFinche nFiche = obProfile.Finche;
         // Модальный диалог.
         if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpProfileGestFincheDlg(ref nFiche)) ==
             DialogResult.Cancel)
            return;

         obProfile.Finche = nFiche;

         AnpProfileMng obProfileMgr = new AnpProfileMng();
         obProfileMgr.SaveFincheProfiloXDATA(obProfile.ObjectId, nFiche);

         // Saving the settings and redrawing are separate steps. Answering No keeps the new XDATA
         // but leaves the drawn profile as it was.
         if (MessageBox.Show(AnpCustomResource.msgRedrawProfile2,
                             "",
                             MessageBoxButtons.YesNo,
                             MessageBoxIcon.Warning) == DialogResult.Yes)
         {
            ReDrawProfile(obProfile);
         }

         //For redraw Picture
         InitializeControl();
      }

      /// <summary>
      /// Разделяет полигон выбранными полилиниями.
      /// </summary>.  
      private void m_mnuSplitPolygon_Click(object sender, EventArgs e)
      {
         // Запросить полилинию к разделению.
         if (AnpPromptMng.SelectEntity(out Entity obPolySplit,
                                       "LWPOLYLINE,POLYLINE",
                                       AnpCustomResource.msgSelPolygonToDivid,
                                       "") > 0)
            return;

         //For polylines splitter
         //Запросить полилинии для разделения.
         if (AnpPromptMng.SelectEntities("LWPOLYLINE,POLYLINE",
                                         AnpCustomResource.msgSelPolyDivid,
                                         out ObjectId[] aobPolysSplitter) > 0)
            return;

         //Get points
         List<Point3d> lsPointsPolySplit = AnpPolylineMng.GetPoints3DFromPolyline(obPolySplit.ObjectId);
         List<ObjectId> lsPolysSplitter = new List<ObjectId>();
         lsPolysSplitter.AddRange(aobPolysSplitter);

         List<List<Point3d>> lsIntersPolys = new List<List<Point3d>>();
         // Every zone produced by the split is drawn as a new polyline. The source polygon and the
         // splitting polylines stay in the drawing.
         AnpUtil.SplitPolygon(lsPointsPolySplit, lsPolysSplitter, ref lsIntersPolys);

         // Drawing zones splitted by user polylines.
         foreach (var Pt3dPoly in lsIntersPolys)
            AnpPromptMng.DrawPolyline(Pt3dPoly, "", 1, false);
      }

      /// <summary>
      /// Показывает форму  вызывает диалоговое окно свойств точек.
      /// </summary>.  
      private void m_mnuProprietaPunti_Click(object sender, EventArgs e)
      {
         // Вызвать немодально.
         if (!Program.AnpProprietaPoints.Visible)
         {
            // Groups are loaded before the dialog is created, and a new dialog replaces the old
            // one only when the old one is hidden. A visible dialog is left open and not rebuilt.
            Program.AnpDocument.Database.LoadGroupsPoints(out List<AnpGroupPoints> lsGroupsPoints);
            Program.AnpProprietaPoints = new AnpPointsProprietaDlg();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(Program.AnpProprietaPoints);
         }
      }

      /// <summary>
      ///Convert files las/laz в file .obj
      /// </summary>.
      private void m_mnuLasToObj_Click(object sender, EventArgs e)
      {
         if (LasToObj(out string csError) != AnpCommon.Status.Ok)
         {
            //if the method return an error, we notify the user
            MessageBox.Show(csError, "Analist", MessageBoxButtons.OK, MessageBoxIcon.Error);
         }

      }

      /// <summary>
      /// Convert files Pts в file .las
      /// </summary>.    
      private void m_mnuPtsToLas_Click(object sender, EventArgs e)
      {
         if (PtsToLas(out string csError) != AnpCommon.Status.Ok)
         {
            //if the method return an error, we notify the user
            MessageBox.Show(csError, "Analist", MessageBoxButtons.OK, MessageBoxIcon.Error);
         }

      }

      /// <summary>
      /// It convert Pts format Ptx file into Las file
      /// </summary>
      /// <param name="csError">Error message we get if somthing went wrong</param>
      /// <returns></returns>
      private AnpCommon.Status PtsToLas(out string csError)
      {
         csError = string.Empty;  // The error object.

         AnpProgressBar2 obProgressBar = new AnpProgressBar2("Analist Project", "Cloud PTS to Cloud LAS");

         try
         {
            string csFilePtsPath = string.Empty;       // The name of a file from which the point cloud will be read.

            // Diglogue for choosing a file.
            OpenFileDialog dlgfile = new OpenFileDialog();
            // Only .pts files can be chosen. Cancelling leaves the path empty, and the method then
            // returns InvalidInput.
            dlgfile.Filter = "Pts File|*.pts";

            if (dlgfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
               csFilePtsPath = dlgfile.FileName;

            if (String.IsNullOrEmpty(csFilePtsPath))
               return AnpCommon.Status.InvalidInput;

            // Отобразить полосу прогресса.
            if (obProgressBar != null)
               obProgressBar.Show();

            // Convert Pts to Las
            string csFileLasPath = null;
            if (AnpPointsMng.FromPtsToLas(csFilePtsPath, out csFileLasPath, out csError) != AnpCommon.Status.Ok)
               return AnpCommon.Status.Error;

            if (!string.IsNullOrEmpty(csFileLasPath))
               Process.Start(new ProcessStartInfo(csFileLasPath.Substring(0, csFileLasPath.LastIndexOf("\\"))) { UseShellExecute = true });  // We open the folder where the Las file is located

            return AnpCommon.Status.Ok;
         }
         catch (Exception exc)
         {
            AnpPromptMng.WriteMessage(exc.Message);
            return AnpCommon.Status.Error;
         }
         finally
         {
            // The progress bar is hidden in every case, including early returns and exceptions,
            // because it was created before the try block.
            if (obProgressBar != null)
               obProgressBar.Hide();
         }
      }

      /// <summary>
      /// Метод LasToObj Создайте OBJ-файл из файла LAS.
      /// </summary>
      /// <param name="csError">Error message we get if somthing went wrong</param>
      /// <returns></returns>
      private AnpCommon.Status LasToObj(out string csError)
      {
         csError = string.Empty; // The error object.

         // Call Dialogue to choose a LAZ/LAS file
         AnpMeshPresetsDlg obDlg = new AnpMeshPresetsDlg();
         // Cancelling the dialog is reported as Ok, so the caller shows no error.
         if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(obDlg) == DialogResult.Cancel)
            return AnpCommon.Status.Ok;

         // Создать меш из облака точек выбранного файла.
         AnpCommon.Status status = AnpPointsMng.MeshFromPointCloudCreate(obDlg.FileLasPath, out csError);

         if (status != AnpCommon.Status.Ok)
            return status;

         return AnpCommon.Status.Ok;
      }

      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Интерсекция моделей".
      /// </summary>
      private void intersezioneDiModelliToolStripMenuItem_Click(object sender, EventArgs e)
      {
         AnpModelsSelDlg obDlg = new AnpModelsSelDlg();
         if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(obDlg) == DialogResult.Cancel)
            return;

         AnpModel obModel1 = obDlg.ModelSelected;
         AnpModel obModel2 = obDlg.ModelSelected2;

         // The dialog can close with OK before both models are chosen, so each model is checked
         // separately, with its own message.
         if (obModel1 == null)
         {
            MessageBox.Show("Please, select the first model.");
            return;
         }
         if (obModel2 == null)
         {
            MessageBox.Show("Please, select the second model.");
            return;
         }

         AnpTerrainMng obTerrMng = new AnpTerrainMng();
         obTerrMng.IntersectModels(obModel1, obModel2, true);
      }

      /// <summary>
      /// Объединяет базовый полигон с выбранными полигонами.
      /// </summary>.
      private void m_mnuUnionPolygons_Click(object sender, EventArgs e)
      {
         // Запросить базовую полилинию.
         if (AnpPromptMng.SelectEntity(out Entity obPolyBase,
                                       "LWPOLYLINE,POLYLINE",
                                       AnpCustomResource.msgSelPolygonBase ,
                                       "") > 0)
            return;

         // Запросить полилинии для объединения.
         if (AnpPromptMng.SelectEntities("LWPOLYLINE,POLYLINE",
                                         AnpCustomResource.msgSelPolygonsOther,
                                         out ObjectId[] aobPolysSplitter) > 0)
            return;


         List<Point3d> lsPointsPolyBase = AnpPolylineMng.GetPoints3DFromPolyline(obPolyBase.ObjectId);
         List<List<Point3d>> lsPointsPolyUnion = new List<List<Point3d>>();
         foreach (ObjectId obPolyId in aobPolysSplitter)
         {
            List<Point3d> lsPointsPoly = AnpPolylineMng.GetPoints3DFromPolyline(obPolyId);
            lsPointsPolyUnion.Add(lsPointsPoly);
         }

         // Объединить базовый полигон с каждым из выбранных.
         foreach (List<Point3d> arrPointsPolyUnion in lsPointsPolyUnion)
         {
            List<List<Point3d>> lsIntersPolys = new List<List<Point3d>>();
            // The base polygon is merged with each selected polygon in turn. Only the first
            // resulting outline is carried forward. If a union returns nothing, the base stays as
            // it was and the loop moves on to the next polygon.
            AnpUtil.UnionPolygon(lsPointsPolyBase, arrPointsPolyUnion, out lsIntersPolys);

            if (lsIntersPolys.Count > 0)
               lsPointsPolyBase = lsIntersPolys[0];
         }

         // Отображение.
         AnpPromptMng.DrawPolyline(lsPointsPolyBase, "", 1, false);
      }

      /// <summary>
      /// Метод, который конвертирует 2D полилинии в 3d
      /// </summary>.
      private void m_mnuPoly2dTo3d_Click(object sender, EventArgs e)
      {
         int iResult = AnpPromptMng.SelectEntities("LWPOLYLINE,POLYLINE",
                                                   AnpCustomResource.msgSelPolylines ,
                                                   out ObjectId[] aobPolysIds);
         // SelectEntities returns 1 for an empty selection and 2 for a cancel. Only the empty case
         // writes a message.
         if (iResult == 1)
         {
            Program.AnpDocument.ActiveEditor.WriteMessage(" " + AnpCustomResource.msgFoundZero);
            return;
         }
         if (iResult == 2)
            return;

         // Пробежать по их Id. 
         foreach (ObjectId obId in aobPolysIds)
         {
            // Получить ссылку на полилинию по ее Id.
            AnpPromptMng.GetEntityById(obId,
                                       out DBObject obPoly);

            // 3Д точки полилиии. 
            AnpPromptMng.DrawPolyline3D(AnpPolylineMng.GetPoints3DFromPolyline(obId),
                                        ((Entity)obPoly).Layer,
                                        false);

            // Удалить старую.
            AnpPromptMng.DeleteEntity(obId);
         }
      }

      /// <summary>
      /// Метод, который конвертирует 3D полилинии в 2d
      /// </summary> 
      private void m_mnuPoly3dTo2d_Click(object sender, EventArgs e)
      {
         // Обработка.
         int iResult = AnpPromptMng.SelectEntities("LWPOLYLINE,POLYLINE",
                                                   AnpCustomResource.msgSelPolylines3d,
                                                   out ObjectId[] aobPolysIds);
         if (iResult == 1)
         {
            Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFindZero2);
            return;
         }
         if (iResult == 2)
            return;

         // Пробежать по их Id. 
         foreach (ObjectId obId in aobPolysIds)
         {
            // Получить ссылку на полилинию по ее Id.
            AnpPromptMng.GetEntityById(obId,
                                       out DBObject obPoly);

            // 2Д точки полилиии. 
            AnpPromptMng.PushPolyline(AnpPolylineMng.GetPoints3DFromPolyline(obId),
                                      ((Entity)obPoly).Layer,
                                      false);

            // Удалить старую.
            AnpPromptMng.DeleteEntity(obId);
         }
      }

      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Project poly".
      /// </summary>
      private void m_mnuProjectPolyOnModel_Click(object sender, EventArgs e)
      {
         AnpModelSelDlg obDlg = new AnpModelSelDlg();
         if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(obDlg) == DialogResult.Cancel)
            return;

         AnpModel obModel = obDlg.ModelSel;

         int iResult = AnpPromptMng.SelectEntity(out Entity obPoly,
                                                 "LWPOLYLINE,POLYLINE",
                                                 AnpCustomResource.msgSelPolyline,
                                                 "");
         if (iResult == 1)
         {
            Program.AnpDocument.ActiveEditor.WriteMessage(" " + AnpCustomResource.msgFoundZero);
            return;
         }
         if (iResult == 2)
            return;

         // Слой.
         string layer = obPoly.Layer;

         // Получить полилинии на этом слое.
         AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", layer, out ObjectId[] aobPolysIds);


         if (!AnpSurfaceMngr.ProjectionModelToSurface(aobPolysIds,
                                                            layer + "_PRJ",
                                                            obModel,
                                                            out AnpModel obModelProj,
                                                            false))
         {
            AnpPromptMng.WriteMessage("\n" + AnpSurfaceMngr.LastError);
            return;
         }
      }

      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Ruota model".
      /// </summary>.
      private void m_mnuRuotaModel_Click(object sender, EventArgs e)
      {
         AnpModelSelDlg obDlg = new AnpModelSelDlg();
         if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(obDlg) == DialogResult.Cancel)
            return;

         AnpModel obModel = obDlg.ModelSel;

         // Запрос угла поворота.
         if (AnpPromptMng.GetAngle(out double dAngle, "\nInserire l'angolo di rotazione:") > 0)
            return;

         AnpModelMng.GetEntitiesFromModel(obModel, "", out List<ObjectId> lsIds);

         // Each entity turns around its own base point: the position for text and blocks, or the
         // midpoint for lines. Entity types without such a point are left unrotated.
         Point3d ptBase = new Point3d();
         foreach (ObjectId obId in lsIds)
         {
            AnpPromptMng.GetEntityById(obId, out DBObject obDBObject);

            if (obDBObject is DBText)
            {
               ptBase = ((DBText)obDBObject).Position;
            }
            else if (obDBObject is MText)
            {
               ptBase = ((MText)obDBObject).Location;
            }
            else if (obDBObject is BlockReference)
            {
               ptBase = ((BlockReference)obDBObject).Position;
            }
            else if (obDBObject is Line)
            {
               Line line = obDBObject as Line;
               // GetPointAtDist at half the length gives the line's midpoint. For example, a line
               // from (0,0) to (10,0) turns around (5,0).
               ptBase = line.GetPointAtDist(line.Length / 2);
            }
            else
               continue;

            AnpPromptMng.RotateByEntityId(obId, ptBase, dAngle);
         }
         AnpPromptMng.Regen();
      }

      /// <summary>
      /// метод, который Обрабатывает событие "щелчок" для пункта контекстного меню "Import files comuni"
      /// It take all files from comuni/datapath(where the comuni are), that are inside the polyline (Important:the polyline must be 
      /// labeled with the NameOfCommon) and add them to a .txt(the .txt has the name of the Comune).
      /// </summary>             
      private void m_mnuImportFilesComuni_Click(object sender, EventArgs e)
      {
         // Проверка установки путей.
         string csPathFolder = Settings.Default.g_csFolderLidar;
         if (String.IsNullOrEmpty(csPathFolder))
         {
            AnpCommon.AnpMessageError(AnpCustomResource.msgNoFolderLidar);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpLidarConfigDlg()) ==
                DialogResult.Cancel)
               return;

            // The setting is read again after the dialog, because the configuration dialog is
            // expected to save the new path into Settings.Default.
            csPathFolder = Settings.Default.g_csFolderLidar;
         }

         string csPathFolderComune = Settings.Default.g_csFolderComuni;
         if (String.IsNullOrEmpty(csPathFolderComune))
         {
            AnpCommon.AnpMessageError(AnpCustomResource.msgNoFolderCity);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpLidarConfigDlg()) ==
                DialogResult.Cancel)
               return;

            csPathFolderComune = Settings.Default.g_csFolderComuni;
         }

         // Only the output folder is checked here. Each lidar root is checked only when
         // Directory.GetFiles runs, and it throws there if the root is missing.
         if (!Directory.Exists(csPathFolderComune))
         {
            AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoCityFound);
            return;
         }

         // Запросить полилинию к которой привязать.
         Entity obPoly;
         int iResult;
         // The prompt repeats while the selection comes back empty (result 1). Only a cancel
         // (result 2) leaves the loop without a polyline.
         do
         {
            iResult = AnpPromptMng.SelectEntity(out obPoly,
                                                "LWPOLYLINE,POLYLINE",
                                                AnpCustomResource.msgNoPolySel,
                                                "");
            if (iResult == 1)
               Program.AnpDocument.ActiveEditor.WriteMessage(" " + AnpCustomResource.msgFoundZero);
         } while (iResult == 1);

         if (iResult == 2)
            return;

         // Получить кординаты.
         List<Point3d> lsPoints = AnpPolylineMng.GetPoints3DFromPolyline(obPoly.ObjectId);

         // Имя файла.
         string csPathOutput = obPoly.Layer;

         // Полный путь.
         string csCompletePathOutput = csPathFolderComune + "\\" + csPathOutput;

         // Если файл уже существует - спросить разрешения переписать
         if (File.Exists(csCompletePathOutput))
         {
            // Запрос о перезаписи.
            if (MessageBox.Show(AnpCustomResource.msgComune + csPathOutput + " già esistente, se si decide di continuare verrà sovrascritto. Continuare?",
                                "",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question) == DialogResult.No)
               return;

            // The existing file is deleted only after the user confirms. Answering No leaves it
            // untouched.
            File.Delete(csCompletePathOutput);
         }

         // Курсор.
         Cursor = Cursors.WaitCursor;

         AnpProgressBar2 obProgressBar = new AnpProgressBar2(AnpCustomResource.msgSearchLidar, AnpCustomResource.msgSearchFileInProg);
         try
         {
         obProgressBar.Show();

         // Текстовые объекты.
         AnpPromptMng.GetEntitiesIdByType("TEXT,MTEXT", out ObjectId[] aobIds);

         // Only texts whose insertion point lies inside the selected polyline are kept. The text
         // content is then used as the file-name filter.
         List<DBObject> acolTextObs = new List<DBObject>();
         foreach (ObjectId obTextId in aobIds)
         {
            AnpPromptMng.GetEntityById(obTextId, out DBObject obTextEnt);

            if (obTextEnt is DBText)
            {
               if (AnpUtil.PointInPolygon(((DBText)obTextEnt).Position, lsPoints))
                  acolTextObs.Add(obTextEnt);
            }
            else if (obTextEnt is MText)
            {
               if (AnpUtil.PointInPolygon(((MText)obTextEnt).Location, lsPoints))
                  acolTextObs.Add(obTextEnt);
            }
         }

         // Путь из настроек, разобрать по разделителю.
         char[] aDelim = new char[] { '|' };
         // Several source folders can be stored in the one setting, separated by '|'. For example
         // "D:\\a|E:\\b" gives two roots. An empty segment from a trailing '|' reaches
         // Directory.GetFiles as an empty path, and that call throws.
         string[] csPathFolders = csPathFolder.Split(aDelim);

         // Полные пути найденных файлов.
         List<string> lsFilesNames = new List<string>();

         foreach (string csPathFix in csPathFolders)
         {
            // Полный путь к папке. 
            string csCompletePath = csPathFix.Replace(":", "").Replace("\\", "_");
            // The mirror is placed under the output file path itself. GetLidarFileNames only uses
            // it to check whether a file already exists, so no folder is created there.
            csCompletePath = csCompletePathOutput + "\\" + csCompletePath;

            // Пробежать по каждому объекту текста.
            foreach (DBObject obText in acolTextObs)
            {
               string csText = "";
               if (obText is DBText)
                  csText = ((DBText)obText).TextString;
               else if (obText is MText)
                  csText = ((MText)obText).Text;

               // Each text inside the polygon is searched through the whole tree of every root. A
               // file that matches several texts is added once for each match, so duplicates can
               // appear in the output.
               GetLidarFileNames(csPathFix, csCompletePath, csText, ref lsFilesNames);
            }
         }

         // The StreamWriter is closed only on the normal path. The wait cursor and the progress
         // bar are restored in every case.
         StreamWriter fileLidar = new StreamWriter(csCompletePathOutput);
         for (int iL = 0; iL < lsFilesNames.Count; iL++)
         {
            // Записать имя файла.
            fileLidar.WriteLine(lsFilesNames[iL]);
         }

         fileLidar.Flush();
         fileLidar.Close();
         }
         catch (Exception exc)
         {
            AnpPromptMng.WriteMessage(exc.Message);
            return;
         }
         finally
         {
         // Свернуть окно.
         obProgressBar.Close();

         // Курсор.
         Cursor = Cursors.Arrow;
         }

         MessageBox.Show(AnpCustomResource.msgImportSucceded + csPathOutput);
      }

      /// <summary>
      /// Метод, который получает имя лидар файлов ( и имена всех их папок) и добавляет их строку имеющую имя каждого такого файла и свое местоположения, в
      /// список файлов, чтобы затем использовать эти файлы
      /// </summary>
      /// <param name="csPathFolder"></param>
      /// <param name="csFilesNames"></param>
      /// <param name="csPathOutput"></param>        
      /// <param name="csName"></param>
      private void GetLidarFileNames(string csPathFolder,
                                      string csPathOutput,
                                      string csName,
                                      ref List<string> csFilesNames)
      {
         // Walks the folder tree depth first and appends every file whose full path contains
         // csName. A file is skipped when a file of the same name already exists at the mirrored
         // output path. csPathOutput only needs to follow the same subfolder layout as
         // csPathFolder. Nothing is created or copied here, the list only grows. An empty csName
         // matches every file, because Contains("") is true.
         string[] csFiles = Directory.GetFiles(csPathFolder);
         foreach (string csFileFrom in csFiles)
         {
            // The match uses the full path, not only the file name, so a folder name that contains
            // csName makes every file beneath it match. The comparison is ordinal and
            // case-sensitive.
            if (csFileFrom.Contains(csName) && !File.Exists(csPathOutput + "\\" + Path.GetFileName(csFileFrom)))
            {
               csFilesNames.Add(csFileFrom);
            }
         }

         string[] dirs = Directory.GetDirectories(csPathFolder);
         foreach (string subdir in dirs)
         {
            // The mirrored output path follows the source tree one level deeper, so the
            // File.Exists check in the recursive call compares against the same relative position.
            string subdirTo = csPathOutput + "\\" + Path.GetFileName(subdir);
            GetLidarFileNames(subdir, subdirTo, csName, ref csFilesNames);
         }
      }

      /// <summary>
      /// Копирует файлы, имя которых содержит заданное имя, в выходную папку (архивы zip разархивируются).
      /// </summary>
      /// <param name="csPathFolder"></param>
      /// <param name="csPathOutput"></param>
      /// <param name="csName"></param>
      /// <returns></returns>
      private int CopyLidarFileNames(string csPathFolder,
                                      string csPathOutput,
                                      string csName)
      {
         // The count covers only files matched in this folder. The recursive calls below discard
         // their return values, so files in subfolders never add to it.
         int iCount = 0;
         string[] files = Directory.GetFiles(csPathFolder);

         foreach (string csFileFrom in files)
         {
            // A zip counts as one item even though it expands to many files. Its existence check
            // uses the archive's own name, so extracted contents never stop it from being expanded
            // again.
            if (csFileFrom.Contains(csName) && !File.Exists(csPathOutput + "\\" + Path.GetFileName(csFileFrom)))
            {
               // Если элемент архив - то разархивировать !
               if (Path.GetExtension(csFileFrom) == ".zip")
               {
                  AnpUtil.DecompressZip(csFileFrom, csPathOutput);
               }
               else
               {
                  File.Copy(csFileFrom, csPathOutput + "\\" + Path.GetFileName(csFileFrom));
               }

               iCount++;
            }
         }

         string[] dirs = Directory.GetDirectories(csPathFolder);
         foreach (string subdir in dirs)
         {
            string subdirTo = csPathOutput + "\\" + Path.GetFileName(subdir);
            // The output subfolder must exist before recursing, because File.Copy does not create
            // missing directories.
            if (!Directory.Exists(subdirTo))
            {
               Directory.CreateDirectory(subdirTo);
            }
            CopyLidarFileNames(subdir, subdirTo, csName);
         }

         return iCount;
      }

      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "impostaCartellaFIleLidar".
      /// Устанавливает пути к файлам и папкам.
      /// </summary>
      private void impostaCartellaFIleLidarToolStripMenuItem_Click(object sender, EventArgs e)
      {
         // Диалог настроек.
         Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpLidarConfigDlg());
      }

      /// <summary>
      /// Обрабатывает событие "щелчок" для пункта контекстного меню "Apri file mappa lidar".
      /// </summary>
      private void m_mnuFileMappaLidarOpen_Click(object sender, EventArgs e)
      {
         string csCompletePath = Settings.Default.g_csFileMapLidar;
         if (String.IsNullOrEmpty(csCompletePath))
         {
            AnpCommon.AnpMessageError(AnpCustomResource.msgNoFileSel);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpLidarConfigDlg()) ==
                DialogResult.Cancel)
               return;

            csCompletePath = Settings.Default.g_csFileMapLidar;
         }

         if (!File.Exists(csCompletePath))
         {
            AnpCommon.AnpMessageError(AnpCustomResource.msgAttFile + csCompletePath + AnpCustomResource.msgnotFound);
            return;
         }

         // The map is inserted at the origin as block "MapLidar", then the view is zoomed to
         // extents so it becomes visible.
         AnpBlockMng.InsertBlk(Point3d.Origin,
                                 "MapLidar",
                                 csCompletePath,
                                 "",
                                 0,
                                 1,
                                 true,
                                 out ObjectId obBlockRef,
                                 out List<ObjectId> lsObBlock);

         AnpPromptMng.ZoomExtents();
      }
   }
}
