using ZenriTra.SurfaceMngr;
using AutoCADapp = Autodesk.AutoCAD.ApplicationServices.Application;
using AutoCAD = Autodesk.AutoCAD.Interop;
using AutoCADcommon = Autodesk.AutoCAD.Interop.Common;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra.Properties;
using System;
using System.Runtime.InteropServices;
using System.CodeDom.Compiler;
using System.Windows.Forms;

namespace ZenriTra
{
   /// <summary>
   /// Classe manager per il profilo
   /// </summary>
   public partial class AnpProfileMng : IDisposable
   {

       /// <summary>
       /// Entry point per la creazione di un profilo
       /// </summary>
       /// <param name="csProfileName"> Nome del profilo</param>
       /// <param name="cModel">modello dati</param>
       /// <param name="dScalaX"> Scala </param>
       /// <param name="dScalaY"> Scala profilo </param>
       /// <param name="nFontSize"> Dimensioni dei testi su plot</param>
       /// <param name="dHeightFinche"> Larghezza della finestra di intestazione sul plot</param>
       ///<param name="bGetAxePoints"> Rapppresentazione degli assi al centro dell'intestazione</param>
       ///<param name="bCreateBox"> Crea il box per l'intestazione</param>
       ///<param name="nIndexPage"> Pagina di stampa</param>
       ///<param name="dHeightBox"> Altezza box frame</param>
       ///<param name="dWidthBox"> Larghezza box frame</param>
       /// <param name="dQuotaRif">Valore della quota di riferimento sullo studio di profilo.</param> 
       /// <param name="bNumPicchetti"> Flag per numerazione picchetti</param>
       /// <param name="bDrawPicchetti"> Flag per plottare picchetti</param>
       /// <param name="bDrawVertexPlan">Disegna i vertici della polilinea da cui si genera il profilo</param>
       /// <param name="bIntCamp"> Interasse campionatura</param>
       /// <param name="dIntCamp"> Valore campionatura</param>
       /// <param name="dProgrRif"> Progressiva di riferimento al picchetto</param>
       /// <param name="dHTestoPicch"> Altezza testo picchetto</param>
       /// <param name="cFinche"> Oggetto</param> 
       /// <param name="bDrawPicchproj"> Disegna i picchetti in proiezione</param>
       /// <param name="bProjOnTerrain"> Proietta i picchetti sul terreno anzichè sul profilo</param>
       /// <param name="bProfileEnel"> Profilo a latino?</param>
       /// <param name="dLenghtTitleFinche">Altezza Titolo finche</param>
       /// <returns>Restituisce 0 se annullato o in caso di eccezione, altrimenti 1</returns>

      
       public int SelectPolylineAndCreateProfile(string csProfileName, AnpModel cModel, AnpModel cModelProj, double dScalaX, double dScalaY, double nFontSize, double dHeightFinche,
                                                       bool bGetAxePoints, bool bCreateBox, int nIndexPage, double dHeightBox, double dWidthBox, double dQuotaRif, bool bNumPicchetti, bool bDrawPicchetti, bool bDrawVertexPlan, bool bIntCamp, double dIntCamp,
                                                       double dProgrRif, double dHTestoPicch, AnpProfileFinche cFinche, bool bDrawPicchproj, bool bProjOnTerrain, bool bProfileEnel, double dLenghtTitleFinche, ref List<string> cTxtExport) {

           try {
                // Acquisisco la polilinea su cui lavorare
                Entity cEntity;
                int rc = AnpPromptMng.SelectEntity(out cEntity, "LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelPolyline, "");
                // SelectEntity returning 1 means nothing valid was picked, so the user is told and
                // asked again until a polyline is chosen or the prompt is cancelled.
                while (rc == 1) {
                    Program.AnpDocument.ActiveEditor.WriteMessage(Properties.AnpCustomResource.msgTrovateZero);
                    rc = AnpPromptMng.SelectEntity(out cEntity, "LWPOLYLINE,POLYLINE",Properties.AnpCustomResource.msgSelPolyline, "");
                  }

                  // A return code of 2 ends the command with 0 before any undo mark or transaction
                  // is started.
                  if (rc == 2) return 0;

                  // Controllo polylinea già utilizzata in precedenza per la creazione di un profilo
                  // corrispettivo blocco esistente nel database
                  List<AnpProfile> cProfiles;
                  // A polyline may feed only one profile. Stored profiles are compared by polyline
                  // ObjectId, and a match stops the command with a warning.
                  if (Program.AnpDocument.Database.LoadProfilesFromDb(out cProfiles)) {
                     foreach (var p in cProfiles) {
                           if (p.PolylineId == cEntity.ObjectId) {
                              AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgPolAltroProf);
                              return 0;
                           }
                     }

                  }

                  // Seleziono il punto del plot secondo sistema cartesiano progetto
                  Point3d pntProfile;
                  rc = AnpPromptMng.SelectPoint(out pntProfile, "\n" + Properties.AnpCustomResource.msgSelPoinPlot);
                  // Any result other than 0 from the point prompt is taken as a cancel and returns
                  // 0.
                  if (rc != 0) return 0;
                  // Z is forced to 0 so the plot origin lies on the XY plane whatever elevation
                  // was picked.
                  pntProfile = new Point3d(pntProfile.X, pntProfile.Y, 0);

                  // Marco l'inizio delle transazione
                  Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
                  AnpTransactionMng.StartTransaction();
                  // The random suffix, from 0 to 9,999,999, lets two profiles share a display name
                  // and still get different block names.
                  int iProfile = (new Random()).Next(10000000);
                  string csBlockName = "ANP_PROFILE_" + csProfileName.ToUpper() + "_" + iProfile.ToString();

                  // Creo la biock table per il profilo
                  ObjectId bkProfileId = ObjectId.Null;
                  long nBlockHandle;
                  // The block must exist before the profile object is filled, because its id
                  // becomes cProfile.ObjectId and later carries the XData.
                  AnpBlockMng.CreateBlockTr(csBlockName, out bkProfileId, out nBlockHandle);
                  
                  // Classe principale del profilo
                  AnpProfile cProfile = new AnpProfile(csProfileName);
                  cProfile.ObjectId = bkProfileId;
                  cProfile.PlotPoint = pntProfile;
                  cProfile.PolylineId = cEntity.ObjectId;
                  cProfile.ScaleX = dScalaX;
                  cProfile.ScaleY = dScalaY;
                  // The vertical draw scale is the ratio of the two scales. For example, X 1000
                  // and Y 100 give ScaleYDraw 0.1.
                  cProfile.ScaleYDraw = (dScalaY / dScalaX);

                  // se trattasi di profilo alla Enel allora la scala y è la scala x voluta
                  if (bProfileEnel) {
                     cProfile.ScaleYDraw = dScalaY;
                     cProfile.ScaleXDraw = dScalaX;
                  }

                  cProfile.FontSize = nFontSize;
                  // Text and header sizes are multiplied by the X scale to get drawing units. For
                  // example, font 2.5 at scale 1000 gives 2500.
                  cProfile.FontSizeDraw = (nFontSize * dScalaX);  // dimensione testo
                  cProfile.HeightFinche = dHeightFinche;
                  cProfile.HeightFincheDraw = (dHeightFinche * dScalaX);  // dimensione verticale dell'intestazione
                  cProfile.QuotaRif = dQuotaRif;
                  cProfile.NumeraPicchetti = bNumPicchetti;    // vaolre booleano che mi conferma il fatto di voler numerare i picchetti o no
                  cProfile.DrawPicchettiPlan = bDrawPicchetti;
                  cProfile.CreateBox = bCreateBox;
                  cProfile.FoglioIndex = nIndexPage;
                  cProfile.FoglioHeight = dHeightBox;
                  cProfile.FoglioWidth = dWidthBox;
                  cProfile.IsIntCampionatura = bIntCamp;
                  cProfile.Campionatura = dIntCamp;
                  cProfile.IsIntCampionaturaPichetti = CampionaPicchetti;
                  cProfile.CampionaturaPicchetti = NumPicchetti;
                  cProfile.ProgrRif = dProgrRif;
                  cProfile.HeightPicchetti = dHTestoPicch;
                  cProfile.DrawPicchettiProj = bDrawPicchproj;           // Attivo-disattivo la visualizzazione dei picchetti in proiezione
                  cProfile.Finche = cFinche;
                  cProfile.ProjOnTerrain = bProjOnTerrain;               // Projetta i picchetti sul terreno (true) da terreno a proffio, o sul profilo (false) da profilo a terreno
                  cProfile.DrawVerticiPlan = bDrawVertexPlan;
                  cProfile.IsProfileEnel = bProfileEnel;
                  cProfile.LenghtTitleFinche = dLenghtTitleFinche;

                  // Oggetti tecnici dell'applicazione collegati al profilo
                  short nColorIndexTmpCASE = cProfile.ColorIndex;
               bool bPointCloudConvertionAsk = false;

               //ritorno modelli
               ObjectId cPolylineIdCASE = ObjectId.Null;
               ObjectId cPolyline2DId = ObjectId.Null;
               ObjectId cAcadGrId = ObjectId.Null;
               ObjectId cPointRefCASE = ObjectId.Null;
               ObjectId cPolylinepprofileId = ObjectId.Null;

                  // Gestione case on Dms
                  short iColorIndexCASE = 1;
                  string csErr = string.Empty;
                  // A DSM model only gets the profile block drawn. No vertex list, axes or
                  // projection polylines are built here, so their ids stay ObjectId.Null when
                  // XData is saved.
                  if (IsDsmProfile(cModel, out csErr)) {

                        // Creo solo il blocco per il profilo
                        string cErr = string.Empty;
                        // When DmsProfileDraw does not return Ok, the method rolls back and
                        // returns 0 straight away, skipping the XData save.
                        if (DmsProfileDraw(cProfile, cEntity, pntProfile, csErr, out cErr) != AnpCommon.Status.Ok) {
                           AnpTransactionMng.RollbackTransaction();
                           Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
                           return 0;
                        }

                  } else {
                        // piu' i piu' gli assi

                        // Trova la polilinea 2D corrispondente alla 3D che rappresenterà il tronco 2D del profilo
                        // Gli assi della rappresentazione grafica del profilo faranno capo a quella e verrà presa come riferimento
                        // per le progressive!
                        // E' quella che nasconderò in prospettiva (i piani prospettici verticali d'altezza saranno le cortine del profilo)
                        // Devo ricavarmi elenco degli m_Vertex dalla polilinea 3D;
                        List<Point3d> cVertexList;
                        ObjectId cPolylineId;

                        // This call deletes the picked entity and draws a new 3D polyline in its
                        // place, so the profile must point at the new id from here on.
                        GetPolylineProfileTr(cEntity, nColorIndexTmpCASE, out cVertexList, out cPolylineId, CampionaPicchetti, (int)NumPicchetti);
                        // The stored polyline id is replaced by the new 3D polyline. Later
                        // duplicate checks at selection compare against this id, not the one the
                        // user picked.
                        cProfile.PolylineId = cPolylineId;

                        // converto i vertici in AnpPoint
                        List<AnpPoint> cVertexListTmp = new List<AnpPoint>();
                        // Vertices get one-based names, v1 to vN, in polyline order.
                        for (int i = 1; i <= cVertexList.Count; i++) {
                           Point3d p3d = cVertexList[i - 1];
                           AnpPoint cPoint = new AnpPoint("v" + i.ToString(), p3d, AnpPointType.PROFILEPOINT);
                           cVertexListTmp.Add(cPoint);
                        }

                     // Analizzo il modello di tipo chiuso o aperto
                     if (cModelProj == null) {
                        // Analizzo il modello esclusivo!

                        // PROGRESS enablesrics on
                        Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgPBCreaProfile, Properties.AnpCustomResource.msgPBCreaProfileC, true, 3, 10);
                        Program.AnpProgressBar.Show(Program.MainPalette);
                        // DoEvents lets the progress bar paint before the long drawing call blocks
                        // the UI thread.
                        System.Windows.Forms.Application.DoEvents();
                        // Vado a disegnare finalmente il profilo!
                        // alla funzione gli passo il modello ed un modello nullo
                        List<AnpPoint> cAltimetric;

                        // An empty model is passed instead of null, so the drawing routine always
                        // receives a projection model object.
                        AnpModel cModelProjNull = new AnpModel("");
                        bool bRc = DrawProfileAndProjTr(cProfile, cModel, cModelProjNull, cVertexListTmp, pntProfile, csProfileName, nColorIndexTmpCASE, iColorIndexCASE, bGetAxePoints,
                                                               ref cPolylineIdCASE, out cPolyline2DId, out cAltimetric, out cAcadGrId, out cPointRefCASE, out cPolylinepprofileId, ref cTxtExport);
                        // PROGRESS enablesrics off
                        Program.AnpProgressBar.Close();
                        if (!bRc) {
                              List<ObjectId> cTmpIds;
                              // A failed profile is checked for point clouds or block inserts in
                              // the model. If there are none, the polyline simply missed the
                              // model. If there are some, the user is sent to the sections dialog
                              // after saving.
                              AnpModelMng.GetEntitiesFromModel(cModel, "ACDBPOINTCLOUDEX,ACDBPOINTCLOUD,INSERT", out cTmpIds);
                              if (cTmpIds.Count == 0) {
                                 // Answering No rolls back the transaction and returns 0, so the
                                 // command counts as cancelled.
                                 if (MessageBox.Show(Properties.AnpCustomResource.msgPolySelNotIntModel + " '" + cModel.Name + "' " + Properties.AnpCustomResource.msgContinue + "?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) {
                                    AnpTransactionMng.RollbackTransaction();
                                    Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
                                    return 0;
                                 }
                              } else {
                                 MessageBox.Show(Properties.AnpCustomResource.msgCloudModelProfile);
                                 bPointCloudConvertionAsk = true;
                              }


                        }

                     } else {
                        // Analizzo i modelli aperti (progetto)

                        // PROGRESS enablesrics on
                        Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgPBCreaProfile, Properties.AnpCustomResource.msgPBCreaProfileC, true, 5, 10);
                        Program.AnpProgressBar.Show(Program.MainPalette);
                        // Vado a disegnare finalmente il profilo!
                        // alla funzione passo sia quello di partenza che quello di proiezione
                        List<AnpPoint> cAltimetric;
                        // The open-model branch passes both the source model and the projection
                        // model.
                        bool bRc = DrawProfileAndProjTr(cProfile, cModel, cModelProj, cVertexListTmp, pntProfile, csProfileName, nColorIndexTmpCASE, iColorIndexCASE, bGetAxePoints,
                                                               ref cPolylineIdCASE, out cPolyline2DId, out cAltimetric, out cAcadGrId, out cPointRefCASE, out cPolylinepprofileId, ref cTxtExport);
                        // PROGRESS enablesrics off
                        Program.AnpProgressBar.Close();
                        if (!bRc) {
                           // Answering No rolls back and returns 0 without saving XData. Answering
                           // Yes keeps the partial profile and saves it.
                           if (MessageBox.Show(Properties.AnpCustomResource.msgProfileNotIntSurface, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) {
                              AnpTransactionMng.RollbackTransaction();
                              Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
                              return 0;
                           }
                        }
                     }
                  }

                  // Lo richiamo attraverso la funzione e non direttamente come ActiveDocument perchè in fase di drawing ci sono chiamate
                  //AcadApplication per BOX, INSERTS etc... ed è anch'esso richiamato all'inizio e salvarlo qui, o comunque introdurre
                  // un rikkiamo fa si che AutoCAD non funzioni perfettamente
                  SaveXDATATr(cProfile.ObjectId, csProfileName, cModel, cModelProj,
                                          cProfile.PolylineId, cPolylinepprofileId, cPolylineIdCASE, cPolyline2DId, pntProfile, cAcadGrId, dScalaX, dScalaY,
                                          nColorIndexTmpCASE, nFontSize, dHeightFinche, cPointRefCASE,
                                          bGetAxePoints, bCreateBox, nIndexPage, dHeightBox, dWidthBox, bNumPicchetti, bDrawPicchetti, bIntCamp, dIntCamp, dProgrRif, dHTestoPicch, cFinche, bDrawPicchproj, bProjOnTerrain, bDrawVertexPlan, bProfileEnel, dLenghtTitleFinche);

                  // Chiudo la transazione
                  Program.AnpDocument.ActiveAcadDocument.EndUndoMark();

                  // Richiamo il dialogo per l'aggiunta delle sezioni al profilo
                  if (bPointCloudConvertionAsk && cProfile != null) {
                     // The sections dialog opens after the undo mark is closed, so its edits are
                     // not part of the profile's undo step.
                     AnpSectionsGroupDlg cSectionsGroupDlg = new AnpSectionsGroupDlg(cProfile);
                     AutoCADapp.ShowModalDialog(cSectionsGroupDlg);

                  }

                  return 1;
               }

            catch (Exception e) {
                  //writes the exception to the command line
                  AnpPromptMng.WriteMessage(e.Message);
                  // Any exception rolls back the whole transaction, so the block and the new 3D
                  // polyline are not kept.
                  AnpTransactionMng.RollbackTransaction();
                  return 0;
            }
            finally {
               // StopTransaction runs on every path, including the early returns after
               // StartTransaction.
               AnpTransactionMng.StopTransaction();
            }
        }
        /// <summary>
        /// Disegna il profilo partendo da una polilinea 3d proiezione del tracciato
        /// La funzione non deve creare la polilinea con i vertici del tracciato.
        /// </summary>
        /// <param name="cModel">Modello dati</param>
        /// <param name="cProfile">Profilo</param>
        /// <param name="dSample">Passo della polilinea</param>
        /// <returns>TRUE se la generazione del profilo è andata a buon fine</returns>
        public bool DrawProfileByStretchPolyline(AnpModel cModel, AnpProfile cProfile, double dSample) {
            try {

                // Input checks throw into the catch below, so they surface as false with LastError
                // set, not as exceptions to the caller.
                if (cModel == null) throw new Exception("Error on Model Parameter");
                if (cProfile == null) throw new Exception("Error on Profile Parameter");
                // A sample step below 2 is rejected before the polyline is flattened.
                if (dSample < 2) throw new Exception("Error on Sample Parameter");

                // STEP 1 - Frattura e campionatura della polilinea di input
                Point3d cPointZero = Point3d.Origin;
                List<AnpPoint> cListPoints = new List<AnpPoint>();
                Polyline cFlatPolyline;
                // FlatPolyline fills both the sampled points and the origin point that is passed
                // on to the drawing step.
                if (!AnpPolylineMng.FlatPolyline(dSample, ref cListPoints, ref cPointZero, out cFlatPolyline))
                    throw new Exception("Error on Flat polyline");

                // STEP 2 - Recupero altimetrie da modello dati
                double dStartOffset = cFlatPolyline.StartPoint.X;
                double dStartElevation = cFlatPolyline.StartPoint.Y;
                List<Point3d> cListPointsTmp = new List<Point3d>();

                // The transaction starts only after flattening, so a flattening failure has
                // nothing to roll back.
                AnpTransactionMng.StartTransaction();
                // The surface lookup is set up from the model once, before the loop, and released
                // right after it.
                AnpSurfaceMngr.InitFadeFromModel(cModel);
                for (int i = 0; i < cListPoints.Count; i++) {
                    AnpPoint cPoint = cListPoints[i];

                    double dElevation;
                    // Points that fall outside the surface are skipped entirely, so they add no
                    // vertex.
                    if (!AnpSurfaceMngr.CheckPoint(cPoint.Point, out dElevation)) {
                        dStartOffset += cPoint.QuotaProj;
                        continue;
                    }

                    // X accumulates each point's QuotaProj onto the running offset. For example,
                    // start 10 with QuotaProj 5 and then 3 gives X 15 and then 18.
                    double dX = (cPoint.QuotaProj + dStartOffset);

                    // The temporary 3D polyline carries distance in X, a constant Y and the
                    // surface elevation in Z.
                    cListPointsTmp.Add(new Point3d(dX, dStartElevation, dElevation));
                    dStartOffset = dX;
                }
                AnpSurfaceMngr.StopFadeFromModel();
                // The polyline goes on layer "0". It exists only as input to the drawing step.
                ObjectId cPoly3dId = AnpPromptMng.Add3DPolyTransaction(cListPointsTmp, "0");


                // STEP 3 - Drawing del profilo
               AnpProfileMng cProfileMng = new AnpProfileMng();
                if (!cProfileMng.DrawProfileFromPoly3dOneTr(cProfile, cPoly3dId, cPointZero, false)) {
                    AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgNoProgTrovata);
                    // A drawing failure warns the user and then throws, so the transaction is
                    // rolled back.
                    throw new Exception(Properties.AnpCustomResource.msgNoProgTrovata);
                }

                // The temporary 3D polyline is erased once the profile has been drawn from it.
                AnpPromptMng.DeleteEntityTr(cPoly3dId);

                return true;
            }
            catch (Exception e) {
                AnpTransactionMng.RollbackTransaction();
                // The failure reason is kept in LastError, because the method only returns false.
                LastError = e.Message;

               return false;
            }
            finally {
                AnpTransactionMng.StopTransaction();
            }
        }

