/*
 * Builds road-marking stripes in the active AutoCAD drawing from a 3D polyline. CreateStrip and
 * CreatePedStripes turn the path into a 2D centre polyline, optionally split into dash points, and
 * offset it to both sides on the given layer. CreateStripSurface then walks the layer's 2D
 * polylines and pairs them in the order they are enumerated. It lifts their vertices to the path's
 * Z plus a small height and hands each pair to CreateStripFaces3d, which fills the band between
 * them with triangular 3D faces. The CreateStrip3D and Height3D settings are stored on the
 * instance and turn those faces into prisms, so they must be set before a strip is created.
 */
using System;
using System.Collections;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;

namespace Virtual
{
    /// <summary>
    /// Classe addetta al ciclo di vita delle strisce Long. e Rotatorie e Trattini stop
    /// </summary>
    public class RensavikStripesMng : object
    {
        /// <summary>
        /// Read only by CreateStripFaces3d: when true, each flat triangle also gets a top face
        /// raised by m_nHeight3D and three side walls.
        /// </summary>
        private bool m_bCreateStrip3D = false;
        private double m_nHeight3D = 0;
        public bool CreateStrip3D
        {
            set 
            {
                m_bCreateStrip3D = value;
            }
        }
        public double Height3D
        {
            set
            {
                m_nHeight3D = value;
            }
        }

        /// <summary>
        /// Returns false without drawing when the document is destroyed, otherwise true. The
        /// document stays locked for the whole build, and the finally block releases the lock even
        /// if a helper throws.
        /// </summary>
        public bool CreateStrip(Polyline3d cPoly3D, bool bDash, bool bDouble, string csLayerName, decimal nDashLeng, decimal nLineWidth)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            // Ottengo il documento attivo
            Document objDoc = Program.LandDocument.ActiveDocument;

            DocumentLock pLock = objDoc.LockDocument();
            try
            {
                ArrayList csPoly3dPoints;
                RensavikPromptMng.GetPoints3DFromPolyline3D(cPoly3D, out csPoly3dPoints);
                AcadDatabase pDb = Program.LandDocument.ActiveAcadDatabase;

                ArrayList csPoints;
                ArrayList csPointsNew;
                // For dashes the path points are replaced by the split points, so the list given
                // to CreateStripSurface has the same count as the offset polylines' vertices;
                // without matching counts no faces are built.
                if (bDash)
                {
                    double md_StripInterspace;
                    md_StripInterspace = (double)nDashLeng;
                    RensavikPromptMng.SplitPolyArray(md_StripInterspace, csPoly3dPoints, false, out csPointsNew);
                    RensavikPromptMng.ConvertPoints3DinXYZ(csPointsNew, out csPoints);
                    csPoly3dPoints = csPointsNew;
                }
                else
                {
                    RensavikPromptMng.GetPointsFrom3DPolyLine(cPoly3D, out csPoints);
                }

                AcadPolyline cPolyLine = RensavikPromptMng.CreatePolyLine(csPoints, csLayerName);
                // Double stripe: offsets at 0.06 and width+0.06 bound one band on each side,
                // leaving a 0.12 gap around the centre; with width 0.12 the edges lie at ±0.06 and
                // ±0.18. Which edges form a band depends on the order CreateStripSurface
                // enumerates the layer's polylines.
                if (bDouble)
                {
                    double nPromptLineWidth = (double)nLineWidth;
                    /// - 0.08 e +0.08 non viene per adattarlo alle due cose giuste:
                    /// con il -0.08 in avanti e il +0.08 all'indietro la prima striscia della rotatoria viene più spostata e si unisce con l'ultima
                    /// con +0.08 in avanti e -0.08 all'indietro le strisce non si incontrano
                    cPolyLine.Offset(0.060);
                    cPolyLine.Offset(nPromptLineWidth + 0.060);
                    cPolyLine.Offset(-0.060);
                    cPolyLine.Offset(-nPromptLineWidth - 0.060);
                }
                else
                {
                    // Single stripe: half the width goes to each side, e.g. width 0.15 gives edges
                    // at +0.075 and -0.075.
                    double nPromptLineWidth = (double)nLineWidth / 2;
                    cPolyLine.Offset(nPromptLineWidth);
                    cPolyLine.Offset(-nPromptLineWidth);
                }
                //Creo la superficie della striscia
                ObjectId cId = new ObjectId(new IntPtr(cPolyLine.ObjectID));
                CreateStripSurface(csLayerName, csPoly3dPoints, cId, bDash, 0.01);

                RensavikUtil.AcSetFocus();
                return true;
            }
            finally
            {
                if (pLock != null)
                {
                    pLock.Dispose();
                }
            }

        }

