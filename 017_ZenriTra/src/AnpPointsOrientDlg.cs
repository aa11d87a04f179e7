/*
 * Lets the user pair named points of a point group with typed or picked destination coordinates,
 * then fits the group onto those destinations and records the result. Each pair is kept as an
 * AnpPairPoints in the Tag of a list-view row, so the list view holds the dialog's working state.
 * The insert, pick and name-check handlers all validate names against the group's Points. OK needs
 * at least two rows and feeds every pair to AnGestRoto. It applies the transform to points, texts
 * and circles inside one undo mark, writes inputs and results to the group's XData, and shows them
 * in a result dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using ZenriTra;
using ZenriTra.Properties;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop;

namespace ZenriTra
{
    public partial class AnpPointsOrientDlg : AnpBaseDlg
    {
        /// <summary>
        /// Group being oriented; every name lookup searches its Points, and OK writes the XData on
        /// its ObjectId.
        /// </summary>
        private AnpGroupPoints m_cGrPointsFrom;
        /// <summary>
        /// Set from the group's Points in the constructor and passed by ref to
        /// ApplyRototraslazione.
        /// </summary>
        private List<AnpPoint> m_cPointsFromList;


        public AnpPointsOrientDlg(AnpGroupPoints cGrPointsFrom)
        {
            this.InitializeComponent();

            this.m_cGrPointsFrom = cGrPointsFrom;
            this.m_cPointsFromList = cGrPointsFrom.Points;
        }

        private void m_btnInsert_Click(object sender, EventArgs e)
        {
            string sName = m_txtPFromName.Text;

            // Name match is exact and case-sensitive; if several points share the name, only the
            // first found becomes the pair's origin.
            List<AnpPoint> lstFrom =
               (from o in this.m_cGrPointsFrom.Points
                where o.Name == sName
                select o).ToList();
            if (lstFrom.Count == 0)
            {
                MessageBox.Show(AnpCustomResource.lblPoint + " " + sName + " " + AnpCustomResource.msgnotFound);
                return;
            }
            // Verifico che non sia gia' stato inserito
            for (int i = 0; i < this.m_cLVPointsFrom.Items.Count; i++)
            {
                AnpPairPoints cPP = this.m_cLVPointsFrom.Items[i].Tag as AnpPairPoints;
                if (cPP.PointFrom.Name == sName)
                {
                    MessageBox.Show(AnpCustomResource.lblPoint + " " + sName + AnpCustomResource.lblPoint1);
                    return;
                }
            }

            // Se trovato lo inserisco direttamente nella lista 
            //                          di coppiePunti
            AnpPoint cPFrom = lstFrom[0];

            double xLavag = (double)this.m_numX.Value;
            double yLavag = (double)this.m_numY.Value;
            double zLavag = (double)this.m_numZ.Value;
            // The destination is a new unnamed model point, so the "to" entries written by OK
            // carry an empty name.
            AnpPoint cPTo = new AnpPoint("",
                new Point3d(
                    xLavag,
                    yLavag,
                    zLavag),
                AnpPointType.MODELPOINT);
            AnpPairPoints cPPair = new AnpPairPoints("", cPFrom, cPTo);

            // Aggiungo un item alla listView dei Punti
            ListViewItem item = this.m_cLVPointsFrom.Items.Add(sName);
            // Shown with three decimals, matching the numeric boxes; the pair in Tag keeps the
            // double values.
            item.SubItems.Add(xLavag.ToString("f3"));
            item.SubItems.Add(yLavag.ToString("f3"));
            item.SubItems.Add(zLavag.ToString("f3"));
            // Aggiungo la coppia di Punti alla ListView
            item.Tag = cPPair;

            // Fine
            this.m_numX.Value = 0;
            this.m_numY.Value = 0;
            this.m_numZ.Value = 0;
            // Clearing the fields readies the dialog for the next pair; the Leave check skips an
            // empty name, so clearing raises no message.
            m_txtPFromName.Text = "";
            this.m_txtPFromName.Focus();
        }
		
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // With one row or none a warning is shown and nothing changes.
            if (this.m_cLVPointsFrom.Items.Count <= 1)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgAttTwoPoints);
                return;
            }

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            // Changes to points, texts and circles fall between StartUndoMark and EndUndoMark, so
            // they form one undo step.
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

            AnGestRoto cGestRoto = new AnGestRoto();

            List<AnpPoint> lstPointsF = new List<AnpPoint>();
            List<AnpPoint> lstPointsT = new List<AnpPoint>();

            // Aggiorno tutte le coordinate
            AnpPoint pPF;
            AnpPoint pPT;
            // Rows come in list order, which the view keeps sorted ascending by origin name, so
            // lstPointsF, lstPointsT and the pairs given to AnGestRoto stay aligned index by
            // index.
            for (int i = 0; i < this.m_cLVPointsFrom.Items.Count; i++)
            {
                AnpPairPoints pp = this.m_cLVPointsFrom.Items[i].Tag as AnpPairPoints;
                pPF = pp.PointFrom;
                pPT = pp.PointTo;

                // Non passandolo come riferimento aggiorno anche
                // le coordinate locali dei punti da Ruotare
                pPF.PointLocal = new Point3d(pPF.Point.X, pPF.Point.Y, pPF.Point.Z);

                lstPointsF.Add(pPF);
                lstPointsT.Add(pPT);

                cGestRoto.AddPLocal(pPF.Point);
                cGestRoto.AddPGlobal(pPT.Point);
            }

            // Rotazione dei punti della Polyline
            cGestRoto.ApplyRototraslazione(ref this.m_cPointsFromList);

            // Rotazione dei Testi e dei Simboli
            AnpPointsMng cMgn = new AnpPointsMng();
            // Ottengo i codici del modello importato
            List<DBObject> lstCodiciText;
            List<DBObject> lstCodiciCircle;
            // Texts and circles of the group are fetched separately and passed to the same
            // cGestRoto that received the point pairs.
            cMgn.GetCodiciFromGroup(this.m_cGrPointsFrom, out lstCodiciText, out lstCodiciCircle);

            cGestRoto.ApplyRototraslazioneText(lstCodiciText);
            cGestRoto.ApplyRototraslazioneCircle(lstCodiciCircle);

            this.Cursor = Cursors.Arrow;
            // Opacity 0 hides this form while the result dialog is shown over it; the form closes
            // afterwards.
            this.Opacity = 0;

            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();

            // Salvo le modifiche della SM, passandola al gruppo di Punti            
            string sPointsFrom = "";
            // Written as name;X;Y;Z per point with '$' between points, numbers formatted by
            // double.ToString. Example: A(1,2,3) and B(4,5,6) give "A;1;2;3$B;4;5;6".
            foreach (AnpPoint pt in lstPointsF)
            {
                if (string.IsNullOrEmpty(sPointsFrom))
                    sPointsFrom = pt.Name;
                else
                    sPointsFrom += "$" + pt.Name;
                sPointsFrom += ";" + pt.Point.X.ToString() + ";" + pt.Point.Y.ToString() + ";" + pt.Point.Z.ToString();
            }
            Program.AnpDocument.Database.SetXData(this.m_cGrPointsFrom.ObjectId,
                AnpCommon.AppXDataName, "ANP_POINTS_ROTOPNTSFROM", sPointsFrom);

            string sPointsTo = "";
            // Destination names are empty, so the first entry starts with ';' and later ones with
            // '$;': pairs at (10,20,0) and (30,40,0) give ";10;20;0$;30;40;0".
            foreach (AnpPoint pt in lstPointsT)
            {
                if (string.IsNullOrEmpty(sPointsTo))
                    sPointsTo = pt.Name;
                else
                    sPointsTo += "$" + pt.Name;
                sPointsTo += ";" + pt.Point.X.ToString() + ";" + pt.Point.Y.ToString() + ";" + pt.Point.Z.ToString();
            }
            Program.AnpDocument.Database.SetXData(this.m_cGrPointsFrom.ObjectId,
                AnpCommon.AppXDataName, "ANP_POINTS_ROTOPNTSTO", sPointsTo);

            // SM, AN, SC and DislivelloMedio are read after the transform ran and stored as
            // strings under separate keys; the same values go to the result dialog.
            Program.AnpDocument.Database.SetXData(this.m_cGrPointsFrom.ObjectId,
                AnpCommon.AppXDataName, "ANP_POINTS_ROTOSCMEDIO", cGestRoto.SM.ToString());

            Program.AnpDocument.Database.SetXData(this.m_cGrPointsFrom.ObjectId,
                AnpCommon.AppXDataName, "ANP_POINTS_ROTOANGOLO", cGestRoto.AN.ToString());

            Program.AnpDocument.Database.SetXData(this.m_cGrPointsFrom.ObjectId,
                AnpCommon.AppXDataName, "ANP_POINTS_ROTOSCALA", cGestRoto.SC.ToString());

            Program.AnpDocument.Database.SetXData(this.m_cGrPointsFrom.ObjectId,
                AnpCommon.AppXDataName, "ANP_POINTS_ROTODISLMEDIO", cGestRoto.DislivelloMedio.ToString());

            // Visualizzo i risultati della Orientamento
            AnpPointsRotResultDlg cDlg = new AnpPointsRotResultDlg(
                lstPointsF,
                lstPointsT,
                cGestRoto.SM,
                cGestRoto.AN,
                cGestRoto.SC,
                cGestRoto.DislivelloMedio);
            cDlg.ShowDialog(this);

            AnpPromptMng.ZoomExtents();
            Program.MainPalette.InitializeControl();
            this.Close();
        }
		
        /// <summary>
        /// If the name box is empty, the origin name is taken from a picked TEXT entity and checked
        /// against the group; then a picked point fills the coordinates and the insert handler adds
        /// the pair.
        /// </summary>
        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            string sName;
            Point3d ptSel = Point3d.Origin;
            if (string.IsNullOrEmpty(m_txtPFromName.Text))
            {
                Entity cEntity;
                // A return of 0 is treated as a successful pick; any other value leaves without
                // changes.
                if (AnpPromptMng.SelectEntity(out cEntity, "TEXT",
                    ZenriTra.Properties.AnpCustomResource.msgSelPointNameOrigin, "") == 0)
                {
                    DBText cText = cEntity as DBText;
                    sName = cText.TextString;

                    // Verifica se il punto e' gia' inserito
                    List<AnpPoint> lstPointFrom =
                        (from o in this.m_cGrPointsFrom.Points
                         where o.Name == sName
                         select o).ToList();
                    if (lstPointFrom.Count == 0)
                    {
                        MessageBox.Show(AnpCustomResource.lblPoint + " " + sName +
                            " " + AnpCustomResource.msgnotFound);
                        return;
                    }

                    m_txtPFromName.Text = sName;
                }
                else

                    return;
            }

            // If the name box already held a name, the text pick was skipped and the typed name is
            // used.
            if (AnpPromptMng.SelectPoint(out ptSel, AnpCustomResource.msgSelPuntoDis) == 0)
            {
                this.m_numX.Value =(decimal)ptSel.X;
                this.m_numY.Value = (decimal)ptSel.Y;
                this.m_numZ.Value = (decimal)ptSel.Z;
                // The insert handler repeats the lookup and the duplicate check, so a name already
                // listed is rejected there and the picked coordinates stay in the boxes.
                m_btnInsert_Click(null, null);
            }
        }

        /// <summary>
        /// An empty name passes; an unknown one is reported, cleared and refocused. Duplicates are
        /// left to the insert handler.
        /// </summary>
        private void m_txtPFromName_Leave(object sender, EventArgs e)
        {
            string sName = m_txtPFromName.Text;
            if (string.IsNullOrEmpty(sName))
                return;

            List<AnpPoint> lst =
              (from o in this.m_cGrPointsFrom.Points
               where o.Name == sName
               select o).ToList();
            if (lst.Count == 0)
            {
                MessageBox.Show(AnpCustomResource.lblPoint + " " + sName + " " + AnpCustomResource.msgnotFound);
                m_txtPFromName.Text = "";
                m_txtPFromName.Focus();
                return;
            }
            
        }
    }
}