        /// <summary>
        /// Viene convertito il tracciato in una polilinea 3d
        /// </summary>
        /// <param name="cEntity">Tracciato</param>
        /// <param name="cPointsList">Polilinea 3d</param>
        /// <param name="cPolylineId">Id della polilinea 3d</param>
        /// <param name="nColorIndex">Colore di viasualizzazione dlla polilinea</param>
        public void GetPolylineProfile(Entity cEntity, short nColorIndex, out List<Point3d> cPointsList, out ObjectId cPolylineId) {
            // Applico il layer -  Recupero anche il nuovo id del layer aggiunto alla lista

            string csLayerName = AnpCommon.LayerProfiliTracc;
            ObjectId cLayerId;

            Autodesk.AutoCAD.Colors.Color     color= 	Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, nColorIndex);
             AnpLayerMng.Create(csLayerName, true, color, false,  out cLayerId);

            // Si può attribuire una polilinea sia 2d che una 3d come tracciato. Se il tracciato è una poilinea 3d allora
            // basta recuperare i punti, se invece è una 2d allora per creare una Polilinea3d devo ricavarmi l'elevazione
            // esistente per ogni vertex della 2d
            Polyline3d cPolyline3d = cEntity as Polyline3d;

            // Anything that is not a Polyline3d is read as a 2D polyline, and its vertex
            // elevations are dropped.
            if (cPolyline3d == null) {
               cPointsList = AnpPolylineMng.GetPoints3DFromPolyline(cEntity.ObjectId);
               cPointsList = AnpPolylineMng.GetPoints3DNoElevation(cPointsList);
            } else {
               // A 3D polyline keeps its own vertex elevations.
               AnpPolylineMng.GetPoints3DFromPolyline3D(cPolyline3d, out cPointsList);
            }
            
