using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

using System.Windows.Forms;
using ReMap;


namespace ReMap
{
	public static class SgUtil
	{
		// Read file into byte array
		public static byte[] ReadFile(string fileName)
		{
			// open file
			try
			{
				byte[] buff = null;
				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				using (BinaryReader br = new BinaryReader(fs))
				{
					var numBytes = new FileInfo(fileName).Length;
					buff = br.ReadBytes((int)numBytes);
					return buff;
				}
			}
			catch
			{
				return null;
			}
		}//Fine Legge il file input

		// Salva i dati
		public enum eSaveRes { SAVED = 0, NOT_SAVED = 1, ERROR = 2 }
		/// <summary>
		/// When bSovrascrivi is true and the file already exists, nothing is written and NOT_SAVED
		/// is returned. Otherwise FileMode.Create replaces any existing content.
		/// </summary>
		public static eSaveRes SaveDataTo(byte[] CArray, string csFileName, bool bSovrascrivi)
		{
			if (CArray == null) return eSaveRes.ERROR;
			if (string.IsNullOrEmpty(csFileName)) return eSaveRes.ERROR;

			if (bSovrascrivi)
				if (System.IO.File.Exists(csFileName)) return eSaveRes.NOT_SAVED;

			try
			{
				FileStream fs = new FileStream(csFileName, FileMode.Create, FileAccess.ReadWrite);
				BinaryWriter w = new BinaryWriter(fs);
				w.Write(CArray);
				w.Close();
			}
			catch
			{
				return eSaveRes.ERROR;
			}

			return eSaveRes.SAVED;
		}//Fine per salvare i dati

		// Restituisce la data di oggi
		public static string GetToday()
		{
			return DateTime.Now.ToString("dd-MM-yyyy");
		}

		/// <summary>
		/// Returns 40 uppercase hex characters with no dashes, or "" for null or empty input.
		/// Encoding.Default is the machine's ANSI code page, so non-ASCII passwords can hash
		/// differently on another system.
		/// </summary>
		public static string GetSHA1(string csPassword)
		{
			if (!string.IsNullOrEmpty(csPassword))
				return BitConverter.ToString(
					System.Security.Cryptography.SHA1.Create().ComputeHash(System.Text.Encoding.Default.GetBytes(csPassword))).Replace("-", "");

			return "";
		}

		// trasforma un csStr in modo che ogni lettera maiuscola che lo costituisce, dopo la prima, sia preceduta da un blank e resa minuscola
		//               CallName diventa Call name
		public static string LabelFormat(string csStr)
		{
			if (string.IsNullOrEmpty(csStr)) return "";

			string csLabel = csStr[0].ToString().ToUpper();
			for (int i = 1; i < csStr.Length; i++)
			{
				if (char.IsUpper(csStr[i]))
					csLabel = csLabel + " " + char.ToLower(csStr[i]);
				else
					csLabel += csStr[i];
			}

			return csLabel;
		}

		// Restituisce la label dal nome della colonna completo, es: casement_window_Call_Name restituisce Name
		public static string GetLabelFromColumnName(string csCompleteFieldName)
		{
			if (string.IsNullOrEmpty(csCompleteFieldName)) return "";

			// Split never yields null elements. A trailing underscore makes the result "".
			string[] csArray = csCompleteFieldName.Split('_');
			string csLast = csArray[csArray.Length - 1];
			if (csLast == null) return "";
			else return csLast;
		}

		// Restituisce un array di SgCadObject, lasciando vuoti gli elementi non validi
		public static SgCadObject[] ToSgCadObjectArray(ObjectId[] cArray, out int nErrors)
		{
			nErrors = 0;
			if (cArray == null) return null;
			SgCadObject[] cRetArray = new SgCadObject[cArray.Length];
			for (int i = 0; i < cArray.Length; i++)
			{
				try
				{
					cRetArray[i] = new SgCadObject(cArray[i]);
				}
				catch
				{
					++nErrors;
					// Setto l'ObjectId non valido!
					cArray[i] = ObjectId.Null;
					continue;
				}
			}

			return cRetArray;
		}

		// Serve per convertire una stringa in double
		public static double ConvertToDouble(string csExpression)
		{
			// Formatta in mondo tale che il separatore di cigre decimali sia il "."
			System.Globalization.CultureInfo culture1 = new System.Globalization.CultureInfo("en-US");
			System.Globalization.NumberFormatInfo number1 = culture1.NumberFormat;
			csExpression = csExpression.Replace(',', '.');

			double dVal;
			double.TryParse(Convert.ToString(csExpression), System.Globalization.NumberStyles.Any, number1, out dVal);
			return dVal;
		}

