/*
 * Builds contour-line polylines or splines for a terrain, either by intersecting the 3D faces on a
 * triangle layer with horizontal planes or, when that layer holds the DSM raster, by having GDAL
 * trace the contours into a GML file and reading them back. CreateSurfaceCurveLivelloTransaction
 * prepares the three output layers and chooses the route. The DSM route runs ContourCreate, then
 * ReadGDALContourXmlByFile and ReadGDALContourXml, then one spline per curve.
 * ReadGDALContourXmlByStream and ReadGDALContourXmlEx parse a separate XML text holding a Polygon
 * ring and a Point list, projecting longitude/latitude to UTM. The Transaction variants draw
 * through the shared AnpTransactionMng.m_cCurDB and m_ta.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using System.Xml;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Colors;
using ZenriTra.Class;
using ZenriTra.Properties;

namespace ZenriTra
{
	internal partial class AnpTerrainMng
	{

		/// <summary>
		/// Entry point: returns false when the DSM route reports any status other than Ok.
		/// Otherwise it returns the last bRes, which on the DSM route is the result of the raster
		/// lookup for the matched image.
		/// </summary>
		public bool CreateSurfaceCurveLivelloTransaction(CtxContourLine cContext, double dQuotaMin, double dQuotaMax, string csLayerTriangoli, string csLayer, ObjectId cGroupId, double interfond, double intercurv, short nColorFOND, short nColorINT, double dSmooth, double dArrot,
								  double dIntTesti, bool bIsExtremeText, double dHeight, int nCifre, bool bCurve2D, double dQuota2D, ref List<AcadEntity> cEntitiesList)
		{
			// dArrot is stored on the instance before either route runs, so curve-building code
			// reading ANGOLOMASSIMO sees this call's value.
			this.ANGOLOMASSIMO = dArrot;

			ObjectId id;
			// Each output layer name is csLayer plus a suffix. _FOND and _FOND_TEXT get nColorFOND
			// and _INT gets nColorINT, and each layer is created before its colour is set.
			AnpLayerMng.CreateTransaction(csLayer + "_FOND", true, null, false, out id);
			AnpLayerMng.ModifyTransaction(csLayer + "_FOND", false, false, Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByLayer, nColorFOND), false);

			AnpLayerMng.CreateTransaction(csLayer + "_INT", true, null, false, out id);
			AnpLayerMng.ModifyTransaction(csLayer + "_INT", false, false, Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByLayer, nColorINT), false);

			AnpLayerMng.CreateTransaction(csLayer + "_FOND_TEXT", true, null, false, out id);
			AnpLayerMng.ModifyTransaction(csLayer + "_FOND_TEXT", false, false, Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByLayer, nColorFOND), false);

			// The three layers are cleared only after they surely exist. The DSM route below draws
			// on _INT alone, so there _FOND and _FOND_TEXT are left cleared.
			AnpLayerMng.ClearTr(csLayer + "_FOND", true);
			AnpLayerMng.ClearTr(csLayer + "_INT", true);
			AnpLayerMng.ClearTr(csLayer + "_FOND_TEXT", true);

			bool bIsImageFromDSM = false;
			ObjectId idMdiImage = ObjectId.Null;
			string csImagePath = string.Empty;

			AnpCommon.Status nRes;
			bool bRes;
			ObjectId[] ObjArray;
			AnpRasterImage cRasterImage;
			string csDsmPath = string.Empty;
			// Only IMAGE entities on the triangle layer are checked; with none, bIsImageFromDSM
			// stays false and the face-intersection route runs.
			bRes = AnpLayerMng.GetEntIdArrayFromLayerTransaction(csLayerTriangoli, "IMAGE", out ObjArray);
			if (ObjArray.Length > 0)
			{
				foreach (ObjectId id_img in ObjArray)
				{

					bRes = AnpPromptMng.GetRasteImageByIdTransaction(id_img, out cRasterImage);

					// The DSM path is read from the drawing's dictionary on every pass. An empty
					// value stops the search at once, because no image can then match.
					AnpPromptMng.ReadFromDbDictionaryTransaction("DSM_IMAGE_PATH", ref csDsmPath);

					if (string.IsNullOrEmpty(csDsmPath))
					{
						bIsImageFromDSM = false;
						break;
					}
					// Matching is by substring: an image whose path contains the DSM file name
					// without extension counts as the DSM. For example, a DSM at C:\d\site.tif
					// matches any image path containing "site".
					string fileDsm = Path.GetFileNameWithoutExtension(csDsmPath);
					string dsmPath = Path.Combine(Path.GetDirectoryName(csDsmPath), fileDsm);
					if (cRasterImage.Path.Contains(fileDsm))
					{
						bIsImageFromDSM = true;
						break;
					}
				}
			}

			string csError = string.Empty;
			// With no matching image, contours come from intersecting the 3D faces. Otherwise
			// csDsmPath holds the value read in the loop and is handed to GDAL.
			if (!bIsImageFromDSM)
			{                               //PARTE VECCHIA
				bRes = CreateCurveLivelloTransaction(cContext, dQuotaMin, dQuotaMax, csLayerTriangoli, csLayer, cGroupId, interfond, intercurv, nColorFOND, nColorINT, dSmooth, dArrot, dIntTesti,
							   bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList);

			}
			else
			{                                                //PARTE NUOVA
				// csError is filled by the DSM routine but is not passed back to the caller; only
				// the false result is.
				nRes = CreateCurveLivellobyDSMTransaction(csDsmPath, csLayerTriangoli, csLayer, cGroupId, interfond, intercurv, nColorFOND, nColorINT, dSmooth, dArrot, dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, out csError);
				if (nRes!=AnpCommon.Status.Ok)
				{
					return false;
				}
			}
			
			return bRes;
		}

		/// <summary>
		/// Non-transaction variant of the DSM route, using AddSpline and DrawVertText in place of
		/// their transaction forms. Every failure is reported as a Status, with the text in
		/// csError, and no exception escapes.
		/// </summary>
		AnpCommon.Status CreateCurveLivellobyDSM(string csDsmPath, string csLayerTriangoli, string csLayer, ObjectId cGroupId, double interfond, double intercurv, short nColorFOND, short nColorINT, double dSmooth, double dArrot,
								   double dIntTesti, bool bIsExtremeText, double dHeight, int nCifre, bool bCurve2D, double dQuota2D, ref List<AcadEntity> cEntitiesList, out string csError)
		{
			csError = string.Empty;
			try
			{
				// The path is checked before anything else because the output file name is derived
				// from it.
				if (string.IsNullOrEmpty(csDsmPath))
				{
					csError = "Invalid DSM path";
					return AnpCommon.Status.InvalidInput;
				}

				string fileDsm = Path.GetFileNameWithoutExtension(csDsmPath);
				// GDAL's output is written beside the DSM. For example, C:\d\site.tif gives
				// C:\d\site_level_curve.xml.
				string csDsmOutXmlFile = Path.Combine(Path.GetDirectoryName(csDsmPath), fileDsm + "_level_curve.xml");

				// intercurv is passed as the contour interval and "GML" as the output format. Any
				// non-zero return is treated as failure.
				int nRes = (int)AnGdalNet.AnGdalNet.ContourCreate(csDsmPath, csDsmOutXmlFile, "GML", intercurv, 0, 1, null);

				if (nRes != 0)
				{
					csError = "Error on create Level Curves";
					return AnpCommon.Status.Error;
				}

				List<List<Point3d>> cLevelCurves;
				AnpCommon.Status cRes;

				// Load or parse exceptions from the reader reach the catch below. A reader failure
				// returns Error with the reader's own message left in csError.
				cRes = ReadGDALContourXmlByFile(csDsmOutXmlFile, out cLevelCurves, out csError);
				if (cRes != AnpCommon.Status.Ok)
					return AnpCommon.Status.Error;

				string csLayerInt = csLayer + "_INT";

				// Each curve becomes one spline on the _INT layer. The first failing spline stops
				// the loop, and splines already added stay in the drawing.
				for (int i = 0; i < cLevelCurves.Count; i++)
				{
					cRes = AnpPromptMng.AddSpline(cLevelCurves[i], csLayerInt, dSmooth, out csError);
					if (cRes != AnpCommon.Status.Ok)
						return AnpCommon.Status.Error;

					if (bIsExtremeText)
					{
						// Index 0 is always present, because the reader only adds curves with at
						// least one point. The label shows the first point's Z, at that point, at
						// half of dHeight.
						AnpPromptMng.DrawVertText(cLevelCurves[i][0].Z, cLevelCurves[i][0], dHeight / 2, csLayerInt);
					}

				}
			}
			catch (System.Exception ex)
			{
				// The exception message is kept after a fixed prefix so the caller can report it.
				csError = "Error on create Level Curves: " + ex.Message;
				return AnpCommon.Status.Error;
			}

			return AnpCommon.Status.Ok;
		}
		/// <summary>
		/// Same steps as CreateCurveLivellobyDSM, but entities are added through the transaction
		/// layer. The vertical text uses the shared AnpTransactionMng.m_cCurDB and m_ta, so that
		/// transaction must already be open when this runs.
		/// </summary>
		AnpCommon.Status CreateCurveLivellobyDSMTransaction(string csDsmPath, string csLayerTriangoli, string csLayer, ObjectId cGroupId, double interfond, double intercurv, short nColorFOND, short nColorINT, double dSmooth, double dArrot,
								   double dIntTesti, bool bIsExtremeText, double dHeight, int nCifre, bool bCurve2D, double dQuota2D, ref List<AcadEntity> cEntitiesList, out string csError)
		{
			csError = string.Empty;
			try
			{
				if (string.IsNullOrEmpty(csDsmPath))
				{
					csError = "Invalid DSM path";
					return AnpCommon.Status.InvalidInput;
				}

				string fileDsm = Path.GetFileNameWithoutExtension(csDsmPath);
				string csDsmOutXmlFile = Path.Combine(Path.GetDirectoryName(csDsmPath), fileDsm + "_level_curve.xml");

				int nRes = (int)AnGdalNet.AnGdalNet.ContourCreate(csDsmPath, csDsmOutXmlFile, "GML", intercurv, 0, 1, null);

				if (nRes != 0)
				{
					csError = "Error on create Level Curves";
					return AnpCommon.Status.Error;
				}

				List<List<Point3d>> cLevelCurves;
				AnpCommon.Status cRes;

				cRes = ReadGDALContourXmlByFile(csDsmOutXmlFile, out cLevelCurves, out csError);
				if (cRes != AnpCommon.Status.Ok)
					return AnpCommon.Status.Error;

				string csLayerInt = csLayer + "_INT";

				for (int i = 0; i < cLevelCurves.Count; i++)
				{
					// A failed spline returns Error at once; earlier splines already added through
					// the transaction are not removed here.
					cRes = AnpPromptMng.AddSplineTransaction(cLevelCurves[i], csLayerInt, dSmooth, out csError);
					if (cRes != AnpCommon.Status.Ok)
						return AnpCommon.Status.Error;

					if (bIsExtremeText)
					{
						AnpPromptMng.DrawVertTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cLevelCurves[i][0].Z, cLevelCurves[i][0], dHeight / 2, csLayerInt);
					}

				}
			}
			catch (System.Exception ex)
			{
				csError = "Error on create Level Curves: " + ex.Message;
				return AnpCommon.Status.Error;
			}

			return AnpCommon.Status.Ok;
		}
		/// <summary>
		/// XmlDocument.Load sits outside any try, so a missing or malformed file throws to the
		/// caller instead of returning a Status.
		/// </summary>
		AnpCommon.Status ReadGDALContourXmlByFile(string csXmlPath, out List<List<Point3d>> cLevelCurves, out string csError)
		{
			csError = string.Empty;
			cLevelCurves = new List<List<Point3d>>();

			if (string.IsNullOrEmpty(csXmlPath))
			{
				csError = "Error, invalid Xml path file";
				return AnpCommon.Status.Error;
			}

			XmlDocument cXmlDoc = new XmlDocument();
			cXmlDoc.Load(csXmlPath);

			return ReadGDALContourXml(cXmlDoc, out cLevelCurves, out csError);
		}

		/// <summary>
		/// Parses XML given as text into one ring (cLevelCurves) and a list of loose points
		/// (cPoints). LastError and csError both receive the message of any exception.
		/// </summary>
		public AnpCommon.Status ReadGDALContourXmlByStream(string csXmlContent, out List<List<Point3d>> cLevelCurves, out List<Point3d> cPoints, out string csError)
		{
			cLevelCurves = null;
            cPoints = null;
			// Inside the try, every "gml:" prefix is cut from the text before it is loaded.
			// ReadGDALContourXmlEx can then match plain names such as Polygon and coordinates.
			try
			{
                //Excaption nameSpace
                //gml:featureMember => featureMember
                csXmlContent = csXmlContent.Replace("gml:", "");

				csError = string.Empty;
				cLevelCurves = new List<List<Point3d>>();
                cPoints = new List<Point3d>();
				// The empty-content check follows the prefix removal, so when it fails both
				// outputs are the empty lists just created.
				if (string.IsNullOrEmpty(csXmlContent))
				{
					csError = "Error, invalid Xml content";
					return AnpCommon.Status.Error;
				}

				XmlDocument cXmlDoc = new XmlDocument();
				cXmlDoc.LoadXml(csXmlContent);
				// The outputs are replaced by the lists that ReadGDALContourXmlEx creates.
				return ReadGDALContourXmlEx(cXmlDoc, out cLevelCurves, out cPoints, out csError);
			}
			catch (System.Exception ex)
			{
				LastError = ex.Message;
				csError = ex.Message;
				return AnpCommon.Status.Error;
			}
		}

		/// <summary>
		/// Walks FeatureCollection &gt; featureMember &gt; contour &gt; geometryProperty &gt;
		/// LineString &gt; coordinates, matching each name case-insensitively but with its prefix.
		/// A missing FeatureCollection yields Ok with an empty list.
		/// </summary>
		AnpCommon.Status ReadGDALContourXml(XmlDocument cXmlDoc, out List<List<Point3d>> cLevelCurves, out string csError)
		{
			csError = string.Empty;
			cLevelCurves = new List<List<Point3d>>();
			try
			{
				// Only the first FeatureCollection element in document order is read.
				XmlNode node = cXmlDoc.GetElementsByTagName("ogr:FeatureCollection").Item(0);
				if (node != null)
				{
					string csX, csY, csZ;
					string[] coordinates;
					string[] stringCooord;
					Point3d cPoint3D = Point3d.Origin;
					List<Point3d> cCurveList = new List<Point3d>();

					double dCoordinata = 0;
					double dCoordinata1 = 0;
					double dCoordinata2 = 0;

					// The nested walk rebuilds cCurveList whenever it meets a coordinates element.
					// After each featureMember, the current list is added if it holds any points.
					foreach (XmlNode child in node.ChildNodes)
					{
						if (child.Name.ToLower() == "gml:featureMember".ToLower())
						{
							foreach (XmlNode child1 in child.ChildNodes)
							{
								if (child1.Name.ToLower() == "ogr:contour".ToLower())
								{
									foreach (XmlNode child2 in child1.ChildNodes)
									{
										if (child2.Name.ToLower() == "ogr:geometryProperty".ToLower())
										{
											foreach (XmlNode child3 in child2.ChildNodes)
											{
												if (child3.Name.ToLower() == "gml:LineString".ToLower())
												{
													foreach (XmlNode child4 in child3.ChildNodes)
													{
														if (child4.Name.ToLower() == "gml:coordinates".ToLower())
														{
															// Tuples are separated by single spaces. Doubled
															// spaces yield empty entries that fail the length
															// test below and are dropped.
															coordinates = child4.InnerText.Split(" ");//400850.40625,4488021.5 363
															if (coordinates.Length != 0)
															{
																// A new list is started per coordinates element, so
																// a tuple list never mixes points from two
																// LineStrings.
																cCurveList = new List<Point3d>();
																foreach (string coord in coordinates)
																{
																	// A tuple needs at least three comma-separated
																	// numbers. For example, "10.5,20,100" becomes
																	// Point3d(10.5, 20, 100), while "10.5,20" or a
																	// non-numeric part skips the tuple without error.
																	stringCooord = coord.Split(",");
																	// The values are parsed with the invariant culture,
																	// since GML always writes a dot as decimal separator.
																	if (stringCooord.Length >= 3 && double.TryParse(stringCooord[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dCoordinata) && double.TryParse(stringCooord[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dCoordinata1) && double.TryParse(stringCooord[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dCoordinata2))
																	{
																		cPoint3D = new Point3d(dCoordinata, dCoordinata1, dCoordinata2);
																		cCurveList.Add(cPoint3D);
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
							// Empty lists are never added, which is what lets callers index [0] on
							// every curve.
							if (cCurveList.Count > 0)
							{
								cLevelCurves.Add(cCurveList);
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				csError = "Error on read GDAL xml: " + ex.Message;
				return AnpCommon.Status.Error;
			}

			// Ok is returned even when no curve was found; callers then simply draw nothing.
			return AnpCommon.Status.Ok;
		}

		/// <summary>
		/// Reads the first Polygon's outer ring into cLevelCurves and the first Point's coordinates
		/// into cPoints, with Z set to 0 throughout. Each block decides from its own first valid
		/// point whether its coordinates are geographic.
		/// </summary>
		AnpCommon.Status ReadGDALContourXmlEx(XmlDocument cXmlDoc, out List<List<Point3d>> cLevelCurves, out List<Point3d> cPoints, out string csError)
		{
			csError = string.Empty;
			cLevelCurves = new List<List<Point3d>>();
            cPoints = new List<Point3d>();
            try
			{
				// Only the first Polygon in document order is read, through outerBoundaryIs >
				// LinearRing > coordinates.
				XmlNode node = cXmlDoc.GetElementsByTagName("Polygon").Item(0);
				if (node != null)
				{
					string csX, csY, csZ;
					string[] coordinates;
					string[] stringCooord;
					Point3d cPoint3D = Point3d.Origin;
					List<Point3d> cCurveList = new List<Point3d>();

					double dCoordinata = 0;
					double dCoordinata1 = 0;
					int nUtmZone = 0;
					int nCountPoint = 0;
					AnpCommon.Status sRes = AnpCommon.Status.Ok;
					bool bGeo = true;
					// A zone or TIFF-layer failure returns its status at once. Points read so far
					// stay in the outputs, but an unfinished ring is not added.
					foreach (XmlNode child in node.ChildNodes)
					{
						if (child.Name.ToLower() == "outerBoundaryIs".ToLower())
						{
							foreach (XmlNode child1 in child.ChildNodes)
							{
								if (child1.Name.ToLower() == "LinearRing".ToLower())
								{
									foreach (XmlNode child4 in child1.ChildNodes)
									{
										if (child4.Name.ToLower() == "coordinates".ToLower())
										{
											// Same space-then-comma tuple format as the contour
											// reader, but only X and Y are needed here.
											coordinates = child4.InnerText.Split(" ");//400850.40625,4488021.5 363
											if (coordinates.Length != 0)
											{
												cCurveList = new List<Point3d>();
												foreach (string coord in coordinates)
												{
													stringCooord = coord.Split(",");
													// Two numeric parts suffice; any extra part, such as
													// a height, is ignored.
													if (stringCooord.Length >= 2 && double.TryParse(stringCooord[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dCoordinata) && double.TryParse(stringCooord[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dCoordinata1))
													{
                                                        double dCoordXmap = 0;
                                                        double dCoordYmap = 0;
														// The geographic test runs once, on the first valid
														// tuple of the block. Its outcome and the transform
														// it sets up apply to every later tuple of that
														// block.
														if (nCountPoint<=0)
														{
															nUtmZone = 0;
                                                            // A first X within -180..180 is taken as a
                                                            // longitude. For example, "12.5,41.9" picks the UTM
                                                            // zone for longitude 12.5 and projects, while
                                                            // "400850.4,4488021.5" is out of range and is kept
                                                            // as map coordinates.
                                                            if (dCoordinata >= -180 && dCoordinata <= 180)
															{
                                                                sRes = AnpPromptMng.UtmZoneGetbyLongitude(dCoordinata, out nUtmZone);
																if (sRes != AnpCommon.Status.Ok)
																	return sRes;

                                                                sRes = AnpPromptMng.TiffLayerSetUtmZone(nUtmZone);
																if (sRes != AnpCommon.Status.Ok)
																	return sRes;

																// The transform from WGS84 to the chosen zone is
																// created before any ApplyTrasform call. It is
																// shared GDAL state, so the Point block below sets
																// it up again.
																AnGdalNet.AnGdalNet.OgrCreateTrasformEx(AnpPromptMng.WGS84_EPSG, nUtmZone);

                                                                bGeo = true;
                                                            }
															else
															{
																bGeo = false;
															}
														}
                                                        nCountPoint++;

												        if (bGeo)
												        {
															
                                                            // Longitude and latitude go in; projected easting
                                                            // and northing come out, and Z is set to 0.
                                                            AnGdalNet.AnGdalNet.ApplyTrasform(dCoordinata, dCoordinata1, out dCoordXmap, out dCoordYmap);

                                                            cPoint3D = new Point3d(dCoordXmap, dCoordYmap, 0);
                                                            
												        }
												        else
												        {
                                                            // Non-geographic input is copied unchanged, apart
                                                            // from Z being fixed at 0.
                                                            cPoint3D = new Point3d(dCoordinata, dCoordinata1, 0);
                                                        }

                                                        cCurveList.Add(cPoint3D);
                                                       
                                                    }
												}
											}
										}
									}
								}
							}
							// The ring is stored as a single list once the outerBoundaryIs child
							// has been walked.
							if (cCurveList.Count > 0)
							{
								cLevelCurves.Add(cCurveList);
							}
						}
					}
				}


                // The loose points are read separately, from only the first Point element and its
                // direct coordinates children.
                node = cXmlDoc.GetElementsByTagName("Point").Item(0);
                if (node != null)
                {
                   
                    string[] coordinates;
                    string[] stringCooord;
                    Point3d cPoint3D = Point3d.Origin;
                    List<Point3d> pointList = new List<Point3d>();
                   
                    double dCoordinata = 0;
                    double dCoordinata1 = 0;
                    int nUtmZone = 0;
                    int nCountPoint = 0;
                    AnpCommon.Status sRes = AnpCommon.Status.Ok;
                    bool bGeo = true;
                    
                    // Points are appended to cPoints directly. nCountPoint starts again at 0, so
                    // the zone check repeats on this block's first point.
                    foreach (XmlNode child4 in node.ChildNodes)
                    {
                        if (child4.Name.ToLower() == "coordinates".ToLower())
                        {
                            coordinates = child4.InnerText.Split(" ");//400850.40625,4488021.5 363
                            if (coordinates.Length != 0)
                            {
                                pointList = new List<Point3d>();
                                foreach (string coord in coordinates)
                                {
                                    stringCooord = coord.Split(",");
                                    if (stringCooord.Length >= 2 && double.TryParse(stringCooord[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dCoordinata) && double.TryParse(stringCooord[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dCoordinata1))
                                    {
                                        double dCoordXmap = 0;
                                        double dCoordYmap = 0;
                                        // The same test as the ring block: a first X in -180..180
                                        // selects projection for every point in this block.
                                        if (nCountPoint <= 0)
                                        {
                                            nUtmZone = 0;
                                            if (dCoordinata >= -180 && dCoordinata <= 180)
                                            {
                                                sRes = AnpPromptMng.UtmZoneGetbyLongitude(dCoordinata, out nUtmZone);
                                                if (sRes != AnpCommon.Status.Ok)
                                                    return sRes;

                                                sRes = AnpPromptMng.TiffLayerSetUtmZone(nUtmZone);
                                                if (sRes != AnpCommon.Status.Ok)
                                                    return sRes;

                                                AnGdalNet.AnGdalNet.OgrCreateTrasformEx(AnpPromptMng.WGS84_EPSG, nUtmZone);

                                                bGeo = true;
                                            }
                                            else
                                            {
                                                bGeo = false;
                                            }
                                        }
                                        nCountPoint++;

                                        if (bGeo)
                                        {

                                            AnGdalNet.AnGdalNet.ApplyTrasform(dCoordinata, dCoordinata1, out dCoordXmap, out dCoordYmap);

                                            cPoint3D = new Point3d(dCoordXmap, dCoordYmap, 0);

                                        }
                                        else
                                        {
                                            cPoint3D = new Point3d(dCoordinata, dCoordinata1, 0);
                                        }
                                        // Each valid tuple adds one point; invalid tuples are
                                        // skipped silently.
                                        cPoints.Add(cPoint3D);
                                    }
                                }
                            }
                        }
                    }
                }
            }
			catch (System.Exception ex)
			{
				csError = "Error on read GDAL xml: " + ex.Message;
				return AnpCommon.Status.Error;
			}

			return AnpCommon.Status.Ok;
		}

		/// <summary>
		/// Non-transaction form of the face-intersection route. Levels run from first_Z upward in
		/// steps of intercurv up to and including last_Z, and each level is intersected with every
		/// face. intercurv must be positive, or the counting and drawing loops never end.
		/// </summary>
		bool CreateCurveLivello(CtxContourLine cContext, double dQuotaMin, double dQuotaMax, string csLayerTriangoli, string csLayer, ObjectId cGroupId, double interfond, double intercurv, short nColorFOND, short nColorINT, double dSmooth, double dArrot,
								  double dIntTesti, bool bIsExtremeText, double dHeight, int nCifre, bool bCurve2D, double dQuota2D, ref List<AcadEntity> cEntitiesList)
		{
			// The progress bar is shared through Program.AnpProgressBar. Its CancelExecute flag is
			// polled once per level below.
			Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgCreazContours, AnpCustomResource.msgCreazContoursInProgr, true, 2, 0);
			Program.AnpProgressBar.Show(Program.MainPalette);

			// The inverse of the current UCS maps the faces from world into UCS coordinates, so
			// levels are measured along the UCS Z axis.
			Matrix3d matter = AcadApp.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem.Inverse();

			List<AnpEntity> cAnpEntityList;
			// A failed read or an empty face list closes the bar and returns false before any
			// level is drawn.
			if (!AnpFacesMng.GetFaces3DFromLayer(csLayerTriangoli, out cAnpEntityList, true) || cAnpEntityList.Count == 0)
			{
				Program.AnpProgressBar.Close();
				return false;
			}

			foreach (AnpEntity Ent in cAnpEntityList)
			{
				Ent.TransformBy(matter);
			}

			double dMinQuota, dMaxQuota;
			GetMinMaxFromEntity(cAnpEntityList, out dMinQuota, out dMaxQuota);

			double first_Z = dMinQuota;
			double last_Z = dMaxQuota;

			double dQuota = first_Z;
			bool bDoInterfond = false;

			// Equal bounds, for example both 0, mean no user range, so the Z range found on the
			// faces is used instead.
			if (dQuotaMin != dQuotaMax)
			{
				first_Z = dQuotaMin;
				last_Z = dQuotaMax;
				dQuota = first_Z;
			}

			// This count feeds only the progress bar's total; for example, range 100..110 with
			// intercurv 5 gives 2. The variable is reset to 0 further down and reused as the level
			// counter.
			int nCount = (int)((last_Z - first_Z) / intercurv);

			// start bar
			Program.AnpProgressBar.SetProgressBarPrincValue(1);
			Program.ProgressBarChanged("", true, nCount);

			List<AcadText> TextList = new List<AcadText>();

			int nTotCount = 0;
			// Counts levels with i < last_Z to size the colour list. The drawing loop uses <=, so
			// it can visit one more level: 100..110 step 5 counts 2 levels here, but draws 100,
			// 105 and 110.
			for (double i = dQuota; i < last_Z; i += intercurv)
			{
				nTotCount += 1;
			}

			bool bHasToRemove = false;
			// An even count is raised by one before interpolation, and afterwards the entry at
			// Count/2 is removed. For example, 4 levels ask for 5 colours, index 2 is dropped, and
			// 4 remain.
			if (nTotCount % 2 == 0)
			{
				bHasToRemove = true;
				nTotCount += 1;
			}

			cContext.CountColor = nTotCount;
			List<System.Drawing.Color> ColorList = ColorUtils.RgbLinearInterpolate(cContext.StartColor, cContext.MidColor, cContext.EndColor, nTotCount);

			// The removed entry is the centre one, so the start and end colours stay at the two
			// ends of the list.
			if (bHasToRemove)
			{
				int mIndex = ColorList.Count / 2;
				ColorList.RemoveAt(mIndex);
				nTotCount -= 1;
			}


			int nindColor = 0;
			nCount = 0;
			// nindColor steps once per level; a level with no colour entry left, such as the extra
			// level noted above, is drawn in Red.
			while (dQuota <= last_Z)
			{
				if (Program.AnpProgressBar.CancelExecute)
				{
					return false;
				}
				// dQuota starts at first_Z and only increases, so this test holds on every pass
				// while intercurv is positive.
				if (dQuota >= first_Z)
				{
					bDoInterfond = false;

					// The 0-based level index is compared with interfond, so levels 0, 5, 10 and
					// so on are flagged when interfond is 5. With IEEERemainder, a fractional
					// interfond such as 2.5 flags index 5.
					if (interfond > 0 && interfond != 1 && Math.IEEERemainder(nCount, interfond) == 0)
					{
						bDoInterfond = true;
					}
					if (interfond == 1)
					{
						bDoInterfond = true;
					}
					nCount += 1;
					Program.ProgressBarChanged2("", false, nCount);

					//imposto quota per evitare il triangolo triangolo... che se inutile
					cContext.PushLevel(dQuota);

					System.Drawing.Color cUseColor = System.Drawing.Color.Red;
					if (ColorList.Count > 0 && nindColor < ColorList.Count)
					{
						cUseColor = ColorList[nindColor];
					}

					// Forcing the first level also covers interfond values of zero or below, where
					// the test above never flags anything.
					if (nCount == 1)
					{
						//first curve
						bDoInterfond = true;
					}

					// The only difference between the two calls is the fourth argument, which
					// takes the value of bDoInterfond.
					if (bDoInterfond)
						IntersectW(cAnpEntityList, dQuota, csLayer, true, dSmooth, dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, ref TextList, cUseColor, cContext, false);
					else
						IntersectW(cAnpEntityList, dQuota, csLayer, false, dSmooth, dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, ref TextList, cUseColor, cContext, false);

				}
				// Level and colour index advance together, so colour k belongs to the k-th level
				// from first_Z.
				dQuota += intercurv;
				nindColor += 1;
			}

			Program.AnpProgressBar.Close();

			return true;
		}

		/// <summary>
		/// Transaction form of CreateCurveLivello: faces are read with
		/// GetFaces3DFromLayerTransaction and the loop body runs on every level without the first_Z
		/// check. Range, colour and cancellation handling are the same.
		/// </summary>
		bool CreateCurveLivelloTransaction(CtxContourLine cContext, double dQuotaMin, double dQuotaMax, string csLayerTriangoli, string csLayer, ObjectId cGroupId, double interfond, double intercurv, short nColorFOND, short nColorINT, double dSmooth, double dArrot,
								  double dIntTesti, bool bIsExtremeText, double dHeight, int nCifre, bool bCurve2D, double dQuota2D, ref List<AcadEntity> cEntitiesList)
		{
			Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgCreazContours, AnpCustomResource.msgCreazContoursInProgr, true, 2, 0);
			Program.AnpProgressBar.Show(Program.MainPalette);

			Matrix3d matter = AcadApp.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem.Inverse();

			List<AnpEntity> cAnpEntityList;
			// As in the non-transaction form, an empty face list closes the bar and returns false
			// before any drawing.
			if (!AnpFacesMng.GetFaces3DFromLayerTransaction(csLayerTriangoli, out cAnpEntityList, true) || cAnpEntityList.Count == 0)
			{
				Program.AnpProgressBar.Close();
				return false;
			}

			foreach (AnpEntity Ent in cAnpEntityList)
			{
				Ent.TransformBy(matter);
			}

			double dMinQuota, dMaxQuota;
			GetMinMaxFromEntity(cAnpEntityList, out dMinQuota, out dMaxQuota);

			double first_Z = dMinQuota;
			double last_Z = dMaxQuota;

			double dQuota = first_Z;
			bool bDoInterfond = false;

			if (dQuotaMin != dQuotaMax)
			{
				first_Z = dQuotaMin;
				last_Z = dQuotaMax;
				dQuota = first_Z;
			}

			int nCount = (int)((last_Z - first_Z) / intercurv);

			// start bar
			Program.AnpProgressBar.SetProgressBarPrincValue(1);
			Program.ProgressBarChanged("", true, nCount);

			List<AcadText> TextList = new List<AcadText>();

			int nTotCount = 0;
			for (double i = dQuota; i < last_Z; i += intercurv)
			{
				nTotCount += 1;
			}

			bool bHasToRemove = false;
			if (nTotCount % 2 == 0)
			{
				bHasToRemove = true;
				nTotCount += 1;
			}

			cContext.CountColor = nTotCount;
			List<System.Drawing.Color> ColorList = ColorUtils.RgbLinearInterpolate(cContext.StartColor, cContext.MidColor, cContext.EndColor, nTotCount);

			if (bHasToRemove)
			{
				int mIndex = ColorList.Count / 2;
				ColorList.RemoveAt(mIndex);
				nTotCount -= 1;
			}

			int nindColor = 0;
			nCount = 0;
			while (dQuota <= last_Z)
			{
				if (Program.AnpProgressBar.CancelExecute)
				{
					return false;
				}

				// bDoInterfond is reset on every level, so only this level's index and interfond
				// decide whether it is flagged.
				bDoInterfond = false;
				if (interfond > 0 && interfond != 1 && Math.IEEERemainder(nCount, interfond) == 0)
				{
					bDoInterfond = true;
				}
				if (interfond == 1)
				{
					bDoInterfond = true;
				}
				nCount += 1;
				Program.ProgressBarChanged2("", false, nCount);

				//imposto quota per evitare il triangolo triangolo... che se inutile
				cContext.PushLevel(dQuota);

				System.Drawing.Color cUseColor = System.Drawing.Color.Red;
				if (ColorList.Count > 0 && nindColor < ColorList.Count)
				{
					cUseColor = ColorList[nindColor];
				}

				// nCount has already been incremented, so 1 here means the level at first_Z.
				if (nCount == 1)
				{
					//first curve
					bDoInterfond = true;
				}

				if (bDoInterfond)
					IntersectW(cAnpEntityList, dQuota, csLayer, true, dSmooth, dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, ref TextList, cUseColor, cContext, false);
				else
					IntersectW(cAnpEntityList, dQuota, csLayer, false, dSmooth, dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, ref TextList, cUseColor, cContext, false);

				// Floating-point stepping can leave dQuota just under or over last_Z, which
				// decides whether a final level at last_Z is drawn.
				dQuota += intercurv;
				nindColor += 1;
			}

			Program.AnpProgressBar.Close();

			return true;
		}
	}
}
