/*
 * Turns an existing terrain surface into a regular grid of sampled points and a new triangulated
 * mesh inside AutoCAD. The user picks two corners, and may first pick a bounding polyline. A grid
 * at the X and Y steps from the two spinners is laid over that rectangle. Each node takes its
 * elevation from the first 3D face of the surface layer that covers it, and nodes that no face
 * covers drop to the surface's lowest elevation. The points go on a "_PARAM_PUNTI" layer, are
 * triangulated onto a "_PARAM" layer and grouped, and the group handle and parameters are written
 * as XData on the surface, after which the form closes itself.
 */
namespace ZenriTra {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Interop.Common;

    /// <summary>
    /// Dialog bound to one AnpSurface for its whole life. The surface supplies the layer name,
    /// model handle, group id and stored parameters, and it receives the chosen color and the
    /// XData.
    /// </summary>
    public class AnpSurfaceParametrDlg : AnpBaseDlg
    {
        /// <summary>
        /// Surface being edited; set once in the constructor and read by every drawing and saving
        /// step.
        /// </summary>
        private AnpSurface m_cSurface;
		/// <summary>
		/// Polyline picked through linkLabel1. When it is not null, grid nodes outside it are
		/// dropped and it is passed to the triangulation as an outer border. It stays set across
		/// runs until a later selection fails.
		/// </summary>
		Entity CurBorder;
		private IContainer components;
        private NumericUpDown m_NumPassoY;
        private NumericUpDown m_NumPassoX;
        private Label label6;
        private Label label7;
        private Label lblRectangle;
        private LinkLabel m_cLblSelPoint;
        private Label m_LblColorProj;
        private PictureBox m_btnColor;
        private LinkLabel m_LinkColorProj;
        private ColorDialog m_ColorDlg;
        private Label m_lblTitolo;
        private System.Windows.Forms.CheckBox m_ckSurfPrinc;
		private Label lblBorder;
		private LinkLabel linkLabel1;

		/// <summary>
		/// Controls are filled from the surface only in the Load handler, so the surface must not
		/// be null by the time the form is shown.
		/// </summary>
		public AnpSurfaceParametrDlg(AnpSurface cSurface)
        {
            InitializeComponent();
            m_cSurface = cSurface;
        }

        /// <summary>
        /// Runs the transactional grid build with a busy cursor. DrawSurfaceTr catches its own
        /// exceptions, so the cursor reset after it is reached on failures too.
        /// </summary>
        private void m_cLblSelPoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            DrawSurfaceTr();

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Does the same work as the link handler, with the same cursor handling.
        /// </summary>
        private void m_cBtnSelPoint_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            DrawSurfaceTr();

			Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Builds the grid without an explicit transaction, through the COM-based helpers. The
        /// drawn points go into the same list that the triangulation receives and SaveData groups.
        /// Unlike DrawSurfaceTr, it ignores CurBorder, reads the minimum elevation from the surface
        /// before loading its faces, and passes 500 instead of 5000 to the triangulation.
        /// </summary>
        private void DrawSurface()
        {
            Point3d cFirstPoint;
            // A non-zero result from either prompt means the pick did not complete, so the method
            // returns before anything is changed.
            int result = AnpPromptMng.SelectPoint(out cFirstPoint, Properties.AnpCustomResource.msgDaPunto);

            if (result != 0)
                return;

            Point3d cSecondPoint;
            result = AnpPromptMng.SelectCorner(Properties.AnpCustomResource.msgAPunto, cFirstPoint, out cSecondPoint);

            if (result != 0)
                return;

            AnpSurfacesMng cTerrMng = new AnpSurfacesMng();
            double dMinQuota = 0;
            // If the minimum elevation can't be read, nothing is drawn and the dialog stays open
            // and visible.
            if (!cTerrMng.GetQuotaMin(m_cSurface, out dMinQuota))
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgAttSupNoCorr);
                return;
            }

