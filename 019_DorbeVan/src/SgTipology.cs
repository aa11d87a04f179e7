using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DorbeVan
{
	/// <summary>
	/// classe per la gestione dell'oggetto tipologia del sistema.;
	/// </summary>
	public class SgTipology:SgBlobMng
	{
		#region  Variabili e proprietà - dichiarazioni
		/// <summary>
		/// id univoco dell'oggetto tipologia.;
		/// </summary>
		private uint m_nID;
		/// <summary>
		/// nome dell'oggetto tipologia.;
		/// </summary>
		private string m_csName = "";

		public uint ID
		{
			get { return m_nID; }
			set { m_nID = value; }
		}

		public string Name
		{
			get { return m_csName; }
			set { m_csName = value; }
		}
		public string m_csDescr = "";
		/// <summary>
		/// nome della tabella del DB relativa all'oggetto modello.;
		/// </summary>
		public string m_csTableName = "";
		#endregion
		#region  Metodi - dichiarazioni
		/// <summary>
		/// salva su disco l'immagine dell'oggetto tipologia e modifica opportunamente la tabella del dbms.;
		/// </summary>
		/// <returns>ritorna il percorso dell'immagine, <b>null</b> se non riesce.;</returns>
		public string GetPhysicImage()
		{
			// The generator is created before the null check, so it is built even when there is no
			// picture to save.
			Random cRandomize = SgUtil.MakeRandomGenerator();
			if (CPhoto == null)
			{
				return null;
			}
			try
			{
				string csRes = "";

				// An existing file at the stored path is reused as is, with no write to disk and
				// no database update.
				if (File.Exists(m_csPathImg))
				{
					csRes = m_csPathImg;
				}
				else
				{
					//	randomize a name for image file;
					do
					{
						// Names are drawn until one is free, so an existing file is never
						// overwritten; only the random suffix tells images apart.
						csRes = SgCommon.ImagesSqlPath + @"\image_" + cRandomize.Next() + ".jpg";
					} while (File.Exists(csRes));

					//	save image on disk;
					CPhoto.Save(csRes);

					// path del file immagine alla tabella;
					if (!Program.GetDBLayer.ExecuteQuery("UPDATE TblTipologia SET TblTipologia_csPathImg='" + csRes.Replace("'", "''")
																+ "' WHERE TblTipologia_nID = " + ID + " ; "))
					{
						MessageBox.Show(Program.GetDBLayer.CsErrorStatus);
						return null;
					}
				}

				return csRes;
			}
			catch
			{
				return null;
			}
		}
		/// <summary>
		/// salva su disco il nodo AutoCAD dell'oggetto tipologia e modifica opportunamente la tabella del dbms.;
		/// </summary>
		/// <param name="csPath">percorso del file che conterrà il nodo AutoCAD.;</param>
		/// <returns>ritorna <b>false</b> se non riesce.;</returns>
		public bool GetPhysicBlock(out string csPath)
		{
			Random cRandomize = SgUtil.MakeRandomGenerator();
			csPath = "";

			try
			{
				//	randomize a name for block file;
				if (File.Exists(m_csPathBlock))
				{
					csPath = m_csPathBlock;
				}
				else
				{
					do
					{
						csPath = SgCommon.BlockSqlPath + @"\block_" + cRandomize.Next() + ".dwg";
					} while (File.Exists(csPath));

					// salva sul file;
					SgUtil.eSaveRes eRes = SgUtil.SaveDataTo(CBlockData, csPath, true);
					if (eRes == SgUtil.eSaveRes.ERROR)
					{
						return false;
					}

					// path del file del blocco alla tabella;
					if (!Program.GetDBLayer.ExecuteQuery("UPDATE TblTipologia SET TblTipologia_csPathBlock='" + csPath.Replace("'", "''")
																+ "' WHERE TblTipologia_nID = " + ID + " ; "))
					{
						MessageBox.Show(Program.GetDBLayer.CsErrorStatus);
						return false;
					}
				}

				return true;
			}
			catch
			{
				return false;
			}
		}
		#endregion
	}
}