		// Restituisce tutti gli oggetti che appartengono ad uno o più layers
		// null in caso errore
		public static List<SgCadObject> GetDocumentObjects(bool bLayersAll, List<AnLayer> cLayersSel)
		{
			List<AnLayer> cLayers = new List<AnLayer>();
			List<SgCadObject> cObjects = new List<SgCadObject>();

			SgLayerMng cMng = new SgLayerMng();
			if (bLayersAll)
				cMng.GetLayers(out cLayers);
			else
			{
				// This adds the coordinates layer to the caller's own list, so the list passed in
				// grows on every call.
				cLayers = cLayersSel;
				cLayers.Add(new AnLayer(SgCommon.SgLayerCoords));
			}

			Program.PROGRESSBAR.InizializeProgressBar("Lettura dei dati in corso...", cLayers.Count);
			int i = 0;
			int nErrors = 0;
			foreach (AnLayer layer in cLayers)
			{
				// Cancelling from the progress bar returns null, not the objects gathered so far.
				if (Program.PROGRESSBAR.CancelExecute) return null;
				Program.PROGRESSBAR.SetProgressBarValue(++i);

				// Solo layer attivi e visibili, non devono neanche essere in frost
				if ((!layer.BIsVisible) || (!layer.BIsEnabled) || ((layer.BIsFrozen))) continue;
				ObjectId[] TemAnpObjectIdArray;

				cMng.GetEntIdArrayFromLayer(layer.Name, "LINE,POLYLINE,LWPOLYLINE,CIRCLE,TEXT,MTEXT,IMAGE,INSERT,PDFUNDERLAY,3DFACE,HATCH,POINT,MESH,3DSOLID,PLANESURFACE,LOFTEDSURFACE,SURFACE", out TemAnpObjectIdArray);
				try
				{
					// Aggiungo solo gli sgCadObject che sono validi
					cObjects.AddRange(SgUtil.ToSgCadObjectArray(TemAnpObjectIdArray, out nErrors));
				}
				catch (System.Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(AnpCustomResource.msgErrorObjsDraw + " " + ex.Message);
					return null;
				}
			}//fine for layers

			if (nErrors > 0) System.Windows.Forms.MessageBox.Show(AnpCustomResource.msgErrorExpInfo + " " + nErrors.ToString());

			return cObjects;
		}

		// Restituisce il numero degli oggetti (entità) del documento corrente che rispettano il filtro, -1 in caso di errore
		// i dati si possono cercare solo in quei layer che sono visibili, esistenti e attivi
		public static int GetDocumentObjectsIdByFilter(string csFilter, out List<ObjectId> cEntities)
		{
			List<AnLayer> cLayers = new List<AnLayer>();
			cEntities = new List<ObjectId>();

			SgLayerMng cMng = new SgLayerMng();
			cMng.GetLayers(out cLayers);

			foreach (AnLayer layer in cLayers)
			{
				// Solo layer attivi e visibili, non devono neanche essere in frost
				if ((!layer.BIsVisible) || (!layer.BIsEnabled) || ((layer.BIsFrozen))) continue;
				ObjectId[] TemAnpObjectIdArray;

				cMng.GetEntIdArrayFromLayer(layer.Name, csFilter, out TemAnpObjectIdArray);
				try
				{
					cEntities.AddRange(TemAnpObjectIdArray);
				}
				catch (System.Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(ex.Message);
					return -1;
				}
			}//fine for layers

			return cEntities.Count;
		}

		/// <summary>
		/// Converts an ACI index to RGB. The value is cast to short, so only values within short
		/// range are meaningful.
		/// </summary>
		public static System.Drawing.Color GetColor(int nIndex)
		{
			Autodesk.AutoCAD.Colors.Color color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.None, (short)nIndex);
			return color.ColorValue;
		}

		public static short GetColorIndex(System.Drawing.Color cColor)
		{
			Autodesk.AutoCAD.Colors.Color color = Autodesk.AutoCAD.Colors.Color.FromRgb(cColor.R, cColor.G, cColor.B);
			return color.ColorIndex;
		}

