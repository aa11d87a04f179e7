using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpProfileMng
    {
        #region Tabella ed esportazione dei dati del profilo

        //Righe dei dati del profilo (intestazione + una riga per punto) secondo le finche scelte
        private bool GetProfileTableRows(AnpProfile cProfile, AnpProfileFinche cFinche, bool bIsProfileProj, out List<List<string>> cRows)
        {
            cRows = new List<List<string>>();
            List<Tuple<string, double, double>> cPoints = new List<Tuple<string, double, double>>(); //nome, progressiva, quota
            if (bIsProfileProj)
            {
                //polilinea di progetto nel disegno del profilo: X = inserimento + progressiva / scala X, Y = quota di riferimento + (quota - quota rif.) / scala Y
                List<Point3d> cProj = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProjId);
                double dSx = cProfile.ScaleXDraw != 0 ? cProfile.ScaleXDraw : 1, dSy = cProfile.ScaleYDraw != 0 ? cProfile.ScaleYDraw : 1;
                for (int i = 0; i < cProj.Count; i++)
                    cPoints.Add(Tuple.Create("P" + (i + 1), cProfile.ProgrRif + (cProj[i].X - cProfile.PlotPoint.X) * dSx, cProfile.QuotaRif + (cProj[i].Y - cProfile.PointQuotaRif.Y) * dSy));
            }
            else
            {
                if (!cProfile.GetModel(out AnpModel cModel)) return false;
                List<AnpPoint> cTrac = cProfile.GetPoints3DFromPolyline3D().Select(p => new AnpPoint("", p, AnpPointType.PROFILEPOINT)).ToList();
                if (!GetProfilePoints(cProfile, cTrac, cModel, true, false, Properties.AnpCustomResource.msgPBCreaProfile, 1, out List<AnpPoint> cModelPoints))
                    return false;
                double dProgr = cProfile.ProgrRif;
                for (int i = 0; i < cModelPoints.Count; i++)
                {
                    if (i > 0)
                        dProgr += new Point2d(cModelPoints[i - 1].Point.X, cModelPoints[i - 1].Point.Y).GetDistanceTo(new Point2d(cModelPoints[i].Point.X, cModelPoints[i].Point.Y));
                    cPoints.Add(Tuple.Create(cModelPoints[i].Name ?? "", dProgr, cModelPoints[i].Point.Z));
                }
            }
            if (cPoints.Count < 2) return false;
            if (cFinche == null) cFinche = cProfile.Finche;
            bool bPicch = bIsProfileProj ? cFinche.ViewFincaPicchettiProg : cFinche.ViewFincaPicchetti;
            bool bProgr = bIsProfileProj ? cFinche.ViewFincaDistProgrProg : cFinche.ViewFincaDistProgr;
            bool bQuote = bIsProfileProj ? cFinche.ViewFincaQuoteProg : cFinche.ViewFincaQuoteTerreno;
            bool bPend = bIsProfileProj ? cFinche.ViewFincaPendenzeProg : cFinche.ViewFincaPendenze;
            bool bPendG = bIsProfileProj ? cFinche.ViewFincaPendenzeGradProg : cFinche.ViewFincaPendenzeGradi;
            List<string> cHead = new List<string>();
            if (bPicch) cHead.Add(Properties.AnpCustomResource.lblPicchetti);
            if (cFinche.ViewFincaPunti) cHead.Add(Properties.AnpCustomResource.lblPunti);
            if (cFinche.ViewFincaDistParz) cHead.Add(Properties.AnpCustomResource.lblDistParz);
            if (bProgr) cHead.Add(Properties.AnpCustomResource.lblDistProgr);
            if (bQuote) cHead.Add("Quota");
            if (bPend) cHead.Add("Pend. %");
            if (bPendG) cHead.Add("Pend. gradi");
            if (cHead.Count == 0) return false;
            cRows.Add(cHead);
            string csFmt = "F" + Properties.Settings.Default.g_nNumCifre;
            for (int i = 0; i < cPoints.Count; i++)
            {
                double dParz = i > 0 ? cPoints[i].Item2 - cPoints[i - 1].Item2 : 0;
                double dPend = i > 0 && dParz != 0 ? (cPoints[i].Item3 - cPoints[i - 1].Item3) / dParz : 0;
                List<string> cRow = new List<string>();
                if (bPicch) cRow.Add((i + 1).ToString());
                if (cFinche.ViewFincaPunti) cRow.Add(cPoints[i].Item1);
                if (cFinche.ViewFincaDistParz) cRow.Add(dParz.ToString(csFmt, CultureInfo.InvariantCulture));
                if (bProgr) cRow.Add(cPoints[i].Item2.ToString(csFmt, CultureInfo.InvariantCulture));
                if (bQuote) cRow.Add(cPoints[i].Item3.ToString(csFmt, CultureInfo.InvariantCulture));
                if (bPend) cRow.Add((dPend * 100).ToString(csFmt, CultureInfo.InvariantCulture));
                if (bPendG) cRow.Add((Math.Atan(dPend) * 180 / Math.PI).ToString(csFmt, CultureInfo.InvariantCulture));
                cRows.Add(cRow);
            }
            return true;
        }

        //Disegna la tabella dei dati del profilo dal punto scelto (righe di testo con griglia)
        public bool DrawTableProfile(AnpProfile cProfile, Point3d cStartPoint, AnpProfileFinche cFinche, bool bIsProfileProj)
        {
            if (!GetProfileTableRows(cProfile, cFinche, bIsProfileProj, out List<List<string>> cRows)) return false;
            double dH = cProfile.FontSizeDraw > 0 ? cProfile.FontSizeDraw : 2.5;
            double dRowH = dH * 2, dColW = dH * 10;
            string csLayer = AnpCommon.LayerProfiliQuot;
            int nCols = cRows[0].Count;
            for (int r = 0; r < cRows.Count; r++)
            {
                double dY = cStartPoint.Y - r * dRowH;
                for (int c = 0; c < nCols; c++)
                    AnpPromptMng.DrawText(cRows[r][c], new Point3d(cStartPoint.X + c * dColW + dH / 2, dY - dRowH + dH / 2, 0), dH, csLayer);
                AnpPromptMng.DrawLine(new Point3d(cStartPoint.X, dY, 0), new Point3d(cStartPoint.X + nCols * dColW, dY, 0), csLayer);
            }
            double dYEnd = cStartPoint.Y - cRows.Count * dRowH;
            AnpPromptMng.DrawLine(new Point3d(cStartPoint.X, dYEnd, 0), new Point3d(cStartPoint.X + nCols * dColW, dYEnd, 0), csLayer);
            for (int c = 0; c <= nCols; c++)
                AnpPromptMng.DrawLine(new Point3d(cStartPoint.X + c * dColW, cStartPoint.Y, 0), new Point3d(cStartPoint.X + c * dColW, dYEnd, 0), csLayer);
            return true;
        }

        //Esporta i dati del profilo su file di testo con il separatore scelto
        public bool ExportProfile(string csFileName, AnpProfile cProfile, AnpProfileFinche cFinche, string csSeparator, bool bIsProfileProj)
        {
            if (!GetProfileTableRows(cProfile, cFinche, bIsProfileProj, out List<List<string>> cRows)) return false;
            if (string.IsNullOrEmpty(csSeparator)) csSeparator = " ";
            File.WriteAllLines(csFileName, cRows.Select(r => string.Join(csSeparator, r)));
            return true;
        }
        #endregion
    }
}