            // per recuperare punti
            List<AnpEntity> cFaces3DList = new List<AnpEntity>();
            if (!AnpLayerMng.GetFaces3DFromLayer(m_cSurface.LayerName, out cFaces3DList))
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgAttSupNoCorr);
                return;
            }

            Opacity = 0;     // rendo la finestra di dialogo trasparente in modo da non ostruire il disegno

            AnpGroupMng.ClearGroup(m_cSurface.ParamGroupId);

            // The spinner minimum is 1, so both steps are at least 1 and the modulo and division
            // below never see zero.
            double dPassoX = (double)m_NumPassoX.Value;
            double dPassoY = (double)m_NumPassoY.Value;

            double dXmin = Math.Min(cFirstPoint.X, cSecondPoint.X);
            double dXmax = Math.Max(cFirstPoint.X, cSecondPoint.X);

            double dYmin = Math.Min(cFirstPoint.Y, cSecondPoint.Y);
            double dYmax = Math.Max(cFirstPoint.Y, cSecondPoint.Y);

            // Rounds the width up by adding what is left to the next step. Example: width 12 and
            // step 5 give rest 2 and size 15, so nNumX is 3 and the loop makes 4 columns at +0,
            // +5, +10 and +15, reaching past dXmax. For an exact multiple such as 10, rest is 0
            // and a full step is still added, giving size 15 and the same 4 columns.
            double sizeX = dXmax - dXmin;
            double rest = sizeX % dPassoX;
            sizeX = sizeX + (dPassoX - rest);

            double sizeY = dYmax - dYmin;
            rest = sizeY % dPassoY;
            sizeY = sizeY + (dPassoY - rest);

            // These counts are steps, not nodes. The inclusive loops below make (nNumX + 1) ×
            // (nNumY + 1) nodes.
            int nNumX = (int)(sizeX / dPassoX);
            int nNumY = (int)(sizeY / dPassoY);

            // The document lock is held for every database write below, including layer creation,
            // drawing and grouping.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgCreaDTM, Properties.AnpCustomResource.msgCreazSurfaceInProgr, true, 2);
                Program.AnpProgressBar.Show();

                // primo ciclo per calcolare i punti da inserire
                List<Point3d> cPoints = new List<Point3d>();
                for (int i = 0; i <= nNumX; i++)
                {
                    for (int j = 0; j <= nNumY; j++)
                    {
                        Point3d cPoint = new Point3d(dXmin + i * dPassoX, dYmin + j * dPassoY, 0);
                        cPoints.Add(cPoint);
                    }
                }

                int nCicli = cFaces3DList.Count;
                Program.ProgressBarChanged(Properties.AnpCustomResource.msgLetturaPunti, true, nCicli);

                // Parallel to cPoints. An entry becomes true once that node has an elevation from
                // some face, so later faces skip it and the first covering face in list order
                // wins.
                bool[] punti = new bool[cPoints.Count];     // array di booleani per segnare se il punto è stato inserito

                int prog = 0;
                // Cost is faces times grid nodes. The face's XY bounding box, computed first,
                // rejects most nodes before the costlier FindElevation call.
                foreach (var currentItem in cFaces3DList)   // per ogni faccia 3d
                {
                    double dMaxPointX = AnpUtil.GetMaxPointX(currentItem.Points).X;
                    double dMinPointX = AnpUtil.GetMinPointX(currentItem.Points).X;

                    double dMaxPointY = AnpUtil.GetMaxPointY(currentItem.Points).Y;
                    double dMinPointY = AnpUtil.GetMinPointY(currentItem.Points).Y;

                    prog++;
                    Program.ProgressBarChanged(Properties.AnpCustomResource.msgReadPointsInProgr, false, prog);

                    // secondo ciclo
                    for (int i = 0; i < cPoints.Count; i++)
                    {
                        // se il punto non è già stato inserito e lo posso inserire leggibilmente nel tri extra

                        Point3d myPoint = cPoints[i];

                        if (punti[i])
                            continue;

                        if (myPoint.X < dMinPointX || myPoint.X > dMaxPointX || myPoint.Y < dMinPointY || myPoint.Y > dMaxPointY)
                            continue;

                        double dElevation = AnpFacesMng.FindElevation(currentItem.Points, myPoint);

                        // A return of -9999 leaves the node unmarked, so a later face may still
                        // supply its elevation.
                        if (dElevation == -9999)
                            continue;

                        // Point3d is immutable, so the node is replaced in the list with one that
                        // carries the found Z.
                        cPoints[i] = new Point3d(myPoint.X, myPoint.Y, dElevation);
                        punti[i] = true;
                    }
                }

                // imposto il nome del layer di disegno e dei punti 
                string sLayerName = m_cSurface.LayerName + "_PARAM";
                string sLayerPoints = m_cSurface.LayerName + "_PARAM_PUNTI";

                ObjectId objLayerId;
                // The second call overwrites objLayerId, so the id later paired with sLayerPoints
                // is that of the points layer.
                AnpLayerMng.Create(sLayerName, true, null, false, out objLayerId);
                AnpLayerMng.Create(sLayerPoints, true, null, false, out objLayerId);

                // disegno i punti
                var cEntitiesList = new List<AcadEntity>();
                for (int i = 0; i < cPoints.Count; i++)
                {
                    Point3d myPoint = cPoints[i];

                    // Nodes that no face covered are placed at dMinQuota, the lowest elevation of
                    // the surface, so every grid node is still drawn and triangulated.
                    if (!punti[i])// se il punto non è già stato inserito lo sposto a quota minima
                        myPoint = new Point3d(myPoint.X, myPoint.Y, dMinQuota);

                    AcadPoint cAcadPoint = AnpPromptMng.DrawPoint(myPoint, sLayerPoints);
                    cEntitiesList.Add((cAcadPoint as AcadEntity));
                }
 
                AnpLayer cLayerPoints = new AnpLayer(sLayerPoints, objLayerId);
                List<AnpLayer> cLayersList = new List<AnpLayer> { cLayerPoints };

                // With the checkbox on, the layers of the surface's own model are triangulated
                // together with the new points.
                if (m_ckSurfPrinc.Checked)
                {
                    AnpModel princModel;
                    Program.AnpDocument.Database.GetModel(m_cSurface.ModelHandle, out princModel);
                    cLayersList.AddRange(princModel.Layers);
                }

                // Advances the main bar of the two-stage progress bar created above.
                Program.AnpProgressBar.SetProgressBarPrincValue(1);

                // The color comes from the surface, where the color link stores each pick.
                short nColorIndex = m_cSurface.ParamColor;

                // triangolazione
                AnpTerrainMng cTerrainMng = new AnpTerrainMng();
                // cEntitiesList already holds the drawn points and is passed by ref. Whatever it
                // holds after the call is what SaveData groups.
                cTerrainMng.CreaSurfaceTriangle(sLayerName, nColorIndex, cLayersList, ObjectId.Null, 500, ref cEntitiesList);

                SaveData(cEntitiesList, sLayerName, dPassoX, dPassoY, nColorIndex);

                Program.AnpProgressBar.Close();
			}

			// ripristinato il riferimento alla palette con questo comando
			Program.MainPalette.InitializeControl();

			Close(); // chiudo la form
        }

		/// <summary>
		/// Transactional counterpart of DrawSurface, and the method both click handlers call. The
		/// border is read and both corners are picked before the transaction starts, so early
		/// returns from the prompts need no rollback. Every later failure either rolls back
		/// explicitly or reaches the catch, which rolls back and makes the dialog visible again. On
		/// success the transaction is committed, then the progress bar and the form close.
		/// </summary>
		private void DrawSurfaceTr()
		{
            try
            {
                List<Point3d> points = null;

                // se ho selezionato una polilinea per limitare il disegno
                if (CurBorder != null)
                {
                    // salvo su una lista di punti i punti della polilinea
                    points = AnpPolylineMng.GetPoints3DFromPolyline(CurBorder);
                }

                Point3d cFirstPoint;
                int result = AnpPromptMng.SelectPoint(out cFirstPoint, Properties.AnpCustomResource.msgDaPunto);

                if (result != 0)
                    return;

                Point3d cSecondPoint;
                result = AnpPromptMng.SelectCorner(Properties.AnpCustomResource.msgAPunto, cFirstPoint, out cSecondPoint);

                if (result != 0)
                    return;

                // From here until StopTransaction, all layer, point, mesh, group and XData writes
                // share this transaction.
                AnpTransactionMng.StartTransaction();

                // ottengo quota minima
                AnpSurfacesMng cTerrMng = new AnpSurfacesMng();
                double dMinQuota = 0;
                List<AnpEntity> cFaces3DList = new List<AnpEntity>();
                // Faces are loaded before the minimum elevation here, because the minimum is
                // computed from this face list.
                if (!AnpLayerMng.GetFaces3DFromLayerTr(m_cSurface.LayerName, out cFaces3DList))
                {
                    AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgAttSupNoCorr);
                    // This rolls back the transaction and returns with the dialog still visible.
                    AnpTransactionMng.RollbackTransaction();
                    return;
                }

                if (!cTerrMng.GetQuotaMin(cFaces3DList, out dMinQuota))
                {
                    AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgAttSupNoCorr);
                    AnpTransactionMng.RollbackTransaction();
                    return;
                }

                Opacity = 0;     // rendo la finestra di dialogo trasparente in modo da non ostruire il disegno

                AnpGroupMng.ClearGroupTr(m_cSurface.ParamGroupId);

                double dPassoX = (double)m_NumPassoX.Value;
                double dPassoY = (double)m_NumPassoY.Value;

                double dXmin = Math.Min(cFirstPoint.X, cSecondPoint.X);
                double dXmax = Math.Max(cFirstPoint.X, cSecondPoint.X);

                double dYmin = Math.Min(cFirstPoint.Y, cSecondPoint.Y);
                double dYmax = Math.Max(cFirstPoint.Y, cSecondPoint.Y);

                double sizeX = dXmax - dXmin;
                double rest = sizeX % dPassoX;
                sizeX = sizeX + (dPassoX - rest);

                double sizeY = dYmax - dYmin;
                rest = sizeY % dPassoY;
                sizeY = sizeY + (dPassoY - rest);

                // Same round-up as in DrawSurface. A width of 7 with step 5 gives rest 2, size 10
                // and nNumX 2, so columns sit at +0, +5 and +10.
                int nNumX = (int)(sizeX / dPassoX);
                int nNumY = (int)(sizeY / dPassoY);

                Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgCreaDTM, Properties.AnpCustomResource.msgCreazSurfaceInProgr, true, 2);
                Program.AnpProgressBar.Show();

                // primo ciclo per calcolare i punti da inserire
                List<Point3d> cPoints = new List<Point3d>();
                for (int i = 0; i <= nNumX; i++)
                {
                    for (int j = 0; j <= nNumY; j++)
                    {
                        Point3d cPoint = new Point3d(dXmin + i * dPassoX, dYmin + j * dPassoY, 0);
                        // With a border, nodes outside it are never added, so cPoints, punti and
                        // the drawn points all cover only the inside. A border that misses the
                        // rectangle leaves cPoints empty.
                        if (CurBorder != null && !AnpUtil.PointInPolygon2(cPoint, points))
                            continue;

                        cPoints.Add(cPoint);
                    }
                }

                int nCicli = cFaces3DList.Count;
                Program.ProgressBarChanged(Properties.AnpCustomResource.msgLetturaPunti, true, nCicli);

                // Uses the same first-face-wins marking as DrawSurface.
                bool[] punti = new bool[cPoints.Count];     // array di booleani per segnare se il punto è stato inserito

                int prog = 0;
                foreach (var currentItem in cFaces3DList)   // per ogni faccia 3d
                {
                    double dMaxPointX = AnpUtil.GetMaxPointX(currentItem.Points).X;
                    double dMinPointX = AnpUtil.GetMinPointX(currentItem.Points).X;

                    double dMaxPointY = AnpUtil.GetMaxPointY(currentItem.Points).Y;
                    double dMinPointY = AnpUtil.GetMinPointY(currentItem.Points).Y;

                    prog++;
                    Program.ProgressBarChanged(Properties.AnpCustomResource.msgReadPointsInProgr, false, prog);

                    // secondo ciclo
                    for (int i = 0; i < cPoints.Count; i++)
                    {
                        // se il punto non è già stato inserito e lo posso inserire leggibilmente nel tri extra

                        Point3d myPoint = cPoints[i];

                        if (punti[i])
                            continue;

                        if (myPoint.X < dMinPointX || myPoint.X > dMaxPointX || myPoint.Y < dMinPointY || myPoint.Y > dMaxPointY)
                            continue;

                        double dElevation = AnpFacesMng.FindElevation(currentItem.Points, myPoint);

                        // An unmarked node here is later drawn at dMinQuota unless another face
                        // supplies it.
                        if (dElevation == -9999)
                            continue;

                        cPoints[i] = new Point3d(myPoint.X, myPoint.Y, dElevation);
                        punti[i] = true;
                    }
                }

                // imposto il nome del layer di disegno e dei punti 
                string sLayerName = m_cSurface.LayerName + "_PARAM";
                string sLayerPoints = m_cSurface.LayerName + "_PARAM_PUNTI";

                ObjectId objLayerId;
                AnpLayerMng.CreateTransaction(sLayerName, true, null, false, out objLayerId);
                AnpLayerMng.CreateTransaction(sLayerPoints, true, null, false, out objLayerId);

                // disegno i punti
                List<AcadEntity> cEntitiesList = new List<AcadEntity>();
                // Points are tracked here by ObjectId and handed to the triangulation separately.
                // cEntitiesList starts empty, so the group SaveDataTr creates holds whatever the
                // triangulation leaves in it, not the points.
                List<ObjectId> cObjectIds = new List<ObjectId>();
                for (int i = 0; i < cPoints.Count; i++)
                {
                    Point3d myPoint = cPoints[i];

                    if (!punti[i])// se il punto non è già stato inserito lo sposto a quota minima
                        myPoint = new Point3d(myPoint.X, myPoint.Y, dMinQuota);

                    ObjectId pointId;
                    AnpPromptMng.DrawPointTransaction(myPoint, sLayerPoints, out pointId);
                    cObjectIds.Add(pointId);
                }

                // objLayerId is the points layer's id here, because that layer was created second.
                AnpLayer cLayerPoints = new AnpLayer(sLayerPoints, objLayerId);
                List<AnpLayer> cLayersList = new List<AnpLayer> { cLayerPoints };

                if (m_ckSurfPrinc.Checked)
                {
                    AnpModel princModel;
                    Program.AnpDocument.Database.GetModelTr(m_cSurface.ModelHandle, out princModel);
                    cLayersList.AddRange(princModel.Layers);
                }

                Program.AnpProgressBar.SetProgressBarPrincValue(1);

                short nColorIndex = m_cSurface.ParamColor;

                // triangolazione
                AnpTerrainMng cTerrainMng = new AnpTerrainMng();
                // Without a border, no border object is passed to the triangulation. With one, the
                // polyline is wrapped as an outer border.
                if (CurBorder == null)
                {
                    cTerrainMng.CreaSurfaceTriangleTr(cObjectIds, sLayerName, nColorIndex, cLayersList, ObjectId.Null, 5000, ref cEntitiesList, null);
                }
                else
                {
                    AnpBorder cBorder = new AnpBorder("Border", CurBorder.ObjectId, AnpBorderType.OUT, false, "");
                    cTerrainMng.CreaSurfaceTriangleTr(cObjectIds, sLayerName, nColorIndex, cLayersList, ObjectId.Null, 5000, ref cEntitiesList, cBorder);
                }

                SaveDataTr(cEntitiesList, sLayerName, dPassoX, dPassoY, nColorIndex);

                // Commits every write from this run; the palette is then re-initialized and the
                // form closes.
                AnpTransactionMng.StopTransaction();
                Program.AnpProgressBar.Close();

                // ripristinato il riferimento alla palette con questo comando
                Program.MainPalette.InitializeControl();

                Close(); // chiudo la form
            }
            catch (Exception ex)
            {
                // After the rollback, the progress bar is closed, the dialog is made visible
                // again and the error message is shown.
                AnpTransactionMng.RollbackTransaction();
                // Program.AnpProgressBar is still null if no bar has been created yet.
                if (Program.AnpProgressBar != null)
                    Program.AnpProgressBar.Close();
                // Undoes the transparency step so the dialog is visible again and the user can
                // retry.
                Opacity = 1;
                AnpCommon.AnpMessageWarning(ex.Message);
            }
        }

        /// <summary>
        /// Groups the given entities under the surface name plus "_PARAMETRICA". Under the
        /// application's XData name, it then records on the surface the group handle, mesh layer,
        /// both steps, the color index and the principal-surface flag.
        /// </summary>
        private void SaveData(List<AcadEntity> cEntitiesList, string csLayerParam, double dPassoX, double dPassoY, short nColorIndex)
        {
            AcadGroup cItem = AnpGroupMng.CreateGroup(m_cSurface.Name + "_PARAMETRICA", cEntitiesList);

            // The COM ObjectID is turned into a managed ObjectId through IntPtr so its handle can
            // be read. Handle.Value is stored as a decimal string.
            ObjectId cGroupId = new ObjectId(new IntPtr(cItem.ObjectID));
            string csGroupHandle = cGroupId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMGPID", csGroupHandle);
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMLAYER", csLayerParam);
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMPASSOX", dPassoX.ToString());
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMPASSOY", dPassoY.ToString());
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMCOLOR", nColorIndex.ToString());

            // The flag is stored as the text "1" or "0" rather than as a boolean.
            if (m_ckSurfPrinc.Checked)
                Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMPRINC", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMPRINC", "0");
        }

        /// <summary>
        /// Writes the same records as SaveData, but through the transactional helpers, so they
        /// commit or roll back with DrawSurfaceTr's transaction.
        /// </summary>
        private void SaveDataTr(List<AcadEntity> cEntitiesList, string csLayerParam, double dPassoX, double dPassoY, short nColorIndex)
        {
            AcadGroup cItem = AnpGroupMng.CreateGroupTransaction(m_cSurface.Name + "_PARAMETRICA", cEntitiesList);

            ObjectId cGroupId = new ObjectId(new IntPtr(cItem.ObjectID));
            string csGroupHandle = cGroupId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMGPID", csGroupHandle);
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMLAYER", csLayerParam);
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMPASSOX", dPassoX.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMPASSOY", dPassoY.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMCOLOR", nColorIndex.ToString());

            if (m_ckSurfPrinc.Checked)
                Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMPRINC", "1");
            else
                Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PARAMPRINC", "0");
        }

        /// <summary>
        /// Fills the controls from the surface, replacing the layout defaults of step 5 and a
        /// checked box. NumericUpDown throws ArgumentOutOfRangeException for values outside 1 to
        /// 100000, so stored steps must lie in that range.
        /// </summary>
        private void AnpSurfaceParametrDlg_Load(object sender, EventArgs e)
        {
            m_NumPassoX.Value = (decimal)m_cSurface.ParamPassoX;
            m_NumPassoY.Value = (decimal)m_cSurface.ParamPassoY;
            m_btnColor.BackColor = AnpUtil.GetColor(m_cSurface.ParamColor);
            m_ckSurfPrinc.Checked = m_cSurface.ParamIncludePrincipal;
        }

        /// <summary>
        /// Uses the AutoCAD color dialog. The pick is written straight into the surface's
        /// ParamColor, so it stays on that object even if the form is then cancelled, and it is the
        /// color the next drawing run uses.
        /// </summary>
        private void m_LinkColorProj_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_cSurface.ParamColor = dlg.Color.ColorIndex;
                m_btnColor.BackColor = AnpUtil.GetColor(dlg.Color.ColorIndex);
            }
        }

		/// <summary>
		/// Hides the form while the user picks a polyline in the drawing. The label turns black
		/// first and red only on success, so red shows that a border is in force. A failed pick
		/// clears CurBorder, which drops any earlier border.
		/// </summary>
		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			lblBorder.ForeColor = Color.Black;
			Hide();
			AnpPromptMng.SetFocusToActiveDocument();
			if (!AnpPromptMng.SelectPolyline(out CurBorder, Properties.AnpCustomResource.msgSelectPolyline))
			{
				CurBorder = null;
				Show();
				return;
			}

			lblBorder.ForeColor = Color.Red;
			Show();
		}

        /// <summary>
        /// Disposes the layout components before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both step spinners run from 1 to 100000, change by 500 per click and start at 5. The
        /// cancel button is a local named m_btnCancel in resources and is set as the form's
        /// CancelButton. The events wired here are the point link, the color link, the border link
        /// and Load.
        /// </summary>
        private void InitializeComponent()
        {
            Button button1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSurfaceParametrDlg));
            m_NumPassoY = new System.Windows.Forms.NumericUpDown();
            m_NumPassoX = new System.Windows.Forms.NumericUpDown();
            label6 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            m_cLblSelPoint = new System.Windows.Forms.LinkLabel();
            lblRectangle = new System.Windows.Forms.Label();
            lblBorder = new System.Windows.Forms.Label();
            m_LblColorProj = new System.Windows.Forms.Label();
            m_btnColor = new System.Windows.Forms.PictureBox();
            m_LinkColorProj = new System.Windows.Forms.LinkLabel();
            m_ColorDlg = new System.Windows.Forms.ColorDialog();
            m_lblTitolo = new System.Windows.Forms.Label();
            m_ckSurfPrinc = new System.Windows.Forms.CheckBox();
            linkLabel1 = new System.Windows.Forms.LinkLabel();
            button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(m_NumPassoY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_NumPassoX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_btnColor)).BeginInit();
            SuspendLayout();
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(button1, "m_btnCancel");
            button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            button1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            button1.Name = "m_btnCancel";
            button1.UseVisualStyleBackColor = true;
            // 
            // m_NumPassoY
            // 
            resources.ApplyResources(m_NumPassoY, "m_NumPassoY");
            m_NumPassoY.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
            m_NumPassoY.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            m_NumPassoY.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            m_NumPassoY.Name = "m_NumPassoY";
            m_NumPassoY.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // m_NumPassoX
            // 
            resources.ApplyResources(m_NumPassoX, "m_NumPassoX");
            m_NumPassoX.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
            m_NumPassoX.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            m_NumPassoX.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            m_NumPassoX.Name = "m_NumPassoX";
            m_NumPassoX.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // m_cLblSelPoint
            // 
            resources.ApplyResources(m_cLblSelPoint, "m_cLblSelPoint");
            m_cLblSelPoint.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            m_cLblSelPoint.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            m_cLblSelPoint.Name = "m_cLblSelPoint";
            m_cLblSelPoint.TabStop = true;
            m_cLblSelPoint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(m_cLblSelPoint_LinkClicked);
            // 
            // lblRectangle
            // 
            resources.ApplyResources(lblRectangle, "lblRectangle");
            lblRectangle.Name = "lblRectangle";
            // 
            // lblBorder
            // 
            resources.ApplyResources(lblBorder, "lblBorder");
            lblBorder.Name = "lblBorder";
            // 
            // m_LblColorProj
            // 
            resources.ApplyResources(m_LblColorProj, "m_LblColorProj");
            m_LblColorProj.BackColor = System.Drawing.Color.Transparent;
            m_LblColorProj.ForeColor = System.Drawing.Color.Black;
            m_LblColorProj.Name = "m_LblColorProj";
            // 
            // m_btnColor
            // 
            resources.ApplyResources(m_btnColor, "m_btnColor");
            m_btnColor.BackColor = System.Drawing.Color.Red;
            m_btnColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_btnColor.Cursor = System.Windows.Forms.Cursors.Hand;
            m_btnColor.Name = "m_btnColor";
            m_btnColor.TabStop = false;
            // 
            // m_LinkColorProj
            // 
            resources.ApplyResources(m_LinkColorProj, "m_LinkColorProj");
            m_LinkColorProj.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            m_LinkColorProj.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            m_LinkColorProj.Name = "m_LinkColorProj";
            m_LinkColorProj.TabStop = true;
            m_LinkColorProj.VisitedLinkColor = System.Drawing.Color.Gray;
            m_LinkColorProj.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(m_LinkColorProj_LinkClicked);
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_ckSurfPrinc
            // 
            resources.ApplyResources(m_ckSurfPrinc, "m_ckSurfPrinc");
            m_ckSurfPrinc.Checked = true;
            m_ckSurfPrinc.CheckState = System.Windows.Forms.CheckState.Checked;
            m_ckSurfPrinc.Name = "m_ckSurfPrinc";
            m_ckSurfPrinc.UseVisualStyleBackColor = true;
            // 
            // linkLabel1
            // 
            resources.ApplyResources(linkLabel1, "linkLabel1");
            linkLabel1.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            linkLabel1.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            linkLabel1.Name = "linkLabel1";
            linkLabel1.TabStop = true;
            linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
            // 
            // AnpSurfaceParametrDlg
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = button1;
            Controls.Add(lblBorder);
            Controls.Add(m_cLblSelPoint);
            Controls.Add(linkLabel1);
            Controls.Add(lblRectangle);
            Controls.Add(m_LblColorProj);
            Controls.Add(m_btnColor);
            Controls.Add(m_ckSurfPrinc);
            Controls.Add(m_LinkColorProj);
            Controls.Add(m_lblTitolo);
            Controls.Add(m_NumPassoY);
            Controls.Add(m_NumPassoX);
            Controls.Add(label6);
            Controls.Add(label7);
            Controls.Add(button1);
            Name = "AnpSurfaceParametrDlg";
            Load += new System.EventHandler(AnpSurfaceParametrDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(m_NumPassoY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_NumPassoX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_btnColor)).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