		/// <summary>
		/// For a colour built from ARGB values, Color.Name is eight hex digits, aarrggbb. The
		/// result is "cd" followed by characters 6-7, then 4-5, then 2-3 of that string. Example:
		/// Name "ff112233" gives "cd332211". A Name shorter than eight characters makes Substring
		/// throw.
		/// </summary>
		public static string GetHexColorFrom(System.Drawing.Color cColor)
		{
			string csStrColor = cColor.Name;
			string cValRed = csStrColor.Substring(0, 2);
			string cValGreen = csStrColor.Substring(2, 2);
			string cValBlue = csStrColor.Substring(4, 2);
			string cValAlpha = csStrColor.Substring(6, 2);

			return "cd" + cValAlpha + cValBlue + cValGreen;
		}

		public static string GetHTMLColorFrom(System.Drawing.Color cColor)
		{
			return string.Format("#{0:X2}{1:X2}{2:X2}", cColor.R, cColor.G, cColor.B);
		}

		/// <summary>
		/// The index is converted to RGB first, so the result follows the same digit reordering as
		/// the Color overload.
		/// </summary>
		public static string GetHexColorFrom(int nIndex)
		{
			return GetHexColorFrom(GetColor(nIndex));
		}

		/// <summary>
		/// The step is 360 / sides in integer degrees. For example, 4 sides gives 90 and 7 sides
		/// gives 51, so uneven counts do not spread across the full circle. sides = 0 throws
		/// DivideByZeroException. X uses Sin and Y uses Cos, so with rotation 0 the first point
		/// lies straight above the centre at (cx, cy + r). The first point is appended again to
		/// close the outline, so the list holds sides + 1 points.
		/// </summary>
		public static List<Point3d> GetCirclePoints(int sides, Point3d center, double dRadius, int rotationInDegrees)
		{
			List<Point3d> listReturn = new List<Point3d>();
			double X, Y;
			float angleLittle = (360 / sides);
			double angleRad = angleLittle * Math.PI / 180;
			double rotationRad = rotationInDegrees * Math.PI / 180;

			for (int i = 0; i < sides; i++)
			{
				X = Math.Sin(angleRad * i + rotationRad) * dRadius;
				Y = Math.Cos(angleRad * i + rotationRad) * dRadius;

				listReturn.Add(new Point3d(X + center.X, Y + center.Y, center.Z));
			}

			if (listReturn.Count > 0) listReturn.Add(listReturn[0]);
			return listReturn;
		}

		// Seleziona i poligoni interclusi con il punto selezionato
		// se si selezionano più oggetti, nel caso bAllowMultipleSelection sia true,
		// quelli appartenenti alla lista vengono tolti, quelli non giả presenti vengono aggiunti
		// in modo da poter avere selezioni incrementali
		// restituisce -1 in caso di errore, altrimenti l'esito dell'ultima selezione del punto
		// Se bAllowMultipleSelection è false la selezion si interrompe al primo oggetto selezionato
		public static int SelectPolyLineByPoint(bool bAllowMultipleSelection, out List<ObjectId> cListObjId)
		{
			cListObjId = null;

			int nRes;
			bool bIsReg;
			List<ObjectId> cPolyObjecIdIds = null;
			nRes = GetDocumentObjectsIdByFilter("POLYLINE,LWPOLYLINE", out cPolyObjecIdIds);
			if (nRes == -1) return nRes;

			// Preleva le coordinate dei punti e le inserisce in un SgEntity,
			// in modo sia possibile discriminare i punti più facilmente
			// Scarto poi i poligoni aperti
			bool bClosed = false;
			List<SgEntity> aPolyList = new List<SgEntity>();
			try
			{
				foreach (ObjectId id in cPolyObjecIdIds)
				{
					List<Point3d> cCoordsPoints = SgPolylineMng.GetPoints3DFromPolyline(id, out bClosed);
					// Outlines with fewer than three vertices cannot enclose a point. An outline
					// counts as closed if its flag is set or its first and last vertices coincide.
					if (cCoordsPoints.Count < 3) continue;
					if ((!bClosed) && (cCoordsPoints[0] != cCoordsPoints[cCoordsPoints.Count - 1]))
					{
						continue;
					}

					int iColor = SgPolylineMng.GetColorIndexFromPolyline(id);
					aPolyList.Add(new SgEntity(id, cCoordsPoints, iColor));
				}
			}
			catch
			{
				return -1;
			}

			SgPromptMng.EditorWriteMessage(AnpCustomResource.msgSelectInternalPoint);

			// Una volta che ho i poligoni eseguo la ricerca interattivamente
			cListObjId = new List<ObjectId>();
			while (true)
			{
				SgPromptMng myPromptProgram = new SgPromptMng();
				SgPoint3d conIntPoint = null;
				SgEntity currentPolyEnt = new SgEntity();
				// seleziono il punto al centro del poligono
				nRes = myPromptProgram.SelectPoint(out conIntPoint, "");
				// A positive prompt result ends the loop. That value becomes the return value,
				// even when points were selected before it.
				if (nRes > 0)
				{
					break;
				}

				bIsReg = SgPolylineMng.GetPolyByPoint(aPolyList, new Point3d(conIntPoint.X, conIntPoint.Y, conIntPoint.Z), out currentPolyEnt);
				if (!bIsReg)
				{
					SgPromptMng.EditorWriteMessage(AnpCustomResource.msgUncorrectSelectedPoint);
				}
				else
				{
					// Clicking inside an outline that is already selected removes it. This lets
					// the user toggle outlines on and off.
					if (cListObjId.Contains(currentPolyEnt.m_cObjectId))
						cListObjId.Remove(currentPolyEnt.m_cObjectId);
					else
						cListObjId.Add(currentPolyEnt.m_cObjectId);

					// The implied selection is refreshed after every click, so the highlight
					// always matches cListObjId.
					Program.Document.ActiveDocument.Editor.SetImpliedSelection(cListObjId.ToArray());

					if (!bAllowMultipleSelection)
					{
						break;
					}
				}
			}//fine while

			return nRes;
		}

