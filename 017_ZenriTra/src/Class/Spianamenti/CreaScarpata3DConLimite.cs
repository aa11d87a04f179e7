/*
 * Builds a 3D slope surface between a base curve and a limit curve. From each station along the
 * base, a ray on the chosen side is extended until it meets the limit, and the hit points form the
 * foot line. CreaScarpata3DConLimit checks the inputs, reads and tessellates the limit, and gets
 * from CalcolaPiede the parallel lists of base stations, foot points and hit flags. If no ray hits
 * the limit it retries on the opposite side. It then trims or rejects gaps, drops crossing rays
 * and checks for self-intersections. Finally it triangulates the band between base and foot,
 * groups the faces and writes XData. The four parallel lists share one index per station, so every
 * trim or filter must cut all of them in step.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using Acad = Autodesk.AutoCAD.Interop.Common;
using Editor = Autodesk.AutoCAD.EditorInput.Editor;

#pragma warning disable 0618

namespace ZenriTra.Class.Spianamenti
{
    /// <summary>
    /// All helpers are static and the only instance method is the entry point, so data moves
    /// between steps only through parameters and out/ref lists, never through fields.
    /// </summary>
    public class CreaScarpata3DConLimite
    {
        // Come CreaScarpata3D, ma il limite non e' una distanza orizzontale di offset:
        // e' una polilinea qualunque (eventualmente chiusa). Da ogni stazione della base
        // il raggio sul lato scelto intercetta il segmento di limite piu' vicino, quindi
        // la larghezza della scarpata e la quota del piede diventano variabili.

        private const double SCARP_TOL = 1.0e-6;
        private const double SCARP_FRECCIA = 0.01;      // freccia massima di tassellatura delle curve
        /// <summary>
        /// Caps the pieces per vertex segment in TassellaCurva, so a strongly bulged arc segment
        /// yields at most 64 points.
        /// </summary>
        private const int SCARP_MAX_SUBDIV = 64;
        private const bool SCARP_DEBUG = true;

        // Stazione lungo la base: Seg = indice del segmento Seg->Seg+1, S = parametro in [0,1]
        private struct AnpStazioneScarpata
        {
            /// <summary>
            /// Seg indexes base vertex Seg, and Seg+1 taken modulo the vertex count, so on a closed
            /// base the last segment wraps back to vertex 0.
            /// </summary>
            public int Seg;
            /// <summary>
            /// Vertex stations are created with the literals 0.0 and 1.0, and later code tests S
            /// against them with exact equality to tell vertices from intermediate stations; any
            /// new station type must keep that distinction.
            /// </summary>
            public double S;
            public AnpStazioneScarpata(int nSeg, double dS) { Seg = nSeg; S = dS; }
        }

        // ============================================
        // MODO LIMITE: scarpata libera con limite
        // ============================================
        // Con bUsaQuotaLimite e limite 3D la quota del piede e' quella del
        // punto del limite intercettato; per limiti 2D resta la quota
        // calcolata dall'angolo.
        internal bool CreaScarpata3DConLimit(ObjectId cScarpataId, ObjectId cGroupId,
                                             string csName, ObjectId cPolyId, ObjectId cLimitId,
                                             double dAngle, bool bIsSideSin, bool bIsBaseSup,
                                             double dPassoMax = 0.0, bool bUsaQuotaLimite = false)
        {
            // The editor of the active document receives every diagnostic and warning written
            // below.
            Document cDoc = Program.AnpDocument.ActiveDocument;
            Editor cEd = cDoc.Editor;
            // Used only to spot a closed base whose point list repeats its first vertex at the
            // end.
            Tolerance cTol = new Tolerance(SCARP_TOL, SCARP_TOL);

            // The whole run, including entity, group and XData creation, happens under this
            // document lock, and every early return releases it through the using block.
            using (DocumentLock cLock = cDoc.LockDocument())
            {
                // A limit equal to the base would make every ray start on the limit itself.
                if (cPolyId.IsNull || cLimitId.IsNull || cPolyId == cLimitId)
                {
                    cEd.WriteMessage("\nScarpata: polilinea base e polilinea limite devono essere valide e distinte.");
                    return false;
                }

                // When the foot height comes from a 3D limit the angle is not needed and is left
                // unchecked here; if the limit turns out to be 2D it is validated at the fallback
                // below.
                double dAngRad = AnpConvertAngle.GetRadianti(dAngle);
                if (!bUsaQuotaLimite)
                {
                    if (dAngRad <= 0.0 || dAngRad >= Math.PI / 2.0)
                    {
                        cEd.WriteMessage("\nScarpata: angolo non valido (deve essere compreso tra 0 e 90° sull'orizzontale).");
                        return false;
                    }
                }
                // With an angle strictly between 0 and 90 degrees the tangent is positive and
                // finite; it is computed even when unused so it can be passed to CalcolaPiede.
                double dTan = Math.Tan(dAngRad);

                // --------------------------------------------
                // Lettura polilinea base
                // --------------------------------------------
                DBObject cEnt;
                // Any Curve is accepted for the base; its points come from AnpPolylineMng.
                if (!AnpPromptMng.GetEntityById(cPolyId, out cEnt) || !(cEnt is Autodesk.AutoCAD.DatabaseServices.Curve))
                {
                    cEd.WriteMessage("\nScarpata: polilinea base non trovata.");
                    return false;
                }
                Curve cCurva = (Curve)cEnt;
                // Closed changes everything downstream: the segment count, the vertex bisector at
                // vertex 0, trimming and the choice between outer contour and hole.
                bool bBaseChiusa = cCurva.Closed;
                // The base layer is reused for the foot polyline drawn later.
                string csLayer = ((Entity)cEnt).Layer;
                List<Point3d> cBase = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);

                // Drops a repeated closing vertex, otherwise the wrap-around segment would have
                // zero plan length and be rejected as degenerate below.
                if (cBase != null && bBaseChiusa && cBase.Count > 2 && cBase[0].IsEqualTo(cBase[cBase.Count - 1], cTol))
                    cBase.RemoveAt(cBase.Count - 1);
                if (cBase == null || cBase.Count < 2)
                {
                    cEd.WriteMessage("\nScarpata: la polilinea base deve avere almeno 2 vertici.");
                    return false;
                }

                // --------------------------------------------
                // Lettura polilinea limite (LWPOLYLINE, POLYLINE 2D/3D o LINEA)
                // --------------------------------------------
                List<Point3d> cLimite;
                bool bLimiteChiusa, bLimiteIn3D;
                string csErrLimite;
                // The limit comes back tessellated, so arcs and splines are handled as straight
                // pieces by the ray intersection.
                if (!LeggiPolilineaLimite(cDoc.Database, cLimitId, out cLimite,
                                          out bLimiteChiusa, out bLimiteIn3D, out csErrLimite))
                {
                    cEd.WriteMessage("\nScarpata: " + csErrLimite);
                    return false;
                }
                // Quota presa dal limite solo se ha quota: per i 2D resta
                // il calcolo dall'angolo.
                if (bUsaQuotaLimite && !bLimiteIn3D)
                {
                    // Falls back to the angle rule, clears the flag so that the XData records the
                    // mode actually used, and now the angle must be valid.
                    cEd.WriteMessage("\nScarpata: limite 2D, la quota del piede viene calcolata dall'angolo.");
                    bUsaQuotaLimite = false;
                    if (dAngRad <= 0.0 || dAngRad >= Math.PI / 2.0)
                    {
                        cEd.WriteMessage("\nScarpata: angolo non valido (deve essere compreso tra 0 e 90° sull'orizzontale).");
                        return false;
                    }
                }

                // --------------------------------------------
                // Direzione e lunghezza in pianta dei segmenti della base
                // --------------------------------------------
                int nNodi = cBase.Count;
                // Example: 4 vertices give 4 segments on a closed base (the last one back to
                // vertex 0) and 3 on an open one.
                int nSegm = bBaseChiusa ? nNodi : nNodi - 1;
                Vector2d[] cDir = new Vector2d[nSegm];
                double[] dLen = new double[nSegm];
                for (int i = 0; i < nSegm; i++)
                {
                    Point3d p0 = cBase[i];
                    Point3d p1 = cBase[(i + 1) % nNodi];
                    Vector2d cE = new Vector2d(p1.X - p0.X, p1.Y - p0.Y);
                    // Only the plan length counts, so a purely vertical segment (same XY,
                    // different Z) is degenerate and stops the command.
                    dLen[i] = cE.Length;
                    if (dLen[i] < SCARP_TOL)
                    {
                        cEd.WriteMessage("\nScarpata: segmento " + i + " della base degenere (vertici coincidenti in pianta).");
                        return false;
                    }
                    // Unit direction; CalcolaPiede builds the side normals from it and relies on
                    // its unit length for projections.
                    cDir[i] = cE.GetNormal();
                }

                // Lato della scarpata e verso della quota del piede
                double dLato = bIsSideSin ? -1.0 : 1.0;
                // With the base on top, the foot is computed downward (-1); otherwise upward.
                double dSegnoZ = bIsBaseSup ? -1.0 : 1.0;

                // --------------------------------------------
                // Stazioni libere e calcolo del piede
                // --------------------------------------------
                List<Point3d> cBaseDens, cPiede;
                List<bool> cHit;
                List<AnpStazioneScarpata> cStazUsate;
                // The count includes only hits at a distance above tolerance; cHit can still be
                // true for stations touching the limit at zero distance.
                int nIntercetti = CalcolaPiede(cBase, bBaseChiusa, cDir, dLen,
                                               cLimite, bLimiteChiusa, dLato, dPassoMax,
                                               bUsaQuotaLimite, dSegnoZ, dTan,
                                               out cBaseDens, out cPiede, out cHit, out cStazUsate);

                // Se dal lato indicato il limite non viene mai raggiunto si
                // prova il lato opposto.
                if (nIntercetti == 0)
                {
                    // The out lists from the first attempt are overwritten by this second call.
                    if (CalcolaPiede(cBase, bBaseChiusa, cDir, dLen,
                                      cLimite, bLimiteChiusa, -dLato, dPassoMax,
                                      bUsaQuotaLimite, dSegnoZ, dTan,
                                      out cBaseDens, out cPiede, out cHit, out cStazUsate) > 0)
                    {
                        // The flag is flipped so the XData written at the end records the side
                        // really used.
                        bIsSideSin = !bIsSideSin;
                        cEd.WriteMessage("\nScarpata: limite trovato sul lato opposto a quello indicato, lato invertito automaticamente" +
                                          " (ora " + (bIsSideSin ? "SINISTRO" : "DESTRO") + ").");
                    }
                    else
                    {
                        cEd.WriteMessage("\nScarpata: il limite non viene intercettato su nessuno dei due lati.");
                        // Printing both plan extents lets the user see whether base and limit even
                        // overlap in XY.
                        cEd.WriteMessage("\n  Base:   " + cBase.Count + " vertici, " + EstensioneXY(cBase));
                        cEd.WriteMessage("\n  Limite: " + cLimite.Count + " vertici, " + EstensioneXY(cLimite));
                        cEd.WriteMessage("\n  Se le estensioni non si sovrappongono o sono molto distanti, base e limite sono in sistemi di coordinate diversi (UCS/OCS).");
                        cEd.WriteMessage("\n  Altrimenti il limite non sta 'di fronte' alla base: le perpendicolari alla base non lo raggiungono.");
                        return false;
                    }
                }

                // --------------------------------------------
                // Le stazioni intercettate devono formare un solo tratto
                // contiguo: un buco intermedio blocca la scarpata con
                // diagnosi, le stazioni mancanti alle estremita' vengono
                // rifilate.
                // --------------------------------------------
                int nPrimo = cHit.IndexOf(true);
                int nUltimo = cHit.LastIndexOf(true);
                if (nPrimo < 0)
                {
                    cEd.WriteMessage("\nScarpata: il limite non viene mai intercettato. Verificare il lato (sinistro/destro).");
                    return false;
                }
                // Between the first and last hit, every station must also be a hit; a single miss
                // stops the command with its location.
                for (int k = nPrimo; k <= nUltimo; k++)
                {
                    if (cHit[k]) continue;
                    AnpStazioneScarpata st = cStazUsate[k];
                    string csDove;
                    // Messages count vertices from 1: S = 0 names vertex Seg+1 and S = 1 names the
                    // end vertex Seg+2. Example: station (2, 0.5) reports "segmento 3 ... al 50%".
                    if (st.S == 0.0) csDove = "vertice " + (st.Seg + 1) + " della base";
                    else if (st.S == 1.0) csDove = "vertice " + (st.Seg + 2) + " della base";
                    else csDove = "segmento " + (st.Seg + 1) + " della base (al " + (st.S * 100.0).ToString("0") + "% della lunghezza)";
                    cEd.WriteMessage("\nScarpata: il limite non copre la base in un tratto intermedio: " +
                                      csDove + ", punto " + cBaseDens[k].X.ToString("0.###") + ", " +
                                      cBaseDens[k].Y.ToString("0.###") + ".");
                    Point2d cPt;
                    // If the two curves cross, that crossing is the likely cause and is reported
                    // instead of the generic explanation.
                    if (PrimaIntersezionePolilinee(cBase, bBaseChiusa, cLimite, bLimiteChiusa, out cPt))
                        cEd.WriteMessage("\n  Il limite tocca o interseca la base in " +
                                          cPt.X.ToString("0.###") + ", " + cPt.Y.ToString("0.###") +
                                          ": deve stare interamente da un lato.");
                    else
                        cEd.WriteMessage("\n  Da quel punto la perpendicolare alla base (bisettrice sui vertici) " +
                                          "e le normali dei segmenti adiacenti non incontrano il limite.");
                    return false;
                }
                // Misses only at the start or end of the station list mean the limit is shorter
                // than the base.
                bool bTagliato = nPrimo > 0 || nUltimo < cHit.Count - 1;
                // A closed base has no ends to trim, so any miss there means the limit does not
                // surround it.
                if (bTagliato && bBaseChiusa)
                {
                    cEd.WriteMessage("\nScarpata: con base chiusa il limite deve circondarla completamente.");
                    return false;
                }
                if (bTagliato)
                {
                    cEd.WriteMessage("\nScarpata: il limite è più corto della base, la scarpata è stata rifilata alle estremità.");
                    // The three lists are cut with the same range to keep their indexes aligned;
                    // cHit is no longer read after this point.
                    cBaseDens = cBaseDens.GetRange(nPrimo, nUltimo - nPrimo + 1);
                    cPiede = cPiede.GetRange(nPrimo, nUltimo - nPrimo + 1);
                    cStazUsate = cStazUsate.GetRange(nPrimo, nUltimo - nPrimo + 1);
                }
                if (cBaseDens.Count < 2)
                {
                    cEd.WriteMessage("\nScarpata: tratto utile troppo corto.");
                    return false;
                }

                string csErrRai;
                int nRaiScartati;
                // Works on the lists in place; crossing rays at intermediate stations are removed,
                // while crossing vertex rays stop the command.
                if (!FiltraRaggiIncrociati(ref cBaseDens, ref cPiede, ref cStazUsate, out nRaiScartati, out csErrRai))
                {
                    cEd.WriteMessage("\nScarpata: " + csErrRai);
                    return false;
                }
                if (nRaiScartati > 0)
                    Traccia(cEd, nRaiScartati + " stazioni intermedie scartate perché il loro raggio incrociava quello di un'altra stazione");

                // Base aperta: il contorno base + piede a ritroso non deve
                // autointersecarsi.
                if (!bBaseChiusa)
                {
                    // Base forward and foot backward form one ring whose first and last rays are
                    // edges, which is the outline the triangulation uses for an open base.
                    List<Point3d> cContornoCK = new List<Point3d>(cBaseDens);
                    for (int i = cPiede.Count - 1; i >= 0; i--) cContornoCK.Add(cPiede[i]);
                    if (PolilineaAutoIntersecata(cContornoCK, true))
                    {
                        cEd.WriteMessage("\nScarpata: il contorno della scarpata (base + piede) si autointerseca: la triangolazione non è possibile.");
                        return false;
                    }
                }

                // Il piede autointersecato non blocca la triangolazione: solo avviso
                if (PolilineaAutoIntersecata(cPiede, bBaseChiusa))
                    cEd.WriteMessage("\nScarpata: ATTENZIONE, il piede si autointerseca (base concava o limite molto irregolare).");

                // --------------------------------------------
                // Diagnostica: larghezza in pianta tra base e piede
                // --------------------------------------------
                double dLarMin = double.MaxValue, dLarMax = 0.0;
                // Counts stations where the foot lies on the base, either from a miss on the old
                // list or from a zero-distance hit.
                int nNulle = 0;
                for (int i = 0; i < cBaseDens.Count; i++)
                {
                    // Plan distance only: the height difference between base and foot is not part
                    // of the width.
                    double d = Math.Sqrt(Math.Pow(cPiede[i].X - cBaseDens[i].X, 2) + Math.Pow(cPiede[i].Y - cBaseDens[i].Y, 2));
                    dLarMin = Math.Min(dLarMin, d);
                    dLarMax = Math.Max(dLarMax, d);
                    if (d < SCARP_TOL) nNulle++;
                }
                // Traccia writes these statistics on every run.
                Traccia(cEd, "stazioni " + cBaseDens.Count + ", larghezza min " + dLarMin.ToString("0.###") +
                              " max " + dLarMax.ToString("0.###") + ", a larghezza nulla " + nNulle);
                if (nNulle > 0)
                    cEd.WriteMessage("\nScarpata: ATTENZIONE, " + nNulle + " punti a larghezza nulla (limite a contatto con la base): in quei punti la scarpata si chiude a punta.");

                // --------------------------------------------
                // Layer derivato, geometria, triangolazione, gruppo, XData
                // --------------------------------------------
                string csLayerName = AnpCommon.LayerScarpate + "_" + csName.ToUpper();
                // ValidateSymbolName throws for an invalid name, which is reported before any
                // entity is created.
                try { SymbolUtilityServices.ValidateSymbolName(csLayerName, false); }
                catch (Autodesk.AutoCAD.Runtime.Exception) { cEd.WriteMessage("\nScarpata: nome layer non valido: " + csLayerName); return false; }

                DBObject cEntGrp;
                // When the group already exists its members are cleared first, so a rerun replaces
                // the old faces instead of adding to them.
                if (AnpPromptMng.GetEntityById(cGroupId, out cEntGrp))
                    AnpGroupMng.ClearGroup((Group)cEntGrp, false);

                // The foot is drawn as a 3D polyline carrying the computed heights, closed exactly
                // when the base is closed.
                Acad::Acad3DPolyline cPoly3dScarpata = AnpPromptMng.DrawPolyline3D(cPiede, "", false);
                cPoly3dScarpata.Layer = csLayer;
                cPoly3dScarpata.Closed = bBaseChiusa;

                // Vincoli: raggi base-piede e segmenti di base e piede
                List<AnpLine> cVincoliScarp = CostruisciVincoli(cBaseDens, cPiede, bBaseChiusa);
                // Constraints include the base-foot rays, so the triangles follow the station
                // pairing instead of connecting arbitrary base and foot points.
                Traccia(cEd, "vincoli: " + cVincoliScarp.Count);

                // Contorno esterno: base aperta = base + piede a ritroso;
                // base chiusa = il contorno di area maggiore.
                List<Point3d> cContornoTri;
                // Stays empty for an open base; a closed base puts its inner ring here.
                List<List<Point3d>> cBuchiTri = new List<List<Point3d>>();
                if (!bBaseChiusa)
                {
                    // The first point is appended again so the contour is explicitly closed.
                    cContornoTri = new List<Point3d>(cBaseDens);
                    for (int i = cPiede.Count - 1; i >= 0; i--) cContornoTri.Add(cPiede[i]);
                    cContornoTri.Add(cContornoTri[0]);
                }
                else
                {
                    // With a closed base the two rings are nested, so the one with the larger
                    // absolute plan area is the outer contour and the inner ring is its hole.
                    bool bPiedeMaggiore = Math.Abs(AreaXY(cPiede)) > Math.Abs(AreaXY(cBaseDens));
                    // Example: a 10 by 10 base (area 100) inside a 14 by 14 foot (area 196) makes
                    // the foot the outer contour and the base the hole; with a foot inside the
                    // base the roles swap.
                    cContornoTri = new List<Point3d>(bPiedeMaggiore ? cPiede : cBaseDens);
                    List<Point3d> cContornoInterno = new List<Point3d>(bPiedeMaggiore ? cBaseDens : cPiede);
                    // Both rings get an explicit closing point, added only after AreaXY has run on
                    // the unclosed lists.
                    cContornoTri.Add(cContornoTri[0]);
                    cContornoInterno.Add(cContornoInterno[0]);
                    cBuchiTri.Add(cContornoInterno);
                }

                // The list starts with the foot polyline and is passed by ref to TriangulateF,
                // which adds to it the faces it returns; this is why a count of 1 later means no
                // faces came back.
                List<Acad::AcadEntity> cEnts = new List<Acad::AcadEntity>();
                cEnts.Add(cPoly3dScarpata as Acad::AcadEntity);
                AnpCommon.Status cStatus = new AnpTerrainMng().TriangulateF(
                                                      csLayerName, 1,
                                                      new List<Point3d>(),
                                                      cVincoliScarp,
                                                      cContornoTri,
                                                      false, cBuchiTri,
                                                      5000.0,
                                                      true, ref cEnts,
                                                      true, false, true);
                Traccia(cEd, "triangolazione: esito " + cStatus + ", " + cEnts.Count + " entità in lista");
                // On failure the foot polyline just drawn is erased before returning.
                if (cStatus != AnpCommon.Status.Ok)
                {
                    cEd.WriteMessage("\nScarpata: la triangolazione non è riuscita.");
                    cPoly3dScarpata.Delete();
                    return false;
                }
                // This case only warns: the group is still created from whatever the list holds.
                if (cEnts.Count <= 1)
                    cEd.WriteMessage("\nScarpata: triangolazione riuscita ma le facce non sono state restituite (verificare m_bGetEntitiesTriangle di AnpTerrainMng).");

                // The group takes the name of the slope and all entities in the list, foot
                // polyline included.
                Acad::AcadGroup cGroupScarpate = AnpGroupMng.CreateGroup(csName, cEnts);
                // The COM object id is an integer pointer, wrapped here to get a managed ObjectId
                // and its handle.
                ObjectId cIdGroupScarpate = new ObjectId(new IntPtr(cGroupScarpate.ObjectID));

                // --------------------------------------------
                // XData del record scarpata
                // --------------------------------------------
                AnpDatabase cDb = Program.AnpDocument.Database;
                // Each value is stored as a string under a named key on the slope record; object
                // references are saved as the decimal value of their handle, not as ObjectIds.
                cDb.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_NAME", csName);
                cDb.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_MODE", "LIMITE");
                cDb.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_POLYID", cPolyId.Handle.Value.ToString());
                cDb.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_LIMITID", cLimitId.Handle.Value.ToString());
                cDb.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_GPID", cIdGroupScarpate.Handle.Value.ToString());
                cDb.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_ANGLE", dAngle.ToString());
                cDb.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_PASSO", dPassoMax.ToString());
                // Records the flag after the 2D fallback, so a 2D limit always stores 0.
                cDb.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_QUOTALIM", bUsaQuotaLimite ? "1" : "0");
                cDb.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_ISSUP", bIsBaseSup ? "1" : "0");
                // Records the side after the possible automatic inversion.
                cDb.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_ISSIN", bIsSideSin ? "1" : "0");
            }
            // Reached only when every step above succeeded.
            return true;
        }

        // --------------------------------------------
        // Calcolo del piede: per ogni stazione della base il raggio sul lato
        // scelto (bisettrice ai vertici) intercetta il limite; cHit marca le
        // stazioni intercettate. Restituisce il numero di stazioni con
        // intercetto a distanza non nulla.
        // --------------------------------------------
        private static int CalcolaPiede(List<Point3d> cBase, bool bBaseChiusa, Vector2d[] cDir, double[] dLen,
                                           List<Point3d> cLimite, bool bLimiteChiusa,
                                           double dLato, double dPassoMax, bool bUsaQuotaLimite,
                                           double dSegnoZ, double dTan,
                                           out List<Point3d> cBaseDens, out List<Point3d> cPiede, out List<bool> cHit,
                                           out List<AnpStazioneScarpata> cStazUsate)
        {
            // nNodi is needed for the modulo wrap to vertex 0 on a closed base; nSegm equals the
            // segment count computed by the caller.
            int nNodi = cBase.Count, nSegm = cDir.Length;

            // Normale sul lato scelto di ogni segmento
            Vector2d[] cOpp = new Vector2d[nSegm];
            // The left-hand perpendicular of each unit direction, times dLato, so -1 turns it to
            // the other side; each normal stays unit length.
            for (int i = 0; i < nSegm; i++)
                cOpp[i] = new Vector2d(-cDir[i].Y, cDir[i].X) * dLato;

            // --------------------------------------------
            // Stazioni: i vertici, il passo massimo su ogni segmento (se
            // richiesto) e le proiezioni dei vertici del limite che stanno
            // sul lato della scarpata e cadono all'interno del segmento
            // --------------------------------------------
            List<AnpStazioneScarpata> cStaz = new List<AnpStazioneScarpata>();
            // Every segment contributes its start vertex as a station at S = 0.
            for (int i = 0; i < nSegm; i++)
            {
                cStaz.Add(new AnpStazioneScarpata(i, 0.0));
                if (dPassoMax > SCARP_TOL)
                {
                    // Example: a 10 m segment with a 3 m step gives ceil(3.33) = 4 pieces, so
                    // stations at S = 0.25, 0.5 and 0.75.
                    int nSottodiv = (int)Math.Ceiling(dLen[i] / dPassoMax);
                    for (int k = 1; k < nSottodiv; k++)
                        cStaz.Add(new AnpStazioneScarpata(i, (double)k / nSottodiv));
                }

                // Projecting the limit vertices onto the segment adds stations opposite the
                // corners of the limit, so the foot can follow them.
                Point3d p0 = cBase[i];
                foreach (Point3d cVlim in cLimite)
                {
                    Vector2d cV = new Vector2d(cVlim.X - p0.X, cVlim.Y - p0.Y);
                    double dProj = cV.DotProduct(cDir[i]);
                    double dS = dProj / dLen[i];
                    // Projections at or very near the segment ends are skipped because the vertex
                    // stations already cover those points.
                    if (dS <= SCARP_TOL || dS >= 0.999999) continue;
                    // Perpendicular component of the limit vertex; a station is added only when
                    // this lies on the slope side.
                    Vector2d cOrt = cV - cDir[i] * dProj;
                    if (cOrt.DotProduct(cOpp[i]) > SCARP_TOL)
                        cStaz.Add(new AnpStazioneScarpata(i, dS));
                }
            }
            // An open base needs its last vertex as an end station; on a closed base that vertex
            // is already S = 0 of segment 0.
            if (!bBaseChiusa)
                cStaz.Add(new AnpStazioneScarpata(nSegm - 1, 1.0));

            // Sorts by segment, then by position along it, so the stations run in base order.
            cStaz.Sort(delegate (AnpStazioneScarpata x, AnpStazioneScarpata y)
            { return x.Seg != y.Seg ? x.Seg.CompareTo(y.Seg) : x.S.CompareTo(y.S); });

            // Stazioni coincidenti sullo stesso segmento (entro SCARP_TOL) unite
            List<AnpStazioneScarpata> cStazUnite = new List<AnpStazioneScarpata>();
            // Stations closer than tolerance in plan are merged, keeping the earlier one. Example:
            // on a 10 m segment S = 0.5 and 0.50000005 are 5e-7 apart and merge. Because sorting
            // puts S = 0 first, a vertex station always survives a nearby projection.
            foreach (AnpStazioneScarpata st in cStaz)
            {
                if (cStazUnite.Count > 0)
                {
                    AnpStazioneScarpata cPrec = cStazUnite[cStazUnite.Count - 1];
                    if (cPrec.Seg == st.Seg && (st.S - cPrec.S) * dLen[st.Seg] < SCARP_TOL)
                        continue;
                }
                cStazUnite.Add(st);
            }
            // The same list object is handed out, so the caller sees exactly the stations used
            // below, index by index.
            cStazUsate = cStazUnite;

            cBaseDens = new List<Point3d>();
            cPiede = new List<Point3d>();
            cHit = new List<bool>();
            int nIntercetti = 0;

            foreach (AnpStazioneScarpata st in cStazUnite)
            {
                Point3d p0 = cBase[st.Seg];
                Point3d p1 = cBase[(st.Seg + 1) % nNodi];
                // Linear interpolation along the segment in 3D, so the station also carries the
                // base height.
                Point3d cPt = p0 + (p1 - p0) * st.S;

                // Raggio lungo la normale del segmento; nei vertici la
                // bisettrice delle normali dei due segmenti adiacenti
                Vector2d cNorm = cOpp[st.Seg];
                Vector2d cNormAlt = cNorm; // normale del segmento precedente
                Vector2d cRaggio = cNorm;
                bool bAlt = false;
                // Vertex stations use the bisector of the two adjacent normals, except the first
                // vertex of an open base, which has no previous segment.
                if (st.S == 0.0 && (bBaseChiusa || st.Seg > 0))
                {
                    // The modulo makes segment 0 of a closed base use the last segment as its
                    // previous one.
                    cNormAlt = cOpp[(st.Seg - 1 + nSegm) % nSegm];
                    Vector2d cSomma = cNormAlt + cNorm;
                    // When the two normals almost cancel (the base doubles back on itself) the
                    // segment normal is kept alone and bAlt stays false.
                    if (cSomma.Length > SCARP_TOL)
                    {
                        cRaggio = cSomma.GetNormal();
                        bAlt = true;
                    }
                }

                Point2d cStazPunto = new Point2d(cPt.X, cPt.Y);
                // Returns the distance along the ray, the limit segment hit and the parameter on
                // that segment.
                bool bOk = IntersecaRaggioLimite(cStazPunto, cRaggio, cLimite, bLimiteChiusa,
                                                  out double dInt, out int nSegInt, out double dSInt);

                // Bisettrice senza intercetto: si provano le normali dei due
                // segmenti adiacenti e si tiene l'intercetto piu' vicino
                if (!bOk && bAlt)
                {
                    bool bOkPrec = IntersecaRaggioLimite(cStazPunto, cNormAlt, cLimite, bLimiteChiusa,
                                                          out double dIntA, out int nSegIntA, out double dSIntA);
                    bool bOkSeg = IntersecaRaggioLimite(cStazPunto, cNorm, cLimite, bLimiteChiusa,
                                                         out double dIntS, out int nSegIntS, out double dSIntS);
                    // The previous segment's normal wins when it hits and is no farther than the
                    // current one; otherwise the current normal is used if it hits.
                    if (bOkPrec && (!bOkSeg || dIntA <= dIntS))
                    {
                        bOk = true;
                        cRaggio = cNormAlt;
                        // cNorm is aligned with the chosen ray so the projection factor used for
                        // the height below is 1.
                        cNorm = cNormAlt;
                        dInt = dIntA;
                        nSegInt = nSegIntA;
                        dSInt = dSIntA;
                    }
                    else if (bOkSeg)
                    {
                        bOk = true;
                        cRaggio = cNorm;
                        dInt = dIntS;
                        nSegInt = nSegIntS;
                        dSInt = dSIntS;
                    }
                }

                // Every station adds one entry to each list, hit or not, which keeps the indexes
                // aligned for the caller.
                cHit.Add(bOk);
                cBaseDens.Add(cPt);
                if (!bOk)
                {
                    // A miss puts the base point itself as the foot, giving zero width there.
                    cPiede.Add(cPt);
                    continue;
                }

                // Zero-distance hits stay marked in cHit but do not count as intercepts.
                if (dInt > SCARP_TOL)
                    nIntercetti++;

                double dQuota;
                if (bUsaQuotaLimite)
                {
                    // Quota del punto del limite intercettato (interpolata sul suo segmento)
                    Point3d l0 = cLimite[nSegInt];
                    // The modulo covers the closing segment of a closed limit.
                    Point3d l1 = cLimite[(nSegInt + 1) % cLimite.Count];
                    // Example: limit points at Z 100 and 104 with s = 0.25 give a foot height of
                    // 101.
                    dQuota = l0.Z + (l1.Z - l0.Z) * dSInt;
                }
                else
                {
                    // Distanza orizzontale misurata lungo la normale del segmento
                    double dDistOriz = dInt * cRaggio.DotProduct(cNorm);
                    dQuota = cPt.Z + dSegnoZ * dDistOriz * dTan;
                }
                // The foot is placed along the actual ray direction, which may be the bisector and
                // not the normal.
                cPiede.Add(new Point3d(cPt.X + cRaggio.X * dInt, cPt.Y + cRaggio.Y * dInt, dQuota));
            }
            return nIntercetti;
        }

        // --------------------------------------------
        // Estensione XY del contenuto di una polilinea, per la diagnosi:
        // se base e limite non si intersecano e i rispettivi range non si
        // sovrappongono, uno dei due sta in un sistema di coordinate diverso
        // (UCS/OCS) e nessun valore di 'lato' puo' funzionare.
        // --------------------------------------------
        private static string EstensioneXY(List<Point3d> p)
        {
            // Both callers pass lists already checked to hold at least 2 points.
            double dMinX = double.MaxValue, dMinY = double.MaxValue, dMaxX = double.MinValue, dMaxY = double.MinValue;
            foreach (Point3d cPt in p)
            {
                dMinX = Math.Min(dMinX, cPt.X); dMaxX = Math.Max(dMaxX, cPt.X);
                dMinY = Math.Min(dMinY, cPt.Y); dMaxY = Math.Max(dMaxY, cPt.Y);
            }
            // Three decimals match the precision of the other diagnostics.
            return "X[" + dMinX.ToString("0.###") + " .. " + dMaxX.ToString("0.###") + "]  Y[" + dMinY.ToString("0.###") + " .. " + dMaxY.ToString("0.###") + "]";
        }

        // --------------------------------------------
        // Lettura della polilinea limite (LWPOLYLINE, POLYLINE 2D/3D o LINEA),
        // tassellata. b3D vale per POLYLINE 3D e LINEA.
        // --------------------------------------------
        private static bool LeggiPolilineaLimite(Autodesk.AutoCAD.DatabaseServices.Database cDb, ObjectId cId,
                                                   out List<Point3d> cPts, out bool bChiusa, out bool b3D, out string csErr)
        {
            // The outs are set first so every failure path returns defined values.
            cPts = new List<Point3d>();
            bChiusa = false;
            b3D = false;
            csErr = null;

            // Opened for read only; the commit simply ends the transaction.
            using (Transaction cTx = cDb.TransactionManager.StartOpenCloseTransaction())
            {
                Curve cCrv = cTx.GetObject(cId, OpenMode.ForRead) as Curve;
                // Any other curve type, such as an arc or a spline entity, is rejected with a
                // message.
                if (cCrv == null || !(cCrv is Polyline || cCrv is Polyline2d || cCrv is Polyline3d || cCrv is Line))
                {
                    csErr = "il limite deve essere una LWPOLYLINE, POLYLINE 2D/3D o LINEA.";
                    return false;
                }

                // Le polilinee 2D devono giacere su un piano parallelo a XY
                Polyline cPl = cCrv as Polyline;
                Polyline2d cP2 = cCrv as Polyline2d;
                // Because && binds tighter than ||, each polyline type is checked against its own
                // normal only.
                if (cPl != null && !cPl.Normal.IsParallelTo(Vector3d.ZAxis) ||
                     cP2 != null && !cP2.Normal.IsParallelTo(Vector3d.ZAxis))
                {
                    csErr = "la polilinea limite 2D non giace su un piano parallelo a XY.";
                    return false;
                }

                // Only these types carry a per-point Z; lightweight and 2D polylines get the
                // angle-based height.
                b3D = cCrv is Polyline3d || cCrv is Line;
                bChiusa = cCrv.Closed;
                // The limit is turned into straight pieces here, so the later intersections are
                // purely segment based.
                cPts = TassellaCurva(cCrv, SCARP_FRECCIA);
                cTx.Commit();
            }

            // Uses the default tolerance, so only a repeated closing point that exactly matches is
            // dropped.
            if (bChiusa && cPts.Count > 2 && cPts[0].IsEqualTo(cPts[cPts.Count - 1]))
                cPts.RemoveAt(cPts.Count - 1);
            // Checked after tessellation and removal of the repeated point.
            if (cPts.Count < 2)
            {
                csErr = "la polilinea limite deve avere almeno 2 vertici.";
                return false;
            }
            return true;
        }

        // --------------------------------------------
        // Tassellatura di una curva con freccia massima dFreccia.
        // Per polilinee a vertici il numero di suddivisioni e' valutato
        // su ogni segmento dalla freccia del punto medio; le polilinee
        // con curve di adattamento o spline sono campionate in 256 punti
        // equidistanti.
        // --------------------------------------------
        private static List<Point3d> TassellaCurva(Curve c, double dFreccia)
        {
            List<Point3d> cPts = new List<Point3d>();
            // A line contributes just its two endpoints.
            Line cLn = c as Line;
            if (cLn != null)
            {
                cPts.Add(cLn.StartPoint);
                cPts.Add(cLn.EndPoint);
                return cPts;
            }

            Polyline2d cP2d = c as Polyline2d;
            Polyline3d cP3d = c as Polyline3d;
            // True for lightweight polylines, where both casts give null, and for simple 2D or 3D
            // polylines; fitted or spline types take the sampling path.
            bool bVertici = (cP2d == null || cP2d.PolyType == Poly2dType.SimplePoly) &&
                             (cP3d == null || cP3d.PolyType == Poly3dType.SimplePoly);

            if (!bVertici)
            {
                // Sampling by distance from 0 up to just short of the full length; the end point
                // is added only for an open curve, since on a closed one it equals the start.
                double dLunghezza = c.GetDistanceAtParameter(c.EndParam);
                const int nCampioni = 256;
                for (int i = 0; i < nCampioni; i++)
                    cPts.Add(c.GetPointAtDist(dLunghezza * i / nCampioni));
                if (!c.Closed)
                    cPts.Add(c.EndPoint);
                return cPts;
            }

            double dInizio = c.StartParam;
            // On vertex polylines each segment spans one parameter unit, so rounding the parameter
            // range gives the segment count.
            int nN = (int)Math.Round(c.EndParam - dInizio);
            for (int i = 0; i < nN; i++)
            {
                double dA = dInizio + i;
                // Clamps the last piece so it never goes past EndParam.
                double dB = Math.Min(dInizio + i + 1, c.EndParam);
                Point3d cPA = c.GetPointAtParameter(dA);
                Point3d cPB = c.GetPointAtParameter(dB);
                Point3d cPM = c.GetPointAtParameter((dA + dB) * 0.5);
                // The sagitta is taken as the distance between the curve midpoint and the chord
                // midpoint; a straight segment gives 0 and stays a single piece.
                double dScost = cPM.DistanceTo(cPA + (cPB - cPA) * 0.5);
                int nDiv = 1;
                if (dScost > dFreccia)
                    nDiv = Math.Min(SCARP_MAX_SUBDIV, (int)Math.Ceiling(Math.Sqrt(dScost / dFreccia)));
                // Only the start of each piece is added; the end of a segment comes in as the
                // start of the next one.
                for (int j = 0; j < nDiv; j++)
                    cPts.Add(c.GetPointAtParameter(dA + (dB - dA) * j / nDiv));
            }
            // An open curve needs its final point added explicitly.
            if (!c.Closed)
                cPts.Add(c.GetPointAtParameter(c.EndParam));
            return cPts;
        }

        // --------------------------------------------
        // Intersezione del raggio P + t*u (u unitario, t >= 0) con il segmento di limite
        // piu' vicino lungo la direzione. Restituisce t, indice del segmento del
        // limite e parametro sul segmento; false se il raggio non incontra il limite.
        // --------------------------------------------
        private static bool IntersecaRaggioLimite(Point2d P, Vector2d u, List<Point3d> cLim, bool bChiuso,
                                                    out double tMin, out int segMin, out double sMin)
        {
            // segMin = -1 marks that no segment was hit yet, which gives the return value.
            tMin = double.MaxValue; segMin = -1; sMin = 0.0;
            int nL = cLim.Count;
            // A closed limit adds the segment from the last point back to the first.
            int nSegmL = bChiuso ? nL : nL - 1;
            for (int j = 0; j < nSegmL; j++)
            {
                Point3d A = cLim[j], B = cLim[(j + 1) % nL];
                Vector2d w = new Vector2d(B.X - A.X, B.Y - A.Y);
                double lw = w.Length;
                // Zero-length pieces would make the parameter tolerance below divide by almost
                // zero.
                if (lw < SCARP_TOL) continue;

                double den = Cross2d(u, w);
                // Near-parallel segments are skipped; since u is unit length the threshold scales
                // with the segment length.
                if (Math.Abs(den) < 1e-12 * lw) continue;

                Vector2d v = new Vector2d(A.X - P.X, A.Y - P.Y);
                double t = Cross2d(v, w) / den;     // distanza lungo il raggio
                double s = Cross2d(v, u) / den;     // parametro sul segmento
                // Converts the length tolerance into segment parameter units, so a ray passing
                // within about 1e-6 of an endpoint still counts.
                double dsl = SCARP_TOL / lw;
                // A slightly negative t is accepted and clamped to 0, so a station lying on the
                // limit hits at distance 0; with strict < the first segment wins a tie.
                if (t > -1e-6 && s >= -dsl && s <= 1.0 + dsl && t < tMin)
                {
                    tMin = Math.Max(0.0, t);
                    segMin = j;
                    // s is clamped to [0, 1] because the caller uses it to interpolate the limit
                    // height.
                    sMin = Math.Max(0.0, Math.Min(1.0, s));
                }
            }
            return segMin >= 0;
        }

        // --------------------------------------------
        // Filtro sui raggi incrociati: i raggi dei vertici non devono
        // incrociarsi tra loro (altrimenti errore); le stazioni intermedie
        // il cui raggio incrocia un raggio gia' tenuto vengono scartate.
        // --------------------------------------------
        private static bool FiltraRaggiIncrociati(ref List<Point3d> cBase, ref List<Point3d> cPiede,
                                                  ref List<AnpStazioneScarpata> cStaz, out int nScartate, out string csErr)
        {
            nScartate = 0;
            csErr = null;

            // The lists match index by index, as CalcolaPiede built them and the caller trimmed
            // them.
            int nStaz = cBase.Count;
            // Holds the indexes of the rays kept, compared against each new candidate.
            List<int> cTenute = new List<int>();

            // Prima passata: i raggi dei vertici
            for (int i = 0; i < nStaz; i++)
            {
                // First pass covers only vertex stations: each one is checked against the vertex
                // rays kept before it.
                if (cStaz[i].S != 0.0 && cStaz[i].S != 1.0) continue;
                foreach (int j in cTenute)
                    if (SegmentiSiIntersecano(cBase[i], cPiede[i], cBase[j], cPiede[j]))
                    {
                        // Names the earlier vertex first, with the 1-based numbering from
                        // NumeroVertice.
                        csErr = "i raggi dei vertici " + NumeroVertice(cStaz[j]) + " e " + NumeroVertice(cStaz[i]) +
                                 " della base si incrociano (spigolo concavo troppo stretto per questa larghezza di scarpata).";
                        return false;
                    }
                cTenute.Add(i);
            }
            // Seconda passata: i punti intermedi, scartando quelli il cui raggio
            // incrocia uno gia' tenuto
            for (int i = 0; i < nStaz; i++)
            {
                // Second pass: an intermediate ray is checked against all vertex rays and the
                // intermediate rays kept before it, so vertex rays always have priority.
                if (cStaz[i].S == 0.0 || cStaz[i].S == 1.0) continue;
                bool bScartato = false;
                foreach (int j in cTenute)
                    if (SegmentiSiIntersecano(cBase[i], cPiede[i], cBase[j], cPiede[j]))
                    {
                        bScartato = true;
                        break;
                    }
                if (bScartato)
                    nScartate++;
                else
                    cTenute.Add(i);
            }

            // With nothing discarded the lists are returned untouched.
            if (nScartate == 0) return true;

            // Vertex indexes were added first, so sorting restores base order before rebuilding.
            cTenute.Sort();
            List<Point3d> cBaseTenute = new List<Point3d>();
            List<Point3d> cPiedeTenute = new List<Point3d>();
            List<AnpStazioneScarpata> cStazTenute = new List<AnpStazioneScarpata>();
            foreach (int i in cTenute)
            {
                cBaseTenute.Add(cBase[i]);
                cPiedeTenute.Add(cPiede[i]);
                cStazTenute.Add(cStaz[i]);
            }
            cBase = cBaseTenute;
            cPiede = cPiedeTenute;
            cStaz = cStazTenute;
            // The ref lists are replaced by the filtered copies, still aligned with each other.
            return cBase.Count >= 2;
        }

        // Numero 'di vertice' leggibile di una stazione cardinale (per i messaggi)
        private static int NumeroVertice(AnpStazioneScarpata st)
        {
            // Example: station (3, 0.0) is vertex 4 and station (3, 1.0), the end of an open base,
            // is vertex 5.
            return st.S == 1.0 ? st.Seg + 2 : st.Seg + 1;
        }

        // Vincoli della triangolazione: i raggi base-piede non nulli e i
        // segmenti non degeneri della base e del piede.
        private static List<AnpLine> CostruisciVincoli(List<Point3d> cBase, List<Point3d> cPiede, bool bChiusa)
        {
            // AnpLine endpoints are 3D, so the constraints carry base and foot heights.
            List<AnpLine> cVinc = new List<AnpLine>();
            int nN = cBase.Count;
            int nSegm = bChiusa ? nN : nN - 1;
            for (int i = 0; i < nN; i++)
            {
                // Rays of zero length, where the foot touches the base, are left out.
                if (cBase[i].DistanceTo(cPiede[i]) > 1e-6)
                    cVinc.Add(new AnpLine(cBase[i], cPiede[i]));
            }
            for (int i = 0; i < nSegm; i++)
            {
                // The modulo adds the closing segment from the last station back to the first on a
                // closed base.
                int j = (i + 1) % nN;
                if (cBase[i].DistanceTo(cBase[j]) > 1e-6)
                    cVinc.Add(new AnpLine(cBase[i], cBase[j]));
                if (cPiede[i].DistanceTo(cPiede[j]) > 1e-6)
                    cVinc.Add(new AnpLine(cPiede[i], cPiede[j]));
            }
            return cVinc;
        }

        // Area XY con segno (>0 antiorario)
        private static double AreaXY(List<Point3d> p)
        {
            double dArea = 0.0;
            for (int i = 0; i < p.Count; i++)
            {
                Point3d a = p[i], b = p[(i + 1) % p.Count];
                // Shoelace term; the modulo supplies the closing pair, so the list must not
                // already repeat its first point. Example: the unit square (0,0),(1,0),(1,1),(0,1)
                // sums to 2, giving area +1.
                dArea += a.X * b.Y - b.X * a.Y;
            }
            return dArea * 0.5;
        }

        private static void Traccia(Editor cEd, string csMsg)
        {
            // Writes on every call, with a prefix that tells these traces apart from the user
            // messages.
            cEd.WriteMessage("\n[Scarpata] " + csMsg);
        }

        // Primo punto (in ordine di polilinea A) di intersezione con B: diagnosi
        private static bool PrimaIntersezionePolilinee(List<Point3d> A, bool bAChiusa, List<Point3d> B, bool bBChiusa, out Point2d cPt)
        {
            cPt = Point2d.Origin;
            int nA = A.Count, nB = B.Count;
            // A closed polyline includes its closing segment.
            int nSA = bAChiusa ? nA : nA - 1, nSB = bBChiusa ? nB : nB - 1;
            for (int i = 0; i < nSA; i++)
            {
                Point3d a0 = A[i], a1 = A[(i + 1) % nA];
                Vector2d u = new Vector2d(a1.X - a0.X, a1.Y - a0.Y);
                if (u.Length < SCARP_TOL) continue;
                for (int j = 0; j < nSB; j++)
                {
                    Point3d b0 = B[j], b1 = B[(j + 1) % nB];
                    Vector2d w = new Vector2d(b1.X - b0.X, b1.Y - b0.Y);
                    if (w.Length < SCARP_TOL) continue;
                    double den = Cross2d(u, w);
                    // Unlike the ray intersection, this parallel test uses an absolute threshold.
                    if (Math.Abs(den) < 1e-12) continue;
                    Vector2d v = new Vector2d(b0.X - a0.X, b0.Y - a0.Y);
                    double t = Cross2d(v, w) / den, s = Cross2d(v, u) / den;
                    // Endpoint tolerance in parameter units of each segment, so touching endpoints
                    // count as an intersection here.
                    double dtA = SCARP_TOL / u.Length, dtB = SCARP_TOL / w.Length;
                    if (t >= -dtA && t <= 1 + dtA && s >= -dtB && s <= 1 + dtB)
                    {
                        // The point is computed on A, so it is the first crossing in A's order.
                        cPt = new Point2d(a0.X + u.X * t, a0.Y + u.Y * t);
                        return true;
                    }
                }
            }
            return false;
        }

        // Prodotto vettoriale in pianta della componente Z (2D scalare)
        private static double Cross2d(Vector2d a, Vector2d b)
        {
            // Positive when b turns counterclockwise from a.
            return a.X * b.Y - a.Y * b.X;
        }

        // Vero se due segmenti non adiacenti della polilinea si incrociano in pianta
        private static bool PolilineaAutoIntersecata(List<Point3d> p, bool bChiusa)
        {
            int nN = p.Count;
            int nSeg = bChiusa ? nN : nN - 1;
            for (int i = 0; i < nSeg; i++)
                for (int j = i + 2; j < nSeg; j++)
                {
                    // Adjacent segments share a vertex, so j starts at i+2; on a closed ring the
                    // first and last segments also share vertex 0 and are skipped.
                    if (bChiusa && i == 0 && j == nSeg - 1) continue;
                    // A strict crossing test, so the shared or touching endpoints of a zero-width
                    // station do not count.
                    if (SegmentiSiIntersecano(p[i], p[(i + 1) % nN], p[j], p[(j + 1) % nN]))
                        return true;
                }
            return false;
        }

        // Intersezione propria in pianta XY (incrocio stretto, no estremi sfiorati)
        private static bool SegmentiSiIntersecano(Point3d a, Point3d b, Point3d c, Point3d d)
        {
            // o1 and o2 give the sides of a and b relative to cd, and o3 and o4 the sides of c and
            // d relative to ab.
            double o1 = Orient(c, d, a), o2 = Orient(c, d, b);
            double o3 = Orient(a, b, c), o4 = Orient(a, b, d);
            // Both pairs must lie strictly on opposite sides, beyond tolerance; touching endpoints
            // and collinear overlaps return false.
            return ((o1 > SCARP_TOL && o2 < -SCARP_TOL) || (o1 < -SCARP_TOL && o2 > SCARP_TOL)) &&
                    ((o3 > SCARP_TOL && o4 < -SCARP_TOL) || (o3 < -SCARP_TOL && o4 > SCARP_TOL));
        }

        // Prodotto vettoriale in XY: >0 se c sta a sinistra di a->b
        private static double Orient(Point3d a, Point3d b, Point3d c)
        {
            // Twice the signed area of triangle abc in plan; near zero means the three points are
            // collinear.
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }
    }
}