            // Disegno un polilinea tramite vertici e ne recupero l'handle
            Acad3DPolyline cPolyline = AnpPromptMng.DrawPolyline3D(cPointsList, csLayerName, false, nColorIndex);
            // The COM ObjectID of the new polyline is wrapped into a managed ObjectId for the
            // caller.
            cPolylineId = new ObjectId((IntPtr)cPolyline.ObjectID);

            // Cancello la polilinea selezionata che non mi serve più

            AnpPromptMng.DeleteEntity(cEntity.ObjectId);
        }
        
      /// <summary>
      /// Transaction-based variant of GetPolylineProfile. The sampling flag and stake count apply
      /// only when the route is a 2D polyline.
      /// </summary>
      public void GetPolylineProfileTr(Entity cEntity, short nColorIndex, out List<Point3d> cPointsList, out ObjectId cPolylineId, bool isCampionatura = false, int nPicchetti = 0) {
         // Applico il layer -  Recupero anche il nuovo id del layer aggiunto alla lista

         string csLayerName = AnpCommon.LayerProfiliTracc;
         ObjectId cLayerId;

         Color color = Color.FromColorIndex(ColorMethod.ByColor, nColorIndex);
         // The layer is created inside the current transaction, so a rollback removes it as well.
         AnpLayerMng.CreateTransaction(csLayerName, true, color, false, out cLayerId);

         // Si può attribuire una polilinea sia 2d che una 3d come tracciato. Se il tracciato è una poilinea 3d allora
         // basta recuperare i punti, se invece è una 2d allora per creare una Polilinea3d devo ricavarmi l'elevazione
         // esistente per ogni vertex della 2d
         Polyline3d cPolyline3d = cEntity as Polyline3d;

         if (cPolyline3d == null) {
            // Without sampling, the polyline's own vertices are used. With sampling, points are
            // taken along the polyline by nPicchetti.
            if (!isCampionatura) {
               cPointsList = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cEntity.ObjectId);
            }
            else {
               List<double> odDists;
               // Sampling casts the entity to Polyline, so it applies to lightweight polylines
               // only.
               cPointsList = AnpPolylineMng.GetPoints3DFromPolylineParameter(cEntity as Polyline, nPicchetti, out odDists);
            }
            
            // Sampled or vertex points are flattened to no elevation, as in the non-transaction
            // version.
            cPointsList = AnpPolylineMng.GetPoints3DNoElevation(cPointsList);
         } else {
            AnpPolylineMng.GetPoints3DFromPolyline3DOneTr(AnpTransactionMng.m_ta, cPolyline3d, out cPointsList);
         }
         // Disegno un polilinea tramite vertici e ne recupero l'handle

         Acad3DPolyline cPolyline = AnpPromptMng.DrawPolyline3DTr(cPointsList, csLayerName, false, nColorIndex);
         cPolylineId = new ObjectId((IntPtr)cPolyline.ObjectID);

         // Cancello la polilinea selezionata che non mi serve più
         AnpPromptMng.DeleteEntityTr(cEntity.ObjectId);
         
      }


      // INIZIO gestione XDATA per il Profilo
      #region " GESTIONE XDATA "
      /// <summary>
      /// Questa funzione imposta l'XData a partire dall'oggetto Block creato per il profilo.
      /// Ogni blocco è un profilo con il proprio nome, collegamento con modello dati di partenza, polilinea di partenza
      /// e tutto quanto descritto in XData
      /// </summary>
      /// <remarks>
      /// I vari oggetti presenti nel DataBase:
      /// - Blocco profilo
      /// - Polilinea
      /// - Polilines profilo grafico
      /// - Modello dati
      /// - Modello proiezione (facoltativo)
      /// - Acad Group
      /// - Blocco finche (facoltativo)
      /// - Testo finche (facoltativo)
      /// </remarks>
      /// <param name="cBlockId">Id del blocco</param>
      /// <param name="csProfileName">Nome del profilo</param>
      /// <param name="cModel">Modello dati </param>
      /// <param name="cModelProj">Modello proiezione</param>
      /// <param name="cPolylineId">Id della polilinea di partenza</param>
      public void SaveXDATA(ObjectId cBlockId, string csProfileName, AnpModel cModel, AnpModel cModelProj, ObjectId cPolylineId, ObjectId cPolyline2DId, ObjectId cAcadGrId,
                                 ObjectId cPointRefId, Point3d cPointPlot, ObjectId cPolyProfileId, double dScalaX, double dScalaY, short nColorIndex, double nFontSize, double dHeightFinche,
                                 ObjectId cPolylineProjId, bool bGetAxePoints, bool bCreateBox, int nIndexPage, double dHeightBox, double dWidthBox, bool bNumPicchetti,
                                 bool bDrawPicchetti, bool bIntCamp, double dIntCamp, double dProgrRif, double dHTestoPicch, AnpProfileFinche cFinche, bool bDrawPicchproj,
                                 bool bProjOnTerrain, bool bDrawVertexPlan, bool bProfileEnel, double dLenghtTitleFinche) {

            // The block's own handle is stored on the route polyline below, which links the two in
            // both directions.
            long nHandle = 0;
            AnpPromptMng.GetHandleByObjectId(cBlockId, out nHandle);

            // Every value is written as a string under the application's XData name, and booleans
            // are stored as "1" or "0".
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_NAME", csProfileName);
            long iHandle;
            AnpPromptMng.GetHandleByObjectId(cPolylineId, out iHandle);
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PLID", iHandle.ToString());
            AnpPromptMng.GetHandleByObjectId(cPolyline2DId, out iHandle);
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PL2DID", iHandle.ToString());
            // The model is referenced by handle, not by ObjectId, because ObjectIds do not persist
            // between drawing sessions.
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_MODEL", cModel.Handle.ToString());

            // Applico handle su modello di proiezione solo se attivo
            if (cModelProj != null)
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_MODELPROJ", cModelProj.Handle.ToString());

            long iOHandle;
            AnpPromptMng.GetHandleByObjectId(cPolyProfileId, out iOHandle);
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROFILEID", iOHandle.ToString());

            // The group handle is read straight from the ObjectId, not through
            // GetHandleByObjectId.
            string cHandle2 = cAcadGrId.Handle.Value.ToString();

            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_AGID", cHandle2);
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PNTPLTX", cPointPlot.X.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PNTPLTY", cPointPlot.Y.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PNTPLTZ", cPointPlot.Z.ToString());
            // The start reference is always written as "0" at creation.
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_STREB", "0");  // Metto parametro extra: Riferimento iniziale del profilo
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_COLOR", nColorIndex.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FONTSZ", nFontSize.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_HFINCHE", dHeightFinche.ToString());
            // This back-reference is written on the route polyline, not on the block.
            Program.AnpDocument.Database.SetXData(cPolylineId, AnpCommon.AppXDataName, "ANP_PROFILE_BKID", nHandle.ToString());
            long iPointHandle;
            AnpPromptMng.GetHandleByObjectId(cPointRefId, out iPointHandle);
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PNT", iPointHandle.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_SCALAX", dScalaX.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_SCALAY", dScalaY.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_LTITLEFINCHE", dLenghtTitleFinche.ToString());

            // The projection polyline key is written only for a non-null id that is valid and not
            // erased.
            if (cPolylineProjId != ObjectId.Null && cPolylineProjId.IsValid && !cPolylineProjId.IsErased) {
                long iHandlePolylineProjId;
                AnpPromptMng.GetHandleByObjectId(cPolylineProjId, out iHandlePolylineProjId);
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJID", iHandlePolylineProjId.ToString());
            }


            if (bGetAxePoints)
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_GETAXEPNTS", "1");
            else
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_GETAXEPNTS", "0");

            if (bCreateBox)
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_CREATEBOX", "1");
            else
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_CREATEBOX", "0");

            // Attributo numeri picchetti
            if (bNumPicchetti)
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_NUMPICCHETTI", "1");
            else
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_NUMPICCHETTI", "0");

            // Attributo visualizza picchetti su piano
            if (bDrawPicchetti)
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPLAN", "1");
            else
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPLAN", "0");

            // Attributo visualizza vertici seguente progetto
            if (bDrawVertexPlan)
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_VERTICIPLAN", "1");
            else
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_VERTICIPLAN", "0");

            // Attributo visualizza picchetti in proiezione
            if (bDrawPicchproj)
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPROJ", "1");
            else
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPROJ", "0");

            // Attributo proiezione picchetti su piano terreno
            if (bProjOnTerrain)
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PROJONTERRAIN", "1");
            else
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PROJONTERRAIN", "0");

            // Attributo Campionatura Segmenti Progetto
            if (bIntCamp)
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_INTCAMP", "1");
            else
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_INTCAMP", "0");

            // Attributo style profilo enel?
            if (bProfileEnel)
               Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_ENEL", "1");
            else
               Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_ENEL", "0");

            // The sampling distance is stored even when sampling is off. The flag under
            // ANP_PROFILE_INTCAMP decides whether it is used.
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_CAMPIONAMENTO", dIntCamp.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOINDEX", nIndexPage.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOW", dWidthBox.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOH", dHeightBox.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_PROGRRIF", dProgrRif.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_HEIGHTPICCH", dHTestoPicch.ToString());

            // The header (finche) data is written last, onto the same block.
            SaveFincheProfiloXDATA(cBlockId, cFinche);
        }
        #endregion

   }
}
