/*
 * Shows the given text lines in a grid, one row per line, with a Close button that dismisses the
 * dialog.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Norrimex
{
	/// <summary>
	/// Interaction logic for AnFilePregeoDlg.xaml
	/// </summary>
	public partial class AnFilePregeoDlg : Window
	{
		public AnFilePregeoDlg(List<string> cLinesList)
		{
			InitializeComponent();

			List<AnData> collectionClass = new List<AnData>();

			foreach (string csLine in cLinesList)
			{
				// Each line becomes one AnData row, built with an empty string as the second
				// argument.
				AnData cDataLine = new AnData(csLine, "");
				collectionClass.Add(cDataLine);
			}

			m_dgLines.ItemsSource = collectionClass;
		}

		private void m_btnClose_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}
	}
}
