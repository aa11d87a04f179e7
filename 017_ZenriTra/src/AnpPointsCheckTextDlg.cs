/*
 * Dialog that reads a text height and a scale, applies their product as text height to a point
 * group's _QUOTE and _NOMI layers, then stores both inputs on the group's XData.
 */
using System;
using System.Windows.Forms;

namespace ZenriTra {
	public partial class AnpPointsCheckTextDlg : AnpBaseDlg {
		AnpGroupPoints m_cGrPoints;

		public AnpPointsCheckTextDlg(AnpGroupPoints cGrPoints) {
			InitializeComponent();

			m_cGrPoints = cGrPoints;
		}

		private void m_btnOk_Click(object sender, EventArgs e) {
			double lfHeightText = (double)m_numFontSize.Value;
			// The scale field holds thousandths: a scale of 500 and a font of 2.5 give 0.5 × 2.5 =
			// 1.25.
			double lfScale = (double)m_NumScale.Value / 1000;
			double lfHeight = (lfHeightText * lfScale);

			AnpPointsMng lcMng = new AnpPointsMng();
			string csLayerText = AnpCommon.LayerPunti + "_" + m_cGrPoints.Name.ToUpper() + "_QUOTE";
			lcMng.CheckText(m_cGrPoints, lfHeight, csLayerText);
			csLayerText = AnpCommon.LayerPunti + "_" + m_cGrPoints.Name.ToUpper() + "_NOMI";
			lcMng.CheckText(m_cGrPoints, lfHeight, csLayerText);

			//Salvo XDataRecord
			Program.AnpDocument.Database.SetXData(m_cGrPoints.ObjectId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_HTEXT", lfHeightText.ToString());
			// The raw height and the divided scale are saved, not their product.
			Program.AnpDocument.Database.SetXData(m_cGrPoints.ObjectId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_STEXT", lfScale.ToString());

			Program.MainPalette.InitializeControl();
			Close();
		}

		private void AnpPointsCheckTextDlg_Load(object sender, EventArgs e) {
			decimal lfScale = (decimal)(m_cGrPoints.ScaleText * 1000);
			// Assigning above Maximum throws, so a larger stored scale keeps the designer default.
			if (lfScale <= m_NumScale.Maximum) {
				m_NumScale.Value = lfScale;
			}
			m_numFontSize.Value = (decimal)m_cGrPoints.HeightText;
		}
	}
}
