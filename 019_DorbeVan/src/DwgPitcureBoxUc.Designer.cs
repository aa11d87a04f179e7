using System.ComponentModel;
using System.Windows.Forms;

namespace DorbeVan
{
	/// <summary>
	/// Classe che estende la funzionalità standard di una User Control.
	/// </summary>
	public partial class DwgPitcureBoxUc : UserControl
	{
		private IContainer components;

		private PictureBox m_cPictureBox;
	}
}
