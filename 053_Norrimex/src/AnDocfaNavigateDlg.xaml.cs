/*
 * A window that lists schede as a read-only tree. Each scheda gets a "Tipologia AB" node and a
 * "Tipologia C" node, with each room under the node that matches its Categoria. A red summary of
 * counts and consistenza values goes under AB. Every header is built by GetItemHeader, and Cancel
 * closes the window with DialogResult false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

namespace Norrimex
{
	/// <summary>
	/// Interaction logic for AnDocfaNavigateDlg.xaml
	/// </summary>
	public partial class AnDocfaNavigateDlg : Window
	{
		public AnDocfaNavigateDlg(List<AnInDocfaScheda> cSchedeList)
		{
			InitializeComponent();
			// Must follow InitializeComponent, which creates the m_trUnitaImm tree that this
			// fills.
			InitTreeView(cSchedeList);
		}

		private void InitTreeView(List<AnInDocfaScheda> cSchedeList)
		{
			foreach (AnInDocfaScheda cScheda in cSchedeList)
			{
				TreeViewItem cItemAB = new TreeViewItem();
				cItemAB.Header = GetItemHeader(
					"", 16, cScheda.SchedaName + ": Tipologia AB", "", Brushes.Black);
				m_trUnitaImm.Items.Add(cItemAB);

				TreeViewItem cItemC = new TreeViewItem();
				cItemC.Header = GetItemHeader(
					"", 16, cScheda.SchedaName + ": Tipologia C", "", Brushes.Black);
				m_trUnitaImm.Items.Add(cItemC);

				List<AnInDocfaPolyline> cPolys = cScheda.Vani;
				// Walks the rooms backwards, so they appear in reverse list order.
				for (int j = cPolys.Count - 1; j >= 0; j--)
				{
					AnInDocfaPolyline cPoly = cPolys[j];

					TreeViewItem cItemPoly = new TreeViewItem();
					
					string csValue = cPoly.Descrizione;
					if (cPoly.IsHInf230)
						csValue += " h<230";
					// A header reads like "name h<230 (A=4.50)"; the area has two decimals in the
					// current culture.
					csValue += " (A=" + cPoly.Area.ToString("f2") + ")";

					cItemPoly.Header = GetItemHeader("", 16, "", csValue, Brushes.Black);

					// Any Categoria other than exactly "AB", null included, goes under the C node.
					if(cPoly.Categoria == "AB")
						cItemAB.Items.Add(cItemPoly);
					else
						cItemC.Items.Add(cItemPoly);
				}

				// AB
				TreeViewItem cItemRiep = new TreeViewItem() { IsExpanded = true };
				cItemRiep.Header = GetItemHeader("", 16, "Riepilogo", "", Brushes.Black);
				cItemAB.Items.Add(cItemRiep);

				TreeViewItem cItemStat = new TreeViewItem();
				cItemStat.Header = GetItemHeader(
					"", 16, "", "Num. Tot. Vani Principali: " + cScheda.ABNumPrincipali, Brushes.Red);
				cItemRiep.Items.Add(cItemStat);
				
				cItemStat = new TreeViewItem();
				cItemStat.Header = GetItemHeader(
					"", 16, "", "Num. Tot. Accessori Diretti: " + cScheda.ABNumDirettiTot, Brushes.Red);
				cItemRiep.Items.Add(cItemStat);

				cItemStat = new TreeViewItem();
				cItemStat.Header = GetItemHeader(
					"", 16, "", "Num. Tot. Accessori Indiretti: " + cScheda.ABNumInd, Brushes.Red);
				cItemRiep.Items.Add(cItemStat);

				cItemStat = new TreeViewItem();
				cItemStat.Header = GetItemHeader(
					"", 16, "", "Consistenza: " + cScheda.ConsistenzaReale.ToString("f2"), Brushes.Red); 
				cItemRiep.Items.Add(cItemStat);

				cItemStat = new TreeViewItem();
				cItemStat.Header = GetItemHeader(
					"", 16, "", "Consistenza Arrot.: " + cScheda.ConsistenzaArrot, Brushes.Red);
				cItemRiep.Items.Add(cItemStat);

				cItemStat = new TreeViewItem();
				cItemStat.Header = GetItemHeader(
					"", 16, "", "Consistenza + Dipendenze (5%): " + cScheda.ConsistenzaDipend.ToString("f2"), Brushes.Red);
				cItemRiep.Items.Add(cItemStat);

				cItemStat = new TreeViewItem();
				cItemStat.Header = GetItemHeader(
					"", 16, "", "Consistenza + Dipendenze (5%) Arrot.: " + cScheda.ConsistenzaDipendArrot, Brushes.Red); 
				cItemRiep.Items.Add(cItemStat);


				cItemAB.IsExpanded = true;
				cItemC.IsExpanded = true;
			}
		}

		/// <summary>
		/// An empty image path falls back to the default icon. The negative left margin pulls the
		/// header 20 units left. The name is bold and the value plain, both in the given color, and
		/// the icon is nImageSize square.
		/// </summary>
		private StackPanel GetItemHeader(string csImagePath, int nImageSize, string csName,
			string csValue, SolidColorBrush cColor)
		{
			if (String.IsNullOrEmpty(csImagePath))
				csImagePath = "/Norrimex;component/Images/control_top_right.png";

			StackPanel cStack = new StackPanel();
			cStack.Margin = new System.Windows.Thickness(-20, 1, 0, 0);
			cStack.Orientation = Orientation.Horizontal;

			Image cImage = new Image();
			cImage.Source = new BitmapImage(new Uri(csImagePath, UriKind.Relative));
			cImage.Width = nImageSize; cImage.Height = nImageSize; cImage.Margin = new System.Windows.Thickness(2);
			cStack.Children.Add(cImage);

			TextBlock cTxt = new TextBlock() { Text = csName };
			cTxt.FontSize = 12;
			cTxt.Margin = new System.Windows.Thickness(3, 1, 1, 1);
			cTxt.FontWeight = FontWeights.Bold;
			cTxt.Foreground = cColor;
			cStack.Children.Add(cTxt);

			cTxt = new TextBlock() { Text = csValue };
			cTxt.FontSize = 12;
			cTxt.Margin = new System.Windows.Thickness(1, 1, 3, 1);
			cTxt.Foreground = cColor;
			cStack.Children.Add(cTxt);

			return cStack;
		}

		private void m_btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}
	}
}
