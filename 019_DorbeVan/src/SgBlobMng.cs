using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DorbeVan
{
	/// <summary>
	/// classe astratta per la gestione degli oggetti tipo (o genitori di ...) aventi campi di tipo BLOB;
	/// </summary>
	public abstract class SgBlobMng
	{
		#region  Variabili e proprietà - dichiarazioni
		/// <summary>
		/// dati relativi alla proprietà <see cref="ImageData">ImageData</see> dell'oggetto.;
		/// </summary>
		private byte[] m_cData;
		/// <summary>
		/// immagine dell'oggetto tipologia corrente.;
		/// </summary>
		private Image m_cPhoto;
		/// <summary>
		/// dati relativi alla proprietà <see cref="CBlockData">CBlockData</see> dell'oggetto.;
		/// </summary>
		private byte[] m_cBlockData;

		/// <summary>
		/// Raw bytes of the AutoCAD block; GetPhysicBlock writes them to disk unchanged when no
		/// block file exists yet.
		/// </summary>
		public byte[] CBlockData
		{
			get { return m_cBlockData; }
			set { m_cBlockData = value; }
		}

		/// <summary>
		/// Source bytes for CPhoto; setting this changes nothing until CPhoto is read again.
		/// </summary>
		public byte[] ImageData
		{
			get { return m_cData; }
			set { m_cData = value; }
		}
		/// <summary>
		/// ritorna l'immagine dell'oggetto tipologia corrente.;
		/// </summary>
		public Image CPhoto
		{
			get
			{
				// The picture is rebuilt from ImageData on every read, so each access returns a
				// new Image and a null ImageData gives null.
				GetImage();
				return m_cPhoto;
			}
		}
		/// <summary>
		/// costruisce l'immagine dell'oggetto tipologia corrente.;
		/// </summary>
		/// <returns>ritorna <b>false</b> se non riesce a convertire l'immagine (totalmente o parzialmente).;</returns>
		private bool GetImage()
		{
			// Empty but non-null data still goes to the converter; only null takes the no-image
			// path.
			if (ImageData != null)
			{
				m_cPhoto = SgImageMng.ByteArrayToImage(ImageData);
				return true;
			}
			m_cPhoto = null;
			return false;
		}
		/// <summary>
		/// percorso dell'immagine in memoria fisica;
		/// </summary>
		public string m_csPathImg = "";
		/// <summary>
		/// percorso del blocco AutoCAD in memoria fisica;
		/// </summary>
		public string m_csPathBlock = "";
		#endregion
	}
}