        /// <summary>
        /// Pedestrian-crossing bars: the path is split using both the dash and strip lengths,
        /// offset by half the width on each side, and always built as alternating bands (bTratt
        /// true), so every second segment stays empty.
        /// </summary>
        public void CreatePedStripes(string csLayerName, decimal dStripLen, decimal dDashLen, decimal dWidth, Polyline3d cPoly3D)
        {
            ArrayList csPoly3dPoints;
            RensavikPromptMng.GetPoints3DFromPolyline3D(cPoly3D, out csPoly3dPoints);
            ArrayList csPointsNew;
            RensavikPromptMng.SplitPolyArray((double)dDashLen, (double)dStripLen, csPoly3dPoints, false, out csPointsNew);
            ArrayList csPoints;
            RensavikPromptMng.ConvertPoints3DinXYZ(csPointsNew, out csPoints);
            AcadPolyline cPolyLine = RensavikPromptMng.CreatePolyLine(csPoints, csLayerName);
            double nPromptLineWidth = (double)dWidth / 2;
            cPolyLine.Offset(nPromptLineWidth);
            cPolyLine.Offset(-nPromptLineWidth);
            ObjectId cId = new ObjectId(new IntPtr(cPolyLine.ObjectID));
            CreateStripSurface(csLayerName, csPointsNew, cId, true, 0.01);
        }

        /// <summary>
        /// Returns without drawing if the layer does not exist. Every 2D polyline on the layer
        /// except cIdPolyEsclude is considered, including any drawn there earlier.
        /// </summary>
        public void CreateStripSurface(string csLayerName, ArrayList cPoly3dPoints, ObjectId cIdPolyEsclude, bool bTratt, double nHeight)
        {
            /// Creo le superfici 3d tra coppie di polilinee
			RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();

			if (!cLayerMngr.Exist(csLayerName)) return;
			int nNumPoints = cPoly3dPoints.Count;
			ObjectId[] cEntIdArray;
			cLayerMngr.GetEntIdArrayFromLayer(csLayerName, "POLYLINE", out cEntIdArray);
			ArrayList cPoints1 = new ArrayList();
			ArrayList cPoints2 = new ArrayList();
			bool bCreateFaces = false;
			for (int i = 0; i < cEntIdArray.Length; i++)
			{
				if (cEntIdArray[i] != cIdPolyEsclude)
				{
					DBObject cDbo;
					RensavikPromptMng.GetEntityById(cEntIdArray[i], out cDbo);
					Polyline2d cPoly = cDbo as Polyline2d;
					if (cPoly != null)
					{
						// The first polyline of a pair is accepted with the same vertex count as
						// the path or one fewer. The second must match exactly; otherwise it is
						// ignored and the search for a partner continues.
						if (!bCreateFaces)
						{
							RensavikPromptMng.GetPointsFromPolyline2D(cPoly, out cPoints1);
							if (cPoints1.Count == nNumPoints || cPoints1.Count == nNumPoints - 1)
							{
								bCreateFaces = true;
							}
						}
						else
						{
							RensavikPromptMng.GetPointsFromPolyline2D(cPoly, out cPoints2);
							if (cPoints2.Count == nNumPoints)
							{
								// Writes Z into the vertex arrays in place, so both edges follow
								// the path's elevation plus nHeight (0.01 from both callers). The
								// break stops at the shorter edge when the first edge has one
								// vertex fewer.
								for (int j = 0; j < nNumPoints; j++)
								{
									if (cPoints1.Count - 1 < j || cPoints2.Count - 1 < j)
									{
										break;
									}
									Point3d cPoint3d = (Point3d)cPoly3dPoints[j];
									double[] p1 = (double[])cPoints1[j];
									p1[2] = cPoint3d.Z + nHeight;
									double[] p2 = (double[])cPoints2[j];
									p2[2] = cPoint3d.Z + nHeight;
								}
								CreateStripFaces3d(cPoints1, cPoints2, csLayerName, bTratt);
								// After a pair is built the flag resets, so the next accepted
								// polyline starts a new pair and edges are consumed two at a time.
								cPoints1.Clear();
								cPoints1.AddRange(cPoints2);
								bCreateFaces = false;
							}
						}
					}
				}
			}
        }