		// Restituisce true se i due punti sono sullo stesso asse 2D
		public static bool PuntiUgualiSuAsse2D(Point3d cPt1, Point3d cPt2)
		{
			// Only X and Y are compared, so points that differ only in Z count as equal.
			if ((cPt1.X == cPt2.X) && (cPt1.Y == cPt2.Y)) return true;

			return false;
		}

		// Restituisce i punti di un poligono regolare di 'sides' lati,
		// inserendo le coordinate del punto 'center' di centro e del raggio
		// una rptazione 'rotationInDegrees' di n gradi
		public static List<Point3d> GetPolygonRegular(int sides, Point3d center, double dRadius,
			int rotationInDegrees)
		{
			List<Point3d> listReturn = new List<Point3d>();
			double X, Y;
			float angleLittle = (360 / sides);
			double angleRad = angleLittle * Math.PI / 180;
			double rotationRad = rotationInDegrees * Math.PI / 180;

			for (int i = 0; i < sides; i++)
			{
				X = Math.Sin(angleRad * i + rotationRad) * dRadius;
				Y = Math.Cos(angleRad * i + rotationRad) * dRadius;

				listReturn.Add(new Point3d(X + center.X, Y + center.Y, 0));
			}

			if (listReturn.Count > 0) listReturn.Add(listReturn[0]);
			return listReturn;
		}

	}//Fine SgUtil

	class AnMatrixAffine
	{
		private double m_ac;
		private double m_bc;
		private double m_cc;
		private double m_dc;
		private double m_E0;
		private double m_N0;

		private Point3d[] m_cPointsFrom = new Point3d[5];
		private Point3d[] m_cPointsTo = new Point3d[5];

		// dati dalla stazioba
		private double[] dXFrom = new double[5];
		private double[] dYFrom = new double[5];
		// concordati nella pagina di collaudo
		private double[] dXTo = new double[5];
		private double[] dYTo = new double[5];

		public AnMatrixAffine()
		{
		}

		// Indica i punti di partenza, in sequenza
		public void CreateFrom(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, double x5, double y5)
		{
			m_cPointsFrom[0] = new Point3d(x1, y1, 0);
			m_cPointsFrom[1] = new Point3d(x2, y2, 0);
			m_cPointsFrom[2] = new Point3d(x3, y3, 0);
			m_cPointsFrom[3] = new Point3d(x4, y4, 0);
			m_cPointsFrom[4] = new Point3d(x5, y5, 0);
		}

		// I punti ottenuti dalla stazione STR
		// Indica i punti di arrivo, in sequenza
		public bool CreateToNew3(double dX1, double dY1, double dX2, double dY2, double dX3, double dY3,
			double dX4, double dY4, double dX5, double dY5)
		{
			double[] dX1i = new double[5],
				dY1i = new double[5],
				dX2i = new double[5],
				dY2i = new double[5];

			m_cPointsTo[0] = new Point3d(dX1, dY1, 0);
			m_cPointsTo[1] = new Point3d(dX2, dY2, 0);
			m_cPointsTo[2] = new Point3d(dX3, dY3, 0);
			m_cPointsTo[3] = new Point3d(dX4, dY4, 0);
			m_cPointsTo[4] = new Point3d(dX5, dY5, 0);

			dX1i[0] = m_cPointsFrom[0].X;
			dX1i[1] = m_cPointsFrom[1].X;
			dX1i[2] = m_cPointsFrom[2].X;
			dX1i[3] = m_cPointsFrom[3].X;
			dX1i[4] = m_cPointsFrom[4].X;
			dY1i[0] = m_cPointsFrom[0].Y;
			dY1i[1] = m_cPointsFrom[1].Y;
			dY1i[2] = m_cPointsFrom[2].Y;
			dY1i[3] = m_cPointsFrom[3].Y;
			dY1i[4] = m_cPointsFrom[4].Y;
			dX2i[0] = m_cPointsTo[0].X;
			dX2i[1] = m_cPointsTo[1].X;
			dX2i[2] = m_cPointsTo[2].X;
			dX2i[3] = m_cPointsTo[3].X;
			dX2i[4] = m_cPointsTo[4].X;
			dY2i[0] = m_cPointsTo[0].Y;
			dY2i[1] = m_cPointsTo[1].Y;
			dY2i[2] = m_cPointsTo[2].Y;
			dY2i[3] = m_cPointsTo[3].Y;
			dY2i[4] = m_cPointsTo[4].Y;

			// Both point sets are centred on their own means before fitting, so the linear part is
			// solved without the offset.
			double dAvg1X = 0, dAvg1Y = 0, dAvg2X = 0, dAvg2Y = 0;
			for (int i = 0; i < 5; i++)
			{
				dAvg1X += dX1i[i];
				dAvg1Y += dY1i[i];
				dAvg2X += dX2i[i];
				dAvg2Y += dY2i[i];
			}

			dAvg1X /= 5;
			dAvg1Y /= 5;
			dAvg2X /= 5;
			dAvg2Y /= 5;

			double[] dX1_dAvg1_X = new double[5];
			double[] dY1_dAvg1_Y = new double[5];
			double[] dX2_dAvg2_X = new double[5];
			double[] dY2_dAvg2_Y = new double[5];

			for (int i = 0; i < 5; i++)
			{
				dX1_dAvg1_X[i] = dX1i[i] - dAvg1X;
				dY1_dAvg1_Y[i] = dY1i[i] - dAvg1Y;
				dX2_dAvg2_X[i] = dX2i[i] - dAvg2X;
				dY2_dAvg2_Y[i] = dY2i[i] - dAvg2Y;
			}

			double dSum1 = 0, dSum2 = 0, dSum3 = 0, dSum4 = 0, dSum5 = 0, dSum6 = 0, dSum7 = 0, dSum8 = 0, dSum9 = 0, dSum10 = 0;
			double dSum11 = 0, dSum12 = 0, dSum13 = 0, dSum14 = 0, dSum15 = 0, dSum16 = 0, dSum17 = 0, dSum18 = 0, dSum19 = 0, dSum20 = 0;

			for (int i = 0; i < 5; i++)
			{
				dSum1 += dX1_dAvg1_X[i] * dX2_dAvg2_X[i];
				dSum2 += dX1_dAvg1_X[i] * dY2_dAvg2_Y[i];
				dSum3 += dY1_dAvg1_Y[i] * dX2_dAvg2_X[i];
				dSum4 += dY1_dAvg1_Y[i] * dY2_dAvg2_Y[i];
				dSum5 += dX1_dAvg1_X[i] * dX1_dAvg1_X[i];
				dSum6 += dX1_dAvg1_X[i] * dY1_dAvg1_Y[i];
				dSum7 += dY1_dAvg1_Y[i] * dY1_dAvg1_Y[i];
				dSum8 += dX1_dAvg1_X[i] * dX1_dAvg1_X[i] * dY2_dAvg2_Y[i];
				dSum9 += dX1_dAvg1_X[i] * dX1_dAvg1_X[i] * dX2_dAvg2_X[i];
				dSum10 += dY1_dAvg1_Y[i] * dY1_dAvg1_Y[i] * dY2_dAvg2_Y[i];
				dSum11 += dY1_dAvg1_Y[i] * dY1_dAvg1_Y[i] * dX2_dAvg2_X[i];
				dSum12 += dX1_dAvg1_X[i] * dX1_dAvg1_X[i] * dY1_dAvg1_Y[i];
				dSum13 += dX1_dAvg1_X[i] * dY1_dAvg1_Y[i] * dX2_dAvg2_X[i];
				dSum14 += dX1_dAvg1_X[i] * dY1_dAvg1_Y[i] * dY2_dAvg2_Y[i];
				dSum15 += Math.Pow(dX1_dAvg1_X[i], 2) * Math.Pow(dY2_dAvg2_Y[i], 2);
				dSum16 += Math.Pow(dX1_dAvg1_X[i], 2) * Math.Pow(dX2_dAvg2_X[i], 2);
				dSum17 += Math.Pow(dY1_dAvg1_Y[i], 2) * Math.Pow(dY2_dAvg2_Y[i], 2);
				dSum18 += dX1_dAvg1_X[i] * dY1_dAvg1_Y[i] * Math.Pow(dY2_dAvg2_Y[i], 2);
				dSum19 += dX1_dAvg1_X[i] * dY1_dAvg1_Y[i] * Math.Pow(dX2_dAvg2_X[i], 2);
				dSum20 += Math.Pow(dY1_dAvg1_Y[i], 2) * Math.Pow(dX2_dAvg2_X[i], 2);
			}

			// impostazione matrice trasformazione
			m_ac = (dSum7 * dSum1 - dSum6 * dSum3) / (dSum5 * dSum7 - Math.Pow(dSum6, 2));
			m_bc = (-dSum6 * dSum1 + dSum5 * dSum3) / (dSum5 * dSum7 - Math.Pow(dSum6, 2));
			m_cc = (dSum7 * dSum2 - dSum6 * dSum4) / (dSum5 * dSum7 - Math.Pow(dSum6, 2));
			m_dc = (-dSum6 * dSum2 + dSum5 * dSum4) / (dSum5 * dSum7 - Math.Pow(dSum6, 2));

			// calcolo della rotazione
			double dAOPToTANRU = Math.Sqrt(Math.Pow(m_ac, 2) + Math.Pow(m_bc, 2));
			double dAOPToTANRV = Math.Sqrt(Math.Pow(m_cc, 2) + Math.Pow(m_dc, 2));
			double dB1ArcTang = -m_cc / dAOPToTANRV / (m_ac / dAOPToTANRU); // arcotangente
			double dB2ArcSin = m_bc / dAOPToTANRU; // arcoseno
			double dZ1 = Math.Atan(dB1ArcTang);
			double dZ2 = fnasin(dB2ArcSin) - dZ1;

			// calcolo traslazione dell'origine

			m_E0 = dAvg2X - dAvg1X * m_ac - dAvg1Y * m_bc;
			m_N0 = dAvg2Y - dAvg1X * m_cc - dAvg1Y * m_dc;

			// verifica della qualità punti impostati
			for (int i = 0; i < 5; i++)
			{
				double dVyr = dX2i[i] - (m_E0 + dX1i[i] * m_ac + dY1i[i] * m_bc);
				double dVpy = dY2i[i] - (m_N0 + dX1i[i] * m_cc + dY1i[i] * m_dc);
			}

			return true;
		}

		// Applica la matrice di trasformazione ai dati cartesiani
		public void ApplyTo(ref double x1, ref double y1)
		{
			double dX1 = x1;
			double dY1 = y1;
			x1 = m_E0 + dX1 * m_ac + dY1 * m_bc;
			y1 = m_N0 + dX1 * m_cc + dY1 * m_dc;
		}

		/// <summary>
		/// The first four terms of the arcsine series: x + x^3/6 + 3x^5/40 + 5x^7/112. It is close
		/// to Math.Asin only for small |x|. At x = 0.5 it gives about 0.5232, against about 0.5236.
		/// </summary>
		private double fnasin(double dX)
		{
			double dVal = dX + Math.Pow(dX, 3) / 6 + 3 * Math.Pow(dX, 5) / 40 + 5 * Math.Pow(dX, 7) / 112;
			return dVal;
		}

	}//Fine class

	// Indica le operazioni che è possibile eseguire sul block
	public class AnpBlockMng
	{
		/// <summary>
		/// Restituisce il blocco corrispondente all'ObjectId indicato
		/// </summary>
		/// <param name="objectId"></param>
		/// <param name="cBlock"></param>
		public static void GetBlockById(ObjectId objectId, out AcadBlock cBlock)
		{
			cBlock = null;
			if (Program.Document.DocumentDestroyed) return;
			// l'ObjectId deve essere valido e non cancellato
			if (!objectId.IsValid || objectId.IsErased) return;

			Document Document = Program.Document.ActiveDocument;
			using (Document.LockDocument())
			{
				AcadDatabase adDatabase = Program.Document.ActiveAcadDatabase;
				Int64 nObjId = objectId.OldIdPtr.ToInt64();
				cBlock = adDatabase.ObjectIdToObject(nObjId) as AcadBlock;
			}
		}//Fine GetBlockById

		/// <summary>
		/// Inserisce un blocco vuoto nel database, il blocco è importante che non sia visibile e non inserito
		/// </summary>
		/// <param name="csBlockName"></param>
		/// <param name="cBlockId"></param>
		/// <param name="nHandleVal"></param>
		/// <returns></returns>
		public static bool CreateBlock(string csBlockName, out ObjectId cBlockId, out long nHandleVal)
		{
			cBlockId = ObjectId.Null;
			nHandleVal = 0;
			if (Program.Document.DocumentDestroyed) return false;

			Document document = Program.Document.ActiveDocument;
			using (document.LockDocument())
			{
				// If a block with that name already exists, its id and handle are returned and
				// nothing is created.
				if (GetBlock(csBlockName, out cBlockId))
				{
					// Restituisco l'id in valore così lo posso inserire nel Plugin2D!!
					DBObject Tmp;
					AnpPromptMng.GetEntityById(cBlockId, out Tmp);
					nHandleVal = Tmp.Handle.Value;
					return true;
				}

				try
				{
					AcadDatabase adDatabase = Program.Document.ActiveAcadDatabase;
					AcadBlocks adBlocks = adDatabase.Blocks;
					double[] PointArr = new double[3] { 0, 0, 0 };
					// The block is added at the origin as a definition only; no reference to it is
					// inserted.
					AcadBlock adBlock = adBlocks.Add(PointArr, csBlockName);
					cBlockId = new ObjectId(new IntPtr(adBlock.ObjectID));
					// Restituisco l'id in valore così lo posso inserire nel Plugin2D!!
					DBObject cTmp;
					AnpPromptMng.GetEntityById(cBlockId, out cTmp);
					nHandleVal = cTmp.Handle.Value;
					return true;
				}
				catch (System.Exception ex)
				{
					Editor editor = Program.Document.ActiveEditor;
					editor.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}
		}//Fine Create Block con ritorno handle

		/// <summary>
		/// Inserisce un blocco vuoto nel database, il blocco è importante che non sia visibile e non inserito
		/// </summary>
		/// <param name="csBlockName"></param>
		/// <param name="cBlockId"></param>
		/// <returns></returns>
		public static bool CreateBlock(string csBlockName, out ObjectId cBlockId)
		{
			cBlockId = ObjectId.Null;
			if (Program.Document.DocumentDestroyed) return false;

			Document document = Program.Document.ActiveDocument;
			using (document.LockDocument())
			{
				if (GetBlock(csBlockName, out cBlockId))
				{
					return true;
				}

				try
				{
					AcadDatabase adDatabase = Program.Document.ActiveAcadDatabase;
					AcadBlocks adBlocks = adDatabase.Blocks;
					double[] PointArr = new double[3] { 0, 0, 0 };
					AcadBlock adBlock = adBlocks.Add(PointArr, csBlockName);
					// Only this overload marks new blocks as not explodable. Blocks that already
					// exist are returned unchanged.
					adBlock.Explodable = false;
					cBlockId = new ObjectId(new IntPtr(adBlock.ObjectID));
					return true;
				}
				catch (System.Exception ex)
				{
					Editor editor = Program.Document.ActiveEditor;
					editor.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}
		}//Fine Create Block

		/// <summary>
		/// Restituisce effettivametne true se è presente il blocco
		/// </summary>
		/// <param name="csBlockName"></param>
		/// <param name="cBlockId"></param>
		/// <returns></returns>
		public static bool GetBlock(string csBlockName, out ObjectId cBlockId)
		{
			cBlockId = ObjectId.Null;

			// Ottengo l'accesso esclusivo al database, no durante l'esecuzione di comandi
			Document document = Program.Document.ActiveDocument;
			using (document.LockDocument())
			{
				try
				{
					AcadBlocks Blocks = GetBlocks();
					foreach (AcadBlock Block in Blocks)
					{
						// The comparison is an exact, case-sensitive string match.
						if (Block.Name == csBlockName)
						{
							long A = Block.ObjectID;
							cBlockId = new ObjectId(new IntPtr(A));
							return true;
						}
					}
					return false;
				}
				catch (System.Exception ex)
				{
					Editor editor = Program.Document.ActiveEditor;
					editor.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}//Fine using
		}//Fine GetBlock

		/// <summary>
		/// Restituisce gli id dei blocchi il cui nome inizia con csBlockType
		/// </summary>
		/// <param name="csBlockType"></param>
		/// <param name="cBlocksId"></param>
		/// <returns></returns>
		public static bool GetBlocks(string csBlockType, out List<ObjectId> cBlocksId)
		{
			cBlocksId = new List<ObjectId>();

			// Ottengo l'accesso esclusivo al database, no durante l'esecuzione di comandi
			Document document = Program.Document.ActiveDocument;
			using (document.LockDocument())
			{
				try
				{
					AcadBlocks Blocks = GetBlocks();
					foreach (AcadBlock Block in Blocks)
					{
						// StartsWith(string) uses the current culture. An empty csBlockType
						// matches every block.
						if (!Block.Name.StartsWith(csBlockType)) continue;

						long A = Block.ObjectID;
						ObjectId idVal = new ObjectId(new IntPtr(A));
						cBlocksId.Add(idVal);
					}
				}
				catch (System.Exception ex)
				{
					Editor editor = Program.Document.ActiveEditor;
					editor.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}//Fine using
			return true;
		}//Fine GetBlocksByType

		/// <summary>
		/// Restituisce tutti i blocchi del documento attivo
		/// </summary>
		/// <returns></returns>
		public static AcadBlocks GetBlocks()
		{
			AcadDatabase adDatabase = Program.Document.ActiveAcadDatabase;
			AcadBlocks adBlocks = adDatabase.Blocks;
			return adBlocks;
		}//Fine GetBlocks

		/// <summary>
		/// Restituisce un array con gli id di tutti gli oggetti del documento che fanno
		/// riferimento al blocco con il nome indicato
		/// </summary>
		/// <param name="csBlockName"></param>
		/// <param name="objIdArray"></param>
		/// <returns></returns>
		public static bool GetBlockIdArrayByName(string csBlockName, out ObjectId[] objIdArray)
		{
			objIdArray = new ObjectId[0];

			Editor editor = Program.Document.ActiveEditor;
			if (Program.Document.DocumentDestroyed) return false;

			// Locka il documento per effettuare la ricerca
			Document Document = Program.Document.ActiveDocument;
			using (Document.LockDocument())
			{
				try
				{
					TypedValue[] tFilterList = new TypedValue[1]{
						new TypedValue((int)DxfCode.BlockName, csBlockName) };

					SelectionFilter filter = new SelectionFilter(tFilterList);

					// Seleziono tutti gli oggetti che rispettano il filtro
					PromptSelectionResult selRes = editor.SelectAll(filter);
					SelectionSet set = selRes.Value;

					if (set == null)
					{
						return false;
					}
					objIdArray = set.GetObjectIds();
					return true;
				}
				catch (System.Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(ex.ToString());
					editor.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}//Fine using
		}//Fine GetBlockIdArrayByName

		/// <summary>
		/// Elemina il blocco
		/// </summary>
		/// <param name="cBlockId"></param>
		public static bool Delete(ObjectId cBlockId)
		{
			Editor editor = Program.Document.ActiveEditor;

			if (Program.Document.DocumentDestroyed) return false;
			if (!cBlockId.IsValid || cBlockId.IsErased) return false;

			Document document = Program.Document.ActiveDocument;
			using (document.LockDocument())
			{
				try
				{
					Database adDatabase = Program.Document.ActiveDatabase;

					using (Transaction trans = adDatabase.TransactionManager.StartTransaction())
					{
						// An id that is not a block definition returns false. The transaction is
						// then disposed without Commit, so nothing is erased.
						BlockTableRecord bt = trans.GetObject(cBlockId, OpenMode.ForWrite) as BlockTableRecord;
						if (bt == null) return false;
						bt.Erase();
						trans.Commit();
					}
					return true;
				}
				catch (System.Exception ex)
				{
					Editor editor1 = Program.Document.ActiveEditor;
					editor1.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}//Fine using
		}//Fine Delete
	}//Fine class
}//Fine namespace
