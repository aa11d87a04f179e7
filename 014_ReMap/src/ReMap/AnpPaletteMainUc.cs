/*
 * Georeferencing palette for an AutoCAD drawing. Two calibration points come from
 * Program.GetCoordinates, are converted to radians, and build the shared Program.GetTrasformer.
 * Its Loc2Wgs then turns drawing X/Y into WGS latitude and longitude for KMZ export, GPX export
 * and live coordinate capture. Other actions insert a PDF as a raster image, import GPX data, and
 * georeference an image with an affine built from two map/real point pairs. The setting
 * g_nCoordType decides both whether the points group is enabled and whether the transformer is
 * rebuilt from the two points.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using ICSharpCode.SharpZipLib.Zip;
using iTextSharp.text.pdf;
using ReMap;
using System.Diagnostics.CodeAnalysis;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ReMap {
	public class AnpPaletteMainUc : UserControl {
		/// <summary>
		/// Save dialog used only by ExportGoogleEarth on the non-public path; its FileName is
		/// preset to the active document's name.
		/// </summary>
		private SaveFileDialog	saveKmlDlg;
		private Panel			panel1;
		private Button			m_btnInsertPdf;
		private Button			m_btnInsertImage;
		private Button			m_btnGoogleEarth;
		private Button			m_cBtnExportKmz;
		private GroupBox		groupBox2;
		private LinkLabel		m_linkDelPoint;
		private LinkLabel		m_linkSelPoints;
		private ListView		m_cLVPoints;
		private ColumnHeader	m_cColLat;
		private ColumnHeader	m_cColLong;
		private GroupBox		m_grPoints;
		private ColumnHeader columnHeader1;
		private LinkLabel		m_linkFindPF;
		/// <summary>
		/// Open dialog read by ImportFileGpx; cancelling it ends the import with no side effects.
		/// </summary>
		private OpenFileDialog	openFileGpx;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem	m_mnuDelPoint;
		private Button m_btnConfig;
		private Button m_btnGeorefImage;
		/// <summary>
		/// Open dialog for the source PDF in m_btnInsertPdf_Click.
		/// </summary>
		private OpenFileDialog openFilePdf;
		private AnpToolsBarUc anpToolsBarUc1;
		private ToolTip toolTip1;
		private Button m_btnCatchCoord;
		private GroupBox groupBox1;
		private Button m_btnExportFileGpx;
		private Button m_btnImportGpx;
		private Button m_btnExportDrone;
		private Button m_btnExportCoordinate;
		/// <summary>
		/// Designer container; it owns the context menu and tooltip, and Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// InitializeComponent must run before InitializeControls, which reads m_grPoints that
		/// InitializeComponent creates.
		/// </summary>
		public AnpPaletteMainUc() {
			Program.InitializeLanguage();
			InitializeComponent();
			InitializeControls();
		}

		/// <summary>
		/// Empty handler, but InitializeComponent subscribes panel1.Paint to it, so removing it
		/// also means removing that subscription.
		/// </summary>
		private void panel1_Paint( object sender , PaintEventArgs e ) {

		}

		/// <summary>
		/// Inizializza i controlli della finestra.
		/// </summary>
		public void InitializeControls() {
			// The points group can be used only when g_nCoordType is 0. That same value makes
			// ExportGoogleEarth, GetCoordinate and m_btnExportCoordinate_Click read the two
			// calibration points. The method runs again after the config dialog, so a changed
			// setting takes effect at once.
			if( Properties.Settings.Default.g_nCoordType == 0 )
				m_grPoints.Enabled = true;
			else
				m_grPoints.Enabled = false;
		}

		/// <summary>
		/// Imposta le coordinate dei punti sulla griglia del plugin.
		/// </summary>
		/// <param name="csLat1">Latitudine 1 punto calibrazione.</param>
		/// <param name="csLong1">Longitudine 1 punto calibrazione.</param>
		/// <param name="csLat2">Latitudine 2 punto calibrazione.</param>
		/// <param name="csLong2">Longitudine 2 punto calibrazione.</param>
		public void SetGrigliaCoordinates( string csLat1 , string csLong1 , string csLat2 , string csLong2 ) {
			// The list is cleared and always refilled with exactly two rows, texts "1" and "2",
			// followed by latitude and longitude strings. m_mnuDelPoint_Click later matches the
			// row text against the entities' SG_PUNTO XData.
			m_cLVPoints.Items.Clear();
			ListViewItem cItem = m_cLVPoints.Items.Add( "1" );
			cItem.SubItems.Add( csLat1 );
			cItem.SubItems.Add( csLong1 );
			// Tag joins the two strings with one space, so "45.1" and "9.2" give "45.1 9.2".
			cItem.Tag = csLat1 + " " + csLong1;
			cItem = m_cLVPoints.Items.Add( "2" );
			cItem.SubItems.Add( csLat2 );
			cItem.SubItems.Add( csLong2 );
			cItem.Tag = csLat2 + " " + csLong2;
		}

		/// <summary>
		/// Save path: ExportGoogleEarth(false) asks where to write the KMZ.
		/// </summary>
		private void m_cBtnExportKmz_Click( object sender , EventArgs e ) {
			ExportGoogleEarth( false );
		}

		/// <summary>
		/// Open path: ExportGoogleEarth(true) writes a temp KMZ and opens it.
		/// </summary>
		private void m_btnGoogleEarth_Click( object sender , EventArgs e ) {
			ExportGoogleEarth( true );
		}

		/// <summary>
		/// The flow runs in order: calibration (only when g_nCoordType is 0), clearing the temp
		/// folder, optional layer choice, collecting objects, building the KML, then writing the
		/// KMZ. Any cancel or missing point returns before a file is written. When bPublic is true
		/// the save dialog is skipped and temp.kmz is opened by the shell instead.
		/// </summary>
		public void ExportGoogleEarth( bool bPublic ) {
			if( Properties.Settings.Default.g_nCoordType == 0 ) {
				double dLat1 = 0.0, dLong1 = 0.0, dX1 = 0.0, dY1 = 0.0;
				double dLat2 = 0.0, dLong2 = 0.0, dX2 = 0.0, dY2 = 0.0;
				// Return code 1 means point 1 is missing and 2 means point 2 is missing; any other
				// value lets the export continue.
				int nRet = Program.GetCoordinates( ref dLat1 , ref dLong1 , ref dLat2 , ref dLong2 , ref dX1 , ref dY1 , ref dX2 , ref dY2 );
				if( nRet == 1 ) {
					MessageBox.Show( AnpCustomResource.msgPoint1NotSel );
					return;
				}
				else if( nRet == 2 ) {
					MessageBox.Show( AnpCustomResource.msgPoint2NotSel );
					return;
				}

				// The stored latitudes and longitudes are in degrees and are converted to radians
				// before Create, together with the two matching local X/Y pairs.
				Program.GetTrasformer.Create( AnpConvertAngle.GetRadianti( dLat1 ) , AnpConvertAngle.GetRadianti( dLong1 ) , AnpConvertAngle.GetRadianti( dLat2 ) ,
					AnpConvertAngle.GetRadianti( dLong2 ) , dX1 , dY1 , dX2 , dY2 , 0.0 , 0.0 );
				if( Program.GetTrasformer == null ) {
					MessageBox.Show( AnpCustomResource.msgNoCalibration );
					return;
				}
			}
			// The temp folder is deleted recursively, so files from an earlier export cannot end
			// up in this one.
			if( Directory.Exists( SgCommon.TempPath ) )
				Directory.Delete( SgCommon.TempPath , true );

			List<AnLayer> cLayers = null;
			// When not exporting everything, the user picks layers; cLayers stays null when
			// g_bExportAll is true.
			if( !Properties.Settings.Default.g_bExportAll ) {
				AnModelDlg cDlg = new AnModelDlg();
				if( Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog( cDlg ) == DialogResult.Cancel )
					return;
				cLayers = cDlg.LayersSel;
			}
			// DoEvents lets the progress bar paint before GetDocumentObjects blocks the UI thread.
			Program.PROGRESSBAR = new AnProgressBar( AnpCustomResource.msgExpGE , "" , true , 1 , 1 );
			Program.PROGRESSBAR.Show();
			Application.DoEvents();
			List<SgCadObject> cLsCadObjects = SgUtil.GetDocumentObjects( Properties.Settings.Default.g_bExportAll , cLayers );
			Program.PROGRESSBAR.Close();
			// A null list is reported as a cancelled operation, and an empty list gets the
			// separate no-objects message.
			if( cLsCadObjects == null ) {
				MessageBox.Show( AnpCustomResource.msgOpCancel );
			}
			else if( cLsCadObjects.Count > 0 ) {
				string csDocName = Program.Document.ActiveDocument.Name;
				csDocName = Path.GetFileNameWithoutExtension( csDocName );
				// For example, a document named "C:\work\Site.dwg" becomes the default name
				// "Site".
				saveKmlDlg.FileName = csDocName;
				string csFilePath = "";
				if( !bPublic ) {
					DialogResult cRes = saveKmlDlg.ShowDialog();
					if( cRes != DialogResult.OK )
						return;

					csFilePath = saveKmlDlg.FileName;
				}

				SgKMLHelper cKml = new SgKMLHelper();
				// The KML description is built from the helper and the object list, both passed by
				// ref.
				SgKMLInfo cKMLInfo = new SgKMLInfo( ref cKml , ref cLsCadObjects );

				// The second progress bar is sized to the number of collected objects.
				Program.PROGRESSBAR = new AnProgressBar( AnpCustomResource.msgExpkmz , AnpCustomResource.msgCreationKmz , false , cLsCadObjects.Count , cLsCadObjects.Count );
				Program.PROGRESSBAR.Show();
				Application.DoEvents();
				if( !bPublic ) {
					if( SgKMZHelper.Create( csFilePath , cKMLInfo ) ) {
					}
				}
				else {
					// Any previous temp.kmz is removed first; the file is opened only when Create
					// reports success.
					if( File.Exists( SgCommon.RemapLocalPath + "\\temp.kmz" ) )
						File.Delete( SgCommon.RemapLocalPath + "\\temp.kmz" );
					if( SgKMZHelper.Create( SgCommon.RemapLocalPath + "\\temp.kmz" , cKMLInfo ) )
						Process.Start( SgCommon.RemapLocalPath + "\\temp.kmz" );
				}
				Program.PROGRESSBAR.Close();
			}
			else {
				MessageBox.Show( "Attenzione nessun oggetto trovato nel disegno corrente." );
			}
		}

		private void m_btnInsertImage_Click( object sender , EventArgs e ) {
			// The trailing space completes the AutoCAD command just as Enter would, so imageattach
			// starts at once.
			AnpPromptMng.SendToAcadCommand( "_imageattach " );
		}

		/// <summary>
		/// Converts the chosen PDF to a PNG next to it, asks for an insertion point and attaches
		/// the PNG as a raster image. A cancelled dialog, a failed conversion, or a cancelled point
		/// pick stops the process before insertion.
		/// </summary>
		private void m_btnInsertPdf_Click( object sender , EventArgs e ) {
			if( openFilePdf.ShowDialog() == DialogResult.Cancel )
				return;

			string csPdfPath = openFilePdf.FileName;
			string csImg = Path.GetFileNameWithoutExtension( csPdfPath );
			string csDir = Path.GetDirectoryName( csPdfPath );
			string csImgPath = Path.Combine( csDir , csImg + "_1.png" );
			// The first free name is chosen. For plan.pdf, with plan_1.png and plan_2.png already
			// present, n goes from 1 to 2 to 3, and plan_3.png is used.
			int n = 1;
			while( File.Exists( csImgPath ) ) {
				csImgPath = Path.Combine( csDir , csImg + "_" + ( n += 1 ) + ".png" );
			}

			// Pulling an embedded image out is tried first; PDFConvert renders the PDF only when
			// no image could be extracted.
			bool bRet = ExtractImageFromPdf( csPdfPath , csImgPath );
			if( !bRet ) {
				PdfToImage.PDFConvert cPdfConvert = new PdfToImage.PDFConvert();
				bRet = cPdfConvert.ConvertSingleImage( csPdfPath , csImgPath );
				if( !bRet ) {
					MessageBox.Show( AnpCustomResource.msgPdfError );
					return;
				}
			}
			AnpPromptMng.SetFocusToActiveDocument();
			Autodesk.AutoCAD.Geometry.Point3d cPP;
			// Any positive result ends the method without inserting; the PNG already written stays
			// on disk.
			int res = AnpPromptMng.SelectPoint( out cPP , AnpCustomResource.msgSelPointIns );
			if( res > 0 )
				return;

			// The PNG's pixel width is passed to InsertRasterImage.
			System.Drawing.Image img = System.Drawing.Image.FromFile( csImgPath );
			AnpPromptMng.InsertRasterImage( csImgPath , cPP , "" , img.Size.Width , 0.0 );
			AnpPromptMng.ZoomExtents();
		}

		/// <summary>
		/// Walks pages 1 to N and each page's XObject resources. For every indirect XObject whose
		/// Subtype is Image, it tries to save the image as PNG at csImagePath. It returns true on
		/// the first image saved, so later images are ignored. Decode errors inside the two try
		/// blocks are swallowed and the walk goes on. The result is false when the PDF lacks full
		/// permissions or no image could be saved.
		/// </summary>
		private bool ExtractImageFromPdf( string csPdfPath , string csImagePath ) {
			MemoryStream byOutFile = new MemoryStream();
			PdfReader cSrcReader = new PdfReader( csPdfPath );
			// Without full permissions the method returns false, and the caller falls back to
			// PDFConvert.
			if( cSrcReader.IsOpenedWithFullPermissions ) {
				PdfStamper cStamper = new PdfStamper( cSrcReader , byOutFile );
				PdfWriter cWriter = cStamper.Writer;

				int pageCount = cSrcReader.NumberOfPages;
				for( int iPage = 1 ; iPage <= pageCount ; iPage++ ) {
					PdfDictionary pageDict = cSrcReader.GetPageN( iPage );
					// GetPdfObject resolves the entry whether it is stored directly or as an
					// indirect reference.
					PdfDictionary resources = (PdfDictionary)PdfReader.GetPdfObject( pageDict.Get( PdfName.Resources ) );
					PdfDictionary xObject = (PdfDictionary)PdfReader.GetPdfObject( resources.Get( PdfName.Xobject ) );
					if( xObject != null ) {
						foreach( PdfName name in xObject.Keys ) {
							PdfObject obj = xObject.Get( name );
							// Only indirect entries are used, because the xref number and
							// Image.GetInstance both need the PrIndirectReference.
							if( obj.IsIndirect() ) {
								PdfDictionary tg = (PdfDictionary)PdfReader.GetPdfObject( obj );
								PdfName type = (PdfName)PdfReader.GetPdfObject( tg.Get( PdfName.Subtype ) );
								if( PdfName.Image.Equals( type ) ) {
									int xrefIdx = ( (PrIndirectReference)obj ).Number;
									PdfObject pdfObj = cSrcReader.GetPdfObject( xrefIdx );
									PdfStream pdfStrem = (PdfStream)pdfObj;
									// The raw bytes are still encoded with the stream's filter;
									// each branch below decodes them its own way.
									byte[] bytes = PdfReader.GetStreamBytesRaw( (PrStream)pdfStrem );
									iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance( (PrIndirectReference)obj );
									string csFilter = ( tg.Get( PdfName.Filter ) ).ToString();
									string csWidth = ( tg.Get( PdfName.Width ) ).ToString();
									string csHeight = ( tg.Get( PdfName.Height ) ).ToString();
									string csBit = ( tg.Get( PdfName.Bitspercomponent ) ).ToString();

									// Only a single /DCTDecode name matches. Those bytes are JPEG
									// data that GDI+ can load directly, and any other filter value
									// takes the flate branch.
									if( csFilter == "/DCTDecode" ) {
										try {
											System.Drawing.Image image = System.Drawing.Image.FromStream( new MemoryStream( bytes ) );
											image.Save( csImagePath , System.Drawing.Imaging.ImageFormat.Png );
											return true;
										}
										catch {
										}
									}
									else {
										try {
											// FlateDecode inflates the bytes into packed pixel
											// rows for the bitmap copy below.
											bytes = PdfReader.FlateDecode( bytes , true );
											System.Drawing.Imaging.PixelFormat format;
											// Bits per component chooses the pixel format: 1 gives
											// 1bpp indexed, 8 gives 8bpp indexed, 24 gives 24bpp
											// RGB, and any other value falls back to 1bpp indexed.
											switch( int.Parse( csBit ) ) {
												case 1:
													format = System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
													break;
												case 8:
													format = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
													break;
												case 24:
													format = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
													break;
												default:
													format = System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
													break;
											}
											Bitmap bmp = new Bitmap( int.Parse( csWidth ) , int.Parse( csHeight ) , format );
											System.Drawing.Imaging.BitmapData data = bmp.LockBits( new Rectangle( 0 , 0 , int.Parse( csWidth ) , int.Parse( csHeight ) ) , System.Drawing.Imaging.ImageLockMode.WriteOnly , format );
											// GDI+ pads each bitmap row to its Stride, so the
											// buffer is Stride times Height. For a 10×3 image at
											// 1bpp, nRowLen is (10+7)/8 = 2 while Stride is 4. The
											// buffer is then 12 bytes; with 6 decoded bytes,
											// nCopyLen is 6, and rows land at offsets 0, 4 and 8.
											long lBufferSize = (long)Math.Abs( data.Stride ) * data.Height;
											int nCopyLen = (int)Math.Min( (long)bytes.Length , lBufferSize );
											// The decoded rows are packed, each only filled out to a
											// whole byte, so they are copied one by one to the start
											// of each stride-wide bitmap row.
											int nRowLen = ( data.Width * System.Drawing.Image.GetPixelFormatSize( format ) + 7 ) / 8;
											// The loop stops when the rows run out or the decoded
											// data runs out. With nCopyLen 5 in the example above,
											// the third row gets only 1 byte.
											for( int iRow = 0 ; iRow < data.Height && iRow * nRowLen < nCopyLen ; iRow++ )
												Marshal.Copy( bytes , iRow * nRowLen , data.Scan0 + iRow * data.Stride , Math.Min( nRowLen , nCopyLen - iRow * nRowLen ) );
											bmp.UnlockBits( data );
											bmp.Save( csImagePath , System.Drawing.Imaging.ImageFormat.Png );
											return true;
										}
										catch {
										}
									}
								}
							}
						}
					}
				}

				// CloseStream false stops the stamper from closing the MemoryStream when it
				// closes.
				cWriter.CloseStream = false;
				cStamper.Close();
				return false;
			}
			else
				return false;
		}

		private void m_linkSelPoints_LinkClicked( object sender , LinkLabelLinkClickedEventArgs e ) {
			SelectPoints();
		}

		/// <summary>
		/// The dialog is prefilled with the stored latitudes and longitudes; after OK,
		/// Program.LoadCoordinates reloads the points.
		/// </summary>
		public void SelectPoints() {
			double dLat1 = 0.0, dLong1 = 0.0, dX1 = 0.0, dY1 = 0.0;
			double dLat2 = 0.0, dLong2 = 0.0, dX2 = 0.0, dY2 = 0.0;
			// The return code is ignored here, so a missing point shows as zeros in the dialog.
			int nRet = Program.GetCoordinates( ref dLat1 , ref dLong1 , ref dLat2 , ref dLong2 , ref dX1 , ref dY1 , ref dX2 , ref dY2 );
			AnPuntiCalibrazioneDlg cDlg = new AnPuntiCalibrazioneDlg();
			cDlg.SetLatLong1( dLat1 , dLong1 );
			cDlg.SetLatLong2( dLat2 , dLong2 );
			if( Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog( cDlg ) == DialogResult.Cancel )
				return;

			Program.LoadCoordinates();
		}

		private void m_linkDelPoint_LinkClicked( object sender , LinkLabelLinkClickedEventArgs e ) {
			// Answering No keeps the points; otherwise they are deleted and reloaded, so the grid
			// and Program's state stay in step.
			if( MessageBox.Show( AnpCustomResource.msgSureDelPoints , "" , MessageBoxButtons.YesNo , MessageBoxIcon.Question ) == DialogResult.No )
				return;

			Program.DeleteCoordinates();
			Program.LoadCoordinates();
		}

		/// <summary>
		/// Collects TEXT and MTEXT entities whose string starts with "PF" (case-sensitive). Each
		/// name is looked up with AnIntertafService.GetLatLongByName, and names that fail the
		/// lookup are skipped. Each hit keeps its drawing position for the PF list dialog.
		/// </summary>
		private void m_linkFindPF_Click( object sender , EventArgs e ) {
			ObjectId[] cId;
			AnpPromptMng.GetEntitiesIdByType( "TEXT,MTEXT" , out cId );
			List<PF> cLst = new List<PF>();
			foreach( ObjectId cObjId in cId ) {
				DBObject cDBObj;
				AnpPromptMng.GetEntityById( cObjId , out cDBObj );
				// DBText gives its anchor through Position and MText through Location; otherwise
				// the two branches match.
				if( cDBObj is DBText ) {
					DBText cDBText = cDBObj as DBText;
					if( !cDBText.TextString.StartsWith( "PF" ) )
						continue;
					double dLat , dLong;
					bool bRet = AnIntertafService.GetLatLongByName( cDBText.TextString , out dLat , out dLong );
					if( bRet ) {
						PF cPF = new PF( dLat , dLong , cDBText.TextString );
						cPF.m_cPositionLocal = cDBText.Position;
						cLst.Add( cPF );
					}
				}
				else if( cDBObj is MText ) {
					MText cDBText = cDBObj as MText;
					if( !cDBText.Text.StartsWith( "PF" ) )
						continue;
					double dLat , dLong;
					bool bRet = AnIntertafService.GetLatLongByName( cDBText.Text , out dLat , out dLong );
					if( bRet ) {
						PF cPF = new PF( dLat , dLong , cDBText.Text );
						cPF.m_cPositionLocal = cDBText.Location;
						cLst.Add( cPF );
					}
				}
			}
			// With no matching text the dialog is never shown.
			if( cLst.Count == 0 ) {
				MessageBox.Show( AnpCustomResource.msgNoPFFound );
				return;
			}

			AnPFListDlg cDlg = new AnPFListDlg();
			cDlg.FillListViewPF( cLst );
			if( Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog( cDlg ) == DialogResult.Cancel )
				return;

			Program.LoadCoordinates();
			SgPromptMng.Regen();
		}

		private void m_btnImportFileGpx_Click( object sender , EventArgs e ) {
			ImportFileGpx();
		}

		private void m_btnExportGpx_Click( object sender , EventArgs e ) {
			ExportFileGpx();
		}

		/// <summary>
		/// Copies the chosen file to &lt;LocalFolderPath&gt;\&lt;name&gt;_tmp.xml, dropping every
		/// character below code 32 (tab, CR and LF included). Both GPX loaders then parse that
		/// copy. For example, route.gpx becomes route_tmp.xml.
		/// </summary>
		public void ImportFileGpx() {
			if( openFileGpx.ShowDialog() == DialogResult.Cancel ) {
				return;
			}
			string csFileName = openFileGpx.FileName;
			string csGpxTmpPath = SgCommon.LocalFolderPath + "\\" + Path.GetFileNameWithoutExtension( csFileName ) + "_tmp.xml";
			if( File.Exists( csGpxTmpPath ) )
				File.Delete( csGpxTmpPath );

			StreamWriter cStrWriter = new StreamWriter( csGpxTmpPath );
			StreamReader cStrReader = new StreamReader( csFileName );
			// Characters are read one at a time until Peek reports the end of the stream.
			while( cStrReader.Peek() >= 0 ) {
				int nCh = cStrReader.Read();
				if( nCh < 32 ) {
				}
				else {
					cStrWriter.Write( Convert.ToChar( nCh ) );
				}
			}
			cStrReader.Close();
			cStrWriter.Flush();
			cStrWriter.Close();

			AnGpxMng mng = new AnGpxMng();
			List<TrWayPoint> arWayPoints;
			mng.LoadGPXWaypoints( csGpxTmpPath , out arWayPoints );
			List<TrTrack> arTracks;
			mng.LoadGPXTracks( csGpxTmpPath , out arTracks );
			// When neither waypoints nor tracks are found, the temp copy is left in place; it is
			// deleted only on the success path.
			if( arWayPoints.Count == 0 && arTracks.Count == 0 ) {
				MessageBox.Show( AnpCustomResource.msgNoDataFound );
			}
			else {
				File.Delete( csGpxTmpPath );
				AnWayPointsDlg cDlg = new AnWayPointsDlg( arWayPoints , arTracks );
				Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog( cDlg );
			}
		}

		/// <summary>
		/// Unlike the other exports, this always needs both calibration points, whatever
		/// g_nCoordType is. The user then picks layers. POINT entities become waypoints, and each
		/// polyline becomes a track with one segment. All positions go through Loc2Wgs, and the
		/// results are shown in AnWayPointsDlg.
		/// </summary>
		public void ExportFileGpx() {
			double dLat1 = 0.0, dLong1 = 0.0, dX1 = 0.0, dY1 = 0.0;
			double dLat2 = 0.0, dLong2 = 0.0, dX2 = 0.0, dY2 = 0.0;
			int nRet = Program.GetCoordinates( ref dLat1 , ref dLong1 , ref dLat2 , ref dLong2 , ref dX1 , ref dY1 , ref dX2 , ref dY2 );
			if( nRet == 1 ) {
				MessageBox.Show( AnpCustomResource.msgPoint1NotSel );
				return;
			}
			else if( nRet == 2 ) {
				MessageBox.Show( AnpCustomResource.msgPoint2NotSel );
				return;
			}

			Program.GetTrasformer.Create( AnpConvertAngle.GetRadianti( dLat1 ) , AnpConvertAngle.GetRadianti( dLong1 ) , AnpConvertAngle.GetRadianti( dLat2 ) ,
				AnpConvertAngle.GetRadianti( dLong2 ) , dX1 , dY1 , dX2 , dY2 , 0.0 , 0.0 );
			if( Program.GetTrasformer == null ) {
				MessageBox.Show( AnpCustomResource.msgNoCalibration );
				return;
			}

			AnModelDlg cDlg = new AnModelDlg();
			if( Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog( cDlg ) == DialogResult.Cancel )
				return;
			List<AnLayer> cLayers = cDlg.LayersSel;
			List<TrWayPoint> cNewPoints = new List<TrWayPoint>();
			List<TrTrack> cNewTracks = new List<TrTrack>();
			// Waypoint and track numbers run across all layers. Two polylines on layer A and one
			// on B give "Traccia 1", "Traccia 2" and "Traccia 3".
			int nNumPoints = 1, nNumTracks = 1;
			foreach( AnLayer cLayer in cLayers ) {
				//Esportazione POINT
				ObjectId[] cPointsId;
				AnpLayerMng.GetEntIdArrayFromLayer( cLayer.Name , "POINT" , out cPointsId );
				DBObject cDBObj;
				foreach( ObjectId cObjId in cPointsId ) {
					AnpPromptMng.GetEntityById( cObjId , out cDBObj );
					DBPoint cDbPoint = cDBObj as DBPoint;
					double dLatitudine = 0.0 , dLongitudine = 0.0 , dAltezza = 0.0;
					// Only X and Y are converted; the waypoint's elevation is the entity's Z, not
					// the transformer's height output.
					Program.GetTrasformer.Loc2Wgs( cDbPoint.Position.X , cDbPoint.Position.Y , 0.0 , ref dLatitudine , ref dLongitudine , ref dAltezza );
					DateTime cDtNow = DateTime.UtcNow;
					// The UTC time is formatted with the invariant culture, giving a sortable
					// ISO-style stamp ending in Z.
					string csTimeStamp = string.Format( System.Globalization.CultureInfo.InvariantCulture , "{0:yyyy-MM-ddTHH:mm:ssZ}" , cDtNow );
					TrWayPoint cNewPoint = new TrWayPoint( nNumPoints.ToString() , dLatitudine , dLongitudine , cDbPoint.Position.Z , csTimeStamp );
					cNewPoints.Add( cNewPoint );
					nNumPoints++;
				}
				//Esportazione POLYLINE
				ObjectId[] cPolyLinesId;
				AnpLayerMng.GetEntIdArrayFromLayer( cLayer.Name , "POLYLINE,LWPOLYLINE" , out cPolyLinesId );
				foreach( ObjectId cObjId in cPolyLinesId ) {
					AnpPromptMng.GetEntityById( cObjId , out cDBObj );
					List<Point3d> arPoints = AnpPolylineMng.GetPoints3DFromPolyline( cObjId );
					// A polyline with fewer than two vertices is skipped and does not use up a
					// track number.
					if( arPoints.Count < 2 )
						continue;

					TrTrack cNewTrack = new TrTrack();
					cNewTrack.Name = "Traccia " + nNumTracks.ToString();
					cNewTracks.Add( cNewTrack );
					TrTrackSeg cTrcSeg = new TrTrackSeg();
					cNewTrack.Segments.Add( cTrcSeg );
					// Point names restart at 1 inside each track.
					int nNumTrSeg = 1;
					foreach( Point3d cP in arPoints ) {
						double dLatitudine = 0.0 , dLongitudine = 0.0 , dAltezza = 0.0;
						Program.GetTrasformer.Loc2Wgs( cP.X , cP.Y , 0.0 , ref dLatitudine , ref dLongitudine , ref dAltezza );
						DateTime cDtNow = DateTime.UtcNow;
						string csTimeStamp = string.Format( System.Globalization.CultureInfo.InvariantCulture , "{0:yyyy-MM-ddTHH:mm:ssZ}" , cDtNow );
						TrWayPoint cNewPoint = new TrWayPoint( nNumTrSeg.ToString() , dLatitudine , dLongitudine , cP.Z , csTimeStamp );
						cTrcSeg.Points.Add( cNewPoint );
						nNumTrSeg++;
					}
					nNumTracks++;
				}
			}
			AnWayPointsDlg cExpWayPoint = new AnWayPointsDlg( cNewPoints , cNewTracks , true );
			Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog( cExpWayPoint );
		}

		/// <summary>
		/// Deletes every CIRCLE and TEXT on the coordinates layer whose SG_PUNTO XData equals the
		/// selected row's number, then reloads the points.
		/// </summary>
		private void m_mnuDelPoint_Click( object sender , EventArgs e ) {
			if( m_cLVPoints.SelectedItems.Count == 0 )
				return;

			// MultiSelect is false, so index 0 is the only selected row.
			ListViewItem cSelItem = m_cLVPoints.SelectedItems[0];
			string csCoordSel = cSelItem.Text;
			ObjectId[] cObjIdArr;
			SgLayerMng cLayerMng = new SgLayerMng();
			cLayerMng.GetEntIdArrayFromLayer( SgCommon.SgLayerCoords , "CIRCLE,TEXT" , out cObjIdArr );
			foreach( ObjectId cObjId in cObjIdArr ) {

				string csLabel;
				// Entities without a matching label are kept; several entities can share one
				// label, and all of them are deleted.
				Program.Document.Database.GetXData( cObjId , SgCommon.AppXDataName , "SG_PUNTO" , out csLabel );
				if( csLabel != csCoordSel )
					continue;

				AnpPromptMng.DeleteEntity( cObjId );
			}
			Program.LoadCoordinates();
		}

		/// <summary>
		/// The dialog is owned by this control.
		/// </summary>
		private void m_btnConfig_Click( object sender , EventArgs e ) {
			AnConfigRemapDlg cConfigDlg = new AnConfigRemapDlg();
			if( cConfigDlg.ShowDialog( this ) == DialogResult.Cancel )
				return;

			// Runs after OK, because the config dialog may have changed g_nCoordType.
			InitializeControls();
		}

		private void m_btnGeorefImage_Click( object sender , EventArgs e ) {
			AnGeorefImageDlg cDlg = new AnGeorefImageDlg();
			if( cDlg.ShowDialog( this ) == DialogResult.Cancel )
				return;

			// The dialog supplies the image and two map/real point pairs.
			Georeferenza( cDlg.m_cImage , cDlg.m_cP1Mappa , cDlg.m_cP2Mappa , cDlg.m_cP1Reale , cDlg.m_cP2Reale );
		}

		/// <summary>
		/// A pair counts as missing only when both of its points are at the origin, so a single
		/// point at (0,0,0) is accepted. The real points keep only X and Y (Z is set to 0). The
		/// success message is shown once the overload below returns.
		/// </summary>
		private void Georeferenza( Entity cImage , Point3d cP1Mappa , Point3d cP2Mappa , Point3d cP1Reale , Point3d cP2Reale ) {
			if( cImage == null ) {
				MessageBox.Show( AnpCustomResource.msgNoImageSel );
				return;
			}
			if( cP1Mappa == Point3d.Origin && cP2Mappa == Point3d.Origin ) {
				MessageBox.Show( AnpCustomResource.msgSelTwoMapPoint );
				return;
			}
			if( cP1Reale == Point3d.Origin && cP2Reale == Point3d.Origin ) {
				MessageBox.Show( AnpCustomResource.msgNoinsCoordReal );
				return;
			}

			// Two lists are built in the same order, so the source and target points pair up by
			// index.
			List<AnpPoint> cPointsFrom = new List<AnpPoint>();
			List<AnpPoint> cPointsTo = new List<AnpPoint>();
			AnpPoint cPoint = new AnpPoint( "1" , cP1Mappa , AnpPointType.MODELPOINT );
			cPoint.PointLocal = new Point3d( cPoint.Point.X , cPoint.Point.Y , cPoint.Point.Z );
			cPointsFrom.Add( cPoint );
			double dX = cP1Reale.X;
			double dY = cP1Reale.Y;
			AnpPoint cPointTo = new AnpPoint( "1" , new Point3d( dX , dY , 0.0 ) , AnpPointType.MODELPOINT );
			cPointTo.PointLocal = new Point3d( cPointTo.Point.X , cPointTo.Point.Y , cPointTo.Point.Z );
			cPointsTo.Add( cPointTo );

			cPoint = new AnpPoint( "2" , cP2Mappa , AnpPointType.MODELPOINT );
			cPoint.PointLocal = new Point3d( cPoint.Point.X , cPoint.Point.Y , cPoint.Point.Z );
			cPointsFrom.Add( cPoint );
			dX = cP2Reale.X;
			dY = cP2Reale.Y;
			cPointTo = new AnpPoint( "1" , new Point3d( dX , dY , 0.0 ) , AnpPointType.MODELPOINT );
			cPointTo.PointLocal = new Point3d( cPointTo.Point.X , cPointTo.Point.Y , cPointTo.Point.Z );
			cPointsTo.Add( cPointTo );
			Georeferenza( cImage , cPointsFrom , cPointsTo );
			MessageBox.Show( AnpCustomResource.msgOpSuccess );
		}

		/// <summary>
		/// The undo marks wrap all changes, so one undo reverts the georeferencing.
		/// </summary>
		private void Georeferenza( Entity cImage , List<AnpPoint> cPointsFrom , List<AnpPoint> cPointsTo ) {
			Program.Document.ActiveAcadDocument.StartUndoMark();
			AnGeoAffine cAffine = new AnGeoAffine();
			cAffine.CreateFrom( cPointsFrom );
			cAffine.CreateToNew2( cPointsTo );
			// The affine is built from the source and target points. The source list is then
			// transformed in place (passed by ref) before the affine is applied to the image by
			// ObjectId.
			cAffine.ApplyRototraslazione( ref cPointsFrom );
			AnpPromptMng.GeorefImage( cImage.ObjectId , cAffine );
			AnpPromptMng.ZoomExtents();
			AnpPromptMng.Regen();
			Program.Document.ActiveAcadDocument.EndUndoMark();
		}

		private void AnpPaletteMainUc_Load( object sender , EventArgs e ) {

		}

		private void m_btnCatchCoord_Click( object sender , EventArgs e ) {
			GetCoordinate();
		}

		/// <summary>
		/// Returns false only when a calibration point is missing. Otherwise it runs a pick loop
		/// and returns true.
		/// </summary>
		public bool GetCoordinate() {
			// When g_nCoordType is not 0, Loc2Wgs uses whatever transformer Program already holds.
			if( Properties.Settings.Default.g_nCoordType == 0 ) {
				double dLat1 = 0.0, dLong1 = 0.0, dX1 = 0.0, dY1 = 0.0;
				double dLat2 = 0.0, dLong2 = 0.0, dX2 = 0.0, dY2 = 0.0;
				int nRet = Program.GetCoordinates( ref dLat1 , ref dLong1 , ref dLat2 , ref dLong2 , ref dX1 , ref dY1 , ref dX2 , ref dY2 );
				if( nRet == 1 ) {
					MessageBox.Show( AnpCustomResource.msgPoint1NotSel );
					return false;
				}
				else if( nRet == 2 ) {
					MessageBox.Show( AnpCustomResource.msgPoint2NotSel );
					return false;
				}

				Program.GetTrasformer.Create( AnpConvertAngle.GetRadianti( dLat1 ) , AnpConvertAngle.GetRadianti( dLong1 ) , AnpConvertAngle.GetRadianti( dLat2 ) ,
					AnpConvertAngle.GetRadianti( dLong2 ) , dX1 , dY1 , dX2 , dY2 , 0.0 , 0.0 );
			}
			AnLatLongDlg cDlg = new AnLatLongDlg( true );
			System.Windows.Point cLocUi = Program.Document.ActiveDocument.Window.DeviceIndependentLocation;
			System.Windows.Size cSzUi = Program.Document.ActiveDocument.Window.DeviceIndependentSize;
			double dX = cSzUi.Width;
			// The dialog is placed at the top-right of the document window. A window at (100,50),
			// 1200 wide, with a 300-wide dialog gives (1000,90).
			cDlg.Location = new Point( (int) ( cLocUi.X + dX - cDlg.Size.Width ) , (int) ( cLocUi.Y + 40.0 ) );
			Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog( cDlg );
			// The button is disabled while the loop runs, so a second capture cannot start.
			m_btnCatchCoord.Enabled = false;
			// Each picked point is converted and shown. The loop ends when SelectPoint returns
			// non-zero, or when the user has closed the dialog; closing it is seen only after the
			// next pick.
			while( true ) {
				Point3d cP;
				int nRes = AnpPromptMng.SelectPoint( out cP , "\nSelezionare un punto" );
				if( nRes != 0 ) {
					break;
				}
				if( !cDlg.Visible ) {
					break;
				}
				double dLatitudine = 0.0 , dLongitudine = 0.0 , dAltezza = 0.0;
				Program.GetTrasformer.Loc2Wgs( cP.X , cP.Y , 0.0 , ref dLatitudine , ref dLongitudine , ref dAltezza );
				cDlg.Latitudine = dLatitudine;
				cDlg.Longitudine = dLongitudine;
				// DoEvents lets the modeless dialog repaint with the new values between picks.
				Application.DoEvents();
			}
			
			if( cDlg.Visible )
				cDlg.Close();
			m_btnCatchCoord.Enabled = true;
			return true;
		}

		/// <summary>
		/// Same path as the Google Earth button: a temp KMZ is opened by the shell.
		/// </summary>
		private void m_btnExportDrone_Click( object sender , EventArgs e ) {
			ExportGoogleEarth( true );
		}

		/// <summary>
		/// Only acts when g_nCoordType is 0. It writes two text files, local coordinates first and
		/// then WGS84. Exceptions from either write are shown in a message box.
		/// </summary>
		private void m_btnExportCoordinate_Click( object sender , EventArgs e ) {
			try {
				if( Properties.Settings.Default.g_nCoordType == 0 ) {
					double dLat1 = 0.0, dLong1 = 0.0, dX1 = 0.0, dY1 = 0.0;
					double dLat2 = 0.0, dLong2 = 0.0, dX2 = 0.0, dY2 = 0.0;
					int nRet = Program.GetCoordinates( ref dLat1 , ref dLong1 , ref dLat2 , ref dLong2 , ref dX1 , ref dY1 , ref dX2 , ref dY2 );
					if( nRet == 1 ) {
						MessageBox.Show( AnpCustomResource.msgPoint1NotSel );
						return;
					}
					else if( nRet == 2 ) {
						MessageBox.Show( AnpCustomResource.msgPoint2NotSel );
						return;
					}
					//Esportazione coordinate locali
					SaveFileDialog cSaveDlg = new SaveFileDialog();
					cSaveDlg.Filter = "Txt Files|*.txt";
					cSaveDlg.Title = "Select a File for local coordinates";
					if( cSaveDlg.ShowDialog() != DialogResult.OK )
						return;
					FileInfo fi1 = new FileInfo( cSaveDlg.FileName );
					using( StreamWriter cStrWriter = fi1.CreateText() ) {
						// Local lines put Y before X: dX1=1000 and dY1=2000 give "P1,2000,1000".
						// string.Format uses the current culture's number format.
						String line = string.Format( "P1,{0},{1}" , dY1 , dX1 );
						cStrWriter.WriteLine( line );

						line = string.Format( "P2,{0},{1}" , dY2 , dX2 );
						cStrWriter.WriteLine( line );
						cStrWriter.Close();
					}
					// The same dialog is reused, and cancelling it here leaves the first file
					// already written.
					cSaveDlg.Filter = "Txt Files|*.txt";
					cSaveDlg.Title = "Select a File for WGS84 coordinates";
					if( cSaveDlg.ShowDialog() != DialogResult.OK )
						return;
					FileInfo fi2 = new FileInfo( cSaveDlg.FileName );
					using( StreamWriter cStrWriter = fi2.CreateText() ) {
						String line = string.Format( "P1,{0},{1}" , dLat1 , dLong1 );
						cStrWriter.WriteLine( line );

						line = string.Format( "P2,{0},{1}" , dLat2 , dLong2 );
						cStrWriter.WriteLine( line );
						cStrWriter.Close();
					}
				}
			}
			catch( Exception ex ) {
				MessageBox.Show( ex.Message );
			}
		}
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// components owns the context menu and tooltip created with it in InitializeComponent.
			if( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPaletteMainUc));
            saveKmlDlg = new System.Windows.Forms.SaveFileDialog();
            panel1 = new System.Windows.Forms.Panel();
            groupBox1 = new System.Windows.Forms.GroupBox();
            m_btnExportFileGpx = new System.Windows.Forms.Button();
            m_btnImportGpx = new System.Windows.Forms.Button();
            m_btnConfig = new System.Windows.Forms.Button();
            m_btnCatchCoord = new System.Windows.Forms.Button();
            m_btnInsertImage = new System.Windows.Forms.Button();
            m_btnGeorefImage = new System.Windows.Forms.Button();
            m_btnInsertPdf = new System.Windows.Forms.Button();
            m_grPoints = new System.Windows.Forms.GroupBox();
            m_linkFindPF = new System.Windows.Forms.LinkLabel();
            m_linkDelPoint = new System.Windows.Forms.LinkLabel();
            m_cLVPoints = new System.Windows.Forms.ListView();
            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            m_cColLat = new System.Windows.Forms.ColumnHeader();
            m_cColLong = new System.Windows.Forms.ColumnHeader();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            m_mnuDelPoint = new System.Windows.Forms.ToolStripMenuItem();
            m_linkSelPoints = new System.Windows.Forms.LinkLabel();
            groupBox2 = new System.Windows.Forms.GroupBox();
            m_btnExportDrone = new System.Windows.Forms.Button();
            m_btnGoogleEarth = new System.Windows.Forms.Button();
            m_cBtnExportKmz = new System.Windows.Forms.Button();
            openFileGpx = new System.Windows.Forms.OpenFileDialog();
            openFilePdf = new System.Windows.Forms.OpenFileDialog();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            m_btnExportCoordinate = new System.Windows.Forms.Button();
            panel1.SuspendLayout();
            groupBox1.SuspendLayout();
            m_grPoints.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // saveKmlDlg
            // 
            saveKmlDlg.AddExtension = false;
            resources.ApplyResources(saveKmlDlg, "saveKmlDlg");
            saveKmlDlg.RestoreDirectory = true;
            saveKmlDlg.SupportMultiDottedExtensions = true;
            // 
            // panel1
            // 
            resources.ApplyResources(panel1, "panel1");
            panel1.BackColor = System.Drawing.Color.White;
            panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel1.Controls.Add(groupBox1);
            panel1.Controls.Add(m_grPoints);
            panel1.Controls.Add(groupBox2);
            panel1.ForeColor = System.Drawing.Color.FromArgb(78, 89, 101);
            panel1.Name = "panel1";
            panel1.Paint += panel1_Paint;
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(m_btnExportFileGpx);
            groupBox1.Controls.Add(m_btnImportGpx);
            groupBox1.Controls.Add(m_btnConfig);
            groupBox1.Controls.Add(m_btnCatchCoord);
            groupBox1.Controls.Add(m_btnInsertImage);
            groupBox1.Controls.Add(m_btnGeorefImage);
            groupBox1.Controls.Add(m_btnInsertPdf);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // m_btnExportFileGpx
            // 
            m_btnExportFileGpx.BackColor = System.Drawing.Color.White;
            m_btnExportFileGpx.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(m_btnExportFileGpx, "m_btnExportFileGpx");
            m_btnExportFileGpx.ForeColor = System.Drawing.Color.FromArgb(90, 103, 116);
            m_btnExportFileGpx.Name = "m_btnExportFileGpx";
            toolTip1.SetToolTip(m_btnExportFileGpx, resources.GetString("m_btnExportFileGpx.ToolTip"));
            m_btnExportFileGpx.UseVisualStyleBackColor = false;
            m_btnExportFileGpx.Click += m_btnExportGpx_Click;
            // 
            // m_btnImportGpx
            // 
            m_btnImportGpx.BackColor = System.Drawing.Color.White;
            m_btnImportGpx.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(m_btnImportGpx, "m_btnImportGpx");
            m_btnImportGpx.ForeColor = System.Drawing.Color.FromArgb(90, 103, 116);
            m_btnImportGpx.Name = "m_btnImportGpx";
            toolTip1.SetToolTip(m_btnImportGpx, resources.GetString("m_btnImportGpx.ToolTip"));
            m_btnImportGpx.UseVisualStyleBackColor = false;
            m_btnImportGpx.Click += m_btnImportFileGpx_Click;
            // 
            // m_btnConfig
            // 
            m_btnConfig.BackColor = System.Drawing.Color.White;
            m_btnConfig.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(m_btnConfig, "m_btnConfig");
            m_btnConfig.ForeColor = System.Drawing.Color.FromArgb(90, 103, 116);
            m_btnConfig.Name = "m_btnConfig";
            toolTip1.SetToolTip(m_btnConfig, resources.GetString("m_btnConfig.ToolTip"));
            m_btnConfig.UseVisualStyleBackColor = false;
            m_btnConfig.Click += m_btnConfig_Click;
            // 
            // m_btnCatchCoord
            // 
            m_btnCatchCoord.BackColor = System.Drawing.Color.White;
            m_btnCatchCoord.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(m_btnCatchCoord, "m_btnCatchCoord");
            m_btnCatchCoord.ForeColor = System.Drawing.Color.FromArgb(90, 103, 116);
            m_btnCatchCoord.Name = "m_btnCatchCoord";
            toolTip1.SetToolTip(m_btnCatchCoord, resources.GetString("m_btnCatchCoord.ToolTip"));
            m_btnCatchCoord.UseVisualStyleBackColor = false;
            m_btnCatchCoord.Click += m_btnCatchCoord_Click;
            // 
            // m_btnInsertImage
            // 
            m_btnInsertImage.BackColor = System.Drawing.Color.White;
            m_btnInsertImage.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(m_btnInsertImage, "m_btnInsertImage");
            m_btnInsertImage.ForeColor = System.Drawing.Color.FromArgb(90, 103, 116);
            m_btnInsertImage.Name = "m_btnInsertImage";
            toolTip1.SetToolTip(m_btnInsertImage, resources.GetString("m_btnInsertImage.ToolTip"));
            m_btnInsertImage.UseVisualStyleBackColor = false;
            m_btnInsertImage.Click += m_btnInsertImage_Click;
            // 
            // m_btnGeorefImage
            // 
            m_btnGeorefImage.BackColor = System.Drawing.Color.White;
            m_btnGeorefImage.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(m_btnGeorefImage, "m_btnGeorefImage");
            m_btnGeorefImage.ForeColor = System.Drawing.Color.FromArgb(90, 103, 116);
            m_btnGeorefImage.Name = "m_btnGeorefImage";
            toolTip1.SetToolTip(m_btnGeorefImage, resources.GetString("m_btnGeorefImage.ToolTip"));
            m_btnGeorefImage.UseVisualStyleBackColor = false;
            m_btnGeorefImage.Click += m_btnGeorefImage_Click;
            // 
            // m_btnInsertPdf
            // 
            m_btnInsertPdf.BackColor = System.Drawing.Color.White;
            m_btnInsertPdf.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(m_btnInsertPdf, "m_btnInsertPdf");
            m_btnInsertPdf.ForeColor = System.Drawing.Color.FromArgb(90, 103, 116);
            m_btnInsertPdf.Name = "m_btnInsertPdf";
            toolTip1.SetToolTip(m_btnInsertPdf, resources.GetString("m_btnInsertPdf.ToolTip"));
            m_btnInsertPdf.UseVisualStyleBackColor = false;
            m_btnInsertPdf.Click += m_btnInsertPdf_Click;
            // 
            // m_grPoints
            // 
            resources.ApplyResources(m_grPoints, "m_grPoints");
            m_grPoints.Controls.Add(m_linkFindPF);
            m_grPoints.Controls.Add(m_linkDelPoint);
            m_grPoints.Controls.Add(m_cLVPoints);
            m_grPoints.Controls.Add(m_linkSelPoints);
            m_grPoints.ForeColor = System.Drawing.Color.FromArgb(78, 89, 101);
            m_grPoints.Name = "m_grPoints";
            m_grPoints.TabStop = false;
            // 
            // m_linkFindPF
            // 
            m_linkFindPF.ActiveLinkColor = System.Drawing.Color.FromArgb(133, 133, 133);
            m_linkFindPF.AllowDrop = true;
            resources.ApplyResources(m_linkFindPF, "m_linkFindPF");
            m_linkFindPF.LinkColor = System.Drawing.Color.FromArgb(12, 113, 167);
            m_linkFindPF.Name = "m_linkFindPF";
            m_linkFindPF.TabStop = true;
            m_linkFindPF.Click += m_linkFindPF_Click;
            // 
            // m_linkDelPoint
            // 
            m_linkDelPoint.ActiveLinkColor = System.Drawing.Color.FromArgb(133, 133, 133);
            m_linkDelPoint.AllowDrop = true;
            resources.ApplyResources(m_linkDelPoint, "m_linkDelPoint");
            m_linkDelPoint.LinkColor = System.Drawing.Color.FromArgb(12, 113, 167);
            m_linkDelPoint.Name = "m_linkDelPoint";
            m_linkDelPoint.TabStop = true;
            m_linkDelPoint.LinkClicked += m_linkDelPoint_LinkClicked;
            // 
            // m_cLVPoints
            // 
            resources.ApplyResources(m_cLVPoints, "m_cLVPoints");
            m_cLVPoints.BackColor = System.Drawing.Color.White;
            m_cLVPoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { columnHeader1, m_cColLat, m_cColLong });
            m_cLVPoints.ContextMenuStrip = contextMenuStrip1;
            m_cLVPoints.ForeColor = System.Drawing.Color.FromArgb(78, 89, 101);
            m_cLVPoints.FullRowSelect = true;
            m_cLVPoints.GridLines = true;
            m_cLVPoints.HideSelection = false;
            m_cLVPoints.MultiSelect = false;
            m_cLVPoints.Name = "m_cLVPoints";
            m_cLVPoints.UseCompatibleStateImageBehavior = false;
            m_cLVPoints.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(columnHeader1, "columnHeader1");
            // 
            // m_cColLat
            // 
            resources.ApplyResources(m_cColLat, "m_cColLat");
            // 
            // m_cColLong
            // 
            resources.ApplyResources(m_cColLong, "m_cColLong");
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { m_mnuDelPoint });
            contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(contextMenuStrip1, "contextMenuStrip1");
            // 
            // m_mnuDelPoint
            // 
            m_mnuDelPoint.Name = "m_mnuDelPoint";
            resources.ApplyResources(m_mnuDelPoint, "m_mnuDelPoint");
            m_mnuDelPoint.Click += m_mnuDelPoint_Click;
            // 
            // m_linkSelPoints
            // 
            m_linkSelPoints.ActiveLinkColor = System.Drawing.Color.FromArgb(133, 133, 133);
            m_linkSelPoints.AllowDrop = true;
            resources.ApplyResources(m_linkSelPoints, "m_linkSelPoints");
            m_linkSelPoints.LinkColor = System.Drawing.Color.FromArgb(12, 113, 167);
            m_linkSelPoints.Name = "m_linkSelPoints";
            m_linkSelPoints.TabStop = true;
            m_linkSelPoints.LinkClicked += m_linkSelPoints_LinkClicked;
            // 
            // groupBox2
            // 
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Controls.Add(m_btnExportCoordinate);
            groupBox2.Controls.Add(m_btnExportDrone);
            groupBox2.Controls.Add(m_btnGoogleEarth);
            groupBox2.Controls.Add(m_cBtnExportKmz);
            groupBox2.ForeColor = System.Drawing.Color.FromArgb(78, 89, 101);
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // m_btnExportDrone
            // 
            resources.ApplyResources(m_btnExportDrone, "m_btnExportDrone");
            m_btnExportDrone.BackColor = System.Drawing.Color.White;
            m_btnExportDrone.Cursor = System.Windows.Forms.Cursors.Hand;
            m_btnExportDrone.ForeColor = System.Drawing.Color.FromArgb(90, 103, 116);
            m_btnExportDrone.Name = "m_btnExportDrone";
            m_btnExportDrone.UseVisualStyleBackColor = false;
            m_btnExportDrone.Click += m_btnExportDrone_Click;
            // 
            // m_btnGoogleEarth
            // 
            resources.ApplyResources(m_btnGoogleEarth, "m_btnGoogleEarth");
            m_btnGoogleEarth.BackColor = System.Drawing.Color.White;
            m_btnGoogleEarth.Cursor = System.Windows.Forms.Cursors.Hand;
            m_btnGoogleEarth.ForeColor = System.Drawing.Color.FromArgb(90, 103, 116);
            m_btnGoogleEarth.Name = "m_btnGoogleEarth";
            m_btnGoogleEarth.UseVisualStyleBackColor = false;
            m_btnGoogleEarth.Click += m_btnGoogleEarth_Click;
            // 
            // m_cBtnExportKmz
            // 
            resources.ApplyResources(m_cBtnExportKmz, "m_cBtnExportKmz");
            m_cBtnExportKmz.BackColor = System.Drawing.Color.White;
            m_cBtnExportKmz.Cursor = System.Windows.Forms.Cursors.Hand;
            m_cBtnExportKmz.ForeColor = System.Drawing.Color.FromArgb(90, 103, 116);
            m_cBtnExportKmz.Name = "m_cBtnExportKmz";
            m_cBtnExportKmz.UseVisualStyleBackColor = false;
            m_cBtnExportKmz.Click += m_cBtnExportKmz_Click;
            // 
            // openFileGpx
            // 
            resources.ApplyResources(openFileGpx, "openFileGpx");
            // 
            // openFilePdf
            // 
            resources.ApplyResources(openFilePdf, "openFilePdf");
            // 
            // m_btnExportCoordinate
            // 
            resources.ApplyResources(m_btnExportCoordinate, "m_btnExportCoordinate");
            m_btnExportCoordinate.BackColor = System.Drawing.Color.White;
            m_btnExportCoordinate.Cursor = System.Windows.Forms.Cursors.Hand;
            m_btnExportCoordinate.ForeColor = System.Drawing.Color.FromArgb(90, 103, 116);
            m_btnExportCoordinate.Name = "m_btnExportCoordinate";
            m_btnExportCoordinate.UseVisualStyleBackColor = false;
            m_btnExportCoordinate.Click += m_btnExportCoordinate_Click;
            // 
            // AnpPaletteMainUc
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Control;
            Controls.Add(panel1);
            Name = "AnpPaletteMainUc";
            Load += AnpPaletteMainUc_Load;
            panel1.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            m_grPoints.ResumeLayout(false);
            m_grPoints.PerformLayout();
            contextMenuStrip1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            ResumeLayout(false);
        }
		#endregion
	}
}