		/// <summary>
		/// allPoints holds edge 1 followed by edge 2, so edge 2's vertex i sits at index count1 +
		/// i. Each segment i becomes two triangles, (A[i], A[i+1], B[i]) and (A[i+1], B[i+1],
		/// B[i]). Repeating the first point as the fourth corner of Add3DFace makes each face a
		/// triangle.
		/// </summary>
		private void CreateStripFaces3d(ArrayList cPointsLine1List, ArrayList cPointsLine2List, string csLayerName, bool bTratt)
		{
            /// Crea una striscia 3d dati i punti equidistanti delle due polilinee e il nome del layer
            if (Program.LandDocument.DocumentDestroyed)
            {
                return;
            }
			Document objDoc = Program.LandDocument.ActiveDocument;
			DocumentLock pLock = objDoc.LockDocument();
			try
			{
				AcadDatabase pDb = Program.LandDocument.ActiveAcadDatabase;
				ArrayList allPoints = new ArrayList();
				allPoints.AddRange(cPointsLine1List);
				allPoints.AddRange(cPointsLine2List);
				// ph2fNum counts segments from 1, and with bTratt the even ones are skipped. For 5
				// segments only i = 0, 2 and 4 get faces, which gives dashes separated by gaps.
				int ph2fNum = 1;
				for (int i = 0; i < cPointsLine1List.Count - 1; i++)
				{
					if (cPointsLine1List.Count - 1 < i || cPointsLine2List.Count - 1 < i)
					{
						break;
					}
					if (bTratt && ph2fNum % 2 == 0)
					{/// salta le fasce pari
						ph2fNum += 1;
						continue;
					}
					// Stops when edge 2 has no vertex i+1, as happens when it is shorter than edge
					// 1.
					if (allPoints.Count <= cPointsLine1List.Count + i + 1)
					{
						break;
					}
					double[] p1 = allPoints[i] as double[];
					// Fresh arrays are built so the face corners do not share storage with the
					// point lists.
					double[] p1l = new double[] { p1[0], p1[1], p1[2] };
					double[] p2 = allPoints[cPointsLine1List.Count + i] as double[];
					double[] p2l = new double[] { p2[0], p2[1], p2[2] };
					double[] p3 = allPoints[i + 1] as double[];
					double[] p3l = new double[] { p3[0], p3[1], p3[2] };
					Acad3DFace cAcad3DFace = pDb.ModelSpace.Add3DFace(p1l, p3l, p2l, p1l);
					cAcad3DFace.Layer = csLayerName;
					if (this.m_bCreateStrip3D)
					{
						// A raised copy of the triangle plus three walls of two triangles each
						// (along p1-p2, p1-p3 and p3-p2) close it into a prism of height
						// m_nHeight3D.
						double[] p1h = new double[] { p1[0], p1[1], p1[2] + this.m_nHeight3D };
						double[] p2h = new double[] { p2[0], p2[1], p2[2] + this.m_nHeight3D };
						double[] p3h = new double[] { p3[0], p3[1], p3[2] + this.m_nHeight3D };
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p1h, p2h, p3h, p1h);
						cAcad3DFace.Layer = csLayerName;
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p1l, p2l, p1h, p1l);
						cAcad3DFace.Layer = csLayerName;
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p2l, p2h, p1h, p2l);
						cAcad3DFace.Layer = csLayerName;
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p1l, p3l, p1h, p1l);
						cAcad3DFace.Layer = csLayerName;
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p3l, p3h, p1h, p3l);
						cAcad3DFace.Layer = csLayerName;
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p3l, p2l, p3h, p3l);
						cAcad3DFace.Layer = csLayerName;
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p2l, p2h, p3h, p2l);
						cAcad3DFace.Layer = csLayerName;
					}
					// Second triangle of the segment: A[i+1], B[i+1] and B[i].
					p1 = allPoints[i + 1] as double[];
					double[] p1l_ = new double[] { p1[0], p1[1], p1[2] };
					p2 = allPoints[cPointsLine1List.Count + i] as double[];
					double[] p2l_ = new double[] { p2[0], p2[1], p2[2] };
					p3 = allPoints[cPointsLine1List.Count + i + 1] as double[];
					double[] p3l_ = new double[] { p3[0], p3[1], p3[2] };
					cAcad3DFace = pDb.ModelSpace.Add3DFace(p1l_, p3l_, p2l_, p1l_);
					cAcad3DFace.Layer = csLayerName;
					if (this.m_bCreateStrip3D)
					{
						// Same prism as above, built for the second triangle of the segment.
						double[] p1h = new double[] { p1[0], p1[1], p1[2] + this.m_nHeight3D };
						double[] p2h = new double[] { p2[0], p2[1], p2[2] + this.m_nHeight3D };
						double[] p3h = new double[] { p3[0], p3[1], p3[2] + this.m_nHeight3D };
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p1h, p2h, p3h, p1h);
						cAcad3DFace.Layer = csLayerName;
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p1l_, p2l_, p1h, p1l_);
						cAcad3DFace.Layer = csLayerName;
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p2l_, p2h, p1h, p2l_);
						cAcad3DFace.Layer = csLayerName;
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p1l_, p3l_, p1h, p1l_);
						cAcad3DFace.Layer = csLayerName;
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p3l_, p3h, p1h, p3l_);
						cAcad3DFace.Layer = csLayerName;
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p3l_, p2l_, p3h, p3l_);
						cAcad3DFace.Layer = csLayerName;
						cAcad3DFace = pDb.ModelSpace.Add3DFace(p2l_, p2h, p3h, p2l_);
						cAcad3DFace.Layer = csLayerName;
					}
					ph2fNum += 1;
				}
			}
			finally
			{
				if (pLock != null)
				{
					pLock.Dispose();
				}
			}
		}

	}

    /// <summary>
    /// Classe contente le variabili di una scelta effettuata nella procedura Vgeost, alla quale vengono tagliati o aggiunti gli alberi 
    /// </summary>
    public class RensavikPathTree : object
    {
        public string Name;
        public string LayerName;
        public ObjectId LayerId;
        public string TreeType;
        public string TreeName;
        public string TreeFolder;
        /// <summary>
        /// Id of the polyline this choice applies to, reachable only through SetEntityId and
        /// GetEntityId.
        /// </summary>
        private ObjectId m_cPolyId;
        /// <summary>
        /// NumberTree starts at 0 and Distance at 2.5 until a caller assigns them.
        /// </summary>
        public int NumberTree = 0;
        public double Distance = 2.5;

        /// <summary>
        /// Set the original polyline entity
        /// </summary>
        public void SetEntityId(ObjectId cEntityId)
        {
            m_cPolyId = cEntityId;
        }

        /// <summary>
        /// Gets the original polyline entity
        /// </summary>
        public ObjectId GetEntityId()
        {
            return m_cPolyId;
        }
    }
}
